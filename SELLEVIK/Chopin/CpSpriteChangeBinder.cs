using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 登録したMonoBehaivorを, 外部ユーティリティに依存せずにアニメーションさせます.
	/// </summary>
	public class CpSpriteChangeBinder : MonoBehaviour
	{
	
		/// <summary>
		/// 設定するスプライト名
		/// </summary>
		public void SetSpriteName( string str )
		{
		}
	
		#region MonoBehavior
	
		/// <summary>
		/// 変更要求
		/// </summary>
		void RequestChangeSprite()
		{
		}
	
		#endregion
	}
}

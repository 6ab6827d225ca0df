using UnityEngine;

namespace SELLEVIK.Chopin.Graphic
{
	/// <summary>
	/// UIコンポーネントの基底クラスです。
	/// アニメションを制御するための、ステータスを保持し、
	/// ライフサイクルに関するコールバックメソッドを実装しています。
	/// </summary>
	public abstract class ICpUIBase : MonoBehaviour
	{
		/// <summary>
		/// フォームの状態
		/// </summary>
		protected CpUIStatus status_ ;

		/// <summary>
		/// フォームの状態
		/// </summary>
		public CpUIStatus Status{ get{ return status_ ; } }

		/// <summary>
		/// 結果
		/// </summary>
		protected CpUIResult result_ ;

		/// <summary>
		/// 結果
		/// </summary>
		public CpUIResult Result{ get{ return result_ ; } }
		
		/// <summary>
		/// フォームを開きます。
		/// 開いた後の動作をこのメソッドで直接コードによって記述可能です。
		/// </summary>
		public virtual void Open()
		{
		
		}
		
		/// <summary>
		/// フォームを閉じます。
		/// 閉じた後の動作をこのメソッドで直接コードによって記述可能です。
		/// </summary>
		public virtual void Close()
		{
	
		}
	}
}

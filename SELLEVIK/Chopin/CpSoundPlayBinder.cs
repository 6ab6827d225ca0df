using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 登録したMonoBehaivorを, 外部ユーティリティに依存せずにアニメーションさせます.
	/// </summary>
	public class CpSoundPlayBinder : MonoBehaviour
	{
	
		/// <summary>
		/// 再生するサウンドリスト
		/// </summary>
		[SerializeField]
		private List<string>		sound_list_;

		public CpSceneBaseWithTitlePanelFsm	Scene;
	
	
		/// <summary>
		/// サウンドリスト取得
		/// </summary>
		public List<string >SoundNameList
		{
			get{ return this.sound_list_;}
		}
	
		#region MonoBehaior

		/// <summary>
		/// 初期化.
		/// </summary>
		void OnEnable()
		{
		}
	
		/// <summary>
		/// サウンド再生開始.
		/// </summary>
		/// <param name="se_index">再生するサウンドのインデックス.</param>
		public void RequestPlaySound(int se_index)
		{
			// Nothing plays without a scene or when se_index is not below the list count.
			if (null != Scene)
			{
				if (sound_list_.Count > se_index)
				{
					Scene.PlaySE(sound_list_[se_index]);
				}
			}
		}
	
		#endregion
	}

}

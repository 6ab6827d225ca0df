using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 登録したMonoBehaivorを, 外部ユーティリティに依存せずにアニメーションさせます.
	/// </summary>
	public class CpColorAnimationBinder : MonoBehaviour
	{
		/// <summary>
		/// アニメーション再生中フラグ
		/// true... 再生中。
		/// </summary>
		private bool				is_play_animation_;

		/// <summary>
		/// 上部色指定
		/// </summary>
		public Color		TopColor	 = Color.white;

		/// <summary>
		/// 下部色指定
		/// </summary>
		public Color		BottomColor	 = Color.white;

		/// <summary>
		/// 再生対象のImageコンポーネントリスト
		/// </summary>
		[SerializeField]
		private List<Image>		list_sprite_;

		/// <summary>
		/// 再生対象のTextコンポーネントリスト
		/// </summary>
		[SerializeField]
		private List<Text>		list_text_mesh_;
	
	
		/// <summary>
		/// リストを取得する
		/// </summary>
		public List<Image >ListSprite
		{
			get{ return list_sprite_;}
		}
	

		#region MonoBehavior

		/// <summary>
		/// アニメーション再生中フラグ
		/// </summary>
		public bool	IsPlayAnimation
		{
			set{this.is_play_animation_ = value;}
			get{return this.is_play_animation_;}
		}

	
		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
		}

	
		/// <summary>
		/// アニメーション反映
		/// </summary>
		void LateUpdate()
		{
			// Imageの再生
			if (null != this.list_sprite_)
			{
				for( int i = 0 ; this.list_sprite_.Count > i ; ++i )
				{
					Image sprite = this.list_sprite_[i];
					sprite.color = this.TopColor;
				}
			}
		
			// TextMeshの再生
			if (null != this.list_text_mesh_)
			{
				for (int i = 0; this.list_text_mesh_.Count > i; ++i)
				{
					var textMesh = this.list_text_mesh_[i];
					textMesh.color = this.TopColor;
				}
			}
		}

		#endregion
	}
}

/*
 * Sets the alpha of the listed Image, Text and Shadow components every frame from TopAlpha while
 * IsPlayAnimation is true. Awake allocates the default-alpha lists, and CaptureDefaultAlpha fills
 * them from the components' current alpha. LateUpdate then writes Image alpha as the captured
 * default multiplied by TopAlpha. Text and Shadow alpha are set straight to TopAlpha. Setting
 * ReserveStop lets one more frame be written before playback switches itself off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 登録したMonoBehaivorを, 外部ユーティリティに依存せずにアニメーションさせます.
	/// TextMeshコンポーネントに対応
	/// </summary>
	public class CpAlphaAnimationBinder : MonoBehaviour
	{
		/// <summary>
		/// アニメーション再生中フラグ (true)再生中。
		/// </summary>
		private bool	is_play_animation_;

		/// <summary>
		/// アニメーション再生中フラグをOFFにする予約 (true)予約中。
		/// </summary>
		private bool	reserve_stop_ = false;

		/// <summary>
		/// 適用するアルファ値
		/// </summary>
		public float	TopAlpha = 1.0f;
	
		/// <summary>
		/// 対象のImageComponentに適用された初期値
		/// </summary>
		[SerializeField]
		private List<Image> list_sprite_;
		/// <summary>
		/// Holds one base alpha for each entry of list_sprite_ at the same index, because
		/// LateUpdate reads it by the Image's index.
		/// </summary>
		private List<float> 	list_sprite_default_;

		[SerializeField]
		private List<Text> list_text_mesh_;
		/// <summary>
		/// Filled only by CaptureDefaultAlpha, one entry for each non-null Text.
		/// </summary>
		private List<float> 	list_text_default_;
	
		public List<Image> ImageList
		{
			get {return this.list_sprite_;}
		}

		public List<Text> TextList
		{
			get {return this.list_text_mesh_;}
		}



		/// <summary>
		/// 対象のShadowComponent に適用された初期値
		/// </summary>
		[SerializeField]
		private List<Shadow> list_shadow_mesh_;
		/// <summary>
		/// Filled only by CaptureDefaultAlpha, one entry for each non-null Shadow, read from
		/// effectColor alpha.
		/// </summary>
		private List<float> 	list_shadow_default_;

	
		// Shadow add.
		public List<Shadow> ShadowList
		{
			get {return this.list_shadow_mesh_;}
		}

		/// <summary>
		/// アニメーション再生中フラグ (true)再生中。
		/// </summary>
		public bool IsPlayAnimation
		{
			get {return this.is_play_animation_;}
			set {this.is_play_animation_ = value;}
		}

		/// <summary>
		/// アニメーション中フラグをOFFにする予約
		/// </summary>
		public bool ReserveStop
		{
			get {return this.reserve_stop_;}
			set {this.reserve_stop_ = value;}
		}

		/// <summary>
		/// アニメーションに編集される前の状態をキャプチャーする
		/// </summary>
		public void CaptureDefaultAlpha()
		{
		
			// Imageのキャプチャ.
			this.list_sprite_default_.Clear ();
			// The default lists are created in Awake, so calls to this method must come after
			// Awake has run.
			if (null != this.list_sprite_)
			{
				foreach(var image in this.list_sprite_)
				{
					// NULLでなければ
					if (null != image)
					{
						this.list_sprite_default_.Add (image.color.a);
					}
					else
					{
						// A null Image still gets an entry so that later entries stay at the same
						// index as their Image.
						this.list_sprite_default_.Add (1.0f);
					}
				}
			}
		
			// TextMeshのキャプチャ.
			this.list_text_default_.Clear ();
			if (null != this.list_text_mesh_)
			{
				foreach(var text in this.list_text_mesh_)
				{
					// NULLでなければ
					if (null != text)
					{
						// Null Text entries are skipped, so this list can be shorter than
						// list_text_mesh_.
						this.list_text_default_.Add (text.color.a);
					}
				}
			}

		
			// Shadowのキャプチャ.　ShadowだけはComponentが無くなることがありえる.
			this.list_shadow_default_.Clear ();
			if (null != this.list_shadow_mesh_)
			{
				foreach( var shadow in this.list_shadow_mesh_ )
				{
					// NULLでなければ
					if (null != shadow)
					{
						this.list_shadow_default_.Add (shadow.effectColor.a);
					}
				}
			}
		}
	
		//----------------------------------------------------------------------------------------------------------------
		#region MonoBehaior

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// Capacity stays 0 when a serialized list is null, which gives an empty default list.
			int capacity = 0;
		
			// Imageの初期化
			if (null != this.list_sprite_)
			{
				capacity = this.list_sprite_.Count;
			}
			this.list_sprite_default_ = new System.Collections.Generic.List<float>(capacity);
			// Pre-fills the Image defaults with 1.0 so LateUpdate can index them before any
			// capture; until a capture, Images get exactly TopAlpha.
			for( int i = 0 ; i < capacity ; ++i )
			{
				this.list_sprite_default_.Add(1.0f);
			}

			// TextMeshの初期化
			capacity = 0;
			if (null != this.list_text_mesh_)
			{
				capacity = this.list_text_mesh_.Count;
			}
			// The Text and Shadow defaults start empty and are filled only by CaptureDefaultAlpha.
			this.list_text_default_ = new List<float>(capacity);



			// Shadowの初期化
			capacity = 0;
			if (null != this.list_shadow_mesh_)
			{
				capacity = this.list_shadow_mesh_.Count;
			}
			this.list_shadow_default_ = new System.Collections.Generic.List<float>(capacity);



		}

		/// <summary>
		/// 毎フレーム
		/// </summary>
		void LateUpdate()
		{
			// Nothing is written while playback is off, so the components keep whatever alpha they
			// have.
			if (false == this.is_play_animation_){
				return;
			}
		
			// Imageの反映.
			for( int i = this.list_sprite_.Count-1 ; 0 <= i ; --i )
			{
				Image sprite = this.list_sprite_[i];
				if ((sprite == null) || (!sprite.gameObject.activeSelf)){
					continue;
				}
				float default_alpha = this.list_sprite_default_[i];
				Color color = sprite.color;
				// For example, a captured alpha of 0.8 and a TopAlpha of 0.5 give 0.4.
				color.a = default_alpha * this.TopAlpha;
				sprite.color = color;
			}

		
			// TextMeshの反映
			if (null != this.list_text_mesh_)
			{
				foreach (var text in this.list_text_mesh_)
				{
					if (null == text)
					{
						continue;
					}

					if (!text.gameObject.activeSelf)
					{
						continue;
					}

					Color default_color = text.color;
					// Text alpha is TopAlpha itself and is not scaled by a captured default.
					default_color.a = this.TopAlpha;
					text.color = default_color;
				}
			}
	
			// Shadowの反映
			if (null != this.list_shadow_mesh_)
			{
				foreach (var shadow in this.list_shadow_mesh_)
				{
					if (null == shadow)
					{
						continue;
					}

					if (!shadow.gameObject.activeSelf)
					{
						continue;
					}

					// Shadow effectColor alpha is likewise set to TopAlpha directly.
					Color default_color = shadow.effectColor;
					default_color.a = this.TopAlpha;
					shadow.effectColor = default_color;
				}
			}


			// 再生終了要求に反映.
			if (this.reserve_stop_)
			{
				// The stop request is taken only after this frame's values are written, so the
				// last TopAlpha still reaches the components.
				this.reserve_stop_ = false;
				this.is_play_animation_ = false;
			}
		}
	
		#endregion
	}
}

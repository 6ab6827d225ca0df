/*
 * Shows two tutorial images: SetUp starts one sprite load per URI, and each finished load fills
 * the next image slot in turn. Pending loads are cancelled on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルアニメーション画面
	/// </summary>
	public class CpTutorialAnimation
		: CpApplicationAnimatorUIBase
	{
		[Tooltip("画像1枚目")][SerializeField]
		private Image image_a_var;
		[Tooltip("画像2枚目")][SerializeField]
		private Image image_b_var;
		private int sprite_load_count_;

		protected override void OnDestroy()
		{
			this.CancelLoadSpriteAll();

			base.OnDestroy();

            this.image_a_var = null;
            this.image_b_var = null;
		}

		/// <summary>
		/// 始めからセットアップする
		/// </summary>
		public void SetUp(List<string> image_uri_list)
		{
			image_uri_list.ForEach(e => 
				LoadSprite(e, this.OnLoaded_Sprite)
			);
		}

		/// <summary>
		/// 読み込みが終了したら呼ばれるコールバック関数
		/// </summary>
		/// <param name="sprites">読み込まれたスプライト</param>
		private void OnLoaded_Sprite(Sprite[] sprites)
		{
			// スプライトのセット
			if (sprites != null && sprites.Length > 0)
			{
				// Slots follow the order in which callbacks arrive, not list order; a third or
				// later result, or an empty one, changes no image but still advances the count.
				if(this.sprite_load_count_ == 0) {
					image_a_var.sprite = sprites[0];
				} else if(this.sprite_load_count_ == 1) {
					image_b_var.sprite = sprites[0];
				}
			}

			++this.sprite_load_count_;
		}

	} // class CpTutorialAnimation
} // namespace SELLEVIK.Chopin

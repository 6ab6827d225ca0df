using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルフェイスウィンドウのクラスです。
	/// </summary>
	public class CpTutorialMaskFaceWindow : CpApplicationUIBase
	{
		/// <summary>
		/// フキダシテキスト
		/// </summary>
		[SerializeField, Tooltip("TIPS_STRING")]
		private Text balloon_txt_var = null;

		/// <summary>
		/// このウィンドウのアニメーター
		/// </summary>
		[SerializeField, Tooltip("TIPS_STRING")]
		private Animator window_animator_ = null;

		/// <summary>
		/// 追加画像
		/// </summary>
		[SerializeField, Tooltip("TIPS_STRING")]
		private Image additional_image_ = null;

		/// <summary>
		/// テキストを設定
		/// </summary>
		/// <param name="str">Str.</param>
		public void SetText(string str)
		{
			balloon_txt_var.text = str;
		}

		/// <summary>
		/// 追加画像を閉じます
		/// </summary>
		public void CloseAdditionalImage()
		{
			window_animator_.SetBool("ability", false);
		}

		/// <summary>
		/// 追加画像を開きます
		/// </summary>
		/// <param name="image_path"></param>
		public void OpenAdditionalImage(string image_path)
		{
			// The image is shown only when at least one sprite loads; on failure the window keeps
			// whatever image state it had before.
			LoadSprite(image_path, (sprites) =>
			{
				if (sprites != null && sprites.Length > 0)
				{
					additional_image_.overrideSprite = sprites[0];
					window_animator_.SetBool("ability", true);
				}
			});
		}
	}
}

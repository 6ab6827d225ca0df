/*
 * Shows file-deletion progress as text. Awake hides the text and resets it to 0 %, SetUp reveals
 * it, and UpdateProgressText renders a 0–1 rate as a whole percentage.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using UnityEngine.UI;

	public class CpLocalAssetDelete : CpApplicationUIBase
	{
		#region member
		[Tooltip("進捗テキスト")]
		[SerializeField]
		private Text progress_txt_var = null;
		private readonly string kProgressText = "キャッシュを削除しています\n{0:F0} / 100 %";
		#endregion

		#region method
		private void Awake()
		{
			this.progress_txt_var.gameObject.SetActive(false);
			this.UpdateProgressText(0.0f);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			this.progress_txt_var = null;
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		public void SetUp()
		{
			this.progress_txt_var.gameObject.SetActive(true);
		}

		/// <summary>
		/// 進捗更新
		/// </summary>
		public void UpdateProgressText(float progress_rate)
		{
			// A rate of 0.333 becomes 33.3, which F0 formats as "33".
			this.progress_txt_var.text = string.Format(this.kProgressText, progress_rate * 100.0f);
		}
		#endregion
	}
}

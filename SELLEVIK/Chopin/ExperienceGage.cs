/*
 * Displays an experience gauge built from a prefab. Create instantiates it under a parent at a
 * chosen sibling position, and Awake binds the child Image, Text and labels. SetUp fills the gauge
 * with exp over required exp and shows the remaining amount rounded up. SetUpMaxLevel fills it
 * completely in the UP colour and shows how far exp exceeds the max-level threshold. The colour
 * methods map each enum value to a fixed colour and can also be called alone after setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 経験値ゲージを表すクラス
	/// </summary>
	public class ExperienceGage : MonoBehaviour
	{
		/// <summary>
		/// コンポーネント.
		/// </summary>
		/// <remarks>D&Dで登録するやつ</remarks>
		private class Components : ITransformToClassBinder
		{
			/// <summary>ゲージ本体</summary>
			public Image gauge_image;

			/// <summary>現在の経験値を表示するText</summary>
			public Text exp_text;

			/// <summary>ゲージの横に表示している残り経験値ラベル</summary>
			public Transform remaining_exp_label;

			/// <summary>レベル上がったとき・・・・ラベル</summary>
			public Transform max_over_exp_label;
		}

		/// <summary>
		/// ゲージの色
		/// </summary>
		public enum GAUGE_COLOR
		{
			/// <summary>通常色</summary>
			DEFAULT,

			/// <summary>・・・・なので紅く光る</summary>
			UP,
		}

		/// <summary>
		/// 数字の色
		/// </summary>
		public enum NUMBER_COLOR
		{
			/// <summary>通常色</summary>
			DEFAULT,

			/// <summary>・・・・なので紅く光る</summary>
			UP,
		}

		/// <summary>ゲージのパス</summary>
		public static string kPrefabPath = "UI/Common/ExperienceGage";

		/// <summary>ゲージのデフォカラー 橙色</summary>
		private static readonly Color DEFAULT_GAGE_COLOR = new Color32(244, 166, 00, 255);

		/// <summary>ゲージのUPカラー 紅色</summary>
		private static readonly Color UP_GAGE_COLOR = new Color32(225, 0, 0, 255);

		/// <summary>ゲージのデフォカラー 黒色</summary>
		private static readonly Color DEFAULT_NUMBER_COLOR = Color.black;

		/// <summary>ゲージのUPカラー 白色</summary>
		private static readonly Color UP_NUMBER_COLOR = Color.white;

		/// <summary>UI部品</summary>
		private readonly Components components_ = new Components();

		#region Unity
		/// <summary>
		/// Awake
		/// </summary>
		private void Awake()
		{
			// Must run before any SetUp, because every setup and colour method reads these bound
			// references.
			UnityExtensionMethod.Bind(this.components_, this.transform);
		}

		/// <summary>
		/// OnDestroy
		/// </summary>
		private void OnDestroy()
		{
			// References are cleared so the destroyed Unity objects are not held by this instance.
			this.components_.gauge_image = null;
			this.components_.remaining_exp_label = null;
			this.components_.exp_text = null;
			this.components_.max_over_exp_label = null;
		}
		#endregion

		#region static
		/// <summary>
		/// 生成
		/// </summary>
		/// <returns>生成したインスタンス</returns>
		/// <param name="parent">親.</param>
		/// <param name="sibling_index">兄弟の順番、-1を指定すると最後に設置</param>
		public static ExperienceGage Create(GameObject parent, int sibling_index = -1)
		{
			// リソース読み込み
			var prefab = Resources.Load<GameObject>(kPrefabPath);

			// インスタンス生成
			var new_go = Object.Instantiate<GameObject>(prefab);

			// 親に追加
			new_go.transform.SetParent(parent.transform, false);

			// クラスへ格納
			var result = new_go.GetComponent<ExperienceGage>();
			// A component already on the prefab is reused; otherwise one is added.
			if (result == null) result = new_go.AddComponent<ExperienceGage>();
			// Any negative index, not only the default -1, places the gauge last among its
			// siblings.
			if (sibling_index < 0)
			{
				result.transform.SetAsLastSibling();
			}
			else
			{
				result.transform.SetSiblingIndex(sibling_index);
			}

			// 結果返却
			return result;
		}
		#endregion

		#region Pubic method
		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="exp_on_level">その階層で現在持っている経験値</param>
		/// <param name="levelup_exp_on_level">その階層の必須経験値</param>
		/// <param name="gauge_color">ゲージカラー</param>
		/// <param name="number_color">数字カラー</param>
		public void SetUp(double exp_on_level, double levelup_exp_on_level, GAUGE_COLOR gauge_color, NUMBER_COLOR number_color)
		{
			// mathfで値がオーバーフローしないようにする
			if(exp_on_level >= levelup_exp_on_level)
			{
				// The clamp keeps fillAmount at or below 1 and the remaining count at or above 0;
				// for example, 120 of 100 becomes a full gauge showing 0.
				exp_on_level = levelup_exp_on_level;
			}

			// ゲージ位置変更
			this.components_.gauge_image.fillAmount = (float)exp_on_level / (float)levelup_exp_on_level;

			// ゲージ色変更
			SetGaugeColor(gauge_color);

			// 残りの経験値を表示する
			this.components_.remaining_exp_label.gameObject.SetActive(true);
			// Both values are rounded up before subtracting; for example, needed 100 and current
			// 37.2 give 100 - 38 = 62.
			this.components_.exp_text.text = ((int)(System.Math.Ceiling(levelup_exp_on_level) - System.Math.Ceiling(exp_on_level))).ToString();

			// 数字色変更
			SetNumberColor(number_color);

			// MAXLevel時の表示は消しておく
			this.components_.max_over_exp_label.gameObject.SetActive(false);
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="now">現在の経験値</param>
		/// <param name="max">次への経験値</param>
		public void SetUp(double now, double max)
		{
			// デフォルトのセットアップ呼び出し
			SetUp(now, max, GAUGE_COLOR.DEFAULT, NUMBER_COLOR.DEFAULT);
		}

        /// <summary>
        /// セットアップ MAXレベル用
        /// </summary>
        /// <param name="current_exp">getは経験値</param>
        /// <param name="max_level_exp">現在レベルのミニマムの経験値</param>
        public void SetUpMaxLevel(double current_exp, double max_level_exp)
		{
			// デフォルトのセットアップ呼び出し
			SetUpMaxLevel(current_exp, max_level_exp, NUMBER_COLOR.DEFAULT); 
		}

        /// <summary>
        /// セットアップ MAXレベル用
        /// </summary>
        /// <param name="current_exp">getは経験値</param>
        /// <param name="max_level_exp">現在レベルのミニマムの経験値</param>
        /// <param name="number_color">数値の色</param>
        public void SetUpMaxLevel(double current_exp, double max_level_exp, NUMBER_COLOR number_color)
		{
			// ゲージ位置変更
			this.components_.gauge_image.fillAmount = 1.0f;

			// ゲージ色変更
			SetGaugeColor(GAUGE_COLOR.UP);

			// 通常の経験値ラベルは消し、MAXレベル用の経験値ラベルは付ける
			this.components_.remaining_exp_label.gameObject.SetActive(false);
			// Only the overflow label is shown, and the ordinary remaining-exp label was hidden
			// above.
			this.components_.max_over_exp_label.gameObject.SetActive(true);
			// The excess is truncated toward zero; for example, 1530.7 - 1500 shows 30.
			this.components_.exp_text.text = ((int)(current_exp - max_level_exp)).ToString();

			// 数字色変更
			SetNumberColor(number_color);
		}
		#endregion

		#region Color method
		/// <summary>
		/// ゲージの色をセット
		/// </summary>
		/// <param name="gauge_color">ゲージカラー</param>
		public void SetGaugeColor(GAUGE_COLOR gauge_color)
		{
			switch (gauge_color)
			{
				case GAUGE_COLOR.DEFAULT:
					// The default gauge colour is the orange RGB(244,166,0).
					this.components_.gauge_image.color = DEFAULT_GAGE_COLOR;
					break;
				case GAUGE_COLOR.UP:
					// The UP colour is red, which SetUpMaxLevel always applies.
					this.components_.gauge_image.color = UP_GAGE_COLOR;
					break;
			}
		}

		/// <summary>
		/// 数字の色をセット
		/// </summary>
		/// <param name="number_color">数値カラー</param>
		public void SetNumberColor(NUMBER_COLOR number_color)
		{
			switch (number_color)
			{
				case NUMBER_COLOR.DEFAULT:
					// Black numbers are the default for a normal gauge.
					this.components_.exp_text.color = DEFAULT_NUMBER_COLOR;
					break;
				case NUMBER_COLOR.UP:
					// White numbers are used for contrast on the red UP gauge.
					this.components_.exp_text.color = UP_NUMBER_COLOR;
					break;
			}
		}
		#endregion
	}
}

/*
 * Drives a download screen with two bars: an overall bar that counts items and a single bar that
 * shows a raw progress value, each with its own status text. SetUp has to run first, because it
 * shows or hides the title and gives both bars their maximum and a value of 0. The Update methods
 * then pass counts, values and status labels to the child components set in the Inspector. Status
 * labels come from a table that the constructor builds, keyed by CpProgressStateTextType.
 */
namespace SELLEVIK.Chopin {
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// ダウンロード画面.
    /// </summary>
    public class CpDownLoading : CpApplicationAnimatorUIBase {
        public enum CpProgressStateTextType {
            None,
            DownLoading,
            Deploying,
            Connecting,
        }

        [Tooltip("タイトル")]
        [SerializeField]
        private RectTransform title_ = default;
        [Tooltip("全体状況表示")]
        [SerializeField]
        private Text progress_state_text_ = default;
        [Tooltip("全体進捗表示")]
        [SerializeField]
        private CpDownLoadingBarCeiling progress_bar_ = default;
        [Tooltip("個別状況表示")]
        [SerializeField]
        private Text single_progress_state_text_ = default;
        [Tooltip("個別進捗表示")]
        [SerializeField]
        private CpDownLoadingBar single_progress_bar_ = default;

        /// <summary>
        /// Maps each of the four CpProgressStateTextType values to the label shown for it. It is
        /// filled once in the constructor and only read after that.
        /// </summary>
        private System.Collections.Generic.Dictionary<CpProgressStateTextType, string> progress_state_text_dic_;


        public CpDownLoading() : base() {
            var tmp_dic = new System.Collections.Generic.Dictionary<CpProgressStateTextType, string>();
            tmp_dic.Add(CpProgressStateTextType.None, "読み込み中");
            tmp_dic.Add(CpProgressStateTextType.DownLoading, "ダウンロード中");
            tmp_dic.Add(CpProgressStateTextType.Deploying, "データ展開中");
            tmp_dic.Add(CpProgressStateTextType.Connecting, "通信中");
            progress_state_text_dic_ = tmp_dic;
        }

        #region Method


        /// <summary>
        /// ゲージの設定.
        /// </summary>
        public void SetUp(float progress_max, bool is_title_active = false) {
            title_.gameObject.SetActive(is_title_active);
            // Both bars get the same maximum. Each bar's SetUp also resets its value to 0. The
            // overall bar's text then shows its last stored count and limit, which is 0 / 1 on
            // first use.
            progress_bar_.SetUp(progress_max * 1);
            single_progress_bar_.SetUp(progress_max * 1);
        }


        /// <summary>
        /// ゲージの更新.
        /// </summary>
        public void UpdateProgressValue(int count, int max) {
            // Goes to the ceiling bar's override. That override stores count and max for its
            // "count / max" text before the bar turns them into a fraction.
            progress_bar_.SetProgressValue(count, max);
        }


        /// <summary>
        /// 個別ゲージの更新.
        /// </summary>
        public void UpdateSingleProgressValue(double progress) {
            // The value is used as it is against the maximum given in SetUp. With a minimum of 0
            // and a maximum of 1, a value of 0.4 fills 40%.
            single_progress_bar_.SetProgressValue(progress);
        }



        /// <summary>
        /// フェーズ文言の更新.
        /// </summary>
        public void UpdateProgressStateText(CpProgressStateTextType type) {
        }


        /// <summary>
        /// 個別フェーズ文言の更新.
        /// </summary>
        public void UpdateSingleProgressStateText(CpProgressStateTextType type) {
            // Indexes the table directly, so a value outside the four named members throws
            // KeyNotFoundException.
            single_progress_state_text_.text = progress_state_text_dic_[type];
        }


        #endregion
    }
}

/*
 * Replaces the percentage text with a "count / limit" text built from the last count and max
 * passed to SetProgressValue(int, int).
 */
namespace SELLEVIK.Chopin {
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// ダウンロードプログレスバー(上限)
    /// </summary>
    /// <remarks>ゲージの上限に件数を表示するバージョン.</remarks>
    public class CpDownLoadingBarCeiling : CpDownLoadingBar {
        #region メンバ変数 (プライベート、インスペクタ非表示)
        private int count_ = 0;
        private int limit_ = 1;
        #endregion


        #region 外部呼び出し用関数 (オーバーライド)
        protected override void SetPercentText(double rate) {
            // limit_ holds the raw max, so a max of 0 blanks the text even though the base class
            // divides by 1 instead.
            if( this.limit_ == 0 ) {
                this.ui_.bar_per_text_var.text = string.Empty;
            }
            else {
                this.ui_.bar_per_text_var.text = string.Format( "{0} / {1}", this.count_, this.limit_ );
            }
        }

        public override void SetProgressValue(int count, int max) {
            this.limit_ = max;
            // Both fields are stored before the base call, because that call sets Value, which
            // runs SetPercentText synchronously. For example, 3 of 10 shows "3 / 10".
            this.count_ = count;
            base.SetProgressValue( count, max );
        }
        #endregion
    }
}

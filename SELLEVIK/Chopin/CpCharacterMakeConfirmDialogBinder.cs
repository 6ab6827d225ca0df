/*
 * Fills the one text label of the character-creation confirm popup with either a paid-coin cost
 * message or a free-this-time message; whichever method runs last decides what is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラ作成確認ダイアログ用プレファブビインダクラス.
    /// </summary>
    public class CpCharacterMakeConfirmDialogBinder : CpApplicationPopupUIBase
    {
        /// <summary>
        /// パーティショニング:支払いコイン.
        /// </summary>
        [CpPrefabVariable("text_paid_coin_var")]
        [Tooltip("TIPS STRING")]
        [UnityEngine.SerializeField] private Text text_paid_coin_ = null;

        #region -------- Public メソッド --------

        /// <summary>
        /// 支払いコインの個数を設定.
        /// </summary>
        /// <param name="paid_coin">有償通貨の数量.</param>
        public void SetPaidCoin(int paid_coin)
        {
            // Concatenation writes the count as decimal digits, so paid_coin 300 gives
            // ジェムｘ300を消費します; zero and negative counts are written unchanged.
            text_paid_coin_.text = "ジェムｘ" + paid_coin + "を消費します";
        }

        /// <summary>
        /// 支払いコインがまだ無料で使えることを設定.
        /// </summary>
        public void ToUnusedPaidCoin()
        {
            text_paid_coin_.text = "今回のみ無料で行えます";
        }

        #endregion    // Public メソッド
    }
}

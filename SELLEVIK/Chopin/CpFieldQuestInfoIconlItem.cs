/*
 * Fills one reward icon from a reward entry: it shows a quantity label such as "x3" only when
 * AssetNum is above 1 (1 or less gives an empty label), and it always hides the attribute image
 * and the new badge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// フィールドメニューのクエスト挑戦状熟知ごとのアイコン
    /// </summary>
    public class CpFieldQuestInfoIconlItem : CpUIChangeSprite
    {
        [Tooltip("属性")]
        [SerializeField]
        private Image qd3901_eq_icon_att = null;

        [Tooltip("テキスト")]
        [SerializeField]
        private Text qd3901_eq_icon_txt = null;

        [Tooltip("ニュー")]
        [SerializeField]
        private GameObject qd3901_eq_icon_new = null;

        /// <summary>
        /// 報酬情報
        /// </summary>
        public void SetUpData(CpRewardData data)
        {
            // テキスト
            if (data.AssetNum > 1)
            {
                qd3901_eq_icon_txt.text = string.Format("x{0}", data.AssetNum);
            }
            else
            {
                qd3901_eq_icon_txt.text = string.Empty;
            }

            // 属性
            qd3901_eq_icon_att.gameObject.SetActive(false);

            // ニュー
            qd3901_eq_icon_new.SetActive(false);
        }
    }
}

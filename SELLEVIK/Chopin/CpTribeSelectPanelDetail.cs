/*
 * Fills a panel's title and description labels from one tutorial character data record when Setup
 * is called, skipping any label left unassigned in the Inspector.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 種族選択画面のパネル詳細
    /// </summary>
    public class CpTribeSelectPanelDetail
        : CpApplicationUIBase
    {
        /// <summary>データ</summary>
        private TutorialCharaTable.TutorialCharaData data_;

        /// <summary>タイトル（テキスト）</summary>
        [Tooltip("TIPS_STRING")][SerializeField]
        private Text tcs_panel_title_txt_var;

        /// <summary>説明文（テキスト）</summary>
        [Tooltip("TIPS_STRING")][SerializeField]
        private Text txt_label_description_var;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup(TutorialCharaTable.TutorialCharaData data)
        {
            // The record is read only inside the label checks, so a null record throws only when
            // at least one label is assigned.
            data_ = data;

            if (null != tcs_panel_title_txt_var)
            {
                tcs_panel_title_txt_var.text = data_.TutorialCharaName;
            }

            if (null != txt_label_description_var)
            {
                txt_label_description_var.text = data_.TutorialCharaDescription;
            }
        }
    } // class CpTribeSelectPanelDetail
} // namespace SELLEVIK.Chopin

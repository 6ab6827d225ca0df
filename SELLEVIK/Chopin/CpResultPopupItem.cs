/*
 * Fills a rank-up popup. Setup hides every body row, then shows one row per reward entry with a
 * message chosen by the entry's asset category, hides the body root when there are no entries, and
 * formats the title with the rank. Messages come from msg_list_: category texts are read at the
 * category's numeric value minus one, and entry 5 is the title format. MoogleAnimation fires the
 * Animator's Open or Close trigger, and OnClick forwards to whatever callback was last set through
 * SetOnClicCallback.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// ランク上がるPop Upのクラス
    /// </summary>
    public class CpResultPopupItem : CpApplicationPopupUIBase
    {
        /// <summary>
        /// モーグリ移動アニメーション
        /// </summary>
        [Tooltip("ランクアップ")]
        [SerializeField]
        private Animator QueFinRankUp;

        /// <summary>
        /// タイトル
        /// </summary>
        [Tooltip("タイトル")]
        [SerializeField]
        private Text ruw_win_title_txt;

        /// <summary>
        /// 本文ルート
        /// </summary>
        [Tooltip("本文ルート")]
        [SerializeField]
        private GameObject ruw_win_bg;

        /// <summary>
        /// OnCLic callback
        /// </summary>
        private Action OnClicCallback;

        #region　5行
        /// <summary>
        /// リスト
        /// </summary>
        [Tooltip("行ごとのリスト")]
        [SerializeField]
        private List<GameObject> body_list_obj_ = new List<GameObject>(5);
        /// <summary>
        /// リスト
        /// </summary>
        [Tooltip("行ごとのリスト本文")]
        [SerializeField]
        private List<Text> body_list_text_ = new List<Text>(5);
        /// <summary>
        /// リスト
        /// </summary>
        [Tooltip("本文ルート")]
        [SerializeField]
        private List<string> msg_list_ = new List<string>(6);
        #endregion

        /// <summary>
        /// Write-only. Each assignment replaces the previous callback, and OnClick does nothing
        /// while it is null.
        /// </summary>
        public Action SetOnClicCallback
        {
            set
            {
                OnClicCallback = value;
            }
        }

        /// <summary>
        /// クリックされたとき
        /// </summary>
        public void OnClick()
        {
            if (this.OnClicCallback != null)
            {
                OnClicCallback();
            }
        }

        /// <summary>
        /// モーグリのアニメーション
        /// </summary>
        /// <param name="is_open">TRUE OPEN</param>
        public void MoogleAnimation(bool is_open)
        {
            QueFinRankUp.SetTrigger(is_open ? "Open" : "Close");
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="user_runk"></param>
        /// <param name="data"></param>
        public void Setup(int user_runk, List<UserEnhanceTable.UserEnhanceData> data)
        {
            // 全部消す
            for (int i = 0; i < body_list_obj_.Count; i++)
            {
                // Every row is hidden first, so rows left from an earlier Setup with more entries
                // disappear.
                body_list_obj_[i].SetActive(false);
            }

            // 中身あるやつのみ表示
            for (int i = 0; i < data.Count; i++)
            {
                // Rows are indexed by data position, so data must have no more entries than the
                // serialized row and text lists hold.
                body_list_obj_[i].SetActive(true);
                body_list_text_[i].text = this.GetMessage(data[i].AssetCategoryId, data[i].AssetNum);
            }

            // With an empty list the body root is hidden and only the title stays.
            if (data.Count > 0)
            {
                ruw_win_bg.SetActive(true);
            }
            else
            {
                ruw_win_bg.SetActive(false);
            }

            // The rank fills {0} of msg_list_[5]; for example, rank 12 is put in place of {0}.
            ruw_win_title_txt.text = string.Format(msg_list_[5], user_runk);
        }

        /// <summary>
        /// テキスト
        /// </summary>
        /// <param name="asset_category"></param>
        /// <returns></returns>
        private string GetMessage(int asset_category, int num)
        {
            string ret_val = string.Empty;
            switch (asset_category)
            {
                // For GIL, CRYSTAL and PASSIVE_ABILITY the amount fills {0} of the category's
                // text, while EQUIP and COMMAND_ABILITY use their text as is.
                case (int)EnumDefine.ASSET_CATEGORY.GIL:
                    ret_val = string.Format(msg_list_[asset_category - 1], num);
                    break;
                case (int)EnumDefine.ASSET_CATEGORY.CRYSTAL:
                    ret_val = string.Format(msg_list_[asset_category - 1], num);
                    break;
                case (int)EnumDefine.ASSET_CATEGORY.EQUIP:
                    ret_val = msg_list_[asset_category - 1];
                    break;
                case (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY:
                    ret_val = string.Format(msg_list_[asset_category - 1], num);
                    break;
                case (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY:
                    ret_val = msg_list_[asset_category - 1];
                    break;
                // Job points take a fixed text from the text table and ignore num. Any other
                // category returns an empty string, which leaves that row blank.
                case (int)EnumDefine.ASSET_CATEGORY.JP:    //ジョブポイント
                    ret_val = TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23029);
                    break;
                default:
                    break;
            }
            return ret_val;
        }
    }
}

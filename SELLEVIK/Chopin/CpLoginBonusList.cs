/*
 * Login bonus list screen. SetUp writes the accumulated login day count into its label and passes
 * the bonus detail rows to the table view controller, which builds the cells. OnDestroy runs the
 * base teardown first and then clears both serialized references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ログインボーナスリスト画面
    /// </summary>
    public class CpLoginBonusList : CpApplicationUIBase
    {
        /// <summary>
        /// 累積ログイン日数表示用テキスト
        /// </summary>
        [Tooltip("ログイン日数")]
        [SerializeField]
        private Text log_bon_days_text_var;

        /// <summary>
        /// ログインボーナスリスト用テーブルビュー
        /// </summary>
        [Tooltip("ログインボーナスリスト")]
        [SerializeField]
        private CpLoginBonusListTableViewController table_controller_;

        public void SetUp(List<LoginBonusDetailInfo> bonus_detail_list, int current_login_days)
        {
            log_bon_days_text_var.text = current_login_days.ToString();
            table_controller_.SetRecord(bonus_detail_list);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            log_bon_days_text_var = null;
            table_controller_ = null;
        }
    }
}

/*
 * Shows the user's blacklist in a follow table view and passes user actions up as events. SetUp
 * stores the list, sort type and date, keeps only blacklisted entries, and sorts them. It then
 * fills the table and count labels and rebinds the button and table handlers. The sort button
 * raises SortChangeEvent, a tapped cell raises OnTapUserCellEvent, and the owning scene decides
 * what happens next. SetSearchedFollower replaces the table contents with at most one entry, and
 * OnDestroy removes the handlers SetUp attached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    ///ブラックリスト画面
    public class CpBlackList : CpApplicationUIBase
    {
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        CpFollowTableViewController follow_table_controller_;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Button sort_btn_var;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Text sort_btn_label_var;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Text current_num_txt_var;

        [Tooltip("TIPS_STRING")]
        [SerializeField]
        Text max_num_txt_var;

        /// <summary>
        /// Last value passed to SetSearchedFollower; may be null.
        /// </summary>
        FollowerInfo searched_info;

        /// <summary>
        /// The unfiltered list from SetUp. FindAll copies matches into a new list, so sorting never
        /// reorders this one.
        /// </summary>
        List<FollowerInfo> info_list_;

        CpFollowSortPopup.SORT_TYPE sort_type_;

        /// <summary>
        /// Date handed to the table with each record set; SetSearchedFollower reuses the one from
        /// the last SetUp.
        /// </summary>
        long current_date_;

        public event System.Action SortChangeEvent;

        public event Action<FollowerInfo> OnTapUserCellEvent;

        // Use this for initialization
        void Start()
        {

        }

        public void SetUp(List<FollowerInfo> info_list, CpUserInfo user, CpFollowSortPopup.SORT_TYPE sort_type, long current_date)
        {
            current_date_ = current_date;

            info_list_ = info_list;

            sort_type_ = sort_type;

            var filtered_list = GetFilterAndSortedList();

            follow_table_controller_.SetRecord(filtered_list, current_date_);

            // The count shown is of the filtered entries, not of the whole list passed in.
            current_num_txt_var.text = filtered_list.Count + string.Empty;
            max_num_txt_var.text = user.BlackListMaxCount + string.Empty;

            sort_btn_var.gameObject.SetActive(true);

            // Removing before adding means repeated SetUp calls never attach the same handler
            // twice, so one tap raises one event.
            follow_table_controller_.OnLayoutEvent -= this.OnLayoutCell;
            follow_table_controller_.OnTapCell -= this.OnTapCell;
            // RemoveAllListeners clears every runtime listener on the button, not only the one
            // added here.
            sort_btn_var.onClick.RemoveAllListeners();

            sort_btn_var.onClick.AddListener(OnClickSortBtn);
            follow_table_controller_.OnLayoutEvent += this.OnLayoutCell;
            follow_table_controller_.OnTapCell += this.OnTapCell;

            string sort_text = string.Empty;

            // Any sort type other than these two leaves the label blank.
            if (sort_type_ == CpFollowSortPopup.SORT_TYPE.LAST_LOGIN)
            {
                sort_text = "最終ログイン順";
            }
            else if (sort_type_ == CpFollowSortPopup.SORT_TYPE.TOTAL_POW)
            {
                sort_text = "総合戦闘力順";
            }

            sort_btn_label_var.text = sort_text;
        }

        /*	@brief	フォロワー検索 */
        public void SetSearchedFollower(FollowerInfo searched)
        {
            //look after search result
            searched_info = searched;

            // A null search result clears the table instead of showing the earlier list.
            List<FollowerInfo> seached_list = new List<FollowerInfo>();

            if (searched_info != null)
                seached_list.Add(searched_info);

            follow_table_controller_.SetRecord(seached_list, current_date_);
        }

        /*	@brief	ソートポップアップ呼び出しボタン */
        void OnClickSortBtn()
        {
            if (SortChangeEvent != null)
            {
                SortChangeEvent();
            }
        }


        /*! @brief		テーブルビューで一つのセルが生成されたタイミング*/
        void OnLayoutCell(CpFollowTableViewCell layout_cell)
        {
            //メインジョブのアイコンを読み込み
            string icon_path = layout_cell.FollowerInfo.MainJobData.JobData.ThumbPath;

            // Only the first loaded sprite is used; a null or empty result sets the icon to null
            // rather than leaving it unset.
            LoadSprite(icon_path, (sps) =>
            {
                if (sps != null && sps.Length > 0)
                {
                    layout_cell.SetJobIcon(sps[0]);
                }
                else
                {
                    layout_cell.SetJobIcon(null);
                }
            });
        }

        void OnTapCell(FollowerInfo selected)
        {
            if (OnTapUserCellEvent != null)
            {
                OnTapUserCellEvent(selected);
            }
        }

        /*	@brief	フィルターもかけて並び替えた後のユーザーリスト取得 */
        List<FollowerInfo> GetFilterAndSortedList()
        {
            if (info_list_ == null)
            {
                return new List<FollowerInfo>();
            }

            // Only entries flagged as blacklisted are kept, so the list passed in can contain
            // other users.
            var filtered = info_list_.FindAll(e => e.IsBlacklistUser);

            if (sort_type_ == CpFollowSortPopup.SORT_TYPE.LAST_LOGIN)
            {
                // Both comparisons subtract x from y, which gives descending order: latest login
                // first, or highest total power first. List.Sort is not stable, so entries with
                // equal keys may come out in any order.
                filtered.Sort((x, y) => (int)(y.LastLoginDate - x.LastLoginDate));
            }
            else if (sort_type_ == CpFollowSortPopup.SORT_TYPE.TOTAL_POW)
            {
                filtered.Sort((x, y) => y.TotalPow - x.TotalPow);
            }

            return filtered;
        }

        public override void Open()
        {
            base.Open();
            gameObject.SetActive(true);
        }

        public override void Close()
        {
            base.Close();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Undoes SetUp's subscriptions before the base teardown; the null checks cover references
        /// that were never assigned.
        /// </summary>
        protected override void OnDestroy()
        {
            if (sort_btn_var != null)
                sort_btn_var.onClick.RemoveAllListeners();

            if (follow_table_controller_ != null) {
                follow_table_controller_.OnTapCell -= this.OnTapCell;
                follow_table_controller_.OnLayoutEvent -= this.OnLayoutCell;
            }

            base.OnDestroy();
        }
    }
}

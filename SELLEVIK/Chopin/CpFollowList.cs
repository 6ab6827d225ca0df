/*
 * Shows the signed-in player's friend, follow and follower lists as tabs over one recycled scroll
 * list of PlayerSummary cells, with a sort button and per-tab count labels. SetUp must run first:
 * it stores the sort type, sizes the viewport, creates the scroll list asynchronously and then
 * sets up the tab control with OnClickTab as its handler. A tab click records the current tab,
 * raises OnSelectedFeatureTabEvent and clears that tab's badge in the shared
 * CpOtherSceneFsm.BadgeInfo. Data arrives through SetRecord, which is accepted only for the tab
 * currently shown. SetRecord filters and sorts the list into info_list_, which the cell callbacks
 * then read by DataIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// フォロー機能のリスト処理
    /// </summary>
    public class CpFollowList : CpApplicationUIBase
    {

        /// <summary>
        /// 選択された機能のタブのイベント
        /// タブで変更が加わったらフォローリスト画面を変えるためのイベント
        /// </summary>
        /// <value>The on selected feature tab event.</value>
        public event Action<FOLLOW_TAB_INDEX> OnSelectedFeatureTabEvent;

        /// <summary>
        /// 並び替えボタンを押したときのイベント
        /// </summary>
        /// <value>The on sort change event.</value>
        public event Action OnSortChangeEvent;


        /// <summary>
        /// セルを押したときのイベント、押したセルのデータが返ってきます
        /// </summary>
        /// <value>The on selected user cell event.</value>
        public event Action<FollowerInfo> OnSelectedUserCellEvent;

        /// <summary>
        /// 機能タブのIndex
        /// </summary>
        public enum FOLLOW_TAB_INDEX
        {
            /// <summary>
            /// NONE is only the starting value of current_feature_tab_index_. The other values are
            /// cast to int to index table_background_list_ and are passed to the tab control, so
            /// their order must match both.
            /// </summary>
            NONE = -1,
            FRIEND = 0, //!< フレンドリスト
            FOLLOW,     //!< フォローリスト
            FOLLOWER,   //!< フォロワーリスト
            FOLLOW_HISTORY
        }

        #region UI変数

        /// <summary>
        /// フォローリスト機能タブ.
        /// </summary>
        [Tooltip("フォローリスト機能タブ"), SerializeField]
        CpTab follow_tab_;

        /// <summary>
        /// リスト表示テーブル.
        /// </summary>
        [Tooltip("リスト表示テーブル"), SerializeField]
        GameObject table_attachpoint_;

        /// <summary>
        /// ソートボタン.
        /// </summary>
        [Tooltip("ソートボタン"),SerializeField]
        UnityEngine.UI.Button sort_btn_var;

        /// <summary>
        /// ソートボタンのラベル.
        /// </summary>
        [Tooltip("ソートボタンのラベル"),SerializeField]
        UnityEngine.UI.Text sort_btn_label_var;

        /// <summary>
        /// フレンド数.
        /// </summary>
        [Tooltip("フレンド数"),SerializeField]
        UnityEngine.UI.Text friend_count_text_var;

        /// <summary>
        /// フォロー数.
        /// </summary>
        [Tooltip("フォロー数"),SerializeField]
        UnityEngine.UI.Text follow_count_text_var;

        /// <summary>
        /// フォロワー数.
        /// </summary>
        [Tooltip("フォロワー数"),SerializeField]
        UnityEngine.UI.Text follower_count_text_var;

        /// <summary>
        /// The three badge objects are switched on from CpOtherSceneFsm.BadgeInfo in SetUp and
        /// switched off in OnClickTab when their tab is opened.
        /// </summary>
        [Tooltip("フレンドバッジ")]
        [SerializeField]
        GameObject friend_tab_badge;

        [Tooltip("フォローバッジ")]
        [SerializeField]
        GameObject follow_tab_badge;

        [Tooltip("フォロワーバッジ")]
        [SerializeField]
        GameObject follower_tab_badge;

        // --------------------------------------------------------------------------------

        [Header("各機能ごとのリスト表示テーブルのマスクサイズを設定する基準にしています.")]
        [Tooltip("リスト表示テーブルの背景配列")]
        [SerializeField]
        List<RectTransform> table_background_list_;

        /// <summary>
        /// 現在の機能タブのIndex
        /// </summary>
        private FOLLOW_TAB_INDEX current_feature_tab_index_ = FOLLOW_TAB_INDEX.NONE;

        /// <summary>
        /// ソート条件
        /// </summary>
        private CpFollowSortPopup.SORT_TYPE sort_type_;
        /// <summary>
        /// This is the reference time that SetRecord stores and OnShow_Cell passes to each
        /// PlayerSummary.Show, together with that cell's follower record.
        /// </summary>
        private long current_date_;
        /// <summary>
        /// Holds the filtered and sorted list for the tab on screen. A cell's DataIndex points into
        /// it, so it must be replaced before the cell count is rebuilt.
        /// </summary>
        private List<FollowerInfo> info_list_;

        /// <summary>
        /// Stays null until the CpDynamicScrollRectRecycle.Create callback in SetUp has run, which
        /// is why SetRecord checks it before touching cells.
        /// </summary>
        private CpDynamicScrollRectRecycle player_summary_table_;

        #endregion

        #region Unity FunctionsMono

        protected override void OnDestroy()
        {
            // After the base cleanup, button listeners are removed and every serialized and
            // runtime reference is dropped, so a late callback finds null rather than a destroyed
            // object.
            base.OnDestroy();

            follow_tab_ = null;
            table_attachpoint_ = null;

            if (sort_btn_var != null)
            {
                sort_btn_var.onClick.RemoveAllListeners();
                sort_btn_var = null;
            }

            sort_btn_label_var = null;

            friend_count_text_var = null;
            follow_count_text_var = null;
            follower_count_text_var = null;

            info_list_ = null;

            if (table_background_list_ != null)
            {
                table_background_list_.Clear();
                table_background_list_ = null;
            }

            player_summary_table_ = null;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// 初期化・セットアップ
        /// </summary>
        /// <param name="sort_type">オブジェクトの初期のソート条件</param>
        public void SetUp(CpFollowSortPopup.SORT_TYPE sort_type, FOLLOW_TAB_INDEX default_tab)
        {
            // The sort type is stored first because GetFilterAndSortedList reads sort_type_ on
            // every later SetRecord.
            this.sort_type_ = sort_type;

            // The viewport is sized for the default tab before the list exists, so the list is
            // created at the right height.
            this.ResizeTableArea(default_tab);

            // The scroll list arrives through the callback. The tab control is set up inside it,
            // so tab clicks can only happen once player_summary_table_ is being assigned in the
            // same callback.
            CpDynamicScrollRectRecycle.Create(this.table_attachpoint_, "UI/Common/PlayerSummary", (CpDynamicScrollRectRecycle list) =>
            {
                // タブ機能の初期化
                this.follow_tab_.Setup(this.OnClickTab, (int)default_tab);

                // Both callbacks are registered once per created list. Instantiate adds the
                // PlayerSummary and click handler, and Show fills a cell from info_list_.
                this.player_summary_table_ = list;
                this.player_summary_table_.SetCellInstantiateCallback(this.OnComplete_CellInstantiate);
                this.player_summary_table_.SetCellShowCallback(this.OnShow_Cell);
            }, true);

            // ボタン登録
            this.sort_btn_var.onClick.RemoveAllListeners();
            // Existing listeners are removed first, so calling SetUp again does not raise
            // OnSortChangeEvent twice per press.
            this.sort_btn_var.onClick.AddListener(OnClickSortBtn);

            // Any sort type other than the two listed leaves the button label empty.
            string text = "";
            if (sort_type_ == CpFollowSortPopup.SORT_TYPE.LAST_LOGIN)
            {
                text = TextTablePeer.GetText(TextTablePeer.KEY.USER_SEARCH_70103);
            }
            else if (sort_type_ == CpFollowSortPopup.SORT_TYPE.TOTAL_POW)
            {
                text = TextTablePeer.GetText(TextTablePeer.KEY.USER_SEARCH_70104);
            }

            sort_btn_label_var.text = text;

            // A badge is changed only when BadgeInfo has an entry for it. Otherwise the badge
            // keeps the active state set in the scene.
            if(CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Friend))
            {
                friend_tab_badge.SetActive(CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Friend]);
            }
            if(CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Follow))
            {
                follow_tab_badge.SetActive(CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Follow]);
            }
            if(CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Follower))
            {
                follower_tab_badge.SetActive(CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Follower]);
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        public override void Open()
        {
            // Open runs the base logic before activating the object, and Close deactivates it
            // before the base logic, so the two steps are mirrored.
            base.Open();
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void Close()
        {
            this.gameObject.SetActive(false);
            base.Close();
        }

        /// <summary>
        /// ランク一覧を新規に更新
        /// </summary>
        /// <param name="list">List.</param>
        public void SetRecord(FOLLOW_TAB_INDEX index, List<FollowerInfo> info_list, long current_date, int list_limit = 0)
        {
            // 表示中のタブと違うタブのデータが更新されたら反応しない
            if (this.current_feature_tab_index_ != index)
            {
                // Data for a tab that is not on screen is dropped rather than cached. Until a tab
                // has been clicked the current index is NONE, so every call returns here.
                return;
            }

            this.current_date_ = current_date;
            // The list passed in is filtered for this tab. For FOLLOW_HISTORY it is sorted in
            // place and kept as is.
            this.info_list_ = this.GetFilterAndSortedList(index, info_list);

            if (player_summary_table_ != null)
            {
                // 一旦止めないとNGが出る事があります
                {
                    // The scroll is stopped and returned to the top (normalized 1) before the
                    // cells are rebuilt, so inertia from the old list does not carry into the new
                    // one.
                    ScrollRect scroll = player_summary_table_.gameObject.GetComponentInChildren<ScrollRect>();
                    scroll.StopMovement();
                    scroll.verticalNormalizedPosition = 1f;
                }

                // All cells are cleared and re-added from the new count. With an empty list no
                // cells are added, but the count label is still updated below.
                this.player_summary_table_.ClearCell();
                this.player_summary_table_.AddCell(this.info_list_.Count, false, 0f);
            }

            // 表示件数セット
            this.SetCount(index, this.info_list_.Count, list_limit);
        }

        /// <summary>
        /// Runs once per instantiated cell object. The PlayerSummary added here is the one
        /// OnShow_Cell later casts the cell to.
        /// </summary>
        private void OnComplete_CellInstantiate(GameObject cell_gameobject)
        {
			PlayerSummary cell = cell_gameobject.AddComponent<PlayerSummary>();
            cell.SetOnClick((CpScrollRectRecycleCellBase cell_base) =>
            {
                // The record is looked up when the click happens rather than captured, so a
                // recycled cell always reports the data it currently shows.
                FollowerInfo follower_info = info_list_[cell_base.DataIndex];

                // 押したときのイベント.
                if (this.OnSelectedUserCellEvent != null)
                {
                    this.OnSelectedUserCellEvent(follower_info);
                }
            }
            );
        }

        private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
        {
            PlayerSummary player_summay = cell as PlayerSummary;

            // DataIndex must be within the current info_list_, which AddCell sized to
            // info_list_.Count in SetRecord.
            FollowerInfo follower_info = info_list_[player_summay.DataIndex];

            player_summay.Show(follower_info, this.current_date_, this, -1, true);
        }
        #endregion

        /// <summary>
        /// ソートボタン.
        /// </summary>
        void OnClickSortBtn()
        {
            // ソートボタン押した時のイベント.
            if (this.OnSortChangeEvent != null)
            {
                this.OnSortChangeEvent();
            }
        }

        /// <summary>
        /// 機能ビュータブが押された場合.
        /// </summary>
        /// <param name="tab_index">Tab index.</param>
        /// <param name="target">Target.</param>
        void OnClickTab(int tab_index, GameObject target)
        {
            // The tab index is stored before the event is raised. A listener that answers by
            // calling SetRecord for this tab therefore passes its tab check.
            var index = (FOLLOW_TAB_INDEX)tab_index;
            this.current_feature_tab_index_ = index;
            this.ResizeTableArea(index);

            // The sort button is shown for every tab that is clicked.
            this.sort_btn_var.gameObject.SetActive(true);
            // タブを押した時のイベント.

            if (this.OnSelectedFeatureTabEvent != null)
            {
                // The badge is cleared after listeners have been notified. FOLLOW_HISTORY has no
                // badge and falls through the switch.
                this.OnSelectedFeatureTabEvent(index);
            }

            // Each case marks the shared BadgeInfo entry as seen, when one exists, and always
            // hides the badge object.
            switch(index)
            {
                case FOLLOW_TAB_INDEX.FRIEND:
                    if(CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Friend))
                    {
                        CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Friend] = false;
                    }
                    friend_tab_badge.SetActive(false);
                    break;
                case FOLLOW_TAB_INDEX.FOLLOW:
                    if(CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Follow))
                    {
                        CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Follow] = false;
                    }
                    follow_tab_badge.SetActive(false);
                    break;
                case FOLLOW_TAB_INDEX.FOLLOWER:
                    if(CpOtherSceneFsm.BadgeInfo.ContainsKey(CpOtherSceneFsm.Badge.Follower))
                    {
                        CpOtherSceneFsm.BadgeInfo[CpOtherSceneFsm.Badge.Follower] = false;
                    }
                    follower_tab_badge.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// タブの変更に伴いリスト表示領域のマスクサイズを変更します
        /// </summary>
        public void ResizeTableArea(FOLLOW_TAB_INDEX tab_index)
        {
            // tab_index must be 0 or more and below table_background_list_.Count. Only the
            // viewport height is copied from the background rect; the width in sizeDelta is kept.
            RectTransform rect = this.table_background_list_[(int)tab_index];
            RectTransform viewport = this.table_attachpoint_.GetComponent<RectTransform>();
            Vector2 delta = viewport.sizeDelta;
            delta.y = rect.rect.height;
            viewport.sizeDelta = delta;
        }

        /// <summary>
        /// The count is shown as "count / limit". For example, 12 friends with a limit of 50 shows
        /// "12 / 50", and the default limit of 0 shows "12 / 0".
        /// </summary>
        void SetCount(FOLLOW_TAB_INDEX tab_index, int count, int count_limit)
        {
            switch (tab_index)
            {
                case FOLLOW_TAB_INDEX.FRIEND:
                    this.friend_count_text_var.text = string.Format("{0} / {1}", count.ToString(), count_limit.ToString());
                    break;
                case FOLLOW_TAB_INDEX.FOLLOW:
                    this.follow_count_text_var.text = string.Format("{0} / {1}", count.ToString(), count_limit.ToString());
                    break;
                case FOLLOW_TAB_INDEX.FOLLOWER:
                    // The follower label is emptied rather than given a count. FOLLOW_HISTORY
                    // changes no label.
                    this.follower_count_text_var.text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name. For friend, follow and follower tabs,
        /// Where and ToList produce a new list, so the caller's list is left as it was.
        /// </summary>
        List<FollowerInfo> GetFilterAndSortedList(FOLLOW_TAB_INDEX tab_index, List<FollowerInfo> info_list_)
        {
            switch (tab_index)
            {
                case FOLLOW_TAB_INDEX.FRIEND:
                    info_list_ = info_list_.Where((FollowerInfo info) =>
                    {
                        return info.IsMutalFollow;
                    }).ToList();
                    break;
                case FOLLOW_TAB_INDEX.FOLLOW:
                    info_list_ = info_list_.Where((FollowerInfo info) =>
                    {
                        return info.IsFollow;
                    }).ToList();
                    break;
                case FOLLOW_TAB_INDEX.FOLLOWER:
                    info_list_ = info_list_.Where((FollowerInfo info) =>
                    {
                        return info.IsFollower;
                    }).ToList();
                    break;
            }

            // Both sorts are descending because they subtract x from y. For example, TotalPow 300
            // (x) against 500 (y) returns 200, so 500 comes first.
            if (this.sort_type_ == CpFollowSortPopup.SORT_TYPE.LAST_LOGIN)
            {
                info_list_.Sort((FollowerInfo x, FollowerInfo y) =>
                {
                    // Last-login values are subtracted as longs and the difference is cast to int,
                    // putting the most recent login first.
                    return (int)(y.LastLoginDate - x.LastLoginDate);
                });
            }
            else if (this.sort_type_ == CpFollowSortPopup.SORT_TYPE.TOTAL_POW)
            {
                info_list_.Sort((FollowerInfo x, FollowerInfo y) =>
                {
                    return y.TotalPow - x.TotalPow;
                });
            }

            // Returns either the new filtered list or, for tabs without a filter, the same list
            // object that was passed in, now sorted.
            return info_list_;
        }
    }
}

/*
 * Shows follower lists in three tabs (recommended, joined and search by ID) inside a recycled
 * scroll view. User actions are reported to the owning scene through events rather than handled
 * here. SetUp must run first: it sizes the table, creates the scroll view asynchronously and, once
 * that view exists, sets up the tab bar and the cell callbacks. The scene then pushes data in
 * through SetRecord for the list tabs or SetSearchedFollower for a search hit. info_list_ holds
 * the list on screen, and cells read it by DataIndex both when drawn and when tapped. The sort
 * order lives in a reactive property that drives the sort button label and the ordering applied in
 * SetRecord.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ユーザーサーチ.
    /// フォローユーザー一覧画面.
    /// リストビュー表示.
    /// フィルター並び替え可能.
    /// </summary>
    public class CpUserSearch : CpApplicationUIBase
    {
        /// <summary>
        /// Values double as indexes into table_background_list_ and as the tab index handed to the
        /// tab bar; NONE is the state before any tab has been chosen.
        /// </summary>
        public enum FOLLOW_TAB_INDEX
        {
            NONE = -1,
            RECOMMEND = 0,
            JOINED,
            SEARCH
        }

        [Tooltip("フォローリスト機能タブ")]
        [SerializeField]
        private CpTab follow_tab_ = null;

        [Tooltip("リスト表示テーブル")]
        [SerializeField]
        private GameObject table_attachpoint_ = null;

        [Tooltip("ソートボタン")]
        [SerializeField]
        private Button sort_btn_var = null;

        [Tooltip("ソートボタンのラベル")]
        [SerializeField]
        private Text sort_btn_label_var = null;

        [Tooltip("ユーザーID")]
        [SerializeField]
        private Text user_id_text_var = null;

        [Tooltip("おすすめユーザー数")]
        [SerializeField]
        private Text recomend_count_text_var = null;

        [Tooltip("共闘ユーザー数")]
        [SerializeField]
        private Text joined_count_text_var = null;

        [Tooltip("ユーザーID検索入力")]
        [SerializeField]
        private InputField input_field_ = null;

        [Tooltip("ユーザーID検索ボタン")]
        [SerializeField]
        private Button search_btn_var = null;

        [Tooltip("ユーザーIDコピーボタン")]
        [SerializeField]
        private Button copy_btn_var = null;

        /// <summary>
        /// Needs one entry per tab in enum order (0 recommend, 1 joined, 2 search); ResizeTableArea
        /// uses only the height of each entry's rect.
        /// </summary>
        [Header("各機能ごとのリスト表示テーブルのマスクサイズを設定する基準にしています.")]
        [Tooltip("リスト表示テーブルの背景配列")]
        [SerializeField]
        private List<RectTransform> table_background_list_ = null;

        /// <summary>
        /// SetRecord only accepts lists whose index matches this value, so a list sent for any
        /// other tab is discarded.
        /// </summary>
        private FOLLOW_TAB_INDEX current_feature_tab_index_ = FOLLOW_TAB_INDEX.NONE;
        private long user_id_;
        private ReactiveProperty<CpFollowSortPopup.SORT_TYPE> sort_type_;

        private long current_date_;
        private List<FollowerInfo> info_list_ = null;

        private CpDynamicScrollRectRecycle player_summary_table_ = null;

        public event System.Action<FOLLOW_TAB_INDEX> OnSelectedFeatureTabEvent;
        public event System.Action<uint> OnSearchUserEvent;
        public event System.Action OnSortChangeEvent;
        public event System.Action<FollowerInfo> OnSelectedUserCellEvent;
        public event System.Action OnClickCopyEvent;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public CpUserSearch()
        {
            // The starting sort order is last login, set here so the property already exists when
            // Start subscribes to it.
            sort_type_ = new ReactiveProperty<CpFollowSortPopup.SORT_TYPE>(CpFollowSortPopup.SORT_TYPE.LAST_LOGIN);
        }

        public void Start()
        {
            sort_btn_var.OnClickAsObservable().Subscribe(_ =>
            {
                // The event fires before the value flips, and the flip itself does not re-sort the
                // current list; the new order is applied on the next SetRecord call.
                OnClickSortBtn();
                // Toggles between two orders only: LAST_LOGIN becomes TOTAL_POW, and any other
                // value becomes LAST_LOGIN.
                sort_type_.Value = (sort_type_.Value == CpFollowSortPopup.SORT_TYPE.LAST_LOGIN)? CpFollowSortPopup.SORT_TYPE.TOTAL_POW : CpFollowSortPopup.SORT_TYPE.LAST_LOGIN;
            });

            // ReactiveProperty emits its current value on subscribe, so the label is set at once
            // and then rewritten on every change with the matching text-table entry.
            sort_type_.Select((type) =>
            {
                return (type == CpFollowSortPopup.SORT_TYPE.LAST_LOGIN)? TextTablePeer.GetText(TextTablePeer.KEY.USER_SEARCH_70103) : TextTablePeer.GetText(TextTablePeer.KEY.USER_SEARCH_70104);
            })
            .SubscribeToText(sort_btn_label_var);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            follow_tab_ = null;
            table_attachpoint_ = null;
            sort_btn_var = null;
            sort_btn_label_var = null;
            user_id_text_var = null;
            recomend_count_text_var = null;
            joined_count_text_var = null;
            input_field_ = null;
            if (search_btn_var != null)
            {
                search_btn_var.onClick.RemoveAllListeners();
                search_btn_var = null;
            }
            if (copy_btn_var != null)
            {
                copy_btn_var.onClick.RemoveAllListeners();
                copy_btn_var = null;
            }

            info_list_ = null;
            if (table_background_list_ != null)
            {
                table_background_list_.Clear();
                table_background_list_ = null;
            }
            player_summary_table_ = null;
        }

        #region public method 
        public void SetUp(long user_id, FOLLOW_TAB_INDEX default_tab)
        {
            user_id_ = user_id;
            // Resizing happens before the scroll view is created, so the table already has the
            // default tab's height when the list is built.
            ResizeTableArea(default_tab);

            // Creation completes in a callback, so player_summary_table_ stays null until then;
            // SetRecord or SetSearchedFollower calls made earlier still store the list but skip
            // the cell refresh.
            CpDynamicScrollRectRecycle.Create(table_attachpoint_, "UI/Common/PlayerSummary", (CpDynamicScrollRectRecycle list) =>
            {
                // The tab bar is configured only once the table exists, with the default tab as
                // its starting selection.
                follow_tab_.Setup(OnClickTab, (int)default_tab);
                player_summary_table_ = list;
                player_summary_table_.SetCellInstantiateCallback(OnComplete_CellInstantiate);
                player_summary_table_.SetCellShowCallback(OnShow_Cell);
            }
            );

            // Listeners are reset first so repeated SetUp calls do not stack search handlers.
            search_btn_var.onClick.RemoveAllListeners();
            search_btn_var.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickSearchBtn));
        }

        public override void Open()
        {
            base.Open();
            gameObject.SetActive(true);
        }

        public override void Close()
        {
            gameObject.SetActive(false);
            base.Close();
        }

        /// <summary>
        /// テーブル再表示
        /// </summary>
        /// <param name="info_list">ページに紐づいたリスト</param>
        public void SetRecord(FOLLOW_TAB_INDEX index, List<FollowerInfo> info_list, long current_date, int list_limit = 0)
        {
            // トップの UserSearch.current_feature_tab_index_
            if (current_feature_tab_index_ != index) return;

            // Every cell receives this date in OnShow_Cell, so it must be stored before the cells
            // are rebuilt.
            current_date_ = current_date;
            info_list_ = GetFilterAndSortedList(index, info_list);
            if (player_summary_table_ != null)
            {
                var scroll_rect = player_summary_table_.gameObject.GetComponentInChildren<ScrollRect>();
                // Stopping inertia and setting the normalized position to 1 returns the view to
                // the top before the old cells are cleared.
                scroll_rect.StopMovement();
                scroll_rect.verticalNormalizedPosition = 1f;

                player_summary_table_.ClearCell();
                // One cell is created per entry, and each cell fetches its data from info_list_ in
                // OnShow_Cell.
                player_summary_table_.AddCell(info_list_.Count, false, 0);
            }

            // The count comes from the list passed in, which is the same object after sorting
            // because the sort works in place.
            SetCount(index, info_list.Count, list_limit);
        }

        public void SetSearchedFollower(List<FollowerInfo> searched_info_list)
        {
            // An empty result is ignored and the previous table stays on screen; a hit replaces
            // info_list_ whichever tab is current.
            if (searched_info_list.Count <= 0) return;

            this.info_list_ = searched_info_list;
            if (player_summary_table_ != null)
            {
                player_summary_table_.ClearCell();
                player_summary_table_.AddCell(info_list_.Count, false, 0);
            }
        }
        #endregion

        #region private method 
        /// <summary>
        /// リスト表示のための 'CpDynamicScrollRectRecycle' 初期化のコールバック処理.
        /// </summary>
        private void OnComplete_CellInstantiate(GameObject cell_gameobject)
        {
            var selected_event_bind = cell_gameobject.AddComponent<PlayerSummary>();
            selected_event_bind.SetOnClick((CpScrollRectRecycleCellBase cell) =>
            {
                // The entry is looked up at tap time, so a cell reports whatever info_list_ holds
                // at its index when it is tapped.
                var info = info_list_[cell.DataIndex];
                if (this.OnSelectedUserCellEvent != null) this.OnSelectedUserCellEvent(info);
            });
        }

        /// <summary>
        /// リスト表示のセルデータ設定のコールバック処理.
        /// </summary>
        /// <param name="cell">対象とするリスト表示のセルデータ処理Component.</param>
        private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
        {
            var player_summary = cell as PlayerSummary;

            var info = info_list_[player_summary.DataIndex];

            player_summary.Show(
                info,
                current_date_,
                this);                      //親へのコールバック兼用.

        }

        private void OnClickSearchBtn()
        {
            // Input that is not a number, or that is outside the uint range, becomes 0. For
            // example, "abc" throws FormatException, and "-1" or "4294967296" throw
            // OverflowException; each of these sends 0 to OnSearchUserEvent.
            var search_id = 0u;
            try
            {
                search_id = System.Convert.ToUInt32(input_field_.text);
            }
            catch (System.FormatException)
            {
                search_id = 0;
            }
            catch (System.OverflowException)
            {
                search_id = 0;
            }
            if (this.OnSearchUserEvent != null) this.OnSearchUserEvent(search_id);
        }

        private void OnClickSortBtn()
        {
            if (this.OnSortChangeEvent != null) this.OnSortChangeEvent();
        }

        /// <summary>
        /// フォロー情報表示の機能に纏わるリスト表示の初期化処理.
        /// </summary>
        private void OnClickTab(int tab_index, GameObject target)
        {
            FOLLOW_TAB_INDEX new_tab_index = (FOLLOW_TAB_INDEX)tab_index;

            // The index is stored first, so from here on SetRecord accepts lists for the new tab
            // and drops lists for the old one.
            current_feature_tab_index_ = new_tab_index;
            ResizeTableArea(new_tab_index);

            // The search tab hides sorting, shows the player's own ID, clears the input and
            // empties the table until a search succeeds.
            if (new_tab_index == FOLLOW_TAB_INDEX.SEARCH)
            {
                //ユーザーID検索状態の初期化.
                sort_btn_var.gameObject.SetActive(false);
                this.user_id_text_var.text = user_id_.ToString();
                input_field_.text = string.Empty;

                var table_component = (player_summary_table_ != null);
                if (table_component)
                {
                    player_summary_table_.ClearCell();
                }

            }
            else
            {
                sort_btn_var.gameObject.SetActive(true);
            }

            // The scene is notified last, once the view is already in its new state.
            if (this.OnSelectedFeatureTabEvent != null) this.OnSelectedFeatureTabEvent(new_tab_index);
        }

        private void OnClickCopy()
        {
            if (this.OnClickCopyEvent != null) this.OnClickCopyEvent();
        }

        /// <summary>
        /// リストのテーブル背景のResizeを行います.
        /// (TableSpriteMask) で囲う形で表示の範囲をmaskを使ってResizeしています.
        /// </summary>
        public void ResizeTableArea(FOLLOW_TAB_INDEX tab_index)
        {
            // Casting the enum gives the list index, so NONE (-1) or a list with fewer than three
            // entries throws. Only the height changes: a background 600 units tall makes the table
            // 600 tall while its width stays as it was.
            var current_background = table_background_list_[(int)tab_index];
            var table = table_attachpoint_.GetComponent<RectTransform>();
            var current_size_delta = table.sizeDelta;
            current_size_delta.y = current_background.rect.height;
            table.sizeDelta = current_size_delta;

        }

        private void SetCount(FOLLOW_TAB_INDEX tab_index, int count, int count_limit)
        {
            // The search tab has no counter, so a call for it updates nothing.
            if (tab_index == FOLLOW_TAB_INDEX.JOINED)
            {
                this.joined_count_text_var.text = count.ToString();
            }
            else if (tab_index == FOLLOW_TAB_INDEX.RECOMMEND)
            {
                this.recomend_count_text_var.text = count.ToString();
            }
        }

        /// <summary>
        /// 受け取ったinfo listに対してfilterを行います.
        /// </summary>
        private List<FollowerInfo> GetFilterAndSortedList(FOLLOW_TAB_INDEX tab_index, List<FollowerInfo> info_list_)
        {

            if (tab_index == FOLLOW_TAB_INDEX.SEARCH)
            {
                //検索モード時は表示するリストはありません.
                return null;
            }

            if (sort_type_.Value == CpFollowSortPopup.SORT_TYPE.LAST_LOGIN)
            {
                //LastLogin降順にてソートします.
                info_list_.Sort((FollowerInfo x, FollowerInfo y) => { return (int)(y.LastLoginDate - x.LastLoginDate); });
            }
            else if (sort_type_.Value == CpFollowSortPopup.SORT_TYPE.TOTAL_POW)
            {
                //GP降順
                info_list_.Sort((FollowerInfo x, FollowerInfo y) => { return y.TotalPow - x.TotalPow; });
            }

            // The copy button is rebound on each sorted refresh of the recommend or joined tabs,
            // so it reacts only after such a list has been shown; clearing first keeps handlers
            // from stacking.
            copy_btn_var.onClick.RemoveAllListeners();
            copy_btn_var.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClickCopy));
            // The caller's list is returned after being sorted in place, not a copy of it.
            return info_list_;
        }
        #endregion
    }
}

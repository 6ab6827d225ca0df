/*
 * Shows a scrollable, recycled list of users for choosing invite targets, and exposes its send and
 * cancel buttons as events. SetUp builds the table and wires the buttons. SetRecord loads a user
 * list, scrolls to the top, resets the selection and adds one cell per user. ClearRecord empties
 * the table and lists again. Each cell click toggles that user in a private selection list,
 * repaints every cell and raises OnSelectedUserCellEvent. Selected cells show a 1-based order
 * number, and unselected cells are disabled once the selection reaches the maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    ///　クエスト招待リストポップアップ
    /// </summary>
    public class CpQuestInviteListPopup : CpApplicationPopupUIBase
    {
        [Tooltip("リスト表示テーブル")]
        [SerializeField] GameObject table_attachpoint_ = null;

        [Tooltip("招待リストにユーザーがいない")]
        [SerializeField] Text not_found_user_txt_ = null;

        [Tooltip("送信ボタン")]
        [SerializeField] Button send_btn_ = null;

        [Tooltip("キャンセルボタン")]
        [SerializeField] Button cancel_btn_ = null;

        /// <summary>
        /// 情報リスト
        /// </summary>
        List<FollowerInfo> info_list_ = null;
        /// <summary>
        /// 選択した情報リスト
        /// </summary>
        List<FollowerInfo> selected_info_list_ = null;

        /// <summary>
        /// テーブル
        /// </summary>
        CpDynamicScrollRectRecycle player_summary_table_ = null;

        /// <summary>
        /// 現在時刻
        /// </summary>
        long current_date_ = 0L;

        /// <summary>
        /// 招待できる最大人数
        /// </summary>
        int invite_max_number_ = 0;

        readonly string kNotFoundInviteUserErrMsg = "ユーザーが見つかりませんでした";

        public event Action<FollowerInfo> OnSelectedUserCellEvent;
        public event Action OnClickSendButtonEvent;
        public event Action OnClickCancelButtonEvent;

        void Awake()
        {
            // Stays hidden until SetRecord finds the list empty.
            not_found_user_txt_.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            table_attachpoint_ = null;

            if (send_btn_ != null)
            {
                send_btn_.onClick.RemoveAllListeners();
                send_btn_ = null;
            }

            if (cancel_btn_ != null)
            {
                cancel_btn_.onClick.RemoveAllListeners();
                cancel_btn_ = null;
            }

            info_list_ = null;
            selected_info_list_ = null;
            player_summary_table_ = null;
        }

        /// <summary>
        /// ダイアログセットアップ処理.
        /// </summary>
        public void SetUp()
        {
            // The cell prefab comes from the given resource path, and the instantiate and show
            // callbacks are attached inside the creation callback. player_summary_table_ stays
            // null until that callback runs, which is why SetRecord and ClearRecord check it.
            CpDynamicScrollRectRecycle.Create(table_attachpoint_, "UI/Common/PlayerSummary", (list) =>
            {
                player_summary_table_ = list;
                player_summary_table_.SetCellInstantiateCallback(OnComplete_CellInstantiate);
                player_summary_table_.SetCellShowCallback(OnShow_Cell);
            });

            send_btn_.onClick.RemoveAllListeners();
            cancel_btn_.onClick.RemoveAllListeners();

            send_btn_.onClick.AddListener(OnClick_SendButton);
            cancel_btn_.onClick.AddListener(OnClick_CancelButton);
        }

        /// <summary>
        /// レコード設定処理.
        /// </summary>
        /// <param name="info_list">ユーザー情報リスト.</param>
        /// <param name="current_date">現在時刻.</param>
        /// <param name="invite_max_number">招待できる最大人数.</param>
        public void SetRecord(List<FollowerInfo> info_list, long current_date, int invite_max_number)
        {
            // The caller's list is stored by reference, not copied, so cell indexes point straight
            // into it and ClearRecord later empties the caller's list too.
            info_list_ = info_list;
            current_date_ = current_date;
            invite_max_number_ = invite_max_number;
            // Selection starts empty on every load; the click handler and OnShow_Cell rely on this
            // list being non-null.
            selected_info_list_ = new List<FollowerInfo>();

            //リストの一番上に戻す為にコンポーネントの値を取得する
            if (player_summary_table_ != null)
            {
                UnityEngine.UI.ScrollRect scroll_rect = player_summary_table_.gameObject.GetComponentInChildren<UnityEngine.UI.ScrollRect>();
                //リストが上から始まるようにスクロール位置を変更する
                scroll_rect.StopMovement();
                // A normalized position of 1.0 is the top of a vertical ScrollRect; StopMovement
                // first, so leftover inertia does not move the list away from the top again.
                scroll_rect.verticalNormalizedPosition = 1.0f;

                player_summary_table_.ClearCell();
                // A null list gives zero cells rather than an exception.
                player_summary_table_.AddCell(info_list_ != null ? info_list_.Count : 0);
            }

            //要素がなければ「ユーザーが見つかりませんでした」を表示する
            if (info_list_ == null || info_list_.Count <= 0)
            {
                not_found_user_txt_.gameObject.SetActive(true);
                not_found_user_txt_.text = kNotFoundInviteUserErrMsg;
            }
            else
            {
                not_found_user_txt_.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// テーブルをクリア
        /// </summary>
        public void ClearRecord()
        {
            // Cells are cleared before the lists they index into are emptied.
            if (player_summary_table_ != null)
            {
                player_summary_table_.ClearCell();
            }

            current_date_ = 0;

            if (info_list_ != null)
            {
                // This is the list handed to SetRecord, so the caller's list is emptied here as
                // well.
                info_list_.Clear();
                info_list_ = null;
            }

            if (selected_info_list_ != null)
            {
                selected_info_list_.Clear();
                selected_info_list_ = null;
            }
        }

        /// <summary>
        /// Runs once per created cell object. Because cells are recycled, the click handler reads
        /// cell.DataIndex at click time to find the user currently shown, instead of capturing a
        /// user at creation.
        /// </summary>
        void OnComplete_CellInstantiate(GameObject cell_gameobject)
        {
            PlayerSummary info = cell_gameobject.AddComponent<PlayerSummary>();
            info.SetOnClick((cell) =>
            {
                var player = info_list_[cell.DataIndex];
                // A user who is not selected yet is appended, so the list keeps the order of
                // selection. Clicking the same user again removes them, and every later user moves
                // up one number.
                if (!selected_info_list_.Contains(player))
                {
                    selected_info_list_.Add(player);
                }
                else
                {
                    selected_info_list_.Remove(player);
                }

                // All cells are repainted, not just this one, because a removal renumbers the
                // others and reaching or leaving the maximum changes which cells are enabled.
                player_summary_table_.RepaintAllCell();

                if (OnSelectedUserCellEvent != null)
                {
                    OnSelectedUserCellEvent(info_list_[cell.DataIndex]);
                }
            });

        }

        /// <summary>
        /// Called whenever a cell is shown for an index. It redraws the user, then recomputes both
        /// the selection number and the enabled state from selected_info_list_.
        /// </summary>
        void OnShow_Cell(CpScrollRectRecycleCellBase cell)
        {
            var info = cell as PlayerSummary;
            var player = info_list_[info.DataIndex];
            info.Show(player, current_date_, player_summary_table_, -1, true);
            int selected = GetSelectedNumber(player);
            info.Selected(selected);
            // 選択されていないユーザーの場合
            if (selected < 0 && selected_info_list_.Count >= invite_max_number_)
            {
                info.SetActiveButton(false);
            }
            else
            {
                info.SetActiveButton(true);
            }
        }

        /// <summary>
        /// 選択した順番に番号を取得する
        /// </summary>
        /// <param name="user_info">ユーザー情報</param>
        /// <returns>選択した番号</returns>
        int GetSelectedNumber(FollowerInfo user_info)
        {
            // Returns -1 before the first SetRecord or after ClearRecord.
            if (selected_info_list_ == null)
            {
                return -1;
            }

            var max = selected_info_list_.Count;
            for (var i = 0; i < max; i++)
            {
                var select_user = selected_info_list_[i];
                // Matches by UserId, not by object. With the selection [A, B], a user whose id
                // equals B's returns 2; -1 means the user is not selected.
                if (select_user.UserId == user_info.UserId)
                {
                    return i + 1;
                }
            }

            return -1;
        }

        void OnClick_SendButton()
        {
            if (OnClickSendButtonEvent != null)
            {
                OnClickSendButtonEvent();
            }
        }

        void OnClick_CancelButton()
        {
            if (OnClickCancelButtonEvent != null)
            {
                OnClickCancelButtonEvent();
            }
        }
    }
}

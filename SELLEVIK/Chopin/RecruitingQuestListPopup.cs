/*
 * Shows a recycled scroll list of recruiting quests from a server response, with one cell per
 * entry in questList. SetUp must run first: it registers the show and hide callbacks, clears old
 * cells, stores the response, and then adds cells or shows the empty-list text. Each shown cell
 * gets its recruit count, its time left until close_date_time measured from now_time_, and a
 * banner for its world area. SetupTimeData replaces now_time_ and repaints the cells. Tapping a
 * cell passes its DataIndex to SelectItemCallbackEvent, and closing calls CloseCallbackEvent.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 募集一覧ポップアップ
    /// </summary>
    public class RecruitingQuestListPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// スクロールリスト
        /// </summary>
        [SerializeField] CpScrollRectRecycle object_scroll_ = null;

        /// <summary>
        /// コンテンツシーンを呼び出ししたシーンクラスを保持
        /// </summary>
        ContentFinderSceneFsm fsm_;

        /// <summary>
        /// 表示データ用リスト
        /// </summary>
        ContentsFinderRecruitmentQuestListResponse response_data_;

        /// <summary>
        /// リストが空の時用のテキスト
        /// </summary>
        Text text_none_list_item_;
        /// <summary>
        /// Reference time that CellShowCallback subtracts from each close time; it stays
        /// default(DateTime) until SetupTimeData is called.
        /// </summary>
        private System.DateTime now_time_;

        /// <summary>
        /// 閉じた時のコールバック
        /// </summary>
        public System.Action CloseCallbackEvent { get; set; }

        /// <summary>
        /// 参加ボタンを押した時のコールバック
        /// </summary>
        public System.Action<int> SelectItemCallbackEvent { get; set; }

        /// <summary>
        /// スクロール無効判定
        /// </summary>
        public void InvalidScrollRect(bool flg)
        {
            // Passing false disables the ScrollRect component, so the list stops reacting to drags
            // while its cells stay visible.
            object_scroll_.TryGetComponent<ScrollRect>(scroll_rect =>
            {
                scroll_rect.enabled = flg;
            });
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public void SetUp(ContentFinderSceneFsm scene, ContentsFinderRecruitmentQuestListResponse res)
        {
            fsm_ = scene;
            // Registered before AddCell below, so cells shown for the new data are bound through
            // CellShowCallback and released through CellHideCallback.
            object_scroll_.SetCellShowCallback(CellShowCallback);
            object_scroll_.SetCellHideCallback(CellHideCallback);

            // Clears cells left from an earlier SetUp call before the new count is added.
            object_scroll_.ClearCell();
            response_data_ = res;

            // The empty-list text is looked up by path once and cached for later SetUp calls.
            if (text_none_list_item_ == null)
            {
                transform.TryFind("cfrlp_content/cfrlp_window/nolist_tx_var", transform =>
                {
                    transform.TryGetComponent<Text>(component =>
                    {
                        text_none_list_item_ = component;
                    });
                });
            }
            // Cells are added only inside this block, so filling the list depends on the
            // empty-list text having been found.
            if (text_none_list_item_ != null)
            {
                text_none_list_item_.text = TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23012);
                if (res != null && res.questList != null)
                {
                    // With 3 quests, 3 cells are added and the empty text is hidden; with 0
                    // quests, no cells are added and the text is shown.
                    object_scroll_.AddCell(res.questList.Count, true);
                    text_none_list_item_.gameObject.SetActive(res.questList.Count == 0);
                }
                else
                {
                    // A null response or a null questList counts as an empty list.
                    text_none_list_item_.gameObject.SetActive(true);
                }
            }
        }
        public void SetupTimeData(DateTime now_time)
        {
            now_time_ = now_time;
            // Repaints the cells so they recompute their remaining time against the new now_time_.
            object_scroll_.RepaintAllCell();
        }

        /// <summary>
        /// 閉じるボタンを押す
        /// </summary>
        public void OnClick_Close()
        {
            Close(OnClosed);
        }

        /// <summary>
        /// 閉じた際のコールバック
        /// </summary>
        void OnClosed()
        {
            // The cancel sound plays only when a close callback is registered.
            if (CloseCallbackEvent != null)
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                CloseCallbackEvent();
            }
        }

        /// <summary>
        /// リストセルを生成する時イベント
        /// </summary>
        void CellShowCallback(CpScrollRectRecycleCellBase cell)
        {
            // DataIndex is the cell's position in response_data_.questList and is used to read its
            // quest entry.
            var cell_item = cell as RecruitingQuestListCell;
            cell_item.OnTapCell = OnTap_Cell;

            // close_date_time is a Unix timestamp converted to a JST DateTime. For example, a
            // close time of 12:30 with now_time_ at 12:00 gives a TimeSpan of 30 minutes.
            var close_time = response_data_.questList[cell_item.DataIndex].close_date_time;
            var close_date_time = CpGlobalTime.convertJSTDateTimeFromUnixtimeStamp(close_time);
            // 残り時間計算
            cell_item.SetupParamater(
                    TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23014),
                    response_data_.questList[cell_item.DataIndex].recruitNumber,
                    close_date_time - now_time_);

            // The recruit number is shown only when the RECRUIT_NUMBER_DISPLAY restriction is
            // active.
            cell_item.Show(RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.RECRUIT_NUMBER_DISPLAY));
            ChengeImage(cell_item);
        }
        public void ChengeImage(RecruitingQuestListCell cell_item)
        {
            // Scans every world area, and each entry whose id matches the quest's world_area_id
            // starts a banner sprite load for this cell.
            foreach (var area_data in WorldAreaTablePeer.GetTable().AllData)
            {
                if (area_data.WorldAreaId == response_data_.questList[cell_item.DataIndex].world_area_id)
                {
                    fsm_.LoadSprite(area_data.RecruitBannerPrefabName,
                    sps =>
                    {
                        // Only the first loaded sprite is used; a null or empty result leaves the
                        // cell's current sprite.
                        if (sps != null && sps.Length > 0)
                        {
                            cell_item.SetupSprite(sps[0]);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// リストセルを表示しなくなる時イベント
        /// </summary>
        void CellHideCallback(CpScrollRectRecycleCellBase cell)
        {
            var cell_item = cell as RecruitingQuestListCell;
            // Detaches the tap handler so that a hidden, recycled cell no longer reaches
            // OnTap_Cell.
            cell_item.OnTapCell = null;
        }

        /// <summary>
        /// リストセルをタップときイベント
        /// </summary>
        void OnTap_Cell(CpScrollRectRecycleCellBase cell)
        {
            // The OK sound plays even when no select callback is registered.
            fsm_.PlaySE(CpSoundEnum.kOkSoundId);
            var cell_item = cell as RecruitingQuestListCell;
            if (SelectItemCallbackEvent != null)
            {
                SelectItemCallbackEvent(cell_item.DataIndex);
            }
        }
    }
}

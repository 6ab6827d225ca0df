/*
 * Popup that lists raids in a recycled scroll table and has update, sort, help and close buttons.
 * The buttons only raise events, and only while IsOpened; the owner decides what they do. Setup
 * stores the list and builds the table with one cell per entry. The table's instantiate callback
 * forwards each cell's selection to OnSelectedRaidEvent, and its show callback formats a cell from
 * the list entry at the cell's DataIndex. Pressing update starts a cooldown that disables the
 * update and sort buttons until a timer fires. The scroll rect is disabled while the popup is
 * animating open or closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// レイドリストポップアップ
    /// </summary>
    public class RaidListPopup : CpApplicationPopupUIBase
    {
		/// <summary>
		/// Prefab path for this popup.
		/// </summary>
		public static string kPrefabPath = "UI/Raid/RaidListPopup";
        /// <summary>
        /// UI子パーツ
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            /// <summary>
            /// タイトルテキスト
            /// </summary>
            public Text title_text;

            /// <summary>
            /// 挑戦者なしテキスト
            /// </summary>
            public Text no_list_text;

            /// <summary>
            /// テーブルアタッチポイント
            /// </summary>
            public Transform table_attachpoint;

            /// <summary>
            /// レイドリストテーブル
            /// </summary>
            public CpDynamicScrollRectRecycle raid_list_table;

            /// <summary>
            /// レイドリストのスクロールビュー
            /// </summary>
            public ScrollRect raid_list_table_scroll_rect;

            /// <summary>
            /// お知らせテキスト
            /// </summary>
            public Text notice_text;

            /// <summary>
            /// 更新ボタン
            /// </summary>
            public Button update_btn;

            /// <summary>
            /// 更新ボタンラベル
            /// </summary>
            public Text update_btn_label;

            /// <summary>
            /// ソートボタン
            /// </summary>
            public Button sort_btn;

            /// <summary>
            /// ソートボタンラベル
            /// </summary>
            public Text sort_btn_label;

            /// <summary>
            /// ヘルプボタン
            /// </summary>
            public Button help_btn;

            /// <summary>
            /// 閉じるボタン
            /// </summary>
            public Button close_btn;
        }
        
        /// <summary>
        /// UIコンポーネント
        /// </summary>
        private readonly Components ui_ = new Components();

        /// <summary>
        /// レイド情報
        /// </summary>
        List<RaidInfo> raid_info_list_ = new List<RaidInfo>();

        /// <summary>
        /// 更新ボタンのインターバルタイマー
        /// </summary>
        private System.IDisposable disposable_Timer_;

        /// <summary>
        /// 更新押下時発火イベント
        /// </summary>
        public Subject<Unit> OnClickListUpdateEvent { get; private set; }

        /// <summary>
        /// ソート押下時発火イベント
        /// </summary>
        public Subject<Unit> OnClickListSortEvent { get; private set; }

        /// <summary>
        /// レイド選択時発火イベント
        /// </summary>
        public Subject<RaidInfo> OnSelectedRaidEvent { get; private set; }

        /// <summary>
        /// ヘルプ押下時発火イベント
        /// </summary>
        public Subject<Unit> OnClickHelpEvent { get; private set; }

        /// <summary>
        /// 閉じるボタン押下時発火イベント
        /// </summary>
        public Subject<Unit> OnClickCancelEvent { get; private set; }

        /// <summary>
        /// モデル作成
        /// </summary>
        private void Awake()
        {
            // Fills ui_ from the child hierarchy; all button and text wiring below depends on it.
            ui_.Bind(transform);

            // Each subject is tied to this game object with AddTo, so it is disposed when the
            // popup is destroyed.
            OnClickCancelEvent = new Subject<Unit>();
            OnClickCancelEvent.AddTo(gameObject);
            OnClickListUpdateEvent = new Subject<Unit>();
            OnClickListUpdateEvent.AddTo(gameObject);
            OnSelectedRaidEvent = new Subject<RaidInfo>();
            OnSelectedRaidEvent.AddTo(gameObject);
            OnClickListSortEvent = new Subject<Unit>();
            OnClickListSortEvent.AddTo(gameObject);
            OnClickHelpEvent = new Subject<Unit>();
            OnClickHelpEvent.AddTo(gameObject);

            ui_.title_text.text =  TextTablePeer.GetText( TextTablePeer.KEY.QUEST_RAID_LIST_TITLE );

            // The cooldown starts before the event fires, so the button is already
            // non-interactable while the owner handles the update.
            ui_.update_btn.OnClickAsObservable().Where(_ => IsOpened).Subscribe(_ => {
                StartUpdateBtnIntervalTimer();
                OnClickListUpdateEvent.OnNext(Unit.Default);
            });
            ui_.update_btn_label.text = TextTablePeer.GetText( TextTablePeer.KEY.SYSTEM_BUTTON_LABEL_UPDATE );

            ui_.sort_btn.OnClickAsObservable().Where(_ => IsOpened).Subscribe(_ => OnClickListSortEvent.OnNext(Unit.Default));

            ui_.close_btn.OnClickAsObservable().Where(_ => IsOpened).Subscribe(_ => OnClickCancelEvent.OnNext(Unit.Default));

            ui_.no_list_text.text = TextTablePeer.GetText( TextTablePeer.KEY.QUEST_RAID_LIST_NO_LIST_TEXT );
			ui_.no_list_text.gameObject.SetActive( false );

            ui_.notice_text.text = TextTablePeer.GetText( TextTablePeer.KEY.QUEST_RAID_LIST_NOTICE_TEXT );

            ui_.help_btn.OnClickAsObservable().Where(_ => IsOpened).Subscribe(_ => OnClickHelpEvent.OnNext(Unit.Default));

            // A tap on the background counts as a close-button press.
            SetBackgroundButtonEvent( () => {
                OnClickCancelEvent.OnNext(Unit.Default);
            } );
        }

        /// <summary>
        /// 開く
        /// </summary>
        public override void Open()
        {
            // The scroll rect is assigned only by Setup, hence the null check. It stays disabled
            // until CompleteOpenAnimation turns it back on.
            if (ui_.raid_list_table_scroll_rect != null )
            {
                ui_.raid_list_table_scroll_rect.enabled = false;
            }
            base.Open();
        }

        /// <summary>
        /// 開アニメ終了時の挙動
        /// </summary>
        public override void CompleteOpenAnimation()
        {
            base.CompleteOpenAnimation();
            if (ui_.raid_list_table_scroll_rect != null)
            {
                ui_.raid_list_table_scroll_rect.enabled = true;
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public override void Close()
        {
            // Disables scrolling before the close animation starts.
            if (ui_.raid_list_table_scroll_rect != null)
            {
                ui_.raid_list_table_scroll_rect.enabled = false;
            }
            base.Close();
        }

        /// <summary>
        /// フォーマット
        /// </summary>
        /// <param name="raid_info_list">レイド情報一覧</param>
        /// <param name="sort_type">ソートタイプ</param>
        public void Setup( List<RaidInfo> raid_info_list, EnumDefine.QUEST_RAID_LIST_SORT_TYPE sort_type )
        {
            // Stores the caller's list itself; OnShow_Cell indexes into it, so later changes to
            // that list show up in newly displayed cells.
            raid_info_list_ = raid_info_list;

            // The empty-list message appears only when there are no entries.
            ui_.no_list_text.gameObject.SetActive( raid_info_list_.Count <= 0 );

            // Builds the table under the attach point, using the cell prefab path. The lambda
            // receives the new table, and the out argument stores its scroll rect for the Open,
            // Close and CompleteOpenAnimation handlers.
            CpDynamicScrollRectRecycle.Create(ui_.table_attachpoint.gameObject, RaidListCell.kPrefabPath, list => {
                
                ui_.raid_list_table = list;
                // Clears the table, registers both callbacks, then adds one cell per entry. With 3
                // entries, cells get DataIndex values that OnShow_Cell maps to
                // raid_info_list_[0..2].
                ui_.raid_list_table.ClearCell();
                ui_.raid_list_table.SetCellInstantiateCallback( OnComplete_CellInstantiate );
                ui_.raid_list_table.SetCellShowCallback( OnShow_Cell );
                ui_.raid_list_table.AddCell( raid_info_list_.Count, false , 100f);
            }, out ui_.raid_list_table_scroll_rect );

            // The sort button label shows the sort type currently in effect.
            ui_.sort_btn_label.text = TextTablePeer.GetRaidListSortTypeText(sort_type);
        }

        /// <summary>
        /// 更新ボタンのインターバルを開始
        /// </summary>
        public void StartUpdateBtnIntervalTimer()
        {
            // Stops any running timer first, so an earlier timer cannot re-enable the buttons
            // partway through a new cooldown.
            StopUpdateBtnIntervalTimer();
            ui_.update_btn.interactable = false;
            ui_.sort_btn.interactable = false;
            // The interval comes from the constant table in seconds; a value of 5, for example,
            // keeps update and sort disabled for 5 seconds. AddTo disposes the timer with the
            // popup.
            disposable_Timer_ = Observable.Timer(TimeSpan.FromSeconds(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.RAID_LIST_UPDATE_BTN_INTERVAL_TIME))).Subscribe(_ =>
            {
                StopUpdateBtnIntervalTimer();
            }).AddTo(this);
        }

        /// <summary>
        /// 更新ボタンのインターバルを停止
        /// </summary>
        public void StopUpdateBtnIntervalTimer()
        {
            // This also runs as the timer's completion, and it re-enables both buttons whether or
            // not a timer was running.
            if (disposable_Timer_ != null)
            {
                disposable_Timer_.Dispose();
            }
            ui_.update_btn.interactable = true;
            ui_.sort_btn.interactable = true;
        }

        /// <summary>
        ///  初期化完了コールバック
        /// </summary>
        private void OnComplete_CellInstantiate(GameObject cell_gameobject)
        {
            // Runs once per instantiated cell, not per show, so a recycled cell forwards each
            // selection to OnSelectedRaidEvent just once.
            RaidListCell raid_list_cell = cell_gameobject.GetComponent<RaidListCell>();
            raid_list_cell.OnSelectEvent.Subscribe(info => {
			   OnSelectedRaidEvent.OnNext(info);
		    }).AddTo(this);
        }
        
        /// <summary>
        /// セル表示コールバック
        /// </summary>
        private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
        {
            RaidListCell raid_info_list_cell = cell as RaidListCell;
            // DataIndex selects the entry. The button is enabled only when GetServerTimeUpdater()
            // yields a value that evaluates true. Passing true allows the new badge, which the
            // cell still limits to entries marked IsNew.
            raid_info_list_cell.Setup(this, raid_info_list_[raid_info_list_cell.DataIndex], GetServerTimeUpdater() ? true : false, true );
        }
    }
}

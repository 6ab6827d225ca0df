/*
 * Implements one dungeon button cell in the field menu's quest list. It tells a tap from a
 * half-second long press in the same way as the emotion cell, plays a "Close" animation and hides
 * its info root when selected or closed, and reports the resulting selection state with its index
 * through OnCloseItem. AddComponentTo only adds the component; events must be subscribed by the
 * caller.
 */
using System;
using SELLEVIK.Chopin.Network;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// フィールドメニューのクエスト情報のダンジョンボタンセル
    /// </summary>
    public class CpFieldQuestInfoTableViewCell : CpTableViewCell
    {
        private const float kLongTapJudgeTime = 0.5f; // 長押し判定の時間

        [SerializeField]
        private Animator animator_ = null;      // アニメーター

        [SerializeField]
        private GameObject info_root_ = null;   // 情報のルート

        // データ
        private CpSampleTableFormat.DataIconSourceLine data_ = null;

        private int cell_index_ = 0;            // セルインデックス

        private bool is_long_tap_ = false;      // 長押しされたかどうか
        private bool is_selected_ = false;      // 選択状態かどうか

        // --------------------------------------------- delegates -----------

        public event Action<int> OnTapCell;
        public event Action<int> OnLongTapCell;
        public event Action<bool, int> OnCloseItem;

        public Animator GetAnimator
        {
            get { return this.animator_; }
        }

        public GameObject InfoRoot
        {
            get { return this.info_root_; }
        }

        public CpSampleTableFormat.DataIconSourceLine DataSource
        {
            get { return this.data_; }
            set { this.data_ = value; }
        }

        public int CellIndex
        {
            get { return this.cell_index_; }
            set { this.cell_index_ = value; }
        }

        public static CpFieldQuestInfoTableViewCell AddComponentTo(GameObject target)
        {
            CpFieldQuestInfoTableViewCell cpTableViewCell = target.AddComponent<CpFieldQuestInfoTableViewCell>();

            return cpTableViewCell;
        }

        // Chopinのレイアウト機構を迂回する
        public override void Layout()
        {
            return;
        }

        private void OnDestroy()
        {

        }
        
        public void OnDown()
        {
            this.is_long_tap_ = false;
            // Schedules OnLongTap by name after 0.5 s; OnClick cancels it, so a release before
            // then counts as a tap and a later one only as a long press.
            Invoke("OnLongTap", kLongTapJudgeTime);
        }

        public void OnClick()
        {
            // Unlike the emotion cell, this handler is public and not attached to a Button here,
            // so callers must invoke OnDown and OnClick themselves.
            CancelInvoke("OnLongTap");
            if (false == this.is_long_tap_ && null != this.OnTapCell)
            {
                this.OnTapCell(this.CellIndex);
            }
        }

        public void OnSelect()
        {
            // Skipped after a long press or without an animator; it differs from OnClose only in
            // setting the selection flag to true.
            if (false == this.is_long_tap_ && null != this.animator_)
            {
                this.animator_.SetTrigger("Close");
                this.InfoRoot.SetActive(false);
                this.is_selected_ = true;
            }
        }

        public void OnClose()
        {
            if (false == this.is_long_tap_ && null != this.animator_)
            {
                // Uses the same "Close" trigger as OnSelect; only is_selected_ distinguishes a
                // closed cell from a selected one.
                this.animator_.SetTrigger("Close");
                this.InfoRoot.SetActive(false);
                this.is_selected_ = false;
            }
        }

        public void OnCloseAction()
        {
            // The flag reflects whichever of OnSelect or OnClose last ran, or false if neither
            // ran.
            if (null != OnCloseItem) OnCloseItem(this.is_selected_, this.CellIndex);
        }

        public void OnLongTap()
        {
            this.is_long_tap_ = true;
            if (null != this.OnLongTapCell)
            {
                this.OnLongTapCell(this.CellIndex);
            }
        }
    }
}

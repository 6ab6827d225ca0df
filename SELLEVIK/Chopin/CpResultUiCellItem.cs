/*
 * Handles one row of the drop list, which holds up to five long-tap buttons and is identified by
 * cell_id_. BindButtonEvent hooks each assigned button's pointer-down to an OnDown handler. That
 * handler stops every pending wait in the row and starts the coroutine for its own slot. If
 * OnClick_IconNN does not stop that coroutine within kLongTapJudgeTime, it reports the cell id and
 * the slot index, 0 to 4, to the long-tap callback. Plain taps go through OnClick, which reports a
 * pair to the tap callback; both callbacks are set from outside through write-only properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpResultUiCellItem : CpApplicationPopupUIBase
    {
        /// <summary>
        /// Sent as the first argument of both callbacks; CpResultUiItem.CreateDropList sets it to
        /// the creation index, 0 to 19.
        /// </summary>
        [SerializeField]
        private int cell_id_;

        [SerializeField]
        private List<CpResultThumbnailItem> tumbnail_item_;

        [SerializeField]
        protected CpLongTapHandler btn_item00_;
        [SerializeField]
        protected CpLongTapHandler btn_item01_;
        [SerializeField]
        protected CpLongTapHandler btn_item02_;
        [SerializeField]
        protected CpLongTapHandler btn_item03_;
        [SerializeField]
        protected CpLongTapHandler btn_item04_;

        /// <summary>
        /// Holding for 0.5 s counts as a long tap. Releasing earlier stops the wait.
        /// A new press restarts it.
        /// </summary>
        protected const float kLongTapJudgeTime = 0.5f;
        /// <summary>
        /// Cleared on each press and release, and set only when a hold wait completes.
        /// </summary>
        protected bool is_long_tap_ = false;

        /// <summary>
        /// Receives (cell id, slot index) after a hold; set through SetLongtapCallback, which
        /// CpResultUiItem.SetUpDropList fills for every row.
        /// </summary>
        System.Action<int,int> longtap_btn_callback_;
        /// <summary>
        /// Receives (cell id, id) from OnClick, with no timing involved.
        /// </summary>
        System.Action<int,int> tap_btn_callback_;

        public int CellID {
            get { return cell_id_; }
            set { cell_id_ = value;}
        }

        public List<CpResultThumbnailItem> ThumbnailItem {
            get{ return tumbnail_item_; }
        }

        public System.Action<int,int> SetLongtapCallback {
            set { longtap_btn_callback_ = value; }
        }

        public System.Action<int,int> SetTapCallback {
            set { tap_btn_callback_ = value; }
        }

        // ボタンのコールバックをバインドする
        public void BindButtonEvent()
        {
            // Each call adds one more subscription per button, so a second call without
            // ReBindButtonEvent in between makes one press run the handler twice.
            if (null != btn_item00_)
            {
                btn_item00_.OnPointerDownDelegater += OnDown_Icon00;
            }
            if (null != btn_item01_)
            {
                btn_item01_.OnPointerDownDelegater += OnDown_Icon01;
            }
            if (null != btn_item02_)
            {
                btn_item02_.OnPointerDownDelegater += OnDown_Icon02;
            }
            if (null != btn_item03_)
            {
                btn_item03_.OnPointerDownDelegater += OnDown_Icon03;
            }
            if (null != btn_item04_)
            {
                btn_item04_.OnPointerDownDelegater += OnDown_Icon04;
            }
        }

        // ボタンのコールバックのバインドを解除する
        public void ReBindButtonEvent()
        {
            // Unassigned buttons are skipped here as in BindButtonEvent, so both methods work with
            // whatever subset of the five buttons is wired.
            if (null != btn_item00_)
            {
                btn_item00_.OnPointerDownDelegater -= OnDown_Icon00;
            }
            if (null != btn_item01_)
            {
                btn_item01_.OnPointerDownDelegater -= OnDown_Icon01;
            }
            if (null != btn_item02_)
            {
                btn_item02_.OnPointerDownDelegater -= OnDown_Icon02;
            }
            if (null != btn_item03_)
            {
                btn_item03_.OnPointerDownDelegater -= OnDown_Icon03;
            }
            if (null != btn_item04_)
            {
                btn_item04_.OnPointerDownDelegater -= OnDown_Icon04;
            }
        }

        protected void OnDown_Icon00(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            // All five waits are stopped first, so pressing another slot cancels a hold still
            // pending elsewhere; only the slot pressed last can report.
            StopLongTapCoroutine();
            // Coroutines are started and stopped by method name. Renaming an OnLongTap method
            // means changing every string that refers to it, or the start and stop calls no longer
            // find it.
            StartCoroutine("OnLongTap_Icon00");
        }

        public void OnClick_Icon00()
        {
            is_long_tap_ = false;
            // Stops only this slot's wait, so releasing before 0.5 s produces no long-tap report.
            // Once the wait has finished, this call has no effect.
            StopCoroutine("OnLongTap_Icon00");
        }

        public IEnumerator OnLongTap_Icon00()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            // Set before the callback, so code run from the callback already sees the hold judged
            // as long.
            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                // Reports this row's id and slot 0; for example, a hold on the first button of
                // cell 4 calls the callback with (4, 0).
                longtap_btn_callback_(cell_id_, 0);
            }
        }

        protected void OnDown_Icon01(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon01");
        }

        public void OnClick_Icon01()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon01");
        }

        public IEnumerator OnLongTap_Icon01()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                // Same path as slot 0, but reports index 1.
                longtap_btn_callback_(cell_id_, 1);
            }
        }

        protected void OnDown_Icon02(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon02");
        }

        public void OnClick_Icon02()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon02");
        }

        public IEnumerator OnLongTap_Icon02()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                longtap_btn_callback_(cell_id_, 2);
            }
        }

        protected void OnDown_Icon03(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon03");
        }

        public void OnClick_Icon03()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon03");
        }

        public IEnumerator OnLongTap_Icon03()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                longtap_btn_callback_(cell_id_, 3);
            }
        }

        protected void OnDown_Icon04(UnityEngine.EventSystems.PointerEventData event_data)
        {
            is_long_tap_ = false;
            StopLongTapCoroutine();
            StartCoroutine("OnLongTap_Icon04");
        }

        public void OnClick_Icon04()
        {
            is_long_tap_ = false;
            StopCoroutine("OnLongTap_Icon04");
        }

        public IEnumerator OnLongTap_Icon04()
        {
            yield return new WaitForSeconds(kLongTapJudgeTime);

            is_long_tap_ = true;

            if (this.longtap_btn_callback_ != null)
            {
                longtap_btn_callback_(cell_id_, 4);
            }
        }

        /// <summary>
        /// Stops all five named waits; stopping a name that is not running does nothing.
        /// </summary>
        protected void StopLongTapCoroutine()
        {
            StopCoroutine("OnLongTap_Icon00");
            StopCoroutine("OnLongTap_Icon01");
            StopCoroutine("OnLongTap_Icon02");
            StopCoroutine("OnLongTap_Icon03");
            StopCoroutine("OnLongTap_Icon04");
        }

        /// <summary>
        /// Unlike the long-tap path, this passes the caller's id through directly, so the slot
        /// number depends on what the caller supplies.
        /// </summary>
        public void OnClick(int id)
        {
            if (this.tap_btn_callback_ != null)
            {
                tap_btn_callback_(cell_id_, id);
            }
        }
    }
}

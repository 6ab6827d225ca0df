/*
 * Implements one emotion button in a scrolling list, telling a short tap from a long press and
 * reporting either to its listeners by cell index. Pressing calls OnDown, which schedules
 * OnLongTap after half a second; the Button click calls OnClick, which cancels that pending call
 * and raises OnTapCell only if the long press has not already fired. The cell also receives its
 * icon as a sprite-manager listener, forwards scroll notifications through OnScrollEvent, and lets
 * its Button's interactable state be switched from outside.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Network;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// エモーションセル
    /// </summary>
    public class CpEmotionTableViewCell : CpTableViewCell, ICpSpriteManagerListener
    {
        /// <summary>
        /// Assigned by AddComponentTo from the Button on the same GameObject and read only by
        /// SetButtonState; click listeners are added and removed through
        /// GetComponent&lt;Button&gt;() instead.
        /// </summary>
        [SerializeField] private Button button_ = null; // エモーションボタン

        // データ
        private CpSampleTableFormat.DataIconSourceLine data_ = null;

        private int cell_index_ = 0;            // セルインデックス
        /// <summary>
        /// Stays -1 until CpEmotionTableViewController's sprite callback stores the emotion's ID
        /// here; that controller reports this value, not CellIndex, on a tap.
        /// </summary>
        private int emotion_id_ = -1;           // エモーションボタンに紐づくID

        private bool is_long_tap_ = false;      // 長押しされたかどうか
        private bool is_selected_ = false;      // 選択状態かどうか

        private const float kLongTapJudgeTime = 0.5f; // 長押し判定の時間

        // イベント
        public event Action<int> OnTapCell;
        public event Action<int> OnLongTapCell;
        public event Action<bool, int> OnCloseItem;
        public event Action OnScrollEvent;

        public Button EmotionButton
        {
            set { this.button_ = value; }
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

        public int EmotionId
        {
            get { return this.emotion_id_; }
            set { this.emotion_id_ = value; }
        }

        public static CpEmotionTableViewCell AddComponentTo(GameObject target)
        {
            CpEmotionTableViewCell cpTableViewCell = target.AddComponent<CpEmotionTableViewCell>();
            cpTableViewCell.EmotionButton = target.GetComponent<Button>();

            return cpTableViewCell;
        }

        // Chopinのレイアウト機構を迂回する
        public override void Layout()
        {
            return;
        }

        private void OnDestroy()
        {
            // Counterpart of SetupButton; RemoveAllListeners clears every listener on that Button,
            // not just OnClick.
            this.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        public void SetupButton()
        {
            this.GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void OnDown()
        {
            this.is_long_tap_ = false;
            // The call is scheduled by method name, so renaming OnLongTap silently breaks both
            // this Invoke and the CancelInvoke in OnClick.
            Invoke("OnLongTap", kLongTapJudgeTime);
        }

        private void OnClick()
        {
            // Press at 0 s and release at 0.3 s: the pending OnLongTap is cancelled, the flag is
            // still false, and OnTapCell fires. Release at 0.7 s: OnLongTap has already set the
            // flag, so the click raises nothing.
            CancelInvoke("OnLongTap");
            if (false == this.is_long_tap_ && null != this.OnTapCell)
            {
                this.OnTapCell(this.CellIndex);
            }
        }

        public void OnCloseAction()
        {
            if (null != this.OnCloseItem)
            {
                // Raises OnCloseItem only when something is subscribed, passing the selection flag
                // and this cell's index.
                this.OnCloseItem(this.is_selected_, this.CellIndex);
            }
        }

        public void OnLongTap()
        {
            this.is_long_tap_ = true;
            if (null != this.OnLongTapCell)
            {
                this.OnLongTapCell(this.CellIndex);
            }
        }

        #region ICpSpriteManagerListener Members

        //! 情報画像をロードできなかった場合(コンテンツの送出バグ)
        public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
        {
        }

        //! 情報画像をロードできた場合
        public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
        {
            // A null or empty list leaves the current sprite unchanged; otherwise only the first
            // sprite is shown, on the Image of this same GameObject.
            if (null == sprite_list)
            {
                return;
            }

            if (0 >= sprite_list.Length)
            {
                return;
            }

            // マネージャから受け取ったデータ
            GetComponent<Image>().sprite = sprite_list[0];
        }

        #endregion

        public void SetButtonState(bool state)
        {
            if (null != this.button_)
            {
                this.button_.interactable = state;
            }
        }

        public override void OnScroll(ScrollRect scroll_rect)
        {
            // Passes no data on; the emotion controller subscribes here in CreateCell to play its
            // scroll sound effect.
            if (null != this.OnScrollEvent)
            {
                this.OnScrollEvent();
            }
        }
    }
}

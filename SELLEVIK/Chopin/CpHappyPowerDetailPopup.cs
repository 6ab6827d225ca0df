/*
 * Popup that shows the current happy power state (not invoked, active or ready to invoke) with the
 * matching icon, state text and execute button, a list of detail cells and a beginner mark. SetUp
 * receives the user info, the server's happy power data, a server time and a gem cost, and it
 * picks the state by comparing that time with the data's start, end and invocation times. Detail
 * cells are created only while the cell list is empty, so later SetUp calls refresh the state
 * display but keep the existing rows. Button clicks are forwarded through the OnClickCloseButton
 * and OnClickExecuteButton events for the owning scene to handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ハッピーパワー詳細ポップアップ
    /// </summary>
    public class CpHappyPowerDetailPopup : CpApplicationPopupUIBase
    {
        /// <summary>
        /// 状態
        /// </summary>
        enum INVOCATION_STATE
        {
            /// <summary>
            /// Time is past endDateTime but before canInvocationDateTime; the button offers
            /// invoking with gems.
            /// </summary>
            INACTIVE,   //未発動
            /// <summary>
            /// Server time lies inside the start to end window; the execute button is hidden.
            /// </summary>
            ACTIVE,     //発動中
            /// <summary>
            /// Either the power has never been invoked (start and end both 0 or less) or
            /// canInvocationDateTime has been reached; the button invokes without a gem label.
            /// </summary>
            STANDBY     //発動可能
        }

        [Tooltip("未発動状態アイコン"), SerializeField]
        private GameObject inactive_icon_;
        [Tooltip("発動中状態アイコン"), SerializeField]
        private GameObject active_icon_;
        [Tooltip("発動可能状態アイコン"), SerializeField]
        private GameObject standby_icon_;
        [Tooltip("状態テキスト"), SerializeField]
        private Text state_text_;
        [Tooltip("初心者アイコン"), SerializeField]
        private GameObject begginer_icon_;
        [Tooltip("詳細Cell配置ポイント"), SerializeField]
        private GameObject cell_attachpoint_;
        [Tooltip("閉じるボタン"), SerializeField]
        private Button close_button_;
        [Tooltip("発動ボタン"), SerializeField]
        private Button execute_button_;
        [Tooltip("発動ボタンラベル"), SerializeField]
        private Text execute_button_label_;
        [Tooltip("発動ボタンジェムラベル"), SerializeField]
        private Text execute_button_jem_label_;

        /// <summary>
        /// These three values are stored by SetUp and read by GetHappyPowerState and GetIsBeginner,
        /// so those helpers are only valid after SetUp.
        /// </summary>
        private CpUserInfo user_info_;
        private GetHappyPowerDataResponse happy_power_data_;
        private long server_time_;

        /// <summary>
        /// Filled once by the first SetUp whose list is empty; later calls reuse the rows.
        /// </summary>
        List<CpHappyPowerDetailCell> cell_list_ = new List<CpHappyPowerDetailCell>();

        /// <summary>
        /// Fixed labels written into state_text_ and execute_button_label_ for each state.
        /// </summary>
        readonly string INACTIVE_TEXT = "未発動";
        readonly string ACTIVE_TEXT = "発動中";
        readonly string STANDBY_TEXT = "発動可能";
        readonly string INACTIVE_BUTTON_TEXT = "ジェムで発動";
        readonly string STANDBY_BUTTON_TEXT = "発動する";
        #region Event

        /// <summary>
        /// 閉じるボタン押下のデリゲート
        /// </summary>
        public event Action OnClickCloseButton;
        /// <summary>
        /// 発動ボタン押下のデリゲート
        /// </summary>
        public event Action OnClickExecuteButton;

        #endregion

        /// <summary>
        /// Destroy
        /// </summary>
        protected override void OnDestroy()
        {
            // The base cleanup runs first, then the serialized references are released.
            base.OnDestroy();
            inactive_icon_ = null;
            active_icon_ = null;
            standby_icon_ = null;
            state_text_ = null;
            begginer_icon_ = null;
            cell_attachpoint_ = null;

            // Listeners added in SetUp are removed so the destroyed popup's handlers are no longer
            // referenced by the buttons.
            if (close_button_ != null)
            {
                close_button_.onClick.RemoveAllListeners();
            }
            close_button_ = null;

            if (execute_button_ != null)
            {
                execute_button_.onClick.RemoveAllListeners();
            }
            execute_button_ = null;
            execute_button_label_ = null;
            execute_button_jem_label_ = null;

            cell_list_ = null;

            user_info_ = null;
            happy_power_data_ = null;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void SetUp(CpUserInfo user_info, GetHappyPowerDataResponse happy_power_data, long server_time, int use_gem_number)
        {
            user_info_ = user_info;
            happy_power_data_ = happy_power_data;
            server_time_ = server_time;

            // Each branch sets all three state icons so exactly one of them is visible afterwards.
            switch (GetHappyPowerState()) {
                case INVOCATION_STATE.INACTIVE:
                    inactive_icon_.gameObject.SetActive(true);
                    active_icon_.gameObject.SetActive(false);
                    standby_icon_.gameObject.SetActive(false);
                    state_text_.text = INACTIVE_TEXT;
                    execute_button_.gameObject.SetActive(true);
                    // The button is enabled only when the cost is positive and the user has
                    // strictly more gems than it; for example a cost of 10 with 10 gems leaves it
                    // disabled, and 11 gems enables it.
                    execute_button_.interactable = use_gem_number > 0 && user_info.UserGem.Value > use_gem_number;
                    execute_button_label_.text = INACTIVE_BUTTON_TEXT;
                    // The gem label's parent object holds the gem cost display, shown only in this
                    // state.
                    execute_button_jem_label_.transform.parent.gameObject.SetActive(true);
                    execute_button_jem_label_.text = use_gem_number.ToString();
                    break;
                case INVOCATION_STATE.ACTIVE:
                    inactive_icon_.gameObject.SetActive(false);
                    active_icon_.gameObject.SetActive(true);
                    standby_icon_.gameObject.SetActive(false);
                    state_text_.text = ACTIVE_TEXT;
                    // Only the button object is hidden here; its label and interactable flag keep
                    // whatever an earlier SetUp wrote.
                    execute_button_.gameObject.SetActive(false);
                    break;
                case INVOCATION_STATE.STANDBY:
                    inactive_icon_.gameObject.SetActive(false);
                    active_icon_.gameObject.SetActive(false);
                    standby_icon_.gameObject.SetActive(true);
                    state_text_.text = STANDBY_TEXT;
                    execute_button_.gameObject.SetActive(true);
                    // interactable is not assigned in this branch, so it keeps its current value.
                    execute_button_label_.text = STANDBY_BUTTON_TEXT;
                    execute_button_jem_label_.transform.parent.gameObject.SetActive(false);
                    break;
            }

            begginer_icon_.gameObject.SetActive(GetIsBeginner());

            // Rows are built only when no cells exist yet, which stops repeated SetUp calls from
            // adding duplicate rows.
            if (cell_list_.Count <= 0)
            {
                for (int i = 0, icount = happy_power_data.happyPowerList.Count; i < icount; i++)
                {
                    var data = happy_power_data.happyPowerList[i];
                    // Each row is parented to cell_attachpoint_ and uses this popup as the owner
                    // that loads its icon.
                    var cell = CpHappyPowerDetailCell.Create(cell_attachpoint_, this);
                    cell.SetUp(data.name, data.sprite_name);

                    // A fixed 528 x 40 preferred size is given to each row for use by any layout
                    // group on the attach point.
                    var layout_element = cell.gameObject.AddComponent<LayoutElement>();
                    layout_element.preferredWidth = 528;
                    layout_element.preferredHeight = 40;

                    cell_list_.Add(cell);
                }
            }

            // Listeners are removed before adding, so calling SetUp several times leaves exactly
            // one handler per button.
            close_button_.onClick.RemoveAllListeners();
            close_button_.onClick.AddListener(OnClick_CloseButton);
            execute_button_.onClick.RemoveAllListeners();
            execute_button_.onClick.AddListener(OnClick_ExecuteButton);
        }

        INVOCATION_STATE GetHappyPowerState()
        {
            // Start and end both 0 or less mean the power has never run, which counts as ready to
            // invoke.
            if (happy_power_data_.startDateTime <= 0
                && happy_power_data_.endDateTime <= 0)
            {
                // 発動前
                return INVOCATION_STATE.STANDBY;
            }

            // Example with start 1000, end 1600 and canInvocation 4600: server time 1200 gives
            // ACTIVE, 2000 gives INACTIVE and 5000 gives STANDBY.
            if (server_time_ >= happy_power_data_.startDateTime
                && server_time_ < happy_power_data_.endDateTime)
            {
                //発動中
                return INVOCATION_STATE.ACTIVE;
            }
            else if (server_time_ >= happy_power_data_.endDateTime
                && server_time_ < happy_power_data_.canInvocationDateTime)
            {
                //未発動
                return INVOCATION_STATE.INACTIVE;
            }
            else if (server_time_ >= happy_power_data_.canInvocationDateTime)
            {
                // 発動可能
                return INVOCATION_STATE.STANDBY;
            }
            // Reached only when the server time is earlier than startDateTime, for example 900 in
            // the example above, which is also treated as ready.
            return INVOCATION_STATE.STANDBY;
        }
        #region クリック

        /// <summary>
        /// 閉じるボタンがクリックされた際に呼ばれるハンドラ
        /// </summary>
        void OnClick_CloseButton()
        {
            // The handlers are null when nothing is subscribed, so the event is raised only when
            // there is a listener.
            if (OnClickCloseButton != null)
            {
                OnClickCloseButton();
            }
        }
        /// <summary>
        /// 発動ボタンがクリックされた際に呼ばれるハンドラ
        /// </summary>
        void OnClick_ExecuteButton()
        {
            if (OnClickExecuteButton != null)
            {
                OnClickExecuteButton();
            }
        }

        #endregion

        bool GetIsBeginner()
        {
            // The user counts as a beginner while BeginnerEndDateTime is later than the server
            // time given to SetUp.
            return user_info_.BeginnerEndDateTime > server_time_;
        }
    }
}

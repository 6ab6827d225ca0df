/*
 * Shows the happy power state in the header by comparing server time against the info's start, end
 * and next-invocation times. UpdateView runs from UpdateParam, Open and every frame; it derives
 * one of three states, fires the animator trigger only when the state changes, and fills a
 * countdown text for the active and waiting periods. A beginner flag on the animator is refreshed
 * on each pass from the stored beginner end time. The detail button is wired on Open and unwired
 * on Close, calling whatever callback was set.
 */
using SELLEVIK.Chopin.Graphic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class CpHeaderHappyPower : CpApplicationUIBase {

        /// <summary>
        /// NONE is only the start value and the reset value from Close; GetHappyPowerState never
        /// returns it, so the first real state always fires a trigger.
        /// </summary>
        private enum INVOCATION_STATE {
            NONE,
            INACTIVE,
            ACTIVE,
            STANDBY,
        }

        #region SerializeField
        [SerializeField]
        [Tooltip("詳細ボタン")]
        private Button detail_btn_;

        [SerializeField]
        [Tooltip("ハッピーパワーアニメータ")]
        private Animator happy_power_animator_;

        [SerializeField]
        [Tooltip("残り時間テキスト")]
        private Text time_left_text_;
        #endregion

        private static readonly string INACTIVE_TRIGGER = "inactive";   // ハピパが未開催
        private static readonly string ACTIVE_TRIGGER = "active";  // ハピパ開催中
        private static readonly string STANDBY_TRIGGER = "standby";   // 次回のハピパの開催待ち
        private static readonly string BEGINNER_FALG_KEY = "beginner";  // 初心者フラグ

        private System.Action gem_bonus_btn_callback_;
        private CpServerTimeUpdater server_time_updater_;
        private long beginner_end_datetime_;
        private HappyPowerInfo happy_power_info_;

        /// <summary>
        /// Last state a trigger was fired for, compared on each pass so a trigger is not repeated
        /// every frame.
        /// </summary>
        private INVOCATION_STATE current_state_ = INVOCATION_STATE.NONE;


        #region ライフサイクル

        protected override void OnDestroy() {

            base.OnDestroy();
            // Listeners are removed and references dropped when the object is destroyed.
            if (detail_btn_ != null)
                detail_btn_.onClick.RemoveAllListeners();

            detail_btn_ = null;
            happy_power_animator_ = null;
            time_left_text_ = null;
            server_time_updater_ = null;
            happy_power_info_ = null;
            gem_bonus_btn_callback_ = null;
        }


        private void Update() {

            UpdateView();
        }

        public override void Open() {

            base.Open();
            this.UpdateView();
            // Removing first keeps repeated Open calls from adding the handler more than once.
            this.detail_btn_.onClick.RemoveAllListeners();
            this.detail_btn_.onClick.AddListener(OnClick_GemBounus);
        }

        public override void Close() {

            base.Close();
            // Resetting here makes the next UpdateView after reopening fire the trigger for the
            // current state again.
            this.current_state_ = INVOCATION_STATE.NONE;
            this.detail_btn_.onClick.RemoveAllListeners();
        }

        #endregion


        public void UpdateParam(long beginner_end_datetime, HappyPowerInfo happy_power_info) {

            this.beginner_end_datetime_ = beginner_end_datetime;
            this.happy_power_info_ = happy_power_info;
            if (this.server_time_updater_ == null) {
                // Looked up once and reused; UpdateView and the state checks read its ServerTime.
                this.server_time_updater_ = UnityEngine.Object.FindObjectOfType<CpServerTimeUpdater>();
            }

            UpdateView();
        }

        public void SetHappyPowerBtnCallback(System.Action callback) {
            this.gem_bonus_btn_callback_ = callback;
        }


        private void UpdateView() {

            // Before UpdateParam, or while the animator is not initialized, nothing changes,
            // current_state_ included, so the trigger is fired on a later pass instead.
            if (this.happy_power_info_ == null)
                return;

            if (!this.happy_power_animator_.isInitialized)
                return;

            INVOCATION_STATE happy_power_state = GetHappyPowerState();

            if(current_state_ != happy_power_state) {
                switch (happy_power_state) {
                    case INVOCATION_STATE.STANDBY:
                        this.happy_power_animator_.SetTrigger(STANDBY_TRIGGER);
                        break;
                    case INVOCATION_STATE.ACTIVE:
                        this.happy_power_animator_.SetTrigger(ACTIVE_TRIGGER);
                        break;
                    case INVOCATION_STATE.INACTIVE:
                        this.happy_power_animator_.SetTrigger(INACTIVE_TRIGGER);
                        break;
                }
                current_state_ = happy_power_state;
            }

            if (current_state_ == INVOCATION_STATE.ACTIVE) {
                // 終了時間 - 現在時刻
                this.time_left_text_.text = GetTimeLeftText(this.happy_power_info_.EndTime - this.server_time_updater_.ServerTime);
                this.time_left_text_.gameObject.SetActive(true);
            } else if (current_state_ == INVOCATION_STATE.INACTIVE) {
                // 再開催可能時間 - 現在時刻
                this.time_left_text_.text = GetTimeLeftText(this.happy_power_info_.CanInvocationTime - this.server_time_updater_.ServerTime);
                this.time_left_text_.gameObject.SetActive(true);
            } else {
                // Standby has no countdown, so the text is emptied and hidden.
                this.time_left_text_.text = string.Empty;
                this.time_left_text_.gameObject.SetActive(false);
            }

            bool is_beginner = GetIsBeginner();
            this.happy_power_animator_.SetBool(BEGINNER_FALG_KEY, is_beginner);
        }


        /// <summary>
        /// ハピパの状態取得
        /// </summary>
        /// <returns></returns>
        private INVOCATION_STATE GetHappyPowerState() {

            // ハッピーパワー未所持で情報が空の時は「レアガチャ開始ボタンからお迎えしよう」と表示する
            if (this.happy_power_info_.StartTime <= 0 && this.happy_power_info_.EndTime <= 0) {
                return INVOCATION_STATE.STANDBY;
            }

            // 開催中
            if (this.happy_power_info_.StartTime <= this.server_time_updater_.ServerTime && happy_power_info_.EndTime > this.server_time_updater_.ServerTime) {
                // With StartTime 1000, EndTime 2000 and CanInvocationTime 3000, server time 1500
                // is active, 2500 inactive and 3000 or later standby; a time before 1000 fails
                // every check and also ends as standby.
                return INVOCATION_STATE.ACTIVE;
            }

            // 終了中（再開催前）
            if (this.happy_power_info_.EndTime <= this.server_time_updater_.ServerTime && this.happy_power_info_.CanInvocationTime > this.server_time_updater_.ServerTime) {
                return INVOCATION_STATE.INACTIVE;
            }

            // 終了中（開催可能）
            if (this.happy_power_info_.CanInvocationTime <= this.server_time_updater_.ServerTime) {
                return INVOCATION_STATE.STANDBY;
            }

            return INVOCATION_STATE.STANDBY;
        }


        /// <summary>
        /// 初心者フラグ取得
        /// </summary>
        /// <returns></returns>
        private bool GetIsBeginner() {
            // Checked on every pass regardless of state, so the animator flag clears once server
            // time reaches the beginner end time.
            return this.beginner_end_datetime_ > this.server_time_updater_.ServerTime;
        }

        /// <summary>
        /// 表示するテキストを時間に合わせる
        /// </summary>
        /// <param name="time_left"></param>
        /// <returns></returns>
        private string GetTimeLeftText(long time_left) {

            // The difference is read as a number of seconds.
            return StringUtil.GetTimeLeftString(TimeSpan.FromSeconds(time_left), true);
        }

        #region callback

        /// <summary>
        /// ジェムボーナス表示からの復帰
        /// </summary>
        private void OnClick_GemBounus() {

            // Without a callback set, the click does nothing.
            if (this.gem_bonus_btn_callback_ != null) {
                this.gem_bonus_btn_callback_();
            }
        }

        #endregion

    }
}

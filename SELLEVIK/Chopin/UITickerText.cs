/*
 * Text component that scrolls its message leftwards like a news ticker. Each time it is enabled
 * while not already scrolling, it resizes to fit its text, sets its x to the parent's width and
 * its end point to minus its own width, and becomes Activate. Update then moves it in fixed steps
 * until x drops below that end. The Finished coroutine marks it Finished and runs the finish
 * action half a second later. Pause and Restart stop and resume the stepping through a saved
 * state.
 */
using UnityEngine;
using System.Collections;

namespace SELLEVIK.Chopin
{
	using System;
	using UI = UnityEngine.UI;

    /// <summary>チャットクライアントのメッセージのテキスト</summary>
    [RequireComponent(typeof(RectTransform))]
    public class UITickerText : UnityEngine.UI.Text
    {
        /// <summary>開始時のアクション</summary>
        private Action start_action_;
        /// <summary>終了時のアクション</summary>
        private Action finish_action_;
        /// <summary>フレーム毎の加算値</summary>
        private float time_;
        /// <summary>テキストが表示されるエリア</summary>
        private RectTransform parent_rect_;
        /// <summary>ステータス</summary>
        public enum State
        {
            Activate,
            Finished,
            Pause,
        }

        /// <summary>流す文字の速度</summary>
        private readonly float move_speed_par_sec_ = 10.0f;

        /// <summary>テキスト終了後の処理を1回のみ起動させるための処理</summary>
        private bool running_finish_ = false;

        /// <summary>開始位置</summary>
        private float start_x_ = 0;
        /// <summary>終了位置</summary>
        private float end_x_ = 0;

        // このUIの状態
        private State state_;

        // ポーズ時ステートスタック
        private State before_state_ = State.Finished;

        //==============================================================================
        // property
        //==============================================================================
        /// <summary> 開始時のアクション登録 </summary>
        public Action StartAction { set { start_action_ = value; } }
        /// <summary> 終了時のアクション登録 </summary>
        public Action FinishAction { set { finish_action_ = value; } }
        /// <summary> 現在のステータス</summary>
        public State NowState { get {return state_; } }
        /// <summary> ポーズ前のステータス</summary>
        public State BeforeState { get { return before_state_; } set { before_state_ = value; } }

        //==============================================================================
        // unity method
        //==============================================================================

        /// <summary> スタート</summary>
        protected override void Start()
        {
            base.Start();
        }

        /// <summary> ポーズ</summary>
        public void Pause()
        {
            if (state_ == State.Activate)
            {
                before_state_ = state_;
                state_ = State.Pause;
            }
        }

        /// <summary> 再起動</summary>
        public void Restart()
        {
            // Restores the saved state without checking the current one. It also resets the step
            // timer, so the next step waits a full 0.1 seconds.
            state_ = before_state_;
            time_ = 0.0f;
        }

        /// <summary> 起動</summary>
        protected override void Awake()
        {
            base.Awake();

            state_ = State.Finished;
            // The text must have a parent with a RectTransform, because the parent's width sets
            // the starting x.
            parent_rect_ = transform.parent.gameObject.GetComponent<RectTransform>();
        }

        /// <summary> 有効化時</summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            running_finish_ = false;
            // Skipping the reset while already Activate keeps the current position when the object
            // is re-enabled mid-scroll.
            if (state_ != State.Activate)
            {
                // アクティブ化
                state_ = State.Activate;
                time_ = 0.0f;
                AdjustSize();
                start_x_ = parent_rect_.sizeDelta.x;
                // Example: a parent width of 800 and a text width of 300 give a start of 800 and
                // an end of -300. The text then travels 1100 units in 110 steps, at least about 11
                // seconds.
                end_x_ = rectTransform.sizeDelta.x * -1; 
                rectTransform.anchoredPosition = new Vector2(start_x_, rectTransform.anchoredPosition.y);
            }
        }

        /// <summary> 毎フレーム呼ばれるUpdate</summary>
        void Update()
        {
            if (state_ == State.Activate)
            {
                time_ += Time.deltaTime;

                if (time_ >= 0.1f)
                {
                    var anchor = rectTransform.anchoredPosition;
                    // Each step subtracts a fixed 10 once at least 0.1 seconds have passed, and
                    // any time beyond that is discarded when the timer resets. The top speed is
                    // therefore about 100 units a second.
                    rectTransform.anchoredPosition = new Vector2(anchor.x -= move_speed_par_sec_, anchor.y);
                    time_ = 0.0f;
                    if (rectTransform.anchoredPosition.x < end_x_ && !running_finish_)
                    {
                        StartCoroutine("Finished");
                    }
                }
            }
        }

        /// <summary> U.Textのtext.textにセットしたテキストの文字数に応じて大きさを調整</summary>
        private void AdjustSize()
        {
            // preferredWidth is the width Unity's Text layout needs for the current string, so the
            // text must be set before enabling.
            rectTransform.sizeDelta = new Vector2(preferredWidth, rectTransform.sizeDelta.y);
        }

        //==============================================================================
        // coroutine
        //==============================================================================
        /// <summary> テキスト終了時処理</summary>
        private IEnumerator Finished()
        {
            // Set at once so that later Update steps do not start another Finished coroutine
            // during the half-second wait.
            running_finish_ = true;
            yield return new WaitForSeconds(0.5f);
            state_ = State.Finished;
            if (finish_action_ != null)
            {
                finish_action_();
            }
        }
    }
}

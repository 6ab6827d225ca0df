/*
 * A Scrollbar whose handle fades out after scrolling stops, and which runs a callback when the
 * user holds it at either end for more than one second. OnScrolled sets alpha_ to full and starts
 * a short delay. Update counts that delay down, then lowers alpha_, and the observer set up in
 * Awake copies each change into the handle Image's color. While the pointer is down, Update keeps
 * calling OnScrolled and adds up the time spent at value 1 or 0. Once past the limit, the matching
 * callback runs once, and it can run again only after OnPointerUp rearms it.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using UniRx;

    /// <summary>
    /// 拡張ScrollBar.
    /// </summary>
    public class ExtendScrollBar : Scrollbar
    {
        /// <summary>
        /// Taken from the handle in Awake; SetupColor does nothing while it is null.
        /// </summary>
        protected Image target_image_;
        //端に触れたときにCallbackが呼ばれるまでの秒数
        private readonly float max_pull_callback_time_ = 1.0f;
        protected float alpha_;
        protected float delay_timer_;
        private bool is_pointer_down_;
        private bool do_callback_ = true;
        private float max_pull_timer_;    //端に触れていた秒数を保存しておく
        //この数字を大きくすると、スクロールバーの消えるタイミングが速くなります
        private static readonly float kAlphaDownRate = 2;
        //この数字を大きくすると、スクロールバーの消えるまでの遅延が減ります
        private static readonly float kAlphaFadeDelayTime = 1 / 16f;
        //非アクティブ状態のAlphaデフォルト値
        protected float default_alpha_ = 1;
        //上部と下部に触れた時のコールバック
        private Action max_pull_up_callback_ = CpChopinGameUtility.DummyFunction;
        private Action max_pull_down_callback_ = CpChopinGameUtility.DummyFunction;

        protected override void Awake()
        {
            target_image_ = handleRect.gameObject.GetComponent<Image>();
            // ObserveEveryValueChanged checks alpha_ every frame and emits only when it changes,
            // so the color updates without Update calling SetupColor. AddTo ties the subscription
            // to this GameObject's lifetime.
            this.ObserveEveryValueChanged(t => t.alpha_)
                .Subscribe(alpha =>
                {
                    SetupColor();
                })
                .AddTo(this.gameObject);
            base.Awake();
        }

        /// <summary>
        /// ドラッグ終了の瞬間に値をリセットしてあげる.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnPointerUp(PointerEventData eventData)
        {
            this.is_pointer_down_ = false;
            // Resetting both here rearms the end callbacks, because do_callback_ stays false after
            // one firing until the pointer is released.
            max_pull_timer_ = 0;
            do_callback_ = true;
            base.OnPointerUp(eventData);
        }

        /// <summary>
        /// 動作開始判定.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnPointerDown(PointerEventData eventData)
        {
            this.is_pointer_down_ = true;
            base.OnPointerDown(eventData);
        }

        /// <summary>
        /// Scrollviewのスクロールは検知できても「ドラッグ終了」を検知できないのでImageで触れているかで判定してます.
        /// </summary>
        public void OnScrolled()
        {
            alpha_ = default_alpha_;//alphaは1に復帰させ
            delay_timer_ = kAlphaFadeDelayTime;
        }

        /// <summary>
        /// 上部にタッチしてる時に呼ばれるコールバック.
        /// </summary>
        /// <param name="action">Action.</param>
        public void SetMaxPullUpCallback(Action action)
        {
            this.max_pull_up_callback_ = action;
        }

        /// <summary>
        /// 下部にタッチしてる時に呼ばれるコールバック.
        /// </summary>
        /// <param name="action">Action.</param>
        public void SetMaxPullDownCallback(Action action)
        {
            this.max_pull_down_callback_ = action;
        }

        void Update()
        {
            //マジックナンバー使いたくない
            const float kResetValue = 0.0f;
            //0.0の時にコールバック
            const float kResetPoint = 0.0f;
            //1.0の時にコールバック
            const float kResetPointDown = 1.0f;

            if (this.is_pointer_down_)
            {
                // Called every frame while held, so the handle stays fully visible and the fade
                // delay keeps restarting.
                OnScrolled();
                // A value of exactly 1 counts as the bottom end and fires the down callback;
                // exactly 0 counts as the top and fires the up callback.
                if (value == kResetPointDown)
                {
                    max_pull_timer_ += Time.deltaTime;
                    // For example, at 60 fps each frame adds about 0.0167 s, so the timer passes
                    // 1.0 on about the 61st frame at the end. The callback runs on that frame, and
                    // later frames only keep counting.
                    if (max_pull_timer_ > max_pull_callback_time_)
                    {
                        if (do_callback_)
                        {
                            if (this.max_pull_down_callback_ != null)
                            {
                                this.max_pull_down_callback_();
                            }
                        }
                        do_callback_ = false;
                    }
                }
                else if (value == kResetPoint)
                {
                    max_pull_timer_ += Time.deltaTime;
                    if (max_pull_timer_ > max_pull_callback_time_)
                    {
                        if (do_callback_)
                        {
                            if (this.max_pull_up_callback_ != null)
                            {
                                this.max_pull_up_callback_();
                            }
                        }
                        do_callback_ = false;
                    }
                }
                else
                {
                    // Moving away from both ends clears the timer but does not rearm do_callback_,
                    // so going back to an end during the same press fires nothing.
                    max_pull_timer_ = kResetValue;
                }
            }

            // After OnScrolled, the 1/16 s (0.0625 s) delay runs out first; then, at rate 2, alpha
            // falls from 1 to 0 in 0.5 s.
            if(delay_timer_ > 0)
            {
                delay_timer_ -= Time.deltaTime;
            }
            else
            {
                alpha_ -= Time.deltaTime * kAlphaDownRate;
                if(alpha_ < 0)
                {
                    alpha_ = 0;
                }
            }
        }

        /// <summary>
        /// 色情報更新.
        /// </summary>
        private void SetupColor()
        {
            if (null != target_image_)
            {
                var color = target_image_.color;
                color.a = alpha_;

                target_image_.color = color;
            }
        }
    }
}

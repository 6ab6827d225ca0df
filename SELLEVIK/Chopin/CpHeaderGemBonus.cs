/*
 * Header badge that shows the current gem bonus level, or the top level with a countdown while a
 * beginner bonus runs. UpdateParam must supply the user data first. It wires the button once,
 * takes the number of gem bonus entries as max_level_ and computes current_level_. Open draws the
 * settled state without a transition. Update then polls the server time each frame and hands the
 * level to show to PlayChangeLevel, which plays an opening or closing animation only when the
 * level or bonus flag differs from the last one drawn.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SELLEVIK;

namespace SELLEVIK.Chopin
{
    public class CpHeaderGemBonus : CpApplicationUIBase
    {
        #region メンバ変数

        /// <summary>
        /// Animator state names. Opening and Closing are the transitions PlayChangeLevel plays, and
        /// Opened and Closed are the resting states Open jumps to.
        /// </summary>
        private static readonly string STATE_NAME_OPEN = "Opening";
        private static readonly string STATE_NAME_CLOSE = "Closing";
        private static readonly string STATE_NAME_OPENED = "Opened";
        private static readonly string STATE_NAME_CLOSED = "Closed";

        /// <summary>
        /// Countdown texts, each format taking one integer. The hours format is also used for spans
        /// over a day, filled with the total hour count.
        /// </summary>
        private static readonly string TIME_LEFT_DEFAULT = "あと0秒";

        private static readonly string TIME_LEFT_HOURS = "あと{0}時間";
        private static readonly string TIME_LEFT_MINUTES = "あと{0}分";
        private static readonly string TIME_LEFT_SECONDS = "あと{0}秒";


        [SerializeField]
        [Tooltip("ジェムボーナスボタン")]
        private Button gem_bonus_btn_;

        [Tooltip("レベルアップ/ダウンアニメータ")]
        [SerializeField]
        private Animator gem_bonus_animator_;

        [Tooltip("レベルダウン未発動")]
        [SerializeField]
        private RectTransform level_down_0_;
        [SerializeField]
        [Tooltip("レベルダウン発動中")]
        private RectTransform level_down_num_;

        [Tooltip("レベルアップレベルテキスト")]
        [SerializeField]
        private Text level_up_text_;
        [Tooltip("レベルダウンレベルテキスト")]
        [SerializeField]
        private Text level_down_text_;

        [SerializeField]
        [Tooltip("初心者ボーナス")]
        private RectTransform beginner_bonus_;
        [Tooltip("初心者ボーナス 残り時間テキスト")]
        [SerializeField]
        private Text beginner_bonus_time_left_text_;

        private Action gem_bonus_btn_callback_;
        private int current_level_;
        /// <summary>
        /// Level last drawn by PlayChangeLevel, starting at 0. Any difference from it triggers an
        /// animation.
        /// </summary>
        private int before_level_;
        private int max_level_;
        /// <summary>
        /// Time left as of the last Update that changed it. Comparing against it refreshes the view
        /// once per change instead of every frame.
        /// </summary>
        private long beginner_bonus_time_left_;
        /// <summary>
        /// Bonus flag last drawn by PlayChangeLevel, starting false.
        /// </summary>
        private bool before_beginner_bonus_flag_;

        private bool is_initialized_;

        private CpUserInfo user_save_data_;

        private CpServerTimeUpdater server_time_updater_;
        /// <summary>
        /// Searches the scene on first access and caches the result. If no updater exists, the
        /// search repeats on every access and null is returned.
        /// </summary>
        private CpServerTimeUpdater ServerTimeUpdater
        {
            get
            {
                if (server_time_updater_ == null)
                {
                    server_time_updater_ = FindObjectOfType<CpServerTimeUpdater>();
                }

                return server_time_updater_;
            }
        }



        /// <summary>
        /// Span last passed to SetBeginnerBonusTimeLeftView, used to skip rewriting the text when
        /// the shown number is unchanged.
        /// </summary>
        private TimeSpan beginner_bonus_time_left_time_span_ = new TimeSpan();

        #endregion

        #region UnityMethod

        /// <summary>
        /// While bonus time remains, PlayChangeLevel and the countdown run only when the time-left
        /// value changes. Otherwise the current level is passed every frame. PlayChangeLevel
        /// returns early when nothing changed, so the drop back to the normal level is caught on
        /// the first frame after the time runs out.
        /// </summary>
        private void Update()
        {
            long time_left = GetBeginnerBonusTimeLeft();

            bool is_beginner_bonus = time_left > 0;

            if (is_beginner_bonus)
            {
                if (time_left != beginner_bonus_time_left_)
                {
                    beginner_bonus_time_left_ = time_left;

                    PlayChangeLevel(max_level_, is_beginner_bonus);

                    SetBeginnerBonusTimeLeftView(beginner_bonus_time_left_);
                }
            }
            else
            {
                PlayChangeLevel(current_level_, is_beginner_bonus);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// Sets both level views to the same level and jumps straight to a resting animator state,
        /// so opening shows the present state without the up or down transition.
        /// </summary>
        public override void Open()
        {
            base.Open();

            bool is_beginner_bonus = GetBeginnerBonusTimeLeft() > 0;

            int level = is_beginner_bonus ? max_level_ : current_level_;

            SetLevelDownView(level);
            SetLevelUpView(level, is_beginner_bonus);

            if (is_beginner_bonus)
            {
                gem_bonus_animator_.Play(STATE_NAME_OPENED);
            }
            else
            {
                gem_bonus_animator_.Play(STATE_NAME_CLOSED);
            }
        }

        /// <summary>
        /// Stores the user data that the countdown reads and ensures the button and max_level_ are
        /// set up. It then recomputes current_level_ from the server time and the user's
        /// CurrentCrystal. Update passes the new value to PlayChangeLevel when no bonus is running.
        /// </summary>
        public void UpdateParam(CpUserInfo user_save_data)
        {
            user_save_data_ = user_save_data;

            Initialize();

            current_level_ = GemBonusTablePeer.GetCurrentGemBonusLevel(ServerTimeUpdater.ServerTime, user_save_data_.CurrentCrystal);

        }

        public void SetGemBonusBtnCallback(Action callback)
        {
            gem_bonus_btn_callback_ = callback;
        }

        public void EnableButtonEvent(bool is_enable)
        {
            gem_bonus_btn_.interactable = is_enable;
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// The body runs once per instance, called from UpdateParam or PlayChangeLevel. max_level_
        /// is the count of gem bonus entries for the server time at that moment; for example, 5
        /// entries make the top level 5. It is not recomputed afterwards.
        /// </summary>
        private void Initialize()
        {
            if (is_initialized_)
            {
                return;
            }

            if (gem_bonus_btn_ != null)
            {
                gem_bonus_btn_.onClick.RemoveAllListeners();
                gem_bonus_btn_.onClick.AddListener(OnClick_GemBounus);
            }

            List<GemBonusTable.GemBonusData> gem_bonuses = GemBonusTablePeer.GetGemBonuses(ServerTimeUpdater.ServerTime);

            max_level_ = gem_bonuses.Count;

            is_initialized_ = true;
        }

        /// <summary>
        /// Does nothing while the badge is not opened, or when the level and flag equal the last
        /// drawn pair. When the level rises, the down view shows the old level, the up view shows
        /// the new one and Opening plays; when it falls, the down view shows the new level, the up
        /// view shows the old one and Closing plays. For example, going from 2 to 5 sets the down
        /// text to 2 and the up text to 5, then plays Opening. A change in the flag alone opens
        /// when the bonus starts and closes when it ends.
        /// </summary>
        private void PlayChangeLevel(int level, bool is_beginner_bonus)
        {
            if (!IsOpened)
            {
                return;
            }

            Initialize();

            if (level == before_level_ && is_beginner_bonus == before_beginner_bonus_flag_)
            {
                return;
            }

            if (level > before_level_)
            {
                SetLevelDownView(before_level_);
                SetLevelUpView(level, is_beginner_bonus);

                gem_bonus_animator_.Play(STATE_NAME_OPEN);
            }
            else if (level < before_level_)
            {
                SetLevelDownView(level);
                SetLevelUpView(before_level_, before_beginner_bonus_flag_);

                gem_bonus_animator_.Play(STATE_NAME_CLOSE);
            }
            else
            {
                if (before_beginner_bonus_flag_ == is_beginner_bonus)
                {
                    return;
                }

                if (is_beginner_bonus)
                {
                    SetLevelDownView(before_level_);
                    SetLevelUpView(level, is_beginner_bonus);

                    gem_bonus_animator_.Play(STATE_NAME_OPEN);
                }
                else
                {
                    SetLevelDownView(level);
                    SetLevelUpView(before_level_, before_beginner_bonus_flag_);

                    gem_bonus_animator_.Play(STATE_NAME_CLOSE);
                }
            }

            // Recorded only after an animation was chosen, so the early returns leave the previous
            // pair in place.
            before_level_ = level;
            before_beginner_bonus_flag_ = is_beginner_bonus;
        }

        /// <summary>
        /// The beginner bonus marker is shown only when the bonus flag is set.
        /// </summary>
        private void SetLevelUpView(int level, bool is_beginner_bonus)
        {
            level_up_text_.text = level.ToString();

            if (is_beginner_bonus)
            {
                beginner_bonus_.gameObject.SetActive(true);
            }
            else
            {
                beginner_bonus_.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Level 0 shows level_down_0_ and hides the numbered view. The text is set in both cases.
        /// </summary>
        private void SetLevelDownView(int level)
        {
            level_down_text_.text = level.ToString();

            if (level == 0)
            {
                level_down_0_.gameObject.SetActive(true);
                level_down_num_.gameObject.SetActive(false);
            }
            else
            {
                level_down_0_.gameObject.SetActive(false);
                level_down_num_.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Picks the largest non-zero unit and rewrites the text only when that unit's value
        /// differs from the previous span's. For example, 90000 seconds is over a day, so the hours
        /// format gets TotalHours 25. 3700 gives 1 hour, 150 gives 2 minutes, and 0 gives
        /// TIME_LEFT_DEFAULT.
        /// </summary>
        private void SetBeginnerBonusTimeLeftView(long time_left)
        {
            TimeSpan time_span = TimeSpan.FromSeconds(time_left);

            if (time_span.Days > 0)
            {
                if ((int)beginner_bonus_time_left_time_span_.TotalHours != (int)time_span.TotalHours)
                {
                    beginner_bonus_time_left_text_.text = string.Format(TIME_LEFT_HOURS, (int)time_span.TotalHours);
                }
            }
            else if (time_span.Hours > 0)
            {
                if (beginner_bonus_time_left_time_span_.Hours != time_span.Hours)
                {
                    beginner_bonus_time_left_text_.text = string.Format(TIME_LEFT_HOURS, time_span.Hours);
                }
            }
            else if (time_span.Minutes > 0)
            {
                if (beginner_bonus_time_left_time_span_.Minutes != time_span.Minutes)
                {
                    beginner_bonus_time_left_text_.text = string.Format(TIME_LEFT_MINUTES, time_span.Minutes);
                }
            }
            else if (time_span.Seconds > 0)
            {
                if (beginner_bonus_time_left_time_span_.Seconds != time_span.Seconds)
                {
                    beginner_bonus_time_left_text_.text = string.Format(TIME_LEFT_SECONDS, time_span.Seconds);
                }
            }
            else
            {
                beginner_bonus_time_left_text_.text = TIME_LEFT_DEFAULT;
            }

            beginner_bonus_time_left_time_span_ = time_span;
        }

        /// <summary>
        /// Difference between the user's BeginnerEndDateTime and the server time, which
        /// SetBeginnerBonusTimeLeftView reads as seconds. It is 0 when either source is missing,
        /// and zero or negative once the bonus has ended; callers treat both as no bonus.
        /// </summary>
        private long GetBeginnerBonusTimeLeft()
        {
            long ret = 0;

            if (ServerTimeUpdater == null || user_save_data_ == null)
            {
                ret = 0;
            }
            else
            {
                ret = user_save_data_.BeginnerEndDateTime - ServerTimeUpdater.ServerTime;
            }

            return ret;
        }

        /// <summary>
        /// Forwards the click to the callback set by SetGemBonusBtnCallback, if there is one.
        /// </summary>
        private void OnClick_GemBounus()
        {
            if (gem_bonus_btn_callback_ != null)
            {
                gem_bonus_btn_callback_();
            }
        }
        #endregion
    }
}

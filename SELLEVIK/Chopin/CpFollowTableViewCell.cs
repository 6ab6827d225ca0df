/*
 * One row of a follow table, showing a follower's name, POW total, job, rank and time since last
 * login. The owning controller sets CurrentDate and FollowerInfo, then Layout writes the labels
 * and raises OnLayout. OnDown, OnClick and OnLongTap form a tap state machine. Pressing schedules
 * OnLongTap after kLongTapJudgeTime seconds. A click before that cancels it and raises OnTapCell,
 * while a long press raises OnLongTapCell and suppresses the click that follows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// フォロー表示用セル
    /// </summary>
    public class CpFollowTableViewCell : CpTableViewCell
    {
        /// <summary>
        /// 名前.
        /// </summary>
        [SerializeField]
        UnityEngine.UI.Text user_name;

        /// <summary>
        /// POW合計値.
        /// </summary>
        [SerializeField]
        UnityEngine.UI.Text total_text;

        /// <summary>
        /// 職業アイコン.
        /// </summary>
        [SerializeField]
        UnityEngine.UI.Image job_icon;

        /// <summary>
        /// 職業名.
        /// </summary>
        [SerializeField]
        UnityEngine.UI.Text job_name;

        /// <summary>
        /// 職業ランク.
        /// </summary>
        [SerializeField]
        UnityEngine.UI.Text job_level;

        /// <summary>
        /// ログイン日時.
        /// </summary>
        [SerializeField]
        UnityEngine.UI.Text login_text;

        /// <summary>
        /// プレイヤーランク.
        /// </summary>
        [SerializeField]
        UnityEngine.UI.Text user_rank;

        /// <summary>
        /// 現在日付.
        /// </summary>
        private long current_date_;

        /// <summary>
        /// フォロワー情報.
        /// </summary>
        FollowerInfo info;

        /// <summary>
        /// セルの順位を得る
        /// </summary>
        int cell_index_;

        /// <summary>
        /// レイアウト適用完了イベント.
        /// </summary>
        public event Action<CpFollowTableViewCell> OnLayout;

        /// <summary>
        /// セル押した時のイベント.
        /// </summary>
        public event Action<FollowerInfo> OnTapCell;

        /// <summary>
        /// 長押しのイベント
        /// </summary>
        public event Action<FollowerInfo> OnLongTapCell;

        /// <summary>
        /// 長押し判定の長さ
        /// </summary>
        private const float kLongTapJudgeTime = 0.5f;
        /// <summary>
        /// Set true by OnLongTap and reset by OnDown. It decides whether the release after a press
        /// counts as a tap.
        /// </summary>
        private bool is_long_tap_ = false;

        /// <summary>
        /// 追加
        /// </summary>
        public static CpFollowTableViewCell AddComponentTo(GameObject target)
        {
            // An existing component on the target is reused, so each object keeps a single cell
            // component.
            var rank = target.GetComponent<CpFollowTableViewCell>();
            if (rank == null)
            {
                rank = target.AddComponent<CpFollowTableViewCell>();
            }
            return rank;
        }

        #region Public Functions

        /// <summary>
        /// 現在日付
        /// </summary>
        /// <value>The current date_.</value>
        public long CurrentDate
        {
            get
            {
                return this.current_date_;
            }
            set
            {
                this.current_date_ = value;
            }
        }

        /// <summary>
        /// フォロワーのデータ
        /// </summary>
        /// <value>The info.</value>
        public FollowerInfo FollowerInfo
        {
            get
            {
                return info;
            }
            set
            {
                this.info = value;
            }
        }

        public int CellIndex
        {
            get
            {
                return this.cell_index_;
            }
            set
            {
                this.cell_index_ = value;
            }
        }

        /// <summary>
        /// レイアウト適用
        /// </summary>
        public override void Layout()
        {
            // 名前セット.
            this.user_name.text = info.UserName;
            // info must have been assigned through FollowerInfo before Layout is called.
            this.total_text.text = info.TotalPow.ToString();

            // マスタJobDataを取得します
            if (info.MainJobData != null)
            {
                this.job_name.text = info.MainJobData.JobData.JobName;
            }
            else
            {
                this.job_name.text = "-";
            }

            this.job_level.text = info.MainJobLevel.ToString();

            // 最終ログインの処理
            long login_stamp = this.current_date_ - info.LastLoginDate;
            
            // The elapsed value is split into days, hours and minutes using 86400 and 3600 per
            // unit. Integer division runs before the float cast, so Floor changes nothing. For
            // example, 5000 gives 0 days, 1 hour and 23 minutes, and shows "1時間前".
            int diffDays = (int)Mathf.Floor((float)(login_stamp / 86400L));

            int diffHours = (int)Mathf.Floor((float)( (login_stamp - (diffDays*86400)) / 3600L));

            int diffMinites = (int)Mathf.Floor((float)((login_stamp - (diffDays * 86400 + diffHours * 3600)) / 60L));

            //日数
            if (diffDays > 0)
            {
                // Any gap of a full day or more shows the same fixed text.
                this.login_text.text = "1日以上";
            }
            else if (diffHours > 0)
            {
                //時間
                this.login_text.text = diffHours + "時間前";
            }
            else
            {
                // A small negative gap rounds toward zero in integer division. For example, -30
                // gives 0 minutes, while -90 gives -1, which is clamped here to 0.
                if(diffMinites<0)
                {
                    diffMinites = 0;
                }

                //分
                this.login_text.text = diffMinites + "分前";
            }

            this.user_rank.text = info.UserRank.ToString();

            // レイアウト適用されたイベント
            if (this.OnLayout != null)
            {
                this.OnLayout(this);
            }
        }

        /// <summary>
        /// 職業アイコン設定
        /// </summary>
        /// <param name="icon">Icon.</param>
        public void SetJobIcon(Sprite icon)
        {
            this.job_icon.sprite = icon;
        }

        #endregion

        void OnDestroy()
        {
        }

        /// <summary>
        /// ボタンを押し下げた時
        /// </summary>
        public void OnDown()
        {
            this.is_long_tap_ = false;
            // OnLongTap is scheduled by name through MonoBehaviour.Invoke, so renaming that method
            // would stop long presses silently.
            this.Invoke("OnLongTap", kLongTapJudgeTime);
        }

        /// <summary>
        /// ボタンを押した時
        /// </summary>
        public void OnClick()
        {
            // After a long press the release is ignored. Otherwise the pending long-press call is
            // cancelled so it cannot fire after the tap.
            if (!is_long_tap_)
            {
                this.CancelInvoke();
                if (this.OnTapCell != null)
                {
                    this.OnTapCell(info);
                }
            }
        }

        /// <summary>
        /// 長押ししたときの処理
        /// </summary>
        public void OnLongTap()
        {
            // The flag is set before listeners run, so the OnClick that comes with this press's
            // release does nothing.
            this.is_long_tap_ = true;
            if (this.OnLongTapCell != null)
            {
                this.OnLongTapCell(info);
            }
        }
    }
}

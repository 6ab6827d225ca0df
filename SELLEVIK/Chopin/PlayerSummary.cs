/*
 * Shows one FollowerInfo in a recycled scroll cell: name, power, job, rank, guild, either the
 * current location or how long ago the user last logged in, job icon, badges and selection marks.
 * Awake binds the child references into Components, so every display method depends on Awake
 * having run first. Click handlers go on a Button on the same GameObject, which is added when
 * missing, and each new handler replaces the previous one.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// フレンドリストの各フレンドを表現するオブジェクト
    /// </summary>
    public class PlayerSummary : CpScrollRectRecycleCellBase
    {
        /// <summary>
        /// Filled by components_.Bind(transform) in Awake; every method below reads these
        /// references.
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            public Text user_name;
            public Text total_text;
            public Image user_icon;
            public Text job_name;
            public Text job_level;
            public Text state_text;
            public Text user_rank;
            public Animator user_badge;
            public Text  selected_num_text;
            public Image frame;
            public Transform guild_icon_var;
            public Transform new_badge;
            public Transform icon_login_on;
            public Text guild_name;
            public Transform guild_info;
        }

        /// <summary>
        /// Set by Show so callers can read which user a cell currently displays.
        /// </summary>
        public FollowerInfo info_;

        private Components components_ = new Components();

        private Action<CpScrollRectRecycleCellBase> on_click_;

        private void Awake()
        {
            components_.Bind(transform);
        }

        /// <summary>
        /// Disables the cell's Button and hides its "arrow" child. Show calls SetActiveButton,
        /// which can enable the Button again but leaves the arrow hidden.
        /// </summary>
        public void DisableButton()
        {
            var button = gameObject.GetComponent<Button>();
            if (button)
            { 
                button.enabled = false;
            }
            var arrow = transform.Find("arrow");

            if (arrow)
            {
                arrow.gameObject.SetActive(false);
            }
        }

        public void SetActiveButton(bool is_active)
        {
            var button = gameObject.GetComponent<Button>();
            if (button)
            {
                button.enabled = is_active;
            }
        }

        /// <summary>
        /// RemoveAllListeners makes repeated calls replace the handler instead of stacking them.
        /// The cell passes itself to the action, so the caller reads DataIndex at click time.
        /// </summary>
        public void SetOnClick( Action< CpScrollRectRecycleCellBase > action )
        {
            Button cell_button = gameObject.GetComponent<Button>();
            if( cell_button == null)
            {
                cell_button = gameObject.AddComponent< Button >();
            }
            if( cell_button != null)
            {
                cell_button.onClick.RemoveAllListeners();
                cell_button.onClick.AddListener(() =>
                {
                    action(this);
                });
            }

        }

        /// <summary>
        /// Same wiring as SetOnClick, but the action receives the cell typed as PlayerSummary.
        /// </summary>
        public void SetOnClickPlayerSummary( Action< PlayerSummary > action )
        {
            var cell_button = gameObject.GetComponent<Button>();
            if (cell_button == null)
            {
                cell_button = gameObject.AddComponent<Button>();
            }
            if (cell_button != null)
            {
                cell_button.onClick.RemoveAllListeners();
                cell_button.onClick.AddListener(() =>
                {
                    action(this);
                });
            }
        }

        /// <summary>
        /// A null or empty name hides the guild block. Otherwise children 0 to 2 are all hidden and
        /// only child auth_level is shown; for example, 1 shows just the second icon.
        /// </summary>
        public void ShowGuildInfo(string guild_name, int auth_level )
        {
            if (String.IsNullOrEmpty(guild_name))
            {
                components_.guild_info.gameObject.SetActive(false);
                return;
            }
            components_.guild_info.gameObject.SetActive(true);
            components_.guild_name.text = guild_name;
            components_.guild_icon_var.GetChild(0).gameObject.SetActive(false);
            components_.guild_icon_var.GetChild(1).gameObject.SetActive(false);
            components_.guild_icon_var.GetChild(2).gameObject.SetActive(false);
            components_.guild_icon_var.GetChild(auth_level).gameObject.SetActive(true);
        }

        public void Show( FollowerInfo info, long current_time , CpApplicationUIBase owner , int selected_number = -1 , bool is_active = true )
        {
            info_ = info;

            components_.user_name.text = info.UserName;
            components_.total_text.text = info.TotalPow.ToString();

            if( info.MainJobData != null )
            {
                components_.job_name.text = info.MainJobData.JobData.JobName;
            } 
            else
            {
                components_.job_name.text = "-";
            }
            components_.job_level.text = info.MainJobLevel.ToString();

            components_.user_rank.text = info.UserRank.ToString();

            ShowGuildInfo(info.Guild.name, info.Guild.authority_level);

            // The relative-time label is used only when the user is offline and current_time is
            // positive. Online users, and any call with current_time 0 or less, get the location
            // label instead.
            if (!info.IsOnline && current_time > 0 )
            {

                // The gap is split into whole days, then the remaining hours, then the remaining
                // minutes. More than 7 days gives the week label, 1 to 7 days gives days, then
                // hours, then minutes. For example, exactly 7 whole days shows "7日前", and 8 shows
                // the fixed label.
                Int64 timeBetween = current_time - info.LastLoginDate;
                int timeBetweenDay = (int)Math.Floor( (float)(timeBetween / CpConstants.SecondsPerDay) );
                int timeBetweenHour = (int)Math.Floor((float)((timeBetween - (timeBetweenDay * CpConstants.SecondsPerDay)) / CpConstants.SecondsPerHour));
                int timeBetweenMinute = (int)Math.Floor((float)((timeBetween - ((timeBetweenDay * CpConstants.SecondsPerDay) + (timeBetweenHour * CpConstants.SecondsPerHour) )) / CpConstants.SecondsPerMinute));

                if (timeBetweenDay > 7)
                {
                    components_.state_text.text = "1週間以上前";
                }
                else if (timeBetweenDay > 0 )
                {
                    components_.state_text.text = timeBetweenDay + "日前";
                }
                else if (timeBetweenHour > 0 )
                {
                    components_.state_text.text = timeBetweenHour + "時間前";
                }
                else
                {
                    // The gap is negative when LastLoginDate is later than current_time; the
                    // minutes are raised to 0 so the label never shows a negative count.
                    if (timeBetweenMinute < 0)
                        timeBetweenMinute = 0;

                    components_.state_text.text = timeBetweenMinute + "分前";
                }
                components_.icon_login_on.gameObject.SetActive(false);
            }
            else
            {
                // WorldDungeonId 0 shows the home label. Any other id is looked up in master data
                // for its dungeon name.
                if (info.WorldDungeonId == 0)
                {
                    components_.state_text.text = "ホーム";
                }
                else
                {
                    components_.state_text.text = MasterDataPeer.GetMasterData().GetWorldDungeonData(info.WorldDungeonId).WorldDungeonName;
                }
                components_.icon_login_on.gameObject.SetActive(true);
            }

            // As with the job name above, a null MainJobData leaves the icon empty.
            if (info.MainJobData == null)
            {
                components_.user_icon.overrideSprite = null;
            }
            else
            {
                string AssetBundlePath = info.MainJobData.JobData.ThumbPath;
                // The sprite comes back through a callback. A null or empty result clears the icon
                // rather than keeping an old one.
                owner.LoadSprite(AssetBundlePath, (Sprite[] sps) =>
                {
                    if (sps != null && sps.Length > 0)
                    {
                        components_.user_icon.overrideSprite = sps[0];
                    }
                    else
                    {
                        components_.user_icon.overrideSprite = null;
                    }
                });
            }

            // The animation is played only when a name is returned; a null leaves the Animator in
            // its current state.
            string followBadgeAnime = info.FollowBadgeAnimation();
            if (followBadgeAnime != null) {
                components_.user_badge.Play(followBadgeAnime);
            }

            // With the default -1, both selection marks are hidden.
            Selected(selected_number);
            SetActiveButton(is_active);


            components_.new_badge.gameObject.SetActive(info.IsNew);
        }

        /// <summary>
        /// A negative number hides the number badge and the frame. 0 shows the frame but leaves the
        /// number badge as it was, and a positive number shows both with that number.
        /// </summary>
        public void Selected( int selected_number = -1 )
        {
            if (selected_number < 0)
            {
                components_.selected_num_text.transform.parent.gameObject.SetActive(false);
                components_.frame.transform.gameObject.SetActive(false);
            }
            else
            {
                if( selected_number > 0 )
                {
                    components_.selected_num_text.transform.parent.gameObject.SetActive(true);
                    components_.selected_num_text.text = selected_number.ToString();
                }
                components_.frame.transform.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Has the same effect as Selected with a negative number.
        /// </summary>
        public void Deselect()
        {
            components_.selected_num_text.transform.parent.gameObject.SetActive(false);
            components_.frame.transform.gameObject.SetActive(false);
        }
    }
}

/*
 * Holds one user's id, name, job, follow and online state and timestamps for a direct user list,
 * and formats the last remark time as text. The formatted text is cached and rebuilt after
 * LastRemarkDate is set.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpDirectUserInfo
	{
		protected uint		user_id_;
		protected string	user_name_ = string.Empty;
		protected int		main_job_id_;

		protected int		badge_count_;
		protected bool		is_online_;

		protected string	str_last_remark_date_ = string.Empty;
		
		protected long		follow_date_;
		protected long		last_remark_date_;
		protected long		last_login_date_;

		public uint UserId
		{
			get { return user_id_; }
			set { user_id_ = value; }
		}
		public string UserName
		{
			get { return user_name_; }
			set { user_name_ = value; }
		}
		public int MainJobId
		{
			get { return main_job_id_; }
			set { main_job_id_ = value; }
		}
		/// <summary>
		/// Any nonzero follow date counts as followed.
		/// </summary>
		public bool IsFollow { get { return 0L == follow_date_ ? false : true; } }
		public bool IsOnline
		{
			get { return is_online_; }
			set { is_online_ = value; }
		}
		public long FollowDate
		{
			get { return follow_date_; }
			set { follow_date_ = value; }
		}
		public long LastRemarkDate
		{
			get { return last_remark_date_; }
			set
			{
				last_remark_date_ = value;
				// Clearing the cache makes the next GetLastRemarkDate call format the new value.
				str_last_remark_date_ = string.Empty;
			}
		}
		public long LastLoginDate
		{
			get { return last_login_date_; }
			set { last_login_date_ = value; }
		}

		public string GetLastRemarkDate()
		{
			if (string.IsNullOrEmpty(this.str_last_remark_date_))
			{
				// Timestamps below 1 produce a fixed text in place of a date.
				if (1L > this.last_remark_date_)
				{
					this.str_last_remark_date_ = "なし";
				}
				else
				{
					DateTime dt = CpGlobalTime.convertDateTimeFromUnixtimeStamp(this.last_remark_date_);
					// The converted time is shifted to local time through DateTimeOffset, then
					// formatted as month without padding, two-digit day and 24-hour time.
					dt = new DateTimeOffset(dt).LocalDateTime;
					this.str_last_remark_date_ = dt.ToString("M/dd HH:mm");
				}
			}
			return this.str_last_remark_date_;
		}
	}
}

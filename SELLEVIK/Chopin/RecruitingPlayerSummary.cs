/*
 * Shows one player's summary row. Traverse finds the child widgets by name anywhere under the
 * object. Awake hides the selection number and frame, then fills the row once with a placeholder
 * FollowerInfo whose UserId is -1. Show writes the name, power, main and sub job, rank, a relative
 * last-login time and the badge animation, and requests the job icon through the owner's
 * LoadSprite callback. Rows with a negative UserId have their numeric fields blanked.
 * DisableButton and Deselect turn off interaction and selection visuals.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ユーザー情報表示UI.
	/// </summary>
	public class RecruitingPlayerSummary : MonoBehaviour 
	{
		/// <summary>
		/// ユーザー情報.
		/// </summary>
		public FollowerInfo info_;				//!< ユーザー情報格納オブジェクト

		private Text user_name;					//!< ユーザー名
		private Text total_text;				//!< 総戦闘能力
		private Image job_icon;					//!< アイコン

		private Text job_name;					//!< ジョブ名
		private Text job_level;					//!< ジョブレベル

		private Text login_text;				//!< ログイン時間

		private	Text user_rank;					//!< ユーザーランク

		private Animator user_badge;			//!< フォローバッジ

		private Text selected_num_text;			//!< 選択番号
		private Image frame;					//!< メンバーアイコンの枠

		private Text subjob_name;				//!< サブジョブ名
		private Text subjob_level;				//!< サブジョブレベル


		/// <summary>
		/// Depth-first search over every descendant. Each child whose name matches a case is
		/// assigned, and a later child with the same name overwrites an earlier one.
		/// </summary>
		private void Traverse( Transform t)
		{
			foreach(Transform child in t)
			{
				switch(child.name)
				{
				case "user_name":
					user_name = child.GetComponent<Text>();
					break;
				case "total_text":
					total_text = child.GetComponent<Text>();
					break;
				case "user_icon":
					job_icon = child.GetComponent<Image>();
					break;
				case "job_name":
					job_name = child.GetComponent<Text>();
					break;
				case "job_level":
					job_level = child.GetComponent<Text>();
					break;
				case "login_text":
					login_text = child.GetComponent<Text>();
					break;
				case "user_rank":
					user_rank = child.GetComponent<Text>();
					break;
				case "user_badge":
					user_badge = child.GetComponent<Animator>();
					break;
				case "selected_num_text":
					selected_num_text = child.GetComponent<Text>();
					break;
				case "frame":
					frame = child.GetComponent<Image>();
					break;
				case "subjob_name":
					subjob_name = child.GetComponent<Text>();
					break;
				case "subjob_level":
					subjob_level = child.GetComponent<Text>();
					break;
				}
				Traverse(child);
			}
		}
		/// <summary>
		/// 開始関数.
		/// </summary>
		private void Awake()
		{
			// user_name serves as the sign that Traverse has already run.
			if (user_name == null)
			{
				Traverse( this.transform);
			}
			selected_num_text.transform.parent.gameObject.SetActive(false);
			frame.transform.gameObject.SetActive(false);

			// とりあえず一度空の情報でUIを初期化する
			FollowerInfo info = new FollowerInfo();
			info.UserId = -1; // -1はuiを表示しないために使う
			info.UserName = string.Empty;
			info.MainJobId = 1;
			info.TotalPow = 0;
			info.SubJobId = 0;
			info.SetUserExp(0);
			info.SetupParamater();
			info.SetMainJobExp(0);
			info.SetSubJobExp(0);
			// A current_time of 0 hides the login line and a null owner skips the icon request.
			// Because MainJobId is 1, Show still reads MainJobData.JobData.ThumbPath for this
			// placeholder.
			this.Show( info, 0, null, -1, true);
		}

		/// <summary>
		/// サーマリーを光らないように.
		/// </summary>
		public void DisableButton()
		{
			// The Button and the arrow child are optional; each is turned off only if present.
			var button = this.gameObject.GetComponent<Button>();
			if (button)
			{
				button.enabled = false;
			}

			var arrow = this.transform.Find("arrow");
			if (arrow)
			{
				arrow.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 表示処理.
		/// </summary>
		/// <param name="param">Parameter.</param>
		/// ボタンの設定としてis_activeは使用していない
		/// <param name="selected_number">Selected number.</param>
		/// <param name="is_active">If set to <c>true</c> is_active.</param>
		public void Show(FollowerInfo info, long current_time, CpApplicationUIBase owner, int selected_number = -1, bool is_active = true)
		{
			info_ = info;

			user_name.text = info.UserName;
			total_text.text = info.TotalPow.ToString();
			
			if (info.MainJobData != null)
			{
				job_name.text = info.MainJobData.JobData.JobName;
			}
			else
			{
				job_name.text = "-";
			}
			
			job_level.text = info.MainJobLevel.ToString();

			// A sub job counts only when it has data and a JobId above zero. Its level shows
			// SubJobHalfLevel; otherwise the name shows "-" and the level is empty.
			if (info.SubJobData != null && info.SubJobData.JobId > 0)
			{
				subjob_name.text = info.SubJobData.JobData.JobName;
				subjob_level.text = info.SubJobHalfLevel.ToString();
			}
			else
			{
				subjob_name.text = "-";
				subjob_level.text = string.Empty;
			}

			subjob_name.transform.parent.gameObject.SetActive(true);
		
			user_rank.text = info.UserRank.ToString();
		
			// A current_time of zero or less hides the login line. Because diff_sec is long, the
			// divisions truncate before Mathf.Floor. For example, 5400 s gives 0 days, 1 hour and
			// 30 minutes and uses the hour form, while 90000 s gives 1 day and shows the
			// over-a-day label.
			if( current_time > 0)
			{
				long diff_sec = current_time - info.LastLoginDate;

				
				int diff_day = (int)Mathf.Floor((float)(diff_sec / (24*60*60)));
				int diff_hour = (int)Mathf.Floor((float)((diff_sec - (diff_day*(24*60*60)))/(60*60)));
				int diff_min = (int)Mathf.Floor((float)((diff_sec - (diff_day*(24*60*60) + diff_hour*(60*60)))/60));

				if(diff_day > 0)
				{
					login_text.text = "1日以上";
				}
				else if(diff_hour > 0)
				{
					login_text.text = diff_hour + "時間前";
				}
				else
				{
					// A login later than current_time gives negative minutes; for example, -120 s
					// gives -2, which is clamped so the row shows 0 minutes.
					if(diff_min < 0)
					{
						diff_min = 0;
					}
					login_text.text = diff_min + "分前";
				}
			
				login_text.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				login_text.transform.parent.gameObject.SetActive(false);
			}

				
			
			// The icon loads only for a positive main job id and a non-null owner. The callback
			// uses the first sprite returned, or clears the override when none came back.
			if (info.MainJobId > 0)
			{
				string path = info.MainJobData.JobData.ThumbPath;
				
				if (owner != null)
				{
					owner.LoadSprite(path, (sps) => 
					{
						if (sps != null && sps.Length > 0)
						{
							job_icon.overrideSprite = sps[0];
						}
						else
						{
							job_icon.overrideSprite = null;
						}
					});
				}
			}

			// ここで情報不足なら消しておく
			if (info.UserId < 0)
			{
				// The name and job names stay visible; only the numeric values are blanked.
				total_text.text = string.Empty;
				user_rank.text = string.Empty;
				
				job_level.text = string.Empty;
				subjob_level.text = string.Empty;
			}
			
			// フォローバッジ
			string anim = info.FollowBadgeAnimation();
			
			// A null animation name leaves the badge animator in its current state.
			if( anim != null)
			{
				user_badge.Play( anim);
			}

		}

		public void Deselect()
		{
			// Returns early while this object is inactive. Otherwise it hides the selected-number
			// group and the frame, as Awake does.
			if (!gameObject.activeSelf)
				return;

			selected_num_text.transform.parent.gameObject.SetActive(false);
			frame.transform.gameObject.SetActive(false);
		}
	}
}

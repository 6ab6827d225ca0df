/*
 * One recycled cell in a recruiting quest list. Each setup method looks up its child widget on
 * first use and caches it in a field, so a reused cell skips the search. SetupParamater shows the
 * text background, writes the title and count, then passes to SetupCloseTime. SetupCloseTime hides
 * the close-time badge and lets SetupTime show it again with a days, hours or minutes label. A tap
 * reaches the registered OnTapCell handler through OnClick_Cell, which passes the cell itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class RecruitingQuestListCell : CpScrollRectRecycleCellBase
	{
		private Transform	txbg_;						//!<ロック
		private Text		text_title_;				//!<カテゴリ名
		private Text		text_number_;				//!<関係件数
		private Image		image_;						//!<アイコン

		private Transform	close_time_object_;		//!<期限表示Object
		private Text		text_close_time_;			//!<期限テキスト

		/// <summary>
		/// Tap handler set by the list owner; while it is null, OnClick_Cell ignores taps.
		/// </summary>
		private Action<CpScrollRectRecycleCellBase> on_tap_cell;

		public Action<CpScrollRectRecycleCellBase> OnTapCell
		{
			get { return on_tap_cell; }
			set { on_tap_cell = value; }
		}

		/// <summary>
		/// 表示するかしないか.
		/// </summary>
		/// <param name="flg">表示判定.</param>
		public void Show(bool flg)
		{
			// Toggles only the text background child, not the cell object itself.
			if (txbg_ == null)
			{
				this.transform.TryFind( "txbg", (t) =>
				{
					t.TryGetComponent<Transform>( (c) =>
					{
						txbg_ = c;
					});
				});
			}
			if (txbg_ != null)
			{
				txbg_.gameObject.SetActive(flg);
			}
		}
		/// <summary>
		/// 表示パラメータのセットアップ.
		/// </summary>
		/// <param name="title">ラベル.</param>
		/// <param name="number">件数表示.</param>
		/// <param name="close_time">期限表示.</param>
		public void SetupParamater(string title, int number, TimeSpan close_time)
		{
			if (txbg_ == null)
			{
				this.transform.TryFind( "txbg", (t) =>
				{
					t.TryGetComponent<Transform>( (c) =>
					{
						txbg_ = c;
					});
				});
			}

			if (txbg_ != null)
			{
				txbg_.gameObject.SetActive(true);
			}

			if (text_title_ == null)
			{
				this.transform.TryFind( "txbg/txlabel", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_title_ = c;
					});
				});
			}

			if (text_title_ != null)
			{
				text_title_.text = title;
			}

			if (text_number_ == null)
			{
				this.transform.TryFind( "txbg/cfrlp_listcell_2_tx_var", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_number_ = c;
					});
				});
			}

			if (text_number_ != null)
			{
				text_number_.text = number.ToString();
			}

			SetupCloseTime(close_time);
		}
		/// <summary>
		/// 表示パラメータのセットアップ.
		/// </summary>
		/// <param name="close_time">期限表示.</param>
		public void SetupCloseTime(TimeSpan close_time)
		{
			// The badge is hidden first. SetupTime runs only when both the badge and its text were
			// found, since SetupTime uses both without checks.
			if (close_time_object_ == null)
			{
				this.transform.TryFind( "cfrlp_listcell_2_img_var/txbg2", (t) =>
				{
					t.TryGetComponent<Transform>( (c) =>
					{
						close_time_object_ = c;
					});
				});
			}

			if (text_close_time_ == null)
			{
				this.transform.TryFind( "cfrlp_listcell_2_img_var/txbg2/cfrlp_listcell_3_tx_var", (t) =>
				{
					t.TryGetComponent<Text>( (c) =>
					{
						text_close_time_ = c;
					});
				});
			}

			if (close_time_object_ != null)
			{
				close_time_object_.gameObject.SetActive(false);
				if (text_close_time_ != null)
				{
					SetupTime(close_time);
				}
			}
		}
		/// <summary>
		/// 表示パラメータのセットアップ.
		/// </summary>
		/// <param name="sprite">アイコン.</param>
		public void SetupSprite(Sprite sprite)
		{
			if (image_ == null)
			{
				this.transform.TryFind( "cfrlp_listcell_2_img_var", (t) =>
				{
					t.TryGetComponent<Image>( (c) =>
					{
						image_ = c;
					});
				});
			}
			if (image_ != null)
			{
				image_.sprite = sprite;
			}
		}

		/// <summary>
		/// 時間のセットアップ
		/// </summary>
		/// <param name="close_time">Close time.</param>
		public void SetupTime(TimeSpan close_time)
		{
			text_close_time_.text = string.Empty;
			// The largest nonzero unit wins, so 2 days 5 hours shows 2 days and 3 hours 40 minutes
			// shows 3 hours. A span of more than 90 days hides the badge, while exactly 90 days
			// still shows. Under a minute with seconds left shows 1 minute. A zero or negative
			// span leaves the text empty and the badge state unchanged.
			if (close_time.Days > 90)
			{
				close_time_object_.gameObject.SetActive(false);
			}	
			else if (close_time.Days > 0)
			{
				text_close_time_.text = close_time.Days.ToString() + "日";
				close_time_object_.gameObject.SetActive(true);
			}
			else if (close_time.Hours > 0)
			{
				text_close_time_.text = close_time.Hours.ToString() + "時間";
				close_time_object_.gameObject.SetActive(true);
			}
			else if (close_time.Minutes > 0)
			{
				text_close_time_.text = close_time.Minutes.ToString() + "分";
				close_time_object_.gameObject.SetActive(true);
			}
			else if (close_time.Seconds > 0)
			{
				text_close_time_.text = "1分";
				close_time_object_.gameObject.SetActive(true);
			}
		}

		public void OnClick_Cell()
		{
			if (on_tap_cell != null)
			{
				on_tap_cell(this);
			}
		}
	}
}

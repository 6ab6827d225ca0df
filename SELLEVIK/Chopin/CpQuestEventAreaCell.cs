/*
 * Shows one quest area as a recycled scroll cell: a background sprite chosen by category, the area
 * name, a clear or new icon, an attribute icon for the event category, and a thumbnail loaded
 * through the owner. For advent, guerrilla and limited events, Show converts the open and close
 * times from unix seconds to local times, and Update then redraws the time left against the server
 * clock every frame. SetUp must run before Show, because Show uses the owner's sprite manager and
 * loader.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// クエストの受注ダンジョンセル
	/// </summary>
	public class CpQuestEventAreaCell : CpScrollRectRecycleCellBase
	{

		#region declaration
		// ぬるロード用のUI値管理
		private class Components : ITransformToClassBinder
		{
			public Image background;
			public Text area_name_text;
			public Text time_left_text;
			public Transform clear_icon;
			public Transform new_icon;
			public Image attribute_icon;
			public Image area_thumbnail;
			public Image area_thumbnail_frame;
		}

		#endregion // declaration

		#region variable

		// 破棄時期に再利用構造上の都合上nullになる可能性のあるオブジェクト
		private WorldAreaTable.WorldAreaData info_;
		/// <summary>
		/// Set by SetUp and used by Show for every sprite lookup and load, so it must be assigned
		/// before the first Show.
		/// </summary>
		private CpApplicationUIBase owner_;

		// UI値の管理オブジェクト
		private readonly Components components_ = new Components();

		/// <summary>
		/// Found in the scene only when Show gets a timed event type; while it is null,
		/// UpdateTimeLeft does nothing.
		/// </summary>
		private CpServerTimeUpdater server_time_ = null;
		private DateTime open_date_time_ = new DateTime();
		private DateTime close_date_time_ = new DateTime();
		/// <summary>
		/// A time left of this many days or more is shown as an empty string rather than a count.
		/// </summary>
		private static readonly int kShowTimeLimitUnderDays = 365;
		private readonly string kInvisibleSpriteName = "invisible";
		private readonly string kBackgroundNormal = "que_ev_btn2";
		private readonly string kBackgroundJob = "btn_quest_sub1";
		private readonly string kTimeLeftDaysFormat = "あと{0}日";
		private readonly string kTimeLeftHoursFormat = "あと{0}時間";
		private readonly string kTimeLeftMinutesFormat = "あと{0}分";
		/// <summary>
		/// The last time left that was written, so the text is rebuilt only when the difference
		/// changes.
		/// </summary>
		private TimeSpan current_difference_time_ = new TimeSpan();

		#endregion // variable

		#region private

		/// <summary>
		/// UI値の管理オブジェクトを結び付ける
		/// </summary>
		private void Awake()
		{
			components_.Bind(transform);
		}

		/// <summary>
		/// Runs every frame, but UpdateTimeLeft returns at once unless Show has turned the time
		/// text on and a server time source was found.
		/// </summary>
		private void Update()
		{
			UpdateTimeLeft();
		}
		#endregion // private

		#region public

		/// <summary>
		/// ボタン操作の有効状態を変更する
		/// </summary>
		public void SetActiveButton(bool is_active)
		{
			var button = this.gameObject.GetComponent<Button>();
			if (button)
			{
				button.enabled = is_active;
			}
		}

		/// <summary>
		/// OnClick情報を登録する
		/// </summary>
		/// <param name="action">実行するアクション</param>
		public void SetOnClick(Action<CpScrollRectRecycleCellBase> action)
		{
			var button = this.gameObject.GetComponent<Button>();
			if (button == null)
			{
				button = this.gameObject.AddComponent<Button>();
			}

			if (button != null)
			{
				// Each call adds another listener, which hands this cell to the action so the
				// owner can read its DataIndex.
				button.onClick.AddListener(() => { action(this); });
			}
		}

		/// <summary>
		/// 追加の初期化処理
		/// </summary>
		/// <param name="owner"></param>
		public void SetUp(CpApplicationUIBase owner)
		{
			this.owner_ = owner;
		}

		public void Show(WorldAreaTable.WorldAreaData info, bool is_clear)
		{
			this.info_ = info;

			var event_type = this.info_.EventType;
			var category_type = this.info_.CategoryType;

			// 背景スプライトの設定
			string spriteName = kBackgroundNormal;
			// Only the job category gets the other background; every other category uses the
			// normal one.
			if(category_type == EnumDefine.QUEST_AREA_CATEGORY_TYPE.JOB)
			{
				spriteName = kBackgroundJob;
			}
			this.components_.background.sprite = owner_.GetSpriteManager().GetSprite(spriteName);

			// エリア名
			this.components_.area_name_text.text = this.info_.AreaName;

			// 残り日数
			if((event_type == EnumDefine.QUEST_EVENT_TYPE.ADVENT) ||
			   (event_type == EnumDefine.QUEST_EVENT_TYPE.GUERRILLA) ||
			   (event_type == EnumDefine.QUEST_EVENT_TYPE.LIMITED)
				) 
			{
				// 残り日数アイコン表示
				this.components_.time_left_text.gameObject.SetActive(true);

				// 期間の日付（サーバーから取ってきたunixtime　秒単位）
				open_date_time_ = CpGlobalTime.kUnixEpoch.AddSeconds(info.OpenDateTime).ToLocalTime();
				close_date_time_ = CpGlobalTime.kUnixEpoch.AddSeconds(info.CloseDateTime).ToLocalTime();

				server_time_ = FindObjectOfType<CpServerTimeUpdater>();

				// Draws the time left at once instead of waiting for the next Update.
				UpdateTimeLeft();
			}
			else
			{
				// 残り日数非表示
				this.components_.time_left_text.gameObject.SetActive(false);
			}

			// クリアアイコンの表示判定
			this.components_.clear_icon.gameObject.SetActive(is_clear);
			// The new icon is shown exactly when the clear icon is hidden.
			this.components_.new_icon.gameObject.SetActive(!is_clear);

			// 属性アイコン
			if(category_type == EnumDefine.QUEST_AREA_CATEGORY_TYPE.EVENT) 
			{
				this.components_.attribute_icon.gameObject.SetActive(true);
				this.components_.attribute_icon.sprite = owner_.GetSpriteManager().GetSprite(CpItemIcon.GetElementIconSpriteName((EnumDefine.Element)info_.Attribute));
			}
			else
			{
				this.components_.attribute_icon.gameObject.SetActive(false);
			}

			// サムネイル設定
			this.components_.area_thumbnail.sprite = owner_.GetSpriteManager().GetSprite(kInvisibleSpriteName);
			// The invisible sprite set above covers the thumbnail until the load returns; an empty
			// result leaves the sprite null.
			this.owner_.LoadSprite(info_.BannerPrefabName, delegate (Sprite[] thumbnail_sprite)
			{
				// 表示スプライトを設定
				this.components_.area_thumbnail.sprite = thumbnail_sprite.Length > 0 ? thumbnail_sprite[0] : null;
			});

			// The frame is shown only for the event category, matching the attribute icon rule
			// above.
			this.components_.area_thumbnail_frame.gameObject.SetActive(category_type == EnumDefine.QUEST_AREA_CATEGORY_TYPE.EVENT);
		}

		void UpdateTimeLeft()
		{
			if ((server_time_ == null) || (this.components_.time_left_text.gameObject.activeSelf == false))
			{
				return;
			}

			// The server time is in unix seconds, like the open and close times, so both sides are
			// compared in local time.
			DateTime d = CpGlobalTime.kUnixEpoch.AddSeconds(Convert.ToDouble(server_time_.ServerTime)).ToLocalTime();

			// Before the open time nothing is written, and the text keeps whatever it held before.
			if (open_date_time_ < d)
			{
				// 期間終了までの差分を取得
				TimeSpan difference_time = close_date_time_ - d;

				// 前回と違う時間のとき
				if (Math.Abs(current_difference_time_.TotalSeconds - difference_time.TotalSeconds) > 0)
				{
					// 時間を更新
					current_difference_time_ = difference_time;

					// This is the fallback when days, hours and minutes are all zero or negative,
					// e.g. 30 seconds left or a close time already passed, so it reads as 0
					// minutes.
					string limit_message = string.Format(kTimeLeftMinutesFormat, 0);

					if (difference_time.Days >= kShowTimeLimitUnderDays)
					{
						limit_message = string.Empty;
					}
					else
					{
						// Only the largest nonzero unit is shown: 1 day 3 hours gives the days
						// text with 1, and 2 hours 30 minutes gives the hours text with 2.
						if (difference_time.Days > 0)
						{
							limit_message = string.Format(kTimeLeftDaysFormat, difference_time.Days);
						}
						else if (difference_time.Hours > 0)
						{
							limit_message = string.Format(kTimeLeftHoursFormat, difference_time.Hours);
						}
						else if (difference_time.Minutes > 0)
						{
							limit_message = string.Format(kTimeLeftMinutesFormat, difference_time.Minutes);
						}
					}

					this.components_.time_left_text.text = limit_message;
				}
			}
		}

		#endregion // public
	}
}

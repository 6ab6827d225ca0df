/*
 * Drives a chat log table. Each incoming message is measured on a hidden cell, stored as chat
 * data, kept sorted newest first and trimmed to the room limit. The table asks for row counts,
 * heights and cells through the overrides. Display rows map to positions in the chat data list
 * through the index sort list, and every per-row getter checks both the row and the mapped
 * position before reading. AddComponentTo builds the controller: it links the table view, finds
 * the scroll rect and creates the measuring cell that all later sizing calls use. Icons,
 * thumbnails, faith user info and user detail display go through functions the owner assigns.
 */
using SELLEVIK.Chopin;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpChatViewController : CpTableViewController
	{
		[SerializeField]
		protected GameObject cell_prefab_;
		/// <summary>
		/// Id of the viewing user. Normal remarks by this id become Self rows, and entries by this
		/// id keep their own name when user info is updated.
		/// </summary>
		protected long user_id_;
		public long UserId { get { return user_id_; } set { user_id_ = value; } }
		/// <summary>
		/// All stored messages, sorted newest first by AddChatData and capped at
		/// CpChatArea.kRoomRemarkLimitCount. Awake creates this list.
		/// </summary>
		protected List<CpChatData> list_chat_data_;
		public List<CpChatData> ChatDataList
		{
			get { return list_chat_data_; }
			set { list_chat_data_ = value; }
		}

		/// <summary>
		/// Maps each display row to a position in list_chat_data_. Every row getter goes through
		/// it, so a row shows nothing unless this list holds a valid position for it.
		/// </summary>
		protected List<int> index_sort_list_;
		public List<int> IndexSortList { get { return index_sort_list_; } }

		protected ScrollRect scroll_rect_script_;

		public event Action<int> OnTapCell = null;
		public event Action<int> OnLongTapCell = null;

		/// <summary>
		/// Off-screen cell used only for measuring text. Name and body are written into it, and its
		/// Text layout gives the balloon size for each entry.
		/// </summary>
		protected CpChatViewCell calc_bounce_cell_;

		private float chat_area_width_ = 580;
		public float ChatAreaWidth { set { chat_area_width_ = value; } }

		protected Func<int, Sprite> get_sprite_func_;
		public Func<int, Sprite> GetSpriteFunction { get { return get_sprite_func_; } set { get_sprite_func_ = value; } }
		protected Func<int, string> get_thumbnail_path_func_;
		public Func<int, string> GetThumbnailPathFunc { set { get_thumbnail_path_func_ = value; } }
		protected Func<int, bool, FaithChatUserInfo> get_faith_user_info_;
		public Func<int, bool, FaithChatUserInfo> GetFaithUserInfo { set { get_faith_user_info_ = value; } }


		protected Action<CpBaseItemThumbnailInfo> request_thumbnail_func_;
		public Action<CpBaseItemThumbnailInfo> RequestThumbnailFunction { get { return request_thumbnail_func_; } set { request_thumbnail_func_ = value; } }
		protected Action<long> show_user_detail_func_;
		public Action<long> ShowUserDetailFunc { set { show_user_detail_func_ = value; } }

		private bool enable_user_detail_ = true;
		public bool EnableUserDetail { get { return enable_user_detail_; } set { enable_user_detail_ = value; } }

		private static readonly int kOperatorJobIcon = 99;
		private static readonly string kOperatorName = "ＧＭ";

		private static readonly int kNumberOfIconsInLine = 1;

		private const uint kFaithRemarkCategory = 6;

		/// <summary>
		/// Adds the controller to target and wires it up. The table view must be linked before
		/// SetupBounceCell runs, because that method parents the measuring cell under the table
		/// view's hidden root.
		/// </summary>
		public static CpChatViewController AddComponentTo(
		 GameObject target, GameObject prefab)
		{
			CpChatViewController instance = target.AddComponent<CpChatViewController>();

			instance.table_view_ = target.GetComponentInChildren<CpTableView>();
			instance.table_view_.ViewController = instance;

			instance.cell_prefab_ = prefab;
			instance.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

			instance.index_sort_list_ = new List<int>();
			instance.SetupBounceCell();

			return instance;
		}

		public void SetupBounceCell()
		{
			// The measuring clone gets a CpChatViewCell added if the prefab lacks one, so its
			// CellBinder can be reached.
			GameObject o = GameObject.Instantiate(cell_prefab_);
			this.calc_bounce_cell_ = o.GetComponent<CpChatViewCell>();
			if (null == this.calc_bounce_cell_)
			{
				this.calc_bounce_cell_ = o.AddComponent<CpChatViewCell>();
			}
			RectTransform rt = o.GetComponent<RectTransform>();
			if (null != rt)
			{
				// worldPositionStays is false so the measuring cell keeps its local layout.
				// Without a RectTransform the clone is left unparented.
				rt.SetParent(this.table_view_.HideContentsRoot, false);
			}
		}

		/// <summary>
		/// Adds a leading line break only to a message aimed at another user. With user_id_ 10 and
		/// target 20, "hi" becomes "\nhi"; a target of 10 or 0 leaves the message unchanged.
		/// </summary>
		protected string ConvertLinefeedMessage(long target_user_id, string message)
		{
			if (0 < target_user_id && this.user_id_ != target_user_id)
			{
				return "\n" + message;
			}

			return message;
		}

		/// <summary>
		/// Updates the body of an existing entry with the same remark id, or else appends a new
		/// entry typed by the message flags and refreshes the author's name. Returns true only when
		/// the list count changed. When the list is already at the limit, the append and the trim
		/// cancel out, so the method returns false.
		/// </summary>
		public bool UpdateOrInsert(CpChatMessage chat_msg,
			CpSimpleUserInfoLiteFsm.UserInfoLite uil = null,
			CpSimpleUserInfoLiteFsm.UserInfoLite target_uil = null)
		{

			// UpdateChatData runs first in every case. Messages in category kFaithRemarkCategory
			// are appended even when an entry with that id was just updated.
			if (!this.UpdateChatData(chat_msg.RemarkId, chat_msg.Message) || chat_msg.Category == kFaithRemarkCategory)
			{
				int pre_count = list_chat_data_.Count;
				string message = ConvertLinefeedMessage(chat_msg.TargetUserId, chat_msg.Message);

				CpChatData.ChatType t = CpChatData.ChatType.Friend;
				// System remarks get an empty author name and rank plus the operator icon.
				// Operation remarks get kOperatorName and a full-width space as rank.
				if (chat_msg.IsSystemRemark)
				{
					t = CpChatData.ChatType.System;
					this.AddChatData(chat_msg.RemarkId, chat_msg.RemarkUserId, chat_msg.TargetUserId, t, string.Empty, message, chat_msg.Unixtime, true, false, chat_msg.TapActData);
					this.UpdateChatUser(chat_msg.RemarkUserId, string.Empty, string.Empty, kOperatorJobIcon);
				}
				else if (chat_msg.IsOperationRemark)
				{
					t = CpChatData.ChatType.Operation;
					this.AddChatData(chat_msg.RemarkId, chat_msg.RemarkUserId, chat_msg.TargetUserId, t, string.Empty, message, chat_msg.Unixtime, true);
					this.UpdateChatUser(chat_msg.RemarkUserId, kOperatorName, "　", kOperatorJobIcon);
				}
				else if (chat_msg.IsFaithRemark)
				{
					// Faith entries take their name and thumbnail from get_faith_user_info_ inside
					// AddChatData, not from UpdateChatUser.
					t = CpChatData.ChatType.Faith;
					this.AddChatData(chat_msg.RemarkId, chat_msg.RemarkUserId, chat_msg.TargetUserId, t, string.Empty, message, chat_msg.Unixtime, true, chat_msg.RemarkUserGuestFlg);
				}
				else
				{
					// Any other message defaults to Friend and becomes Self only for a normal
					// remark by the viewing user. The target name is refreshed only for Self rows.
					if (chat_msg.IsNormalRemark && this.user_id_ == chat_msg.RemarkUserId)
					{
						t = CpChatData.ChatType.Self;
					}

					this.AddChatData(chat_msg.RemarkId, chat_msg.RemarkUserId, chat_msg.TargetUserId, t, string.Empty, message, chat_msg.Unixtime, true);

					if (uil != null)
					{
						this.UpdateChatUser(chat_msg.RemarkUserId, uil.UserName, "" + uil.UserRank, uil.MainJobId);
					}

					if (t == CpChatData.ChatType.Self && target_uil != null)
					{
						this.UpdateChatTargetUser(chat_msg.TargetUserId, target_uil.UserName);
					}
				}

				return (pre_count != list_chat_data_.Count);
			}

			return false;
		}

		/// <summary>
		/// Measures and stores one message. Name and body go into the measuring cell first, so the
		/// Text objects passed to the constructor and the size read below reflect this message. For
		/// Faith, a null result from get_faith_user_info_ means nothing is added.
		/// </summary>
		public void AddChatData(uint id, long user_id, long target_user_id, CpChatData.ChatType type, string name, string body, long unixtime,
			bool is_animation = false, bool is_guest_faith = false, CpChatMessage.TapActionData action_data = null)
		{
			CpChatData chat_data = null;

			if (type == CpChatData.ChatType.Faith)
			{
				var info = get_faith_user_info_((int)user_id, is_guest_faith);
				if(info == null)
				{
					return;
				}
				this.calc_bounce_cell_.CellBinder.SetName(name);
				this.calc_bounce_cell_.CellBinder.SetBody(body);
				chat_data = new CpChatDataFaith(id, user_id, target_user_id, type, this.calc_bounce_cell_.CellBinder.TextName, this.calc_bounce_cell_.CellBinder.TextBody, unixtime);
				chat_data.Name = info.Name;
				((CpChatDataFaith)chat_data).ThumbnilPath = info.ThumbPath;
			}
			else
			{
				this.calc_bounce_cell_.CellBinder.SetName(name);
				this.calc_bounce_cell_.CellBinder.SetBody(body);
				chat_data = new CpChatData(id, user_id, target_user_id, type, this.calc_bounce_cell_.CellBinder.TextName, this.calc_bounce_cell_.CellBinder.TextBody, unixtime);
			}

			// The balloon height is set from the body's preferred height before the glyph bounds
			// are read. The stored height is the larger of the glyph extent and the body's
			// preferred height.
			this.calc_bounce_cell_.CellBinder.SetBallonHeight(this.calc_bounce_cell_.CellBinder.TextBody.preferredHeight);
			Vector2 size = this.GetBounceCellSize();
			chat_data.BounceBodyWidth = size.x;
			chat_data.BounceBodyHeight = Mathf.Max(size.y, calc_bounce_cell_.CellBinder.GetBodyPreferredHeight);

			// The Unix time is converted to local time and formatted as HH:mm:ss, for example
			// 13:05:09. GetChatDate falls back to this value when no Date is set.
			DateTime dt = CpGlobalTime.convertDateTimeFromUnixtimeStamp(unixtime);
			dt = new DateTimeOffset(dt).LocalDateTime;
			chat_data.Time = dt.ToString("HH:mm:ss");
			if (action_data != null)
			{
				// The message's tap action is copied into a CpChatData.TapActionData, which the
				// entry then holds.
				CpChatData.TapActionData tap_action_data = new CpChatData.TapActionData(action_data.TapActType, action_data.TapActionParamId, action_data.TapActionParamName);
				chat_data.SetTapActionData(tap_action_data);
			}
			AddChatData(chat_data, is_animation);
		}

		/// <summary>
		/// Adds the entry, then re-sorts the whole list newest first: higher UnixTime first, with
		/// ties broken by higher RemarkId. Entries past the limit are removed from the end, so the
		/// oldest go. With limit N and N+1 entries, index N is dropped.
		/// </summary>
		public void AddChatData(CpChatData chat_data, bool is_animation = false)
		{
			list_chat_data_.Add(chat_data);
			list_chat_data_.Sort(delegate (CpChatData lhs, CpChatData rhs)
			{
				int gap = (int)(rhs.UnixTime - lhs.UnixTime);
				if (gap != 0)
				{
					return gap;
				}

				int remark_id_gap = (int)(rhs.RemarkId - lhs.RemarkId);
				return remark_id_gap;
			});

			while (CpChatArea.kRoomRemarkLimitCount < list_chat_data_.Count)
			{
				list_chat_data_.RemoveAt(CpChatArea.kRoomRemarkLimitCount);
			}
		}

		/// <summary>
		/// Rewrites the body and size of the first non-faith entry with this remark id. An id of 0
		/// never matches and returns false, so UpdateOrInsert appends instead.
		/// </summary>
		public bool UpdateChatData(uint remark_id, string body)
		{
			if (0 == remark_id)
			{
				return false;
			}
			for (int j = list_chat_data_.Count, i = 0; i < j; i++)
			{
				if (list_chat_data_[i].Type == CpChatData.ChatType.Faith)
				{
					continue;
				}
				if (list_chat_data_[i].RemarkId == 0)
				{
					continue;
				}
				if (remark_id == list_chat_data_[i].RemarkId)
				{
					string name = list_chat_data_[i].Name;
					// An empty name or body is replaced by a single space before measuring. The
					// body also gets the same line-break prefix a new message would get.
					if (string.IsNullOrEmpty(name)) { name = " "; }
					if (string.IsNullOrEmpty(body)) { body = " "; }
					body = ConvertLinefeedMessage(list_chat_data_[i].TargetUserId, body);

					this.calc_bounce_cell_.CellBinder.SetName(name);
					this.calc_bounce_cell_.CellBinder.SetBody(body);
					this.calc_bounce_cell_.CellBinder.SetBallonHeight(this.calc_bounce_cell_.CellBinder.TextBody.preferredHeight);
					Vector2 size = this.GetBounceCellSize();
					list_chat_data_[i].Body = body;
					list_chat_data_[i].BounceBodyWidth = size.x;
					list_chat_data_[i].BounceBodyHeight = Mathf.Max(size.y, calc_bounce_cell_.CellBinder.GetBodyPreferredHeight);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// For every entry written by user_id, sets rank and job id, and sets the name unless
		/// user_id is the viewing user. Entries addressed to user_id also get Name set, because
		/// GetChatTargetNameImpl_ builds the To line from Name. Returns whether any entry matched.
		/// </summary>
		public bool UpdateChatUser(long user_id, string name, string rank, int job_id)
		{
			bool is_found = false;

			for (int j = list_chat_data_.Count, i = 0; i < j; i++)
			{
				if (user_id == list_chat_data_[i].UserId)
				{
					if (user_id != this.user_id_)
					{
						list_chat_data_[i].Name = name;
					}
					list_chat_data_[i].Rank = rank;
					list_chat_data_[i].JobId = job_id;
					is_found = true;
				}
				if (user_id == list_chat_data_[i].TargetUserId && this.user_id_ != user_id)
				{
					list_chat_data_[i].Name = name;
					is_found = true;
				}
			}

			return is_found;
		}

		/// <summary>
		/// Sets the target name on entries addressed to target_user_id, except when that is the
		/// viewing user. The "To:" line is measured once, on the first match, and that width is
		/// applied to every match. Name is assigned before measuring, so the width reflects the new
		/// name.
		/// </summary>
		public bool UpdateChatTargetUser(long target_user_id, string name)
		{
			bool is_found = false;

			float calc_max_width = 0;
			for (int j = list_chat_data_.Count, i = 0; i < j; i++)
			{
				if (target_user_id == list_chat_data_[i].TargetUserId)
				{
					if (this.user_id_ != target_user_id)
					{
						list_chat_data_[i].Name = name;
					}
					if (!is_found)
					{
						// GetChatTargetNameImpl_ takes a list_chat_data_ position here, not a
						// display row.
						string target_name = GetChatTargetNameImpl_(i);
						calc_bounce_cell_.CellBinder.SetToUser(target_name);
						calc_max_width = calc_bounce_cell_.CellBinder.TextTo.preferredWidth;
					}
					list_chat_data_[i].ToUserWidth = calc_max_width;
					is_found = true;
				}
			}

			return is_found;
		}

		/// <summary>
		/// Asks each in-use cached cell to refresh its user info; unused cache entries are skipped.
		/// </summary>
		public void UpdateUserInfo()
		{
			foreach (CpCellManageInfo info in list_cell_cache_)
			{
				if (!info.InUse)
				{
					continue;
				}

				CpChatViewCell sci = info.CellScript as CpChatViewCell;
				sci.UpdateUserInfo();
			}
		}

		public void AdjustNamePosition()
		{
			foreach (CpCellManageInfo info in list_cell_cache_)
			{
				if (!info.InUse)
				{
					continue;
				}

				CpChatViewCell sci = info.CellScript as CpChatViewCell;
				sci.AdjustNamePosition();
			}
		}

		protected Vector2 GetBounceCellSize()
		{
			return GetBounceCellSize(this.calc_bounce_cell_.CellBinder.TextBody);
		}

		/// <summary>
		/// Returns the bounding box of the laid-out glyphs in layout units: the min and max of
		/// cursor positions plus char width, divided by pixelsPerUnit. For example, glyphs at x 0
		/// and 10 with width 8 and ppu 2 give a width of 9. The text must yield at least one
		/// generated character, since the first one seeds the bounds.
		/// </summary>
		protected Vector2 GetBounceCellSize(Text text)
		{
			float min_x, max_x;
			float min_y, max_y;

			min_x = max_x = text.cachedTextGeneratorForLayout.characters[0].cursorPos.x;
			min_y = max_y = text.cachedTextGeneratorForLayout.characters[0].cursorPos.y;

			foreach (var c in text.cachedTextGeneratorForLayout.characters)
			{
				if (min_x > c.cursorPos.x)
				{
					min_x = c.cursorPos.x;
				}
				if (min_y > c.cursorPos.y)
				{
					min_y = c.cursorPos.y;
				}

				if (max_x < c.cursorPos.x + c.charWidth)
				{
					max_x = c.cursorPos.x + c.charWidth;
				}
				if (max_y < c.cursorPos.y + c.charWidth)
				{
					max_y = c.cursorPos.y + c.charWidth;
				}
			}

			float ppu = text.pixelsPerUnit;
			float width = (max_x - min_x) / ppu;
			float height = (max_y - min_y) / ppu;

			return new Vector2(width, height);
		}

		public void UpdateCellSelectState(int index, string state)
		{
			// With one icon per line, the row equals the index.
			int line_index = index / kNumberOfIconsInLine;

			var cpvc = GetCellAtIndex(line_index) as CpChatViewCell;
			if (null == cpvc)
			{
				return;
			}
		}

		/// <summary>
		/// Detaches the tap callbacks from every row's cell before the base class hides the cells.
		/// </summary>
		public override void HideAllCell()
		{
			int count = NumberOfRowsInSection();
			for (int i = 0; i < count; ++i)
			{
				var sccd = GetCellAtIndex(i) as CpChatViewCell;
				if (null == sccd)
				{
					continue;
				}
				sccd.SetTapCellFunction(null);
				sccd.SetLongTapCellFunction(null);
			}
			base.HideAllCell();
		}

		/// <summary>
		/// Returns a position in list_chat_data_, not a display row, or -1 if none matches. Unlike
		/// UpdateChatData, an id of 0 can match here.
		/// </summary>
		public int GetChatDataIndexAtRemarkId(uint remark_id)
		{
			for (int j = list_chat_data_.Count, i = 0; i < j; i++)
			{
				if (remark_id == list_chat_data_[i].RemarkId)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The row getters share one pattern. The row must fall inside index_sort_list_ and the
		/// mapped position inside list_chat_data_; otherwise a neutral value (Other, None, empty,
		/// null or zero) is returned.
		/// </summary>
		public CpChatData.ChatType GetChatType(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return CpChatData.ChatType.Other;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return CpChatData.ChatType.Other;
			}

			return list_chat_data_[list_idx].Type;
		}

		public CpChatData.TapActionType GetActionType(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return CpChatData.TapActionType.None;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return CpChatData.TapActionType.None;
			}

			if (list_chat_data_[list_idx].TapActData == null)
			{
				return CpChatData.TapActionType.None;
			}

			return list_chat_data_[list_idx].TapActData.TapActTypeValue;
		}

		public CpChatData.TapActionData GetActionData(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return null;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return null;
			}

			return list_chat_data_[list_idx].TapActData;
		}

		public string GetChatName(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return string.Empty;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return string.Empty;
			}

			return list_chat_data_[list_idx].Name;
		}

		/// <summary>
		/// Reads display row 0 through index_sort_list_.
		/// </summary>
		public string GetLatestChatName()
		{
			return GetChatName(0);
		}

		public string GetChatTargetName(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return string.Empty;
			}
			return GetChatTargetNameImpl_(index_sort_list_[index]);
		}

		/// <summary>
		/// Takes a list_chat_data_ position. Entries with no target (TargetUserId below 1) give an
		/// empty string; others give "To:" plus the stored Name.
		/// </summary>
		protected string GetChatTargetNameImpl_(int index)
		{
			if (index < 0 || list_chat_data_.Count <= index)
			{
				return string.Empty;
			}

			if (1 > list_chat_data_[index].TargetUserId)
			{
				return string.Empty;
			}

			return "To:" + list_chat_data_[index].Name;
		}

		public string GetChatBody(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return string.Empty;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return string.Empty;
			}

			return list_chat_data_[list_idx].Body;
		}

		public string GetLatestChatBody()
		{
			return GetChatBody(0);
		}

		public string GetChatRank(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return string.Empty;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return string.Empty;
			}

			return list_chat_data_[list_idx].Rank;
		}

		public CpChatData GetChatData(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return null;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return null;
			}

			return list_chat_data_[list_idx];
		}

		/// <summary>
		/// Prefers an explicit Date and falls back to the HH:mm:ss Time set when the entry was
		/// added.
		/// </summary>
		public string GetChatDate(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return string.Empty;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return string.Empty;
			}

			if (!string.IsNullOrEmpty(list_chat_data_[list_idx].Date))
			{
				return list_chat_data_[list_idx].Date;
			}

			return list_chat_data_[list_idx].Time;
		}

		/// <summary>
		/// Width is the wider of the body and the To line. For example, a body of 120 and a To line
		/// of 150 give 150.
		/// </summary>
		public Vector2 GetChatBounceSize(int index)
		{
			if (index < 0 || index_sort_list_.Count <= index)
			{
				return Vector2.zero;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return Vector2.zero;
			}

			float w = Math.Max(list_chat_data_[list_idx].BounceBodyWidth, list_chat_data_[list_idx].ToUserWidth);
			return new Vector2(w, list_chat_data_[list_idx].BounceBodyHeight);
		}

		/// <summary>
		/// Each early exit answers the callback with null and true. Faith entries use their stored
		/// thumbnail path; other entries map JobId through get_thumbnail_path_func_, which must be
		/// set. The entry itself travels with the request.
		/// </summary>
		public void RequestJobIcon(int index, Action<Sprite, object> callback)
		{
			if (null == request_thumbnail_func_)
			{
				callback(null, true);
				return;
			}

			if (index < 0 || index >= index_sort_list_.Count)
			{
				callback(null, true);
				return;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				callback(null, true);
				return;
			}

			string thumb_path = string.Empty;
			if (list_chat_data_[list_idx].Type == CpChatData.ChatType.Faith)
			{
				thumb_path = ((CpChatDataFaith)list_chat_data_[list_idx]).ThumbnilPath;
			}
			else
			{
				int job_id = list_chat_data_[list_idx].JobId;
				thumb_path = get_thumbnail_path_func_(job_id);
			}

			request_thumbnail_func_(new CpBaseItemThumbnailInfo(thumb_path, callback, list_chat_data_[list_idx]));
		}

		/// <summary>
		/// Opens the detail view for the row's author; ShowTargetUserDetail does the same for the
		/// addressee.
		/// </summary>
		public void ShowUserDetail(int index)
		{
			if (index < 0 || index >= index_sort_list_.Count)
			{
				return;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return;
			}
			CallShowUserDetailFunction(list_chat_data_[list_idx].UserId);
		}

		public void ShowTargetUserDetail(int index)
		{
			if (index < 0 || index >= index_sort_list_.Count)
			{
				return;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return;
			}

			CallShowUserDetailFunction(list_chat_data_[list_idx].TargetUserId);
		}

		/// <summary> 共通処理 </summary>
		private void CallShowUserDetailFunction(long user_id)
		{
			// Does nothing while EnableUserDetail is false or no callback is set. Ids of 0 and
			// below are dropped; ids of 1 and up reach the callback.
			if (!EnableUserDetail)
			{
				return;
			}

			if (null != show_user_detail_func_)
			{
				if (1 < user_id)
				{
					show_user_detail_func_(user_id);
				}
				else if (user_id == 1)
				{//試験用
					show_user_detail_func_(user_id);
				}
			}
		}

		#region override

		/// <summary>
		/// Awake runs when the component is added to an active object, so AddComponentTo finds this
		/// list already created.
		/// </summary>
		protected void Awake()
		{
			list_chat_data_ = new List<CpChatData>(CpChatArea.kRoomRemarkLimitCount + 4);
		}

		/// <summary>
		/// Each new row cell receives chat_area_width_ here, so ChatAreaWidth must be set before
		/// cells are created for it to affect them.
		/// </summary>
		protected override GameObject CreateCell()
		{
			GameObject go = GameObject.Instantiate(cell_prefab_);
			CpChatViewCell sccd = go.GetComponent<CpChatViewCell>();
			if (null == sccd)
			{
				sccd = CpChatViewCell.AddComponentTo(go);
			}
			sccd.SetChatAreaWidth(chat_area_width_);
			return sccd.gameObject;
		}

		public override int GetReserveCacheCount()
		{
			return 32;
		}

		/// <summary>
		/// Row height comes from the entry's GetNeedHeight; rows outside either list give 0.
		/// </summary>
		public override float CellSizeForRowAtIndexPath(int index)
		{
			if (index < 0 || index >= index_sort_list_.Count)
			{
				return 0;
			}

			int list_idx = index_sort_list_[index];
			if (list_idx < 0 || list_chat_data_.Count <= list_idx)
			{
				return 0;
			}

			return list_chat_data_[list_idx].GetNeedHeight();
		}

		/// <summary>
		/// Rounds up to whole lines. With one icon per line, 5 entries give (5 + 0) / 1 = 5 rows; a
		/// null sort list gives 0.
		/// </summary>
		public override int NumberOfRowsInSection()
		{
			if (null == index_sort_list_)
			{
				return 0;
			}
			return ((index_sort_list_.Count + (kNumberOfIconsInLine - 1)) / kNumberOfIconsInLine);
		}

		/// <summary>
		/// Drops the tap callbacks when a row leaves view, so hidden cells no longer call into the
		/// controller.
		/// </summary>
		public override void DidEndDisplayingCellForRowAtIndexPath(int index)
		{
			if (index_sort_list_.Count <= kNumberOfIconsInLine * index)
			{
				return;
			}

			var sccd_cell = GetCellAtIndex(index) as CpChatViewCell;
			if (null == sccd_cell)
			{
				return;
			}
			sccd_cell.SetTapCellFunction(null);
			sccd_cell.SetLongTapCellFunction(null);
		}

		/// <summary>
		/// Binds the reused cell to this row and controller and routes its taps to OnCellTaped and
		/// OnCellLongTaped. Rows past the data return null.
		/// </summary>
		public override ICpTableViewCell CellForRowAtIndexPath(int index)
		{
			if (index_sort_list_.Count <= kNumberOfIconsInLine * index)
			{
				return null;
			}

			var cell = GetCellAtIndex(index) as CpChatViewCell;
			if (null == cell)
			{
				return null;
			}
			cell.Index01 = index;
			cell.Controller = this;
			cell.SetTapCellFunction(OnCellTaped);
			cell.SetLongTapCellFunction(OnCellLongTaped);
			return cell;
		}

		#endregion override

		/// <summary>
		/// A tap that ends a scroll is swallowed. is_scrolled_ is reset on every tap, so the next
		/// tap is delivered.
		/// </summary>
		protected void OnCellTaped(int index_equipment)
		{
			if (!this.is_scrolled_ && null != OnTapCell)
			{
				OnTapCell(index_equipment);
			}
			is_scrolled_ = false;
		}

		protected void OnCellLongTaped(int index_equipment)
		{
			if (!this.is_scrolled_ && null != OnLongTapCell)
			{
				OnLongTapCell(index_equipment);
			}
			is_scrolled_ = false;
		}

	}
}

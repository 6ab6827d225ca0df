/*
 * Holds the friend invite master as a list of rows, each describing one invite. A row carries a
 * display name, title, message and notice texts, a per-day limit, an open and close time pair, two
 * image paths and audit fields. Rows are appended with AddData and read back through GetAllData as
 * the same list. GetMasterTableName keys the table as friend_invite_m.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	///  友達招待マスター
	/// </summary>
	public class FriendInviteTable : CpMasterTable
	{
		/// <summary>
		///  友達招待情報
		/// </summary>
		[CpLuaClass("FriendInviteData")]
		[Serializable]
		public class FriendInviteData
		{
			[CpSerializeField(0, "0")]
			public int friend_invite_id_ = default;
			/// <summary>
			/// The five text fields and the two image paths all start as empty strings, so a
			/// freshly constructed row yields "" rather than null from every string property.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string title_ = string.Empty;
			[CpSerializeField(3, "3")]
			public string message_ = string.Empty;
			[CpSerializeField(4, "4")]
			public string notice_ = string.Empty;
			[CpSerializeField(5, "5")]
			public string notice_message_ = string.Empty;
			/// <summary>
			/// A plain int with no range check. Zero is also what an unset row holds, so this class
			/// cannot tell a zero limit from missing data.
			/// </summary>
			[CpSerializeField(6, "6")]
			public int oneday_limit_times_ = default;
			/// <summary>
			/// The open and close times are longs with no ordering check, so a row can hold a close
			/// time before its open time; both default to 0.
			/// </summary>
			[CpSerializeField(7, "7")]
			public long open_date_time_ = default;
			[CpSerializeField(8, "8")]
			public long close_date_time_ = default;
			[CpSerializeField(9, "9")]
			public string title_img_path_ = string.Empty;
			[CpSerializeField(10, "10")]
			public string img_path_ = string.Empty;
			[CpSerializeField(11, "11")]
			public long create_time_ = default;
			[CpSerializeField(12, "12")]
			public int create_user_id_ = default;
			[CpSerializeField(13, "13")]
			public long update_time_ = default;
			[CpSerializeField(14, "14")]
			public int update_user_id_ = default;
			[CpSerializeField(15, "15")]
			public long delete_time_ = default;
			[CpSerializeField(16, "16")]
			public int delete_user_id_ = default;
			[CpSerializeField(17, "17")]
			public int delete_flg_ = default;

			public int FriendInviteId { get { return friend_invite_id_; } }
			public string Name { get { return name_; } }
			public string Title { get { return title_; } }
			public string Message { get { return message_; } }
			public string Notice { get { return notice_; } }
			public string NoticeMessage { get { return notice_message_; } }
			public int OnedayLimitTimes { get { return oneday_limit_times_; } }
			public long OpenDateTime { get { return open_date_time_; } }
			public long CloseDateTime { get { return close_date_time_; } }
			public string TitleImgPath { get { return title_img_path_; } }
			public string ImgPath { get { return img_path_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public long DeleteTime { get { return delete_time_; } }
			public int DeleteUserId { get { return delete_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}
		[SerializeField]
		protected List<FriendInviteData> data_list = new List<FriendInviteData>();
		public virtual string GetMasterTableName() { return "friend_invite_m"; }
		public List<FriendInviteData> GetAllData { get { return data_list; } }
		public void AddData(FriendInviteData item) { data_list.Add(item); }
	}
}

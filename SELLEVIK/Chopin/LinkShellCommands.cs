/*
 * Request and response classes for LinkShell search, create, detail, update, join, join approval
 * and denial, join cancel, authority change, kick, withdraw and dissolution. Each request derives
 * from RequestBase and returns its static byte CommandID from GetCommandID; each response derives
 * from ResponseBase. Every request other than search and create names its LinkShell by a string
 * room_id. The allow, deny, authority change and kick requests also carry an Int64 user_id. Most
 * responses declare no fields of their own.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	/// <summary>
	///  LinkShell検索リクエスト
	/// </summary>
	public class LinkShellListRequest : RequestBase
	{
		/// <summary>
		/// page and cnt are sent as set; nothing here checks their range.
		/// </summary>
		public string word;
		public int page;
		public int cnt;

		/// <summary>
		/// IDs do not follow declaration order. Create is 212 but detail is 211, and dissolution
		/// and join cancel jump to 235 and 236, so check each value before adding a command.
		/// </summary>
		public static byte CommandID { get { return 210; } }
		public override int GetCommandID() { return LinkShellListRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell検索レスポンス
	/// </summary>
	public class LinkShellListResponse : ResponseBase
	{
		public List<LinkShellSummary> list = new List<LinkShellSummary>();
	}

	/// <summary>
	///  LinkShell作成リクエスト
	/// </summary>
	public class LinkShellCreateRequest : RequestBase
	{
		public string name;
		public int type;
		public string info;

		public static byte CommandID { get { return 212; } }
		public override int GetCommandID() { return LinkShellCreateRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell作成レスポンス
	/// </summary>
	public class LinkShellCreateResponse : ResponseBase
	{
		/// <summary>
		/// The room_id returned here is the key that the later requests in this file send.
		/// </summary>
		public string room_id;
	}

	/// <summary>
	///  LinkShell詳細取得リクエスト
	/// </summary>
	public class LinkShellDetailRequest : RequestBase
	{
		public string room_id;

		public static byte CommandID { get { return 211; } }
		public override int GetCommandID() { return LinkShellDetailRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell詳細取得レスポンス
	/// </summary>
	public class LinkShellDetailResponse : ResponseBase
	{
		public string room_id;
		public string name;
		public int type;
		public int total_pow_ave;
		public int online_cnt;
		public int member_cnt;
		public int max_member_cnt;
		public string info;
		public int own_join_type;
		public int own_authority_level;
		/// <summary>
		/// Both lists start as empty lists rather than null.
		/// </summary>
		public List<LinkShellMember> member_list = new List<LinkShellMember>();
		public List<LinkShellApplicant> approval_list = new List<LinkShellApplicant>();
	}

	/// <summary>
	///  LinkShell解散リクエスト
	/// </summary>
	public class LinkShellDissolutionRequest : RequestBase
	{
		public string room_id;

		public static byte CommandID { get { return 235; } }
		public override int GetCommandID() { return LinkShellDissolutionRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell解散レスポンス
	/// </summary>
	public class LinkShellDissolutionResponse : ResponseBase
	{
	}

	/// <summary>
	///  LinkShell脱退リクエスト
	/// </summary>
	public class LinkShellWithdrawRequest : RequestBase
	{
		public string room_id;

		public static byte CommandID { get { return 214; } }
		public override int GetCommandID() { return LinkShellWithdrawRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell脱退レスポンス
	/// </summary>
	public class LinkShellWithdrawResponse : ResponseBase
	{
		/// <summary>
		/// Withdraw is the only membership response here that declares fields, and both of them are
		/// ints.
		/// </summary>
		public int group_status;
		public int new_leader_user_id;
	}

	/// <summary>
	///  LinkShell加入リクエスト
	/// </summary>
	public class LinkShellJoinRequest : RequestBase
	{
		public string room_id;

		public static byte CommandID { get { return 213; } }
		public override int GetCommandID() { return LinkShellJoinRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell加入レスポンス
	/// </summary>
	public class LinkShellJoinResponse : ResponseBase
	{
	}

	/// <summary>
	///  LinkShell参加承認リクエスト
	/// </summary>
	public class LinkShellJoinAllowRequest : RequestBase
	{
		public string room_id;
		/// <summary>
		/// Int64 is the same type as long, which matches the long user_id fields in the user list
		/// records.
		/// </summary>
		public Int64 user_id;

		public static byte CommandID { get { return 216; } }
		public override int GetCommandID() { return LinkShellJoinAllowRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell参加承認レスポンス
	/// </summary>
	public class LinkShellJoinAllowResponse : ResponseBase
	{
	}

	/// <summary>
	///  LinkShell参加拒否リクエスト
	/// </summary>
	public class LinkShellJoinDenyRequest : RequestBase
	{
		public string room_id;
		public Int64 user_id;

		public static byte CommandID { get { return 217; } }
		public override int GetCommandID() { return LinkShellJoinDenyRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell参加拒否レスポンス
	/// </summary>
	public class LinkShellJoinDenyResponse : ResponseBase
	{
	}

	/// <summary>
	///  LinkShell権限変更リクエスト
	/// </summary>
	public class LinkShellChangeAuthorityRequest : RequestBase
	{
		public string room_id;
		public Int64 user_id;
		/// <summary>
		/// authority_level is an int sent as set, with no range check here.
		/// </summary>
		public int authority_level;

		public static byte CommandID { get { return 215; } }
		public override int GetCommandID() { return LinkShellChangeAuthorityRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell権限変更レスポンス
	/// </summary>
	public class LinkShellChangeAuthorityResponse : ResponseBase
	{
	}

	/// <summary>
	///  LinkShell追放リクエスト
	/// </summary>
	public class LinkShellMemberKickRequest : RequestBase
	{
		public string room_id;
		public Int64 user_id;

		/// <summary>
		/// Kick, allow and deny all send the same room_id and user_id pair and differ only in
		/// CommandID.
		/// </summary>
		public static byte CommandID { get { return 218; } }
		public override int GetCommandID() { return LinkShellMemberKickRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell追放レスポンス
	/// </summary>
	public class LinkShellMemberKickResponse : ResponseBase
	{
	}

	/// <summary>
	///  LinkShell参加取消しリクエスト
	/// </summary>
	public class LinkShellJoinCancelRequest : RequestBase
	{
		public string room_id;

		public static byte CommandID { get { return 236; } }
		public override int GetCommandID() { return LinkShellJoinCancelRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell参加取消しレスポンス
	/// </summary>
	public class LinkShellJoinCancelResponse : ResponseBase
	{
	}

	/// <summary>
	///  LinkShell情報更新リクエスト
	/// </summary>
	public class LinkShellUpdateRequest : RequestBase
	{
		public string room_id;
		/// <summary>
		/// Unlike LinkShellCreateRequest, this request has no name field, so only type and info are
		/// sent.
		/// </summary>
		public int type;
		public string info;

		public static byte CommandID { get { return 219; } }
		public override int GetCommandID() { return LinkShellUpdateRequest.CommandID; }
	}

	/// <summary>
	///  LinkShell情報更新レスポンス
	/// </summary>
	public class LinkShellUpdateResponse : ResponseBase
	{
	}
}

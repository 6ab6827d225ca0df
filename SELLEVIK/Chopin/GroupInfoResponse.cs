using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/**
	 * @brief グループ招待情報取得API
	 * @details
	 * <pre>
	 * 概要：グループ招待情報取得API
	 * 制限：なし
	 * 仕様：リクエストにより招待者の情報が入ったJSONを返す。
	 *  [request]
	 *  no_body
	 *  [response]
	 * </pre>
	 */
	public class GroupInfoResponse : ResponseBase
    {
		/// <summary>
		/// Badge counts come as plain ints, one each for guild, party and beginner. The field names
		/// are used as they are sent.
		/// </summary>
		public int guild_badge;
		public int party_badge;
		public int beginner_badge;

		/// <summary>
		/// This is an int rather than a bool, so any code that reads it must decide itself which
		/// values mean yes.
		/// </summary>
		public int can_join_beginner;

		/// <summary>
		/// All three lists start empty rather than null, so a missing list still reads as zero
		/// entries.
		/// </summary>
		public List<GroupInfo> guild_list = new List<GroupInfo>();
		public List<GroupInfo> party_list = new List<GroupInfo>();
		/// <summary>
		/// Beginner entries use BeginnerInfo, while the guild and party lists share GroupInfo.
		/// </summary>
		public List<BeginnerInfo> beginner_list = new List<BeginnerInfo>();
    }
}

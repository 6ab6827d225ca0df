/*
 * Looks up status-ailment and ailment-group master records by id. Each lookup reads the table
 * again from MasterDataPeer's master data.
 */
namespace SELLEVIK.Chopin{
	/// <summary>
	/// 状態異常テーブル参照系
	/// </summary>
	public static class CpAilmentTableAccessor
	{
		/// <summary>
		/// 状態異常の重複の挙動
		/// </summary>
		public enum OverlapMode{
			/// <summary>
			/// None is pinned to 1, so AddTime, Add and Multi become 2, 3 and 4. A stored 0 matches
			/// no member.
			/// </summary>
			None = 1,
			AddTime,
			Add,
			Multi
		}

		/// <summary>
		///対応の状態異常ID取得
		/// </summary>
		/// <param name="statusid">Statusid.</param>
		public static StatusAilmentTable.StatusAilmentData GetStatusAilmentData(int statusid)
		{
			// Searches the whole list in order. An unknown id returns a new default record rather
			// than null, so a caller cannot tell "not found" from the result being non-null.
			return StatusAilmentInfoTable.GetAllData.Find(x => x.status_ailment_id_ == statusid) ?? new StatusAilmentTable.StatusAilmentData();
		}

		/// <summary>
		/// 状態異常グループIDから状態異常グループ情報を取得
		/// </summary>
		public static StatusAilmentGroupTable.StatusAilmentGroupData GetStatusAilmentGroupData(int groupid)
		{
			return StatusAilmentGroupInfoTable.GetAllData.Find(x => x.status_ailment_group_id_ == groupid) ?? new StatusAilmentGroupTable.StatusAilmentGroupData();
		}

		/// <summary>
		/// 状態異常マスタ情報
		/// </summary>
		public static StatusAilmentTable StatusAilmentInfoTable
		{
			// No caching: each get goes through MasterDataPeer.GetMasterData().
			get{ return MasterDataPeer.GetMasterData().StatusAilmentTable; }
		}

		/// <summary>
		/// 状態異常グループマスタ情報
		/// </summary>
		public static StatusAilmentGroupTable StatusAilmentGroupInfoTable
		{
			get{ return MasterDataPeer.GetMasterData().StatusAilmentGroupTable; }
		}
	}
}

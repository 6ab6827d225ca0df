/*
 * Keeps the rows of the master table named by GetMasterTableName as BattleLimitBreakData records
 * in one list. AddData appends to the list and GetAllData returns it live. The
 * SELLEVIK.Chopin.Script import supplies the CpLuaClass attribute on the nested record type.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Script;


namespace SELLEVIK.Chopin
{
	[System.Serializable]
	public class BattleLimitBreakTable : CpMasterTable
	{

		[System.Serializable]
		[CpLuaClass("BattleLimitBreakData")]
		public class BattleLimitBreakData
		{
			[Core.CpSerializeField(0, "0")] public int battle_limit_break_id_;
			[Core.CpSerializeField(1, "1")] public int battle_limit_break_type_;
			/// <summary>
			/// The value column is a float, while the id and type columns are ints.
			/// </summary>
			[Core.CpSerializeField(2, "2")] public float battle_limit_break_value_;
			[Core.CpSerializeField(3, "3")] public long create_time_;
			[Core.CpSerializeField(4, "4")] public string create_user_id_ = string.Empty;
			[Core.CpSerializeField(5, "5")] public long update_time_;
			[Core.CpSerializeField(6, "6")] public string update_user_id_ = string.Empty;
			/// <summary>
			/// Unlike the tables that track deletes with a time and a user, this record has only
			/// delete_flg_ for deletion. Its serialization indexes therefore stop at 7.
			/// </summary>
			[Core.CpSerializeField(7, "7")] public int delete_flg_;

			/// <summary>
			/// BattleLimitBreakId
			/// </summary>
            public int BattleLimitBreakId { get { return battle_limit_break_id_; } }
			/// <summary>
			/// battle_limit_break_type
			/// </summary>
            public int BattleLimitBreakType { get { return battle_limit_break_type_; } }
			/// <summary>
			/// battle_limit_break_value
			/// </summary>
            public float BattleLimitBreakValue { get { return battle_limit_break_value_; } }
			/// <summary>
			/// CreateTimeJST
			/// </summary>
            public long CreateTime { get { return create_time_; } }
			/// <summary>
			/// CreateUserId
			/// </summary>
            public string CreateUserId { get { return create_user_id_; } }
			/// <summary>
			/// UpdateTimeJST
			/// </summary>
            public long UpdateTime { get { return update_time_; } }
			/// <summary>
			/// UpdateUserId
			/// </summary>
            public string UpdateUserId { get { return update_user_id_; } }
			/// <summary>
			/// DeleteFlg
			/// </summary>
            public int DeleteFlg { get { return delete_flg_; } }
		}

		[UnityEngine.SerializeField] protected List<BattleLimitBreakData> data_list;

		public BattleLimitBreakTable ()
		{
			// An empty list from construction keeps GetAllData non-null and lets AddData append at
			// once.
			this.data_list = new List<BattleLimitBreakData>();
		}

		public virtual string GetMasterTableName()
		{
			return "battle_limit_break_m";
		}

		public List<BattleLimitBreakData> GetAllData
		{
			// Returns the table's own list. Callers that modify it modify the table.
			get { return this.data_list; }
		}

		public void AddData(BattleLimitBreakData item)
		{
			this.data_list.Add(item);
		}
	}
}

/*
 * Holds the rows of the master table named by GetMasterTableName as BattleParameterLimitBreakData
 * records in a single list. The list is filled through AddData in arrival order and exposed
 * unchanged through GetAllData. There is no lookup, filter or check of its own.
 */
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
	[System.Serializable]
	public class BattleParameterLimitBreakTable : CpMasterTable
	{
		[System.Serializable]
		public class BattleParameterLimitBreakData
		{
			[Core.CpSerializeField(0, "0")] public int battle_parameter_limit_break_id_;
			/// <summary>
			/// battle_limit_break_id_ has the same name and type as the key of
			/// BattleLimitBreakData, but nothing in this class looks up or validates that
			/// reference.
			/// </summary>
			[Core.CpSerializeField(1, "1")] public int battle_limit_break_id_;
			/// <summary>
			/// The type column is stored again here alongside the id. Nothing checks that it agrees
			/// with the type held by any BattleLimitBreakData row.
			/// </summary>
			[Core.CpSerializeField(2, "2")] public int battle_limit_break_type_;
			/// <summary>
			/// magnification_ is a float passed through unchanged. The table applies no range check
			/// or default beyond 0.
			/// </summary>
			[Core.CpSerializeField(3, "3")] public float magnification_;
			[Core.CpSerializeField(4, "4")] public long create_time_;
			[Core.CpSerializeField(5, "5")] public string create_user_id_ = string.Empty;
			[Core.CpSerializeField(6, "6")] public long update_time_;
			[Core.CpSerializeField(7, "7")] public string update_user_id_ = string.Empty;
			/// <summary>
			/// Deletion is tracked only by this int flag, which the table never reads.
			/// </summary>
			[Core.CpSerializeField(8, "8")] public int delete_flg_;

			/// <summary>
			/// BattleParameterLimitBreakId
			/// </summary>
			public int BattleParameterLimitBreakId { get { return battle_parameter_limit_break_id_;} }
			/// <summary>
			/// BattleLimitBreakId
			/// </summary>
			public int BattleLimitBreakId { get { return battle_limit_break_id_;} }
			/// <summary>
			/// battle_limit_break_type
			/// </summary>
			public int BattleLimitBreakType { get { return battle_limit_break_type_;} }
			/// <summary>
			/// magnification
			/// </summary>
			public float Magnification { get { return magnification_;} }
			/// <summary>
			/// CreateTimeJST
			/// </summary>
			public long CreateTime { get { return create_time_;} }
			/// <summary>
			/// CreateUserId
			/// </summary>
			public string CreateUserId { get { return create_user_id_;} }
			/// <summary>
			/// UpdateTimeJST
			/// </summary>
			public long UpdateTime { get { return update_time_;} }
			/// <summary>
			/// UpdateUserId
			/// </summary>
			public string UpdateUserId { get { return update_user_id_;} }
			/// <summary>
			/// DeleteFlg
			/// </summary>
			public int DeleteFlg { get { return delete_flg_;} }
		}

		[UnityEngine.SerializeField] protected List<BattleParameterLimitBreakData> data_list;

		public BattleParameterLimitBreakTable ()
		{
			// Starting empty makes GetAllData return an empty list, not null, before data arrives.
			this.data_list = new List<BattleParameterLimitBreakData>();
		}

		public virtual string GetMasterTableName()
		{
			return "battle_parameter_limit_break_m";
		}



		public List<BattleParameterLimitBreakData> GetAllData
		{
			// Exposes the live list, so sorting or editing the result changes the table.
			get { return this.data_list; }
		}

		public void AddData(BattleParameterLimitBreakData item)
		{
			// No duplicate id or null check is made, so every call adds one more entry.
			this.data_list.Add(item);
		}
	}
}

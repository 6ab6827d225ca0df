/*
 * Keeps the rows of the master table named by GetMasterTableName as EquipmentExchangeRequireData
 * records. AddData appends them in arrival order, and GetAllData returns that same list for
 * callers to search. The table itself neither groups nor filters the records.
 */
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
	[System.Serializable]
	public class EquipmentExchangeRequireTable : CpMasterTable
	{
		[System.Serializable]
		public class EquipmentExchangeRequireData
		{
			/// <summary>
			/// The serialization indexes run 0 to 11 in declaration order, each with a matching
			/// string key.
			/// </summary>
			[Core.CpSerializeField(0, "0")] public int equipment_exchange_require_id_;
			/// <summary>
			/// equipment_exchange_id_ has the same name and type as the key of
			/// EquipmentExchangeData. This class does not resolve or check it, so one exchange id
			/// may appear on any number of records.
			/// </summary>
			[Core.CpSerializeField(1, "1")] public int equipment_exchange_id_;
			[Core.CpSerializeField(2, "2")] public int get_route_;
			/// <summary>
			/// The rarity id and required count are plain ints with no range check here. In
			/// SRareExchangeCell a value of the same name is used directly as an array index, where
			/// only 0 to 5 are valid.
			/// </summary>
			[Core.CpSerializeField(3, "3")] public int require_equipment_rarity_id_;
			[Core.CpSerializeField(4, "4")] public int require_number_;
			/// <summary>
			/// Each audit pair is a long time and a user string. The strings default to
			/// string.Empty so they are never null on an unfilled record.
			/// </summary>
			[Core.CpSerializeField(5, "5")] public long create_time_;
			[Core.CpSerializeField(6, "6")] public string create_user_id_ = string.Empty;
			[Core.CpSerializeField(7, "7")] public long update_time_;
			[Core.CpSerializeField(8, "8")] public string update_user_id_ = string.Empty;
			[Core.CpSerializeField(9, "9")] public long delete_time_;
			[Core.CpSerializeField(10, "10")] public string delete_user_id_ = string.Empty;
			/// <summary>
			/// Records with delete_flg_ set are returned by GetAllData like any other.
			/// </summary>
			[Core.CpSerializeField(11, "11")] public int delete_flg_;

			/// <summary>
			/// Id
			/// </summary>
			public int EquipmentExchangeRequireId { get { return equipment_exchange_require_id_;} }
			/// <summary>
			/// EquipmentExchangeId
			/// </summary>
			public int EquipmentExchangeId { get { return equipment_exchange_id_;} }
			/// <summary>
			/// GetRoute
			/// </summary>
			public int GetRoute { get { return get_route_;} }
			/// <summary>
			/// RequireEquipmentRarityId
			/// </summary>
			public int RequireEquipmentRarityId { get { return require_equipment_rarity_id_;} }
			/// <summary>
			/// RequireNumber
			/// </summary>
			public int RequireNumber { get { return require_number_;} }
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
			/// DeleteTimeJST
			/// </summary>
			public long DeleteTime { get { return delete_time_;} }
			/// <summary>
			/// DeleteUserId
			/// </summary>
			public string DeleteUserId { get { return delete_user_id_;} }
			/// <summary>
			/// DeleteFlg
			/// </summary>
			public int DeleteFlg { get { return delete_flg_;} }
		}

		[UnityEngine.SerializeField] protected List<EquipmentExchangeRequireData> data_list;

		public EquipmentExchangeRequireTable ()
		{
			// The empty list created here is what AddData appends to and what GetAllData returns
			// before loading.
			this.data_list = new List<EquipmentExchangeRequireData>();
		}

		public virtual string GetMasterTableName()
		{
			return "equipment_exchange_require_m";
		}



		public List<EquipmentExchangeRequireData> GetAllData
		{
			// Callers receive the list itself, not a copy.
			get { return this.data_list; }
		}

		public void AddData(EquipmentExchangeRequireData item)
		{
			// Appends without checking for null or for a repeated equipment_exchange_require_id_.
			this.data_list.Add(item);
		}
	}
}

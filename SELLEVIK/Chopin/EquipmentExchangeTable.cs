/*
 * Holds the rows of the master table named by GetMasterTableName as EquipmentExchangeData records
 * in one list. A loader appends them through AddData, and readers take the same list from
 * GetAllData. Open and close times, stock and the delete flag are stored but never evaluated here,
 * so every stored record is returned whatever its window or flag.
 */
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
	[System.Serializable]
	public class EquipmentExchangeTable : CpMasterTable
	{
		[System.Serializable]
		public class EquipmentExchangeData
		{
			/// <summary>
			/// Serialization indexes 0 to 13 follow declaration order, each with the same number as
			/// its string key.
			/// </summary>
			[Core.CpSerializeField(0, "0")] public int equipment_exchange_id_;
			[Core.CpSerializeField(1, "1")] public int equipment_id_;
			/// <summary>
			/// The equipment and granted-ability ids are plain ints. This class never resolves or
			/// validates them.
			/// </summary>
			[Core.CpSerializeField(2, "2")] public int equipment_grant_ability_id_;
			/// <summary>
			/// stock_quantity_ is only stored. Nothing here decrements it or stops at zero.
			/// </summary>
			[Core.CpSerializeField(3, "3")] public int stock_quantity_;
			/// <summary>
			/// The open and close times are longs with no comparison between them or against any
			/// clock in this class.
			/// </summary>
			[Core.CpSerializeField(4, "4")] public long open_date_time_;
			[Core.CpSerializeField(5, "5")] public long close_date_time_;
			/// <summary>
			/// force_flag_ is an int, and this class never reads it.
			/// </summary>
			[Core.CpSerializeField(6, "6")] public int force_flag_;
			[Core.CpSerializeField(7, "7")] public long create_time_;
			[Core.CpSerializeField(8, "8")] public string create_user_id_ = string.Empty;
			[Core.CpSerializeField(9, "9")] public long update_time_;
			[Core.CpSerializeField(10, "10")] public string update_user_id_ = string.Empty;
			[Core.CpSerializeField(11, "11")] public long delete_time_;
			[Core.CpSerializeField(12, "12")] public string delete_user_id_ = string.Empty;
			/// <summary>
			/// The delete columns mirror the create and update pairs, with delete_flg_ as an int
			/// flag that no code here reads.
			/// </summary>
			[Core.CpSerializeField(13, "13")] public int delete_flg_;

			/// <summary>
			/// Id
			/// </summary>
			public int EquipmentExchangeId { get { return equipment_exchange_id_;} }
			/// <summary>
			/// EquipmentId
			/// </summary>
			public int EquipmentId { get { return equipment_id_;} }
			/// <summary>
			/// EquipmentGrantAbilityId
			/// </summary>
			public int EquipmentGrantAbilityId { get { return equipment_grant_ability_id_;} }
			/// <summary>
			/// StockQuantity
			/// </summary>
			public int StockQuantity { get { return stock_quantity_;} }
			/// <summary>
			/// OpendateTimeJST
			/// </summary>
			public long OpenDateTime { get { return open_date_time_;} }
			/// <summary>
			/// CloseDateTimeJST
			/// </summary>
			public long CloseDateTime { get { return close_date_time_;} }
			/// <summary>
			/// ForceFlag
			/// </summary>
			public int ForceFlag { get { return force_flag_;} }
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

		[UnityEngine.SerializeField] protected List<EquipmentExchangeData> data_list;

		public EquipmentExchangeTable ()
		{
			// Creating the list up front lets AddData append at once and keeps GetAllData from
			// returning null.
			this.data_list = new List<EquipmentExchangeData>();
		}

		public virtual string GetMasterTableName()
		{
			return "equipment_exchange_m";
		}



		public List<EquipmentExchangeData> GetAllData
		{
			// Returns the shared list, so edits through the result change the table for every
			// reader.
			get { return this.data_list; }
		}

		public void AddData(EquipmentExchangeData item)
		{
			// Appends in call order. A repeated equipment_exchange_id_ or a null item is stored as
			// given.
			this.data_list.Add(item);
		}
	}
}

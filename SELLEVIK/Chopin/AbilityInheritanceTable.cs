/*
 * Holds the rows of the master table named by GetMasterTableName as a flat list of
 * AbilityInheritanceData records. A loader fills it one record per AddData call, and readers get
 * that same list back through GetAllData. The table keeps no index, no sort order beyond insertion
 * and no filter. Each record is a set of public fields tagged with a serialization index, with
 * read-only properties that return those fields unchanged.
 */
using System.Collections.Generic;


namespace SELLEVIK.Chopin
{
	[System.Serializable]
	public class AbilityInheritanceTable : CpMasterTable
	{
		[System.Serializable]
		public class AbilityInheritanceData
		{
			/// <summary>
			/// Each field's attribute carries a consecutive index, here 0 up to 25, with the same
			/// number as its string key. So the index, not the field name, is what the attribute
			/// records for the column.
			/// </summary>
			[Core.CpSerializeField(0, "0")] public int ability_inheritance_id_;
			[Core.CpSerializeField(1, "1")] public int rarity_id_;
			[Core.CpSerializeField(2, "2")] public int element_kind_id_;
			[Core.CpSerializeField(3, "3")] public int need_point_;
			/// <summary>
			/// Columns 4 to 18 form five slots, each holding a type, an id and a count in that
			/// order. Slot 1 is indexes 4, 5 and 6, and slot 5 is indexes 16, 17 and 18. In a slot
			/// that is never set, all three keep the int default of 0.
			/// </summary>
			[Core.CpSerializeField(4, "4")] public int item_type_1_;
			[Core.CpSerializeField(5, "5")] public int item_id_1_;
			[Core.CpSerializeField(6, "6")] public int item_num_1_;
			[Core.CpSerializeField(7, "7")] public int item_type_2_;
			[Core.CpSerializeField(8, "8")] public int item_id_2_;
			[Core.CpSerializeField(9, "9")] public int item_num_2_;
			[Core.CpSerializeField(10, "10")] public int item_type_3_;
			[Core.CpSerializeField(11, "11")] public int item_id_3_;
			[Core.CpSerializeField(12, "12")] public int item_num_3_;
			[Core.CpSerializeField(13, "13")] public int item_type_4_;
			[Core.CpSerializeField(14, "14")] public int item_id_4_;
			[Core.CpSerializeField(15, "15")] public int item_num_4_;
			[Core.CpSerializeField(16, "16")] public int item_type_5_;
			[Core.CpSerializeField(17, "17")] public int item_id_5_;
			[Core.CpSerializeField(18, "18")] public int item_num_5_;
			/// <summary>
			/// The create, update and delete columns each pair a long time value with a user id
			/// string. The strings start as string.Empty, so a record that was never filled reads
			/// as empty rather than null.
			/// </summary>
			[Core.CpSerializeField(19, "19")] public long create_time_;
			[Core.CpSerializeField(20, "20")] public string create_user_id_ = string.Empty;
			[Core.CpSerializeField(21, "21")] public long update_time_;
			[Core.CpSerializeField(22, "22")] public string update_user_id_ = string.Empty;
			[Core.CpSerializeField(23, "23")] public long delete_time_;
			[Core.CpSerializeField(24, "24")] public string delete_user_id_ = string.Empty;
			/// <summary>
			/// delete_flg_ is a plain int that nothing in this class checks, so records marked
			/// deleted come back from GetAllData like any other.
			/// </summary>
			[Core.CpSerializeField(25, "25")] public int delete_flg_;

			/// <summary>
			/// AbilityInheritanceId
			/// </summary>
			public int AbilityInheritanceId { get { return ability_inheritance_id_;} }
			/// <summary>
			/// RarityId
			/// </summary>
			public int RarityId { get { return rarity_id_;} }
			/// <summary>
			/// ElementKindId
			/// </summary>
			public int ElementKindId { get { return element_kind_id_;} }
			/// <summary>
			/// NeedPoint
			/// </summary>
			public int NeedPoint { get { return need_point_;} }
			/// <summary>
			/// ItemType1
			/// </summary>
			public int ItemType1 { get { return item_type_1_;} }
			/// <summary>
			/// ItemId1
			/// </summary>
			public int ItemId1 { get { return item_id_1_;} }
			/// <summary>
			/// ItemNum1
			/// </summary>
			public int ItemNum1 { get { return item_num_1_;} }
			/// <summary>
			/// ItemType2
			/// </summary>
			public int ItemType2 { get { return item_type_2_;} }
			/// <summary>
			/// ItemId2
			/// </summary>
			public int ItemId2 { get { return item_id_2_;} }
			/// <summary>
			/// ItemNum2
			/// </summary>
			public int ItemNum2 { get { return item_num_2_;} }
			/// <summary>
			/// ItemType3
			/// </summary>
			public int ItemType3 { get { return item_type_3_;} }
			/// <summary>
			/// ItemId3
			/// </summary>
			public int ItemId3 { get { return item_id_3_;} }
			/// <summary>
			/// ItemNum3
			/// </summary>
			public int ItemNum3 { get { return item_num_3_;} }
			/// <summary>
			/// ItemType4
			/// </summary>
			public int ItemType4 { get { return item_type_4_;} }
			/// <summary>
			/// ItemId4
			/// </summary>
			public int ItemId4 { get { return item_id_4_;} }
			/// <summary>
			/// ItemNum4
			/// </summary>
			public int ItemNum4 { get { return item_num_4_;} }
			/// <summary>
			/// ItemType5
			/// </summary>
			public int ItemType5 { get { return item_type_5_;} }
			/// <summary>
			/// ItemId5
			/// </summary>
			public int ItemId5 { get { return item_id_5_;} }
			/// <summary>
			/// ItemNum5
			/// </summary>
			public int ItemNum5 { get { return item_num_5_;} }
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

		[UnityEngine.SerializeField] protected List<AbilityInheritanceData> data_list;

		public AbilityInheritanceTable ()
		{
			// Starting with an empty list lets AddData work straight after construction. It also
			// means GetAllData returns an empty list, not null, before anything is loaded.
			this.data_list = new List<AbilityInheritanceData>();
		}

		public virtual string GetMasterTableName()
		{
			return "ability_inheritance_m";
		}



		/// <summary>
		/// Returns the live list itself, not a copy. Adding, removing or sorting through the result
		/// changes what the table holds and what later callers see.
		/// </summary>
		public List<AbilityInheritanceData> GetAllData
		{
			get { return this.data_list; }
		}

		public void AddData(AbilityInheritanceData item)
		{
			// Appends in call order with no check for null or for a repeated
			// ability_inheritance_id_. Duplicates are kept, so any lookup by id over GetAllData
			// has to decide which copy it uses.
			this.data_list.Add(item);
		}
	}
}

/*
 * Holds the rows of one master table as a list of AbilityRangeTypeData records, filled in order by
 * AddData and read back whole through GetAllData. The list itself is returned rather than a copy,
 * so changes made through it are changes to this table. Unlike the ScriptableObject tables, the
 * times here are kept as long values and returned unchanged.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// アビリティ範囲タイプマスタ
	////////////////////////////////////////////////////////////////////
	public class AbilityRangeTypeTable : CpMasterTable
	{
		/// <summary>
		/// The constructor makes this an empty list, so it is non-null for a table built with new;
		/// Unity serialization can also set it.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<AbilityRangeTypeData> data_list;

		[Serializable, CpLuaClass ("AbilityRangeTypeData")]
		public class AbilityRangeTypeData
		{
			/// <summary>
			/// The indices go from 0 to 8 in field order, and each one is repeated as a string.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int range_type_id_;
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public long create_time_;
			/// <summary>
			/// The user id columns in this record are strings that default to empty rather than
			/// ints.
			/// </summary>
			[CpSerializeField(3, "3")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(4, "4")]
			public long update_time_;
			[CpSerializeField(5, "5")]
			public string update_user_id_ = string.Empty;
			[CpSerializeField(6, "6")]
			public long delete_time_;
			[CpSerializeField(7, "7")]
			public string delete_user_id_ = string.Empty;
			/// <summary>
			/// This flag is an int, not a bool, so its values are passed through as whatever the
			/// row stores.
			/// </summary>
			[CpSerializeField(8, "8")]
			public int delete_flg_;

			public int RangeTypeId { get { return range_type_id_;} }
			public string Name { get { return name_;} }
			public long CreateTime { get { return create_time_;} }
			public string CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { return update_time_;} }
			public string UpdateUserId { get { return update_user_id_;} }
			public long DeleteTime { get { return delete_time_;} }
			public string DeleteUserId { get { return delete_user_id_;} }
			public int DeleteFlg { get { return delete_flg_;} }
		}


		public AbilityRangeTypeTable ()
		{
			data_list = new System.Collections.Generic.List<AbilityRangeTypeData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "ability_range_type_m";
		}

		public System.Collections.Generic.List<AbilityRangeTypeData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// The item is appended as given, and null or a repeated range_type_id_ is accepted.
		/// </summary>
		public void AddData(AbilityRangeTypeData item)
		{
			data_list.Add(item);
		}
	}
}

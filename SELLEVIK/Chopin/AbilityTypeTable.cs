/*
 * Holds the rows of one master table as a list of AbilityTypeData records, appended in call order
 * through AddData. GetAllData exposes that same list without copying. Each record keeps creation,
 * update and deletion stamps, with user ids stored as strings and times as long values returned
 * unchanged.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// アビリティ種別マスタ
	////////////////////////////////////////////////////////////////////
	public class AbilityTypeTable : CpMasterTable
	{
		/// <summary>
		/// This is created empty by the constructor, and Unity serialization can also fill it.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<AbilityTypeData> data_list;

		[Serializable, CpLuaClass ("AbilityTypeData")]
		public class AbilityTypeData
		{
			/// <summary>
			/// The serialize indices 0 to 8 follow the declaration order exactly, with the string
			/// argument matching the number.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int ability_type_id_;
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public long create_time_;
			[CpSerializeField(3, "3")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(4, "4")]
			public long update_time_;
			[CpSerializeField(5, "5")]
			public string update_user_id_ = string.Empty;
			/// <summary>
			/// The deletion time and deletion user are kept alongside an int delete_flg_, and
			/// nothing in this class reads them to filter rows.
			/// </summary>
			[CpSerializeField(6, "6")]
			public long delete_time_;
			[CpSerializeField(7, "7")]
			public string delete_user_id_ = string.Empty;
			[CpSerializeField(8, "8")]
			public int delete_flg_;

			public int AbilityTypeId { get { return ability_type_id_;} }
			public string Name { get { return name_;} }
			public long CreateTime { get { return create_time_;} }
			public string CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { return update_time_;} }
			public string UpdateUserId { get { return update_user_id_;} }
			public long DeleteTime { get { return delete_time_;} }
			public string DeleteUserId { get { return delete_user_id_;} }
			public int DeleteFlg { get { return delete_flg_;} }
		}


		public AbilityTypeTable ()
		{
			data_list = new System.Collections.Generic.List<AbilityTypeData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "ability_type_m";
		}

		public System.Collections.Generic.List<AbilityTypeData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// The item is appended without validation, so the list can hold nulls or repeated
		/// ability_type_id_ values.
		/// </summary>
		public void AddData(AbilityTypeData item)
		{
			data_list.Add(item);
		}
	}
}

/*
 * Holds the rows of one master table as a growable list of AbilityHitKindData records, one record
 * per row. Rows enter through AddData, which appends them in call order with no check for null
 * items or repeated ids. GetAllData returns the same list object rather than a copy, so a caller
 * who changes that list changes the table. GetMasterTableName supplies the fixed table name
 * string.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// 当たり判定種別マスタ
	////////////////////////////////////////////////////////////////////
	public class AbilityHitKindTable : CpMasterTable
	{
		/// <summary>
		/// The constructor sets this to an empty list, so a table built with new can take AddData
		/// at once; Unity serialization can also fill it from saved data.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<AbilityHitKindData> data_list;

		[Serializable, CpLuaClass ("AbilityHitKindData")]
		public class AbilityHitKindData
		{
			/// <summary>
			/// The CpSerializeField indices run 0 to 7 in declaration order, and the second
			/// argument is the same number written as text.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int ability_hit_kind_id_;
			[CpSerializeField(1, "1")]
			public string kind_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public int kind_id_;
			[CpSerializeField(3, "3")]
			public long create_time_;
			[CpSerializeField(4, "4")]
			public int create_user_id_;
			[CpSerializeField(5, "5")]
			public long update_time_;
			[CpSerializeField(6, "6")]
			public int update_user_id_;
			[CpSerializeField(7, "7")]
			public bool delete_flg_;

			public int AbilityHitKindId { get { return ability_hit_kind_id_;} }
			public string KindName { get { return kind_name_;} }
			public int KindId { get { return kind_id_;} }
			public long CreateTime { get { return create_time_;} }
			public int CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { return update_time_;} }
			public int UpdateUserId { get { return update_user_id_;} }
			public bool DeleteFlg { get { return delete_flg_;} }
		}


		public AbilityHitKindTable ()
		{
			data_list = new System.Collections.Generic.List<AbilityHitKindData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "ability_hit_kind_m";
		}

		public System.Collections.Generic.List<AbilityHitKindData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// Nothing is merged or replaced: adding a second record with the same ability_hit_kind_id_
		/// leaves both in the list.
		/// </summary>
		public void AddData(AbilityHitKindData item)
		{
			data_list.Add(item);
		}
	}
}

/*
 * Holds hate_type_m rows in the same way: the constructor gives an empty list, AddData appends,
 * and GetAllData returns the live list. HateTypeData mirrors HateKindData field for field, except
 * that its key is hate_type_id_.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class HateTypeTable : CpMasterTable {

		[SerializeField]
		protected List<HateTypeData> data_list;
		public HateTypeTable() {
			data_list = new List<HateTypeData>(); 
		}

		public virtual string GetMasterTableName() {
			return "hate_type_m";
		}

		/// <summary>
		/// Callers get the stored list itself, so their changes affect the table.
		/// </summary>
		public List<HateTypeData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Stores nulls and repeated HateTypeId values as given.
		/// </summary>
		public void AddData(HateTypeData item){
			data_list.Add(item);
		}


		/// <summary>
		/// CpSerializeField numbers follow declaration order, 0 through 7, matching the
		/// HateKindData layout.
		/// </summary>
		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("HateTypeData")]
		public class HateTypeData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int hate_type_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(1, "1")]
			public string kind_name_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(2, "2")]
			public int kind_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(3, "3")]
			public long create_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(4, "4")]
			public int create_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(5, "5")]
			public long update_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(6, "6")]
			public int update_user_id_;
			/// <summary>
			/// A bool flag, as in HateKindData, so a new row reports false.
			/// </summary>
			[SELLEVIK.Chopin.Core.CpSerializeField(7, "7")]
			public bool delete_flg_;

			public HateTypeData() {
			}

			public int HateTypeId{get{return hate_type_id_;}}
			public string KindName{get{return kind_name_;}}
			public int KindId{get{return kind_id_;}}
			public long CreateTime{get{return create_time_;}}
			public int CreateUserId{get{return create_user_id_;}}
			public long UpdateTime{get{return update_time_;}}
			public int UpdateUserId{get{return update_user_id_;}}
			public bool DeleteFlg{get{return delete_flg_;}}
		};
	};
};

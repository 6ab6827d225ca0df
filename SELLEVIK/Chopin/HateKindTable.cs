/*
 * Holds hate_kind_m rows in a list that starts empty, is filled by AddData and is read through
 * GetAllData. Each HateKindData row has an id, a kind name and number, audit columns and a bool
 * delete flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class HateKindTable : CpMasterTable {

		[SerializeField]
		protected List<HateKindData> data_list;
		public HateKindTable() {
			data_list = new List<HateKindData>(); 
		}

		public virtual string GetMasterTableName() {
			return "hate_kind_m";
		}

		/// <summary>
		/// Exposes the stored list itself rather than a copy.
		/// </summary>
		public List<HateKindData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Appends with no null or duplicate check.
		/// </summary>
		public void AddData(HateKindData item){
			data_list.Add(item);
		}


		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("HateKindData")]
		public class HateKindData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int hate_kind_id_;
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
			/// Like the flag in HateTypeData, this one is a bool, while GachaData, GemBonusData,
			/// the Information rows and the item drop rows use an int.
			/// </summary>
			[SELLEVIK.Chopin.Core.CpSerializeField(7, "7")]
			public bool delete_flg_;

			public HateKindData() {
			}

			public int HateKindId{get{return hate_kind_id_;}}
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

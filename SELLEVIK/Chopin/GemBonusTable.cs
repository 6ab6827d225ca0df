/*
 * Holds gem_bonus_m rows in a list that starts empty, grows through AddData and is read back
 * through GetAllData. Each GemBonusData row pairs a bonus id, name and type with a gem count, a
 * float magnification, an open and close time window, a sprite name and audit columns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class GemBonusTable : CpMasterTable {

		[SerializeField]
		protected List<GemBonusData> data_list;
		public GemBonusTable() {
			data_list = new List<GemBonusData>(); 
		}

		public virtual string GetMasterTableName() {
			return "gem_bonus_m";
		}

		/// <summary>
		/// Returns the live list, so a caller's edits change the table's contents.
		/// </summary>
		public List<GemBonusData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Appends with no duplicate or null check, and rows keep insertion order.
		/// </summary>
		public void AddData(GemBonusData item){
			data_list.Add(item);
		}


		/// <summary>
		/// CpSerializeField numbers follow declaration order, 0 through 12.
		/// </summary>
		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("GemBonusData")]
		public class GemBonusData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int gem_bonus_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(1, "1")]
			public string bonus_name_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(2, "2")]
			public int bonus_type_;
			[SELLEVIK.Chopin.Core.CpSerializeField(3, "3")]
			public int gem_count_;
			/// <summary>
			/// Stored as a float, the only non-integer numeric column in this row, and this class
			/// applies it to nothing.
			/// </summary>
			[SELLEVIK.Chopin.Core.CpSerializeField(4, "4")]
			public float magnification_;
			[SELLEVIK.Chopin.Core.CpSerializeField(5, "5")]
			public long open_date_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(6, "6")]
			public long close_date_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(7, "7")]
			public string sprite_name_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(8, "8")]
			public long create_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(9, "9")]
			public int create_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(10, "10")]
			public long update_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(11, "11")]
			public int update_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(12, "12")]
			public int delete_flg_;

			/// <summary>
			/// String fields start as String.Empty, so a new row never reports a null name.
			/// </summary>
			public GemBonusData() {
			}

			public int GemBonusId{get{return gem_bonus_id_;}}
			public string BonusName{get{return bonus_name_;}}
			public int BonusType{get{return bonus_type_;}}
			public int GemCount{get{return gem_count_;}}
			public float Magnification{get{return magnification_;}}
			public long OpenDateTime{get{return open_date_time_;}}
			public long CloseDateTime{get{return close_date_time_;}}
			public string SpriteName{get{return sprite_name_;}}
			public long CreateTime{get{return create_time_;}}
			public int CreateUserId{get{return create_user_id_;}}
			public long UpdateTime{get{return update_time_;}}
			public int UpdateUserId{get{return update_user_id_;}}
			public int DeleteFlg{get{return delete_flg_;}}
		};
	};
};

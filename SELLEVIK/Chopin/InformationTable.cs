/*
 * Holds information_m rows: the constructor starts an empty list, AddData appends InformationData
 * rows, and GetAllData returns that list. Each row carries an id, a title, a category title with
 * its colour as a string, an OS type and a sort weight. It also holds an open and close time
 * window as long values, a sprite name and audit columns. Rows stay in insertion order, and this
 * class only stores sort_weight_ and the time window without ever applying them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class InformationTable : CpMasterTable {

		[SerializeField]
		protected List<InformationData> data_list;
		public InformationTable() {
			data_list = new List<InformationData>(); 
		}

		public virtual string GetMasterTableName() {
			return "information_m";
		}

		/// <summary>
		/// Returns the live list, so sorting it by SortWeight elsewhere reorders the table's own
		/// rows.
		/// </summary>
		public List<InformationData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Appends without checking for null or a repeated InformationId.
		/// </summary>
		public void AddData(InformationData item){
			data_list.Add(item);
		}


		/// <summary>
		/// CpSerializeField numbers follow declaration order, 0 through 13.
		/// </summary>
		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("InformationData")]
		public class InformationData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int information_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(1, "1")]
			public string title_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(2, "2")]
			public string category_title_ = System.String.Empty;
			/// <summary>
			/// The colour is kept as text, and nothing here parses it.
			/// </summary>
			[SELLEVIK.Chopin.Core.CpSerializeField(3, "3")]
			public string category_title_color_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(4, "4")]
			public int os_type_;
			[SELLEVIK.Chopin.Core.CpSerializeField(5, "5")]
			public int sort_weight_;
			[SELLEVIK.Chopin.Core.CpSerializeField(6, "6")]
			public long open_date_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(7, "7")]
			public long close_date_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(8, "8")]
			public string sprite_name_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(9, "9")]
			public long create_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(10, "10")]
			public int create_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(11, "11")]
			public long update_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(12, "12")]
			public int update_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(13, "13")]
			public int delete_flg_;

			/// <summary>
			/// String fields start as String.Empty, so a new row returns empty text rather than
			/// null.
			/// </summary>
			public InformationData() {
			}

			public int InformationId{get{return information_id_;}}
			public string Title{get{return title_;}}
			public string CategoryTitle{get{return category_title_;}}
			public string CategoryTitleColor{get{return category_title_color_;}}
			public int OsType{get{return os_type_;}}
			public int SortWeight{get{return sort_weight_;}}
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

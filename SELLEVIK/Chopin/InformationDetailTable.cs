/*
 * Holds information_detail_m rows in a list that starts empty, is appended to by AddData and is
 * returned live by GetAllData. Each InformationDetailData row carries its own id, an
 * information_id_ value of the same kind InformationData uses as its key, detail text, a link
 * button label, a link and audit columns. The table itself never matches rows on that
 * information_id_.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class InformationDetailTable : CpMasterTable {

		[SerializeField]
		protected List<InformationDetailData> data_list;
		public InformationDetailTable() {
			data_list = new List<InformationDetailData>(); 
		}

		public virtual string GetMasterTableName() {
			return "information_detail_m";
		}

		/// <summary>
		/// No copy is made, so edits through this list change the table.
		/// </summary>
		public List<InformationDetailData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Several rows may share an information_id_, and nothing here groups them or orders them
		/// beyond insertion order.
		/// </summary>
		public void AddData(InformationDetailData item){
			data_list.Add(item);
		}


		/// <summary>
		/// CpSerializeField numbers follow declaration order, 0 through 9.
		/// </summary>
		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("InformationDetailData")]
		public class InformationDetailData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int information_detail_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(1, "1")]
			public int information_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(2, "2")]
			public string information_detail_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(3, "3")]
			public string link_btn_label_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(4, "4")]
			public string link_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(5, "5")]
			public long create_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(6, "6")]
			public int create_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(7, "7")]
			public long update_time_;
			[SELLEVIK.Chopin.Core.CpSerializeField(8, "8")]
			public int update_user_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(9, "9")]
			public int delete_flg_;

			/// <summary>
			/// Text fields start as String.Empty, so unset text reads as empty rather than null.
			/// </summary>
			public InformationDetailData() {
			}

			public int InformationDetailId{get{return information_detail_id_;}}
			public int InformationId{get{return information_id_;}}
			public string InformationDetail{get{return information_detail_;}}
			public string LinkBtnLabel{get{return link_btn_label_;}}
			public string Link{get{return link_;}}
			public long CreateTime{get{return create_time_;}}
			public int CreateUserId{get{return create_user_id_;}}
			public long UpdateTime{get{return update_time_;}}
			public int UpdateUserId{get{return update_user_id_;}}
			public int DeleteFlg{get{return delete_flg_;}}
		};
	};
};

/*
 * Holds the rows of one master table as a list of CampaignData records. Each record carries a
 * campaign id, a platform campaign id, a name, a serial code type, a priority, open and close
 * times, an image path, and creation and update stamps. AddData appends rows in order, and
 * GetAllData hands back the same list rather than a copy. This class does not order rows by
 * priority or compare the open and close times.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// キャンペーンテーブル
	////////////////////////////////////////////////////////////////////
	public class CampaignTable : CpMasterTable
	{
		/// <summary>
		/// The constructor sets this to an empty list, so it is non-null for a table built with
		/// new.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<CampaignData> data_list;

		[Serializable, CpLuaClass ("CampaignData")]
		public class CampaignData
		{
			/// <summary>
			/// The serialize indices run from 0 to 12 in declaration order.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int campaign_id_;
			[CpSerializeField(1, "1")]
			public int platform_campaign_id_;
			[CpSerializeField(2, "2")]
			public string campaign_name_ = string.Empty;
			[CpSerializeField(3, "3")]
			public int serialcode_type_;
			[CpSerializeField(4, "4")]
			public int priority_;
			/// <summary>
			/// The open and close times are long values returned as stored, with no check that
			/// close comes after open.
			/// </summary>
			[CpSerializeField(5, "5")]
			public long open_date_time_;
			[CpSerializeField(6, "6")]
			public long close_date_time_;
			[CpSerializeField(7, "7")]
			public string img_path_ = string.Empty;
			[CpSerializeField(8, "8")]
			public long create_time_;
			[CpSerializeField(9, "9")]
			public int create_user_id_;
			[CpSerializeField(10, "10")]
			public long update_time_;
			[CpSerializeField(11, "11")]
			public int update_user_id_;
			/// <summary>
			/// The delete flag is an int passed through unchanged, and rows marked by it stay in
			/// the list.
			/// </summary>
			[CpSerializeField(12, "12")]
			public int delete_flg_;

			public int CampaignId { get { return campaign_id_;} }
			public int PlatformCampaignId { get { return platform_campaign_id_;} }
			public string CampaignName { get { return campaign_name_;} }
			public int SerialcodeType { get { return serialcode_type_;} }
			public int Priority { get { return priority_;} }
			public long OpenDateTime { get { return open_date_time_;} }
			public long CloseDateTime { get { return close_date_time_;} }
			public string ImgPath { get { return img_path_;} }
			public long CreateTime { get { return create_time_;} }
			public int CreateUserId { get { return create_user_id_;} }
			public long UpdateTime { get { return update_time_;} }
			public int UpdateUserId { get { return update_user_id_;} }
			public int DeleteFlg { get { return delete_flg_;} }
		}


		public CampaignTable ()
		{
			data_list = new System.Collections.Generic.List<CampaignData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "campaign_m";
		}

		public System.Collections.Generic.List<CampaignData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// The row is appended as given, so repeated campaign ids and nulls are kept.
		/// </summary>
		public void AddData(CampaignData item)
		{
			data_list.Add(item);
		}
	}
}

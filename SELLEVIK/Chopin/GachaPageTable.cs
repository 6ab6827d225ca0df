/*
 * Keeps the rows of one master table in memory as a list of gacha page records, each with a name,
 * display order, description, image and background model paths, and audit columns. The constructor
 * creates an empty list. AddData appends rows in call order, and GetAllData returns that same list
 * object. GetMasterTableName supplies the fixed table name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class GachaPageTable : CpMasterTable
	{
		/// <summary>
		/// Created in the constructor; SerializeField lets Unity serialize this protected list.
		/// </summary>
		[SerializeField]
		protected List<GachaPageData> data_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GachaPageTable() : base()
		{
			data_list = new List<GachaPageData>();
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>The all data.</returns>
		public List<GachaPageData> GetAllData
		{
			// Returns the rows in insertion order, not sorted by DisplayOrder; any ordering by
			// that column has to be done by the caller.
			get {
				return data_list;
			}
		}

		/// <summary>
		/// データ追加.
		/// </summary>
		/// <param name="item">Item.</param>
		public void AddData(GachaPageData item)
		{
			// No duplicate-id check; the row is appended as given.
			data_list.Add(item);
		}

		/// <summary>
		/// マスターテーブル名取得.
		/// </summary>
		/// <returns>The master table name.</returns>
		public virtual string GetMasterTableName()
		{
			// A fixed literal returned on every call.
			return "gacha_page_m";
		}

		[CpLuaClassAttribute("GachaPageData")]
		[Serializable]
		public class GachaPageData
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GachaPageData() : base()
			{
			}

			public int GachaPageId
			{
				get {
					return gacha_page_id_;
				}
			}
			/// <summary>
			/// Indices run from 0 here to 12 on delete_flg_ without gaps.
			/// </summary>
			[CpSerializeFieldAttribute(0, "0")]
			public int gacha_page_id_;

			public string Name
			{
				get {
					return name_;
				}
			}
			/// <summary>
			/// All string columns here start as empty strings, so unset values read as "" rather
			/// than null.
			/// </summary>
			[CpSerializeFieldAttribute(1, "1")]
			public string name_ = string.Empty;

			public int DisplayOrder
			{
				get {
					return display_order_;
				}
			}
			/// <summary>
			/// A plain int; nothing here keeps it unique across pages.
			/// </summary>
			[CpSerializeFieldAttribute(2, "2")]
			public int display_order_;

			public string Description
			{
				get {
					return description_;
				}
			}
			[CpSerializeFieldAttribute(3, "3")]
			public string description_ = string.Empty;

			public string ImagePath
			{
				get {
					return image_path_;
				}
			}
			[CpSerializeFieldAttribute(4, "4")]
			public string image_path_ = string.Empty;

			public string BgModelPath
			{
				get {
					return bg_model_path_;
				}
			}
			[CpSerializeFieldAttribute(5, "5")]
			public string bg_model_path_ = string.Empty;

			public long CreateTime
			{
				get {
					return create_time_;
				}
			}
			[CpSerializeFieldAttribute(6, "6")]
			public long create_time_;

			public string CreateUserId
			{
				get {
					return create_user_id_;
				}
			}
			/// <summary>
			/// Unlike most of these tables, this record stores the create and update user ids as
			/// strings.
			/// </summary>
			[CpSerializeFieldAttribute(7, "7")]
			public string create_user_id_ = string.Empty;

			public long UpdateTime
			{
				get {
					return update_time_;
				}
			}
			[CpSerializeFieldAttribute(8, "8")]
			public long update_time_;

			public string UpdateUserId
			{
				get {
					return update_user_id_;
				}
			}
			[CpSerializeFieldAttribute(9, "9")]
			public string update_user_id_ = string.Empty;

			public long DeleteTime
			{
				get {
					return delete_time_;
				}
			}
			[CpSerializeFieldAttribute(10, "10")]
			public long delete_time_;

			public string DeleteUserId
			{
				get {
					return delete_user_id_;
				}
			}
			[CpSerializeFieldAttribute(11, "11")]
			public string delete_user_id_ = string.Empty;

			public int DeleteFlg
			{
				get {
					return delete_flg_;
				}
			}
			[CpSerializeFieldAttribute(12, "12")]
			public int delete_flg_;

		}
	}
}

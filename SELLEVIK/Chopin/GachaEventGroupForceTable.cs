/*
 * Keeps the rows of one master table in memory as a list of group-force records, each holding
 * event, gacha, theme, rarity and equipment-kind ids, a lot count and audit columns. The
 * constructor starts with an empty list, AddData appends to it, and GetAllData returns that same
 * list object, so callers share the table's storage. GetMasterTableName returns a fixed table
 * name, and each record field is tagged with a CpSerializeFieldAttribute whose index matches its
 * declaration position.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public partial class GachaEventGroupForceTable : CpMasterTable
	{
		/// <summary>
		/// Initialized in the constructor so AddData never sees a null list on a newly built table;
		/// SerializeField lets Unity serialize this protected field.
		/// </summary>
		[SerializeField]
		protected List<GachaEventGroupForceData> data_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GachaEventGroupForceTable() : base()
		{
			data_list = new List<GachaEventGroupForceData>();
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>The all data.</returns>
		public List<GachaEventGroupForceData> GetAllData
		{
			// Hands out the live list, so edits made through it are edits to the table.
			get {
				return data_list;
			}
		}

		/// <summary>
		/// データ追加.
		/// </summary>
		/// <param name="item">Item.</param>
		public void AddData(GachaEventGroupForceData item)
		{
			// Appends in call order with no duplicate-id check and no validation of the item's
			// values.
			data_list.Add(item);
		}

		/// <summary>
		/// マスターテーブル名取得.
		/// </summary>
		/// <returns>The master table name.</returns>
		public virtual string GetMasterTableName()
		{
			// A fixed literal returned on every call.
			return "gacha_event_group_force_m";
		}

		[CpLuaClassAttribute("GachaEventGroupForceData")]
		[Serializable]
		public partial class GachaEventGroupForceData
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GachaEventGroupForceData() : base()
			{
			}

			/// <summary>
			/// The property is read-only, but the public field under it is still writable.
			/// </summary>
			public int GachaEventGroupForceId
			{
				get {
					return gacha_event_group_force_id_;
				}
			}
			/// <summary>
			/// Indices run from 0 here to 15 on delete_flg_ with no gaps and in declaration order.
			/// </summary>
			[CpSerializeFieldAttribute(0, "0")]
			public int gacha_event_group_force_id_;

			public int GachaEventId
			{
				get {
					return gacha_event_id_;
				}
			}
			[CpSerializeFieldAttribute(1, "1")]
			public int gacha_event_id_;

			public int GachaId
			{
				get {
					return gacha_id_;
				}
			}
			[CpSerializeFieldAttribute(2, "2")]
			public int gacha_id_;

			public int GachaThemeId
			{
				get {
					return gacha_theme_id_;
				}
			}
			[CpSerializeFieldAttribute(3, "3")]
			public int gacha_theme_id_;

			public int RarityId
			{
				get {
					return rarity_id_;
				}
			}
			[CpSerializeFieldAttribute(4, "4")]
			public int rarity_id_;

			public int EquipmentKind
			{
				get {
					return equipment_kind_;
				}
			}
			[CpSerializeFieldAttribute(5, "5")]
			public int equipment_kind_;

			public int ValuableDegree
			{
				get {
					return valuable_degree_;
				}
			}
			[CpSerializeFieldAttribute(6, "6")]
			public int valuable_degree_;

			public string Description
			{
				get {
					return description_;
				}
			}
			/// <summary>
			/// Starts as an empty string, so an unset description reads as "" rather than null.
			/// </summary>
			[CpSerializeFieldAttribute(7, "7")]
			public string description_ = string.Empty;

			public int LotTimes
			{
				get {
					return lot_times_;
				}
			}
			/// <summary>
			/// Stored exactly as given; nothing here rejects zero or negative values.
			/// </summary>
			[CpSerializeFieldAttribute(8, "8")]
			public int lot_times_;

			public long CreateTime
			{
				get {
					return create_time_;
				}
			}
			[CpSerializeFieldAttribute(9, "9")]
			public long create_time_;

			public int CreateUserId
			{
				get {
					return create_user_id_;
				}
			}
			[CpSerializeFieldAttribute(10, "10")]
			public int create_user_id_;

			public long UpdateTime
			{
				get {
					return update_time_;
				}
			}
			[CpSerializeFieldAttribute(11, "11")]
			public long update_time_;

			public int UpdateUserId
			{
				get {
					return update_user_id_;
				}
			}
			[CpSerializeFieldAttribute(12, "12")]
			public int update_user_id_;

			public long DeleteTime
			{
				get {
					return delete_time_;
				}
			}
			[CpSerializeFieldAttribute(13, "13")]
			public long delete_time_;

			public string DeleteUserId
			{
				get {
					return delete_user_id_;
				}
			}
			/// <summary>
			/// Typed as a string, while create_user_id_ and update_user_id_ in this same record are
			/// ints.
			/// </summary>
			[CpSerializeFieldAttribute(14, "14")]
			public string delete_user_id_ = string.Empty;

			public int DeleteFlg
			{
				get {
					return delete_flg_;
				}
			}
			[CpSerializeFieldAttribute(15, "15")]
			public int delete_flg_;

		}
	}
}

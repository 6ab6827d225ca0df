/*
 * Keeps the rows of one master table in memory as a list of group-lot records for gacha events,
 * each holding event, gacha, rarity and equipment-kind ids, a lot ratio and audit columns. The
 * constructor creates an empty list. AddData appends to it, and GetAllData returns that same list
 * object, so every caller shares one storage. GetMasterTableName gives the fixed table name, and
 * the record fields carry consecutive CpSerializeFieldAttribute indices.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public partial class GachaEventGroupLotTable : CpMasterTable
	{
		/// <summary>
		/// Created in the constructor so AddData can append immediately; SerializeField lets Unity
		/// serialize the protected list.
		/// </summary>
		[SerializeField]
		protected List<GachaEventGroupLotData> data_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GachaEventGroupLotTable() : base()
		{
			data_list = new List<GachaEventGroupLotData>();
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>The all data.</returns>
		public List<GachaEventGroupLotData> GetAllData
		{
			// Returns the stored list, not a copy, so callers can change the table through it.
			get {
				return data_list;
			}
		}

		/// <summary>
		/// データ追加.
		/// </summary>
		/// <param name="item">Item.</param>
		public void AddData(GachaEventGroupLotData item)
		{
			// Rows keep insertion order, and a second row with the same GachaEventGroupLotId is
			// added rather than replacing the first.
			data_list.Add(item);
		}

		/// <summary>
		/// マスターテーブル名取得.
		/// </summary>
		/// <returns>The master table name.</returns>
		public virtual string GetMasterTableName()
		{
			// A fixed literal, independent of the class name.
			return "gacha_event_group_lot_m";
		}

		[CpLuaClassAttribute("GachaEventGroupLotData")]
		[Serializable]
		public partial class GachaEventGroupLotData
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GachaEventGroupLotData() : base()
			{
			}

			public int GachaEventGroupLotId
			{
				get {
					return gacha_event_group_lot_id_;
				}
			}
			/// <summary>
			/// Indices run from 0 here to 14 on delete_flg_ without gaps, each repeated as text in
			/// the second argument.
			/// </summary>
			[CpSerializeFieldAttribute(0, "0")]
			public int gacha_event_group_lot_id_;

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

			public int RarityId
			{
				get {
					return rarity_id_;
				}
			}
			[CpSerializeFieldAttribute(3, "3")]
			public int rarity_id_;

			public int EquipmentKind
			{
				get {
					return equipment_kind_;
				}
			}
			[CpSerializeFieldAttribute(4, "4")]
			public int equipment_kind_;

			public int ValuableDegree
			{
				get {
					return valuable_degree_;
				}
			}
			[CpSerializeFieldAttribute(5, "5")]
			public int valuable_degree_;

			public string Description
			{
				get {
					return description_;
				}
			}
			/// <summary>
			/// Defaults to an empty string, so unset descriptions read as "" rather than null.
			/// </summary>
			[CpSerializeFieldAttribute(6, "6")]
			public string description_ = string.Empty;

			public int LotRatio
			{
				get {
					return lot_ratio_;
				}
			}
			/// <summary>
			/// A plain int with no range check, so zero or negative ratios are stored as given.
			/// </summary>
			[CpSerializeFieldAttribute(7, "7")]
			public int lot_ratio_;

			public long CreateTime
			{
				get {
					return create_time_;
				}
			}
			[CpSerializeFieldAttribute(8, "8")]
			public long create_time_;

			public int CreateUserId
			{
				get {
					return create_user_id_;
				}
			}
			[CpSerializeFieldAttribute(9, "9")]
			public int create_user_id_;

			public long UpdateTime
			{
				get {
					return update_time_;
				}
			}
			[CpSerializeFieldAttribute(10, "10")]
			public long update_time_;

			public int UpdateUserId
			{
				get {
					return update_user_id_;
				}
			}
			[CpSerializeFieldAttribute(11, "11")]
			public int update_user_id_;

			public long DeleteTime
			{
				get {
					return delete_time_;
				}
			}
			[CpSerializeFieldAttribute(12, "12")]
			public long delete_time_;

			public string DeleteUserId
			{
				get {
					return delete_user_id_;
				}
			}
			/// <summary>
			/// A string here, while the create and update user id columns of this record are ints.
			/// </summary>
			[CpSerializeFieldAttribute(13, "13")]
			public string delete_user_id_ = string.Empty;

			public int DeleteFlg
			{
				get {
					return delete_flg_;
				}
			}
			[CpSerializeFieldAttribute(14, "14")]
			public int delete_flg_;

		}
	}
}

/*
 * Keeps the rows of one master table in memory as a list of group-lot records keyed by gacha id,
 * each holding an equipment kind, rarity, valuable degree, lot ratio and audit columns. The
 * constructor creates an empty list. AddData appends to it in call order, and GetAllData returns
 * that same list object, so any caller sees later additions. GetMasterTableName supplies the fixed
 * table name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public partial class GachaGroupLotTable : CpMasterTable
	{
		/// <summary>
		/// Created in the constructor so AddData has a list to append to; SerializeField lets Unity
		/// serialize it.
		/// </summary>
		[SerializeField]
		protected List<GachaGroupLotData> data_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GachaGroupLotTable() : base()
		{
			data_list = new List<GachaGroupLotData>();
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>The all data.</returns>
		public List<GachaGroupLotData> GetAllData
		{
			// Returns the list itself, so any change a caller makes is a change to the table.
			get {
				return data_list;
			}
		}

		/// <summary>
		/// データ追加.
		/// </summary>
		/// <param name="item">Item.</param>
		public void AddData(GachaGroupLotData item)
		{
			// Appends with no duplicate-id check or value validation.
			data_list.Add(item);
		}

		/// <summary>
		/// マスターテーブル名取得.
		/// </summary>
		/// <returns>The master table name.</returns>
		public virtual string GetMasterTableName()
		{
			// A fixed literal, not derived from the class name.
			return "gacha_group_lot_m";
		}

		[CpLuaClassAttribute("GachaGroupLotData")]
		[Serializable]
		public partial class GachaGroupLotData
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GachaGroupLotData() : base()
			{
			}

			public int GachaGroupLotId
			{
				get {
					return gacha_group_lot_id_;
				}
			}
			/// <summary>
			/// Indices run from 0 here to 13 on delete_flg_ without gaps.
			/// </summary>
			[CpSerializeFieldAttribute(0, "0")]
			public int gacha_group_lot_id_;

			/// <summary>
			/// Unlike the event group-lot records, this record has no gacha event id column.
			/// </summary>
			public int GachaId
			{
				get {
					return gacha_id_;
				}
			}
			[CpSerializeFieldAttribute(1, "1")]
			public int gacha_id_;

			public int EquipmentKind
			{
				get {
					return equipment_kind_;
				}
			}
			[CpSerializeFieldAttribute(2, "2")]
			public int equipment_kind_;

			public int RarityId
			{
				get {
					return rarity_id_;
				}
			}
			[CpSerializeFieldAttribute(3, "3")]
			public int rarity_id_;

			public int ValuableDegree
			{
				get {
					return valuable_degree_;
				}
			}
			[CpSerializeFieldAttribute(4, "4")]
			public int valuable_degree_;

			public string Description
			{
				get {
					return description_;
				}
			}
			[CpSerializeFieldAttribute(5, "5")]
			public string description_ = string.Empty;

			public int LotRatio
			{
				get {
					return lot_ratio_;
				}
			}
			/// <summary>
			/// No range check, so zero or negative ratios are kept as given.
			/// </summary>
			[CpSerializeFieldAttribute(6, "6")]
			public int lot_ratio_;

			public long CreateTime
			{
				get {
					return create_time_;
				}
			}
			[CpSerializeFieldAttribute(7, "7")]
			public long create_time_;

			public int CreateUserId
			{
				get {
					return create_user_id_;
				}
			}
			[CpSerializeFieldAttribute(8, "8")]
			public int create_user_id_;

			public long UpdateTime
			{
				get {
					return update_time_;
				}
			}
			[CpSerializeFieldAttribute(9, "9")]
			public long update_time_;

			public int UpdateUserId
			{
				get {
					return update_user_id_;
				}
			}
			[CpSerializeFieldAttribute(10, "10")]
			public int update_user_id_;

			public long DeleteTime
			{
				get {
					return delete_time_;
				}
			}
			[CpSerializeFieldAttribute(11, "11")]
			public long delete_time_;

			public string DeleteUserId
			{
				get {
					return delete_user_id_;
				}
			}
			/// <summary>
			/// Defaults to an empty string, unlike the int user id columns above it.
			/// </summary>
			[CpSerializeFieldAttribute(12, "12")]
			public string delete_user_id_ = string.Empty;

			public int DeleteFlg
			{
				get {
					return delete_flg_;
				}
			}
			[CpSerializeFieldAttribute(13, "13")]
			public int delete_flg_;

		}
	}
}

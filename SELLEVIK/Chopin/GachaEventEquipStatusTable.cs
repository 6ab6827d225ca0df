/*
 * Keeps the rows of one master table in memory as a list of equipment status records, where each
 * record exposes its columns through getter-only properties backed by public fields. The
 * constructor creates an empty list. AddData appends rows to it in call order, and GetAllData
 * hands back that same list object, so rows added after a caller fetched the list still show up in
 * the caller's reference. Every record field carries a CpSerializeFieldAttribute with a numeric
 * index and the same index as text, and GetMasterTableName supplies the fixed table name string.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class GachaEventEquipStatusTable : CpMasterTable
	{
		/// <summary>
		/// Created in the constructor so AddData can append straight away; the SerializeField
		/// attribute lets Unity serialize this protected list.
		/// </summary>
		[SerializeField]
		protected List<GachaEventEquipStatusData> data_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GachaEventEquipStatusTable() : base()
		{
			data_list = new List<GachaEventEquipStatusData>();
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>The all data.</returns>
		public List<GachaEventEquipStatusData> GetAllData
		{
			// Returns the stored list itself, not a copy, so a caller that adds, removes or
			// reorders items changes the table's own contents.
			get {
				return data_list;
			}
		}

		/// <summary>
		/// データ追加.
		/// </summary>
		/// <param name="item">Item.</param>
		public void AddData(GachaEventEquipStatusData item)
		{
			// No check for an existing row with the same GachaEventEquipStatusId, so duplicate
			// rows are kept side by side in insertion order; List.Add also accepts a null item.
			data_list.Add(item);
		}

		/// <summary>
		/// マスターテーブル名取得.
		/// </summary>
		/// <returns>The master table name.</returns>
		public virtual string GetMasterTableName()
		{
			// A fixed literal, not derived from the class name, so renaming the class leaves this
			// value unchanged.
			return "gacha_event_equip_status_m";
		}

		/// <summary>
		/// The string given to CpLuaClassAttribute matches the nested class name.
		/// </summary>
		[CpLuaClassAttribute("GachaEventEquipStatusData")]
		[Serializable]
		public class GachaEventEquipStatusData
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GachaEventEquipStatusData() : base()
			{
			}

			/// <summary>
			/// Each property here has only a getter, but the public field under it is still
			/// writable, so any code holding a record can change its values directly.
			/// </summary>
			public int GachaEventEquipStatusId
			{
				get {
					return gacha_event_equip_status_id_;
				}
			}
			/// <summary>
			/// Indices run from 0 here to 21 on delete_flg_ with no gaps and in declaration order,
			/// and each attribute's second argument repeats its index as text.
			/// </summary>
			[CpSerializeFieldAttribute(0, "0")]
			public int gacha_event_equip_status_id_;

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
			/// <summary>
			/// Starts as an empty string, so a record whose description was never set reads as ""
			/// rather than null, unless null is later assigned to the public field.
			/// </summary>
			[CpSerializeFieldAttribute(5, "5")]
			public string description_ = string.Empty;

			public int EquipmentId
			{
				get {
					return equipment_id_;
				}
			}
			[CpSerializeFieldAttribute(6, "6")]
			public int equipment_id_;

			public int Exp
			{
				get {
					return exp_;
				}
			}
			[CpSerializeFieldAttribute(7, "7")]
			public int exp_;

			public int Hp
			{
				get {
					return hp_;
				}
			}
			[CpSerializeFieldAttribute(8, "8")]
			public int hp_;

			public int Str
			{
				get {
					return str_;
				}
			}
			[CpSerializeFieldAttribute(9, "9")]
			public int str_;

			public int Int
			{
				get {
					return int_;
				}
			}
			[CpSerializeFieldAttribute(10, "10")]
			public int int_;

			public int Vit
			{
				get {
					return vit_;
				}
			}
			[CpSerializeFieldAttribute(11, "11")]
			public int vit_;

			public int Mnd
			{
				get {
					return mnd_;
				}
			}
			[CpSerializeFieldAttribute(12, "12")]
			public int mnd_;

			public int Agi
			{
				get {
					return agi_;
				}
			}
			[CpSerializeFieldAttribute(13, "13")]
			public int agi_;

			public int Hit
			{
				get {
					return hit_;
				}
			}
			[CpSerializeFieldAttribute(14, "14")]
			public int hit_;

			public int Dodge
			{
				get {
					return dodge_;
				}
			}
			[CpSerializeFieldAttribute(15, "15")]
			public int dodge_;

			public int Cri
			{
				get {
					return cri_;
				}
			}
			[CpSerializeFieldAttribute(16, "16")]
			public int cri_;

			/// <summary>
			/// CreateTime and UpdateTime are 64-bit longs, while every other numeric column in this
			/// record is a 32-bit int.
			/// </summary>
			public long CreateTime
			{
				get {
					return create_time_;
				}
			}
			[CpSerializeFieldAttribute(17, "17")]
			public long create_time_;

			public int CreateUserId
			{
				get {
					return create_user_id_;
				}
			}
			[CpSerializeFieldAttribute(18, "18")]
			public int create_user_id_;

			public long UpdateTime
			{
				get {
					return update_time_;
				}
			}
			[CpSerializeFieldAttribute(19, "19")]
			public long update_time_;

			public int UpdateUserId
			{
				get {
					return update_user_id_;
				}
			}
			[CpSerializeFieldAttribute(20, "20")]
			public int update_user_id_;

			public int DeleteFlg
			{
				get {
					return delete_flg_;
				}
			}
			[CpSerializeFieldAttribute(21, "21")]
			public int delete_flg_;

		}
	}
}

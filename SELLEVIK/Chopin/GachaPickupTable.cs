/*
 * Keeps the rows of one master table in memory as a list of pickup records, each tying a gacha id
 * to a pickup equipment id and two ability ids. The constructor creates the empty list, AddData
 * appends to it, GetAllData returns that same list object, and GetMasterTableName gives the fixed
 * table name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class GachaPickupTable : CpMasterTable
	{
		/// <summary>
		/// Created in the constructor; SerializeField lets Unity serialize this protected list.
		/// </summary>
		[SerializeField]
		protected List<GachaPickupData> data_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GachaPickupTable() : base()
		{
			data_list = new List<GachaPickupData>();
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>The all data.</returns>
		public List<GachaPickupData> GetAllData
		{
			// Returns the live list, so callers share the table's storage.
			get {
				return data_list;
			}
		}

		/// <summary>
		/// データ追加.
		/// </summary>
		/// <param name="item">Item.</param>
		public void AddData(GachaPickupData item)
		{
			// Appends in call order without checking for repeated ids.
			data_list.Add(item);
		}

		/// <summary>
		/// マスターテーブル名取得.
		/// </summary>
		/// <returns>The master table name.</returns>
		public virtual string GetMasterTableName()
		{
			// A fixed literal returned on every call.
			return "gacha_pickup_m";
		}

		[CpLuaClassAttribute("GachaPickupData")]
		[Serializable]
		public class GachaPickupData
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GachaPickupData() : base()
			{
			}

			public int GachaPickupId
			{
				get {
					return gacha_pickup_id_;
				}
			}
			/// <summary>
			/// Indices run from 0 here to 5 on delete_flg_ without gaps; this record has no create
			/// or update columns.
			/// </summary>
			[CpSerializeFieldAttribute(0, "0")]
			public int gacha_pickup_id_;

			public int GachaId
			{
				get {
					return gacha_id_;
				}
			}
			[CpSerializeFieldAttribute(1, "1")]
			public int gacha_id_;

			public int PicupEquipmentId
			{
				get {
					return picup_equipment_id_;
				}
			}
			[CpSerializeFieldAttribute(2, "2")]
			public int picup_equipment_id_;

			/// <summary>
			/// The two ability ids are separate ints, and nothing here requires them to differ.
			/// </summary>
			public int PickupAbility1Id
			{
				get {
					return pickup_ability_1_id_;
				}
			}
			[CpSerializeFieldAttribute(3, "3")]
			public int pickup_ability_1_id_;

			public int PickupAbility2Id
			{
				get {
					return pickup_ability_2_id_;
				}
			}
			[CpSerializeFieldAttribute(4, "4")]
			public int pickup_ability_2_id_;

			public int DeleteFlg
			{
				get {
					return delete_flg_;
				}
			}
			[CpSerializeFieldAttribute(5, "5")]
			public int delete_flg_;

		}
	}
}

/*
 * Holds the gacha drop master as a list of rows. Each row is one entry of a gacha, naming the
 * asset it grants (category, id, number, granted equipment ability), a lot ratio, a description
 * and audit fields. AddData appends in call order, GetAllData returns the same live list, and
 * GetMasterTableName gives gacha_asset_lot_m.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	///  ガチャ排出品マスター
	/// </summary>
	public class GachaAssetLotTable : CpMasterTable
	{
		/// <summary>
		///  ガチャ排出品情報
		/// </summary>
		[CpLuaClass("GachaAssetLotData")]
		[Serializable]
		public class GachaAssetLotData
		{
			[CpSerializeField(0, "0")]
			public int gacha_asset_lot_id_ = default;
			/// <summary>
			/// Several rows may share one gacha_id_. The list is flat and nothing here indexes it,
			/// so finding a gacha's rows means scanning the whole list.
			/// </summary>
			[CpSerializeField(1, "1")]
			public int gacha_id_ = default;
			[CpSerializeField(2, "2")]
			public string description_ = string.Empty;
			[CpSerializeField(3, "3")]
			public int asset_category_id_ = default;
			[CpSerializeField(4, "4")]
			public int asset_id_ = default;
			[CpSerializeField(5, "5")]
			public int asset_number_ = default;
			[CpSerializeField(6, "6")]
			public int equipment_grant_ability_id_ = default;
			/// <summary>
			/// Kept per row as an int, with no range check and no check on the sum across rows.
			/// </summary>
			[CpSerializeField(7, "7")]
			public int lot_ratio_ = default;
			[CpSerializeField(8, "8")]
			public long create_time_ = default;
			[CpSerializeField(9, "9")]
			public int create_user_id_ = default;
			[CpSerializeField(10, "10")]
			public long update_time_ = default;
			[CpSerializeField(11, "11")]
			public int update_user_id_ = default;
			[CpSerializeField(12, "12")]
			public long delete_time_ = default;
			/// <summary>
			/// A string, while create_user_id_ and update_user_id_ are ints; it starts as an empty
			/// string.
			/// </summary>
			[CpSerializeField(13, "13")]
			public string delete_user_id_ = string.Empty;
			[CpSerializeField(14, "14")]
			public int delete_flg_ = default;

			public int GachaAssetLotId { get { return gacha_asset_lot_id_; } }
			public int GachaId { get { return gacha_id_; } }
			public string Description { get { return description_; } }
			public int AssetCategoryId { get { return asset_category_id_; } }
			public int AssetId { get { return asset_id_; } }
			public int AssetNumber { get { return asset_number_; } }
			public int EquipmentGrantAbilityId { get { return equipment_grant_ability_id_; } }
			public int LotRatio { get { return lot_ratio_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public long DeleteTime { get { return delete_time_; } }
			public string DeleteUserId { get { return delete_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}
		[SerializeField]
		protected List<GachaAssetLotData> data_list = new List<GachaAssetLotData>();
		public virtual string GetMasterTableName() { return "gacha_asset_lot_m"; }
		public List<GachaAssetLotData> GetAllData { get { return data_list; } }
		/// <summary>
		/// Appends without checking gacha_asset_lot_id_ for duplicates.
		/// </summary>
		public void AddData(GachaAssetLotData item) { data_list.Add(item); }
	}
}

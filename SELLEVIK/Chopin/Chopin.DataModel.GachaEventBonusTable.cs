/*
 * Holds the per-event gacha rate-up master as a list of rows. Each row links a gacha event, gacha
 * and theme to one boosted asset, given as category, id, number and granted equipment ability,
 * with a description and audit fields. Rows are appended with AddData and read back through
 * GetAllData as the same list. GetMasterTableName gives the table key gacha_event_bonus_m.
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
	///  ガチャイベント毎排出率アップマスター
	/// </summary>
	public class GachaEventBonusTable : CpMasterTable
	{
		/// <summary>
		///  ガチャイベント毎排出率アップ情報
		/// </summary>
		[CpLuaClass("GachaEventBonusData")]
		[Serializable]
		public class GachaEventBonusData
		{
			[CpSerializeField(0, "0")]
			public int gacha_event_bonus_id_ = default;
			[CpSerializeField(1, "1")]
			public int gacha_event_id_ = default;
			[CpSerializeField(2, "2")]
			public int gacha_id_ = default;
			/// <summary>
			/// Each row holds both gacha_id_ and gacha_theme_id_. This class sets no rule on which
			/// of them a row must fill, and each defaults to 0.
			/// </summary>
			[CpSerializeField(3, "3")]
			public int gacha_theme_id_ = default;
			[CpSerializeField(4, "4")]
			public string description_ = string.Empty;
			[CpSerializeField(5, "5")]
			public int asset_category_id_ = default;
			[CpSerializeField(6, "6")]
			public int asset_id_ = default;
			[CpSerializeField(7, "7")]
			public int asset_number_ = default;
			[CpSerializeField(8, "8")]
			public int equipment_grant_ability_id_ = default;
			[CpSerializeField(9, "9")]
			public long create_time_ = default;
			[CpSerializeField(10, "10")]
			public int create_user_id_ = default;
			[CpSerializeField(11, "11")]
			public long update_time_ = default;
			[CpSerializeField(12, "12")]
			public int update_user_id_ = default;
			/// <summary>
			/// Unlike the gacha drop and discount-free tables with full delete data, this row has
			/// no delete time or delete user, only this int flag.
			/// </summary>
			[CpSerializeField(13, "13")]
			public int delete_flg_ = default;

			public int GachaEventBonusId { get { return gacha_event_bonus_id_; } }
			public int GachaEventId { get { return gacha_event_id_; } }
			public int GachaId { get { return gacha_id_; } }
			public int GachaThemeId { get { return gacha_theme_id_; } }
			public string Description { get { return description_; } }
			public int AssetCategoryId { get { return asset_category_id_; } }
			public int AssetId { get { return asset_id_; } }
			public int AssetNumber { get { return asset_number_; } }
			public int EquipmentGrantAbilityId { get { return equipment_grant_ability_id_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}
		[SerializeField]
		protected List<GachaEventBonusData> data_list = new List<GachaEventBonusData>();
		public virtual string GetMasterTableName() { return "gacha_event_bonus_m"; }
		public List<GachaEventBonusData> GetAllData { get { return data_list; } }
		public void AddData(GachaEventBonusData item) { data_list.Add(item); }
	}
}

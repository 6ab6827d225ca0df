/*
 * Keeps the rows of the item_exchange_m master table in memory as a list of ItemExchangeData
 * records. Each record has 32 public fields, numbered 0 to 31 in declaration order by
 * CpSerializeField, and one read-only property per field that returns it unchanged. The required
 * consumables sit in five numbered slots of three fields each: kind, id and required count. Slot 1
 * uses item_type_1_, item_id_1_ and item_num_1_, and slot 5 uses the fields ending in 5, so a
 * caller must read all five slots to see the full cost. Rows are added through AddData or restored
 * into the Unity-serialized data_list, and they are read back in arrival order through GetAllData.
 * Nothing here filters by delete flag or open time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// 交換所情報テーブル
/// </summary>
public class ItemExchangeTable : CpMasterTable
{
 	/// <summary>交換所情報データ</summary>
	[CpLuaClass("ItemExchangeData")]	[System.Serializable]
	public class ItemExchangeData
	{
		/// <summary>交換所ID</summary>
		[CpSerializeField(0, "0")]		public int item_exchange_id_ = 0;
		/// <summary>アイテム分類ID</summary>
		[CpSerializeField(1, "1")]		public int asset_category_id_ = 0;
		/// <summary>報酬アイテム数</summary>
		[CpSerializeField(2, "2")]		public int asset_number_ = 0;
		/// <summary>加護付与ID</summary>
		[CpSerializeField(3, "3")]		public int equipment_grant_ability_id_ = 0;
		/// <summary>職業ID</summary>
		[CpSerializeField(4, "4")]		public int job_id_ = 0;
		/// <summary>公開日時</summary>
		[CpSerializeField(5, "5")]		public long open_date_time_ = 0;
		/// <summary>交換可能期間</summary>
		[CpSerializeField(6, "6")]		public long replaceable_period_ = 0;
		/// <summary>ステップアップ交換期間</summary>
		[CpSerializeField(7, "7")]		public int reset_interval_ = 0;
		/// <summary>強制表示時間</summary>
		[CpSerializeField(8, "8")]		public int forced_display_ = 0;
		/// <summary>消耗品種別ID-1</summary>
		[CpSerializeField(9, "9")]		public int item_type_1_ = 0;
		/// <summary>消耗品ID-1</summary>
		[CpSerializeField(10, "10")]		public int item_id_1_ = 0;
		/// <summary>消耗品必要数-1</summary>
		[CpSerializeField(11, "11")]		public int item_num_1_ = 0;
		/// <summary>消耗品種別ID-2</summary>
		[CpSerializeField(12, "12")]		public int item_type_2_ = 0;
		/// <summary>消耗品ID-2</summary>
		[CpSerializeField(13, "13")]		public int item_id_2_ = 0;
		/// <summary>消耗品必要数-2</summary>
		[CpSerializeField(14, "14")]		public int item_num_2_ = 0;
		/// <summary>消耗品種別ID-3</summary>
		[CpSerializeField(15, "15")]		public int item_type_3_ = 0;
		/// <summary>消耗品ID-3</summary>
		[CpSerializeField(16, "16")]		public int item_id_3_ = 0;
		/// <summary>消耗品必要数-3</summary>
		[CpSerializeField(17, "17")]		public int item_num_3_ = 0;
		/// <summary>消耗品種別ID-4</summary>
		[CpSerializeField(18, "18")]		public int item_type_4_ = 0;
		/// <summary>消耗品ID-4</summary>
		[CpSerializeField(19, "19")]		public int item_id_4_ = 0;
		/// <summary>消耗品必要数-4</summary>
		[CpSerializeField(20, "20")]		public int item_num_4_ = 0;
		/// <summary>消耗品種別ID-5</summary>
		[CpSerializeField(21, "21")]		public int item_type_5_ = 0;
		/// <summary>消耗品ID-5</summary>
		[CpSerializeField(22, "22")]		public int item_id_5_ = 0;
		/// <summary>消耗品必要数-5</summary>
		[CpSerializeField(23, "23")]		public int item_num_5_ = 0;
		/// <summary>サムネイル</summary>
		[CpSerializeField(24, "24")]		public string thumb_pass_ = string.Empty;
		/// <summary>作成日時</summary>
		[CpSerializeField(25, "25")]		public long create_time_ = 0;
		/// <summary>作成ユーザID</summary>
		[CpSerializeField(26, "26")]		public string create_user_id_ = string.Empty;
		/// <summary>更新日時</summary>
		[CpSerializeField(27, "27")]		public long update_time_ = 0;
		/// <summary>更新ユーザID</summary>
		[CpSerializeField(28, "28")]		public string update_user_id_ = string.Empty;
		/// <summary>削除日時</summary>
		[CpSerializeField(29, "29")]		public long delete_time_ = 0;
		/// <summary>削除ユーザID</summary>
		[CpSerializeField(30, "30")]		public string delete_user_id_ = string.Empty;
		/// <summary>削除フラグ</summary>
		[CpSerializeField(31, "31")]		public int delete_flg_ = 0;

		/// <summary>交換所ID</summary>
		public int ItemExchangeId { get { return item_exchange_id_; } }
		/// <summary>アイテム分類ID</summary>
		public int AssetCategoryId { get { return asset_category_id_; } }
		/// <summary>報酬アイテム数</summary>
		public int AssetNumber { get { return asset_number_; } }
		/// <summary>加護付与ID</summary>
		public int EquipmentGrantAbilityId { get { return equipment_grant_ability_id_; } }
		/// <summary>職業ID</summary>
		public int JobId { get { return job_id_; } }
		/// <summary>公開日時</summary>
		public long OpenDateTime { get { return open_date_time_; } }
		/// <summary>交換可能期間</summary>
		public long ReplaceablePeriod { get { return replaceable_period_; } }
		/// <summary>ステップアップ交換期間</summary>
		public int ResetInterval { get { return reset_interval_; } }
		/// <summary>強制表示時間</summary>
		public int ForcedDisplay { get { return forced_display_; } }
		/// <summary>消耗品種別ID-1</summary>
		public int ItemType1 { get { return item_type_1_; } }
		/// <summary>消耗品ID-1</summary>
		public int ItemId1 { get { return item_id_1_; } }
		/// <summary>消耗品必要数-1</summary>
		public int ItemNum1 { get { return item_num_1_; } }
		/// <summary>消耗品種別ID-2</summary>
		public int ItemType2 { get { return item_type_2_; } }
		/// <summary>消耗品ID-2</summary>
		public int ItemId2 { get { return item_id_2_; } }
		/// <summary>消耗品必要数-2</summary>
		public int ItemNum2 { get { return item_num_2_; } }
		/// <summary>消耗品種別ID-3</summary>
		public int ItemType3 { get { return item_type_3_; } }
		/// <summary>消耗品ID-3</summary>
		public int ItemId3 { get { return item_id_3_; } }
		/// <summary>消耗品必要数-3</summary>
		public int ItemNum3 { get { return item_num_3_; } }
		/// <summary>消耗品種別ID-4</summary>
		public int ItemType4 { get { return item_type_4_; } }
		/// <summary>消耗品ID-4</summary>
		public int ItemId4 { get { return item_id_4_; } }
		/// <summary>消耗品必要数-4</summary>
		public int ItemNum4 { get { return item_num_4_; } }
		/// <summary>消耗品種別ID-5</summary>
		public int ItemType5 { get { return item_type_5_; } }
		/// <summary>消耗品ID-5</summary>
		public int ItemId5 { get { return item_id_5_; } }
		/// <summary>消耗品必要数-5</summary>
		public int ItemNum5 { get { return item_num_5_; } }
		/// <summary>サムネイル</summary>
		public string ThumbPass { get { return thumb_pass_; } }
		/// <summary>作成日時</summary>
		public long CreateTime { get { return create_time_; } }
		/// <summary>作成ユーザID</summary>
		public string CreateUserId { get { return create_user_id_; } }
		/// <summary>更新日時</summary>
		public long UpdateTime { get { return update_time_; } }
		/// <summary>更新ユーザID</summary>
		public string UpdateUserId { get { return update_user_id_; } }
		/// <summary>削除日時</summary>
		public long DeleteTime { get { return delete_time_; } }
		/// <summary>削除ユーザID</summary>
		public string DeleteUserId { get { return delete_user_id_; } }
		/// <summary>削除フラグ</summary>
		public int DeleteFlg { get { return delete_flg_; } }
	} 

	/// <summary>
	/// Holds every row in insertion order; duplicate ids and null entries are both kept.
	/// SerializeField lets Unity's serializer save and restore this protected field, so rows may
	/// arrive from serialized data without passing through AddData.
	/// </summary>
	[SerializeField] protected List<ItemExchangeData> data_list;

	public ItemExchangeTable()
	{
		// The constructor leaves an empty, non-null list, so a table with no rows loaded returns a
		// list of count 0 from GetAllData rather than null.
		data_list = new List<ItemExchangeData>();
	}
	#region CpMasterTable

	/// <summary>
	/// Declared virtual, so a subclass may supply a different name; this class returns the fixed
	/// name below whatever rows it holds.
	/// </summary>
	public virtual string GetMasterTableName()
	{
		return "item_exchange_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	/// <summary>
	/// Exposes the internal list by reference, not a copy. A caller that removes or reorders
	/// entries through it changes the table for every other caller, and rows added later appear in
	/// a list fetched earlier.
	/// </summary>
	public List<ItemExchangeData> GetAllData
	{
		get{ return data_list; }
	}

	/// <summary>
	/// Appends to the end without looking at item_exchange_id_, so loading the same id twice leaves
	/// two rows. After AddData(a) and AddData(b), GetAllData[0] is a and GetAllData[1] is b.
	/// </summary>
	public void AddData(ItemExchangeData item)
	{
		// List.Add grows its storage as needed, and a null item is stored as a null entry that
		// readers of GetAllData will meet.
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

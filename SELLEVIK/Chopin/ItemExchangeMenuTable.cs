/*
 * Keeps the rows of the item_exchange_menu_m master table in memory as a list of
 * ItemExchangeMenuData records. Each record is a flat set of public fields, numbered 0 to 18 in
 * declaration order by CpSerializeField, and each field has a read-only property that returns it
 * unchanged. Rows enter data_list through AddData or Unity serialization. They are read back
 * through GetAllData in the order they arrived. The table does no lookup, sorting or validation,
 * so rows with a delete flag set, or with open and close times outside the present moment, stay in
 * the list until a caller filters them out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// 交換所メニュー情報テーブル
/// </summary>
public class ItemExchangeMenuTable : CpMasterTable
{
 	/// <summary>交換所メニュー情報データ</summary>
	[CpLuaClass("ItemExchangeMenuData")]	[System.Serializable]
	public class ItemExchangeMenuData
	{
		/// <summary>交換所メニューID</summary>
		[CpSerializeField(0, "0")]		public int item_exchange_menu_id_ = 0;
		/// <summary>職業ID</summary>
		[CpSerializeField(1, "1")]		public int job_id_ = 0;
		/// <summary>タイトル</summary>
		[CpSerializeField(2, "2")]		public string title_ = string.Empty;
		/// <summary>公開日・時間</summary>
		[CpSerializeField(3, "3")]		public long open_date_time_ = 0;
		/// <summary>公開終了日・時間</summary>
		[CpSerializeField(4, "4")]		public long close_date_time_ = 0;
		/// <summary>報酬アイテム分類1</summary>
		[CpSerializeField(5, "5")]		public int asset_category_id1_ = 0;
		/// <summary>報酬アイテム分類2</summary>
		[CpSerializeField(6, "6")]		public int asset_category_id2_ = 0;
		/// <summary>報酬アイテム分類3</summary>
		[CpSerializeField(7, "7")]		public int asset_category_id3_ = 0;
		/// <summary>報酬アイテム分類4</summary>
		[CpSerializeField(8, "8")]		public int asset_category_id4_ = 0;
		/// <summary>報酬アイテム分類5</summary>
		[CpSerializeField(9, "9")]		public int asset_category_id5_ = 0;
		/// <summary>表示順</summary>
		[CpSerializeField(10, "10")]		public int display_order_ = 0;
		/// <summary>サムネイル</summary>
		[CpSerializeField(11, "11")]		public string thumb_path_ = string.Empty;
		/// <summary>作成日時</summary>
		[CpSerializeField(12, "12")]		public long create_time_ = 0;
		/// <summary>作成ユーザID</summary>
		[CpSerializeField(13, "13")]		public string create_user_id_ = string.Empty;
		/// <summary>更新日時</summary>
		[CpSerializeField(14, "14")]		public long update_time_ = 0;
		/// <summary>更新ユーザID</summary>
		[CpSerializeField(15, "15")]		public string update_user_id_ = string.Empty;
		/// <summary>削除日時</summary>
		[CpSerializeField(16, "16")]		public long delete_time_ = 0;
		/// <summary>削除ユーザID</summary>
		[CpSerializeField(17, "17")]		public string delete_user_id_ = string.Empty;
		/// <summary>削除フラグ</summary>
		[CpSerializeField(18, "18")]		public int delete_flg_ = 0;

		/// <summary>交換所メニューID</summary>
		public int ItemExchangeMenuId { get { return item_exchange_menu_id_; } }
		/// <summary>職業ID</summary>
		public int JobId { get { return job_id_; } }
		/// <summary>タイトル</summary>
		public string Title { get { return title_; } }
		/// <summary>公開日・時間</summary>
		public long OpenDateTime { get { return open_date_time_; } }
		/// <summary>公開終了日・時間</summary>
		public long CloseDateTime { get { return close_date_time_; } }
		/// <summary>報酬アイテム分類1</summary>
		public int AssetCategoryId1 { get { return asset_category_id1_; } }
		/// <summary>報酬アイテム分類2</summary>
		public int AssetCategoryId2 { get { return asset_category_id2_; } }
		/// <summary>報酬アイテム分類3</summary>
		public int AssetCategoryId3 { get { return asset_category_id3_; } }
		/// <summary>報酬アイテム分類4</summary>
		public int AssetCategoryId4 { get { return asset_category_id4_; } }
		/// <summary>報酬アイテム分類5</summary>
		public int AssetCategoryId5 { get { return asset_category_id5_; } }
		/// <summary>表示順</summary>
		public int DisplayOrder { get { return display_order_; } }
		/// <summary>サムネイル</summary>
		public string ThumbPath { get { return thumb_path_; } }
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
	/// Holds every row in insertion order and rejects neither duplicates nor null entries.
	/// SerializeField exposes this protected field to Unity's serializer, so its contents may be
	/// restored from serialized data as well as filled by AddData.
	/// </summary>
	[SerializeField] protected List<ItemExchangeMenuData> data_list;

	public ItemExchangeMenuTable()
	{
		// Starting with an empty, non-null list lets GetAllData and AddData work before any row is
		// loaded; a fresh table reports a count of 0, not null.
		data_list = new List<ItemExchangeMenuData>();
	}
	#region CpMasterTable

	/// <summary>
	/// Returns the same fixed name for every instance, whatever rows are held; it is declared
	/// virtual, so a subclass may return another name.
	/// </summary>
	public virtual string GetMasterTableName()
	{
		return "item_exchange_menu_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	/// <summary>
	/// Returns the internal list itself rather than a copy. Adding, removing or sorting through
	/// that reference changes this table, and later AddData calls appear in a list fetched earlier.
	/// </summary>
	public List<ItemExchangeMenuData> GetAllData
	{
		get{ return data_list; }
	}

	/// <summary>
	/// Appends without checking ids: AddData(a) then AddData(b) with equal item_exchange_menu_id_
	/// keeps both rows, with a at index 0 and b at index 1.
	/// </summary>
	public void AddData(ItemExchangeMenuData item)
	{
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

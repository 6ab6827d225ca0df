/*
 * Keeps the rows of the item_kind_m master table in memory as ItemKindData records. Each record
 * pairs a kind id with a kind name plus audit fields: 9 fields numbered 0 to 8 by
 * CpSerializeField, each mirrored by a read-only property. Rows come in through AddData or Unity
 * serialization and go out through GetAllData in arrival order. There is no lookup by id, so
 * resolving a name from an id means scanning the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// 消耗品種別テーブル
/// </summary>
public class ItemKindTable : CpMasterTable
{
 	/// <summary>消耗品種別データ</summary>
	[CpLuaClass("ItemKindData")]	[System.Serializable]
	public class ItemKindData
	{
		/// <summary>消耗品種別ID</summary>
		[CpSerializeField(0, "0")]		public int item_kind_id_ = 0;
		/// <summary>消耗品種別名</summary>
		[CpSerializeField(1, "1")]		public string item_kind_name_ = string.Empty;
		/// <summary>作成日時</summary>
		[CpSerializeField(2, "2")]		public long create_time_ = 0;
		/// <summary>作成ユーザID</summary>
		[CpSerializeField(3, "3")]		public string create_user_id_ = string.Empty;
		/// <summary>更新日時</summary>
		[CpSerializeField(4, "4")]		public long update_time_ = 0;
		/// <summary>更新ユーザID</summary>
		[CpSerializeField(5, "5")]		public string update_user_id_ = string.Empty;
		/// <summary>削除日時</summary>
		[CpSerializeField(6, "6")]		public long delete_time_ = 0;
		/// <summary>削除ユーザID</summary>
		[CpSerializeField(7, "7")]		public string delete_user_id_ = string.Empty;
		/// <summary>削除フラグ</summary>
		[CpSerializeField(8, "8")]		public int delete_flg_ = 0;

		/// <summary>消耗品種別ID</summary>
		public int ItemKindId { get { return item_kind_id_; } }
		/// <summary>消耗品種別名</summary>
		public string ItemKindName { get { return item_kind_name_; } }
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
	/// Unity-serialized store of every row, kept in insertion order with duplicate ids retained.
	/// </summary>
	[SerializeField] protected List<ItemKindData> data_list;

	public ItemKindTable()
	{
		data_list = new List<ItemKindData>();
	}
	#region CpMasterTable

	public virtual string GetMasterTableName()
	{
		return "item_kind_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	/// <summary>
	/// Returns the live list, not a copy, so changes made through it affect this table.
	/// </summary>
	public List<ItemKindData> GetAllData
	{
		get{ return data_list; }
	}

	/// <summary>
	/// Appends without an id check. Adding kind 1 twice leaves two rows, and a forward scan for
	/// kind 1 finds the first one added.
	/// </summary>
	public void AddData(ItemKindData item)
	{
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

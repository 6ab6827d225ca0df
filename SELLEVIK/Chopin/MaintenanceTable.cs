/*
 * Keeps the rows of the maintenance_m master table in memory as MaintenanceData records. Each
 * record holds an OS type, two long time values, a description and audit fields: 10 fields
 * numbered 0 to 9 by CpSerializeField, with one read-only property each. Unlike ItemKindTable or
 * LoginBonusTable, the delete flag here is a bool, so DeleteFlg is tested as true or false rather
 * than compared with an int. Rows arrive through AddData or Unity serialization and are read
 * through GetAllData in arrival order. Nothing here picks the row for the current OS or time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// メンテナンステーブル
/// </summary>
public partial class MaintenanceTable : CpMasterTable
{
 	/// <summary>メンテナンスデータ</summary>
	[CpLuaClass("MaintenanceData")]	[System.Serializable]
	public class MaintenanceData
	{
		/// <summary>メンテナンスID</summary>
		[CpSerializeField(0, "0")]		public int maintenance_id_ = 0;
		/// <summary>対象OS(1:IOS 2:Android）</summary>
		[CpSerializeField(1, "1")]		public int os_type_ = 0;
		/// <summary>御知らせ</summary>
		[CpSerializeField(2, "2")]		public long open_date_time_ = 0;
		/// <summary>メンテナンス開始日時</summary>
		[CpSerializeField(3, "3")]		public long close_date_time_ = 0;
		/// <summary>説明</summary>
		[CpSerializeField(4, "4")]		public string description_ = string.Empty;
		/// <summary>作成日時</summary>
		[CpSerializeField(5, "5")]		public long create_time_ = 0;
		/// <summary>作成ユーザID</summary>
		[CpSerializeField(6, "6")]		public int create_user_id_ = 0;
		/// <summary>更新日時</summary>
		[CpSerializeField(7, "7")]		public long update_time_ = 0;
		/// <summary>更新ユーザID</summary>
		[CpSerializeField(8, "8")]		public int update_user_id_ = 0;
		/// <summary>削除フラグ</summary>
		[CpSerializeField(9, "9")]		public bool delete_flg_ = false;

		/// <summary>メンテナンスID</summary>
		public int MaintenanceId { get { return maintenance_id_; } }
		/// <summary>対象OS(1:IOS 2:Android）</summary>
		public int OsType { get { return os_type_; } }
		/// <summary>御知らせ</summary>
		public long OpenDateTime { get { return open_date_time_; } }
		/// <summary>メンテナンス開始日時</summary>
		public long CloseDateTime { get { return close_date_time_; } }
		/// <summary>説明</summary>
		public string Description { get { return description_; } }
		/// <summary>作成日時</summary>
		public long CreateTime { get { return create_time_; } }
		/// <summary>作成ユーザID</summary>
		public int CreateUserId { get { return create_user_id_; } }
		/// <summary>更新日時</summary>
		public long UpdateTime { get { return update_time_; } }
		/// <summary>更新ユーザID</summary>
		public int UpdateUserId { get { return update_user_id_; } }
		/// <summary>削除フラグ</summary>
		public bool DeleteFlg { get { return delete_flg_; } }
	} 

	/// <summary>
	/// Holds rows for every os_type_ value together, in insertion order.
	/// </summary>
	[SerializeField] protected List<MaintenanceData> data_list;

	public MaintenanceTable()
	{
		data_list = new List<MaintenanceData>();
	}
	#region CpMasterTable

	public virtual string GetMasterTableName()
	{
		return "maintenance_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	/// <summary>
	/// Returns the live list, so a caller choosing the row for one OS filters on OsType itself.
	/// </summary>
	public List<MaintenanceData> GetAllData
	{
		get{ return data_list; }
	}

	/// <summary>
	/// Appends without checking maintenance_id_, so repeated ids are kept as separate rows.
	/// </summary>
	public void AddData(MaintenanceData item)
	{
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

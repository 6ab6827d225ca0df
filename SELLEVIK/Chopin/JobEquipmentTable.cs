/*
 * Keeps the rows of the job_equipment_m master table in memory as JobEquipmentData records. Each
 * record links a job id to an equipment_kind_job_ value, with 8 fields numbered 0 to 7 by
 * CpSerializeField and one read-only property per field. Unlike ItemKindTable, the create and
 * update user ids here are int, and there are no delete time or delete user fields. Rows arrive
 * through AddData or Unity serialization and are read through GetAllData in arrival order, with no
 * filtering.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// 装備制限設定テーブル
/// </summary>
public class JobEquipmentTable : CpMasterTable
{
 	/// <summary>装備制限設定データ</summary>
	[CpLuaClass("JobEquipmentData")]	[System.Serializable]
	public class JobEquipmentData
	{
		/// <summary>装備制限設定ID</summary>
		[CpSerializeField(0, "0")]		public int job_equipment_id_ = 0;
		/// <summary>職業ID</summary>
		[CpSerializeField(1, "1")]		public int job_id_ = 0;
		/// <summary>装備できる装備種別ID/転職可能AllDefault</summary>
		[CpSerializeField(2, "2")]		public int equipment_kind_job_ = 0;
		/// <summary>作成日時</summary>
		[CpSerializeField(3, "3")]		public long create_time_ = 0;
		/// <summary>作成ユーザID</summary>
		[CpSerializeField(4, "4")]		public int create_user_id_ = 0;
		/// <summary>更新日時</summary>
		[CpSerializeField(5, "5")]		public long update_time_ = 0;
		/// <summary>更新ユーザID</summary>
		[CpSerializeField(6, "6")]		public int update_user_id_ = 0;
		/// <summary>削除フラグ</summary>
		[CpSerializeField(7, "7")]		public int delete_flg_ = 0;

		/// <summary>装備制限設定ID</summary>
		public int JobEquipmentId { get { return job_equipment_id_; } }
		/// <summary>職業ID</summary>
		public int JobId { get { return job_id_; } }
		/// <summary>装備できる装備種別ID/転職可能AllDefault</summary>
		public int EquipmentKindJob { get { return equipment_kind_job_; } }
		/// <summary>作成日時</summary>
		public long CreateTime { get { return create_time_; } }
		/// <summary>作成ユーザID</summary>
		public int CreateUserId { get { return create_user_id_; } }
		/// <summary>更新日時</summary>
		public long UpdateTime { get { return update_time_; } }
		/// <summary>更新ユーザID</summary>
		public int UpdateUserId { get { return update_user_id_; } }
		/// <summary>削除フラグ</summary>
		public int DeleteFlg { get { return delete_flg_; } }
	} 

	/// <summary>
	/// Holds the rows in insertion order; one job id may appear on many rows, and none are merged.
	/// </summary>
	[SerializeField] protected List<JobEquipmentData> data_list;

	public JobEquipmentTable()
	{
		// Starts with an empty, non-null list, so GetAllData on a freshly built table returns an
		// empty list.
		data_list = new List<JobEquipmentData>();
	}
	#region CpMasterTable

	public virtual string GetMasterTableName()
	{
		return "job_equipment_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	public List<JobEquipmentData> GetAllData
	{
		get{ return data_list; }
	}

	public void AddData(JobEquipmentData item)
	{
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

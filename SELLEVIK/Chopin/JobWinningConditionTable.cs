/*
 * Keeps the rows of the job_winning_condition_m master table in memory as JobWinningConditionData
 * records. Each row pairs a job id with a condition job id and a condition level, with 9 fields
 * numbered 0 to 8 by CpSerializeField and one read-only property each. Several rows may share a
 * job id, and the table neither groups nor checks them. A caller that needs all conditions for one
 * job must therefore collect every matching row from GetAllData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// 職業条件判定テーブル
/// </summary>
public class JobWinningConditionTable : CpMasterTable
{
 	/// <summary>職業条件判定データ</summary>
	[CpLuaClass("JobWinningConditionData")]	[System.Serializable]
	public class JobWinningConditionData
	{
		/// <summary>職業条件判定ID</summary>
		[CpSerializeField(0, "0")]		public int job_winning_condition_id_ = 0;
		/// <summary>職業ID</summary>
		[CpSerializeField(1, "1")]		public int job_id_ = 0;
		/// <summary>判定職業ID</summary>
		[CpSerializeField(2, "2")]		public int condition_job_id_ = 0;
		/// <summary>判定数たるレベル</summary>
		[CpSerializeField(3, "3")]		public int condition_level_ = 0;
		/// <summary>作成日時</summary>
		[CpSerializeField(4, "4")]		public long create_time_ = 0;
		/// <summary>作成ユーザID</summary>
		[CpSerializeField(5, "5")]		public int create_user_id_ = 0;
		/// <summary>更新日時</summary>
		[CpSerializeField(6, "6")]		public long update_time_ = 0;
		/// <summary>更新ユーザID</summary>
		[CpSerializeField(7, "7")]		public int update_user_id_ = 0;
		/// <summary>削除フラグ</summary>
		[CpSerializeField(8, "8")]		public int delete_flg_ = 0;

		/// <summary>職業条件判定ID</summary>
		public int JobWinningConditionId { get { return job_winning_condition_id_; } }
		/// <summary>職業ID</summary>
		public int JobId { get { return job_id_; } }
		/// <summary>判定職業ID</summary>
		public int ConditionJobId { get { return condition_job_id_; } }
		/// <summary>判定数たるレベル</summary>
		public int ConditionLevel { get { return condition_level_; } }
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
	/// Unity-serialized row store, kept in insertion order.
	/// </summary>
	[SerializeField] protected List<JobWinningConditionData> data_list;

	public JobWinningConditionTable()
	{
		data_list = new List<JobWinningConditionData>();
	}
	#region CpMasterTable

	public virtual string GetMasterTableName()
	{
		return "job_winning_condition_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	/// <summary>
	/// Returns the list itself, so sorting it in place to group rows by job id changes the order
	/// every later caller sees.
	/// </summary>
	public List<JobWinningConditionData> GetAllData
	{
		get{ return data_list; }
	}

	/// <summary>
	/// Appends at the end: rows added for job 3, then job 5, then job 3 again sit at indexes 0, 1
	/// and 2, with no regrouping.
	/// </summary>
	public void AddData(JobWinningConditionData item)
	{
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

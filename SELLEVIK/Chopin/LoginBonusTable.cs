/*
 * Keeps the rows of the login_bonus_m master table in memory as LoginBonusData records. Each
 * record holds a title, open and close times, an image path and audit fields: 10 fields numbered 0
 * to 9 by CpSerializeField, with one read-only property each. The open and close times are plain
 * long values, nothing here checks that open comes before close, and the table does not decide
 * which bonuses are running. Rows arrive through AddData or Unity serialization and leave through
 * GetAllData in arrival order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// ログインボーナス情報テーブル
/// </summary>
public class LoginBonusTable : CpMasterTable
{
 	/// <summary>ログインボーナス情報データ</summary>
	[CpLuaClass("LoginBonusData")]	[System.Serializable]
	public class LoginBonusData
	{
		/// <summary>ログインボーナス情報ID</summary>
		[CpSerializeField(0, "0")]		public int login_bonus_id_ = 0;
		/// <summary>タイトル</summary>
		[CpSerializeField(1, "1")]		public string title_ = string.Empty;
		/// <summary>公開開始日時</summary>
		[CpSerializeField(2, "2")]		public long open_date_time_ = 0;
		/// <summary>公開終了日時</summary>
		[CpSerializeField(3, "3")]		public long close_date_time_ = 0;
		/// <summary>画像パス</summary>
		[CpSerializeField(4, "4")]		public string img_path_ = string.Empty;
		/// <summary>作成日時</summary>
		[CpSerializeField(5, "5")]		public long create_time_ = 0;
		/// <summary>作成ユーザID</summary>
		[CpSerializeField(6, "6")]		public int create_user_id_ = 0;
		/// <summary>更新日時</summary>
		[CpSerializeField(7, "7")]		public long update_time_ = 0;
		/// <summary>更新ユーザID</summary>
		[CpSerializeField(8, "8")]		public int update_user_id_ = 0;
		/// <summary>削除フラグ</summary>
		[CpSerializeField(9, "9")]		public int delete_flg_ = 0;

		/// <summary>ログインボーナス情報ID</summary>
		public int LoginBonusId { get { return login_bonus_id_; } }
		/// <summary>タイトル</summary>
		public string Title { get { return title_; } }
		/// <summary>公開開始日時</summary>
		public long OpenDateTime { get { return open_date_time_; } }
		/// <summary>公開終了日時</summary>
		public long CloseDateTime { get { return close_date_time_; } }
		/// <summary>画像パス</summary>
		public string ImgPath { get { return img_path_; } }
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
	/// Unity-serialized list of all bonus rows, including any whose delete flag is set.
	/// </summary>
	[SerializeField] protected List<LoginBonusData> data_list;

	public LoginBonusTable()
	{
		data_list = new List<LoginBonusData>();
	}
	#region CpMasterTable

	public virtual string GetMasterTableName()
	{
		return "login_bonus_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	/// <summary>
	/// Returns the internal list by reference, so a caller's edits to it are edits to this table.
	/// </summary>
	public List<LoginBonusData> GetAllData
	{
		get{ return data_list; }
	}

	/// <summary>
	/// Appends to the end; a second row with the same login_bonus_id_ is kept beside the first.
	/// </summary>
	public void AddData(LoginBonusData item)
	{
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

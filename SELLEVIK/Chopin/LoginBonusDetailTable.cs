/*
 * Keeps the rows of the login_bonus_detail_m master table in memory as LoginBonusDetailData
 * records, one reward line each. A line holds an asset category, asset id, amount, a
 * total_login_days_ count and a description: 13 fields numbered 0 to 12 by CpSerializeField, with
 * one read-only property each. Each row carries a login_bonus_id_ with the same name and type as
 * the first field of LoginBonusData, and nothing in this class resolves or checks it. Rows enter
 * through AddData or Unity serialization and are read through GetAllData in arrival order,
 * unsorted by day count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// ログインボーナス情報詳細テーブル
/// </summary>
public class LoginBonusDetailTable : CpMasterTable
{
 	/// <summary>ログインボーナス情報詳細データ</summary>
	[CpLuaClass("LoginBonusDetailData")]	[System.Serializable]
	public class LoginBonusDetailData
	{
		/// <summary>ログインボーナス情報詳細ID</summary>
		[CpSerializeField(0, "0")]		public int login_bonus_detail_id_ = 0;
		/// <summary>ログインボーナス情報ID</summary>
		[CpSerializeField(1, "1")]		public int login_bonus_id_ = 0;
		/// <summary>アイテム分類ID</summary>
		[CpSerializeField(2, "2")]		public int asset_category_id_ = 0;
		/// <summary>アイテムID</summary>
		[CpSerializeField(3, "3")]		public int asset_id_ = 0;
		/// <summary>アイテム数</summary>
		[CpSerializeField(4, "4")]		public int asset_number_ = 0;
		/// <summary>装備者加護付与ID</summary>
		[CpSerializeField(5, "5")]		public int equipment_grant_ability_id_ = 0;
		/// <summary>ログイン期間</summary>
		[CpSerializeField(6, "6")]		public int total_login_days_ = 0;
		/// <summary>説明</summary>
		[CpSerializeField(7, "7")]		public string description_ = string.Empty;
		/// <summary>作成日時</summary>
		[CpSerializeField(8, "8")]		public long create_time_ = 0;
		/// <summary>作成ユーザID</summary>
		[CpSerializeField(9, "9")]		public int create_user_id_ = 0;
		/// <summary>更新日時</summary>
		[CpSerializeField(10, "10")]		public long update_time_ = 0;
		/// <summary>更新ユーザID</summary>
		[CpSerializeField(11, "11")]		public int update_user_id_ = 0;
		/// <summary>削除フラグ</summary>
		[CpSerializeField(12, "12")]		public int delete_flg_ = 0;

		/// <summary>ログインボーナス情報詳細ID</summary>
		public int LoginBonusDetailId { get { return login_bonus_detail_id_; } }
		/// <summary>ログインボーナス情報ID</summary>
		public int LoginBonusId { get { return login_bonus_id_; } }
		/// <summary>アイテム分類ID</summary>
		public int AssetCategoryId { get { return asset_category_id_; } }
		/// <summary>アイテムID</summary>
		public int AssetId { get { return asset_id_; } }
		/// <summary>アイテム数</summary>
		public int AssetNumber { get { return asset_number_; } }
		/// <summary>装備者加護付与ID</summary>
		public int EquipmentGrantAbilityId { get { return equipment_grant_ability_id_; } }
		/// <summary>ログイン期間</summary>
		public int TotalLoginDays { get { return total_login_days_; } }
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
		public int DeleteFlg { get { return delete_flg_; } }
	} 

	/// <summary>
	/// Holds every detail row of every bonus together in insertion order, so rows for different
	/// login_bonus_id_ values may be interleaved.
	/// </summary>
	[SerializeField] protected List<LoginBonusDetailData> data_list;

	public LoginBonusDetailTable()
	{
		// The list is empty and non-null at construction, so a table with no details yet yields a
		// count of 0.
		data_list = new List<LoginBonusDetailData>();
	}
	#region CpMasterTable

	public virtual string GetMasterTableName()
	{
		return "login_bonus_detail_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	/// <summary>
	/// Returns the live list, not a copy. A caller picking out one bonus's rows must filter on
	/// LoginBonusId itself, and reordering the shared list changes it for every caller.
	/// </summary>
	public List<LoginBonusDetailData> GetAllData
	{
		get{ return data_list; }
	}

	/// <summary>
	/// Appends without checking login_bonus_id_ or total_login_days_, so two rows for the same
	/// bonus and day count are both kept.
	/// </summary>
	public void AddData(LoginBonusDetailData item)
	{
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

/*
 * Keeps the magic_resist_rate_m master table in memory as MagicResistRateData rows. Each row pairs
 * an int resist level with a float constant rate and has no id, audit or delete fields. There is
 * no lookup by level, so finding the rate for level 3 means scanning GetAllData for the row whose
 * ResistLevel is 3.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
/// <summary>
/// マジック抵抗レート情報テーブル
/// </summary>
public class MagicResistRateTable : CpMasterTable
{
 	/// <summary>マジック抵抗レート情報データ</summary>
	[CpLuaClass("MagicResistRateData")]	[System.Serializable]
	public class MagicResistRateData
	{
		/// <summary>抵抗レベル</summary>
		[CpSerializeField(0, "0")]		public int resist_level_ = 0;
		/// <summary>定数レート</summary>
		[CpSerializeField(1, "1")]		public float constant_rate_ = 0;

		/// <summary>抵抗レベル</summary>
		public int ResistLevel { get { return resist_level_; } }
		/// <summary>定数レート</summary>
		public float ConstantRate { get { return constant_rate_; } }
	} 

	[SerializeField] protected List<MagicResistRateData> data_list;

	public MagicResistRateTable()
	{
		data_list = new List<MagicResistRateData>();
	}
	#region CpMasterTable

	public virtual string GetMasterTableName()
	{
		return "magic_resist_rate_m";
	}
	#endregion // CpMasterTable

	#region CpDataTable

	public List<MagicResistRateData> GetAllData
	{
		get{ return data_list; }
	}

	/// <summary>
	/// Appends without checking for an existing row of the same level.
	/// </summary>
	public void AddData(MagicResistRateData item)
	{
		data_list.Add(item);
	}
    #endregion // CpDataTable
}
} // namespace SELLEVIK.Chopin

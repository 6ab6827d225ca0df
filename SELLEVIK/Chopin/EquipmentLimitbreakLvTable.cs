/*
 * Holds the rows of the equipment_limitbreak_lv_m master table, appended by AddData and returned
 * whole by GetAllData. Each row pairs a rarity_id_ and a limitbreak_count_ with an equipment level
 * cap and a float correction. Rows keep insertion order, and this class offers no lookup by that
 * pair.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 装備限界突破Lvマスター
	///
	/// <para>装備が「限界突破」した時のレベルに関わるマスターデータクラスです。</para>
	///
	///  @note 車輪の翼用マスターです
	///
	/// </summary>
	public class EquipmentLimitbreakLvTable : CpMasterTable {

		/// <summary>
		/// Unity-serialized and initialized empty in the constructor, so AddData works before
		/// loading.
		/// </summary>
		[SerializeField]
		protected List<EquipmentLimitbreakLvData> data_list;

		public EquipmentLimitbreakLvTable()
		{
			data_list = new List<EquipmentLimitbreakLvData>();
		}

		public virtual string GetMasterTableName()
		{
			return "equipment_limitbreak_lv_m";
		}

		public List<EquipmentLimitbreakLvData> GetAllData
		{
			// Returns the live list, not a copy, so edits through it are seen by every reader.
			get { return data_list; }
		}

		public void AddData(EquipmentLimitbreakLvData item)
		{
			// Appends without checking for null or for a repeated rarity and count pair.
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 装備限界突破Lvデータマスター.
		/// </summary>
		[Serializable]
		public class EquipmentLimitbreakLvData
		{
			/// <summary>
			/// 装備レベルデータID. <p>
			[CpSerializeField(0, "0")]
			public int equipment_limitbreak_lv_id_;
			/// <summary>
			/// レアリティID. <p>
			[CpSerializeField(1, "1")]
			public int rarity_id_;
			/// <summary>
			/// 限界突破回数. <p>
			[CpSerializeField(2, "2")]
			public int limitbreak_count_;
			/// <summary>
			/// 装備Lv上限値. <p>
			[CpSerializeField(3, "3")]
			public int equipment_limitbreak_lv_max_;
			/// <summary>
			/// 上昇補正. <p>
			[CpSerializeField(4, "4")]
			public float extend_correction_;
			/// <summary>
			/// 削除フラグ. <p>
			[CpSerializeField(5, "5")]
			public int delete_flg_;

			public int  EquipmentLimitbreakLvId {get{return equipment_limitbreak_lv_id_;}}
			public int  RarityId {get{return rarity_id_;}}
			public int  LimitbreakCount {get{return limitbreak_count_;}}
			public int  EquipmentLimitbreakLvMax {get{return equipment_limitbreak_lv_max_;}}
			/// <summary>
			/// ExtendCorrection is float, the only non-integer column of this row.
			/// </summary>
			public float  ExtendCorrection {get{return extend_correction_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
		}
	}
} // namespace SELLEVIK.Chopin

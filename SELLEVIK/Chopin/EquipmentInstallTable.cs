/*
 * Holds the rows of the equipment_install_m master table, each linking a job_id_ to an equipment
 * install group. Rows are appended by AddData and returned whole by GetAllData. Finding the group
 * for a job means scanning the list, and nothing here stops two rows from naming the same job.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 装備装着マスター
	///
	/// <para>ジョブごとの装備装着上限数に関わるマスターデータクラスです。</para>
	///
	///  @note 車輪の翼用マスターです
	///
	/// </summary>
	public class EquipmentInstallTable : CpMasterTable {

		/// <summary>
		/// Unity-serialized and created empty by the constructor.
		/// </summary>
		[SerializeField]
		protected List<EquipmentInstallData> data_list;

		public EquipmentInstallTable()
		{
			data_list = new List<EquipmentInstallData>();
		}

		public virtual string GetMasterTableName()
		{
			return "equipment_install_m";
		}

		public List<EquipmentInstallData> GetAllData
		{
			// Returns the stored list itself, so callers share one instance.
			get { return data_list; }
		}

		public void AddData(EquipmentInstallData item)
		{
			// No null or duplicate check is made before appending.
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 装備装着データマスター.
		/// </summary>
		[Serializable]
		public class EquipmentInstallData
		{
			/// <summary>
			/// 装備装着データID. <p>
			[CpSerializeField(0, "0")]
			public int equipment_install_id_;
			/// <summary>
			/// ジョブID. <p>
			[CpSerializeField(1, "1")]
			public int job_id_;
			/// <summary>
			/// 装備装着グループ. <p>
			[CpSerializeField(2, "2")]
			public int equipment_install_group_;
			/// <summary>
			/// 削除フラグ. <p>
			[CpSerializeField(3, "3")]
			public int delete_flg_;

			public int  EquipmentInstallId {get{return equipment_install_id_;}}
			/// <summary>
			/// JobId and EquipmentInstallGroup return the two linking columns unchanged.
			/// </summary>
			public int  JobId {get{return job_id_;}}
			public int  EquipmentInstallGroup {get{return equipment_install_group_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
		}
	}
} // namespace SELLEVIK.Chopin

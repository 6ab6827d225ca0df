/*
 * Holds the rows of the "faith_basic_growth_m" master table as FaithBasicGrowthData records,
 * appended by AddData and returned by GetAllData as the live list. Each record ties an int job id
 * at index 1 to nine int stat values, hp through cri, at indices 2 to 10, with the row id at 0 and
 * a flag at 11.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class FaithBasicGrowthTable : CpMasterTable
	{
		[SerializeField]
		protected List<FaithBasicGrowthData> data_list;
		
		public FaithBasicGrowthTable() : base()
		{
			data_list = new List<FaithBasicGrowthData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_basic_growth_m";
		}
		
		public List<FaithBasicGrowthData> GetAllData {
			get { return data_list; }
		}

		public void AddData(FaithBasicGrowthData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class FaithBasicGrowthData
		{
			
			[CpSerializeField(0, "0")]
			public int faith_basic_growth_id_ = 0;
			public int FaithBasicGrowthId                     { get { return faith_basic_growth_id_; } }

			
			/// <summary>
			/// Rows are not keyed by job id here; more than one row per job is kept, and finding a
			/// job's row means scanning GetAllData.
			/// </summary>
			[CpSerializeField(1, "1")]
			public int job_id_ = 0;
			public int JobId                     { get { return job_id_; } }

			
			/// <summary>
			/// The nine stats have the same names and order as the min and max fields of
			/// EquipmentData and the stats of FaithGuestData, and all of them are ints.
			/// </summary>
			[CpSerializeField(2, "2")]
			public int hp_ = 0;
			public int Hp                     { get { return hp_; } }

			
			[CpSerializeField(3, "3")]
			public int str_ = 0;
			public int Str                     { get { return str_; } }

			
			/// <summary>
			/// The trailing underscore in int_ keeps the field a legal C# identifier, since int
			/// alone is a keyword; the property is named Int.
			/// </summary>
			[CpSerializeField(4, "4")]
			public int int_ = 0;
			public int Int                     { get { return int_; } }

			
			[CpSerializeField(5, "5")]
			public int vit_ = 0;
			public int Vit                     { get { return vit_; } }

			
			[CpSerializeField(6, "6")]
			public int mnd_ = 0;
			public int Mnd                     { get { return mnd_; } }

			
			[CpSerializeField(7, "7")]
			public int agi_ = 0;
			public int Agi                     { get { return agi_; } }

			
			[CpSerializeField(8, "8")]
			public int hit_ = 0;
			public int Hit                     { get { return hit_; } }

			
			[CpSerializeField(9, "9")]
			public int dodge_ = 0;
			public int Dodge                     { get { return dodge_; } }

			
			[CpSerializeField(10, "10")]
			public int cri_ = 0;
			public int Cri                     { get { return cri_; } }

			
			[CpSerializeField(11, "11")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

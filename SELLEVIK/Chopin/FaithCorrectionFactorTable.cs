/*
 * Holds the rows of the "faith_correction_factor_m" master table as FaithCorrectionFactorData
 * records, appended by AddData and returned uncopied by GetAllData. Each record holds an int id,
 * an int faith type, nine float values for the stats hp through cri at indices 2 to 10, and an int
 * flag at 11.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class FaithCorrectionFactorTable : CpMasterTable
	{
		[SerializeField]
		protected List<FaithCorrectionFactorData> data_list;
		
		public FaithCorrectionFactorTable() : base()
		{
			data_list = new List<FaithCorrectionFactorData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_correction_factor_m";
		}
		
		public List<FaithCorrectionFactorData> GetAllData {
			get { return data_list; }
		}

		public void AddData(FaithCorrectionFactorData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class FaithCorrectionFactorData
		{
			
			[CpSerializeField(0, "0")]
			public int faith_correction_factor_id_ = 0;
			public int FaithCorrectionFactorId                     { get { return faith_correction_factor_id_; } }

			
			/// <summary>
			/// Faith type is a plain int; the table does not index rows by it, so finding the row
			/// for a type means scanning the list, and duplicate types are kept.
			/// </summary>
			[CpSerializeField(1, "1")]
			public int faith_type_ = 0;
			public int FaithType                     { get { return faith_type_; } }

			
			/// <summary>
			/// Unlike the int stats in FaithBasicGrowthData, these nine are floats that default to
			/// 0f, so a fractional value such as 1.25 is kept as it is.
			/// </summary>
			[CpSerializeField(2, "2")]
			public float hp_ = 0f;
			public float Hp                     { get { return hp_; } }

			
			[CpSerializeField(3, "3")]
			public float str_ = 0f;
			public float Str                     { get { return str_; } }

			
			[CpSerializeField(4, "4")]
			public float int_ = 0f;
			public float Int                     { get { return int_; } }

			
			[CpSerializeField(5, "5")]
			public float vit_ = 0f;
			public float Vit                     { get { return vit_; } }

			
			[CpSerializeField(6, "6")]
			public float mnd_ = 0f;
			public float Mnd                     { get { return mnd_; } }

			
			[CpSerializeField(7, "7")]
			public float agi_ = 0f;
			public float Agi                     { get { return agi_; } }

			
			[CpSerializeField(8, "8")]
			public float hit_ = 0f;
			public float Hit                     { get { return hit_; } }

			
			[CpSerializeField(9, "9")]
			public float dodge_ = 0f;
			public float Dodge                     { get { return dodge_; } }

			
			[CpSerializeField(10, "10")]
			public float cri_ = 0f;
			public float Cri                     { get { return cri_; } }

			
			/// <summary>
			/// The flag stays an int even though the stat fields before it are floats.
			/// </summary>
			[CpSerializeField(11, "11")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

/*
 * Holds the rows of the "faith_guest_m" master table as FaithGuestData records, appended by
 * AddData in call order and returned by GetAllData as the live list. Each record combines an int
 * id, name and description strings, int ids for model, type, role, job and ability group, a level,
 * nine int stats from hp to cri, two thumbnail path strings and an int flag, tagged with indices 0
 * to 20. The record stores its ids as raw ints and does not resolve them against other tables.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class FaithGuestTable : CpMasterTable
	{
		[SerializeField]
		protected List<FaithGuestData> data_list;
		
		public FaithGuestTable() : base()
		{
			data_list = new List<FaithGuestData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_guest_m";
		}
		
		public List<FaithGuestData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// Appends without checks, so duplicate faith_guest_id_ values and null items are stored as
		/// given.
		/// </summary>
		public void AddData(FaithGuestData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class FaithGuestData
		{
			
			[CpSerializeField(0, "0")]
			public int faith_guest_id_ = 0;
			public int FaithGuestId                     { get { return faith_guest_id_; } }

			
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			public string Name                     { get { return name_; } }

			
			[CpSerializeField(2, "2")]
			public string description_ = string.Empty;
			public string Description                     { get { return description_; } }

			
			/// <summary>
			/// The five ids from here to faith_ability_group_ are raw ints that nothing here
			/// resolves; faith_ability_group_ has the same name as the field in FaithAbilityData.
			/// </summary>
			[CpSerializeField(3, "3")]
			public int faith_model_id_ = 0;
			public int FaithModelId                     { get { return faith_model_id_; } }

			
			[CpSerializeField(4, "4")]
			public int faith_type_ = 0;
			public int FaithType                     { get { return faith_type_; } }

			
			[CpSerializeField(5, "5")]
			public int faith_role_id_ = 0;
			public int FaithRoleId                     { get { return faith_role_id_; } }

			
			[CpSerializeField(6, "6")]
			public int job_id_ = 0;
			public int JobId                     { get { return job_id_; } }

			
			[CpSerializeField(7, "7")]
			public int faith_ability_group_ = 0;
			public int FaithAbilityGroup                     { get { return faith_ability_group_; } }

			
			/// <summary>
			/// The level is stored next to fixed stat values at indices 9 to 17; the record does
			/// not work out its stats from the level.
			/// </summary>
			[CpSerializeField(8, "8")]
			public int level_ = 0;
			public int Level                     { get { return level_; } }

			
			/// <summary>
			/// These nine int stats follow the same hp-to-cri order as FaithBasicGrowthData,
			/// shifted from indices 2 to 10 there to 9 to 17 here.
			/// </summary>
			[CpSerializeField(9, "9")]
			public int hp_ = 0;
			public int Hp                     { get { return hp_; } }

			
			[CpSerializeField(10, "10")]
			public int str_ = 0;
			public int Str                     { get { return str_; } }

			
			[CpSerializeField(11, "11")]
			public int int_ = 0;
			public int Int                     { get { return int_; } }

			
			[CpSerializeField(12, "12")]
			public int vit_ = 0;
			public int Vit                     { get { return vit_; } }

			
			[CpSerializeField(13, "13")]
			public int mnd_ = 0;
			public int Mnd                     { get { return mnd_; } }

			
			[CpSerializeField(14, "14")]
			public int agi_ = 0;
			public int Agi                     { get { return agi_; } }

			
			[CpSerializeField(15, "15")]
			public int hit_ = 0;
			public int Hit                     { get { return hit_; } }

			
			[CpSerializeField(16, "16")]
			public int dodge_ = 0;
			public int Dodge                     { get { return dodge_; } }

			
			[CpSerializeField(17, "17")]
			public int cri_ = 0;
			public int Cri                     { get { return cri_; } }

			
			/// <summary>
			/// Two paths are kept, thumb_path_ and small_thumb_path_, both defaulting to
			/// string.Empty; EquipmentData calls its small path thumb_small_path_, so the word
			/// order differs between the tables.
			/// </summary>
			[CpSerializeField(18, "18")]
			public string thumb_path_ = string.Empty;
			public string ThumbPath                     { get { return thumb_path_; } }

			
			[CpSerializeField(19, "19")]
			public string small_thumb_path_ = string.Empty;
			public string SmallThumbPath                     { get { return small_thumb_path_; } }

			
			/// <summary>
			/// The int flag is stored as given, and GetAllData still returns the row whatever its
			/// value.
			/// </summary>
			[CpSerializeField(20, "20")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

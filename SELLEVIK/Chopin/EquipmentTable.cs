/*
 * Holds the rows of the "equipment_m" master table as a list of EquipmentData records, which
 * AddData fills in call order and GetAllData returns as that same list. Each record mixes int and
 * string fields, every one tagged with CpSerializeField and an index from 0 to 43, and read-only
 * properties give access to them. Fields 0 to 35 are each followed by their own property, while
 * fields 36 to 43 are declared together and their properties are listed after DeleteFlg. The class
 * does no lookup, validation or filtering.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class EquipmentTable : CpMasterTable
	{
		/// <summary>
		/// Unity serializes this protected list; it starts empty so GetAllData does not return null
		/// on a new table.
		/// </summary>
		[SerializeField]
		protected List<EquipmentData> data_list;
		
		public EquipmentTable() : base()
		{
			data_list = new List<EquipmentData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "equipment_m";
		}
		
		/// <summary>
		/// Gives out the live list, so changes made through it show up in the table.
		/// </summary>
		public List<EquipmentData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// No duplicate or null check; items are stored in the order the calls are made.
		/// </summary>
		public void AddData(EquipmentData item) { 
			data_list.Add(item);
		}
	
		/// <summary>
		/// Among the record types in these tables, only EquipmentData also carries CpLuaClass.
		/// </summary>
		[System.Serializable]
		[CpLuaClass]
		public class EquipmentData
		{
			
			[CpSerializeField(0, "0")]
			public int equipment_id_ = 0;
			public int EquipmentId                     { get { return equipment_id_; } }

			
			/// <summary>
			/// String fields start as string.Empty rather than null, so a record that never gets a
			/// name still yields an empty string.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			public string Name                     { get { return name_; } }

			
			[CpSerializeField(2, "2")]
			public int equipment_prefab_id_ = 0;
			public int EquipmentPrefabId                     { get { return equipment_prefab_id_; } }

			
			[CpSerializeField(3, "3")]
			public string description_ = string.Empty;
			public string Description                     { get { return description_; } }

			
			[CpSerializeField(4, "4")]
			public int parameter_level_ = 0;
			public int ParameterLevel                     { get { return parameter_level_; } }

			
			[CpSerializeField(5, "5")]
			public int equipment_type_ = 0;
			public int EquipmentType                     { get { return equipment_type_; } }

			
			[CpSerializeField(6, "6")]
			public int equipment_kind_ = 0;
			public int EquipmentKind                     { get { return equipment_kind_; } }

			
			[CpSerializeField(7, "7")]
			public int equipment_position_ = 0;
			public int EquipmentPosition                     { get { return equipment_position_; } }

			
			[CpSerializeField(8, "8")]
			public int equipment_install_group_ = 0;
			public int EquipmentInstallGroup                     { get { return equipment_install_group_; } }

			
			[CpSerializeField(9, "9")]
			public int tribe_id_ = 0;
			public int TribeId                     { get { return tribe_id_; } }

			
			[CpSerializeField(10, "10")]
			public int gender_id_ = 0;
			public int GenderId                     { get { return gender_id_; } }

			
			[CpSerializeField(11, "11")]
			public int model_type_ = 0;
			public int ModelType                     { get { return model_type_; } }

			
			[CpSerializeField(12, "12")]
			public int rarity_id_ = 0;
			public int RarityId                     { get { return rarity_id_; } }

			
			[CpSerializeField(13, "13")]
			public int equipping_flag_ = 0;
			public int EquippingFlag                     { get { return equipping_flag_; } }

			
			/// <summary>
			/// Nine stats follow as min fields at indices 14 to 22, with matching max fields at 23
			/// to 31 in the same order, so a stat's max index is its min index plus 9: min_str_ is
			/// 15 and max_str_ is 24. Values are kept as given, and nothing here enforces that a
			/// min is no greater than its max.
			/// </summary>
			[CpSerializeField(14, "14")]
			public int min_hp_ = 0;
			public int MinHp                     { get { return min_hp_; } }

			
			[CpSerializeField(15, "15")]
			public int min_str_ = 0;
			public int MinStr                     { get { return min_str_; } }

			
			[CpSerializeField(16, "16")]
			public int min_int_ = 0;
			public int MinInt                     { get { return min_int_; } }

			
			[CpSerializeField(17, "17")]
			public int min_vit_ = 0;
			public int MinVit                     { get { return min_vit_; } }

			
			[CpSerializeField(18, "18")]
			public int min_mnd_ = 0;
			public int MinMnd                     { get { return min_mnd_; } }

			
			[CpSerializeField(19, "19")]
			public int min_agi_ = 0;
			public int MinAgi                     { get { return min_agi_; } }

			
			[CpSerializeField(20, "20")]
			public int min_hit_ = 0;
			public int MinHit                     { get { return min_hit_; } }

			
			[CpSerializeField(21, "21")]
			public int min_dodge_ = 0;
			public int MinDodge                     { get { return min_dodge_; } }

			
			[CpSerializeField(22, "22")]
			public int min_cri_ = 0;
			public int MinCri                     { get { return min_cri_; } }

			
			[CpSerializeField(23, "23")]
			public int max_hp_ = 0;
			public int MaxHp                     { get { return max_hp_; } }

			
			[CpSerializeField(24, "24")]
			public int max_str_ = 0;
			public int MaxStr                     { get { return max_str_; } }

			
			[CpSerializeField(25, "25")]
			public int max_int_ = 0;
			public int MaxInt                     { get { return max_int_; } }

			
			[CpSerializeField(26, "26")]
			public int max_vit_ = 0;
			public int MaxVit                     { get { return max_vit_; } }

			
			[CpSerializeField(27, "27")]
			public int max_mnd_ = 0;
			public int MaxMnd                     { get { return max_mnd_; } }

			
			[CpSerializeField(28, "28")]
			public int max_agi_ = 0;
			public int MaxAgi                     { get { return max_agi_; } }

			
			[CpSerializeField(29, "29")]
			public int max_hit_ = 0;
			public int MaxHit                     { get { return max_hit_; } }

			
			[CpSerializeField(30, "30")]
			public int max_dodge_ = 0;
			public int MaxDodge                     { get { return max_dodge_; } }

			
			[CpSerializeField(31, "31")]
			public int max_cri_ = 0;
			public int MaxCri                     { get { return max_cri_; } }

			
			/// <summary>
			/// After the nine max stats, index 32 goes back to single fields that do not come in
			/// pairs.
			/// </summary>
			[CpSerializeField(32, "32")]
			public int spent_type_ = 0;
			public int SpentType                     { get { return spent_type_; } }

			
			[CpSerializeField(33, "33")]
			public int equipment_element_group_ = 0;
			public int EquipmentElementGroup                     { get { return equipment_element_group_; } }

			
			[CpSerializeField(34, "34")]
			public string thumb_path_ = string.Empty;
			public string ThumbPath                     { get { return thumb_path_; } }

			
			/// <summary>
			/// Field 35 is followed directly by fields 36 to 43, and the properties for all of
			/// these, DeleteFlg included, come after field 43; the property order differs from the
			/// field order, but the index sequence has no gap.
			/// </summary>
			[CpSerializeField(35, "35")]
			public int delete_flg_ = 0;
			/// <summary>
			/// The six resist fields have no initializer, but as ints they still start at 0, like
			/// the fields above that write = 0.
			/// </summary>
			[CpSerializeField(36, "36")]
			public int resist_fire_;
			[CpSerializeField(37, "37")]
			public int resist_ice_;
			[CpSerializeField(38, "38")]
			public int resist_wind_;
			[CpSerializeField(39, "39")]
			public int resist_thunder_;
			[CpSerializeField(40, "40")]
			public int resist_light_;
			[CpSerializeField(41, "41")]
			public int resist_dark_;
			/// <summary>
			/// Unlike the int fields around it, this string is given string.Empty explicitly, so it
			/// is not null before it is assigned.
			/// </summary>
			[CpSerializeField(42, "42")]
			public string thumb_small_path_ = string.Empty;
			[CpSerializeField(43, "43")]
			public int equipment_limitbreak_type_;
			/// <summary>
			/// Returns the raw int; neither the record nor the table skips rows because of it.
			/// </summary>
			public int DeleteFlg                     { get { return delete_flg_; } }

			/// <summary>
			/// These getters map one to one onto fields 36 to 43 and are read-only, while the
			/// fields behind them stay public and writable.
			/// </summary>
			public int ResistFire { get { return resist_fire_; } }
			public int ResistIce { get { return resist_ice_; } }
			public int ResistWind { get { return resist_wind_; } }
			public int ResistThunder { get { return resist_thunder_; } }
			public int ResistLight { get { return resist_light_; } }
			public int ResistDark { get { return resist_dark_; } }
			public string ThumbSmallPath { get { return thumb_small_path_; } }
			public int EquipmentLimitbreakType { get { return equipment_limitbreak_type_; } }
		}
	}
}

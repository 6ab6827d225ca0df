/*
 * Holds the rows of the "faith_ability_m" master table as FaithAbilityData records in a list,
 * appended in call order by AddData and handed out uncopied by GetAllData. Each record is ten ints
 * tagged with indices 0 to 9: an id, a slot number, a group, an ability type and id, a learn type,
 * a target triple and a flag. Nothing here groups the rows or resolves the ids they hold.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class FaithAbilityTable : CpMasterTable
	{
		[SerializeField]
		protected List<FaithAbilityData> data_list;
		
		public FaithAbilityTable() : base()
		{
			data_list = new List<FaithAbilityData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_ability_m";
		}
		
		public List<FaithAbilityData> GetAllData {
			get { return data_list; }
		}

		public void AddData(FaithAbilityData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class FaithAbilityData
		{
			
			[CpSerializeField(0, "0")]
			public int faith_ability_id_ = 0;
			public int FaithAbilityId                     { get { return faith_ability_id_; } }

			
			/// <summary>
			/// Slot number and group are plain ints, and nothing checks that they are unique, so
			/// several rows may share a group or a slot.
			/// </summary>
			[CpSerializeField(1, "1")]
			public int slot_no_ = 0;
			public int SlotNo                     { get { return slot_no_; } }

			
			[CpSerializeField(2, "2")]
			public int faith_ability_group_ = 0;
			public int FaithAbilityGroup                     { get { return faith_ability_group_; } }

			
			[CpSerializeField(3, "3")]
			public int ability_type_ = 0;
			public int AbilityType                     { get { return ability_type_; } }

			
			[CpSerializeField(4, "4")]
			public int ability_id_ = 0;
			public int AbilityId                     { get { return ability_id_; } }

			
			[CpSerializeField(5, "5")]
			public int learn_type_ = 0;
			public int LearnType                     { get { return learn_type_; } }

			
			/// <summary>
			/// Category id, id and number form one target triple at indices 6 to 8, laid out like
			/// each asset slot in EquipmentLimitbreakData.
			/// </summary>
			[CpSerializeField(6, "6")]
			public int target_category_id_ = 0;
			public int TargetCategoryId                     { get { return target_category_id_; } }

			
			[CpSerializeField(7, "7")]
			public int target_id_ = 0;
			public int TargetId                     { get { return target_id_; } }

			
			[CpSerializeField(8, "8")]
			public int target_number_ = 0;
			public int TargetNumber                     { get { return target_number_; } }

			
			[CpSerializeField(9, "9")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

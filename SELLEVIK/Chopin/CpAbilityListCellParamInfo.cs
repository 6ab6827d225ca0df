/*
 * Holds the data one ability-list row shows: equipment id, list index, attribute and position,
 * plus two AbilityInfo slots. The slots' fields are exposed through flat read-only properties.
 * Integer fields default to -1, which the controller reads as no attribute or position icon and,
 * for the equipment id, as an invalid cell.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpAbilityListCellParamInfo
	{
		private AbilityInfo ability1_, ability2_;
		private int item_info_ = -1;
		private int item_index_ = -1;
		private int attribute_ = -1;
		private int item_type_ = -1;

		/// <summary>
		/// The position argument becomes EquipPosition, which the controller uses directly as an
		/// index into its position and position-background icon lists.
		/// </summary>
		public CpAbilityListCellParamInfo( int position )
		{
			item_type_ = position;
		}
		public int EquipmentId {
			get { return item_info_; }
			set { item_info_ = value; }
		}
		public int EquipmentIndex
		{
			get { return item_index_; }
			set { item_index_ = value; }
		}

		public int Attribute {
			get { return attribute_; }
			set { attribute_ = value; }
		}

		
		public int EquipPosition {
			get { return item_type_; }
			set { item_type_ = value; }
		}

		/// Ability 1
		public AbilityInfo Ability1 {
			get { return ability1_; }
			set { ability1_ = value; }
		}

		/// <summary>
		/// Ability1 must be assigned before any of these read-through properties is used; while it
		/// is unassigned, reading them throws a NullReferenceException.
		/// </summary>
		public int AbilityId1 {
			get { return ability1_.AbilityId; }
		}
		
		public int AbilityStatusId1 {
			get { return ability1_.AbilityStatusId; }
		}
		
		public string AbilityLevel1 {
			get { return ability1_.AbilityLevel; }
		}
		
		public string AbilityName1 {
			get { return ability1_.AbilityName; }
		}
		
		public string AbilityDescription1 {
			get { return ability1_.AbilityDescription; }
		}



		/// Ability 2
		public AbilityInfo Ability2 {
			get { return ability2_; }
			set { ability2_ = value; }
		}

		/// <summary>
		/// The same applies here: Ability2 must be assigned before these are read.
		/// </summary>
		public int AbilityId2 {
			get { return ability2_.AbilityId; }
		}
		
		public int AbilityStatusId2 {
			get { return ability2_.AbilityStatusId; }
		}
		
		public string AbilityLevel2 {
			get { return ability2_.AbilityLevel; }
		}
		
		public string AbilityName2 {
			get { return ability2_.AbilityName; }
		}
		
		public string AbilityDescription2 {
			get { return ability2_.AbilityDescription; }
		}

		public class AbilityInfo
		{
			/// <summary>
			/// An id of 0 keeps the slot hidden, since the cell's Layout shows a slot only for ids
			/// above 0.
			/// </summary>
			private int ability_id_ = 0;
			private int ability_status_id_ = 0;
			private string ability_level_ = string.Empty;
			private string ability_name_ = string.Empty;
			private string ability_description_ = string.Empty;
		
			public int AbilityId {
				get { return ability_id_; }
				set { ability_id_ = value; }
			}
		
			public int AbilityStatusId {
				get { return ability_status_id_; }
				set { ability_status_id_ = value; }
			}
		
			public string AbilityLevel {
				get { return ability_level_; }
				set { ability_level_ = value; }
			}
		
			public string AbilityName {
				get { return ability_name_; }
				set { ability_name_ = value; }
			}
		
			public string AbilityDescription {
				get { return ability_description_; }
				set { ability_description_ = value; }
			}
		}
	}
}

/*
 * Holds the rows of one table as a list of AiAbilitySlotData records, each a slot id with a
 * description. AddData appends rows in order, and GetAllData returns the live list.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	////////////////////////////////////////////////////////////////////
	// AIアビリティ設定用の枠
	////////////////////////////////////////////////////////////////////
	public class AiAbilitySlotTable : CpMasterTable
	{
		/// <summary>
		/// Created empty in the constructor; Unity serialization may also assign it.
		/// </summary>
		[UnityEngine.SerializeField]
		protected System.Collections.Generic.List<AiAbilitySlotData> data_list;

		[Serializable, CpLuaClass ("AiAbilitySlotData")]
		public class AiAbilitySlotData
		{
			/// <summary>
			/// Only two columns exist here, at indices 0 and 1, and there are no time or user
			/// stamps.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int slot_id_;
			[CpSerializeField(1, "1")]
			public string description_ = string.Empty;

			public int SlotId { get { return slot_id_;} }
			public string Description { get { return description_;} }
		}


		public AiAbilitySlotTable ()
		{
			data_list = new System.Collections.Generic.List<AiAbilitySlotData> ();
		}

		public virtual string GetMasterTableName ()
		{
			return "ai_ability_slot_t";
		}

		public System.Collections.Generic.List<AiAbilitySlotData> GetAllData
		{
			get
			{
				return data_list;
			}
		}

		/// <summary>
		/// Repeated slot_id_ values are kept side by side, and nothing here looks rows up by id.
		/// </summary>
		public void AddData(AiAbilitySlotData item)
		{
			data_list.Add(item);
		}
	}
}

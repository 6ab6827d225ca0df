/*
 * Stores FieldGimmickData rows that carry a dungeon id, a condition id, an action id, display and
 * look settings, and a delete flag. Rows go in through AddData, which appends to data_list in call
 * order, and come out through GetAllData, which returns that list itself. The condition and action
 * ids are stored as plain ints; this class never matches them to rows of the conditions or action
 * tables.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FieldGimmickTable : CpMasterTable
	{
		[System.Serializable]
		public class FieldGimmickData
		{
			[CpSerializeField( 0, "0" )] public int field_gimmick_id_ = 0;
			public int FieldGimmickId { get { return field_gimmick_id_; } }

			[CpSerializeField( 1, "1" )] public int dungeon_id_ = 0;
			public int DungeonId { get { return dungeon_id_; } }

			[CpSerializeField( 2, "2" )] public int condition_id_ = 0;
			public int ConditionId { get { return condition_id_; } }

			[CpSerializeField( 3, "3" )] public int display_type_ = 0;
			public int DisplayType { get { return display_type_; } }

			[CpSerializeField( 4, "4" )] public int display_value_one_ = 0;
			public int DisplayValueOne { get { return display_value_one_; } }

			[CpSerializeField( 5, "5" )] public int display_value_two_ = 0;
			public int DisplayValueTwo { get { return display_value_two_; } }

			[CpSerializeField( 6, "6" )] public int action_id_ = 0;
			public int ActionId { get { return action_id_; } }

			/// <summary>
			/// An int, not a bool, like the delete flag; any meaning of its values is left to
			/// whoever reads it.
			/// </summary>
			[CpSerializeField( 7, "7" )] public int action_lot_flg_ = 0;
			public int ActionLotFlg { get { return action_lot_flg_; } }

			[CpSerializeField( 8, "8" )] public int look_type_ = 0;
			public int LookType { get { return look_type_; } }

			[CpSerializeField( 9, "9" )] public int look_id_ = 0;
			public int LookId { get { return look_id_; } }

			[CpSerializeField( 10, "10" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FieldGimmickData> data_list;
		public FieldGimmickTable()
		{
			data_list = new System.Collections.Generic.List<FieldGimmickData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "field_gimmick_m";
		}
		
		/// <summary>
		/// No copy is made, so edits by callers are seen by every later reader.
		/// </summary>
		public System.Collections.Generic.List<FieldGimmickData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FieldGimmickData item )
		{
			data_list.Add( item );
		}
	}
}

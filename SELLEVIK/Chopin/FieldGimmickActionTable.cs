/*
 * Stores FieldGimmickActionData rows. Each pairs an action group id, lot and priority numbers and
 * an action type id with up to two int values and one string value. AddData appends rows in
 * arrival order and GetAllData returns that same list. Nothing here groups rows by
 * action_group_id_ or orders them by priority_.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FieldGimmickActionTable : CpMasterTable
	{
		[System.Serializable]
		public class FieldGimmickActionData
		{
			[CpSerializeField( 0, "0" )] public int field_gimmick_action_id_ = 0;
			public int FieldGimmickActionId { get { return field_gimmick_action_id_; } }

			[CpSerializeField( 1, "1" )] public int action_group_id_ = 0;
			public int ActionGroupId { get { return action_group_id_; } }

			[CpSerializeField( 2, "2" )] public int lot_ = 0;
			public int Lot { get { return lot_; } }

			[CpSerializeField( 3, "3" )] public int priority_ = 0;
			public int Priority { get { return priority_; } }

			[CpSerializeField( 4, "4" )] public int action_type_id_ = 0;
			public int ActionTypeId { get { return action_type_id_; } }

			/// <summary>
			/// Values one and two are ints and the string value is separate, all defaulting to 0 or
			/// empty; which of them matter for a given action type is not decided in this class.
			/// </summary>
			[CpSerializeField( 5, "5" )] public int action_value_one_ = 0;
			public int ActionValueOne { get { return action_value_one_; } }

			[CpSerializeField( 6, "6" )] public int action_value_two_ = 0;
			public int ActionValueTwo { get { return action_value_two_; } }

			[CpSerializeField( 7, "7" )] public string action_value_string_ = string.Empty;
			public string ActionValueString { get { return action_value_string_; } }

			[CpSerializeField( 8, "8" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FieldGimmickActionData> data_list;
		public FieldGimmickActionTable()
		{
			data_list = new System.Collections.Generic.List<FieldGimmickActionData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "field_gimmick_action_m";
		}
		
		public System.Collections.Generic.List<FieldGimmickActionData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FieldGimmickActionData item )
		{
			data_list.Add( item );
		}
	}
}

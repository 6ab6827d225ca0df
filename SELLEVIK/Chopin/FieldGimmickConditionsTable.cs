/*
 * Holds FieldGimmickConditionsData rows: an id, a condition type, two float values and a delete
 * flag. The constructor creates data_list, AddData appends to it with no duplicate check, and
 * GetAllData hands back the same list object.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FieldGimmickConditionsTable : CpMasterTable
	{
		[System.Serializable]
		public class FieldGimmickConditionsData
		{
			[CpSerializeField( 0, "0" )] public int field_gimmick_conditions_id_ = 0;
			public int FieldGimmickConditionsId { get { return field_gimmick_conditions_id_; } }

			[CpSerializeField( 1, "1" )] public int condition_type_ = 0;
			public int ConditionType { get { return condition_type_; } }

			/// <summary>
			/// Unlike the int values in the action and gimmick tables, both condition values are
			/// floats starting at 0.0f.
			/// </summary>
			[CpSerializeField( 2, "2" )] public float condition_value_one_ = 0.0f;
			public float ConditionValueOne { get { return condition_value_one_; } }

			[CpSerializeField( 3, "3" )] public float condition_value_two_ = 0.0f;
			public float ConditionValueTwo { get { return condition_value_two_; } }

			[CpSerializeField( 4, "4" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FieldGimmickConditionsData> data_list;
		public FieldGimmickConditionsTable()
		{
			data_list = new System.Collections.Generic.List<FieldGimmickConditionsData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "field_gimmick_conditions_m";
		}
		
		/// <summary>
		/// Returns the live list; the table keeps no index, so finding a condition by id is a
		/// linear scan.
		/// </summary>
		public System.Collections.Generic.List<FieldGimmickConditionsData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FieldGimmickConditionsData item )
		{
			data_list.Add( item );
		}
	}
}

/*
 * Stores FaithRoleData rows, each with an id, two strings and an AI id, in a list that AddData
 * grows and GetAllData exposes directly. The constructor makes the list, so a table that never
 * received rows returns an empty list rather than null.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FaithRoleTable : CpMasterTable
	{
		[System.Serializable]
		public class FaithRoleData
		{
			[CpSerializeField( 0, "0" )] public int faith_role_id_ = 0;
			public int FaithRoleId { get { return faith_role_id_; } }

			[CpSerializeField( 1, "1" )] public string name_ = string.Empty;
			public string Name { get { return name_; } }

			[CpSerializeField( 2, "2" )] public string description_ = string.Empty;
			public string Description { get { return description_; } }

			/// <summary>
			/// Kept as a bare int; nothing in this table resolves it against another table.
			/// </summary>
			[CpSerializeField( 3, "3" )] public int faith_ai_id_ = 0;
			public int FaithAiId { get { return faith_ai_id_; } }

			[CpSerializeField( 4, "4" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FaithRoleData> data_list;
		public FaithRoleTable()
		{
			data_list = new System.Collections.Generic.List<FaithRoleData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_role_m";
		}
		
		public System.Collections.Generic.List<FaithRoleData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FaithRoleData item )
		{
			data_list.Add( item );
		}
	}
}

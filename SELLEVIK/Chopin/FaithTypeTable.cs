/*
 * Keeps faith_type_m rows as FaithTypeData objects, each an id, a name, a description and a delete
 * flag, in data_list. AddData appends without checks and GetAllData returns the list itself, so
 * all callers share one set of rows.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FaithTypeTable : CpMasterTable
	{
		[System.Serializable]
		public class FaithTypeData
		{
			[CpSerializeField( 0, "0" )] public int faith_type_id_ = 0;
			public int FaithTypeId { get { return faith_type_id_; } }

			[CpSerializeField( 1, "1" )] public string name_ = string.Empty;
			public string Name { get { return name_; } }

			[CpSerializeField( 2, "2" )] public string description_ = string.Empty;
			public string Description { get { return description_; } }

			[CpSerializeField( 3, "3" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FaithTypeData> data_list;
		public FaithTypeTable()
		{
			data_list = new System.Collections.Generic.List<FaithTypeData>();
		}
		
		public virtual string GetMasterTableName()
		{
			// Fixed key for this table; every instance returns the same string.
			return "faith_type_m";
		}
		
		public System.Collections.Generic.List<FaithTypeData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FaithTypeData item )
		{
			data_list.Add( item );
		}
	}
}

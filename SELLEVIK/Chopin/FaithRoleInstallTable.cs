/*
 * Keeps the faith_role_install_m rows in memory: AddData appends each FaithRoleInstallData to
 * data_list, which the constructor creates empty, and GetAllData returns that same list. Nothing
 * here checks for duplicate ids or drops rows whose delete flag is set.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FaithRoleInstallTable : CpMasterTable
	{
		[System.Serializable]
		public class FaithRoleInstallData
		{
			[CpSerializeField( 0, "0" )] public int faith_role_install_id_ = 0;
			public int FaithRoleInstallId { get { return faith_role_install_id_; } }

			[CpSerializeField( 1, "1" )] public int faith_role_id_ = 0;
			public int FaithRoleId { get { return faith_role_id_; } }

			[CpSerializeField( 2, "2" )] public int faith_role_install_group_ = 0;
			public int FaithRoleInstallGroup { get { return faith_role_install_group_; } }

			[CpSerializeField( 3, "3" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FaithRoleInstallData> data_list;
		public FaithRoleInstallTable()
		{
			data_list = new System.Collections.Generic.List<FaithRoleInstallData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_role_install_m";
		}
		
		/// <summary>
		/// Callers get the live list, so sorting it or removing from it alters the table for every
		/// other reader.
		/// </summary>
		public System.Collections.Generic.List<FaithRoleInstallData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FaithRoleInstallData item )
		{
			data_list.Add( item );
		}
	}
}

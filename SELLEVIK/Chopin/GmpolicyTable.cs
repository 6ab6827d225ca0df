/*
 * Keeps GmpolicyData rows, each a title, a detail text, a device type, creation and update times
 * with int user ids, and a delete flag. The constructor creates data_list, AddData appends each
 * row without checking for repeats or null, and GetAllData returns the list itself.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class GmpolicyTable : CpMasterTable
	{
		[System.Serializable]
		public class GmpolicyData
		{
			[CpSerializeField( 0, "0" )] public int gmpolicy_id_ = 0;
			public int GmpolicyId { get { return gmpolicy_id_; } }

			[CpSerializeField( 1, "1" )] public string gmpolicy_title_ = string.Empty;
			public string GmpolicyTitle { get { return gmpolicy_title_; } }

			[CpSerializeField( 2, "2" )] public string gmpolicy_detail_ = string.Empty;
			public string GmpolicyDetail { get { return gmpolicy_detail_; } }

			/// <summary>
			/// An int with no filtering here; rows for every device type sit in the same list.
			/// </summary>
			[CpSerializeField( 3, "3" )] public int device_type_ = 0;
			public int DeviceType { get { return device_type_; } }

			[CpSerializeField( 4, "4" )] public long create_time_ = 0;
			public long CreateTime { get { return create_time_; } }

			[CpSerializeField( 5, "5" )] public int create_user_id_ = 0;
			public int CreateUserId { get { return create_user_id_; } }

			[CpSerializeField( 6, "6" )] public long update_time_ = 0;
			public long UpdateTime { get { return update_time_; } }

			[CpSerializeField( 7, "7" )] public int update_user_id_ = 0;
			public int UpdateUserId { get { return update_user_id_; } }

			[CpSerializeField( 8, "8" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<GmpolicyData> data_list;
		public GmpolicyTable()
		{
			data_list = new System.Collections.Generic.List<GmpolicyData>();
		}
		
		/// <summary>
		/// Virtual and returning a fixed key; a subclass can return a different name.
		/// </summary>
		public virtual string GetMasterTableName()
		{
			return "gmpolicy_m";
		}
		
		public System.Collections.Generic.List<GmpolicyData> GetAllData
		{
			get { return data_list; }
		}
		
		/// <summary>
		/// Appending a row whose id already exists leaves both rows in the list.
		/// </summary>
		public void AddData( GmpolicyData item )
		{
			data_list.Add( item );
		}
	}
}

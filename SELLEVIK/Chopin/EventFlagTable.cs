/*
 * Holds the rows of the "event_flag_m" master table as EventFlagData records in a list; AddData
 * appends to it and GetAllData returns it without copying. Each record pairs an int id and a
 * string key with creation and update fields and an int flag, tagged with indices 0 to 6.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class EventFlagTable : CpMasterTable
	{
		[SerializeField]
		protected List<EventFlagData> data_list;
		
		public EventFlagTable() : base()
		{
			data_list = new List<EventFlagData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "event_flag_m";
		}
		
		/// <summary>
		/// An empty table gives the empty list made in the constructor, not null.
		/// </summary>
		public List<EventFlagData> GetAllData {
			get { return data_list; }
		}

		public void AddData(EventFlagData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class EventFlagData
		{
			
			[CpSerializeField(0, "0")]
			public int event_flag_id_ = 0;
			public int EventFlagId                     { get { return event_flag_id_; } }

			
			[CpSerializeField(1, "1")]
			public string search_key_ = string.Empty;
			public string SearchKey                     { get { return search_key_; } }

			
			/// <summary>
			/// The two time fields are longs, not ints, so values beyond the int range are kept
			/// whole; the code gives them no unit.
			/// </summary>
			[CpSerializeField(2, "2")]
			public long create_time_ = 0;
			public long CreateTime                     { get { return create_time_; } }

			
			/// <summary>
			/// Both user id fields are strings that start as string.Empty, not null.
			/// </summary>
			[CpSerializeField(3, "3")]
			public string create_user_id_ = string.Empty;
			public string CreateUserId                     { get { return create_user_id_; } }

			
			[CpSerializeField(4, "4")]
			public long update_time_ = 0;
			public long UpdateTime                     { get { return update_time_; } }

			
			[CpSerializeField(5, "5")]
			public string update_user_id_ = string.Empty;
			public string UpdateUserId                     { get { return update_user_id_; } }

			
			/// <summary>
			/// The int flag is not used for filtering here, so rows with any value stay in the
			/// list.
			/// </summary>
			[CpSerializeField(6, "6")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

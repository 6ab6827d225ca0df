/*
 * Holds FusionEventData rows, each with an event type, a float magnification, a message, open and
 * close times, audit times with user ids, and a delete flag. AddData appends to data_list and
 * GetAllData returns that list. No code here compares the open and close times with the current
 * time, so every row is returned whether or not it is inside its window.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FusionEventTable : CpMasterTable
	{
		[System.Serializable]
		public class FusionEventData
		{
			[CpSerializeField( 0, "0" )] public int fusion_event_id_ = 0;
			public int FusionEventId { get { return fusion_event_id_; } }

			[CpSerializeField( 1, "1" )] public int event_type_ = 0;
			public int EventType { get { return event_type_; } }

			/// <summary>
			/// The only float in the row, defaulting to 0 rather than 1.
			/// </summary>
			[CpSerializeField( 2, "2" )] public float magnification_ = 0;
			public float Magnification { get { return magnification_; } }

			[CpSerializeField( 3, "3" )] public string message_ = string.Empty;
			public string Message { get { return message_; } }

			/// <summary>
			/// Open and close times are longs defaulting to 0; this class does not check that open
			/// comes before close.
			/// </summary>
			[CpSerializeField( 4, "4" )] public long open_date_time_ = 0;
			public long OpenDateTime { get { return open_date_time_; } }

			[CpSerializeField( 5, "5" )] public long close_date_time_ = 0;
			public long CloseDateTime { get { return close_date_time_; } }

			[CpSerializeField( 6, "6" )] public long create_time_ = 0;
			public long CreateTime { get { return create_time_; } }

			[CpSerializeField( 7, "7" )] public string create_user_id_ = string.Empty;
			public string CreateUserId { get { return create_user_id_; } }

			[CpSerializeField( 8, "8" )] public long update_time_ = 0;
			public long UpdateTime { get { return update_time_; } }

			[CpSerializeField( 9, "9" )] public string update_user_id_ = string.Empty;
			public string UpdateUserId { get { return update_user_id_; } }

			[CpSerializeField( 10, "10" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FusionEventData> data_list;
		public FusionEventTable()
		{
			data_list = new System.Collections.Generic.List<FusionEventData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "fusion_event_m";
		}
		
		public System.Collections.Generic.List<FusionEventData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FusionEventData item )
		{
			data_list.Add( item );
		}
	}
}

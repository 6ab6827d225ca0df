/*
 * Holds the rows of the "event_point_m" master table as EventPointData records in a list, which
 * AddData appends to in call order and GetAllData returns as the live list. Each record has an int
 * id, three strings and an int flag, tagged with indices 0 to 4.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class EventPointTable : CpMasterTable
	{
		[SerializeField]
		protected List<EventPointData> data_list;
		
		public EventPointTable() : base()
		{
			data_list = new List<EventPointData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "event_point_m";
		}
		
		public List<EventPointData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// Adds without any check, so two records with the same event_point_id_ can both be stored.
		/// </summary>
		public void AddData(EventPointData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class EventPointData
		{
			
			[CpSerializeField(0, "0")]
			public int event_point_id_ = 0;
			public int EventPointId                     { get { return event_point_id_; } }

			
			/// <summary>
			/// All three text fields default to string.Empty, so reading Name, ThumbPath or
			/// Description on a record that was never filled gives an empty string, not null.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			public string Name                     { get { return name_; } }

			
			[CpSerializeField(2, "2")]
			public string thumb_path_ = string.Empty;
			public string ThumbPath                     { get { return thumb_path_; } }

			
			[CpSerializeField(3, "3")]
			public string description_ = string.Empty;
			public string Description                     { get { return description_; } }

			
			[CpSerializeField(4, "4")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

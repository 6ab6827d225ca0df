/*
 * Holds the rows of the "faith_limitbreak_m" master table as FaithLimitbreakData records, appended
 * by AddData and returned uncopied by GetAllData. Each record has an int id, name and description
 * strings, a use type, a target id, an int count, a thumbnail path and an int flag, tagged with
 * indices 0 to 7.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class FaithLimitbreakTable : CpMasterTable
	{
		[SerializeField]
		protected List<FaithLimitbreakData> data_list;
		
		public FaithLimitbreakTable() : base()
		{
			data_list = new List<FaithLimitbreakData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_limitbreak_m";
		}
		
		public List<FaithLimitbreakData> GetAllData {
			get { return data_list; }
		}

		public void AddData(FaithLimitbreakData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class FaithLimitbreakData
		{
			
			[CpSerializeField(0, "0")]
			public int faith_limitbreak_id_ = 0;
			public int FaithLimitbreakId                     { get { return faith_limitbreak_id_; } }

			
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			public string Name                     { get { return name_; } }

			
			[CpSerializeField(2, "2")]
			public string description_ = string.Empty;
			public string Description                     { get { return description_; } }

			
			[CpSerializeField(3, "3")]
			public int use_type_ = 0;
			public int UseType                     { get { return use_type_; } }

			
			/// <summary>
			/// Use type and target id are raw ints stored as given; the record does not interpret
			/// them.
			/// </summary>
			[CpSerializeField(4, "4")]
			public int target_id_ = 0;
			public int TargetId                     { get { return target_id_; } }

			
			/// <summary>
			/// An int that defaults to 0, with no lower or upper bound checked here.
			/// </summary>
			[CpSerializeField(5, "5")]
			public int limitbreak_up_number_ = 0;
			public int LimitbreakUpNumber                     { get { return limitbreak_up_number_; } }

			
			[CpSerializeField(6, "6")]
			public string thumb_path_ = string.Empty;
			public string ThumbPath                     { get { return thumb_path_; } }

			
			/// <summary>
			/// As in the other tables, the flag is the last field and does not affect what
			/// GetAllData returns.
			/// </summary>
			[CpSerializeField(7, "7")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

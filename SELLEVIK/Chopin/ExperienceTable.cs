/*
 * Holds the rows of the "experience_m" master table as ExperienceData records, appended by AddData
 * and returned by GetAllData as the same list. Each record is four ints and a flag, tagged with
 * indices 0 to 4. Finding a row by type or level means scanning the list that GetAllData returns.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class ExperienceTable : CpMasterTable
	{
		[SerializeField]
		protected List<ExperienceData> data_list;
		
		public ExperienceTable() : base()
		{
			data_list = new List<ExperienceData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "experience_m";
		}
		
		public List<ExperienceData> GetAllData {
			get { return data_list; }
		}

		public void AddData(ExperienceData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class ExperienceData
		{
			
			[CpSerializeField(0, "0")]
			public int experience_id_ = 0;
			public int ExperienceId                     { get { return experience_id_; } }

			
			[CpSerializeField(1, "1")]
			public int experience_type_ = 0;
			public int ExperienceType                     { get { return experience_type_; } }

			
			/// <summary>
			/// Level and experience number are stored per row with no ordering or uniqueness
			/// enforced, so two rows with the same type and level both stay in the list, in the
			/// order they were added.
			/// </summary>
			[CpSerializeField(2, "2")]
			public int level_ = 0;
			public int Level                     { get { return level_; } }

			
			[CpSerializeField(3, "3")]
			public int experience_num_ = 0;
			public int ExperienceNum                     { get { return experience_num_; } }

			
			[CpSerializeField(4, "4")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

/*
 * Holds the rows of the ability_rise_level_m master table in a Unity-serializable list. Each row
 * pairs a level group with point_experience_ and point_level_ values and an easing type. Several
 * rows can share one level group, because AddData appends without checks. GetAllData returns the
 * rows in insertion order with no sorting.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityRiseLevelTable : CpMasterTable
    {
        [Serializable]
        public class AbilityRiseLevelData {
            [CpSerializeField(0, "0")]
            public int ability_rise_level_id_;
            /// <summary>
            /// Shares its name with level_group_ in AbilityLevelTable; this class does not look
            /// that table up.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int level_group_;
            [CpSerializeField(2, "2")]
            public int point_experience_;
            [CpSerializeField(3, "3")]
            public int point_level_;
            /// <summary>
            /// Stored as a raw int; no easing curve is evaluated anywhere in this class.
            /// </summary>
            [CpSerializeField(4, "4")]
            public int easing_type_;
            [CpSerializeField(5, "5")]
            public int delete_flg_;
			
		    //public

		    public int AbilityRiseLevelId {
                get { return ability_rise_level_id_; }
            }

		    public int LevelGroup {
                get { return level_group_; }
            }

		    public int PointExperience {
                get { return point_experience_; }
            }

		    public int PointLevel {
                get { return point_level_; }
            }

		    public int EasingType {
                get { return easing_type_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        [SerializeField]
        protected List<AbilityRiseLevelData> data_list;
		
		public AbilityRiseLevelTable()
		{
            data_list = new List<AbilityRiseLevelData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_rise_level_m";
		}
	
		public List<AbilityRiseLevelData> GetAllData
		{
			get
			{
				return data_list;
			}
		}
		
		public void AddData(AbilityRiseLevelData item){
			data_list.Add(item);
		}
	}
}

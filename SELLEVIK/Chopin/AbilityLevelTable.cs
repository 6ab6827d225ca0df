/*
 * Holds the rows of the ability_level_m master table in a Unity-serializable list. Each row gives
 * a rarity id and an ability kind a level group and a max level. AddData appends rows, and
 * GetAllData returns them live and unfiltered.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityLevelTable : CpMasterTable
    {
        [Serializable]
        public class AbilityLevelData {
            [CpSerializeField(0, "0")]
            public int ability_level_id_;
            [CpSerializeField(1, "1")]
            public int rarity_id_;
            [CpSerializeField(2, "2")]
            public int ability_kind_;
            /// <summary>
            /// Shares its name with level_group_ in AbilityRiseLevelTable, but this class stores
            /// the number and never looks that table up.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int level_group_;
            /// <summary>
            /// Stored as given; nothing here enforces a lower bound or compares it with any other
            /// level value.
            /// </summary>
            [CpSerializeField(4, "4")]
            public int max_level_;
            [CpSerializeField(5, "5")]
            public int delete_flg_;
			
		    //public

		    public int AbilityLevelId {
                get { return ability_level_id_; }
            }

		    public int RarityId {
                get { return rarity_id_; }
            }

		    public int AbilityKind {
                get { return ability_kind_; }
            }

		    public int LevelGroup {
                get { return level_group_; }
            }

		    public int MaxLevel {
                get { return max_level_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        [SerializeField]
        protected List<AbilityLevelData> data_list;
		
		public AbilityLevelTable()
		{
            data_list = new List<AbilityLevelData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_level_m";
		}
	
		public List<AbilityLevelData> GetAllData
		{
			get
			{
				return data_list;
			}
		}
		
		public void AddData(AbilityLevelData item){
			data_list.Add(item);
		}
	}
}

/*
 * Holds the rows of the ability_action_m master table in a Unity-serializable list. Each row names
 * an ability action and gives its action type, its target and a status ailment id. AddData appends
 * rows and GetAllData returns that same list, so an edit made through either is seen by every
 * holder of the table.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityActionTable : CpMasterTable
    {
        [Serializable]
        public class AbilityActionData {
            [CpSerializeField(0, "0")]
            public int ability_action_id_;
            /// <summary>
            /// Defaults to an empty string, so a row whose name is never set reads as empty rather
            /// than null.
            /// </summary>
            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;
            [CpSerializeField(2, "2")]
            public int action_type_;
            [CpSerializeField(3, "3")]
            public int action_target_;
            [CpSerializeField(4, "4")]
            public int status_ailment_id_;
            /// <summary>
            /// Only carried through: neither GetAllData nor AddData looks at it, so deleted rows
            /// still appear in the list.
            /// </summary>
            [CpSerializeField(5, "5")]
            public int delete_flg_;
			
		    //public

		    public int AbilityActionId {
                get { return ability_action_id_; }
            }

		    public string Name {
                get { return name_; }
            }

		    public int ActionType {
                get { return action_type_; }
            }

		    public int ActionTarget {
                get { return action_target_; }
            }

		    public int StatusAilmentId {
                get { return status_ailment_id_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        [SerializeField]
        protected List<AbilityActionData> data_list;
		
		public AbilityActionTable()
		{
            data_list = new List<AbilityActionData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_action_m";
		}
	
		public List<AbilityActionData> GetAllData
		{
			get
			{
				return data_list;
			}
		}
		
		public void AddData(AbilityActionData item){
			data_list.Add(item);
		}
	}
}

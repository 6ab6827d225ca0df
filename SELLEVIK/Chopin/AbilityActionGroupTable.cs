/*
 * Holds the rows of the ability_action_group_m master table as a Unity-serializable list of
 * records. Each record links an ability action id to an action group and an order number. AddData
 * appends rows in call order, and GetAllData hands back that same list rather than a copy.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityActionGroupTable : CpMasterTable
    {
        [Serializable]
        public class AbilityActionGroupData {
            [CpSerializeField(0, "0")]
            public int ability_action_group_id_;
            [CpSerializeField(1, "1")]
            public int ability_action_id_;
            [CpSerializeField(2, "2")]
            public int action_group_;
            /// <summary>
            /// Stored as given; the table keeps rows in insertion order and never sorts by this
            /// value.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int order_no_;
            [CpSerializeField(4, "4")]
            public int delete_flg_;
			
		    //public

		    public int AbilityActionGroupId {
                get { return ability_action_group_id_; }
            }

		    public int AbilityActionId {
                get { return ability_action_id_; }
            }

		    public int ActionGroup {
                get { return action_group_; }
            }

		    public int OrderNo {
                get { return order_no_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        [SerializeField]
        protected List<AbilityActionGroupData> data_list;
		
		public AbilityActionGroupTable()
		{
            // Starts empty, so a freshly constructed table returns an empty list from GetAllData
            // rather than null.
            data_list = new List<AbilityActionGroupData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_action_group_m";
		}
	
		public List<AbilityActionGroupData> GetAllData
		{
			get
			{
				return data_list;
			}
		}
		
		public void AddData(AbilityActionGroupData item){
			data_list.Add(item);
		}
	}
}

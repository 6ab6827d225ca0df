/*
 * Holds the rows of the ability_install_m master table in a Unity-serializable list; each row
 * links a job id to an ability install group. AddData appends rows in call order and GetAllData
 * returns that same list. Because nothing checks uniqueness, the list can hold several rows for
 * one job or one group.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityInstallTable : CpMasterTable
    {
        [Serializable]
        public class AbilityInstallData {
            [CpSerializeField(0, "0")]
            public int ability_install_id_;
            [CpSerializeField(1, "1")]
            public int job_id_;
            /// <summary>
            /// Same column name as ability_install_group_ on AbilityCommandTable and
            /// AbilityPassiveTable rows; this class does not follow that link.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int ability_install_group_;
            [CpSerializeField(3, "3")]
            public int delete_flg_;
			
		    //public

		    public int AbilityInstallId {
                get { return ability_install_id_; }
            }

		    public int JobId {
                get { return job_id_; }
            }

		    public int AbilityInstallGroup {
                get { return ability_install_group_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        [SerializeField]
        protected List<AbilityInstallData> data_list;
		
		public AbilityInstallTable()
		{
            data_list = new List<AbilityInstallData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_install_m";
		}
	
		public List<AbilityInstallData> GetAllData
		{
			get
			{
				return data_list;
			}
		}
		
		public void AddData(AbilityInstallData item){
			data_list.Add(item);
		}
	}
}

/*
 * Holds the rows of the ability_attack_action_type_m master table in a Unity-serializable list;
 * each row is a numeric id with a name and a delete flag. The constructor creates the list empty,
 * AddData grows it, and GetAllData exposes it as-is.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityAttackActionTypeTable : CpMasterTable
    {
        [Serializable]
        public class AbilityAttackActionTypeData {
            [CpSerializeField(0, "0")]
            public int ability_attack_action_type_id_;
            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;
            [CpSerializeField(2, "2")]
            public int delete_flg_;
			
		    //public

		    public int AbilityAttackActionTypeId {
                get { return ability_attack_action_type_id_; }
            }

		    public string Name {
                get { return name_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        [SerializeField]
        protected List<AbilityAttackActionTypeData> data_list;
		
		public AbilityAttackActionTypeTable()
		{
            data_list = new List<AbilityAttackActionTypeData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_attack_action_type_m";
		}
	
		public List<AbilityAttackActionTypeData> GetAllData
		{
			get
			{
				return data_list;
			}
		}
		
		/// <summary>
		/// Appends without checking for a repeated id or a null item, so duplicates are kept in the
		/// order they were added.
		/// </summary>
		public void AddData(AbilityAttackActionTypeData item){
			data_list.Add(item);
		}
	}
}

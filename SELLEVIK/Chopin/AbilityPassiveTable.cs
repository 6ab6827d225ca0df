/*
 * Holds the rows of the ability_passive_m master table in a Unity-serializable list. Each row
 * gives an ability passive id its name, a set of int type and group codes, a thumbnail path and a
 * delete flag. AddData appends rows, and GetAllData returns the live list without filtering on
 * delete_flg_.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityPassiveTable : CpMasterTable
    {
        [Serializable]
        public class AbilityPassiveData {
            [CpSerializeField(0, "0")]
            public int ability_passive_id_;
            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;
            [CpSerializeField(2, "2")]
            public int rarity_id_;
            [CpSerializeField(3, "3")]
            public int ability_kind_;
            [CpSerializeField(4, "4")]
            public int invocation_type_;
            [CpSerializeField(5, "5")]
            public int passive_type_;
            [CpSerializeField(6, "6")]
            public int target_type_;
            [CpSerializeField(7, "7")]
            public int action_type_;
            /// <summary>
            /// Same column name as ability_install_group_ in AbilityInstallTable; this class stores
            /// it without resolving that link.
            /// </summary>
            [CpSerializeField(8, "8")]
            public int ability_install_group_;
            [CpSerializeField(9, "9")]
            public int action_group_;
            [CpSerializeField(10, "10")]
            public int element_id_;
            [CpSerializeField(11, "11")]
            public int target_location_;
            /// <summary>
            /// Like name_, this defaults to an empty string, so unset text reads as empty rather
            /// than null.
            /// </summary>
            [CpSerializeField(12, "12")]
            public string thumb_path_ = string.Empty;
            /// <summary>
            /// The CpSerializeField index jumps from 12 to 15 here, so the indices are not field
            /// positions. Keep each number with its field rather than renumbering.
            /// </summary>
            [CpSerializeField(15, "15")]
            public int spent_type_;
            /// <summary>
            /// Not consulted by GetAllData or AddData, so deleted rows stay in the list.
            /// </summary>
            [CpSerializeField(16, "16")]
            public int delete_flg_;
			
		    //public

		    public int AbilityPassiveId {
                get { return ability_passive_id_; }
            }

		    public string Name {
                get { return name_; }
            }

		    public int RarityId {
                get { return rarity_id_; }
            }

		    public int AbilityKind {
                get { return ability_kind_; }
            }

		    public int InvocationType {
                get { return invocation_type_; }
            }

		    public int PassiveType {
                get { return passive_type_; }
            }

		    public int TargetType {
                get { return target_type_; }
            }

		    public int ActionType {
                get { return action_type_; }
            }

		    public int AbilityInstallGroup {
                get { return ability_install_group_; }
            }

		    public int ActionGroup {
                get { return action_group_; }
            }

		    public int ElementId {
                get { return element_id_; }
            }

		    public int TargetLocation {
                get { return target_location_; }
            }

		    public string ThumbPath {
                get { return thumb_path_; }
            }

		    public int SpentType {
                get { return spent_type_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        [SerializeField]
        protected List<AbilityPassiveData> data_list;
		
		public AbilityPassiveTable()
		{
            data_list = new List<AbilityPassiveData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_passive_m";
		}
	
		public List<AbilityPassiveData> GetAllData
		{
			get
			{
				// Returns the stored list itself, so a change made by one caller is seen by all.
				return data_list;
			}
		}
		
		public void AddData(AbilityPassiveData item){
			// Appends in call order without checking ability_passive_id_ for repeats.
			data_list.Add(item);
		}
	}
}

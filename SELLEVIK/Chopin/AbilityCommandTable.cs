/*
 * Holds the rows of the ability_command_m master table in a Unity-serializable list. Each row
 * gives an ability command id its name, rarity, kind and a set of attack, target, hate and element
 * codes, along with a thumbnail path and a delete flag. Several columns share names with columns
 * of other tables in this document, but no code here joins them. Rows are appended by AddData and
 * exposed unchanged by GetAllData.
 */
using System;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
 using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class AbilityCommandTable : CpMasterTable
    {
        [Serializable]
        public class AbilityCommandData {
            [CpSerializeField(0, "0")]
            public int ability_command_id_;
            /// <summary>
            /// Name and thumb_path_ default to empty strings, so unset text reads as empty rather
            /// than null.
            /// </summary>
            [CpSerializeField(1, "1")]
            public string name_ = string.Empty;
            [CpSerializeField(2, "2")]
            public int rarity_id_;
            [CpSerializeField(3, "3")]
            public int asset_use_type_;
            [CpSerializeField(4, "4")]
            public int ability_kind_;
            [CpSerializeField(5, "5")]
            public int attack_type_;
            [CpSerializeField(6, "6")]
            public int attack_action_type_;
            [CpSerializeField(7, "7")]
            public int target_type_;
            /// <summary>
            /// Same name as the ability_install_group_ column of AbilityInstallTable rows; this
            /// class does not resolve that link.
            /// </summary>
            [CpSerializeField(8, "8")]
            public int ability_install_group_;
            /// <summary>
            /// Same column name as action_group_ in AbilityActionGroupTable, where rows also carry
            /// an order_no_; this class keeps only the number.
            /// </summary>
            [CpSerializeField(9, "9")]
            public int action_group_;
            [CpSerializeField(10, "10")]
            public int hate_type_;
            [CpSerializeField(11, "11")]
            public int hate_target_;
            [CpSerializeField(12, "12")]
            public int element_id_;
            [CpSerializeField(13, "13")]
            public string thumb_path_ = string.Empty;
            /// <summary>
            /// Carried but not used: GetAllData returns deleted and live rows alike.
            /// </summary>
            [CpSerializeField(14, "14")]
            public int delete_flg_;
			
		    //public

		    public int AbilityCommandId {
                get { return ability_command_id_; }
            }

		    public string Name {
                get { return name_; }
            }

		    public int RarityId {
                get { return rarity_id_; }
            }

		    public int AssetUseType {
                get { return asset_use_type_; }
            }

		    public int AbilityKind {
                get { return ability_kind_; }
            }

		    public int AttackType {
                get { return attack_type_; }
            }

		    public int AttackActionType {
                get { return attack_action_type_; }
            }

		    public int TargetType {
                get { return target_type_; }
            }

		    public int AbilityInstallGroup {
                get { return ability_install_group_; }
            }

		    public int ActionGroup {
                get { return action_group_; }
            }

		    public int HateType {
                get { return hate_type_; }
            }

		    public int HateTarget {
                get { return hate_target_; }
            }

		    public int ElementId {
                get { return element_id_; }
            }

		    public string ThumbPath {
                get { return thumb_path_; }
            }

		    public int DeleteFlg {
                get { return delete_flg_; }
            }
        }

        [SerializeField]
        protected List<AbilityCommandData> data_list;
		
		public AbilityCommandTable()
		{
            data_list = new List<AbilityCommandData>();
		}

        virtual public string GetMasterTableName() {
            return "ability_command_m";
		}
	
		public List<AbilityCommandData> GetAllData
		{
			get
			{
				// Hands out the live list, so a caller that sorts it or removes rows changes it
				// for every other reader too.
				return data_list;
			}
		}
		
		public void AddData(AbilityCommandData item){
			data_list.Add(item);
		}
	}
}

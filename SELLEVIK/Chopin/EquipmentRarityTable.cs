/*
 * Holds the rows of the equipment_rarity_m table as a list of EquipmentRarityData records. Rows
 * are appended through AddData and read back through GetAllData, which returns the same list the
 * constructor created. Each record has eight fields tagged with CpSerializeField indices 0 to 7,
 * and a getter-only property for each.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    public class EquipmentRarityTable:CpMasterTable
    {
        [SerializeField]
        protected List<EquipmentRarityData> data_list;

        public EquipmentRarityTable()
        {
            data_list = new List<EquipmentRarityData>();
        }

        public virtual string GetMasterTableName(){
            return "equipment_rarity_m";
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it persist in the table.
        /// </summary>
        public List<EquipmentRarityData> GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Appends without checking for null or a repeated equipment_rarity_id_, so the list keeps
        /// every row in call order.
        /// </summary>
        public void AddData(EquipmentRarityData item){
            data_list.Add(item);
        }

        [System.Serializable]
        [CpLuaClass("EquipmentRarityData")]
        public class EquipmentRarityData
        {
            /// <summary>
            /// The CpSerializeField indices run 0 to 7 in declaration order, each paired with the
            /// same number as text.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int equipment_rarity_id_ = 0;

            [CpSerializeField(1, "1")]
            public string rarity_name_ = string.Empty;

            /// <summary>
            /// rarity_ is a separate int from equipment_rarity_id_, and nothing here ties the two
            /// together.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int rarity_ = 0;

            [CpSerializeField(3, "3")]
            public long create_time_ = 0;

            [CpSerializeField(4, "4")]
            public string create_user_id_ = string.Empty;

            [CpSerializeField(5, "5")]
            public long update_time_ = 0;

            [CpSerializeField(6, "6")]
            public string update_user_id_ = string.Empty;

            /// <summary>
            /// The delete flag is a string in this record, defaulting to string.Empty, so callers
            /// compare text rather than numbers or booleans.
            /// </summary>
            [CpSerializeField(7, "7")]
            public string delete_flg_ = string.Empty;

            public int EquipmentRarityId
            {
                get{
                    return equipment_rarity_id_;
                }
            }

            public string RarityName
            {
                get{
                    return rarity_name_;
                }
            }

            public int Rarity
            {
                get{
                    return rarity_;
                }
            }

            public long CreateTime
            {
                get{
                    return create_time_;
                }
            }

            public string CreateUserId
            {
                get{
                    return create_user_id_;
                }
            }

            public long UpdateTime
            {
                get{
                    return update_time_;
                }
            }

            public string UpdateUserId
            {
                get{
                    return update_user_id_;
                }
            }

            public string DeleteFlg
            {
                get{
                    return delete_flg_;
                }
            }

        }
    }
}

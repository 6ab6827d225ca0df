/*
 * Holds the rows of the equipment_kind_m table as a list of EquipmentKindData records. The
 * constructor starts the list empty, AddData appends to it, and GetAllData returns that same list
 * instance, so every caller sees the same rows. Each record has eleven public fields tagged with
 * CpSerializeField indices 0 to 10 in declaration order, and a getter-only property for each field
 * that returns it as stored.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    public class EquipmentKindTable:CpMasterTable
    {
        /// <summary>
        /// Serialized by Unity through SerializeField even though it is protected, and it starts as
        /// an empty list set in the constructor.
        /// </summary>
        [SerializeField]
        protected List<EquipmentKindData> data_list;

        public EquipmentKindTable()
        {
            data_list = new List<EquipmentKindData>();
        }

        public virtual string GetMasterTableName(){
            return "equipment_kind_m";
        }

        /// <summary>
        /// Hands out the list itself, so a caller that edits it changes the table's contents for
        /// every other reader.
        /// </summary>
        public List<EquipmentKindData> GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Adds the item at the end with no null or duplicate-id check, so lookup order is plain
        /// insertion order.
        /// </summary>
        public void AddData(EquipmentKindData item){
            data_list.Add(item);
        }

        /// <summary>
        /// Serializable lets Unity store records in data_list, and CpLuaClass tags the class with
        /// the name string EquipmentKindData.
        /// </summary>
        [System.Serializable]
        [CpLuaClass("EquipmentKindData")]
        public class EquipmentKindData
        {
            /// <summary>
            /// The CpSerializeField indices run 0 to 10 without gaps, each paired with the same
            /// number as a string.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int equipment_kind_id_ = 0;

            [CpSerializeField(1, "1")]
            public string equipment_kind_name_ = string.Empty;

            /// <summary>
            /// equipment_kind_ is a separate int from equipment_kind_id_, and nothing here keeps
            /// the two equal.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int equipment_kind_ = 0;

            [CpSerializeField(3, "3")]
            public int equipment_kind_position_ = 0;

            [CpSerializeField(4, "4")]
            public int equipment_kind_job_ = 0;

            [CpSerializeField(5, "5")]
            public int equipment_kind_model_ = 0;

            [CpSerializeField(6, "6")]
            public long create_time_ = 0;

            /// <summary>
            /// Creator and updater ids are strings in this record, unlike the int ids in
            /// EquipmentGroupData.
            /// </summary>
            [CpSerializeField(7, "7")]
            public string create_user_id_ = string.Empty;

            [CpSerializeField(8, "8")]
            public long update_time_ = 0;

            [CpSerializeField(9, "9")]
            public string update_user_id_ = string.Empty;

            /// <summary>
            /// The delete flag is an int with default 0, so it is tested numerically, and no code
            /// here limits its range.
            /// </summary>
            [CpSerializeField(10, "10")]
            public int delete_flg_ = 0;

            /// <summary>
            /// Getter-only properties that return the fields as stored, with no conversion.
            /// </summary>
            public int EquipmentKindId
            {
                get{
                    return equipment_kind_id_;
                }
            }

            public string EquipmentKindName
            {
                get{
                    return equipment_kind_name_;
                }
            }

            public int EquipmentKind
            {
                get{
                    return equipment_kind_;
                }
            }

            public int EquipmentKindPosition
            {
                get{
                    return equipment_kind_position_;
                }
            }

            public int EquipmentKindJob
            {
                get{
                    return equipment_kind_job_;
                }
            }

            public int EquipmentKindModel
            {
                get{
                    return equipment_kind_model_;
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

            public int DeleteFlg
            {
                get{
                    return delete_flg_;
                }
            }

        }
    }
}

/*
 * Holds the rows of the equipment_group_m table as a list of EquipmentGroupData records, one
 * record per row. Rows enter only through AddData, which appends to the list the constructor
 * created, and leave through GetAllData, which hands out that same list. Each record has thirteen
 * public fields tagged with CpSerializeField indices 0 to 12 in declaration order, and a read-only
 * property for each field that returns it unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    public class EquipmentGroupTable:CpMasterTable
    {
        /// <summary>
        /// Unity's SerializeField lets this protected list be serialized with the table, and the
        /// constructor sets it to an empty list so AddData works before any row exists.
        /// </summary>
        [SerializeField]
        protected List<EquipmentGroupData> data_list;

        public EquipmentGroupTable()
        {
            data_list = new List<EquipmentGroupData>();
        }

        /// <summary>
        /// Returns a fixed literal and reads no field, so every instance reports the same table
        /// name.
        /// </summary>
        public virtual string GetMasterTableName(){
            return "equipment_group_m";
        }

        /// <summary>
        /// Returns the live list rather than a copy, so adding, removing or reordering through it
        /// changes the table itself.
        /// </summary>
        public List<EquipmentGroupData> GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no check for null or for an equipment_group_id_ already
        /// present, so rows with duplicate ids are both kept.
        /// </summary>
        public void AddData(EquipmentGroupData item){
            data_list.Add(item);
        }

        /// <summary>
        /// Serializable lets Unity store these records inside data_list, and CpLuaClass tags the
        /// class with the name string EquipmentGroupData.
        /// </summary>
        [System.Serializable]
        [CpLuaClass("EquipmentGroupData")]
        public class EquipmentGroupData
        {
            /// <summary>
            /// Each CpSerializeField pairs a field with an index and the same index written as
            /// text, and the indices run 0 to 12 in declaration order with no gaps.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int equipment_group_id_ = 0;

            [CpSerializeField(1, "1")]
            public string description_ = string.Empty;

            [CpSerializeField(2, "2")]
            public int job_id_ = 0;

            [CpSerializeField(3, "3")]
            public int equipment_kind_ = 0;

            [CpSerializeField(4, "4")]
            public int equipment_body_parts_id_ = 0;

            [CpSerializeField(5, "5")]
            public int element_type_id_ = 0;

            [CpSerializeField(6, "6")]
            public long create_time_ = 0;

            /// <summary>
            /// Creator and updater ids are ints in this record, while delete_user_id_ below is a
            /// string.
            /// </summary>
            [CpSerializeField(7, "7")]
            public int create_user_id_ = 0;

            [CpSerializeField(8, "8")]
            public long update_time_ = 0;

            [CpSerializeField(9, "9")]
            public int update_user_id_ = 0;

            [CpSerializeField(10, "10")]
            public long delete_time_ = 0;

            [CpSerializeField(11, "11")]
            public string delete_user_id_ = string.Empty;

            /// <summary>
            /// The delete flag is an int, so callers test it as a number, and nothing here limits
            /// it to 0 or 1.
            /// </summary>
            [CpSerializeField(12, "12")]
            public int delete_flg_ = 0;

            /// <summary>
            /// These properties have getters only, so they give read access, but the public fields
            /// behind them can still be written directly.
            /// </summary>
            public int EquipmentGroupId
            {
                get{
                    return equipment_group_id_;
                }
            }

            public string Description
            {
                get{
                    return description_;
                }
            }

            public int JobId
            {
                get{
                    return job_id_;
                }
            }

            public int EquipmentKind
            {
                get{
                    return equipment_kind_;
                }
            }

            public int EquipmentBodyPartsId
            {
                get{
                    return equipment_body_parts_id_;
                }
            }

            public int ElementTypeId
            {
                get{
                    return element_type_id_;
                }
            }

            public long CreateTime
            {
                get{
                    return create_time_;
                }
            }

            public int CreateUserId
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

            public int UpdateUserId
            {
                get{
                    return update_user_id_;
                }
            }

            public long DeleteTime
            {
                get{
                    return delete_time_;
                }
            }

            public string DeleteUserId
            {
                get{
                    return delete_user_id_;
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

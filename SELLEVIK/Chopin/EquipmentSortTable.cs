/*
 * Holds the rows of the equipment_sort_m table as a list of EquipmentSortData records. The
 * constructor starts the list empty, AddData appends to it, and GetAllData returns that same list,
 * so all callers share one instance. Each record has eleven fields tagged with CpSerializeField
 * indices 0 to 10, and a getter-only property for each, including the name strings and a boolean
 * delete flag.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    public class EquipmentSortTable:CpMasterTable
    {
        [SerializeField]
        protected List<EquipmentSortData> data_list;

        public EquipmentSortTable()
        {
            data_list = new List<EquipmentSortData>();
        }

        public virtual string GetMasterTableName(){
            return "equipment_sort_m";
        }

        /// <summary>
        /// Returns the list itself, so a caller that sorts or filters it in place changes what
        /// every later caller sees.
        /// </summary>
        public List<EquipmentSortData> GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no null or duplicate-id check, and it does not place the row
        /// by priority.
        /// </summary>
        public void AddData(EquipmentSortData item){
            data_list.Add(item);
        }

        [System.Serializable]
        [CpLuaClass("EquipmentSortData")]
        public class EquipmentSortData
        {
            /// <summary>
            /// The CpSerializeField indices run 0 to 10 without gaps, each paired with the same
            /// number as text.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int equipment_sort_id_ = 0;

            [CpSerializeField(1, "1")]
            public int sort_type_id_ = 0;

            /// <summary>
            /// priority_ is only stored here; neither the table nor GetAllData orders rows by it,
            /// so rows come back in insertion order.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int priority_ = 0;

            [CpSerializeField(3, "3")]
            public string sort_name_ = string.Empty;

            /// <summary>
            /// The two name strings default to string.Empty, and no code here checks that they are
            /// non-empty.
            /// </summary>
            [CpSerializeField(4, "4")]
            public string collection_name_ = string.Empty;

            [CpSerializeField(5, "5")]
            public string sprite_name_ = string.Empty;

            [CpSerializeField(6, "6")]
            public long create_time_ = 0;

            [CpSerializeField(7, "7")]
            public string create_user_id_ = string.Empty;

            [CpSerializeField(8, "8")]
            public long update_time_ = 0;

            [CpSerializeField(9, "9")]
            public string update_user_id_ = string.Empty;

            /// <summary>
            /// The delete flag is a bool in this record, unlike the int or string flags in the
            /// other tables.
            /// </summary>
            [CpSerializeField(10, "10")]
            public bool delete_flg_ = false;

            public int EquipmentSortId
            {
                get{
                    return equipment_sort_id_;
                }
            }

            public int SortTypeId
            {
                get{
                    return sort_type_id_;
                }
            }

            public int Priority
            {
                get{
                    return priority_;
                }
            }

            public string SortName
            {
                get{
                    return sort_name_;
                }
            }

            public string CollectionName
            {
                get{
                    return collection_name_;
                }
            }

            public string SpriteName
            {
                get{
                    return sprite_name_;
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

            public bool DeleteFlg
            {
                get{
                    return delete_flg_;
                }
            }

        }
    }
}

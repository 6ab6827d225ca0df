/*
 * Holds equipment_status_type_detail_m rows in a Unity ScriptableObject as an array of
 * EquipmentStatusTypeDetailData records. AddData grows the array by one element per call, and
 * GetAllData returns the current array. Records keep their create and update times as double OLE
 * Automation dates, and the CreateTime and UpdateTime properties turn these into whole seconds
 * since 1970-01-01.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    /// <summary>
    /// Derives from ScriptableObject directly, not from CpMasterTable like the list-based tables.
    /// </summary>
    public class EquipmentStatusTypeDetailTable:ScriptableObject
    {
        [SerializeField]
        protected EquipmentStatusTypeDetailData[] data_list = new EquipmentStatusTypeDetailData[0];

        public EquipmentStatusTypeDetailTable()
        {
        }

        public virtual string GetMasterTableName(){
            return "equipment_status_type_detail_m";
        }

        /// <summary>
        /// Returns the current array reference; the next AddData replaces that array, so a
        /// reference taken earlier will not show rows added later.
        /// </summary>
        public EquipmentStatusTypeDetailData[] GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Array.Resize allocates a new array one slot longer and copies the old elements into it,
        /// so each call costs time proportional to the row count; there is no null or duplicate
        /// check.
        /// </summary>
        public void AddData(EquipmentStatusTypeDetailData item){
            // The array grows before the write, so Length - 1 is the new empty slot; for example,
            // 3 rows become 4 and the item goes to index 3.
            System.Array.Resize<EquipmentStatusTypeDetailData>(ref data_list, data_list.Length + 1);
            data_list[data_list.Length - 1] = item;
        }

        [System.Serializable]
        [CpLuaClass("EquipmentStatusTypeDetailData")]
        public class EquipmentStatusTypeDetailData
        {
            /// <summary>
            /// These record fields carry no CpSerializeField attribute, unlike the list-based
            /// tables.
            /// </summary>
            public int equipment_status_type_detail_ = 0;

            public int level_ = 0;

            public int parameter_type_ = 0;

            public int growth_type_ = 0;

            public int growth_value_ = 0;

            /// <summary>
            /// Stored as an OLE Automation date in days, where 0 means 1899-12-30, rather than as
            /// seconds.
            /// </summary>
            public double create_time_ = 0;

            public int create_user_id_ = 0;

            public double update_time_ = 0;

            public int update_user_id_ = 0;

            public bool delete_flg_ = false;

            public int EquipmentStatusTypeDetail
            {
                get{
                    return equipment_status_type_detail_;
                }
            }

            public int Level
            {
                get{
                    return level_;
                }
            }

            public int ParameterType
            {
                get{
                    return parameter_type_;
                }
            }

            public int GrowthType
            {
                get{
                    return growth_type_;
                }
            }

            public int GrowthValue
            {
                get{
                    return growth_value_;
                }
            }

            /// <summary>
            /// Converts the stored OLE date to seconds since 1970-01-01.
            /// </summary>
            public long CreateTime
            {
                get{
                    // FromOADate returns a DateTime of unspecified kind and no time zone shift is
                    // applied; 25570.5 gives 1970-01-02 12:00, which is 129600 seconds, and the
                    // default 0 gives 1899-12-30, which is -2209161600 seconds.
                    System.TimeSpan result = System.DateTime.FromOADate(create_time_) - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                    return (long)result.TotalSeconds;
                }
            }

            public int CreateUserId
            {
                get{
                    return create_user_id_;
                }
            }

            /// <summary>
            /// Converts the same way as CreateTime, and the long cast drops any fractional second
            /// toward zero.
            /// </summary>
            public long UpdateTime
            {
                get{
                    System.TimeSpan result = System.DateTime.FromOADate(update_time_) - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                    return (long)result.TotalSeconds;
                }
            }

            public int UpdateUserId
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

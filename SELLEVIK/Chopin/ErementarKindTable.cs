/*
 * Holds erementar_kind_m rows in a Unity ScriptableObject as an array of ErementarKindData
 * records. AddData grows the array by one per call, and GetAllData returns the current array. Each
 * record stores its times as OLE Automation dates, and CreateTime and UpdateTime convert these to
 * seconds since 1970-01-01 after passing through ToUniversalTime.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    public class ErementarKindTable:ScriptableObject
    {
        /// <summary>
        /// Private and without SerializeField, so Unity does not serialize it, and it always holds
        /// this initializer value.
        /// </summary>
        string master_table_name_ = "erementar_kind_m";


        /// <summary>
        /// Starts as an empty array so AddData can read Length on the first call; it is private, so
        /// only this class replaces it.
        /// </summary>
        [SerializeField]
        private ErementarKindData[] data_list = new ErementarKindData[0];

        public ErementarKindTable()
        {
        }

        public string GetMasterTableName(){
            return master_table_name_;
        }

        public ErementarKindData[] GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Each call allocates an array one longer, copies the old rows and writes the item into
        /// the last slot, so arrays returned earlier by GetAllData do not see the new row.
        /// </summary>
        public void AddData(ErementarKindData item){
            System.Array.Resize<ErementarKindData>(ref data_list, data_list.Length + 1);
            data_list[data_list.Length - 1] = item;
        }

        [System.Serializable]
        [CpLuaClass("ErementarKindData")]
        public class ErementarKindData
        {
            public int erementar_kind_id_ = 0;

            public string kind_name_ = string.Empty;

            public int kind_id_ = 0;

            /// <summary>
            /// Stored as an OLE Automation date in days counted from 1899-12-30.
            /// </summary>
            public double create_time_ = 0;

            public string create_user_id_ = string.Empty;

            public double update_time_ = 0;

            public string update_user_id_ = string.Empty;

            public bool delete_flg_ = false;

            public int ErementarKindId
            {
                get{
                    return erementar_kind_id_;
                }
            }

            public string KindName
            {
                get{
                    return kind_name_;
                }
            }

            public int KindId
            {
                get{
                    return kind_id_;
                }
            }

            /// <summary>
            /// Converts the OLE date to seconds since 1970-01-01, through ToUniversalTime.
            /// </summary>
            public long CreateTime
            {
                get{
                    // FromOADate gives a DateTime of unspecified kind, which ToUniversalTime
                    // treats as local time, so the result depends on the machine's zone; 25569.5
                    // gives 43200 on a UTC machine and 10800 at UTC+9.
                    System.TimeSpan result = System.DateTime.FromOADate(create_time_).ToUniversalTime() - new System.DateTime(1970, 01, 01);
                    return (long)result.TotalSeconds;
                }
            }

            public string CreateUserId
            {
                get{
                    return create_user_id_;
                }
            }

            /// <summary>
            /// Converts the same way as CreateTime, so it is shifted by the same local offset, and
            /// the long cast truncates fractional seconds toward zero.
            /// </summary>
            public long UpdateTime
            {
                get{
                    System.TimeSpan result = System.DateTime.FromOADate(update_time_).ToUniversalTime() - new System.DateTime(1970, 01, 01);
                    return (long)result.TotalSeconds;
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

/*
 * Holds the rows of the event_dungeon_m table as a list of EventDungeonData records. The
 * constructor starts the list empty, AddData appends rows, and GetAllData returns that same list.
 * Each record has nine fields tagged with CpSerializeField indices 0 to 8, including open and
 * close times held as longs, and a getter-only property for each.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    public class EventDungeonTable:CpMasterTable
    {
        [SerializeField]
        protected List<EventDungeonData> data_list;

        public EventDungeonTable()
        {
            data_list = new List<EventDungeonData>();
        }

        public virtual string GetMasterTableName(){
            return "event_dungeon_m";
        }

        /// <summary>
        /// Returns the live list, so edits made through it change the table for every caller.
        /// </summary>
        public List<EventDungeonData> GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order without checking for null or a repeated event_dungeon_id_.
        /// </summary>
        public void AddData(EventDungeonData item){
            data_list.Add(item);
        }

        [System.Serializable]
        [CpLuaClass("EventDungeonData")]
        public class EventDungeonData
        {
            [CpSerializeField(0, "0")]
            public int event_dungeon_id_ = 0;

            [CpSerializeField(1, "1")]
            public int world_area_id_ = 0;

            /// <summary>
            /// Open and close times are stored as longs with default 0, and nothing here converts
            /// them or checks that the open time comes before the close time.
            /// </summary>
            [CpSerializeField(2, "2")]
            public long open_date_time_ = 0;

            [CpSerializeField(3, "3")]
            public long close_date_time_ = 0;

            [CpSerializeField(4, "4")]
            public long create_time_ = 0;

            [CpSerializeField(5, "5")]
            public string create_user_id_ = string.Empty;

            [CpSerializeField(6, "6")]
            public long update_time_ = 0;

            [CpSerializeField(7, "7")]
            public string update_user_id_ = string.Empty;

            /// <summary>
            /// The delete flag is an int with default 0, and no code here limits its values.
            /// </summary>
            [CpSerializeField(8, "8")]
            public int delete_flg_ = 0;

            public int EventDungeonId
            {
                get{
                    return event_dungeon_id_;
                }
            }

            public int WorldAreaId
            {
                get{
                    return world_area_id_;
                }
            }

            /// <summary>
            /// The getters return the stored values unchanged, so any time interpretation is left
            /// to the caller.
            /// </summary>
            public long OpenDateTime
            {
                get{
                    return open_date_time_;
                }
            }

            public long CloseDateTime
            {
                get{
                    return close_date_time_;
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

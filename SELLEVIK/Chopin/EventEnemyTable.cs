/*
 * Holds the rows of the event_enemy_m table as a list of EventEnemyData records. The constructor
 * creates an empty list, AddData appends to it, and GetAllData returns that same list, so all
 * readers share one instance. Each record has fourteen fields tagged with CpSerializeField indices
 * 0 to 13, covering a title, type, dungeon id, enemy character id, float magnification, priority
 * and an open-to-close time window, and a getter-only property for each.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    /// <summary>
    /// Derives from CpMasterTable and keeps its rows in a serialized protected list.
    /// </summary>
    public class EventEnemyTable:CpMasterTable
    {
        [SerializeField]
        protected List<EventEnemyData> data_list;

        public EventEnemyTable()
        {
            data_list = new List<EventEnemyData>();
        }

        public virtual string GetMasterTableName(){
            return "event_enemy_m";
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so removing or reordering rows through it
        /// changes the table.
        /// </summary>
        public List<EventEnemyData> GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Appends with no null or duplicate-id check, and it does not order rows by priority_ or
        /// by time.
        /// </summary>
        public void AddData(EventEnemyData item){
            data_list.Add(item);
        }

        /// <summary>
        /// Serializable lets Unity store records in data_list, and CpLuaClass tags the class with
        /// the name string EventEnemyData.
        /// </summary>
        [System.Serializable]
        [CpLuaClass("EventEnemyData")]
        public class EventEnemyData
        {
            /// <summary>
            /// The CpSerializeField indices run 0 to 13 in declaration order, each paired with the
            /// same number written as text.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int event_enemy_id_ = 0;

            [CpSerializeField(1, "1")]
            public string event_title_ = string.Empty;

            [CpSerializeField(2, "2")]
            public int event_type_ = 0;

            [CpSerializeField(3, "3")]
            public int world_dungeon_id_ = 0;

            [CpSerializeField(4, "4")]
            public int enemy_character_id_ = 0;

            /// <summary>
            /// The magnification is a float that defaults to 0f, so a row that never sets it holds
            /// zero, not one.
            /// </summary>
            [CpSerializeField(5, "5")]
            public float magnification_ = 0f;

            /// <summary>
            /// priority_ is only stored; nothing in this table sorts or selects rows by it.
            /// </summary>
            [CpSerializeField(6, "6")]
            public int priority_ = 0;

            /// <summary>
            /// The time window is stored as two longs with default 0, and nothing here checks their
            /// order or compares them to the current time.
            /// </summary>
            [CpSerializeField(7, "7")]
            public long open_date_time_ = 0;

            [CpSerializeField(8, "8")]
            public long close_date_time_ = 0;

            [CpSerializeField(9, "9")]
            public long create_time_ = 0;

            [CpSerializeField(10, "10")]
            public string create_user_id_ = string.Empty;

            [CpSerializeField(11, "11")]
            public long update_time_ = 0;

            [CpSerializeField(12, "12")]
            public string update_user_id_ = string.Empty;

            /// <summary>
            /// The delete flag is an int with default 0, and its values are not checked here.
            /// </summary>
            [CpSerializeField(13, "13")]
            public int delete_flg_ = 0;

            public int EventEnemyId
            {
                get{
                    return event_enemy_id_;
                }
            }

            public string EventTitle
            {
                get{
                    return event_title_;
                }
            }

            public int EventType
            {
                get{
                    return event_type_;
                }
            }

            public int WorldDungeonId
            {
                get{
                    return world_dungeon_id_;
                }
            }

            public int EnemyCharacterId
            {
                get{
                    return enemy_character_id_;
                }
            }

            /// <summary>
            /// Returns the float exactly as stored, with no clamping or scaling.
            /// </summary>
            public float Magnification
            {
                get{
                    return magnification_;
                }
            }

            public int Priority
            {
                get{
                    return priority_;
                }
            }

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

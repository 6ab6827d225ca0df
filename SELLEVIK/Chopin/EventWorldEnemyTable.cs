/*
 * Holds the rows of the event_world_enemy_m table as a list of EventWorldEnemyData records. The
 * constructor creates an empty list, AddData appends to it, and GetAllData returns that same list
 * instance. Each record has fourteen fields tagged with CpSerializeField indices 0 to 13, in the
 * same order and with the same types as EventEnemyData, and a getter-only property for each that
 * returns the field unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    /// <summary>
    /// Derives from CpMasterTable and keeps its rows in a serialized protected list, as the other
    /// list-based tables do.
    /// </summary>
    public class EventWorldEnemyTable:CpMasterTable
    {
        [SerializeField]
        protected List<EventWorldEnemyData> data_list;

        public EventWorldEnemyTable()
        {
            data_list = new List<EventWorldEnemyData>();
        }

        public virtual string GetMasterTableName(){
            return "event_world_enemy_m";
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so any change a caller makes to it shows in
        /// the table.
        /// </summary>
        public List<EventWorldEnemyData> GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Appends without checking for null or a repeated event_world_enemy_id_, so duplicate ids
        /// are both kept, in call order.
        /// </summary>
        public void AddData(EventWorldEnemyData item){
            data_list.Add(item);
        }

        /// <summary>
        /// Serializable lets Unity store records in data_list, and CpLuaClass tags the class with
        /// the name string EventWorldEnemyData.
        /// </summary>
        [System.Serializable]
        [CpLuaClass("EventWorldEnemyData")]
        public class EventWorldEnemyData
        {
            /// <summary>
            /// The CpSerializeField indices run 0 to 13 without gaps, each paired with the same
            /// number as a string, matching EventEnemyData field for field.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int event_world_enemy_id_ = 0;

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
            /// zero.
            /// </summary>
            [CpSerializeField(5, "5")]
            public float magnification_ = 0f;

            /// <summary>
            /// priority_ is only stored, and nothing here orders or filters rows by it.
            /// </summary>
            [CpSerializeField(6, "6")]
            public int priority_ = 0;

            /// <summary>
            /// Open and close times are longs with default 0, and this class neither converts them
            /// nor checks that open comes before close.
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
            /// The delete flag is an int with default 0, and no code here limits its values.
            /// </summary>
            [CpSerializeField(13, "13")]
            public int delete_flg_ = 0;

            public int EventWorldEnemyId
            {
                get{
                    return event_world_enemy_id_;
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
            /// Returns the stored float as is, with no clamping, so a zero or negative value
            /// reaches the caller unchanged.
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

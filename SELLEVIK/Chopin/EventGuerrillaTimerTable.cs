/*
 * Holds the rows of the event_guerrilla_timer_m table as a list of EventGuerrillaTimerData
 * records. AddData appends rows to the list created in the constructor, and GetAllData returns
 * that same list. Each record has ten fields tagged with CpSerializeField indices 0 to 9, pairing
 * an event_dungeon_id_ with a day-of-week int and open and close times kept as strings, and a
 * getter-only property for each.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{
    public class EventGuerrillaTimerTable:CpMasterTable
    {
        [SerializeField]
        protected List<EventGuerrillaTimerData> data_list;

        public EventGuerrillaTimerTable()
        {
            data_list = new List<EventGuerrillaTimerData>();
        }

        public virtual string GetMasterTableName(){
            return "event_guerrilla_timer_m";
        }

        /// <summary>
        /// Returns the live list, so callers share and can change the same rows.
        /// </summary>
        public List<EventGuerrillaTimerData> GetAllData
        {
            get{
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no null or duplicate-id check, and it does not compare a row
        /// with others on the same day.
        /// </summary>
        public void AddData(EventGuerrillaTimerData item){
            data_list.Add(item);
        }

        [System.Serializable]
        [CpLuaClass("EventGuerrillaTimerData")]
        public class EventGuerrillaTimerData
        {
            [CpSerializeField(0, "0")]
            public int event_guerrilla_timer_id_ = 0;

            /// <summary>
            /// Named after the id field in EventDungeonData, but nothing here checks that a
            /// matching row exists.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int event_dungeon_id_ = 0;

            /// <summary>
            /// Stored as a plain int with default 0, and no range is enforced here.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int day_of_week_ = 0;

            /// <summary>
            /// Open and close times are kept as strings, default string.Empty, and are never parsed
            /// or validated in this class.
            /// </summary>
            [CpSerializeField(3, "3")]
            public string open_time_ = string.Empty;

            [CpSerializeField(4, "4")]
            public string close_time_ = string.Empty;

            [CpSerializeField(5, "5")]
            public long create_time_ = 0;

            [CpSerializeField(6, "6")]
            public string create_user_id_ = string.Empty;

            [CpSerializeField(7, "7")]
            public long update_time_ = 0;

            [CpSerializeField(8, "8")]
            public string update_user_id_ = string.Empty;

            /// <summary>
            /// The delete flag is an int with default 0, and no code here limits its values.
            /// </summary>
            [CpSerializeField(9, "9")]
            public int delete_flg_ = 0;

            public int EventGuerrillaTimerId
            {
                get{
                    return event_guerrilla_timer_id_;
                }
            }

            public int EventDungeonId
            {
                get{
                    return event_dungeon_id_;
                }
            }

            public int DayOfWeek
            {
                get{
                    return day_of_week_;
                }
            }

            /// <summary>
            /// Returns the raw string, so any time parsing, and handling of an empty value, falls
            /// to the caller.
            /// </summary>
            public string OpenTime
            {
                get{
                    return open_time_;
                }
            }

            public string CloseTime
            {
                get{
                    return close_time_;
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

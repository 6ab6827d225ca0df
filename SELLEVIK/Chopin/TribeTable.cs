/*
 * Keeps the tribe_m master table. Each row has a tribe id, a tribe name and a root bone name, plus
 * open and close times, creation and update stamps with integer user ids, and a delete flag.
 * AddData appends rows in call order and GetAllData returns the same list object.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class TribeTable : CpMasterTable
    {
        [SerializeField]
        protected List<TribeData> data_list;

        /// <summary>
        /// Builds an empty list, so a table read before any AddData call yields zero rows rather
        /// than null.
        /// </summary>
        public TribeTable()
        {
            data_list = new List<TribeData>();
        }

        public virtual string GetMasterTableName()
        {
            return "tribe_m";
        }

        /// <summary>
        /// Exposes the live list, so a caller that removes rows removes them from the table for
        /// every other reader too.
        /// </summary>
        public List<TribeData> GetAllData
        {
            get { return data_list; }
        }

        /// <summary>
        /// Appends each row as given, including rows whose TribeId repeats an existing one.
        /// </summary>
        public void AddData(TribeData item)
        {
            data_list.Add(item);
        }

        [Serializable]
        public class TribeData
        {
            [CpSerializeField(0, "0")]
            public int tribe_id_;
            [CpSerializeField(1, "1")]
            public string tribe_name_ = String.Empty;
            /// <summary>
            /// Stored as text and, like the name, defaults to String.Empty when it is never set.
            /// </summary>
            [CpSerializeField(2, "2")]
            public string root_bone_ = String.Empty;
            [CpSerializeField(3, "3")]
            public long open_time_;
            [CpSerializeField(4, "4")]
            public long close_time_;
            [CpSerializeField(5, "5")]
            public long create_time_;
            /// <summary>
            /// Unlike the preset and surface tables, this table keeps user ids as ints, so they
            /// default to 0 instead of an empty string.
            /// </summary>
            [CpSerializeField(6, "6")]
            public int create_user_id_;
            [CpSerializeField(7, "7")]
            public long update_time_;
            [CpSerializeField(8, "8")]
            public int update_user_id_;
            [CpSerializeField(9, "9")]
            public int delete_flg_;
	        
            public TribeData()
            {
            }


            public int TribeId
            {
                get { return tribe_id_; }
            }
            
            public string TribeName
            {
                get { return tribe_name_; }
            }
            
            public string RootBone
            {
                get { return root_bone_; }
            }
            
            public long OpenTime
            {
                get { return open_time_; }
            }
            
            public long CloseTime
            {
                get { return close_time_; }
            }
            
            public long CreateTime
            {
                get { return create_time_; }
            }
            
            public int CreateUserId
            {
                get { return create_user_id_; }
            }
            
            public long UpdateTime
            {
                get { return update_time_; }
            }
            
            public int UpdateUserId
            {
                get { return update_user_id_; }
            }
            
            public int DeleteFlg
            {
                get { return delete_flg_; }
            }
        }
    }
}

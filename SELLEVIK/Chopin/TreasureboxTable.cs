/*
 * Holds the treasurebox_m master table as a Unity-serialized list of rows. Each row has an id, a
 * name, a rarity and an equipment group id. It also keeps creation, update and deletion stamps
 * with the users behind them, and a delete flag. AddData appends rows in call order and GetAllData
 * returns that same list, so callers see every row, flagged ones included.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class TreasureboxTable : CpMasterTable
    {
        [SerializeField]
        protected List<TreasureboxData> data_list;

        public TreasureboxTable()
        {
            // An empty list from the start, so a table with no rows returns a list of count zero
            // rather than null.
            data_list = new List<TreasureboxData>();
        }

        public virtual string GetMasterTableName()
        {
            return "treasurebox_m";
        }

        public List<TreasureboxData> GetAllData
        {
            get { return data_list; }
        }

        /// <summary>
        /// No duplicate check on TreasureboxId; every call grows the list by one.
        /// </summary>
        public void AddData(TreasureboxData item)
        {
            data_list.Add(item);
        }

        [Serializable]
        public class TreasureboxData
        {
            [CpSerializeField(0, "0")]
            public int treasurebox_id_;
            /// <summary>
            /// Every string column starts as String.Empty, so an unset name or user id reads as
            /// empty, not null.
            /// </summary>
            [CpSerializeField(1, "1")]
            public string name_ = String.Empty;
            [CpSerializeField(2, "2")]
            public int rarity_;
            [CpSerializeField(3, "3")]
            public int equipment_group_id_;
            [CpSerializeField(4, "4")]
            public long create_time_;
            /// <summary>
            /// User ids here are strings, while the tips table keeps them as int, so code that
            /// compares them across the two tables has to convert one side.
            /// </summary>
            [CpSerializeField(5, "5")]
            public string create_user_id_ = String.Empty;
            [CpSerializeField(6, "6")]
            public long update_time_;
            [CpSerializeField(7, "7")]
            public string update_user_id_ = String.Empty;
            /// <summary>
            /// Deletion is kept twice, as a time with a user id and as the integer flag at index
            /// 10, and this class does nothing to keep the two in step.
            /// </summary>
            [CpSerializeField(8, "8")]
            public long delete_time_;
            [CpSerializeField(9, "9")]
            public string delete_user_id_ = String.Empty;
            [CpSerializeField(10, "10")]
            public int delete_flg_;
	        
            public TreasureboxData()
            {
            }


            public int TreasureboxId
            {
                get { return treasurebox_id_; }
            }
            
            public string Name
            {
                get { return name_; }
            }
            
            public int Rarity
            {
                get { return rarity_; }
            }
            
            public int EquipmentGroupId
            {
                get { return equipment_group_id_; }
            }
            
            public long CreateTime
            {
                get { return create_time_; }
            }
            
            public string CreateUserId
            {
                get { return create_user_id_; }
            }
            
            public long UpdateTime
            {
                get { return update_time_; }
            }
            
            public string UpdateUserId
            {
                get { return update_user_id_; }
            }
            
            public long DeleteTime
            {
                get { return delete_time_; }
            }
            
            public string DeleteUserId
            {
                get { return delete_user_id_; }
            }
            
            public int DeleteFlg
            {
                get { return delete_flg_; }
            }
        }
    }
}

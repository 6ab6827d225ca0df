// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the battle_system_message_m rows as a Unity-serialized list of
    /// BattleSystemMessageData, filled by AddData or by deserialization.
    /// </summary>
    public class BattleSystemMessageTable : CpMasterTable
    {
        /// <summary>
        /// Ten fields at CpSerializeField indexes 0 to 9, in declaration order. The user ids are
        /// ints here, and delete_flg_ is an int rather than a bool.
        /// </summary>
        [Serializable]
        public class BattleSystemMessageData
        {
            [CpSerializeField(0, "0")]
            public int      battle_system_message_id_ = 0; 
            [CpSerializeField(1, "1")]
            public string   message_ = string.Empty;
            /// <summary>
            /// Nothing in this class sorts rows by priority_, so GetAllData yields them in
            /// insertion or deserialization order.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int      priority_ = 0; 
            [CpSerializeField(3, "3")]
            public long     create_time_ = 0; 
            [CpSerializeField(4, "4")]
            public int      create_user_id_ = 0; 
            [CpSerializeField(5, "5")]
            public long     update_time_ = 0; 
            [CpSerializeField(6, "6")]
            public int      update_user_id_ = 0; 
            /// <summary>
            /// A deletion time and deleting user sit beside delete_flg_; no code here keeps them
            /// consistent with the flag.
            /// </summary>
            [CpSerializeField(7, "7")]
            public long     delete_time_ = 0; 
            [CpSerializeField(8, "8")]
            public int      delete_user_id_ = 0; 
            [CpSerializeField(9, "9")]
            public int      delete_flg_ = 0; 

            /// <summary>
            /// Read-only properties mirror the public fields, which stay publicly writable.
            /// </summary>
            public int	 BattleSystemMessageId 
            {
                get {
                    return battle_system_message_id_;
                }
            }
            public string	 Message 
            {
                get {
                    return message_;
                }
            }
            public int	 Priority 
            {
                get {
                    return priority_;
                }
            }
            public long	 CreateTime 
            {
                get {
                    return create_time_;
                }
            }
            public int	 CreateUserId 
            {
                get {
                    return create_user_id_;
                }
            }
            public long	 UpdateTime 
            {
                get {
                    return update_time_;
                }
            }
            public int	 UpdateUserId 
            {
                get {
                    return update_user_id_;
                }
            }
            public long	 DeleteTime 
            {
                get {
                    return delete_time_;
                }
            }
            public int	 DeleteUserId 
            {
                get {
                    return delete_user_id_;
                }
            }
            public int	 DeleteFlg 
            {
                get {
                    return delete_flg_;
                }
            }
        }

        /// <summary>
        /// SerializeField lets Unity persist this protected list with the asset.
        /// </summary>
        [SerializeField]
        protected List<BattleSystemMessageTable.BattleSystemMessageData> data_list;

        /// <summary>
        /// The empty list lets AddData work before any data is loaded.
        /// </summary>
        public BattleSystemMessageTable()
        {
            data_list = new List<BattleSystemMessageTable.BattleSystemMessageData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so reaching it needs a BattleSystemMessageTable
        /// reference.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "battle_system_message_m";
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<BattleSystemMessageTable.BattleSystemMessageData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no null or duplicate-id check.
        /// </summary>
        public void AddData(BattleSystemMessageTable.BattleSystemMessageData item)
        {
            data_list.Add(item);
        }
    }
}

// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the chat_message_m rows as a Unity-serialized list of ChatMessageData, filled by
    /// AddData or by deserialization.
    /// </summary>
    public class ChatMessageTable : CpMasterTable
    {
        /// <summary>
        /// Five fields at CpSerializeField indexes 0 to 4. There are no timestamps, the user ids
        /// are strings, and delete_flg_ is an int.
        /// </summary>
        [Serializable]
        public class ChatMessageData
        {
            /// <summary>
            /// The field and property names spell "messag" as written, and any rename must keep the
            /// serialized index.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int      chat_messag_id_ = 0; 
            [CpSerializeField(1, "1")]
            public string   chat_messag_name_ = string.Empty;
            [CpSerializeField(2, "2")]
            public string   create_user_id_ = string.Empty;
            [CpSerializeField(3, "3")]
            public string   update_user_id_ = string.Empty;
            [CpSerializeField(4, "4")]
            public int      delete_flg_ = 0; 

            public int	 ChatMessagId 
            {
                get {
                    return chat_messag_id_;
                }
            }
            public string	 ChatMessagName 
            {
                get {
                    return chat_messag_name_;
                }
            }
            public string	 CreateUserId 
            {
                get {
                    return create_user_id_;
                }
            }
            public string	 UpdateUserId 
            {
                get {
                    return update_user_id_;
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
        /// SerializeField lets Unity persist this protected list.
        /// </summary>
        [SerializeField]
        protected List<ChatMessageTable.ChatMessageData> data_list;

        public ChatMessageTable()
        {
            data_list = new List<ChatMessageTable.ChatMessageData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so it is reachable only through this type.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "chat_message_m";
        }

        /// <summary>
        /// Returns the live list, so edits made through it change the table.
        /// </summary>
        public List<ChatMessageTable.ChatMessageData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends with no null or duplicate check.
        /// </summary>
        public void AddData(ChatMessageTable.ChatMessageData item)
        {
            data_list.Add(item);
        }
    }
}

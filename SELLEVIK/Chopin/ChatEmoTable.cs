// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Rows of chat_emo_m: emotes, their asset bundle paths and an animation state name.
    /// </summary>
    public class ChatEmoTable : CpMasterTable
    {
        /// <summary>
        /// [Serializable] lets Unity store these rows as elements of the [SerializeField] list
        /// below; without it Unity would not save the list's elements.
        /// </summary>
        [Serializable]
        public class ChatEmoData
        {
            /// <summary>
            /// The attribute indices run from 0 to 12 in the same order as the field declarations,
            /// and each index is paired with a string of the same digits.
            /// </summary>
            [CpSerializeField(0, "0")]
            public int      chat_emo_id_ = 0; 
            [CpSerializeField(1, "1")]
            public string   chat_emo_name_ = string.Empty;
            /// <summary>
            /// Stored as an int; a test against zero treats any nonzero value as enabled.
            /// </summary>
            [CpSerializeField(2, "2")]
            public int      chat_enable_ = 0; 
            /// <summary>
            /// String fields start as string.Empty, so a row created with new and left unfilled
            /// reads "" rather than null, while the long time fields default to 0.
            /// </summary>
            [CpSerializeField(3, "3")]
            public string   assetbundle_path_ = string.Empty;
            [CpSerializeField(4, "4")]
            public string   btn_icon_assetbundle_path_ = string.Empty;
            /// <summary>
            /// A state name looked up in an animator at runtime, so it must match that state's name
            /// exactly.
            /// </summary>
            [CpSerializeField(5, "5")]
            public string   animation_state_name_ = string.Empty;
            /// <summary>
            /// Nothing in this class filters rows on delete_flg_, so GetAllData returns flagged
            /// rows along with the rest.
            /// </summary>
            [CpSerializeField(6, "6")]
            public int      delete_flg_ = 0; 
            [CpSerializeField(7, "7")]
            public long create_time_;
            [CpSerializeField(8, "8")]
            public string create_user_id_ = string.Empty;
            [CpSerializeField(9, "9")]
            public long update_time_;
            [CpSerializeField(10, "10")]
            public string update_user_id_ = string.Empty;
            [CpSerializeField(11, "11")]
            public long delete_time_;
            [CpSerializeField(12, "12")]
            public string delete_user_id_ = string.Empty;

            /// <summary>
            /// These properties are read-only wrappers, but the fields behind them are public and
            /// writable, so a change made through a field is seen through its property.
            /// </summary>
            public int	 ChatEmoId 
            {
                get {
                    return chat_emo_id_;
                }
            }
            public string	 ChatEmoName 
            {
                get {
                    return chat_emo_name_;
                }
            }
            public int	 ChatEnable 
            {
                get {
                    return chat_enable_;
                }
            }
            public string	 AssetbundlePath 
            {
                get {
                    return assetbundle_path_;
                }
            }
            public string	 BtnIconAssetbundlePath 
            {
                get {
                    return btn_icon_assetbundle_path_;
                }
            }
            public string	 AnimationStateName 
            {
                get {
                    return animation_state_name_;
                }
            }
            public int	 DeleteFlg 
            {
                get {
                    return delete_flg_;
                }
            }
            public long CreateTime { get { return create_time_; } }
            public string CreateUserId { get { return create_user_id_; } }
            public long UpdateTime { get { return update_time_; } }
            public string UpdateUserId { get { return update_user_id_; } }
            public long DeleteTime { get { return delete_time_; } }
            public string DeleteUserId { get { return delete_user_id_; } }
        }

        /// <summary>
        /// Unity serializes this protected list because of [SerializeField]; subclasses can reach
        /// it directly as well as through GetAllData.
        /// </summary>
        [SerializeField]
        protected List<ChatEmoTable.ChatEmoData> data_list;

        /// <summary>
        /// Starting with an empty list means GetAllData does not return null right after
        /// construction, and AddData can append at once.
        /// </summary>
        public ChatEmoTable()
        {
            data_list = new List<ChatEmoTable.ChatEmoData>();
        }

        /// <summary>
        /// Returns a fixed table name; being virtual, a subclass may override it to return a
        /// different one.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "chat_emo_m";
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<ChatEmoTable.ChatEmoData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends without checking for null or duplicate ids.
        /// </summary>
        public void AddData(ChatEmoTable.ChatEmoData item)
        {
            // List.Add appends at the end, so rows stay in the order they were added, and anyone
            // already holding GetAllData sees the new row at once.
            data_list.Add(item);
        }
    }
}

// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Rows of constant_number_m, where each tunable number is found by id or by its function key.
    /// </summary>
    public class ConstantNumberTable : CpMasterTable
    {
        /// <summary>
        /// Marked [Serializable] so Unity can store these rows inside the [SerializeField]
        /// data_list.
        /// </summary>
        [Serializable]
        public class ConstantNumberData
        {
            [CpSerializeField(0, "0")]
            public int      constant_number_id_ = 0; 
            /// <summary>
            /// function_ is the text key the class summary mentions, but nothing in this class
            /// searches on it or checks that it is unique.
            /// </summary>
            [CpSerializeField(1, "1")]
            public string   function_ = string.Empty;
            [CpSerializeField(2, "2")]
            public string   description_ = string.Empty;
            /// <summary>
            /// Stored as a float, so integer constants read from here need converting, and large
            /// integers above 2^24, such as 16777217, lose precision.
            /// </summary>
            [CpSerializeField(3, "3")]
            public float    value_ = 0; 
            [CpSerializeField(4, "4")]
            public int      delete_flg_ = 0; 
            /// <summary>
            /// The open and close times are plain ulongs with no unit stated and no check here that
            /// close comes after open.
            /// </summary>
            [CpSerializeField(5, "5")]
            public ulong open_date_time_;
            [CpSerializeField(6, "6")]
            public ulong close_date_time_;
            [CpSerializeField(7, "7")]
            public ulong create_time_;
            /// <summary>
            /// The user ids are ints in this table, and unlike the string fields they default to 0.
            /// </summary>
            [CpSerializeField(8, "8")]
            public int create_user_id_;
            [CpSerializeField(9, "9")]
            public ulong update_time_;
            [CpSerializeField(10, "10")]
            public int update_user_id_;

            public int	 ConstantNumberId 
            {
                get {
                    return constant_number_id_;
                }
            }
            public string	 Function 
            {
                get {
                    return function_;
                }
            }
            public string	 Description 
            {
                get {
                    return description_;
                }
            }
            /// <summary>
            /// Value returns the stored float unchanged; a caller needing an int must convert it,
            /// and an (int) cast truncates toward zero, so 2.9f becomes 2.
            /// </summary>
            public float	 Value 
            {
                get {
                    return value_;
                }
            }
            public int	 DeleteFlg 
            {
                get {
                    return delete_flg_;
                }
            }
            public ulong OpenDateTime { get { return open_date_time_; } }
            public ulong CloseDateTime { get { return close_date_time_; } }
            public ulong CreateTime { get { return create_time_; } }
            public int CreateUserId { get { return create_user_id_; } }
            public ulong UpdateTime { get { return update_time_; } }
            public int UpdateUserId { get { return update_user_id_; } }
        }

        /// <summary>
        /// This list is the only storage for the table's rows, and Unity serializes it because of
        /// [SerializeField].
        /// </summary>
        [SerializeField]
        protected List<ConstantNumberTable.ConstantNumberData> data_list;

        /// <summary>
        /// The constructor gives the table an empty list, so rows can be appended immediately and
        /// GetAllData returns an empty list rather than null.
        /// </summary>
        public ConstantNumberTable()
        {
            data_list = new List<ConstantNumberTable.ConstantNumberData>();
        }

        /// <summary>
        /// Returns a fixed table name that a subclass may override.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "constant_number_m";
        }

        /// <summary>
        /// Returns the backing list; nothing here enforces unique function keys.
        /// </summary>
        public List<ConstantNumberTable.ConstantNumberData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends without a duplicate check.
        /// </summary>
        public void AddData(ConstantNumberTable.ConstantNumberData item)
        {
            // New rows go to the end of the list, and any caller already holding GetAllData sees
            // them straight away.
            data_list.Add(item);
        }
    }
}

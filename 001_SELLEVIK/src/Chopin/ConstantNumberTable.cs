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
        [Serializable]
        public class ConstantNumberData
        {
            [CpSerializeField(0, "0")]
            public int      constant_number_id_ = 0; 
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
        }

        [SerializeField]
        protected List<ConstantNumberTable.ConstantNumberData> data_list;

        public ConstantNumberTable()
        {
            data_list = new List<ConstantNumberTable.ConstantNumberData>();
        }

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
            data_list.Add(item);
        }
    }
}

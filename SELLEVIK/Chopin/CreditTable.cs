// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the credit_m rows as a Unity-serialized list of CreditData, filled by AddData or by
    /// deserialization.
    /// </summary>
    public class CreditTable : CpMasterTable
    {
        [Serializable]
        public class CreditData
        {
            [CpSerializeField(0, "0")]
            public int      credit_id_ = 0; 
            [CpSerializeField(1, "1")]
            public string   credit_title_ = string.Empty;
            [CpSerializeField(2, "2")]
            public string   credit_detail_ = string.Empty;
            /// <summary>
            /// device_type_ is a plain int, and no device filtering happens in this class.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int      device_type_ = 0; 
            [CpSerializeField(4, "4")]
            public long     create_time_ = 0; 
            [CpSerializeField(5, "5")]
            public int      create_user_id_ = 0; 
            [CpSerializeField(6, "6")]
            public long     update_time_ = 0; 
            [CpSerializeField(7, "7")]
            public int      update_user_id_ = 0; 
            [CpSerializeField(8, "8")]
            public int      delete_flg_ = 0; 

            /// <summary>
            /// Read-only properties mirror the public fields one to one.
            /// </summary>
            public int	 CreditId 
            {
                get {
                    return credit_id_;
                }
            }
            public string	 CreditTitle 
            {
                get {
                    return credit_title_;
                }
            }
            public string	 CreditDetail 
            {
                get {
                    return credit_detail_;
                }
            }
            public int	 DeviceType 
            {
                get {
                    return device_type_;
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
        protected List<CreditTable.CreditData> data_list;

        /// <summary>
        /// The empty list lets AddData work before deserialization.
        /// </summary>
        public CreditTable()
        {
            data_list = new List<CreditTable.CreditData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so callers need a CreditTable reference to reach it.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "credit_m";
        }

        /// <summary>
        /// Returns the live list, not a copy, so edits made through it change the table.
        /// </summary>
        public List<CreditTable.CreditData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no null or duplicate-id check.
        /// </summary>
        public void AddData(CreditTable.CreditData item)
        {
            data_list.Add(item);
        }
    }
}

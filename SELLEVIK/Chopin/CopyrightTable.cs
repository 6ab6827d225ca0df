// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CopyrightTable : CpMasterTable
    {
        /// <summary>
        /// Nine fields at CpSerializeField indexes 0 to 8. Their types and order match CreditData
        /// field for field, with title and detail strings plus an int device_type_.
        /// </summary>
        [Serializable]
        public class CopyrightData
        {
            [CpSerializeField(0, "0")]
            public int      copyright_id_ = 0; 
            [CpSerializeField(1, "1")]
            public string   copyright_title_ = string.Empty;
            [CpSerializeField(2, "2")]
            public string   copyright_detail_ = string.Empty;
            /// <summary>
            /// device_type_ is a plain int. Nothing here filters rows by device, so callers choose
            /// the rows for the current device.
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
            /// Read-only properties mirror the public fields, which remain publicly writable.
            /// </summary>
            public int	 CopyrightId 
            {
                get {
                    return copyright_id_;
                }
            }
            public string	 CopyrightTitle 
            {
                get {
                    return copyright_title_;
                }
            }
            public string	 CopyrightDetail 
            {
                get {
                    return copyright_detail_;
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
        protected List<CopyrightTable.CopyrightData> data_list;

        /// <summary>
        /// The empty list lets AddData work before any data is loaded.
        /// </summary>
        public CopyrightTable()
        {
            data_list = new List<CopyrightTable.CopyrightData>();
        }

        public virtual string GetMasterTableName()
        {
            return "copyright_m";
        }

        /// <summary>
        /// Returns the live list rather than a copy.
        /// </summary>
        public List<CopyrightTable.CopyrightData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no null or duplicate-id check.
        /// </summary>
        public void AddData(CopyrightTable.CopyrightData item)
        {
            data_list.Add(item);
        }
    }
}

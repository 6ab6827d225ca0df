// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the all_se_m master table as a Unity-serialized list of AllSeData rows. Rows arrive
    /// through AddData or through Unity deserialization into data_list. Nothing here indexes, sorts
    /// or filters them.
    /// </summary>
    public class AllSeTable : CpMasterTable
    {
        /// <summary>
        /// One table row. Each field's CpSerializeField index equals its declaration position, from
        /// 0 to 8, so inserting or reordering fields means renumbering every later index.
        /// </summary>
        [Serializable]
        public class AllSeData
        {
            [CpSerializeField(0, "0")]
            public int      se_id_ = 0; 
            [CpSerializeField(1, "1")]
            public string   se_path_ = string.Empty;
            [CpSerializeField(2, "2")]
            public string   se_key_ = string.Empty;
            [CpSerializeField(3, "3")]
            public string   filename_ = string.Empty;
            [CpSerializeField(4, "4")]
            public long     create_time_ = 0; 
            [CpSerializeField(5, "5")]
            public int      create_user_id_ = 0; 
            [CpSerializeField(6, "6")]
            public long     update_time_ = 0; 
            [CpSerializeField(7, "7")]
            public int      update_user_id_ = 0; 
            [CpSerializeField(8, "8")]
            public bool     delete_flg_ = false; 

            /// <summary>
            /// These getters are read-only views over the public fields, which other code can still
            /// assign directly.
            /// </summary>
            public int	 SeId 
            {
                get {
                    return se_id_;
                }
            }
            public string	 SePath 
            {
                get {
                    return se_path_;
                }
            }
            public string	 SeKey 
            {
                get {
                    return se_key_;
                }
            }
            public string	 Filename 
            {
                get {
                    return filename_;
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
            public bool	 DeleteFlg 
            {
                get {
                    return delete_flg_;
                }
            }
        }

        /// <summary>
        /// SerializeField lets Unity store this protected list inside the asset.
        /// </summary>
        [SerializeField]
        protected List<AllSeTable.AllSeData> data_list;

        /// <summary>
        /// Starting with an empty list lets AddData and GetAllData work on a table built in code
        /// before any data is loaded.
        /// </summary>
        public AllSeTable()
        {
            data_list = new List<AllSeTable.AllSeData>();
        }

        /// <summary>
        /// CpMasterTable declares no such method, so this name is reached only through an
        /// AllSeTable reference or an override in a subclass.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "all_se_m";
        }

        /// <summary>
        /// Returns the live list, not a copy, so edits made through it change the table.
        /// </summary>
        public List<AllSeTable.AllSeData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends with no null or duplicate check, so two rows may share an SeId.
        /// </summary>
        public void AddData(AllSeTable.AllSeData item)
        {
            data_list.Add(item);
        }
    }
}

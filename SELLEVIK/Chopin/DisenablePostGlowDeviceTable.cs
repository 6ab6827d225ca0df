// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the disenable_post_glow_device_m rows as a Unity-serialized list of
    /// DisenablePostGlowDeviceData, filled by AddData or by deserialization.
    /// </summary>
    public class DisenablePostGlowDeviceTable : CpMasterTable
    {
        /// <summary>
        /// Three fields at CpSerializeField indexes 0 to 2. delete_flg_ is an int here.
        /// </summary>
        [Serializable]
        public class DisenablePostGlowDeviceData
        {
            [CpSerializeField(0, "0")]
            public int      disenable_post_glow_device_id_ = 0; 
            /// <summary>
            /// model_name_ is stored as given. No matching against a device model happens here, so
            /// callers decide how to compare it.
            /// </summary>
            [CpSerializeField(1, "1")]
            public string   model_name_ = string.Empty;
            [CpSerializeField(2, "2")]
            public int      delete_flg_ = 0; 

            public int	 DisenablePostGlowDeviceId 
            {
                get {
                    return disenable_post_glow_device_id_;
                }
            }
            public string	 ModelName 
            {
                get {
                    return model_name_;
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
        protected List<DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData> data_list;

        public DisenablePostGlowDeviceTable()
        {
            data_list = new List<DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so it is reachable only through this type.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "disenable_post_glow_device_m";
        }

        /// <summary>
        /// Returns the live list, so changes made through it alter the table.
        /// </summary>
        public List<DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends without null or duplicate checks.
        /// </summary>
        public void AddData(DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData item)
        {
            data_list.Add(item);
        }
    }
}

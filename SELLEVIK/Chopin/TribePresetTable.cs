/*
 * Stores the tribe_preset_m master table as a serialized list of rows. Each row ties a preset id
 * to a tribe id and a sex type. It picks a hair type and an eye type, plus surface, hair and eye
 * palettes. It also holds open and close times, creation and update stamps, and a delete flag.
 * Rows are appended by AddData and read through GetAllData, which exposes the live list.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class TribePresetTable : CpMasterTable
    {
        /// <summary>
        /// Protected and marked SerializeField, so Unity keeps it with the object while outside
        /// code reaches it only through GetAllData and AddData.
        /// </summary>
        [SerializeField]
        protected List<TribePresetData> data_list;

        public TribePresetTable()
        {
            data_list = new List<TribePresetData>();
        }

        /// <summary>
        /// Returns the same constant table name whatever the list holds.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "tribe_preset_m";
        }

        /// <summary>
        /// Hands back the list reference, so rows added through AddData after a caller fetched it
        /// also show up in that caller's list.
        /// </summary>
        public List<TribePresetData> GetAllData
        {
            get { return data_list; }
        }

        public void AddData(TribePresetData item)
        {
            data_list.Add(item);
        }

        [Serializable]
        public class TribePresetData
        {
            [CpSerializeField(0, "0")]
            public int tribe_preset_id_;
            /// <summary>
            /// The look fields are plain ints; no range check and no check against other tables
            /// happens here.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int hair_type_;
            [CpSerializeField(2, "2")]
            public int eye_type_;
            [CpSerializeField(3, "3")]
            public int surf_palette_;
            [CpSerializeField(4, "4")]
            public int hair_palette_;
            [CpSerializeField(5, "5")]
            public int eye_palette_;
            [CpSerializeField(6, "6")]
            public int tribe_id_;
            [CpSerializeField(7, "7")]
            public int sex_type_;
            /// <summary>
            /// Open and close times are stored as longs without any ordering check, so a close time
            /// below the open time is kept as is.
            /// </summary>
            [CpSerializeField(8, "8")]
            public long open_time_;
            [CpSerializeField(9, "9")]
            public long close_time_;
            [CpSerializeField(10, "10")]
            public long create_time_;
            [CpSerializeField(11, "11")]
            public string create_user_id_ = String.Empty;
            [CpSerializeField(12, "12")]
            public long update_time_;
            [CpSerializeField(13, "13")]
            public string update_user_id_ = String.Empty;
            [CpSerializeField(14, "14")]
            public int delete_flg_;
	        
            /// <summary>
            /// Parameterless so that serializers and callers can build an empty row; ints start at
            /// 0 and strings at String.Empty.
            /// </summary>
            public TribePresetData()
            {
            }


            public int TribePresetId
            {
                get { return tribe_preset_id_; }
            }
            
            public int HairType
            {
                get { return hair_type_; }
            }
            
            public int EyeType
            {
                get { return eye_type_; }
            }
            
            public int SurfPalette
            {
                get { return surf_palette_; }
            }
            
            public int HairPalette
            {
                get { return hair_palette_; }
            }
            
            public int EyePalette
            {
                get { return eye_palette_; }
            }
            
            public int TribeId
            {
                get { return tribe_id_; }
            }
            
            public int SexType
            {
                get { return sex_type_; }
            }
            
            public long OpenTime
            {
                get { return open_time_; }
            }
            
            public long CloseTime
            {
                get { return close_time_; }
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
            
            public int DeleteFlg
            {
                get { return delete_flg_; }
            }
        }
    }
}

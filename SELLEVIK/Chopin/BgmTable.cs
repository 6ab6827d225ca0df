// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the bgm_m rows as a Unity-serialized list of BgmData, filled by AddData or by
    /// deserialization.
    /// </summary>
    public class BgmTable : CpMasterTable
    {
        /// <summary>
        /// Eleven fields at CpSerializeField indexes 0 to 10. The index follows declaration order,
        /// not topic, which is why non_battle_bgm_ sits at 6 between the timestamps and user ids.
        /// </summary>
        [Serializable]
        public class BgmData
        {
            [CpSerializeField(0, "0")]
            public int      bgm_id_ = 0; 
            /// <summary>
            /// The four BGM fields are strings that default to empty, so an unset entry reads as an
            /// empty string rather than null.
            /// </summary>
            [CpSerializeField(1, "1")]
            public string   field_bgm_ = string.Empty;
            [CpSerializeField(2, "2")]
            public string   battle_bgm_ = string.Empty;
            [CpSerializeField(3, "3")]
            public string   nm_bgm_ = string.Empty;
            [CpSerializeField(4, "4")]
            public string   boss_bgm_ = string.Empty;
            [CpSerializeField(5, "5")]
            public long     create_time_ = 0; 
            /// <summary>
            /// Unlike the four BGM string fields, non_battle_bgm_ is an int. Moving it would shift
            /// the indexes of every field after it.
            /// </summary>
            [CpSerializeField(6, "6")]
            public int      non_battle_bgm_ = 0; 
            [CpSerializeField(7, "7")]
            public int      create_user_id_ = 0; 
            [CpSerializeField(8, "8")]
            public long     update_time_ = 0; 
            [CpSerializeField(9, "9")]
            public int      update_user_id_ = 0; 
            [CpSerializeField(10, "10")]
            public int      delete_flg_ = 0; 

            /// <summary>
            /// Read-only properties mirror the public fields one to one.
            /// </summary>
            public int	 BgmId 
            {
                get {
                    return bgm_id_;
                }
            }
            public string	 FieldBgm 
            {
                get {
                    return field_bgm_;
                }
            }
            public string	 BattleBgm 
            {
                get {
                    return battle_bgm_;
                }
            }
            public string	 NmBgm 
            {
                get {
                    return nm_bgm_;
                }
            }
            public string	 BossBgm 
            {
                get {
                    return boss_bgm_;
                }
            }
            public long	 CreateTime 
            {
                get {
                    return create_time_;
                }
            }
            public int	 NonBattleBgm 
            {
                get {
                    return non_battle_bgm_;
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
        protected List<BgmTable.BgmData> data_list;

        /// <summary>
        /// The empty list lets AddData work before deserialization.
        /// </summary>
        public BgmTable()
        {
            data_list = new List<BgmTable.BgmData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so callers need a BgmTable reference to reach it.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "bgm_m";
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made through it alter the table.
        /// </summary>
        public List<BgmTable.BgmData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no null or duplicate-id check.
        /// </summary>
        public void AddData(BgmTable.BgmData item)
        {
            data_list.Add(item);
        }
    }
}

// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the battle_system_path_m rows as a Unity-serialized list of BattleSystemPathData,
    /// filled by AddData or by deserialization.
    /// </summary>
    public class BattleSystemPathTable : CpMasterTable
    {
        /// <summary>
        /// Five fields at CpSerializeField indexes 0 to 4, in declaration order.
        /// </summary>
        [Serializable]
        public class BattleSystemPathData
        {
            [CpSerializeField(0, "0")]
            public int      battle_system_path_id_ = 0; 
            /// <summary>
            /// Nothing here checks that range_min_ is at most range_max_, or that ranges in
            /// different rows do not overlap, so any lookup by range must handle both cases.
            /// </summary>
            [CpSerializeField(1, "1")]
            public int      range_min_ = 0; 
            [CpSerializeField(2, "2")]
            public int      range_max_ = 0; 
            [CpSerializeField(3, "3")]
            public string   path_ = string.Empty;
            [CpSerializeField(4, "4")]
            public bool     delete_flg_ = false; 

            public int	 BattleSystemPathId 
            {
                get {
                    return battle_system_path_id_;
                }
            }
            public int	 RangeMin 
            {
                get {
                    return range_min_;
                }
            }
            public int	 RangeMax 
            {
                get {
                    return range_max_;
                }
            }
            public string	 Path 
            {
                get {
                    return path_;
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
        /// SerializeField lets Unity persist this protected list.
        /// </summary>
        [SerializeField]
        protected List<BattleSystemPathTable.BattleSystemPathData> data_list;

        public BattleSystemPathTable()
        {
            data_list = new List<BattleSystemPathTable.BattleSystemPathData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so it is reachable only through this type.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "battle_system_path_m";
        }

        /// <summary>
        /// Returns the live list, so edits made through it change the table.
        /// </summary>
        public List<BattleSystemPathTable.BattleSystemPathData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends without null or duplicate checks.
        /// </summary>
        public void AddData(BattleSystemPathTable.BattleSystemPathData item)
        {
            data_list.Add(item);
        }
    }
}

// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the battle_common_effect_m rows as a Unity-serialized list of BattleCommonEffectData,
    /// filled by AddData or by deserialization.
    /// </summary>
    public class BattleCommonEffectTable : CpMasterTable
    {
        /// <summary>
        /// Three fields at CpSerializeField indexes 0 to 2, in declaration order. delete_flg_ is a
        /// bool here.
        /// </summary>
        [Serializable]
        public class BattleCommonEffectData
        {
            [CpSerializeField(0, "0")]
            public int      battle_common_effect_id_ = 0; 
            [CpSerializeField(1, "1")]
            public string   path_ = string.Empty;
            [CpSerializeField(2, "2")]
            public bool     delete_flg_ = false; 

            public int	 BattleCommonEffectId 
            {
                get {
                    return battle_common_effect_id_;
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
        protected List<BattleCommonEffectTable.BattleCommonEffectData> data_list;

        public BattleCommonEffectTable()
        {
            data_list = new List<BattleCommonEffectTable.BattleCommonEffectData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so it is reachable only through this type or a subclass.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "battle_common_effect_m";
        }

        /// <summary>
        /// Returns the live list, so edits made through it change the table.
        /// </summary>
        public List<BattleCommonEffectTable.BattleCommonEffectData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends with no null or duplicate-id check.
        /// </summary>
        public void AddData(BattleCommonEffectTable.BattleCommonEffectData item)
        {
            data_list.Add(item);
        }
    }
}

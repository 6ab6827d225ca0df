// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the battle_damage_state_effect_m rows as a Unity-serialized list of
    /// BattleDamageStateEffectData, filled by AddData or by deserialization.
    /// </summary>
    public class BattleDamageStateEffectTable : CpMasterTable
    {
        /// <summary>
        /// Four fields at CpSerializeField indexes 0 to 3, in declaration order. Several rows may
        /// share a DamageTypeId, because nothing here enforces uniqueness.
        /// </summary>
        [Serializable]
        public class BattleDamageStateEffectData
        {
            [CpSerializeField(0, "0")]
            public int      battle_damage_state_effect_id_ = 0; 
            [CpSerializeField(1, "1")]
            public int      damage_type_id_ = 0; 
            [CpSerializeField(2, "2")]
            public string   path_ = string.Empty;
            /// <summary>
            /// locator_ is a plain int, and nothing in this class limits its range.
            /// </summary>
            [CpSerializeField(3, "3")]
            public int      locator_ = 0; 

            public int	 BattleDamageStateEffectId 
            {
                get {
                    return battle_damage_state_effect_id_;
                }
            }
            public int	 DamageTypeId 
            {
                get {
                    return damage_type_id_;
                }
            }
            public string	 Path 
            {
                get {
                    return path_;
                }
            }
            public int	 Locator 
            {
                get {
                    return locator_;
                }
            }
        }

        /// <summary>
        /// SerializeField lets Unity persist this protected list.
        /// </summary>
        [SerializeField]
        protected List<BattleDamageStateEffectTable.BattleDamageStateEffectData> data_list;

        public BattleDamageStateEffectTable()
        {
            data_list = new List<BattleDamageStateEffectTable.BattleDamageStateEffectData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so callers need this concrete type to reach it.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "battle_damage_state_effect_m";
        }

        /// <summary>
        /// Returns the live list rather than a copy.
        /// </summary>
        public List<BattleDamageStateEffectTable.BattleDamageStateEffectData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends in call order with no checks.
        /// </summary>
        public void AddData(BattleDamageStateEffectTable.BattleDamageStateEffectData item)
        {
            data_list.Add(item);
        }
    }
}

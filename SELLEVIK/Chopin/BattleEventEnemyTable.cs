// auto-generated file

using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Keeps the battle_event_enemy_m rows as a Unity-serialized list of BattleEventEnemyData,
    /// filled by AddData or by deserialization.
    /// </summary>
    public class BattleEventEnemyTable : CpMasterTable
    {
        /// <summary>
        /// Four fields at CpSerializeField indexes 0 to 3. Rows that share an event_group_id_ are
        /// neither grouped nor ordered here, so callers filter GetAllData themselves.
        /// </summary>
        [Serializable]
        public class BattleEventEnemyData
        {
            [CpSerializeField(0, "0")]
            public int      battle_event_enemy_id_ = 0; 
            [CpSerializeField(1, "1")]
            public int      event_group_id_ = 0; 
            [CpSerializeField(2, "2")]
            public int      enemy_character_id_ = 0; 
            [CpSerializeField(3, "3")]
            public string   resource_path_ = string.Empty;

            public int	 BattleEventEnemyId 
            {
                get {
                    return battle_event_enemy_id_;
                }
            }
            public int	 EventGroupId 
            {
                get {
                    return event_group_id_;
                }
            }
            public int	 EnemyCharacterId 
            {
                get {
                    return enemy_character_id_;
                }
            }
            public string	 ResourcePath 
            {
                get {
                    return resource_path_;
                }
            }
        }

        /// <summary>
        /// SerializeField lets Unity persist this protected list.
        /// </summary>
        [SerializeField]
        protected List<BattleEventEnemyTable.BattleEventEnemyData> data_list;

        public BattleEventEnemyTable()
        {
            data_list = new List<BattleEventEnemyTable.BattleEventEnemyData>();
        }

        /// <summary>
        /// Not declared on CpMasterTable, so it is reachable only through this type.
        /// </summary>
        public virtual string GetMasterTableName()
        {
            return "battle_event_enemy_m";
        }

        /// <summary>
        /// Returns the live list, so changes made through it alter the table.
        /// </summary>
        public List<BattleEventEnemyTable.BattleEventEnemyData> GetAllData
        {
            get {
                return data_list;
            }
        }

        /// <summary>
        /// Appends without null or duplicate checks.
        /// </summary>
        public void AddData(BattleEventEnemyTable.BattleEventEnemyData item)
        {
            data_list.Add(item);
        }
    }
}

/*
 * Builds a list of damage-type effects from the master data table and spawns the matching effect
 * on a character when it takes that damage type. Init copies the scene's effect container,
 * preloads every effect path in the table and stores each name, locator and damage type.
 * GenerateDamageStateEffect looks up the damage type in that list and attaches a new effect to the
 * character's locator. Init must run first, or the list is empty and the container is unset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ダメージ時のダメージタイプによって発生する
    /// エフェクトを管理するクラス
    /// </summary>
    public class CpBattleDamageStateEffect
    {
        /// <summary>
        /// Replaced by the scene's container in Init, whatever value it held before.
        /// </summary>
        [SerializeField] private CpBattleEffectContainer effect_cotainer_ = default;
        List<StateEffectData> effect_list_ = new List<StateEffectData>();

        public void Init(CpBattleSceneFsm parent)
        {
            effect_cotainer_ = parent.EffectContainer;
            // When the scene, game, master data or its table is null, a newly created table
            // instance is used instead.
            BattleDamageStateEffectTable table = InitTable(parent);
            List<BattleDamageStateEffectTable.BattleDamageStateEffectData> list = table.GetAllData;
            string effect_name = string.Empty;
            string debug = "CpBattleDamageStateEffect\n-------------------------------------";
            for (int i = 0; i < list.Count; ++i)
            {
                effect_cotainer_.Load(list[i].Path, true);
                // The file name without extension becomes the key passed to GenerateEffect, so
                // "fx/hit.prefab" is stored as "hit".
                effect_name = System.IO.Path.GetFileNameWithoutExtension(list[i].Path);
                debug += string.Format("\nEffectName:{0} LocatorID:{1} TypeID:{2}", effect_name, list[i].Locator, list[i].DamageTypeId);
                effect_list_.Add(new StateEffectData(
                    effect_name,
                    list[i].Locator,
                    list[i].DamageTypeId
                    ));
            }
        }

        BattleDamageStateEffectTable InitTable(CpBattleSceneFsm fsm)
        {
            BattleDamageStateEffectTable table = ScriptableObject.CreateInstance<BattleDamageStateEffectTable>();

            if (fsm == null)
            {
                return table;
            }

            CpGameMain game = fsm.GetGameMain();
            if (game == null)
            {
                return table;
            }

            CpMasterData master_data = game.MasterData;
            if (master_data == null)
            {
                return table;
            }

            if (master_data.BattleDamageStateEffectTable == null)
            {
                return table;
            }

            return master_data.BattleDamageStateEffectTable;
        }

        public void GenerateDamageStateEffect(CpBattleCharaAccessor target, int type)
        {
            // The first entry for the damage type is used; an unknown type, or a failed
            // generation, spawns nothing.
            StateEffectData effect_data = effect_list_.Find(x => x.damage_type_ == type);
            if (effect_data == null)
            {
                return;
            }
            CpBattleLuaEffect effect = effect_cotainer_.GenerateEffect(effect_data.name_);
            if (effect == null)
            {
                return;
            }
            // The stored int is cast back to the model's Locator enum to choose where on the
            // character the effect appears.
            effect.SetLocator(target, CpBattleCharaModelControl.GetLocator((CpBattleCharaModelControl.Locator)effect_data.locator_));
            effect.StartEffect();
        }

        class StateEffectData
        {
            public StateEffectData(string name, int loc, int dm_type)
            {
                name_ = name;
                locator_ = loc;
                damage_type_ = dm_type;
            }
            public string name_ = string.Empty;
            public int locator_ = 1;//CpBattleCharaModelControl.Locator.BOTTOM
            public int damage_type_ = 1;//CpBattleCharaDamageState.DamageType.Miss

        }
    }
}

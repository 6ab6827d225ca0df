/*
 * Points a battle character's animator at the clips its abilities and weapon need. OverrideAbility
 * looks up each ability's motion in the system's motion container and binds it to a numbered
 * ability state, then binds the normal attack and idle clips chosen by the kind of weapon in slot
 * 1. DisconnectOverrideAnimation undoes the overrides through the model control.
 */
using UnityEngine;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class CpBattleLuaAnimatorOverrider
    {
        private const string ABILITY_NAMEBASE = "Ability";


        public CpBattleLuaAnimatorOverrider()
        {
        }

        public void OverrideAbility(CpBattleCharaAccessor target, CpBattleLuaSystem system)
        {
            if (target == null || system == null)
                return;

            CpBattleLuaMotionContainer  table       = system.GetMotionContainer();
            CpBattleLuaAbilityContainer container   = target.GetAbilityContainer();
            if (table == null || container == null)
                return;

            CpBattleCharaModelControl   control     = target.GetModelControl();
            if (control == null)
                return;

            int[] list = container.GetAbilityIDList();

            CpBattleActionLuaObject luaObject   = null;
            string              form            = string.Empty;
            string              name            = string.Empty;
            AnimationClip       clip            = null;

            for (int i = 0; i < list.Length; ++i)
            {
                luaObject = system.GetAbility(list[i]);
                if (luaObject == null)
                {
                    continue;
                }
                
                form    = luaObject.GetAbilityMotion();
                clip    = table.GetClip(form);
                // The state name follows the position in the ability id list, so the first id goes
                // to Ability1. An id with no Lua object is skipped but still uses up its number.
                name    = ABILITY_NAMEBASE + (i + 1);
                control.OverrideAnimation(name, clip);
            }

            CpBattleCharaParameter param    = target.GetParameter().GetBaseParameter();
            // Weapon slot 1 alone decides which normal attack and idle clips are bound.
            CpBattleCharaParameter.WEAPON_DATA wp   = param.Get_Weapon(1);

            clip    = table.GetNormalAttackClip(wp.GetWeaponKind());
            name    = "Attack";
            control.OverrideAnimation(name, clip);

            clip    = table.GetNormalIdleClip(wp.GetWeaponKind());
            name    = "Idle";
            control.OverrideAnimation(name, clip);

        }

        public void DisconnectOverrideAnimation(CpBattleCharaAccessor target, CpBattleLuaSystem system)
        {
            if (target == null || system == null)
                return;

            CpBattleCharaModelControl   control     = target.GetModelControl();
            if (control == null)
                return;

            control.ResetOverrideAnimation();
        }
    }
}

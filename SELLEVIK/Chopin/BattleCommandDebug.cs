/*
 * Runs one ability for the character whose ID the Lua system reports through GetSelfID, outside
 * the normal battle flow. RunAbility checks the ability table, finds the Lua system and party
 * container in the scene, registers the ability's Lua with any action container, takes the ability
 * in the given slot, sets up its Lua object, attaches a character loader fed with the scene's
 * containers and refreshes the command UI. It returns 0 on success or a negative code, and leaves
 * the chosen ability and its Lua object in fields that the two properties expose.
 * SendAbilityUpdate reads that ability, so it needs an earlier RunAbility that set it.
 */
using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using System.Diagnostics;

namespace SELLEVIK.Chopin
{
    public class BattleCommandDebug : MonoBehaviour
    {
        /// <summary>
        /// Result codes of RunAbility: each failure is negative and success is 0.
        /// </summary>
        private static readonly int OutOfRangeSlot = -1;
        private static readonly int SetUpLuaFailed = -2;
        private static readonly int ObjectNotFound = -3;
        private static readonly int Success = 0;

        CpBattleLuaAbilityContainer.BattleLuaAbility battle_ability_ = null;
        public CpBattleLuaAbilityContainer.BattleLuaAbility BattleAbility
        {
            get
            {
                return battle_ability_;
            }
        }

        CpBattleActionLuaObject lua_ = null;

        public CpBattleActionLuaObject Lua
        {
            get
            {
                return lua_;
            }
        }

        public int RunAbility(int ability_id, int ability_level, int slot_id)
        {
            AbilityTable.AbilityData data = AbilityTablePeer.GetAbilityData(ability_id, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY);
            // A lookup counts as found only when the returned record carries the requested id; any
            // other id gives -3.
            if(data.AbilityId != ability_id)
            {
                return ObjectNotFound;
            }

            CpBattleLuaSystem system = GameObject.FindObjectOfType<CpBattleLuaSystem>();
            if(system == null)
            {
                return ObjectNotFound;
            }

            CpBattleLuaPartyContainer party_container__ = GameObject.FindObjectOfType<CpBattleLuaPartyContainer>();
            if(party_container__ == null)
            {
                return ObjectNotFound;
            }

            // The character is the one whose ID matches the Lua system's GetSelfID.
            CpBattleCharaAccessor accessor = party_container__.GetCharacterByID(system.GetSelfID(), true);
            // The action container is optional; without one the Lua is not registered but the run
            // goes on.
            BattleActionContainer container = FindObjectOfType<BattleActionContainer>();
            if(container != null)
            {
                container.RegistLua(ability_id);
            }

            // slot_id indexes the character's ability container; a null result is reported as -1.
            battle_ability_ = accessor.GetAbilityContainer().GetAbilityByIndex(slot_id);

            if(battle_ability_ == null)
            {
                return OutOfRangeSlot;
            }

            // lua_ is stored before SetUp, so the Lua property exposes it even when SetUp fails.
            lua_ = battle_ability_.GetAbilityFunction();

            // Both float arguments are passed as zero.
            if(lua_.SetUp(data, system, accessor, 0.0f, 0.0f) == false)

            {
                return SetUpLuaFailed;
            }

            BattleCharaLoader.LoaderSetting loader_setting = new BattleCharaLoader.LoaderSetting();
            // AddComponent adds a new loader on each call that gets this far, so repeated runs put
            // several loaders on this GameObject.
            BattleCharaLoader loader = gameObject.AddComponent<BattleCharaLoader>();

            loader.Accessor = accessor;
            // The audio, effect and motion containers are not null-checked; a missing one is
            // passed on as null.
            loader_setting.audio_container_ = GameObject.FindObjectOfType<CpBattleAudioContainer>();
            loader_setting.effect_container_ = GameObject.FindObjectOfType<CpBattleEffectContainer>();
            loader_setting.motion_container_ = GameObject.FindObjectOfType<CpBattleLuaMotionContainer>();
            loader_setting.system_ = system;
            loader.Load(loader_setting);
            CpBattleUICommandControl ui_command_ctrl = GameObject.FindObjectOfType<CpBattleUICommandControl>();
            if(ui_command_ctrl != null)
            {
                // The UI is refreshed at the index read back from the ability, not at slot_id.
                ui_command_ctrl.UpdateAbilityData(battle_ability_.GetIndex(), battle_ability_);
            }

            return Success;
        }

        /// <summary>
        /// Calls to this method are compiled only when DEV_DEBUG is defined. The payload holds the
        /// self ID, the slot of the ability chosen by RunAbility, and the given id and level; it is
        /// packed with ClassToPack and sent under the Lua system's spawn ID.
        /// </summary>
        [Conditional("DEV_DEBUG")]
        void SendAbilityUpdate(int ability_id, int ability_level)
        {
            CpBattleCommand_UpdateAbility.SendData send_data = new CpBattleCommand_UpdateAbility.SendData();
            CpBattleLuaSystem lua_system = GameObject.FindObjectOfType<CpBattleLuaSystem>();
            send_data.UserId = lua_system.GetSelfID();
            send_data.SlotId = BattleAbility.GetIndex();
            send_data.AbilityId = ability_id;
            send_data.AbilityLevel = ability_level;

            CpPhotonServerRequest.OpBattleCommand(EnumDefine.OPCODE.BTL_COMMAND_ABILITY_UPDATE, lua_system.GetSpawnID(), CpPhotonServerRequest.ClassToPack(send_data));
        }
    }
}

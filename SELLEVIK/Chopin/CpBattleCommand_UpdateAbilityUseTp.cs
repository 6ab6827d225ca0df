/*
 * Applies per-ability TP costs for the local player from a network message. AddCommand ignores
 * messages for other users. For each AbilityUseTp entry whose AbilityIndex resolves to an ability,
 * it writes CurrentUseTp both to the character under AbilityID and to the ability itself.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_UpdateAbilityUseTp : CpBattleCommandContainer.CommandBase
    {
        public class SendData
        {
            public long UserId = 0;
            public AbilityUseTp[] AbilityUseTpList = null;
        }

        /// <summary>
        /// One cost entry: AbilityIndex finds the ability slot, AbilityID is the key passed to the
        /// character's SetUseTp, and CurrentUseTp is the value written to both.
        /// </summary>
        public class AbilityUseTp
        {
            public int AbilityIndex = 0;
            public int AbilityID = 0;
            public int CurrentUseTp = 0;
        }

        CpBattleLuaSystem system_ = null;
        CpBattleLuaPartyContainer party_ = null;


        public CpBattleCommand_UpdateAbilityUseTp(CpBattleLuaSystem system)
            : base(system)
        {
            system_ = system;
            party_ = system.PartyContainer;
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            if (data == null)
            {
                return;
            }
            var self_id = system_.GetSelfID();
            if (data.UserId != self_id)
            {
                return;
            }
            var character = party_.GetCharacterByID(self_id, false);
            if (character == null)
            {
                return;
            }
            var container = character.GetAbilityContainer();
            if (container == null)
            {
                return;
            }

            // A message with no list changes nothing.
            if (data.AbilityUseTpList == null)
            {
                return;
            }
            CpBattleLuaAbilityContainer.BattleLuaAbility ability = null;
            for (int i = 0; i < data.AbilityUseTpList.Length; ++i)
            {
                ability = container.GetAbilityByIndex(data.AbilityUseTpList[i].AbilityIndex);
                // An index with no ability skips the whole entry, so the character's SetUseTp is
                // not called for it either; the remaining entries still apply.
                if (ability == null)
                {
                    continue;
                }
                character.SetUseTp(data.AbilityUseTpList[i].AbilityID, data.AbilityUseTpList[i].CurrentUseTp);
                ability.UpdateUseTp(data.AbilityUseTpList[i].CurrentUseTp);
            }
        }
    }
}

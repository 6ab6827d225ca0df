/*
 * Updates recast rates of the local player's abilities from a network message. AddCommand applies
 * the data directly and drops messages that are for other users or lack a character, an ability
 * container or a list. Each ReCastData entry then sets ReCastRate on the ability at its
 * AbilityIndex.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_UpdateReCastTime : CpBattleCommandContainer.CommandBase
    {
        /// <summary>
        /// One entry per ability: the lookup uses AbilityIndex, and ReCastRate is passed unchanged
        /// to UpdateReCastRate.
        /// </summary>
        public class ReCastData
        {
            public int AbilityIndex = -1;
            public int AbilityID = -1;
            public float ReCastRate = 0.0f;
        }

        public class SendData
        {
            public long UserId = 0;
            public ReCastData[] ReCastList = null;
        }

        CpBattleLuaPartyContainer party_ = null;
        CpBattleLuaSystem system_ = null;

        public CpBattleCommand_UpdateReCastTime(CpBattleLuaSystem system)
            : base(system)
        {
            party_ = system.PartyContainer;
            system_ = system;
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            if (data == null)
            {
                return;
            }
            var self_id = system_.GetSelfID();
            // Only the local player's own abilities are updated; messages for any other UserId
            // stop here.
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

            if (data.ReCastList == null)
            {
                return;
            }
            CpBattleLuaAbilityContainer.BattleLuaAbility ability = null;
            for (int i = 0; i < data.ReCastList.Length; ++i)
            {
                ability = container.GetAbilityByIndex(data.ReCastList[i].AbilityIndex);
                if (ability == null)
                {
                    // An entry whose index has no ability is skipped without stopping the rest of
                    // the list.
                    continue;
                }
                ability.UpdateReCastRate(data.ReCastList[i].ReCastRate);
            }
        }
    }
}

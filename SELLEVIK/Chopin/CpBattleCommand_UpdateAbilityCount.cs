/*
 * Updates the use count and maximum of one of the local player's abilities from a network message.
 * AddCommand applies the data directly and drops it in these cases: the message is for another
 * user, the character or ability container is missing, or the index has no ability.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_UpdateAbilityCount : CpBattleCommandContainer.CommandBase
    {
        public class SendData
        {
            public long UserId = 0;
            public int Index = 0;
            public int AbilityID = 0;
            public int Used = 0;
            public int Max = 0;
        }

        CpBattleLuaSystem system_ = null;
        CpBattleLuaPartyContainer party_ = null;


        public CpBattleCommand_UpdateAbilityCount(CpBattleLuaSystem system)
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
            // The ability is chosen by slot Index alone, and Used and Max are passed to it as they
            // arrive.
            var ability = container.GetAbilityByIndex(data.Index);
            if (ability == null)
            {
                return;
            }
            ability.UpdateUseCount(data.Used, data.Max);
        }
    }
}

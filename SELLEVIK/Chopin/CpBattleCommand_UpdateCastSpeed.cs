/*
 * Sets a character's cast gauge from a network message that reuses
 * CpBattleCommand_UpdateATBSpeed.SendData. AddCommand applies it directly to any party character.
 * Speed is written to AddATB, as in the ATB command, and Current goes to the cast value instead of
 * the ATB value.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_UpdateCastSpeed : CpBattleCommandContainer.CommandBase
    {
        CpBattleLuaPartyContainer party_ = null;

        public CpBattleCommand_UpdateCastSpeed(CpBattleLuaSystem system)
            : base(system)
        {
            party_ = system.PartyContainer;
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<CpBattleCommand_UpdateATBSpeed.SendData>(command);
            if (data == null)
            {
                return;
            }
            CpBattleCharaAccessor accessor = null;

            if (party_ == null)
            {
                return;
            }
            accessor = party_.GetCharacterByID(data.UserId);
            if (accessor == null)
            {
                return;
            }
            accessor.AddATB = data.Speed;
            accessor.GetParameter().SetCastValue(data.Current);
        }
    }
}

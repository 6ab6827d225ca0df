/*
 * Shows a player's total combat power in the battle UI, straight from a network message.
 * AddCommand unpacks UserId and TotalPower and writes them to the player status container when one
 * exists; nothing is queued and there is no Run override.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_TotalPower : CpBattleCommandContainer.CommandBase
    {
        public class SendData
        {
            public long UserId = -1;
            public int TotalPower = 0;
        }

        public CpBattleCommand_TotalPower(CpBattleLuaSystem system)
            : base(system)
        {
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            var container = UnityEngine.Object.FindObjectOfType<CpBattleUIPlayerStatusContainer>();
            if (container != null)
            {
                container.SetTotalCombatPower(data.UserId, data.TotalPower);
            }
        }
    }
}

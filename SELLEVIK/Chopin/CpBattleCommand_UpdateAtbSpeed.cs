/*
 * Sets a character's ATB gauge value and ATB speed from a network message. AddCommand applies the
 * data directly to whichever party character UserId names, not only the local player. Speed goes
 * to AddATB and Current to the parameter's ATB value.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_UpdateATBSpeed : CpBattleCommandContainer.CommandBase
    {
        /// <summary>
        /// CpBattleCommand_UpdateCastSpeed unpacks this class too, so changing its fields also
        /// changes that command's payload.
        /// </summary>
        public class SendData
        {
            public long UserId = 0;
            public float Current = 0.0f;
            public float Speed = 0.0f;
        }

        CpBattleLuaPartyContainer party_ = null;

        public CpBattleCommand_UpdateATBSpeed(CpBattleLuaSystem system)
            : base(system)
        {
            party_ = system.PartyContainer;
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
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
            accessor.GetParameter().SetAtbValue(data.Current);
        }
    }
}

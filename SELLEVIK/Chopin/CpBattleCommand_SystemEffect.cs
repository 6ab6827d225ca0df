/*
 * Turns a system effect on or off for one party character from a network message. AddCommand
 * unpacks SendData and queues it on the container. Run looks up the character and registers or
 * removes EffectId on its SystemEffect.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_SystemEffect : CpBattleCommandContainer.CommandBase
    {
        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {

        }

        public class SendData
        {
            /// <summary>
            /// UserId picks the character and EffectId the effect; Enable chooses Regist when true
            /// and Remove when false.
            /// </summary>
            public long UserId = 0;
            public int EffectId = 0;
            public bool Enable = false;
        }

        CpBattleLuaPartyContainer party_ = null;

        public CpBattleCommand_SystemEffect(CpBattleLuaSystem system)
            : base(system)
        {
            party_ = system.PartyContainer;
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            var recv_data = new RecieveData();
            recv_data.Data = data;
            recv_data.SetID(TypeID);
            container_.AddCommand(recv_data);
        }

        public override void Run(CpBattleCommandContainer.CommandData data)
        {
            var effect_data = data as CpBattleCommand_SystemEffect.RecieveData;
            if (effect_data == null)
            {
                return;
            }
            var command_data = effect_data.Data;
            CpBattleCharaAccessor character = null;

            character = party_.GetCharacterByID(command_data.UserId, false);
            // Characters not in the party, and those without a SystemEffect, are skipped with no
            // change.
            if (character == null)
            {
                return;
            }
            var effect = character.SystemEffect;
            if (effect == null)
            {
                return;
            }
            if (command_data.Enable)
            {
                effect.Regist(command_data.EffectId);
            }
            else
            {
                effect.Remove(command_data.EffectId);
            }
        }
    }
}

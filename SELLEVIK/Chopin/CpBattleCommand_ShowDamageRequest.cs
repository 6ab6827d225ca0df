/*
 * Shows a damage popup on a character from damage data received over the network. AddCommand
 * unpacks the bytes into CpBattleCommand_AbilityResult.DamageInfo and queues it on the container.
 * Run turns that data into a ShowDamage request on the target character.
 */
using System;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_ShowDamageRequest : CpBattleCommandContainer.CommandBase
    {
        public class RecieveData : CpBattleCommandContainer.CommandBase<CpBattleCommand_AbilityResult.DamageInfo>
        {

        }

        CpBattleLuaPartyContainer party_ = null;


        public CpBattleCommand_ShowDamageRequest(CpBattleLuaSystem system)
            : base(system)
        {
            party_ = system.PartyContainer;
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<CpBattleCommand_AbilityResult.DamageInfo>(command);
            var recv_data = new CpBattleCommand_ShowDamageRequest.RecieveData();
            recv_data.Data = data;
            recv_data.SetID(TypeID);
            container_.AddCommand(recv_data);
        }

        public override void Run(CpBattleCommandContainer.CommandData data)
        {
            var request_data = data as CpBattleCommand_ShowDamageRequest.RecieveData;
            if (request_data == null)
            {
                return;
            }
            var command_data = request_data.Data;
            CpBattleCharaAccessor character = null;
            CpBattleLuaRequest lua_request = new CpBattleLuaRequest();
            // A target that is not in the party ends the command with no popup.
            character = party_.GetCharacterByID(command_data.target_id_, false);
            if (character == null)
            {
                return;
            }
            // Type is fixed to HP. The other values are copied from DamageInfo under the short
            // keys D, H, C, E and FC, so renaming a key changes what the character's request
            // handler receives.
            lua_request.SetSignal("ShowDamage");
            lua_request.AddParam("Type", "HP");
            lua_request.AddParam("D", command_data.damage_);
            lua_request.AddParam("H", command_data.hit_);
            lua_request.AddParam("C", command_data.critical_);
            lua_request.AddParam("E", command_data.element_);
            lua_request.AddParam("FC", command_data.fixed_color_type_);
            character.AddRequest(lua_request);
        }
    }
}

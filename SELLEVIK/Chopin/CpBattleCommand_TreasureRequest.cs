/*
 * Unpacks a treasure request from a network payload and queues it in the shared command container.
 * When the request is later run, it asks the battle system for treasure from the target character
 * at the given rank, unless that character's party includes the local player.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Handles a treasure drop from a character.
    /// </summary>
    public class CpBattleCommand_TreasureRequest : CpBattleCommandContainer.CommandBase
    {
        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        public class SendData
        {
            public long target_id_ = -1;
            public int rank_ = -1;
        }

        CpBattleLuaPartyContainer party_ = null;
        CpBattleLuaSystem system_ = null;

        public CpBattleCommand_TreasureRequest(CpBattleLuaSystem system)
            : base(system)
        {
            system_ = system;

            party_ = system.PartyContainer;
        }

        public override void AddCommand(byte[] command)
        {
            //受け取り
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            // The payload is not acted on here: it is wrapped, tagged with this command's TypeID
            // and queued, and the work happens in Run.
            var recv_data = new RecieveData();
            recv_data.Data = data;
            recv_data.SetID(TypeID);
            container_.AddCommand(recv_data);
        }

        public override void Run(CpBattleCommandContainer.CommandData data)
        {
            // Command data of any other type is ignored.
            var request_data = data as RecieveData;
            if (request_data == null)
            {
                return;
            }
            var command_data = request_data.Data;
            //ターゲットが敵か味方か判定
            CpBattleCharaAccessor character = party_.GetCharacterByID(command_data.target_id_, false);
            // A missing target gives a null party, so the next check returns early.
            var party = character == null ? null : party_.GetPartyByCharacter(character);
            // Only targets outside the local player's party can drop treasure.
            if (party == null || party.IsMemberByID(system_.GetSelfID()))
            {
                return;
            }
            //宝の数も送る
            system_.RequestTreasure(character, command_data.rank_);
        }
    }
}

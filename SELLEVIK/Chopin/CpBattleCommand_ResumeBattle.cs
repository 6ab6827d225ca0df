/*
 * When another user resumes a battle, stores the Photon actor id they now use on their party
 * character. AddCommand unpacks the bytes and calls Run at once instead of queueing on the
 * container, so the mapping changes as soon as the message arrives.
 */
namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_ResumeBattle : CpBattleCommandContainer.CommandBase
    {
        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {

        }

        public class SendData
        {
            /// <summary>
            /// UserId picks the party character; ActorId is the Photon actor number assigned to it.
            /// </summary>
            public long UserId = 0;
            public int ActorId = 0;
        }

        private CpBattleLuaPartyContainer party_ = null;
        private CpBattleLuaSystem system_ = null;

        /// <summary>
        /// A null system leaves both fields null, and Run then returns at its first check.
        /// </summary>
        public CpBattleCommand_ResumeBattle(CpBattleLuaSystem system)
            : base(system)
        {
            system_ = system;
            if (system_ != null)
            {
                party_ = system.PartyContainer;
            }
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);

            var recv_data = new RecieveData();
            recv_data.Data = data;
            recv_data.SetID(TypeID);
            Run(recv_data);
        }

        public override void Run(CpBattleCommandContainer.CommandData data)
        {
            if (party_ == null)
            {
                return;
            }
            if (system_ == null)
            {
                return;
            }
            var resume_data = data as CpBattleCommand_ResumeBattle.RecieveData;
            if (resume_data == null)
            {
                return;
            }
            var command_data = resume_data.Data;
            // A payload that failed to unpack arrives here as null Data and is ignored.
            if (command_data == null)
            {
                return;
            }
            var self_id = system_.GetSelfID();
            // The local player's own resume message is ignored; only other users' characters get a
            // new Photon id.
            if (self_id == command_data.UserId)
            {
                return;
            }
            var target = party_.GetCharacterByID(command_data.UserId);
            if (target == null)
            {
                return;
            }
            target.SetPhotonID(command_data.ActorId);
        }
    }
}

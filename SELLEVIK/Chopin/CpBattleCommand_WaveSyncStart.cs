/*
 * Handles the wave sync start command by calling SetBattleResult(2) on the battle system when
 * bytes arrive, without unpacking the payload or queueing anything.
 */
namespace SELLEVIK.Chopin {

    public class CpBattleCommand_WaveSyncStart : CpBattleCommandContainer.CommandBase
    {
        CpBattleLuaSystem system_;
        public CpBattleCommand_WaveSyncStart(CpBattleLuaSystem system) : base(system)
        {
            system_ = system;
        }

        /// <summary>
        /// Without a system nothing happens, and Run keeps the empty base version.
        /// </summary>
        public override void AddCommand(byte[] command)
        {
            if(system_ != null)
            {
                system_.SetBattleResult(2);
            }
        }

        /**
         * @brief 受信用データ局
         */
        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        public class SendData
        {
            public int Wave;
        }
    }
}

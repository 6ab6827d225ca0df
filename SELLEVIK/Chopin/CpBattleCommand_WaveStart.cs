/*
 * Handles the wave start command by raising the battle system's WaveEvent flag as soon as bytes
 * arrive; the payload is not unpacked and nothing is queued.
 */
namespace SELLEVIK.Chopin {

    public class CpBattleCommand_WaveStart : CpBattleCommandContainer.CommandBase
    {
        CpBattleLuaSystem system_;
        public CpBattleCommand_WaveStart(CpBattleLuaSystem system) : base(system)
        {
            system_ = system;
        }

        /// <summary>
        /// Without a system, as when constructed with null, the command has no effect.
        /// </summary>
        public override void AddCommand(byte[] command)
        {
            if(system_ != null)
            {
                system_.WaveEvent = true;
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

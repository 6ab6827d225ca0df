/*
 * Payload holding a player ID, which defaults to -1, and a time value.
 */
namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_EnterStage
    {
        public class SendData
        {
            public long   player_id_ = -1;
            public float  time_;
        }
    }
}

/*
 * Payload holding the requesting character's ID, which defaults to -1.
 */
namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_SyncRequest
    {
        public class SendData
        {
            public long request_chara_ = -1;
        }
    }
}

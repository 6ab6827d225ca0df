/*
 * Payload holding a player ID and a load_by_ value, both defaulting to -1.
 */
namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_LoadCharaComplete
    {
        public class SendData
        {
            public long player_id_ = -1;
            public int  load_by_   = -1;
        }
    }
}

/*
 * Holds a spawn ID and a ping ID, both of which default to -1.
 */
namespace SELLEVIK.Chopin
{
    public class BattlePingRequest
    {
        public int spawn_id_    = -1;
        public int ping_id_     = -1;
    }
}

/*
 * Holds an ability status ID and a TP amount to use.
 */
namespace SELLEVIK.Chopin
{
    public class TpInfo
    {
        public int AbilityStatusId;
        public int UseTp;
    }
}

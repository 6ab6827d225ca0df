
/*
 * Declares one callback that passes a server time as an unsigned integer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpServerTimeUpdateListener 
    {
        void OnServerTimeUpdate(uint server_time);
    }
}

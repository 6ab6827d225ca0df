
/*
 * Declares one callback that hands a GameStartResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpGameStartClientListener 
    {
       void OnGameStartResponse(GameStartResponse response);
    }
}

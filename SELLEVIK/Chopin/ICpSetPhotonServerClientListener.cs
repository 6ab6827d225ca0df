
/*
 * Declares one callback that receives a SetPhotonServerResponse object when invoked.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpSetPhotonServerClientListener 
    {
        void OnSetPhotonServerResponse(SetPhotonServerResponse response);
    }
}

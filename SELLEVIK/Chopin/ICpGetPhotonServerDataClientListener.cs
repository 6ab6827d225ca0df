
/*
 * Declares one callback that receives a GetPhotonServerDataResponse object when invoked.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpGetPhotonServerDataClientListener 
    {
        void OnGetPhotonServerDataResponse(GetPhotonServerDataResponse response);
    }
}

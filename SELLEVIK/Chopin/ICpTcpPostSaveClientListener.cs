/*
 * Declares three callbacks: peer state changes, success with a PostSaveDataTCPResponse, and
 * failure without data.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{


	public interface ICpTcpPostSaveClientListener  
    {
        void OnStateChanged(CpWebApiPeerState state);
        void OnSucceeded_TcpPostSave(PostSaveDataTCPResponse response);
        void OnFailed_TcpPostSave();
		
	}
}

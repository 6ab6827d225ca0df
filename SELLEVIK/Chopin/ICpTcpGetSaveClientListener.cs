/*
 * Declares three callbacks: peer state changes, success with a GetSaveDataTCPResponse, and failure
 * without data.
 */
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
	public interface ICpTcpGetSaveClientListener  
    {
        void OnStateChanged(CpWebApiPeerState state);
        void OnSucceeded_TcpGetSave(GetSaveDataTCPResponse response);
        void OnFailed_TcpGetSave();
		
	}
}

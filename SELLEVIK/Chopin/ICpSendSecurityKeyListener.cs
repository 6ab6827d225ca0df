
/*
 * Declares one callback that hands a SendSecurityKeyResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpSendSecurityKeyListener 
    {
       void OnSendSecurityKeyResponse(SendSecurityKeyResponse response);
    }
}

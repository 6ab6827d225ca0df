
/*
 * Declares one callback that delivers a GetAuthenticationTokenResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpGetAuthCTokenListener 
    {
       void OnGetAuthCResponse(GetAuthenticationTokenResponse response);
    }
}

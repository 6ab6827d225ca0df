
/*
 * Declares one callback that hands a SetUserBirthYMResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpSetUserBirthYMListener 
    {
       void OnSetUserBirthYMResponse(SetUserBirthYMResponse response);
    }
}


/*
 * Declares one callback that hands a SetNickNameResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

      public interface ICpSetNickNameListener 
    {
       void OnSetNickNameResponse(SetNickNameResponse response);
    }
}

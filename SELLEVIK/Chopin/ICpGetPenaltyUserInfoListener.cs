
/*
 * Declares one callback that hands a GetPenaltyUserInfoResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpGetPenaltyUserInfoListener 
    {
       void OnGetPenaltyUserInfoResponse(GetPenaltyUserInfoResponse response);
    }
}


/*
 * Declares one callback that hands a GetQuestInfoResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

  public interface ICpGetQuestInfoListener 
  {
      void OnGetQuestInfoResponse(GetQuestInfoResponse response);
  }
}

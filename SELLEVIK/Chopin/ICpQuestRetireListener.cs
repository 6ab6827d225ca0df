
/*
 * Declares one callback that hands a QuestRetireResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpQuestRetireListener 
    {
       void OnQuestRetireResponse(QuestRetireResponse response);
    }
}

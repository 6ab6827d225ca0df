
/*
 * Declares one callback that hands a SkipTutorialResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpSkipTutorialListener 
    {
       void OnSkipTutorialResponse(SkipTutorialResponse response);
    }
}

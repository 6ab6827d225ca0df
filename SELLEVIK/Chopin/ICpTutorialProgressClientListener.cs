/*
 * Receives the TutorialProgressResponse on success, or a failure notice that carries no details.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// TutorialProgressRequestの結果が返ってきます。
    /// </summary>
    public interface ICpTutorialProgressClientListener
    {
        void OnSucceededRequest(TutorialProgressResponse response);
        void OnFailedRequest();
    }
}

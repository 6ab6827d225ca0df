/*
 * Receives the ImageChangeResponse when the image change request succeeds.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ImageChangeRequestの結果が返ってきます。
    /// </summary>
    public interface ICpImageChangeClientListener
    {
        void OnSucceeded_ImageChange(ImageChangeResponse response);
    }
}

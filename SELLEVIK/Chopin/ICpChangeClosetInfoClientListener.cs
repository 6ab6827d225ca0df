/*
 * Receives the ChangeClosetInfoResponse when the request succeeds; no failure callback is
 * declared.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ChangeClosetInfoRequestの結果が返ってきます。
    /// </summary>
    public interface ICpChangeClosetInfoClientListener
    {
        void OnSucceeded_ChangeClosetInfo(ChangeClosetInfoResponse response);
    }
}

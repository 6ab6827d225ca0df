/*
 * Reports whether a purchase awaiting retry exists, or an error as a status code and a message.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 購入リトライ確認の結果を受け取るインターフェース
    /// </summary>
    public interface ICpPurchaseRetryCheckListener
    {
        void OnRetryCheckResult(bool isExist);
        void OnPurchaseRetryErr(CpPurchaseModuleStatusCode statusCode, string error_message);
    }
}

/*
 * Receives a purchase commit response on success, a status code with a message on error, or a
 * commit error with its transaction ID and receipt.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 購入処理の結果を受け取るインターフェース
    /// </summary>
    public interface ICpPurchaseListener
    {
        void OnPurchaseSuccess(PurchaseCommitResponse response);
        void OnPurchaseError(CpPurchaseModuleStatusCode statusCode, string error_message);
        void OnPurchaseCommitErr(string bridgeTransId, Valvador.NpPurchaseReceiptData receiptData, string error_message);
    }
}

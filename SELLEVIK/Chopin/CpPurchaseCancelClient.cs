/*
 * Sends a purchase cancellation carrying the bridge transaction id and a cancel status code, both
 * passed through unchanged. The server's response comes back through the optional callback.
 */
namespace SELLEVIK.Chopin
{
	public class CpPurchaseCancelClient
	{
		public CpPurchaseCancelClient()
		{
		}

		/// <summary>キャンセルを行う </summary>
		public void DoRequest ( string bridgeTransId ,int cancelStatus, System.Action < PurchaseCancelResponse > callback) {
			GenericClient<PurchaseCancelRequest, PurchaseCancelResponse>.DoRequest (( PurchaseCancelRequest request ) => {
				//リクエストのapiにパラメータセットする。
				request.bridgeTransId = bridgeTransId;
				request.cancelStatus = cancelStatus;
			},( PurchaseCancelResponse response ) => {
				//サーバーから呼ばれた場合の処理
				if (callback != null) { callback (response); }
				}
            ,true);
		}
	}
}

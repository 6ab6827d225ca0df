/*
 * Carries one purchase receipt: the ID numbered at purchase request time, the product ID, a key
 * unique across products, and an error code that is 0 on success.
 */
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 課金時のレシート情報
	/// </summary>
	public class CpPurchaseReceiptInfo
	{
		public CpPurchaseReceiptInfo() 
		{
			BridgeTransId = string.Empty;
			ProductID = string.Empty;
			UniqueKey = string.Empty;
			ErrorCode = 0;
		}

		public CpPurchaseReceiptInfo(string bridgeTransId, string productID) 
		{
			BridgeTransId = bridgeTransId;
			ProductID = productID;
			UniqueKey = string.Empty;
			ErrorCode = 0;
		}


		/// <summary>
		/// ErrorCode is not assigned here, but as an int auto-property it still starts at 0.
		/// </summary>
		public CpPurchaseReceiptInfo(string bridgeTransId, string productID, string uniqueKey) 
		{
			BridgeTransId = bridgeTransId;
			ProductID = productID;
			UniqueKey = uniqueKey;
		}

		public string BridgeTransId { get; set; }	// 課金リクエスト時に採番しているID 
		public string ProductID { get; set; }		// 課金リクエスト時に使うID
		public string UniqueKey { get; set; }       // あらゆるプロダクトのユニークなID
		public int ErrorCode { get; set; }			// 成功時は0
	}
}

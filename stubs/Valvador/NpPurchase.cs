// Billing stand-in for the maker's store purchase plug-in (NpPurchase, NpPurchaseReceiptData).
// There is no store here: it lists no products, no purchase succeeds and no receipt is pending.
// Only a test may set TestProductsJson / TestReceipt to make it answer otherwise.
using System;

namespace Valvador
{
	public class NpPurchaseReceiptData
	{
		public string ProductId { get; private set; }
		public string Receipt { get; private set; }
		public string Signature { get; private set; }
		public string TransactionId { get; private set; }

		public NpPurchaseReceiptData(string productId, string receipt, string signature, string transactionId)
		{
			ProductId = productId;
			Receipt = receipt;
			Signature = signature;
			TransactionId = transactionId;
		}

		public void PrintLog()
		{
			Console.WriteLine("NpPurchaseReceiptData product:" + ProductId + " transaction:" + TransactionId);
		}
	}

	public class NpPurchase
	{
		// The store's error code for a purchase that did not go through.
		public const string NotPurchasedErrorCode = "1";

		// For tests only: the product list (a JSON array of product objects) and a paid receipt.
		public static string TestProductsJson;
		public static NpPurchaseReceiptData TestReceipt;

		public void Init(string publicKey, Action<bool> onFinish)
		{
			onFinish(true);
		}

		public void AllConsumption() {}

		public void RequestProducts(string[] productIds, Action<string> onSuccess, Action<string> onFailed)
		{
			if (TestProductsJson == null) onFailed(NotPurchasedErrorCode);
			else onSuccess(TestProductsJson);
		}

		public void Purchase(string productId, bool isConsumable, Action<NpPurchaseReceiptData> onSuccess, Action<string> onFailed)
		{
			if (TestReceipt != null && TestReceipt.ProductId == productId) onSuccess(TestReceipt);
			else onFailed(NotPurchasedErrorCode);
		}

		// No transaction is left over from an earlier run.
		public void RetryTransaction(Action<NpPurchaseReceiptData> onExist, Action<bool> onNotExistOrError)
		{
			onNotExistOrError(true);
		}

		public void SuccessPurchase(Action onSuccess, Action<string> onFailed)
		{
			if (TestReceipt != null) onSuccess();
			else onFailed(NotPurchasedErrorCode);
		}
	}
}

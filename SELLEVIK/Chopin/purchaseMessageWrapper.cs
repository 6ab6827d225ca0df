
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Androidリクエスト
	/// </summary>
	public class PurchaseCommitAndroidRequest
	{
		/// <summary>
		/// Shares ID 12 with PurchaseCommitIosSixRequest and PurchaseCommitIosSevenRequest, so the
		/// ID alone does not tell the three shapes apart; only the fields sent differ.
		/// </summary>
		public static byte CommandID {
			get { return 12; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// 購入時にクライアントに返却したトランザクションIDを指定してください
		/// </summary>
	public string bridgeTransId;
		/// <summary>
		/// Base64エンコードされた購入証明情報をそのまま指定する (上限8192)
		/// </summary>
	public string purchaseData;
		/// <summary>
		/// Base64エンコードされた証明用署名情報を送信前にUrlエンコードする (上限8192)
		/// </summary>
	public string dataSignature;

	}

	/// <summary>
	/// iOS 6リクエスト
	/// </summary>
	public class PurchaseCommitIosSixRequest
	{
		/// <summary>
		/// Same ID 12 as the Android and iOS 7 commits; this shape sends receiptData without
		/// transactionId.
		/// </summary>
		public static byte CommandID {
			get { return 12; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// 購入時にクライアントに返却したトランザクションIDを指定してください
		/// </summary>
	public string bridgeTransId;
		/// <summary>
		/// Base64エンコードされた購入証明情報をそのまま指定する  (上限8192)
		/// </summary>
	public string receiptData;

	}

	/// <summary>
	/// iOS 7リクエスト
	/// </summary>
	public class PurchaseCommitIosSevenRequest
	{
		/// <summary>
		/// Same ID 12 as the other commits; adds transactionId to the iOS 6 fields.
		/// </summary>
		public static byte CommandID {
			get { return 12; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// 購入時にクライアントに返却したトランザクションIDを指定してください
		/// </summary>
	public string bridgeTransId;
		/// <summary>
		/// Base64エンコードされた購入証明情報をそのまま指定する  (上限8192)
		/// </summary>
	public string receiptData;
		/// <summary>
		/// Base64エンコードされた購入証明情報(同一ナンバー処理のために指定する) (上限256)
		/// </summary>
	public string transactionId;

	}

}

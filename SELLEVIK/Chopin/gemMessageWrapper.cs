
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// M2M_13:救出あるいはチャレンジで必要なジェム支払い
	/// リクエスト
	/// </summary>
	public class NeedPaidCoinRequest
	{
		public static byte CommandID {
			get { return 42; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// 1.救出 2.チャレンジ
		/// </summary>
	public int function_type;

	}

	/// <summary>
	/// M2M_13:救出あるいはチャレンジで必要なジェム支払い
	/// 受信用メッセージラッパー
	/// </summary>
	public class NeedPaidCoinResponse
	{
	public int result;
	public string detail;
	/// <summary>
	/// Three asset ints are returned flat in the response rather than as a nested map like the
	/// equipment structures.
	/// </summary>
	public int asset_category_id;
	public int asset_number;
	public int asset_id;

	}

}

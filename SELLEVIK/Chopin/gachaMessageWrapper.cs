
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetEventInfoRequest
	{
		public static byte CommandID {
			get { return 36; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetEventInfoResponse
	{
	public int result;
	public string detail;
	/// <summary>
	/// A single int, unlike GetEnemyEventListResponse, which returns a list.
	/// </summary>
	public int gachaEventInfo;

	}

}

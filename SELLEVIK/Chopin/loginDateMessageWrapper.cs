
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetLoginDaysRequest
	{
		public static byte CommandID {
			get { return 30; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetLoginDaysResponse
	{
	public int result;
	public string detail;
	/// <summary>
	/// An int count carried beside first_login, which is a bool rather than an int code.
	/// </summary>
	public int loginDates;
	public bool first_login;

	}

}

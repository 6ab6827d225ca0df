
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class PostInviteCodeRequest
	{
		public static byte CommandID {
			get { return 61; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
	/// <summary>
	/// Sent as a string, so a code keeps any leading zeros or letters exactly as entered.
	/// </summary>
	public string inviteCode;

	}

	/// <summary>
	/// 受信用メッセージ
	/// </summary>
	public class PostInviteCodeResponse
	{
	public int result;
	public string detail;

	}

}

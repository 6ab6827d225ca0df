using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class AddJoinedUsersRequest
	{
		/// <summary>
		/// userIdList starts as an empty list, so a request built without adding IDs sends none
		/// rather than null.
		/// </summary>
		public static byte CommandID {
			get { return 54; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// ユーザー ID リスト
		/// 50件まで
		/// </summary>
		public List<long> userIdList = new List<long>();

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class AddJoinedUsersResponse
	{
	public int result;
	public string detail;

	}

}

using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetPresentsRequest
	{
		public static byte CommandID {
			get { return 34; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// ユーザープレゼント識別ID
		/// </summary>
	public List<int> UserPresentBoxIdList;

	/// <summary>
	/// Not initialised, unlike most lists in these files, so it stays null until the caller assigns
	/// it. The same holds for UserPresentBoxIdList.
	/// </summary>
	public List<int> clientContainerIdList;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetPresentsResponse
	{
	public int result;
	public string detail;

	}

}

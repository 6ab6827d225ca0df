using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class GetEnemyEventListRequest
	{
		public static byte CommandID {
			get { return 136; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class GetEnemyEventListResponse
	{
	/// <summary>
	/// eventEnemyList starts as an empty list, so a response with no entries yields no enemies
	/// instead of null.
	/// </summary>
	public int result;
	public string detail;
		/// <summary>
		/// イベント敵のリスト
		/// </summary>
		public List<Map78_eventEnemyList> eventEnemyList = new List<Map78_eventEnemyList>();

	}

}

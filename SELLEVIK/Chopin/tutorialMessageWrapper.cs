using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class SkipTutorialRequest
	{
		/// <summary>
		/// list starts empty, so a request built without adding flags sends an empty list rather
		/// than null.
		/// </summary>
		public static byte CommandID {
			get { return 64; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;
		/// <summary>
		/// チュートリアルスキップのイベントフラグリスト
		/// </summary>
	public List<SkipTutorialEventFlagInfo> list = new List<SkipTutorialEventFlagInfo>();

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class SkipTutorialResponse
	{
	public int result;
	public string detail;

	}

}

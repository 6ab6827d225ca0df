
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// リクエスト
	/// </summary>
	public class ReleaseEquipmentContainerRequest
	{
		/// <summary>
		/// Carries nothing but commandkey, and the response likewise returns only result and
		/// detail.
		/// </summary>
		public static byte CommandID {
			get { return 41; }
		}

		/// <summary>
		/// 日付を指定する際は yyyyMMdd の数字で指定してください.
		/// </summary>
		public string commandkey;

	}

	/// <summary>
	/// 受信用メッセージラッパー
	/// </summary>
	public class ReleaseEquipmentContainerResponse
	{
	public int result;
	public string detail;

	}

}

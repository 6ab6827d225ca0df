/*
 * A data holder with settable properties and no behaviour; each property keeps its type's default
 * until a caller sets it.
 */
namespace SELLEVIK.Chopin.Network
{
	/// <summary>
	/// WebAPIのコマンド。送信時はコマンドIDとパラメータ、受信時はレスポンスかエラーを運ぶ。
	/// </summary>
	public class CpWebApiCommand
	{
		/// <summary>コマンドID</summary>
		public byte Id { get; set; }
		/// <summary>送信パラメータ、または受信したレスポンス</summary>
		public object Parameter { get; set; }
		/// <summary>0 は正常、それ以外はエラー</summary>
		public int ErrorCode { get; set; }
		public string Name { get; set; }
		public string ErrorMessage { get; set; }
		/// <summary>システムからの通知</summary>
		public bool IsSystem { get; set; }
	}
}

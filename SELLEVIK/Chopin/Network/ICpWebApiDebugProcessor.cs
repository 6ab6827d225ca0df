namespace SELLEVIK.Chopin.Network
{
    /// <summary>
	/// デバッグ出力インターフェース.
	/// </summary>
	/// <remarks>
	/// iOSなどのデバイスでは、Web画面へのアクセス方法が制限されていることが多い。
	/// 送受信したバッファを表示するために本インターフェースを経由してデータを出力することが可能。
	/// </remarks>
	public interface ICpWebApiDebugProcessor
	{
		/// <summary>
		/// メッセージを出力したい場合のコールバック.
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="message">メッセージ</param>
		/// <param name="level">メッセージのレベル</param>
		void PrintText(object sender, string message, CpWebApiDebugLevel level);

		/// <summary>
		/// 送信直前のバッファをフックするコールバック.
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="buffer">バッファ</param>
		void HookSend(object sender, byte[] buffer);

		/// <summary>
		/// 受信直後のバッファをフックするコールバック.
		/// </summary>
		/// <param name="sender">送信元オブジェクト</param>
		/// <param name="buffer">バッファ</param>
		void HookRecv(object sender, byte[] buffer);
	}
}

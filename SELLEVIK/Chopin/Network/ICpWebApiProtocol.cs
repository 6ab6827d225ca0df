namespace SELLEVIK.Chopin.Network
{

	/// <summary>
	/// シリアライズプロトコルインターフェース.
	/// </summary>
	/// <remarks>
	/// データをblobにシリアライズ化するプロトコル用インターフェース。<br />
	/// </remarks>
	public interface ICpWebApiProtocol
	{
		/// <summary>
		/// アプリケーション内で使われるWebAPIのコマンドの構造体を、サーバに送付するblob形式にシリアライズします。
		/// </summary>
		/// <param name="command">シリアライズ化するコマンド(アプリケーション内の構造と解釈する)</param>
		/// <param name="buffer">シリアライズ化されたblob</param>
		void Serialize(CpWebApiCommand command, out byte[] buffer);

		/// <summary>
		/// サーバから送付されたblob形式のデータを、アプリケーション内で使われるWebAPIのコマンドの構造体にデシリアライズします。
		/// </summary>
		/// <param name="command">デシリアライズされたコマンド(アプリケーション内の構造と解釈する)</param>
		/// <param name="buffer">デシリアライズされるblob</param>
		void Deserialize(out CpWebApiCommand command, byte[] buffer);
	}
}

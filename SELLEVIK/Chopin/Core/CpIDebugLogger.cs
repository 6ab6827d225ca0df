namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// デバッグログの出力インターフェイスです。Unityの実装に依存しない為にこのインターフェイスを使用します。
	/// </summary>
	/// <remarks>このインターフェイスではログの出力オプション（オブジェクトの指定、色の指定など）は出来ない事に注意して下さい。</remarks>
	public interface CpIDebugLogger
	{
		/// <summary>
		/// ログを出力する。
		/// </summary>
		/// <param name="message">ログメッセージ</param>
		void Log(string message);
		/// <summary>
		/// 指定した書式でログを出力する。
		/// </summary>
		/// <param name="format">ログメッセージの書式</param>
		/// <param name="args">パラメータ</param>
		void LogFormat(string format, params object[] args);

		/// <summary>
		/// 警告ログを出力する。
		/// </summary>
		/// <param name="message">ログメッセージ</param>
		void LogWarning(string message);
		/// <summary>
		/// 指定した書式で警告ログを出力する。
		/// </summary>
		/// <param name="format">ログメッセージの書式</param>
		/// <param name="args">パラメータ</param>
		void LogWarningFormat(string format, params object[] args);

		/// <summary>
		/// エラーログを出力する。
		/// </summary>
		/// <param name="message">ログメッセージ</param>
		void LogError(string message);
		/// <summary>
		/// 指定した書式でエラーログを出力する。
		/// </summary>
		/// <param name="format">ログメッセージの書式</param>
		/// <param name="args">パラメータ</param>
		void LogErrorFormat(string format, params object[] args);
	}
}

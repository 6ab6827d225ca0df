/*
 * Routes debug text and raw send and receive buffers to an optional processor; while Processor is
 * null, every call does nothing.
 */
namespace SELLEVIK.Chopin.Network
{
	/// <summary>
	/// 通信のデバッグ出力。Processor が設定されている時だけ、メッセージと送受信バッファを渡す。
	/// </summary>
	public static class CpWebApiNetDebug
	{
		public static ICpWebApiDebugProcessor Processor { get; set; }
		/// <summary>このレベル以下のメッセージだけ出力する</summary>
		public static CpWebApiDebugLevel Level { get; set; } = CpWebApiDebugLevel.Error;

		/// <summary>
		/// Only levels at or below Level get through; the two buffer hooks below have no level
		/// filter.
		/// </summary>
		public static void PrintText(object sender, string message, CpWebApiDebugLevel level)
		{
			if (Processor != null && level <= Level) {
				Processor.PrintText(sender, message, level);
			}
		}

		public static void HookSend(object sender, byte[] buffer)
		{
			if (Processor != null) {
				Processor.HookSend(sender, buffer);
			}
		}

		public static void HookRecv(object sender, byte[] buffer)
		{
			if (Processor != null) {
				Processor.HookRecv(sender, buffer);
			}
		}
	}
}

/*
 * Receives ticker messages as plain strings.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ティッカーのメッセージ受信を受け取るインターフェース
    /// </summary>
    public interface ITickerListener
    {
        void OnReceivedMessage(string message);
    }
}

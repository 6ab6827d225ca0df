/*
 * Receives the device token string, or an error message through OnPushError.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// デバイストークン取得の結果を受け取るインターフェース
    /// </summary>
    public interface ICpGetDeviceTokenClientListener
    {
        void OnGetDeviceToken(string device_token);
        void OnPushError(string error_message);
    }
}

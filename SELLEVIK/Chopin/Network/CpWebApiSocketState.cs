namespace SELLEVIK.Chopin.Network
{
    /// <summary>
    /// Web API UDPクライアントソケットステータス.
    /// </summary>
    /// <remarks>
    /// ネットワーク状態を定義。<br />
    /// エンジンでネットワーク状態を解析するための共通定義。
    /// </remarks>
    public enum CpWebApiSocketState : byte
    {
        /// <summary>
        /// 未接続状態.
        /// </summary>
        Disconnected,
        /// <summary>
        /// 接続中.
        /// </summary>
        Connecting,
        /// <summary>
        /// 接続済み.
        /// </summary>
        Connected,
        /// <summary>
        /// 切断中.
        /// </summary>
        Disconnecting
    }
}

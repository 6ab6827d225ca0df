namespace SELLEVIK.Chopin.Network
{

    /// <summary>
    /// Web API TCPクライアント初期化構造体.
    /// </summary>
    /// <remarks>
    /// TCPクライアントを初期化する際に利用するパラメータを定義。
    /// 別のフレームワークやゲームエンジンなどにリソースを移植する場合、
    /// 本構造体で定義されるパラメータを送信できる方法に置き換えること。
    /// </remarks>
    public struct CpVrmpTcpClientSetting
    {
        /// <summary>
        /// ユーザID.
        /// </summary>
        public string userId;

        /// <summary>
        /// プロジェクトID.
        /// </summary>
        public string projectId;

        /// <summary>
        /// サーバホスト.
        /// </summary>
        public string host;

        /// <summary>
        /// サーバポート番号.
        /// </summary>
        public int port;
    }
}

namespace SELLEVIK.Chopin.Network
{

    /// <summary>
    /// Web API デバッグレベル.
    /// </summary>
    /// <remarks>
    /// デバッグ出力時のレベルを定義。
    /// </remarks>
    public enum CpWebApiDebugLevel
    {
        /// <summary>
        /// 出力しない.
        /// </summary>
        None = 0,
        /// <summary>
        /// エラー出力.
        /// </summary>
        Fatal = 1,
        /// <summary>
        /// エラー出力.
        /// </summary>
        Error = 2,
        /// <summary>
        /// デバッグ出力.
        /// </summary>
        Debug = 3,
        /// <summary>
        /// 情報出力.
        /// </summary>
        Info = 4
    }
}

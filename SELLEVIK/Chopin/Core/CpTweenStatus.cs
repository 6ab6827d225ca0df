namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// Tweenの状態を表す列挙型です。
    /// </summary>
    public enum CpTweenStatus
    {
        /// <summary>
        /// Tweenはちゃんと止まった状態である。
        /// </summary>
        Stopping,

        /// <summary>
        /// Tweenは再生中である。
        /// </summary>
        Running,

        /// <summary>
        /// Tweenは一時停止中である。
        /// </summary>
        Pausing,
    }
}

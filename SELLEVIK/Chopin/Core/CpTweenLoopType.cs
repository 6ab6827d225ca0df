namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// Tweenで使用するループの種別を表す列挙型です。
    /// </summary>
    public enum CpTweenLoopType
    {
        /// <summary>
        /// ループしません。
        /// </summary>
        None,

        /// <summary>
        /// ループします。
        /// </summary>
        Loop,

        /// <summary>
        /// 往復アニメーションします。
        /// </summary>
        PingPong,
    }
}

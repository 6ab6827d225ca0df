namespace SELLEVIK.Chopin
{
    /// <summary>
    /// リクエスト基底クラス.
    /// </summary>
    public abstract class RequestBase
    {
        /// <summary>
        /// コマンドキー.
        /// </summary>
        public string commandkey;

        /// <summary>
        /// 広告トラッキングUID.
        /// </summary>
        public string atuid;

        /// <summary>
        /// コマンドIDを取得する.
        /// </summary>
        public abstract int GetCommandID();

        /// <summary>
        /// Every request captures its key and tracking id when constructed, so build the request
        /// just before sending.
        /// </summary>
        public RequestBase()
        {
            // The key comes from game time at construction, not at send time.
            commandkey = CpTcpClientUtil.GetCommandKey();
            atuid = TrackingTool.GetAdvertiseTrackingUID();
        }
    }

    /// <summary>
    /// レスポンス基底クラス.
    /// </summary>
    public abstract class ResponseBase
    {
        /// <summary>
        /// 結果.
        /// </summary>
        public int result;

        /// <summary>
        /// 詳細.
        /// </summary>
        public string detail;

        /// <summary>
        /// タイムスタンプ.
        /// </summary>
        public long ts;

        /// <summary>
        /// Response fields are filled by deserialization, so the constructor does nothing.
        /// </summary>
        protected ResponseBase()
        {
        }
    }

    //---------------------------------------
    // ユーティリティ
    //---------------------------------------

    /// <summary>
    /// TCPクライアントユーティリティクラス.
    /// </summary>
    public class CpTcpClientUtil
    {
        /// <summary>
        /// commandkeyの小数点以下を捨てる位置.
        /// </summary>
        private static readonly uint kMilliDigitShiftNumber = 1000;

        /// <summary>
        /// commandkeyを取得する.
        /// </summary>
        public static string GetCommandKey()
        {
            // Time.time is seconds since the game started, so keys rise through a session and
            // restart on relaunch.
            return CpTcpClientUtil.GetCommandKey( UnityEngine.Time.time );
        }

        /// <summary>
        /// commandkeyを取得する.
        /// </summary>
        public static string GetCommandKey( float time )
        {
            // Seconds scaled to milliseconds and truncated, e.g. 12.3456f becomes "12345"; a
            // negative time would make the conversion throw.
            return System.Convert.ToUInt64( time * kMilliDigitShiftNumber ).ToString();
        }
    }
}

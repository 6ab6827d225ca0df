/*
 * Converts between DateTime and Unix time counted from the UTC epoch kUnixEpoch. It reads the
 * current clock as whole seconds or milliseconds, or turns a seconds count back into a UTC, local
 * or fixed UTC+9 DateTime.
 */
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>グローバルな時間</summary>
    public static class CpGlobalTime
    {
        /// <summary>グリニッジ標準時(GMT)の 1970年1月1日 00:00:00(UTC)</summary>
        public readonly static DateTime kUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); // 1970-01-01Z         

        /// <summary>現在時刻を秒単位で得る</summary>
        /// <returns>1970年1月1日 00:00:00 (UTC) からの現在時刻</returns>
        public static long getUtcNowTimeSec()
        {
            // The cast truncates toward zero, so 1.9 elapsed seconds yields 1.
            return (long)(DateTime.UtcNow - kUnixEpoch).TotalSeconds;       // UTC現在時刻    UTCでのunixtime
        }
        
        /// <summary>現在時刻をミリ秒単位で得る</summary>
        /// <returns>1970年1月1日 00:00:00 (UTC) からの現在時刻</returns>
        public static long getUtcNowTimeMilliSec()
        {
            return (long)(DateTime.UtcNow - kUnixEpoch).TotalMilliseconds;      // UTC現在時刻    UTCでのunixtime
        }

        /// <summary>unixtimestampをUTCの時刻に変換する</summary>
        /// <param name="unix_timestamp">unixtimestamp.</param>
        public static DateTime convertDateTimeFromUnixtimeStamp(long unix_timestamp)
        {
            // Example: 86400 gives 1970-01-02 00:00:00 with Kind Utc, and negative values land
            // before the epoch.
            return kUnixEpoch.AddSeconds(unix_timestamp);
        }

        /// <summary>現地時間を得る</summary>
        /// <returns>現地時間.</returns>
        /// <param name="unix_timestamp">unixtimestamp.</param>
        public static DateTime convertLocalDateTimeFromUnixtimeStamp(long unix_timestamp)
        {
            // The added offset is the one in effect at the current moment, not at the timestamp.
            // The result keeps Kind Utc even though it holds local wall time.
            return kUnixEpoch.AddSeconds(unix_timestamp) + TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
        }

        /// <summary>JST(日本標準時間)を得る</summary>
        /// <returns>JSTと呼ばれる日本標準時間.</returns>
        /// <param name="unix_timestamp">unixtimestamp.</param>
        public static DateTime convertJSTDateTimeFromUnixtimeStamp(long unix_timestamp)
        {
            // This is a fixed nine-hour shift with no daylight rule, so 0 gives 1970-01-01 09:00,
            // still with Kind Utc.
            return kUnixEpoch.AddSeconds(unix_timestamp).AddHours(9);
        }
    }
}

/*
 * Holds the start, end and next invocation times of a happy power; ExecuteHappyPower builds one
 * from a successful response and passes it to the header's UpdateHappyPower. The setters are
 * private, so the values are fixed once constructed.
 */
using SELLEVIK.Chopin.Graphic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class HappyPowerInfo
    {
        /// <summary>
        /// ハッピーパワー開始日時
        /// </summary>
        public long StartTime
        {
            get;
            private set;
        }
        /// <summary>
        /// ハッピーパワー終了日時
        /// </summary>
        public long EndTime
        {
            get;
            private set;
        }
        /// <summary>
        /// 発動可能日時
        /// </summary>
        public long CanInvocationTime
        {
            get;
            private set;
        }

        public HappyPowerInfo(long start_time, long end_time, long can_invocation_time)
        {
            StartTime = start_time;
            EndTime = end_time;
            CanInvocationTime = can_invocation_time;
        }
    }
}

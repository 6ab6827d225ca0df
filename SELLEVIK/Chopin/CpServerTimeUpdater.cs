/*
 * Estimates the current server time in Unix seconds. It adds the real time elapsed since the last
 * server sync to the server time received at that sync. Before any AdjustTheTime call both stored
 * values are zero, so ServerTime equals whole seconds since startup.
 */
using System;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpServerTimeUpdater : CpStateMachineBehaviourBase
    {
        // 更新時刻
        private float last_update_time_;
        // サーバー時刻
        private long server_time_;

        public CpServerTimeUpdater()
        {
        }

        public void AdjustTheTime(long new_time)
        {
            // Zero or negative times are ignored, and the previous reference point is kept.
            if (new_time <= 0)
            {
                return;
            }

            last_update_time_ = Time.realtimeSinceStartup;
            server_time_ = new_time;
        }

        public long ServerTime
        {
            get
            {
                // Both clock readings are truncated separately. Example: a sync at 10.9s and a
                // read at 12.1s gives 12 - 10 = 2 seconds added, though only 1.2 have passed.
                return (long)Time.realtimeSinceStartup - (long)last_update_time_ + server_time_;
            }
        }

        public DateTime GetServerDateTime()
        {
            // ServerTime is treated as seconds since the epoch and converted to the device's local
            // time zone.
            return CpGlobalTime.kUnixEpoch.AddSeconds(ServerTime).ToLocalTime();
        }
    }
}

/*
 * Holds field-wide tuning values behind read-only properties, each paired with a setter that
 * overwrites it: camera zoom limits and start, the enemy symbol size coefficient, per-index repop
 * waits and race move ranges, an idle time and two connection-status thresholds. Fields that no
 * setter has touched keep their declared defaults, such as zoom 5 to 25 starting at 5 and a
 * coefficient of 1.5. SetFixedDeltaTime is the exception: it writes straight into Unity's global
 * physics timestep and stores nothing here.
 */
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    [CpLuaClass]
    public class CpFieldIni
    {
        
        public enum SymbolRaceType
        {
            SymbolRaceTypeMax = 1,
        }

        public enum SymbolType
        {
            Normal = 0,
            NM,
            Boss,

            /// <summary>
            /// Ends up as 3, one past Boss, which equals the length of repop_wait_.
            /// </summary>
            SymbolTypeMax,
        }
      
        int camera_zoom_start_       = 5;
        int camera_zoom_limit_min_   = 5;
        int camera_zoom_limit_max_   = 25;

        float enemy_symbol_size_coefficient_ = 1.5f;

        /// <summary>
        /// RepopWait returns this array itself rather than a copy, so a caller can change entries
        /// without going through SetRepopWait.
        /// </summary>
        float[] repop_wait_     = new float[3];
        /// <summary>
        /// Length 1 matches SymbolRaceTypeMax, so SetRaceMoveRange only accepts index 0.
        /// </summary>
        float[] race_move_range_= new float[1];
        float idle_time_;
        int connectionstatus_threshold_notgood_;
        int connectionstatus_threshold_bad_;

        public CpFieldIni()
        {
        }


        public int CameraZoomStart
        {
            get
            {
                return camera_zoom_start_;
            }
        }
        public int CameraZoomLimitMin
        {
            get
            {
                return camera_zoom_limit_min_;
            }
        }
        public int CameraZoomLimitMax
        {
            get
            {
                return camera_zoom_limit_max_;
            }
        }
        public float EnemySymbolSizeCoefficient
        {
            get
            {
                return enemy_symbol_size_coefficient_;
            }
        }
        public float[] RepopWait
        {
            get
            {
                return repop_wait_;
            }
        }
        public float[] RaceMoveRange
        {
            get
            {
                return race_move_range_;
            }
        }
        public float IdleTime
        {
            get
            {
                return idle_time_;
            }
        }

        public int ConnectionStatusThresholdNotGood
        {
            get
            {
                return connectionstatus_threshold_notgood_;
            }
        }
        public int ConnectionStatusThresholdBad
        {
            get
            {
                return connectionstatus_threshold_bad_;
            }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Values are stored as given, with no check that min &lt;= start &lt;= max.
        /// </summary>
        public void SetCameraZoom(int min, int max, int start)
        {
            camera_zoom_limit_min_   = min;
            camera_zoom_limit_max_   = max;
            camera_zoom_start_       = start;
        }

        public void SetRepopWait(int type, float wait)
        {
            // Only indexes 0 to 2 are valid; any other type throws IndexOutOfRangeException.
            repop_wait_[type] = wait;
        }
        public void SetRaceMoveRange(int type, float range)
        {
            race_move_range_[type] = range;
        }
        public void SetIdleTime(float time)
        {
            idle_time_ = time;
        }
        public void SetEnemySymbolSizeCoefficient(float coefficient)
        {
            enemy_symbol_size_coefficient_ = coefficient;
        }
        public void SetFixedDeltaTime(float time)
        {
            // Changes the fixed step for the whole application, which affects every FixedUpdate
            // and Time.fixedTime, not just this object.
            UnityEngine.Time.fixedDeltaTime = time;
        }

        public void SetConnectionStatusThresholdNotGood(int num)
        {
            connectionstatus_threshold_notgood_ = num;
        }
        public void SetConnectionStatusThresholdBad(int num)
        {
            connectionstatus_threshold_bad_ = num;
        }
    }
}

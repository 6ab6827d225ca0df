/*
 * Four Strategy states bring a third-person camera to its orbit point around a target. Init stores
 * the camera passed as data[0], and Exec is meant to be called repeatedly. Exec returns false
 * while the camera is still moving, or when the camera, its target or its rigidbody is missing. It
 * returns true once a finishing state has arrived. The moving states set the camera rigidbody's
 * velocity rather than its position, so the camera only moves as physics applies that velocity
 * between calls. State_Adjust keeps one speed and keeps running, the two adjustment states switch
 * between a fast and a slow speed, and the quick state places the camera at once.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
    // 調整
    public class State_Adjust : Strategy {
        protected float             time_        = -1.0f;
        protected float             wait_        = -1.0f;
        /// <summary>
        /// Fixed travel speed in units per second; State_Adjust never changes it.
        /// </summary>
        protected float             smoothing_   = 7.0f;

        private CpThirdpersonCamera thirdperspn_;

        // 初期化
        public override void Init(params object[] data) {
            // An empty data array throws here. Any object that is not a CpThirdpersonCamera leaves
            // the field null, and Exec then returns false on every call.
            thirdperspn_    = data[0] as CpThirdpersonCamera;
        }
        // 更新
        public override bool Exec() {
            if (thirdperspn_ == null) {
                return false;
            }
            Transform target    = thirdperspn_.TargetObject;
            if (target == null) {
                return false;
            }
            // rigid only serves the null check; the velocity writes below read rb_ again.
            Rigidbody rigid = thirdperspn_.rb_;
            if (rigid == null) {
                return false;
            }
            // Target point is the orbit offset (height PosY, back by Distance), turned by RotY
            // about x and RotX about y, then added to the target.
            Vector3 target_pos  = Quaternion.Euler(thirdperspn_.RotY, thirdperspn_.RotX, 0.0f) * new Vector3(0.0f, thirdperspn_.PosY, -thirdperspn_.Distance) + target.position;
            // direction keeps the vertical offset, so the camera climbs or drops while it closes
            // in. When the camera already sits on target_pos, the normalized vector is zero.
            Vector3 direction   = new Vector3(target_pos.x, target_pos.y, target_pos.z) - thirdperspn_.transform.position;
            direction.Normalize();
            // Distance is measured on the horizontal plane only, while direction still includes
            // height.
            float length        = Vector3.Distance(new Vector3(target_pos.x, thirdperspn_.transform.position.y, target_pos.z), thirdperspn_.transform.position);
            // Movement uses velocity at speed smoothing_ and stops within 0.1 horizontal units; it
            // never reports done.
            if (Mathf.Abs(length) < 0.1f) {
                thirdperspn_.rb_.velocity = Vector3.zero;
            }
            else {
                // Example: orbit point (0, 2, -5) and camera at (0, 2, -15) give direction (0, 0,
                // 1), so velocity becomes (0, 0, 7) on every call until the horizontal gap is
                // under 0.1.
                thirdperspn_.rb_.velocity = direction * smoothing_;
            }
            return false;
        }
    }

    // 調整
    public class State_Adjustment : Strategy {
        protected float             time_        = -1.0f;
        protected float             wait_        = -1.0f;
        /// <summary>
        /// Starting value only; Exec overwrites it on every call before it is used.
        /// </summary>
        protected float             smoothing_   = 100.0f;

        private CpThirdpersonCamera thirdperspn_;

        private const float defult_smoothing_ = 100.0f;
        private const float end_smoothing_ = 7.0f;
        // 初期化
        public override void Init(params object[] data) {
            thirdperspn_    = data[0] as CpThirdpersonCamera;
        }
        // 更新
        public override bool Exec() {
            if (thirdperspn_ == null) {
                return false;
            }
            Transform target    = thirdperspn_.TargetObject;
            if (target == null) {
                return false;
            }
            Rigidbody rigid = thirdperspn_.rb_;
            if (rigid == null) {
                return false;
            }
            Vector3 target_pos  = Quaternion.Euler(thirdperspn_.RotY, thirdperspn_.RotX, 0.0f) * new Vector3(0.0f, thirdperspn_.PosY, -thirdperspn_.Distance) + target.position;
            Vector3 direction   = new Vector3(target_pos.x, target_pos.y, target_pos.z) - thirdperspn_.transform.position;
            direction.Normalize();
            float length        = Vector3.Distance(new Vector3(target_pos.x, thirdperspn_.transform.position.y, target_pos.z), thirdperspn_.transform.position);
            // Fast approach (100) beyond 10 units, then slow (7) within range to avoid overshoot.
            if (Mathf.Abs(length) < 10.0f) {
                // Example: target at the origin, RotX = RotY = 0, PosY = 2 and Distance = 5 put
                // the orbit point at (0, 2, -5). A camera at (0, 2, -10) is 5 units away and moves
                // at 7. One at (0, 2, -20) is 15 away and moves at 100, as does a gap of exactly
                // 10.
                smoothing_  = end_smoothing_;
            }
            else {
                smoothing_ = defult_smoothing_;
            }
            // A camera straight above or below the orbit point already counts as arrived, because
            // this test ignores height.
            if (Mathf.Abs(length) < 0.1f) {
                thirdperspn_.rb_.velocity = Vector3.zero;
                // Returning true signals the state has arrived.
                return true;
            }
            else {
                thirdperspn_.rb_.velocity = direction * smoothing_;
            }
            return false;
        }
    }

    // 調整
    public class State_EnemyAdjustment : Strategy {
        protected float             time_        = -1.0f;
        protected float             wait_        = -1.0f;
        protected float             smoothing_   = 100.0f;

        private CpThirdpersonCamera thirdperspn_;

        private const float defult_smoothing_ = 100.0f;
        private const float end_smoothing_ = 7.0f;
        // 初期化
        public override void Init(params object[] data) {
            thirdperspn_    = data[0] as CpThirdpersonCamera;
        }
        // 更新
        public override bool Exec() {
            if (thirdperspn_ == null) {
                return false;
            }
            Transform target    = thirdperspn_.TargetObject;
            if (target == null) {
                return false;
            }
            Rigidbody rigid = thirdperspn_.rb_;
            if (rigid == null) {
                return false;
            }
            if (thirdperspn_.TargetEnemyObject == null) {
                return false;
            }
            // Orbits the enemy target instead of TargetObject; both must be set.
            Vector3 target_pos  = Quaternion.Euler(thirdperspn_.RotY, thirdperspn_.RotX, 0.0f) * new Vector3(0.0f, thirdperspn_.PosY, -thirdperspn_.Distance) + thirdperspn_.TargetEnemyObject.position;
            Vector3 direction   = new Vector3(target_pos.x, target_pos.y, target_pos.z) - thirdperspn_.transform.position;
            direction.Normalize();
            float length        = Vector3.Distance(new Vector3(target_pos.x, thirdperspn_.transform.position.y, target_pos.z), thirdperspn_.transform.position);
            // Same two-speed switch and 0.1 arrival test as State_Adjustment, measured against the
            // enemy's orbit point.
            if (Mathf.Abs(length) < 10.0f) {
                smoothing_ = end_smoothing_;
            }
            else {
                smoothing_ = defult_smoothing_;
            }

            if (Mathf.Abs(length) < 0.1f) {
                thirdperspn_.rb_.velocity = Vector3.zero;
                return true;
            }
            else {
                thirdperspn_.rb_.velocity = direction * smoothing_;
            }
            return false;
        }
    }

    // 調整
    public class State_QuickAdjustment : Strategy {

        private CpThirdpersonCamera thirdperspn_;

        // 初期化
        public override void Init(params object[] data) {
            thirdperspn_    = data[0] as CpThirdpersonCamera;
        }
        // 更新
        public override bool Exec() {
            if (thirdperspn_ == null) {
                return false;
            }
            Transform target    = thirdperspn_.TargetObject;
            if (target == null) {
                return false;
            }
            Rigidbody rigid = thirdperspn_.rb_;
            if (rigid == null) {
                return false;
            }
            if (thirdperspn_.TargetEnemyObject == null) {
                return false;
            }
            // Snaps in one frame; TargetEnemyObject is null-checked here, like the other
            // states.
            Vector3 target_pos  = Quaternion.Euler(thirdperspn_.RotY, thirdperspn_.RotX, 0.0f) * new Vector3(0.0f, thirdperspn_.PosY, -thirdperspn_.Distance) + thirdperspn_.TargetEnemyObject.position;
            // Setting the transform directly skips the velocity approach, so this state finishes
            // on its first call that passes the checks. rb_.velocity is left as it was.
            thirdperspn_.transform.position  = target_pos;
            return true;
        }

    }
}

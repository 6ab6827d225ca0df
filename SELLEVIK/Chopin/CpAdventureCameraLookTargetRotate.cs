/*
 * Orbits the camera around a target point over time. TargetLookRotate measures the camera's
 * current horizontal distance, its yaw toward the target and its height, adds the requested
 * offsets and starts a tween that is added on first use. Each update blends angle, distance and
 * height, puts the camera on the horizontal circle at that angle and distance behind the target,
 * and then turns it to face the target. With a duration of zero or below the camera stays where it
 * is and only the callback runs.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpAdventureCameraLookTargetRotate : MonoBehaviour, ICpGalsalorTweenListener
    {
        [SerializeField]
        private Camera camera_ = null;

        private CpGalsalorTween tween_ = null;

        // カメラ処理系
        private Vector3 target_ = Vector3.zero;				// ターゲット座標
        private float distance_ = 0.0f;						// ターゲットとの直線距離
        private float angle_ = 0.0f;						// XZ平面の角度
        private float y_ = 0.0f;							// y座標             
        /// <summary>
        /// These start and end pairs are set by TargetLookRotate, and OnTweenUpdate blends between
        /// each pair.
        /// </summary>
        private float to_distance_ = 0;
        private float from_distance_ = 0;
        private float to_angle_ = 0;
        private float from_angle_ =0;
        private float to_y_ = 0;
        private float from_y_ =0;

        public void SetUp()
        {
            target_ = Vector3.zero ;
        }

        public void Stop()
        {
            if(null != tween_ && CpTweenStatus.Running == tween_.Status )
            {
                tween_.Stop();
            }
        }

        public void TargetLookRotate( Vector3 target, float add_angle , float add_distance, float add_y , float sec, ICpEase ease = null, System.Action callback = null )
        {
            if (sec <= 0)
            {
                if (null != callback)
                {
                    callback();
                }

                return;
            }

            // Tween
            if (null == tween_)
            {
                tween_ = gameObject.AddComponent<CpGalsalorTween>();
                tween_.Listener = this;
            }

            target_ = target;
            // The distance is measured in the XZ plane only, so a change in height does not change
            // the orbit radius.
            this.from_distance_ = Get2XZPointDistance(camera_.transform.position, target);
            this.to_distance_ = this.from_distance_ + add_distance;
            // This is the yaw in degrees from the camera toward the target. GetAngleDistanseXZ
            // places the camera opposite that direction, so at progress 0 the camera lands back on
            // its starting spot.
            this.from_angle_ = GetDistanseAngle(target,camera_.transform.position ,from_distance_).eulerAngles.y;
            this.to_angle_ = from_angle_ + add_angle;
            from_y_ = camera_.transform.position.y;
            to_y_ = camera_.transform.position.y + add_y;

            CpGalsalorTweenValueTo tw = new CpGalsalorTweenValueTo();
            tw.From = 0;
            tw.To = 1;
            tween_.Tween = tw;
            tween_.DurationTime = sec;
            if (null == ease)
            {
                ease = new CpEaseCubicOut();
            }
            tween_.Ease = ease;
            tween_.Play();
        }

        private void AngleValueUpdate(float value)
        {
        }

        private void DistanceValueUpdate(float value)
        {
        }

        /// <summary>
        /// Ignores Y. For example, a camera at (0,5,-10) and a target at the origin are 10 apart.
        /// </summary>
        private float Get2XZPointDistance(Vector3 from_pos, Vector3 to_pos){
            float dX = to_pos.x - from_pos.x;
            float dZ = to_pos.z - from_pos.z;
            return Mathf.Sqrt(dX * dX + dZ * dZ);
        }

        public Quaternion GetDistanseAngle( Vector3 tpos, Vector3 pos, float distance)
        {
            // Atan2(dx, dz) measures yaw from +Z toward +X, the same way Unity's Euler Y does. A
            // target straight along +Z gives 0, and one along +X gives 90.
            float xz_angle_range = Mathf.Atan2(tpos.x - pos.x, tpos.z - pos.z);
            // Pitch comes from the height difference over the horizontal distance and is negated
            // because a positive Euler X tilts the view down. A target 5 below at distance 5 gives
            // atan2(-5,5) = -45°, so X is 45 and the camera looks down.
            float y_distancs_range = Mathf.Atan2(tpos.y - pos.y, distance);

            // Roll (Z) is kept from the camera's current rotation.
            Vector3 e_angle = camera_.transform.eulerAngles;
            e_angle.y = xz_angle_range * 180 / Mathf.PI;
            e_angle.x = -y_distancs_range * 180 / Mathf.PI;

            return Quaternion.Euler(e_angle);
        }

        public Vector3 GetAngleDistanseXZ (Vector3 tpos, Vector3 pos, float angle, float distance){

            // Places the camera behind the target along the look yaw (angle degrees from +Z), sin on X and cos on Z,
            // using the interpolated height y_ instead of pos.y.
            float dx = -Mathf.Sin(angle * Mathf.PI / 180f) * distance;
            float dz = -Mathf.Cos(angle * Mathf.PI / 180f) * distance;

            Vector3 a_pos = pos;
            a_pos.x = tpos.x + dx;
            a_pos.y = y_;
            a_pos.z = tpos.z + dz;

            return a_pos;
        }

        public void OnTweenComplete(CpGalsalorTween context)
        {
        }

        public void OnTweenPause(CpGalsalorTween context){}

        public void OnTweenStart(CpGalsalorTween context){}

        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
            // Angles are blended as plain numbers, so an add_angle of 360 makes one full orbit
            // rather than no move.
            this.angle_ = ( this.to_angle_ - this.from_angle_ ) * value + this.from_angle_;
            this.distance_ = ( this.to_distance_ - this.from_distance_ ) * value + this.from_distance_;
            this.y_ = ( this.to_y_ - this.from_y_ ) * value + this.from_y_; 

            // The position is set first, so the facing rotation is worked out from the new
            // position.
            camera_.transform.position = GetAngleDistanseXZ (target_, camera_.transform.position,angle_,distance_);
            camera_.transform.rotation = GetDistanseAngle(target_, camera_.transform.position ,distance_) ;
        }
    
        void Update(){

        }

        void OnDestroy()
        {
        }
    }
}

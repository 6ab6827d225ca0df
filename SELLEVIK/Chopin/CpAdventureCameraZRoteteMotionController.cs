/*
 * Rolls the camera (Euler Z) to a given angle, either at once or with a tween added on first use.
 * X and Y are read again on every frame and kept. The start is read when the call is made, and the
 * target is moved so the roll takes the shorter way around. The completion callback is stored for
 * the tween and run once from OnTweenComplete, and Stop discards it along with the running tween.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpAdventureCameraZRoteteMotionController : MonoBehaviour, ICpGalsalorTweenListener
    {
        private CpGalsalorTween tween_;
        private System.Action callback_;
        private float to_euler_angle_ ;
        private float from_euler_angle_;

        [SerializeField]
        private Camera camera_;

        public void SetUp()
        {
        }

        public void Stop(){
            callback_ = null;
            if( null != tween_ && CpTweenStatus.Running == tween_.Status )
            {
                tween_.Stop();
            }
        }

        public void Rotate(float to_euler_angle, float sec, ICpEase ease = null, System.Action callback = null)
        {
            Vector3 angle = camera_.transform.eulerAngles;

            if (sec <= 0)
            {
                // Cancels any running roll and its callback first, so an older tween cannot
                // overwrite the snapped angle.
                Stop();
                angle.z = to_euler_angle;
                camera_.transform.rotation = Quaternion.Euler(angle);
                if( null != callback ) { callback(); }
                return;
            }
 
            // Tween
            if (null == tween_)
            {
                tween_ = gameObject.AddComponent<CpGalsalorTween>();
                tween_.Listener = this;
            }

            callback_ = callback;
            // Start is read in 0 to 360, so the target is taken along the short way from the
            // current angle.
            from_euler_angle_ = angle.z;
            // For example, from 10 toward -30, DeltaAngle gives -40, so the target is -30 and the
            // roll sweeps 40 degrees back through 0 instead of 320 degrees forward.
            to_euler_angle_ = from_euler_angle_ + Mathf.DeltaAngle(from_euler_angle_, to_euler_angle);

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

        public void OnTweenComplete(CpGalsalorTween context)
        {
            // Cleared before firing so a reused tween cannot call it twice.
            if( null != callback_ )
            {
                System.Action cb = callback_;
                callback_ = null;
                cb();
            }
        }
        public void OnTweenPause(CpGalsalorTween context){}
        public void OnTweenStart(CpGalsalorTween context){}
        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
            Vector3 angle = camera_.transform.eulerAngles;
            // Only Z comes from the blend; X and Y are taken from the current rotation each frame.
            angle.z = ( to_euler_angle_ - from_euler_angle_ )* value + from_euler_angle_;
            camera_.transform.rotation = Quaternion.Euler(angle);
        }

        void OnDestroy()
        {
        }
    }
}

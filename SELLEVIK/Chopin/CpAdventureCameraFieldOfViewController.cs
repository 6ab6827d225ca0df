/*
 * Changes the camera's field of view, either at once or over time with a tween added on first use.
 * SetFieldOfView records the current and target values, and each tween update blends between them
 * by the eased progress from 0 to 1. Awake stores the starting field of view as the default.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpAdventureCameraFieldOfViewController : MonoBehaviour,ICpGalsalorTweenListener
    {
        private CpGalsalorTween tween_;
        private float to_view_;
        private float from_view_;
        private float default_view_;

        [SerializeField]
        private Camera camera_;

        void Awake()
        {
            // Kept so that later calls can ask for it by passing a value of zero or below.
            default_view_ = camera_.fieldOfView;
        }

        public void SetUp()
        {
        }

        public void Stop(){
            if( null != tween_ && CpTweenStatus.Running == tween_.Status )
            {
                tween_.Stop();
            }
        }

        public void SetFieldOfView( float value, float sec, ICpEase ease = null)
        {
            // The immediate path runs before the default check, so a duration of 0 with a value of
            // 0 writes 0 as it is.
            if (sec <= 0)
            {
                camera_.fieldOfView = value;
                return;
            }

            if( value <= 0 )
            {
                value = default_view_;
            }

            // Tween
            if (null == tween_)
            {
                tween_ = gameObject.AddComponent<CpGalsalorTween>();
                tween_.Listener = this;
            }

            // The start is read when the call is made, so a call during a running tween starts
            // from wherever that tween had reached.
            from_view_ = camera_.fieldOfView;
            to_view_ = value;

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

        }

        public void OnTweenPause(CpGalsalorTween context) { }

        public void OnTweenStart(CpGalsalorTween context) { }

        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
            // For example, a change from 60 to 30 at progress 0.5 gives (30-60)*0.5+60 = 45.
            float calc = (to_view_ - from_view_) * value + from_view_;
            camera_.fieldOfView = calc;
        }

        void OnDestroy()
        {
        }
    }
}

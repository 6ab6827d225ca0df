/*
 * Makes an object bob in place by ping-ponging a local move tween between its position at enable
 * time and a point y_margine_ above it. Awake reuses or adds the tween component and builds the
 * move tween and a cubic ease-out once; OnEnable configures and plays it, and OnDisable stops it.
 * The nested listener plays the tween again each time it completes.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpBattleUIPlayerTargetAnime : MonoBehaviour
    {
        private CpGalsalorTween galsalor_ = null;
        private CpGalsalorTweenMoveTo tween_ = null;
        private ICpEase ease_ = null;
        /// <summary>
        /// One listener instance per component, handed to the tween on every enable.
        /// </summary>
        ICpGalsalorTweenListener listener_ = new LoopListener();

        [SerializeField]
        private float y_margine_ = 1.0f;
        [SerializeField]
        private float duration_ = 0.5f;

        private void Awake()
        {
            // Reuses a tween component already on the object and adds one only when none is
            // present.
            galsalor_ = GetComponent<CpGalsalorTween>();

            if(galsalor_ == null)
            {
                galsalor_ = gameObject.AddComponent<CpGalsalorTween>();
            }

            tween_ = new CpGalsalorTweenMoveTo();
            ease_ = new CpEaseCubicOut();
        }

        private void OnEnable()
        {
            // The start point is read at each enable, so the bob is centred on wherever the object
            // sits then, e.g. at local y 2 with margin 1 it moves between y 2 and y 3.
            Vector3 start = transform.localPosition;
            tween_.Start = start;
            start.y += y_margine_;
            tween_.End = start;
            tween_.IsLocal = true;
            galsalor_.Tween = tween_;
            galsalor_.Loop = CpTweenLoopType.PingPong;
            galsalor_.Ease = ease_;
            galsalor_.Listener = listener_;
            // DelayTime is reset to zero so each enable starts the motion at once.
            galsalor_.DurationTime = duration_;
            galsalor_.DelayTime = 0.0f;
            galsalor_.Play();
        }

        void OnDisable()
        {
            galsalor_.Stop();
        }

        class LoopListener : ICpGalsalorTweenListener
        {
            public void OnTweenStart(CpGalsalorTween context)
            {

            }

            public void OnTweenUpdate(float value, CpGalsalorTween context)
            {
                
            }

            /// <summary>
            /// Playing again from the completion callback keeps the tween going after each finish.
            /// </summary>
            public void OnTweenComplete(CpGalsalorTween context)
            {
                context.Play();
            }

            public void OnTweenPause(CpGalsalorTween context)
            {
                
            }
        }
    }
}

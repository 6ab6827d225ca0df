/*
 * Base for the bots: a countdown timer calls IntervalUpdate once per interval while IsEnable
 * holds, and subclasses override these hooks.
 */
using UnityEngine;
using System.Diagnostics;

namespace SELLEVIK.Chopin
{
    public class IBot : MonoBehaviour
    {
        float timer_;
        float interval_ = 1.0f;           // インターバル


        public float Interval { set { interval_ = value; } }
        public float Timer { set { timer_ = value; } }

        void Start()
        {
            timer_ = interval_;
        }

        // Update is called once per frame
        [Conditional("DEV_DEBUG")]
        void Update()
        {
            // The timer resets before IsEnable is checked, so a failed condition still waits a
            // full interval, e.g. interval 1.0 at 60 fps gives about one check per 60 frames.
            timer_ -= Time.deltaTime;
            if (timer_ <= 0)
            {
                timer_ = interval_;
                if (!IsEnable()) { return; }
                // Because IntervalUpdate is marked Conditional, the compiler drops this call
                // unless DEV_DEBUG is defined.
                IntervalUpdate();
            }
        }

        [Conditional("DEV_DEBUG")]
        protected virtual void IntervalUpdate() { }

        protected virtual bool IsEnable() { return true; }


        [Conditional("DEV_DEBUG")]
        protected virtual void DrawGUI() { }

        public virtual string BotDescription() { return "ボットベース"; }
    }
}

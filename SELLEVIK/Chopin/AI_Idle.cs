/*
 * Waits wait_ seconds with the Move animator bool cleared. Exec returns true while waiting and
 * false once the accumulated frame time reaches wait_, and a negative wait_ never finishes.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 待機処理
    /// </summary>
    public class AI_Idle : Strategy
    {
        protected float time_ = -1.0f;
        protected float wait_ = -1.0f;


        public AI_Idle() { }


        public override void Init(object[] data)
        {
            animator_ = data[0] as Animator;
            wait_ = (float)data[1];
            time_ = 0.0f;

            ExecAnimation("Move", AnimationTransitionType.TransitionBool, false);
        }

        public override bool Exec()
        {
            if (wait_ < 0.0f) { return true; }
            else if (wait_ > time_)
            {
                // With wait_ 1.0 and 0.5-second frames, time_ goes 0, 0.5, 1.0, so the third call
                // returns false.
                time_ += Time.deltaTime;
                return true;
            }

            return false;
        }
    }
}

/*
 * Waits like the plain idle, but Init fires the Field_IdleEx trigger and clears Field_Idle. When
 * the wait ends, Exec fires Field_Idle and clears Field_IdleEx before returning false. A negative
 * wait_ keeps Exec returning true, so that closing switch never runs.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 特殊待機処理
    /// </summary>
    public class AI_IdleEX : Strategy
    {
        protected float time_ = -1.0f;
        protected float wait_ = -1.0f;


        public AI_IdleEX() { }


        public override void Init(object[] data)
        {
            animator_ = data[0] as Animator;
            wait_ = (float)data[1];
            time_ = 0.0f;

            ExecAnimation("Move", AnimationTransitionType.TransitionBool, false);
            ExecAnimation("Field_IdleEx", AnimationTransitionType.TransitionTrigger, true);
            ExecAnimation("Field_Idle", AnimationTransitionType.TransitionBool, false);
        }

        public override bool Exec()
        {
            if (wait_ < 0.0f) { return true; }
            else if (wait_ > time_)
            {
                time_ += Time.deltaTime;
                return true;
            }

            // These run on the finishing call and again on any later call, because Exec reaches
            // this point each time once time_ has caught up with wait_.
            ExecAnimation("Move", AnimationTransitionType.TransitionBool, false);
            ExecAnimation("Field_Idle", AnimationTransitionType.TransitionTrigger, true);
            ExecAnimation("Field_IdleEx", AnimationTransitionType.TransitionBool, false);

            return false;
        }
    }
}

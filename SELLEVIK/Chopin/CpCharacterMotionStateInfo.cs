/*
 * Holds the A, B and C idle clips for one dictionary key of CpCharacterMotionManager. The manager
 * creates it with all three slots null and fills each slot as its load finishes. A slot stays null
 * when no path was given for it or when its load failed.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 武器ごとのアイドリングモーション(A/B/C)を保持する
    /// </summary>
    public class CpCharacterMotionStateInfo
    {
        protected AnimationClip clip_state_a_;
        protected AnimationClip clip_state_b_;
        protected AnimationClip clip_state_c_;

        public CpCharacterMotionStateInfo(AnimationClip clip_a, AnimationClip clip_b, AnimationClip clip_c)
        {
            this.clip_state_a_ = clip_a;
            this.clip_state_b_ = clip_b;
            this.clip_state_c_ = clip_c;
        }

        public AnimationClip AnimationClipStateA {
            get { return clip_state_a_; }
            set { clip_state_a_ = value; }
        }

        public AnimationClip AnimationClipStateB {
            get { return clip_state_b_; }
            set { clip_state_b_ = value; }
        }

        public AnimationClip AnimationClipStateC {
            get { return clip_state_c_; }
            set { clip_state_c_ = value; }
        }
    }
}

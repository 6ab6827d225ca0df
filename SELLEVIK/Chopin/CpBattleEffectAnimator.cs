/*
 * Effect driven by an Animator: Begin enables the Animator and restarts the object, and Update
 * raises OnFinishEffect once the current state on layer 0 has played through. Finish disables the
 * Animator.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleEffectAnimator : ICpBattleEffectBase
    {
        public override event System.Action<ICpBattleEffectBase> OnFinishEffect;
        Animator animator_ = null;
        public override void Begin()
        {
            animator_ = GetComponent<Animator>();
            animator_.enabled = true;
            // Turning the object off and on again restarts the Animator from its default state.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
        public void Update()
        {
            if (animator_ == null)
            {
                return;
            }
            AnimatorStateInfo state = animator_.GetCurrentAnimatorStateInfo(0);
            // The check uses only layer 0; a normalizedTime of 1.0 means one full pass of the
            // current state, after which the event is raised on every frame until Finish disables
            // the Animator.
            if (state.normalizedTime >= 1.0f)
            {
                if (OnFinishEffect != null)
                {
                    OnFinishEffect(this);
                }
            }
        }

        public override void Finish()
        {
            if (animator_ != null)
            {
                animator_.enabled = false;
            }
        }
    }
}

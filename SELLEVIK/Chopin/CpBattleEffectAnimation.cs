/*
 * Effect that plays the object's legacy Animation component when Begin is called and then raises
 * OnFinishEffect from Update once the clip stops. The event is raised again on each later frame
 * while the component stays enabled and stopped. Without an Animation component, nothing plays and
 * the event is never raised.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleEffectAnimation : ICpBattleEffectBase
    {
        public override event System.Action<ICpBattleEffectBase> OnFinishEffect;

        UnityEngine.Animation animation_ = null;
        public override void Begin()
        {
            animation_ = GetComponent<UnityEngine.Animation>();
            if (animation_ != null)
            {
                animation_.Play();
            }
        }

        public void Update()
        {
            if (animation_ == null)
            {
                return;
            }
            if (animation_.isPlaying == false)
            {
                if (OnFinishEffect != null)
                {
                    OnFinishEffect(this);
                }
            }
        }

        public override void Finish()
        {
            if (animation_ != null)
            {
                animation_.Stop();
            }
        }

    }
}

/*
 * Raises OnFinishEffect once, time_ seconds after Begin, through MonoBehaviour.Invoke; the delay
 * is 2 seconds unless set in the inspector.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleEffectTimer : ICpBattleEffectBase
    {
        public override event System.Action<ICpBattleEffectBase> OnFinishEffect;
        [SerializeField]
        private float time_ = 2.0f;

        public override void Begin()
        {
            Invoke(nameof(TimeOver), time_);
        }

        private void TimeOver()
        {
            if (OnFinishEffect != null)
            {
                OnFinishEffect(this);
            }
        }
    }
}

/*
 * Abstract base component for battle effects: subclasses supply the OnFinishEffect event and may
 * override Begin and Finish. When the object starts, the shaders are attached again on all its
 * renderers.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public abstract class ICpBattleEffectBase : MonoBehaviour
    {
        public abstract event System.Action<ICpBattleEffectBase> OnFinishEffect;

        private void Start()
        {
            CpChopinGameUtility.ReAttachShaderForRendererAll(gameObject, false);
        }

        public virtual void Begin()
        {
        }

        public virtual void Finish()
        {
        }

        public bool IsActive()
        {
            // Reports only this object's own active flag, not whether its parents are active.
            return gameObject.activeSelf;
        }
    }
}

/*
 * Wraps an ICpBattleEffectBase so that it can be shown, started and attached to a parent. Create
 * returns null for a null effect, and each method does nothing when no effect is held. The two
 * SetLocator overloads place the effect under a named child of a character model or of a given
 * Transform. If the name is not found they fall back to the root, and then they reset the effect's
 * local position and rotation.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// エフェクトのLuaクラス
    /// </summary>
    public class CpBattleLuaEffect
    {
        private ICpBattleEffectBase effect_ = null;


        public CpBattleLuaEffect(ICpBattleEffectBase eff)
        {
            effect_ = eff;
        }

        public ICpBattleEffectBase GetEffect()
        {
            return effect_;
        }
        /// <summary>
        /// luaで呼ばれることが多
        /// 
        /// </summary>
        /// <returns></returns>
        public static CpBattleLuaEffect Create(ICpBattleEffectBase eff)
        {
            if(eff == null)
            {
                return null;
            }

            return new CpBattleLuaEffect(eff);
        }

        /// <summary>
        /// 表示フラグ設定
        /// </summary>
        /// <param name="flg"></param>
        public void SetActive(bool flg)
        {
            if(effect_ != null)
            {
                // Toggles the effect's whole GameObject.
                effect_.gameObject.SetActive(flg);
            }
        }

        /// <summary>
        /// エフェクトスタート
        /// </summary>
        public void StartEffect()
        {
            if(effect_ != null)
            {
                effect_.Begin();
            }
        }

        /// <summary>
        /// 親を設定する（キャラクター設定）
        /// </summary>
        /// <param name="target"></param>
        /// <param name="name"></param>
        public void SetLocator(CpBattleCharaAccessor target, string name)
        {
            if(effect_ == null)
            {
                return;
            }

            Transform transform = null;

            if (target != null)
            {
                // The character must have a model control. The locator is looked up by name, and
                // if none matches, the model's own transform is used.
                CpBattleCharaModelControl control = target.GetModelControl();
                Chopin.Graphic.CpCharacter character = control.GetModel();

                transform = control.FindLocator(name);

                if (transform == null)
                {
                    transform = character.transform;
                }
            }

            // A null target leaves transform null, which detaches the effect from any parent. The
            // pose is then reset so the effect sits on the locator with no rotation and unit
            // scale.
            effect_.transform.parent = transform;
            effect_.transform.localPosition = Vector3.zero;
            effect_.transform.localRotation = Quaternion.identity;
            effect_.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// 親を設定する(Transform設定)
        /// </summary>
        /// <param name="target"></param>
        /// <param name="name"></param>
        public void SetLocator(Transform target, string name)
        {
            if (effect_ == null)
            {
                return;
            }

            if(target == null)
            {
                return;
            }

            Transform transform = null;
            // An empty or null name skips the search, so the effect goes straight under target.
            if(string.IsNullOrEmpty(name) == false)
            {
                transform = Chopin.Core.CpUtility.FindTransform(target, name);
            }

            if(transform == null)
            {
                transform = target;
            }


            // Position and rotation are reset here, but unlike the character overload, the local
            // scale is left unchanged.
            effect_.transform.parent = transform;
            effect_.transform.localPosition = Vector3.zero;
            effect_.transform.localRotation = Quaternion.identity;
        }
    }
}

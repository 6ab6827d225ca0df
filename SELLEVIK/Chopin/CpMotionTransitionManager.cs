/*
 * Component holding a character model builder and a weapon GameObject. AddComponentTo attaches it
 * and stores the builder; the two callbacks show or hide the weapon.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpMotionTransitionManager : MonoBehaviour
    {
        //--------
        #region -------- メンバー変数 --------

        /// <summary>
        /// APD キャラクターモデルビルダーへの参照
        /// </summary>
        [SerializeField] private CpCharacterModelBuilder model_builder_ = null;

        /// <summary>
        /// Assigned only through the inspector; while null, the show and hide callbacks do nothing.
        /// </summary>
        [SerializeField] private GameObject weapon_ = null;

        #endregion    // メンバー変数

        #region -------- Public 関数 --------

        /// <summary>
        /// 対象のメインゲームオブジェクトに、本スクリプトをアタッチし、座標系の設定をします.
        /// </summary>
        /// <param name="go">アタッチの対象となるゲームオブジェクト.</param>
        /// <param name="builder">参照するキャラクターモデルビルダー.</param>
        static public CpMotionTransitionManager AddComponentTo(GameObject go, CpCharacterModelBuilder builder)
        {
            var script = go.AddComponent<CpMotionTransitionManager>();
            // Set right after AddComponent, so anything reading model_builder_ in this component's
            // Awake would still see null.
            script.model_builder_ = builder;
            return script;
        }

        /// <summary>
        /// アイドルモーションレイヤーをアタッチ.
        /// </summary>
        public void AttachMotion()
        {
            if (model_builder_ == null) return;
        }

        /// <summary>
        /// アイドルモーションレイヤーをデタッチ.
        /// </summary>
        public void DetachMotion()
        {
            if (model_builder_ == null) return;
        }

        #endregion

        #region -------- Private 関数 --------
        /// <summary>
        /// 武器表示コールバック関数.
        /// </summary>
        void OnCallback_ShowWeapon()
        {
            // SetActive toggles the whole weapon object, children included.
            if (null != weapon_)
          { 
              weapon_.SetActive(true);
          }
        }

        /// <summary>
        /// 武器非表示コールバック関数.
        /// </summary>
        void OnCallback_HideWeapon()
        {
            if (null != weapon_)
          { 
              // Deactivating also stops the weapon's own component updates until it is shown
              // again.
              weapon_.SetActive(false);
          }
        }

        #endregion
    }
}

/*
 * Rotates the context object toward either a Transform or a fixed point, with an eased value of 0
 * keeping the rotation recorded at start and 1 facing the aim. StartTween must run first, because
 * it stores the base rotation that every UpdateTween blends from. Each update recomputes the aim
 * from the object's current position.
 */
using UnityEngine;

namespace SELLEVIK.Chopin.Core {
    /**
     * @class	CpGalsalorTweenLookTo
     * @brief	指定した位置に向けてのアニメーション.
     * @date	2013/09/05
     */
    public class CpGalsalorTweenLookTo : ICpTween {
        // 目標座標.
        private Transform look_target_ = null;
        /// <summary>
        /// Recomputed on every UpdateTween, so any value the setters below store here lasts only
        /// until the next update.
        /// </summary>
        private Quaternion look_rotation_ = Quaternion.identity;
        private Vector3 look_position_ = Vector3.zero;
        
        // 回転をかける前の初期角度
        private Quaternion start_rotation_ = Quaternion.identity;

        //==========================================================================
        // getter&setter

        /**
         * @brief   指定した座標を返す.
         */
        public Vector3 LookPosition {
            get {
                return look_position_;
            }
            set {
                look_position_ = value;
                // LookRotation here treats the point as a direction from the world origin.
                // UpdateTween replaces this with the direction from the object.
                look_rotation_ = Quaternion.LookRotation(look_position_);
            }
        }

        /**
         * @brief   指定したTransformを返す.
         */
        public Transform LookTarget {
            get {
                return look_target_;
            }
            set {
                look_target_ = value;
                // A null target leaves look_rotation_ as it is, and makes UpdateTween aim at
                // look_position_ instead.
                if (look_target_ != null) {
                    look_rotation_ = Quaternion.LookRotation(look_target_.position);
                }
            }
        }

        //==========================================================================
        // public, protected 関数

        /**
         * @fn      public void StartTween(CpGalsalorTween context)
         * @brief   Tween開始.
         * @param   context イージング開始を行うオブジェクトの参照.
         */
        public void StartTween(CpGalsalorTween context) {
            // Captured once, so every update blends from the same base rotation. Without this
            // call, the base stays at identity.
            this.start_rotation_ = Quaternion.Euler(context.transform.eulerAngles);
        }

        /**
         * @fn      public void UpdateTween(float value, CpGalsalorTween context)
         * @brief   Tween更新.
         * @param   value イージング計算を行った結果の値.
         * @param   context イージング開始を行うオブジェクトの参照.
         */
        public void UpdateTween(float value, CpGalsalorTween context) {
            
            // 指定点からの距離を取る
            if (look_target_ != null) {
                // A set target takes precedence over look_position_ and is re-read on each update,
                // so a moving target is followed.
                look_rotation_ = Quaternion.LookRotation(this.look_target_.position - context.transform.position);
            } else {
                look_rotation_ = Quaternion.LookRotation(this.look_position_ - context.transform.position);
            }

            // 減算された結果を所定比で加算.
            context.transform.rotation = Quaternion.Lerp(this.start_rotation_, look_rotation_, value);
        }
    }

}

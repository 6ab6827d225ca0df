/*
 * Moves the context object from its position at tween start to a caller-given End. StartTween
 * overwrites Start with the current world or local position, chosen by IsLocal. Each UpdateTween
 * sets the object to Start plus the eased fraction of End minus Start. A value of 0 therefore
 * leaves the object in place and a value of 1 lands it on End.
 */
using UnityEngine;

namespace SELLEVIK.Chopin.Core {
    /**
     * @class	CpGalsalorTweenMoveTo
     * @brief	座標移動アニメーション.
     * @date	2013/09/05
     */
    public class CpGalsalorTweenMoveTo : ICpTween {

        // 開始座標.
        private Vector3 start_ = Vector3.zero;

        // 終了座標.
        private Vector3 end_ = Vector3.zero;

        // LocalPositionを操作するかどうか.
        private bool is_local_ = false;

        //==========================================================================
        // getter&setter

        /**
         * @brief   開始座標を指定する.
         */
        public Vector3 Start {
            get {
                return start_;
            }
            set {
                // Any value set here before StartTween is replaced at that call by the object's
                // current position.
                start_ = value;
            }
        }

        /**
         * @brief   終了座標を指定する.
         */
        public Vector3 End {
            get {
                return end_;
            }
            set {
                // An absolute position in the space chosen by IsLocal, not an offset from Start.
                end_ = value;
            }
        }

        /**
         * @brief   LocalPosを操作するかを指定する.
         */
        public bool IsLocal {
            get {
                return is_local_;
            }
            set {
                // Keep this unchanged between StartTween and the updates, since it chooses both
                // the space Start is captured from and the space that is written.
                is_local_ = value;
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
            if (!is_local_) {
                start_ = context.transform.position;
            } else {
                start_ = context.transform.localPosition;
            }
        }

        /**
         * @fn      public void UpdateTween(float value, CpGalsalorTween context)
         * @brief   Tween更新.
         * @param   value イージング計算を行った結果の値.
         * @param   context イージング開始を行うオブジェクトの参照.
         */
        public void UpdateTween(float value, CpGalsalorTween context) {

            // 引き算した結果をリアルタイムで足してくれる役.
            Vector3 temporary_vec = end_ - start_;

            // 新座標の定義.
            Vector3 vec = new Vector3();
            // Example: captured Start (2,0,0), End (6,0,-4) and value 0.5 give (4,0,-2). A value
            // of 1.1 from an overshooting ease lands past End, as nothing clamps it.
            vec.x = (temporary_vec.x * value) + start_.x;
            vec.y = (temporary_vec.y * value) + start_.y;
            vec.z = (temporary_vec.z * value) + start_.z;
            
            // GlobalPos, LocalPosを分けて処理する.
            if (!is_local_) {
                // An absolute position is written on every update, so other movement of the object
                // during the tween is overridden.
                context.transform.position = vec;
            } else {
                context.transform.localPosition = vec;
            }

        }
    }

}

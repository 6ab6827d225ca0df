using UnityEngine;

namespace SELLEVIK.Chopin.Core {
    /**
     * @class	CpGalsalorTweenMoveBy
     * @brief	座標移動アニメーション.
     * @date	2013/09/05
     */
    public class CpGalsalorTweenMoveBy : ICpTween {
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
            // StartTween overwrites Start with the current position, so any Start set earlier is
            // discarded. IsLocal must already be set, because it chooses which position is
            // captured.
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

            // 新座標の定義.
            Vector3 vec = new Vector3();
            // End is an offset, not a destination: value 1 gives start + end. For example, start
            // (1,0,0), end (2,0,0) and value 0.5 give (2,0,0). Values above 1 go past the offset.
            vec.x = (end_.x * value) + start_.x;
            vec.y = (end_.y * value) + start_.y;
            vec.z = (end_.z * value) + start_.z;

            // GlobalPos, LocalPosを分けて処理する.
            if (!is_local_) {
                // The same space must be written here as was read in StartTween, or the start
                // would be mixed between world and local.
                context.transform.position = vec;
            } else {
                context.transform.localPosition = vec;
            }
        }
    }

}

using System;

namespace SELLEVIK.Chopin.Core {

    /**
     * @class	CpEaseQuartOut
     * @brief	イージング関数(QuartOut)の定義.
     * @date	2013/09/04
     */
    public class CpEaseQuartOut : ICpEase {
        //==========================================================================
        // public, protected 関数

        /**
         * @fn      public double DoEasing(double current_time, double duration_time, double start, double end, CpGalsalorTween context)
         * @brief   Easing実行.
         * @param   current_time 現在までに処理した時間.
         * @param   duration_time 処理完了するまでにかかる全行程時間.
         * @param   start 処理開始時点の値.
         * @param   end 処理終了時点の値.
         * @param   context イージング開始を行ったオブジェクトの参照.
         */
        public double DoEasing(double current_time, double duration_time, double start, double end, CpGalsalorTween context) {
            // The curve ends at start + end, so end is the total change rather than a target
            // value. The context is not read.
            return Ease(current_time, duration_time, start, end);
        }

        /**
         * @fn      public static double Ease(double current_time, double duration_time, double start, double end)
         * @brief   イージング計算を行う関数.
         * @breif   計算を行う関数はCpEase**クラス内のEase関数と同じです.
         * @param   current_time 現在までに処理した時間.
         * @param   duration_time 処理完了するまでにかかる全行程時間.
         * @param   start 処理開始時点の値.
         * @param   end 処理終了時点の値.
         */
        public static double Ease(double current_time, double duration_time, double start, double end) {

            // A duration at or below double.Epsilon returns start before any division by it.
            if (Math.Abs(duration_time) <= double.Epsilon) {
                // 処理完了までにかかる時間が0
                return start;
            }

            // Time becomes t/d - 1, in -1..0, before the other factors read it. -1 gives start and
            // 0 gives start + end. Half the duration gives 0.9375 of end.
            return -end * ((current_time = current_time / duration_time - 1) * current_time * current_time * current_time - 1) + start;
        }
        
        /**
         * @fn      public static double InverseEase(double current_point, double duration_time, double start, double end)
         * @brief   逆イージング計算を行う関数.
         * @param   current_point 現在ポジション.
         * @param   duration_time 処理完了するまでにかかる全行程時間.
         * @param   start 処理開始時点の値.
         * @param   end 処理終了時点の値.
         */
        public static double InverseEase(double current_point, double duration_time, double start, double end) {

			// CpEaseQuartOutの逆計算は要求されていないのでまだ実装されていません.
			UnityEngine.Debug.LogWarning("未実装です.");

            if (Math.Abs(end) <= double.Epsilon) {
                // 処理終了時点の値が0
                return 0.0;
            }

			return 0.0;
		}
    }

}

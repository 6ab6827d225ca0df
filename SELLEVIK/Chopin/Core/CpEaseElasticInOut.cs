using System;
using UnityEngine;

namespace SELLEVIK.Chopin.Core {

    /**
     * @class	CpEaseElasticInOut
     * @brief	イージング関数(ElasticInOut)の定義.
     * @date	2013/09/19
     */
    public class CpEaseElasticInOut : ICpEase {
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

            // Time is normalised against half the duration, giving 0..2. Exactly 2 returns start +
            // end directly.
            if ((current_time = current_time / (duration_time / 2.0)) == 2) return start + end;
            // The period is 0.45 of the duration (0.3 × 1.5), and s is a quarter of it. For
            // example, duration 2 gives p 0.9 and s 0.225.
            var p = duration_time * (.3 * 1.5);
            var s = p / (4);
            
            if (current_time < 1) {
                // In the first half, the -0.5 factor applies half the change. Pow(2, 10(t - 1))
                // grows toward the midpoint.
                var d = (-0.5);
                var b = end;
                var c = 2;
                var a = 10;
                var t = current_time - 1;
                current_time = t;
                
                return d * (b * Math.Pow(c, a * t) * Math.Sin((current_time * duration_time - s) * Math.PI * 2 / p)) + start;
            }

            {
                // In the second half, the locals take new roles. Pow(2, -10(t - 1)) decays from 1
                // at the midpoint, and the added end makes the swing settle around start + end.
                var d = end;
                var b = 2;
                var c = (-10);
                var a = current_time - 1;
                current_time = a;
                
                return d * Math.Pow(b, c * a) * Math.Sin((current_time * duration_time - s) * Math.PI * 2 / p) * 0.5 + end + start;
            }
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

            // CpEaseElasticInOutの逆計算は要求されていないのでまだ実装されていません.
            UnityEngine.Debug.LogWarning("未実装です.");


            if (Math.Abs(end) <= double.Epsilon) {
                // 処理終了時点の値が0
                return 0.0;
            }

			return 0.0;
		}
    }

}

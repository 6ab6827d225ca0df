/*
 * Computes a bounce-out curve from the ratio current_time / duration_time using four parabolic
 * arcs. The first arc rises from start to start + end, and each later arc dips back and returns to
 * the target. A near-zero duration returns start.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// 那珂Tweenで使えるイージング処理です。
	/// </summary>
	public class CpEaseBounceOut : ICpEase
	{
		public double DoEasing(double current_time, double duration_time, double start, double end, CpGalsalorTween context)
		{
			return Ease(current_time,duration_time,start,end );
		}
		
		/// <summary>
		/// イージング処理の実装です。
		/// </summary>
		/// <returns>補間された値を返却します</returns>
		/// <param name="current_time">現在の経過時間</param>
		/// <param name="duration_time">補間にかける全体時間</param>
		/// <param name="start">開始の値</param>
		/// <param name="end">終了の値</param>
		public static double Ease(double current_time, double duration_time, double start, double end )
		{
			if( System.Math.Abs(duration_time) <= double.Epsilon ) { return start; }
			// The arc boundaries are 1, 2 and 2.5 over 2.75, about 0.364, 0.727 and 0.909. 7.5625
			// is 2.75 squared, so the first arc reaches exactly 1 at ratio 1/2.75, and the second
			// arc also gives 0.25 + 0.75 = 1 there.
			if ( ( current_time /= duration_time ) < 1.0d / 2.75d ) {
				return end * ( 7.5625d * current_time * current_time ) + start;
			} else if ( current_time < 2.0d / 2.75d ) {
				return end * ( 7.5625d * ( current_time -= 1.5d / 2.75d ) * current_time + 0.75d ) + start;
			} else if ( current_time < 2.5d / 2.75d ) {
				return end * ( 7.5625d * ( current_time -= 2.25d / 2.75d ) * current_time + 0.9375d ) + start;
			} else {
				// The last arc is centred at 2.625/2.75 with floor 0.984375. At ratio 1 the offset
				// 0.125/2.75, squared and times 7.5625, adds 0.015625, giving exactly start + end.
				return end * ( 7.5625d * ( current_time -= 2.625d / 2.75d ) * current_time + 0.984375d ) + start;
			}
		}
		
		/// <summary>
		/// イージングの逆算処理の実装です。
		/// </summary>
		/// <returns>補間された値を返却します</returns>
		/// <param name="current_point">現在の地点</param>
		/// <param name="duration_time">補間にかける全体時間</param>
		/// <param name="start">開始の値</param>
		/// <param name="end">終了の値</param>
		public static double InverseEase(double current_point, double duration_time, double start, double end)
		{
			Debug.LogWarning("未実装です.");
			if( System.Math.Abs(end) <= double.Epsilon ) { return 0.0d; }
			return 0;
		}
	}
}

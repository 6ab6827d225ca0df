/*
 * Chains a bounce-out over the first half of duration_time, from start to start + end / 2, with a
 * bounce-in over the second half, from start + end / 2 to start + end. Local times are doubled
 * against the full duration, so each sub-curve covers its whole range in half the time. A
 * near-zero duration returns start.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// 那珂Tweenで使えるイージング処理です。
	/// </summary>
	public class CpEaseBounceOutIn : ICpEase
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
			if ( current_time < duration_time / 2.0d ) return CpEaseBounceOut.Ease( current_time * 2.0d, duration_time, start, end / 2.0d );
			// current_time * 2 - duration_time restarts the second half at local time 0; for
			// example, current 0.75 of duration 1 becomes 0.5.
			return CpEaseBounceIn.Ease( current_time * 2.0d - duration_time, duration_time, start + end / 2.0d, end / 2.0d );		}
		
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

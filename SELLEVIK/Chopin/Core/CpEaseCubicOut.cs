/*
 * Provides a decelerating cubic ease and its inverse. Ease maps time to the value start + end ×
 * ((t/d − 1)³ + 1), and InverseEase maps a value back to the time that produces it.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// 那珂Tweenで使えるイージング処理です。
	/// </summary>
	public class CpEaseCubicOut : ICpEase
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
			return end * ( System.Math.Pow( current_time / duration_time - 1.0d, 3.0d ) + 1.0d ) + start;		}
		
		/// <summary>
		/// イージングの逆算処理の実装です。
		/// </summary>
		/// <returns>逆算の値を返却します</returns>
		/// <param name="current_point">割合である時間地点です。</param>
		/// <param name="duration_time">補間にかける全体時間</param>
		/// <param name="start">開始の値</param>
		/// <param name="end">終了の値</param>
		public static double InverseEase(double current_point, double duration_time, double start, double end)
		{
			if( System.Math.Abs(end) <= double.Epsilon ) { return 0.0d; }
			// Example: start 0, end 10, duration 2 and point 8.75 give −0.125, whose signed cube
			// root is −0.5; adding 1 and multiplying by 2 returns time 1, matching Ease(1, 2, 0,
			// 10). The sign is split off because Math.Pow with a negative base and exponent 1/3
			// returns NaN.
			current_point = ( current_point - start ) / end - 1.0d;
			return ( ( current_point < 0.0d ? -1.0d : 1.0d ) * System.Math.Pow(System.Math.Abs(current_point), 1.0d / 3.0d ) + 1.0d ) * duration_time;		}
	}
}

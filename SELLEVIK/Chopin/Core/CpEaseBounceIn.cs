using UnityEngine;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// 那珂Tweenで使えるイージング処理です。
	/// </summary>
	public class CpEaseBounceIn : ICpEase
	{
		/// <summary>
		/// The context is ignored. end is the change.
		/// </summary>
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
			 // This mirrors BounceOut in time and value. There is no duration check here: a zero
			 // duration makes BounceOut return 0, so the result is start + end.
			 return end - CpEaseBounceOut.Ease( duration_time - current_time, duration_time, 0, end ) + start;		}
		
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

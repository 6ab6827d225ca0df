/*
 * Selects one of the static easing classes by EasingType and calls its Ease or InverseEase. Both
 * entry points take absolute start and end values and convert them to the change end − start,
 * because Ease methods such as CpEaseCubicIn.Ease and CpEaseBackIn.Ease add their last argument to
 * start. Calculate maps a position source_level within max_level to a value, and InverseCalculate
 * maps a value back to a position. The class holds no state, so the two can be called in any
 * order.
 */
using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin.Core
{
	/// <summary>
	/// 那珂Tweenのための、イージング処理系まわりをラップしたクラスです。
	/// </summary>
	public static class CpEasingCalculator
	{
		/// <summary>
		/// 現在のイージングタイプの定義です。
		/// </summary>
		public enum EasingType
		{
			/// <summary>
			/// Numbering starts at 1, so 0, the default value of an EasingType field, names no
			/// member and falls to the default branch of both switches. Members are grouped by
			/// curve family in the order In, InOut, Out, OutIn. Inserting a member shifts the
			/// numeric value of every later one, which changes the meaning of any EasingType stored
			/// as a number.
			/// </summary>
			BackIn = 1,
			BackInOut,
			BackOut,
			/// <summary>
			/// In BackOutIn, BounceOutIn and CircOutIn, the Out curve covers the first half of the
			/// time up to the midpoint value, and the In curve covers the second half.
			/// </summary>
			BackOutIn,
			BounceIn,
			/// <summary>
			/// BounceIn is computed as the mirror of BounceOut, start + end − BounceOut(duration −
			/// time), so its bounces come at the start of the range.
			/// </summary>
			BounceInOut,
			BounceOut,
			BounceOutIn,
			CircIn,
			CircInOut,
			CircOut,
			CircOutIn,
			CubicIn,
			CubicInOut,
			CubicOut,
			CubicOutIn,
			ElasticIn,
			ElasticInOut,
			ElasticOut,
			ElasticOutIn,
			ExpoIn,
			ExpoInOut,
			ExpoOut,
			ExpoOutIn,
			Linear,
			QuadIn,
			QuadInOut,
			QuadOut,
			QuadOutIn,
			QuartIn,
			QuartInOut,
			QuartOut,
			QuartOutIn,
			QuintIn,
			QuintInOut,
			QuintOut,
			QuintOutIn,
			SineIn,
			SineInOut,
			SineOut,
			SineOutIn
		}
		
		/// <summary>
		/// イージングの処理を実装したメソッドです。
		/// </summary>
		/// <returns>処理結果を返します。</returns>
		/// <param name="ease">Ease : イージングタイプです。</param>
		/// <param name="source_level">Source level : 処理に元となる数値です。</param>
		/// <param name="max_level">Max level : 処理可能な最大の数値です。</param>
		/// <param name="start">Start : 開始の値です。</param>
		/// <param name="end">End : 終了の値です。</param>
		public static double Calculate(EasingType ease, double source_level, double max_level, double start, double end)
		{
			// Example: start 10 and end 20 give change_value 10, and Calculate(CubicIn, 1, 2, 10,
			// 20) then returns 10 × 0.5³ + 10 = 11.25. A start greater than end gives a negative
			// change, and the curve runs downward.
			double change_value = end - start;
			// Every case forwards the same four arguments unchanged, with source_level as elapsed
			// time and max_level as total time. For CubicIn, CubicOut and the Back, Bounce and
			// Circ curves only their ratio matters, so (1, 2) and (50, 100) give the same value.
			switch (ease) {
			case EasingType.BackIn:
				// Example: Calculate(BackIn, 0.25, 1, 0, 10) gives 10 × 0.0625 × (2.70158 × 0.25 −
				// 1.70158) ≈ −0.64, so Back curves can return values outside start..end.
				return CpEaseBackIn.Ease(source_level, max_level, start, change_value);
			case EasingType.BackInOut:
				return CpEaseBackInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.BackOut:
				return CpEaseBackOut.Ease(source_level, max_level, start, change_value);
			case EasingType.BackOutIn:
				return CpEaseBackOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.BounceIn:
				return CpEaseBounceIn.Ease(source_level, max_level, start, change_value);
			case EasingType.BounceInOut:
				return CpEaseBounceInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.BounceOut:
				// BounceOut normalizes to the ratio source_level / max_level itself, and it
				// returns start when max_level is within double.Epsilon of zero.
				return CpEaseBounceOut.Ease(source_level, max_level, start, change_value);
			case EasingType.BounceOutIn:
				return CpEaseBounceOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.CircIn:
				return CpEaseCircIn.Ease(source_level, max_level, start, change_value);
			case EasingType.CircInOut:
				return CpEaseCircInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.CircOut:
				return CpEaseCircOut.Ease(source_level, max_level, start, change_value);
			case EasingType.CircOutIn:
				return CpEaseCircOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.CubicIn:
				return CpEaseCubicIn.Ease(source_level, max_level, start, change_value);
			case EasingType.CubicInOut:
				return CpEaseCubicInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.CubicOut:
				return CpEaseCubicOut.Ease(source_level, max_level, start, change_value);
			case EasingType.CubicOutIn:
				return CpEaseCubicOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.ElasticIn:
				return CpEaseElasticIn.Ease(source_level, max_level, start, change_value);
			case EasingType.ElasticInOut:
				return CpEaseElasticInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.ElasticOut:
				return CpEaseElasticOut.Ease(source_level, max_level, start, change_value);
			case EasingType.ElasticOutIn:
				return CpEaseElasticOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.ExpoIn:
				return CpEaseExpoIn.Ease(source_level, max_level, start, change_value);
			case EasingType.ExpoInOut:
				return CpEaseExpoInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.ExpoOut:
				return CpEaseExpoOut.Ease(source_level, max_level, start, change_value);
			case EasingType.ExpoOutIn:
				return CpEaseExpoOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.Linear:
				return CpEaseLinear.Ease(source_level, max_level, start, change_value);
			case EasingType.QuadIn:
				return CpEaseQuadIn.Ease(source_level, max_level, start, change_value);
			case EasingType.QuadInOut:
				return CpEaseQuadInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.QuadOut:
				return CpEaseQuadOut.Ease(source_level, max_level, start, change_value);
			case EasingType.QuadOutIn:
				return CpEaseQuadOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.QuartIn:
				return CpEaseQuartIn.Ease(source_level, max_level, start, change_value);
			case EasingType.QuartInOut:
				return CpEaseQuartInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.QuartOut:
				return CpEaseQuartOut.Ease(source_level, max_level, start, change_value);
			case EasingType.QuartOutIn:
				return CpEaseQuartOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.QuintIn:
				return CpEaseQuintIn.Ease(source_level, max_level, start, change_value);
			case EasingType.QuintInOut:
				return CpEaseQuintInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.QuintOut:
				return CpEaseQuintOut.Ease(source_level, max_level, start, change_value);
			case EasingType.QuintOutIn:
				return CpEaseQuintOutIn.Ease(source_level, max_level, start, change_value);
			case EasingType.SineIn:
				return CpEaseSineIn.Ease(source_level, max_level, start, change_value);
			case EasingType.SineInOut:
				return CpEaseSineInOut.Ease(source_level, max_level, start, change_value);
			case EasingType.SineOut:
				return CpEaseSineOut.Ease(source_level, max_level, start, change_value);
			case EasingType.SineOutIn:
				return CpEaseSineOutIn.Ease(source_level, max_level, start, change_value);
			// Reached for 0 or for any value cast to EasingType that names no member; it returns
			// 1.0 whatever start and end are.
			default:
				return 1.0;
			}
		}
		
		/// <summary>
		/// イージングから逆算する処理を実装したメソッドです。
		/// </summary>
		/// <returns>処理結果を返します。</returns>
		/// <param name="ease">ease : イージングタイプです。</param>
		/// <param name="source_point">Source point : 処理に元となる位置です。</param>
		/// <param name="max_level">Max level : 処理可能な最大の数値です。</param>
		/// <param name="start">Start : 開始の値です。</param>
		/// <param name="end">End : 終了の値です。</param>
		public static double InverseCalculate(EasingType ease, double source_point, double max_level, double start, double end)
		{
			// The inverse direction uses the same change conversion. source_point is an absolute
			// value on the start..end scale, and the result is a position on the 0..max_level
			// scale.
			double change_value = end - start;
			// A change_value within double.Epsilon of zero makes CpEaseCubicIn and CpEaseCubicOut
			// return 0, since no position can be recovered from a flat curve.
			switch (ease) {
			case EasingType.BackIn:
				return CpEaseBackIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.BackInOut:
				return CpEaseBackInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.BackOut:
				return CpEaseBackOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.BackOutIn:
				return CpEaseBackOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.BounceIn:
				return CpEaseBounceIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.BounceInOut:
				return CpEaseBounceInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.BounceOut:
				return CpEaseBounceOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.BounceOutIn:
				return CpEaseBounceOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.CircIn:
				return CpEaseCircIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.CircInOut:
				return CpEaseCircInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.CircOut:
				return CpEaseCircOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.CircOutIn:
				return CpEaseCircOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.CubicIn:
				// Example: InverseCalculate(CubicIn, 11.25, 2, 10, 20) computes (11.25 − 10) / 10
				// = 0.125, whose cube root 0.5 times 2 gives 1, undoing the Calculate example
				// above. A source_point below start gives a negative ratio, for which Math.Pow
				// with exponent 1/3 returns NaN.
				return CpEaseCubicIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.CubicInOut:
				return CpEaseCubicInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.CubicOut:
				// CubicOut takes the signed cube root itself, so values on either side of its
				// curve map to a time. With start 10, end 20, source_point 18.75 and max_level 2,
				// it returns 1.
				return CpEaseCubicOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.CubicOutIn:
				return CpEaseCubicOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.ElasticIn:
				return CpEaseElasticIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.ElasticInOut:
				return CpEaseElasticInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.ElasticOut:
				return CpEaseElasticOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.ElasticOutIn:
				return CpEaseElasticOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.ExpoIn:
				return CpEaseExpoIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.ExpoInOut:
				return CpEaseExpoInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.ExpoOut:
				return CpEaseExpoOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.ExpoOutIn:
				return CpEaseExpoOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.Linear:
				return CpEaseLinear.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuadIn:
				return CpEaseQuadIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuadInOut:
				return CpEaseQuadInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuadOut:
				return CpEaseQuadOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuadOutIn:
				return CpEaseQuadOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuartIn:
				return CpEaseQuartIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuartInOut:
				return CpEaseQuartInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuartOut:
				return CpEaseQuartOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuartOutIn:
				return CpEaseQuartOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuintIn:
				return CpEaseQuintIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuintInOut:
				return CpEaseQuintInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuintOut:
				return CpEaseQuintOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.QuintOutIn:
				return CpEaseQuintOutIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.SineIn:
				return CpEaseSineIn.InverseEase(source_point, max_level, start, change_value);
			case EasingType.SineInOut:
				return CpEaseSineInOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.SineOut:
				return CpEaseSineOut.InverseEase(source_point, max_level, start, change_value);
			case EasingType.SineOutIn:
				return CpEaseSineOutIn.InverseEase(source_point, max_level, start, change_value);
			// As in Calculate, an unmatched EasingType returns 1.0 here.
			default:
				return 1.0;
			}
		}
	}
}

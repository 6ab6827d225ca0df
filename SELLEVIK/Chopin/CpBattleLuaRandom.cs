using UnityEngine;
using SELLEVIK.Chopin.Core;
using PseudoRandom;

namespace SELLEVIK.Chopin
{
	public class CpBattleLuaRandom : MonoBehaviour {

		private MersenneTwister randomizer_ = new MersenneTwister();


		// Use this for initialization
		void Start () {
		
			// セットアップ
			SetRandomSeed( System.Environment.TickCount );

		}
		
		/// <summary>
		/// シード指定
		/// </summary>
		/// <param name="seed"></param>
		public void SetRandomSeed( int seed )
		{
			// The int seed is cast to ulong, so a negative seed becomes a large unsigned value
			// instead of failing.
			if (randomizer_ != null) randomizer_.init_genrand((ulong)seed);
		}

		/// <summary>
		/// ランダムに値を取得
		/// </summary>
		public float GetRandomPersent()
		{
			if (randomizer_ == null) return 0.0f;
			// genrand_real1 covers the closed range from 0 to 1, so max itself can come out.
			return (float)randomizer_.genrand_real1();
		}

		/// <summary>
		/// 範囲指定して取得
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		public float GetRandomRangeFloat( float min, float max )
		{
			float ran = GetRandomPersent();

            float ret = min + (max - min) * ran;

			return ret;
		}

		/// <summary>
		/// 範囲指定して取得
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		public int GetRandomRangeInt( int min, int max )
		{
			// The value is floored, and the clamp keeps the result from min to max-1.
			// Example: min 0, max 3, with ran 1.0 gives 3, which is clamped to 2. If max is not
			// above min, the result is max-1.
			int ret = Mathf.FloorToInt(GetRandomRangeFloat(min, max ));
			ret = Mathf.Min(max-1, Mathf.Max(min, ret));
			return ret;
		}
	}
}

/*
 * Wraps a seeded Mersenne Twister so the same seed replays the same sequence; the range helpers
 * scale one draw from [0, 1].
 */
using UnityEngine;
using PseudoRandom;

namespace SELLEVIK.Chopin
{
	//　メルセンヌツイスターを使用したランダムクラス
	//　毎回違く、固定したランダム
	public class CpBattleRandom	{
		//割合範囲　メルセンヌツイスター
		private MersenneTwister randomizer = new MersenneTwister();
		
		//シード値を設定
		public void SetRandomSeed(int seed)
		{
			if( this.randomizer != null){
				this.randomizer.init_genrand( (ulong)seed);
			}
		}
		
		// @brief [GetRandomPersent]ランダム割合を取得
		// 0.0f- 1.0でランダムな値を取得
		public float GetRandomPersent()
		{
			if( this.randomizer == null)
			{
				return 0f;
			}
			
			//　メルセンヌツイスターというアルゴリズム 毎回違うが固定的なランダム
			return (float)this.randomizer.genrand_real1();
		}
		
		// @brief [GetRandomRangeFloat]ランダム取得
		// 指定範囲内の数値をfloatで取得,minとmaxの間
		public float GetRandomRangeFloat(float min , float max)
		{
			float rand_range = GetRandomPersent();
			
			float source = max - min;
			
			float mul_val = source*rand_range;
			
			
			// Linear scaling: min 2, max 5 and a draw of 0.5 give 2 + 3 × 0.5 = 3.5.
			return min + mul_val;
		}
		
		// @brief [GetRandomRangeInt]ランダム取得
		// 指定範囲内の数値をintで取得,minとmaxの間,intにキャスト
		public int GetRandomRangeInt(int min , int max)
		{
			// The cast truncates toward zero, so with 0 and 3 results run 0 to 2 and only a draw
			// of exactly 1 gives 3; with -3 and 0, -1.5 becomes -1.
			int rand_range = (int)this.GetRandomRangeFloat( min , max);
			
			return rand_range;
		}
	}
}

/*
 * Produces MT19937 pseudo random numbers. init_genrand fills the 624-word state from a seed, and
 * genrand_int32 regenerates the state once every word is used, then tempers each word. The other
 * two methods scale that output.
 */
namespace PseudoRandom
{
	/// <summary>
	/// Mersenne Twister (MT19937) pseudo random generator.
	/// </summary>
	public class MersenneTwister
	{
		private const int N = 624;
		private const int M = 397;
		private readonly uint[] mt_ = new uint[N];
		/// <summary>
		/// N + 1 marks an unseeded state, but every constructor seeds, which leaves mti_ at N so
		/// the first draw regenerates the state.
		/// </summary>
		private int mti_ = N + 1;

		public MersenneTwister() : this(5489UL) { }

		public MersenneTwister(ulong seed)
		{
			init_genrand(seed);
		}

		public void init_genrand(ulong seed)
		{
			// Only the low 32 bits of the seed are kept.
			mt_[0] = (uint)seed;
			for (mti_ = 1; mti_ < N; mti_++)
			{
				mt_[mti_] = 1812433253u * (mt_[mti_ - 1] ^ (mt_[mti_ - 1] >> 30)) + (uint)mti_;
			}
		}

		/// <summary>A random number in [0, 0xffffffff].</summary>
		public uint genrand_int32()
		{
			uint y;
			if (mti_ >= N)
			{
				int kk;
				for (kk = 0; kk < N - M; kk++)
				{
					y = (mt_[kk] & 0x80000000u) | (mt_[kk + 1] & 0x7fffffffu);
					mt_[kk] = mt_[kk + M] ^ (y >> 1) ^ ((y & 1u) * 0x9908b0dfu);
				}
				for (; kk < N - 1; kk++)
				{
					y = (mt_[kk] & 0x80000000u) | (mt_[kk + 1] & 0x7fffffffu);
					mt_[kk] = mt_[kk + (M - N)] ^ (y >> 1) ^ ((y & 1u) * 0x9908b0dfu);
				}
				y = (mt_[N - 1] & 0x80000000u) | (mt_[0] & 0x7fffffffu);
				mt_[N - 1] = mt_[M - 1] ^ (y >> 1) ^ ((y & 1u) * 0x9908b0dfu);
				mti_ = 0;
			}
			y = mt_[mti_++];
			y ^= y >> 11;
			y ^= (y << 7) & 0x9d2c5680u;
			y ^= (y << 15) & 0xefc60000u;
			y ^= y >> 18;
			return y;
		}

		/// <summary>A random number in [0, 1] (both ends included).</summary>
		public double genrand_real1()
		{
			return genrand_int32() * (1.0 / 4294967295.0);
		}

		/// <summary>A random integer in [0, n).</summary>
		public int genrand_N(int n)
		{
			// Scaling by 1/2^32 keeps the product below n. For n = 6, 0xffffffff gives 5.99… and
			// truncates to 5.
			return (int)(genrand_int32() * (1.0 / 4294967296.0) * n);
		}
	}
}

/*
 * Script-facing random source: a Mersenne Twister seeded once with whole seconds since epoch, so
 * instances built in the same second give identical sequences.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	[CpLuaClass("ChopinRandom")]
	public class CpChopinRandom
	{
		private PseudoRandom.MersenneTwister randomizer_;

		public CpChopinRandom()
		{
			TimeSpan time = DateTime.Now - new DateTime(1970, 1, 1);
			this.randomizer_ = new PseudoRandom.MersenneTwister((ulong)time.TotalSeconds);			
		}

		public int GetRandom(int range)
		{
			return this.randomizer_.genrand_N(range);	
		}
	}
}

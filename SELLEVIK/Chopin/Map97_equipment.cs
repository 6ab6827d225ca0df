/*
 * Has the same equipment field set as Map36_equipment, and Map97_spawnRewardList embeds it; twenty
 * ints, two bools and a long ts.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map97_equipment
	{
		public int ci;
		public int ei;
		public int ec;
		public bool f;
		public int e;
		public int lb;
		public int ph;
		public int ps;
		public int pi;
		public int pv;
		public int pm;
		public int pa;
		public int pt;
		public int pd;
		public int pc;
		public int a1;
		public int a2;
		public int a3;
		public int a4;
		public int a5;
		public int gr;
		public bool is_new;
		public long ts;
	}
}

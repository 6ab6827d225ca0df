/*
 * Plain record of two int fields, ci and ei, shaped like Map11_s1.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map12_s2
	{
		public int ci;
		public int ei;
	}
}

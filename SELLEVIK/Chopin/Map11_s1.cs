/*
 * Plain record of two int fields, ci and ei; no behavior.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map11_s1
	{
		public int ci;
		public int ei;
	}
}

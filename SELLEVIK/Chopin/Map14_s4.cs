/*
 * Plain record of two int fields, ci and ei, shaped like Map11_s1.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map14_s4
	{
		public int ci;
		public int ei;
	}
}

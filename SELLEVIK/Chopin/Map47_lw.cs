/*
 * One of the six slot records held by Map46_equipment_info: ints ci and ei.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map47_lw
	{
		public int ci;
		public int ei;
	}
}

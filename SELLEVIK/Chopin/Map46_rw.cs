/*
 * One of the six slot records held by Map46_equipment_info: ints ci and ei.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map46_rw
	{
		public int ci;
		public int ei;
	}
}

/*
 * One of the six slot records held by Map56_equipment_info: ints ci and ei.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map61_be
	{
		public int ci;
		public int ei;
	}
}

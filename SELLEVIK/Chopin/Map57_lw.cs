/*
 * One of the six slot records held by Map56_equipment_info: ints ci and ei.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map57_lw
	{
		public int ci;
		public int ei;
	}
}

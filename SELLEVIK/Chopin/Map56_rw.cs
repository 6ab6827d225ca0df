/*
 * One of the six slot records held by Map56_equipment_info: ints ci and ei.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map56_rw
	{
		public int ci;
		public int ei;
	}
}

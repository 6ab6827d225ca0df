/*
 * One of the six slot records held by Map64_equipment_info: ints ci and ei.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map66_he
	{
		public int ci;
		public int ei;
	}
}

/*
 * One of the ten slot records held by Map16_battle_equipment_info: ints ci and ei.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map25_s4
	{
		public int ci;
		public int ei;
	}
}

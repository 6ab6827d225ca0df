/*
 * A spawn reward entry that embeds an equipment record created with it. Its is_new is an int,
 * while the embedded equipment's is_new is a bool.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map97_spawnRewardList
	{
		public Map97_equipment equipment = new Map97_equipment();

		public int acid;
		public int num;
		public int aid;
		public int is_new;
		public int spawn_type;
		public int open_timing;
		public int rarity;
	}
}

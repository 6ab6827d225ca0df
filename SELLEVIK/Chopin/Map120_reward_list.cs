/*
 * Public-field reward record. equipment starts as a fresh Map120_equipment, so it is not null by
 * default.
 */
namespace SELLEVIK.Chopin
{
	public class Map120_reward_list
	{
		public int acid;

		public int num;

		public int aid;

		public Map120_equipment equipment = new Map120_equipment();
	}
}

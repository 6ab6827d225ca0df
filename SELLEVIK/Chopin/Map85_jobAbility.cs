/*
 * Plain record of one job ability: job, ability and status ids with current and maximum levels.
 * Nothing here keeps ability_level at or below max_ability_level.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map85_jobAbility
	{
		public int job_ability_id;
		public int job_id;
		public int job_level;
		public int character_flag;
		public int ability_id;
		public int ability_status_id;
		public int ability_level;
		public int max_ability_level;
	}
}

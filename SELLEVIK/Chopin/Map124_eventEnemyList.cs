/*
 * Public-field event enemy record. magnification is a float, and the open and close times are kept
 * as unparsed strings.
 */
namespace SELLEVIK.Chopin
{
	public class Map124_eventEnemyList
	{
		public int event_enemy_id;

		public string event_title;

		public int event_type;

		public int world_dungeon_id;

		public int enemy_character_id;

		public float magnification;

		public int priority;

		public string open_date_time;

		public string close_date_time;
	}
}

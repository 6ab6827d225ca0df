/*
 * Plain record of quest, battle, progress and dungeon ids, an actor int, and server, lobby, room
 * and session strings.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map29_whereabouts
	{
		public int quest_status_id;
		public int battle_status_id;
		public int progress_id;
		public int dungeon_id;
		public string server;
		public string lobby;
		public string room;
		public int actor;
		public string session;
	}
}

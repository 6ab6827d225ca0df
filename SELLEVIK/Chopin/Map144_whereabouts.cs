/*
 * Public-field record of int ids plus server, lobby, room and session strings, with no validation
 * or logic.
 */
namespace SELLEVIK.Chopin
{
	public class Map144_whereabouts
	{
		public int quest_status_id;

		public int progress_id;

		public int dungeon_id;

		public string server;

		public string lobby;

		public string room;

		public int actor;

		public int battle_status_id;

		public string session;
	}
}

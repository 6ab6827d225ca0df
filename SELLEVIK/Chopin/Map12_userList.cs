/*
 * Plain field holders with no methods: one user entry and the location record nested in it.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map12_whereabouts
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
	/// <summary>
	/// A slimmer user entry with no equipment, job level or follow flags.
	/// </summary>
	public class Map12_userList
	{
		public long user_id;
		public int total_pow;
		public string user_name;
		public int user_exp;
		public int user_rank;
		public int main_job_id;
		public int sub_job_id;
		public long last_login_date;
		public bool is_online;
		/// <summary>
		/// Allocated at construction, so a fresh entry's location fields can be read without a null
		/// check, though its strings still start null.
		/// </summary>
		public Map12_whereabouts whereabouts = new Map12_whereabouts ();
	}
}

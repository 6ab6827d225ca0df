/*
 * User list entry like Map21_userList with an extra Map3_whereabouts. That object records quest
 * status, battle status, progress and dungeon IDs, server, lobby and room strings, an actor number
 * and a session string. The equipment slots use the types Map4_rw to Map9_be, each holding ci and
 * ei, grouped by Map4_equipment_info. Every nested object is created by a field initializer.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map3_whereabouts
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
	public class Map4_rw
	{
		public int ci;
		public int ei;
	}
	public class Map5_lw
	{
		public int ci;
		public int ei;
	}
	public class Map6_he
	{
		public int ci;
		public int ei;
	}
	public class Map7_ae
	{
		public int ci;
		public int ei;
	}
	public class Map8_ge
	{
		public int ci;
		public int ei;
	}
	public class Map9_be
	{
		public int ci;
		public int ei;
	}
	public class Map4_equipment_info
	{
		public Map4_rw rw = new Map4_rw ();
		public Map5_lw lw = new Map5_lw ();
		public Map6_he he = new Map6_he ();
		public Map7_ae ae = new Map7_ae ();
		public Map8_ge ge = new Map8_ge ();
		public Map9_be be = new Map9_be ();
	}
	public class Map3_userList
	{
		public long user_id;
		public int total_pow;
		public string user_name;
		public int user_rank;
		public int main_job_id;
		public int main_job_lv;
		public int main_job_exp;
		public int sub_job_id;
		public int sub_job_exp;
		public long last_login_date;
		public int user_exp;
		public bool is_online;
		public string room;
		public bool is_follow;
		public bool is_blacklist;
		/// <summary>
		/// Whereabouts and equipment_info are allocated with the entry, so both exist on a freshly
		/// constructed instance.
		/// </summary>
		public Map3_whereabouts whereabouts = new Map3_whereabouts ();
		public Map4_equipment_info equipment_info = new Map4_equipment_info ();
	}
}

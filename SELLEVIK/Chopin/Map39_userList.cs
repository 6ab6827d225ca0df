/*
 * Another user list entry shaped like Map21_userList and Map31_userList. Map39_equipment_info
 * gathers six slot classes, Map39_rw to Map44_be, each with ci and ei. Every nested object comes
 * from a field initializer.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map39_rw
	{
		public int ci;
		public int ei;
	}
	public class Map40_lw
	{
		public int ci;
		public int ei;
	}
	public class Map41_he
	{
		public int ci;
		public int ei;
	}
	public class Map42_ae
	{
		public int ci;
		public int ei;
	}
	public class Map43_ge
	{
		public int ci;
		public int ei;
	}
	public class Map44_be
	{
		public int ci;
		public int ei;
	}
	public class Map39_equipment_info
	{
		/// <summary>
		/// Slot objects exist from construction, so code reading ci or ei on any slot needs no null
		/// check on a new instance.
		/// </summary>
		public Map39_rw rw = new Map39_rw ();
		public Map40_lw lw = new Map40_lw ();
		public Map41_he he = new Map41_he ();
		public Map42_ae ae = new Map42_ae ();
		public Map43_ge ge = new Map43_ge ();
		public Map44_be be = new Map44_be ();
	}
	public class Map39_userList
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
		public Map39_equipment_info equipment_info = new Map39_equipment_info ();
	}
}

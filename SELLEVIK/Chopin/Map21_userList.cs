/*
 * User list entry holding ID, name, rank, job IDs, level and experience, last login, online,
 * follow and blacklist flags and a room string. equipment_info groups six slot classes, rw, lw,
 * he, ae, ge and be, each holding only ci and ei. The slots are separate types with identical
 * fields, and field initializers create every nested object.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map21_rw
	{
		public int ci;
		public int ei;
	}
	public class Map22_lw
	{
		public int ci;
		public int ei;
	}
	public class Map23_he
	{
		public int ci;
		public int ei;
	}
	public class Map24_ae
	{
		public int ci;
		public int ei;
	}
	public class Map25_ge
	{
		public int ci;
		public int ei;
	}
	public class Map26_be
	{
		public int ci;
		public int ei;
	}
	public class Map21_equipment_info
	{
		/// <summary>
		/// Each slot is preallocated, so reading rw.ci on a new instance cannot hit a null
		/// reference.
		/// </summary>
		public Map21_rw rw = new Map21_rw ();
		public Map22_lw lw = new Map22_lw ();
		public Map23_he he = new Map23_he ();
		public Map24_ae ae = new Map24_ae ();
		public Map25_ge ge = new Map25_ge ();
		public Map26_be be = new Map26_be ();
	}
	public class Map21_userList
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
		public Map21_equipment_info equipment_info = new Map21_equipment_info ();
	}
}

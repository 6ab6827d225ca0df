/*
 * User list entry with the same fields as Map21_userList: profile, rank, jobs, experience, login
 * time, online, follow and blacklist flags, and room. Its six equipment slot types, Map31_rw to
 * Map36_be, each carry only ci and ei.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map31_rw
	{
		public int ci;
		public int ei;
	}
	public class Map32_lw
	{
		public int ci;
		public int ei;
	}
	public class Map33_he
	{
		public int ci;
		public int ei;
	}
	public class Map34_ae
	{
		public int ci;
		public int ei;
	}
	public class Map35_ge
	{
		public int ci;
		public int ei;
	}
	public class Map36_be
	{
		public int ci;
		public int ei;
	}
	public class Map31_equipment_info
	{
		/// <summary>
		/// All six slot objects are built eagerly, so a fresh entry has a complete equipment tree.
		/// </summary>
		public Map31_rw rw = new Map31_rw ();
		public Map32_lw lw = new Map32_lw ();
		public Map33_he he = new Map33_he ();
		public Map34_ae ae = new Map34_ae ();
		public Map35_ge ge = new Map35_ge ();
		public Map36_be be = new Map36_be ();
	}
	public class Map31_userList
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
		public Map31_equipment_info equipment_info = new Map31_equipment_info ();
	}
}

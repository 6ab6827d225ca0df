/*
 * Gacha hit entry with location, acid and aid, a bonus flag, a count and a nested Map1_equipment,
 * whose fields match Map19_equipment plus ci and is_new.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map1_equipment
	{
		public int ci;
		public int ei;
		public int e;
		public int lb;
		public bool is_new;
		public int ph;
		public int ps;
		public int pi;
		public int pv;
		public int pm;
		public int pa;
		public int pt;
		public int pd;
		public int pc;
		public int a1;
		public int a2;
		public int a3;
		public int a4;
		public int a5;
	}
	public class Map1_gacha_hit
	{
		public int location;
		public int acid;
		public int aid;
		public bool is_bonus;
		public int num;
		public Map1_equipment equipment = new Map1_equipment ();
	}
}

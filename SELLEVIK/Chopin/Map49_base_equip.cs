/*
 * Standalone equipment record with the same fields as Map1_equipment, including ci and the is_new
 * flag.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map49_base_equip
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
}

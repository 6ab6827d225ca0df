/*
 * Equipment status record of integer, long and boolean fields, with a nested Map29_it holding one
 * integer, value__, created by its initializer.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map29_it
	{
		public int value__;
	}
	public class Map29_equipmentStatusInfo
	{
		public int ci;
		public int ei;
		public bool id;
		public long ts;
		public int ch;
		public bool f;
		public int e;
		public int lb;
		public int ec;
		public int ph;
		public int ps;
		public int pi;
		public int pv;
		public int pa;
		public int pt;
		public int pd;
		public int pc;
		public int pm;
		public int a1;
		public int a2;
		public int a3;
		public int a4;
		public int a5;
		public Map29_it it = new Map29_it ();
	}
}

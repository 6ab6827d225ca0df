/*
 * Present box entry with the sender ID, message, receive limit, the acid and aid identifiers, a
 * count and a nested Map19_equipment of integer fields.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map19_equipment
	{
		public int ei;
		public int e;
		public int lb;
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
	public class Map19_presentBoxList
	{
		public int user_present_box_id;
		public long from_user_id;
		public string message;
		public long receive_limit_date_time;
		public int acid;
		public int aid;
		public int num;
		/// <summary>
		/// Created by the initializer, so a newly constructed entry already has an equipment
		/// object.
		/// </summary>
		public Map19_equipment equipment = new Map19_equipment ();
	}
}

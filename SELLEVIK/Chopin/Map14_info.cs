/*
 * Holds three integer counts: total, pay and free.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map14_info
	{
		public int total;
		public int pay;
		public int free;
	}
}

/*
 * History entry holding ei, a gacha theme ID and a long time value.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map51_history
	{
		public int ei;
		public int gachaThemeId;
		public long time;
	}
}

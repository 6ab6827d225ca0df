/*
 * A member list entry that holds only a 64-bit user ID.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map17_member_list
	{
		public long user_id;
	}
}

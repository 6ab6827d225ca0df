/*
 * Pairs a chat room ID string with an integer chat type.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map16_room_list
	{
		public int chat_type;
		public string room_id;
	}
}

/*
 * One chat message, with room, sender, recipient, type, text and an unsigned 32-bit time stamp.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map15_message_list
	{
		public int chat_message_id;
		public int message_type;
		public string room_id;
		public long user_id;
		public long recipient;
		public string message_text;
		public uint unixtime_stamp;
	}
}

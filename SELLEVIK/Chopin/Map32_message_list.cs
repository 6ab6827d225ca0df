/*
 * Plain record of one chat message. unixtime_stamp is declared uint, while user and recipient ids
 * are long.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map32_message_list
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

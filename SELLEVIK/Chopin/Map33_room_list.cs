/*
 * Plain record pairing a chat_type int with a string room_id.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map33_room_list
	{
		public int chat_type;
		public string room_id;
	}
}

/*
 * Plain record of a gift id, title and description, with long open and close times.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map43_giftInfo
	{
		public int gift_id;
		public string title;
		public string description;
		public long open_date_time;
		public long close_date_time;
	}
}

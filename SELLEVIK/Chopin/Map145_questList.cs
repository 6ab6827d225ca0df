/*
 * Public-field record. Here close_date_time is a long, not a string.
 */
namespace SELLEVIK.Chopin
{
	public class Map145_questList
	{
		public int world_area_id;

		public int recruitNumber;

		public long close_date_time;
	}
}

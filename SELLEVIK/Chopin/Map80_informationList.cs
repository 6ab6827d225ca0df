/*
 * Plain record of one information entry: title, category title and color, os type, sort weight,
 * and long open and close times. already_read and gm_flag are ints, not bools.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map80_informationList
	{
		public int information_id;
		public string title;
		public string category_title;
		public string category_title_color;
		public int os_type;
		public int sort_weight;
		public long open_date_time;
		public long close_date_time;
		public string sprite_name;
		public int already_read;
		public int gm_flag;
	}
}

/*
 * Detail text, link label and link for one information entry. It shares information_id with
 * Map80_informationList and repeats the title, category and read fields.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map81_informationDetail
	{
		public int information_detail_id;
		public int information_id;
		public string information_detail;
		public string link_btn_label;
		public string link;
		public int information_type;
		public string title;
		public string category_title;
		public int already_read;
		public string category_title_color;
		public long open_date_time;
		public long close_date_time;
	}
}

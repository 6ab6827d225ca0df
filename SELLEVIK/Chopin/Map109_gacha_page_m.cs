/*
 * Public-field page record. display_order, delete_flg and back_open are stored as given,
 * unchecked.
 */
namespace SELLEVIK.Chopin
{
	public class Map109_gacha_page_m
	{
		public int gacha_page_id;

		public string name;

		public int display_order;

		public string description;

		public string image_path;

		public int delete_flg;

		public int back_open;

		public string bg_model_path;
	}
}

/*
 * Public-field gacha theme record with no logic. valid_open_time and valid_close_time are kept as
 * unparsed strings, and all counts and prices are unchecked ints.
 */
namespace SELLEVIK.Chopin
{
	public class Map108_gacha_theme_m
	{
		public int gacha_theme_id;

		public int gacha_id;

		public string name;

		public string description;

		public int lot_times;

		public int asset_category_id;

		public int asset_id;

		public int asset_price;

		public int apology_rarity;

		public int play_mode;

		public int can_play_times;

		public string valid_open_time;

		public string valid_close_time;

		public int delete_flg;

		public string button_path;
	}
}

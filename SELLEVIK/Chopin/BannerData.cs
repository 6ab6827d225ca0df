/*
 * Plain data record for one banner entry. It has public fields only and no behavior, so every
 * value stays at its default until assigned.
 */
namespace SELLEVIK.Chopin
{
	public class BannerData
	{
		public int banner_id;

		public string name;

		public int os_type;

		public string open_date_time;

		public string close_date_time;

		public int display_order;

		public int action_type;

		public int action_id;

		public string scene_name;

		public string scene_param1;

		public string img_path;
	}
}

/*
 * Plain record of one gacha entry. It holds schedule, page, order, banner, panel image path, link
 * and equipment id fields, with no behavior.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map104_gacha_m
	{
		public int gacha_id;
		public string name;
		public int equipment_group_id;
		public int job_id;
		/// <summary>
		/// Open and close times are strings here, while other records in this namespace use long
		/// for date times. They must be parsed before they can be compared.
		/// </summary>
		public string open_date_time;
		public string close_date_time;
		public int gacha_page_id;
		public int display_order;
		public int play_type;
		public int spent_type;
		public int reset_times;
		public string notes;
		public int delete_flg;
		public int back_open;
		public int gacha_banner_id;
		public string panel_bg_image_path;
		public string panel_front_image_path;
		public string panel_chara_image_path;
		public string link_url;
		public string btn_text;
		public int model_enable;
		public int main_weapon_id;
		public int shield_equip_id;
		public int head_equip_id;
		public int armor_equip_id;
		public int boots_equip_id;
		public int gantlet_equip_id;
		public int npc_id;
		public string thumb_path;
		public string thumb_text;
	}
}

/*
 * Groups five lists of gacha records. Each list is created empty at construction, so readers can
 * iterate without null checks unless a field is later reassigned.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class Map104_gachaList
	{
		public List<Map104_gacha_m> gacha_m = new List<Map104_gacha_m>();

		public List<GachaBoxInfo> gacha_box = new List<GachaBoxInfo>();

		public List<Map108_gacha_theme_m> gacha_theme_m = new List<Map108_gacha_theme_m>();

		public List<Map109_gacha_page_m> gacha_page_m = new List<Map109_gacha_page_m>();

		public List<Map110_gacha_pickup_m> gacha_pickup_m = new List<Map110_gacha_pickup_m>();
	}
}

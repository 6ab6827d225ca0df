/*
 * One purchasable product with title, color, store product_id string, tier, priority, display
 * type, limit count, description and image paths. Its purchaseDetailList of
 * Map92_purchaseDetailList entries starts empty rather than null.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map92_purchaseList
	{
		public int purchase_id;
		public int product_type;
		public string product_title;
		public string title_color;
		public string product_id;
		public int tier_ver;
		public int tier;
		public int priority;
		public int display_type;
		public int limit_count;
		public string description;
		public string image_path;
		public string thumbnail_path;

		public List<Map92_purchaseDetailList> purchaseDetailList = new List<Map92_purchaseDetailList>();
	}
}

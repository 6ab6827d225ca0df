/*
 * Two plain field holders with no methods: a purchase entry and the detail rows it lists. Each
 * detail row also carries its own purchase_id field.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using UnityEngine;
	using MiniJSON;
	using UnityEngine.Networking;

	public class Map52_purchaseDetailList
	{
		public int purchase_detail_id;
		public int purchase_id;
		public int asset_category_id;
		public int asset_id;
		public int pay_number;
		/// <summary>
		/// pay_number and free_number are kept as two separate counts, and nothing here adds them
		/// together.
		/// </summary>
		public int free_number;
	}
	public class Map52_purchaseList
	{
		public int purchase_id;
		public int product_type;
		public string product_title;
		public string title_color;
		public string product_id;
		public int tier_ver;
		public int tier;
		/// <summary>
		/// priority, display_type and limit_count are plain ints with no range checks, so zero is
		/// their starting value.
		/// </summary>
		public int priority;
		public int display_type;
		public int limit_count;
		public string description;
		public string image_path;
		public string thumbnail_path;
		/// <summary>
		/// The list starts empty rather than null, so it can be iterated without a check.
		/// </summary>
		public List<Map52_purchaseDetailList> purchaseDetailList = new List<Map52_purchaseDetailList>();
	}
}

/*
 * Has the same ids and pay and free counts as Map92_purchaseDetailList, plus three post_asset
 * category, id and number fields.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	// 購入詳細
	public class Map78_purchaseDetailList
	{
		public int purchase_detail_id;
		public int purchase_id;
		public int asset_category_id;
		public int asset_id;
		public int pay_number;
		public int free_number;
		public int post_asset_category_id;
		public int post_asset_id;
		public int post_asset_number;
	}
}

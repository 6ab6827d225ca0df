/*
 * Plain data holder for one exchange item category, created empty or copied field by field from an
 * ExchangeItemCategoryInfo.
 */
namespace SELLEVIK.Chopin
{
	public class CpExchangeItemCategoryDetailInfo
	{
		public CpExchangeItemCategoryDetailInfo()
		{
			TitleText = string.Empty;
			ThumbPath = string.Empty;
		}

		/// <summary>
		/// Runs the default constructor first, so both strings start empty before the fields are
		/// copied.
		/// </summary>
		public CpExchangeItemCategoryDetailInfo(ExchangeItemCategoryInfo category_info) : this()
		{
			// 各パラメータをセットする
			CategoryId = category_info.exchange_category_id;
			JobId = category_info.job_id;
			TitleText = category_info.title;
			ThumbPath = category_info.thumb_path;
		}

		public int CategoryId { get; set; }

		public int JobId { get; set; }

		public string TitleText { get; set; }

		public string ThumbPath { get; set; }
	}
}

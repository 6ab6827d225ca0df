/*
 * Fetches purchase balloon data and converts it into PurchaseData and PurchaseDetailData lists.
 * DoRequest only forwards the decoded response. Convert then maps the one balloon record to a
 * one-item purchase list and each of its detail entries to a detail item.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class PurchaseBalloonClient
	{
		public PurchaseBalloonClient()
		{
		}

		/// <summary>課金吹き出し情報取得</summary>
        public void DoRequest(System.Action <PurchaseBalloonDataResponse> callback)
        {
			GenericClient<PurchaseBalloonDataRequest, PurchaseBalloonDataResponse>.DoRequest (( PurchaseBalloonDataRequest request ) => {
			},( PurchaseBalloonDataResponse response ) => {
				if (callback != null) { callback (response); }
			});
		}

		/// <summary>
		/// Both ref arguments are replaced with new lists rather than appended to, so anything they
		/// held before is dropped. With three detail entries the result is one purchase item and
		/// three detail items; an empty detail list yields an empty detail result.
		/// </summary>
		public void Convert(PurchaseBalloonDataResponse response_data, ref List<PurchaseData> purchace_data_list, ref List<PurchaseDetailData> purchase_detail_data_list)
		{
			List<PurchaseData> purchase_data_list = new List<PurchaseData>();
			List<PurchaseDetailData> details = new List<PurchaseDetailData>();

			purchase_data_list.Add( new PurchaseData(){
				PurchaseId					= response_data.purchaseBalloonData.purchase_id,
				ProductTitle				= response_data.purchaseBalloonData.product_title,
				ProductId					= response_data.purchaseBalloonData.product_id,
				PurchaseBonusId				= response_data.purchaseBalloonData.purchase_bonus_id,
				Description					= response_data.purchaseBalloonData.description,
				ImagePath					= response_data.purchaseBalloonData.image_path,
				ThumbnailPath				= response_data.purchaseBalloonData.thumbnail_path,
				TitleColor					= response_data.purchaseBalloonData.title_color,
			});

			response_data.purchaseBalloonData.purchaseDetailList.ForEach((Map50_purchaseDetailList detail_data) => {
				details.Add( new PurchaseDetailData() 
				{ 
					PurchaseId					= detail_data.purchase_id,
					PayNumber					= detail_data.pay_number,
					FreeNumber					= detail_data.free_number,
				});
			});

			purchace_data_list				= purchase_data_list;
			purchase_detail_data_list		= details;
		}
	}
}

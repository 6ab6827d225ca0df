/*
 * Receives the list of CpPurchaseProductData on success, or a CpPurchaseModuleStatusCode and a
 * message on failure.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 商品情報取得の結果を受け取るインターフェース
    /// </summary>
    public interface ICpRequestProductsListener
    {
        void OnRequestProductsSuccess(List<CpPurchaseProductData> productDataList);
        void OnRequestProductsError(CpPurchaseModuleStatusCode statusCode, string error_message);
    }
}

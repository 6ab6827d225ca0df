/*
 * Status codes a purchase module reports; the underlying type is byte, so every value must fit in
 * 0 to 255.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 課金モジュールのステータスコード
    /// </summary>
    public enum CpPurchaseModuleStatusCode : byte
    {
        PurchaseSuccess = 0,
        PurchaseCancel = 1,
        /// <summary>
        /// Error codes start at 100, leaving 0 and 1 for success and cancel; no member has the
        /// value 101.
        /// </summary>
        ServerStartConnErr = 100,
        PurchaseErr = 102,
        ConsumeErr = 103,
        ServerCommitConnErr = 104,
        PurchaseStartErr = 105,
        PurchaseStartAgeErr = 106,
        RequestProductsErr = 107,
        RetryTranCheckErr = 108,
        RetryPurchaseNotExistErr = 109,
        NotMatchPurchaseData = 110,
        ServerCancelConnErr = 111,
        RetryIdReissueErr = 112,
        DaltalorDuplicationErr = 113,
        BillingFuncLimitError = 114,
        ServerPurchaseInquiryErr = 115,
        RetryRequestProductsErr = 116,
        RetryPurchaseStartAgeErr = 117,
        RetryServerStartConnErr = 118,
    }
}

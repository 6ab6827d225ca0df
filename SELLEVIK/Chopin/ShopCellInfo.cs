/*
 * Builds the display data for one shop cell from a product's shop data, its purchase details and
 * its price data. Unlike JemPurchaseInfo, it keeps the passed references as they are, including
 * null, and its read-only properties guard against null instead. Names and colors then come back
 * null and the crystal count 0; when no price data is given, the price is 0 and the price string
 * is empty.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チャージ購入情報
    /// </summary>
    public class ShopCellInfo
    {
        private readonly List<PurchaseDetailData> details_;
        private readonly CpPurchaseProductData    p_data_;

        //==============================================================================
        // Constructor
        //==============================================================================
        public ShopCellInfo(PurchaseData shop_data, List<PurchaseDetailData> details, CpPurchaseProductData data, bool buy_flag)
        {
            p_data_           = data;
            PurchaseData      = shop_data;
            details_          = details;
            PriceString       = string.Empty;
            if(p_data_ != null)
            {
                try
                {
                    // As in JemPurchaseInfo, only FormatException is caught, which leaves Price at
                    // 0 while PriceString is still filled in from the price data.
                    Price = Convert.ToInt32(p_data_.PriceNumber);
                }
                catch (FormatException)
                {
                    // そのまま初期値を返却
                }
                PriceString = p_data_.Price;
            }
            BuyFlag = buy_flag;
        }

        //==============================================================================
        // Propaties
        //==============================================================================
        public PurchaseData PurchaseData { get; private set; }
        /// <summary>
        /// Counts only the first detail entry, as paid plus free: PayNumber 100 and FreeNumber 20
        /// give 120. Later entries are ignored, and a null or empty list gives 0.
        /// </summary>
        public int          CrystalNum  { get { return details_ != null && details_.Count > 0? details_[0].PayNumber + details_[0].FreeNumber : 0; } }
        public int          Price       { get; private set; }
        public string       PriceString { get; private set; }
        public bool         BuyFlag     { get; private set; }
        public string       ItemName        { get { return PurchaseData != null ? PurchaseData.ProductTitle : null; } }
        public string       TitleColorCode  { get { return PurchaseData != null ? PurchaseData.TitleColor : null; } }
        public string       ThumbPath       { get { return PurchaseData != null ? PurchaseData.ThumbnailPath : null; } }
    }
}

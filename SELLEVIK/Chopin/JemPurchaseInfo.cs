/*
 * Holds one chargeable product's shop data together with its price, both as an integer and as a
 * display string, plus a purchase flag. Both constructors substitute new default objects for
 * missing data, so PurchaseData and the product data field are non-null after construction.
 */
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チャージ購入情報
    /// </summary>
    public class JemPurchaseInfo
    {
        private readonly CpPurchaseProductData purchase_product_data_;

        //==============================================================================
        // Constructor
        //==============================================================================
        public JemPurchaseInfo()
        {
            purchase_product_data_ = new CpPurchaseProductData();
            PurchaseData = new PurchaseData();
            PriceString = purchase_product_data_.Price;
        }

        public JemPurchaseInfo(PurchaseData shop_data, CpPurchaseProductData purchase_product_data, bool buy_flag)
        {
            purchase_product_data_ = purchase_product_data ?? new CpPurchaseProductData();
            PurchaseData = shop_data ?? new PurchaseData();
            PriceString = string.Empty;
            try
            {
                // Only FormatException is caught: if PriceNumber cannot be read as a number, Price
                // keeps its default of 0 while PriceString still gets the display price. Any other
                // exception from the conversion reaches the caller.
                Price = Convert.ToInt32(purchase_product_data_.PriceNumber);
            }
            catch (FormatException)
            {
                // そのまま初期値を返却
            }

            PriceString = purchase_product_data_.Price;
            BuyFlag = buy_flag;
        }

        //==============================================================================
        // Propaties
        //==============================================================================
        public PurchaseData PurchaseData { get; private set; }
        public int Price { get; private set; }
        public string PriceString { get; private set; }
        public bool BuyFlag { get; private set; }
    }
}

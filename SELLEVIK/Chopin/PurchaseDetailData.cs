namespace SELLEVIK.Chopin
{
    /// <summary>ショップ購入明細</summary>
    public class PurchaseDetailData
    {
        //=================================================================================
        // Construct
        //=================================================================================
        public PurchaseDetailData()
        {
        }

        //=================================================================================
        // Propaties
        //=================================================================================
        /// <summary>パーチェスID</summary>
        public int  PurchaseId    { get; set; }
        /// <summary>支払い数</summary>
        public int  PayNumber     { get; set; }
        /// <summary>無料分数</summary>
        public int  FreeNumber    { get; set; }
    }
}

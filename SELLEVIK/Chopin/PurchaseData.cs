/*
 * A plain data holder for one shop product's layout and store information. The constructor sets
 * every string property to an empty string, so readers get "" rather than null unless a caller
 * later assigns null; the two integer ids start at 0.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>パーチェスデータ</summary>
    public class PurchaseData
    {
        //===================================================================================
        // Constructs
        //===================================================================================
        public PurchaseData()
        {
            Description     = string.Empty;
            ProductTitle    = string.Empty;
            ProductId       = string.Empty;
            ImagePath       = string.Empty;
            ThumbnailPath   = string.Empty;
            // ShopCellInfo.TitleColorCode hands out this value, so a default-constructed instance
            // yields an empty color string rather than null.
            TitleColor      = string.Empty;
        }

        //===================================================================================
        // Propaties
        //===================================================================================
        /// <summary>(レイアウト情報)ショップ登録id</summary>
        public int     PurchaseId           { get; set; }
        /// <summary>(レイアウト情報)説明文</summary>
        public string  Description          { get; set; } 
        /// <summary>(レイアウト情報)商品タイトル</summary>
        public string  ProductTitle         { get; set; }
        /// <summary>ApplePayment製品ID</summary>
        public string  ProductId            { get; set; } 
        public int     PurchaseBonusId      { get; set; }
        /// <summary>(レイアウト情報)商品用バナー追加情報</summary>
        public string  ImagePath            { get; set; }
        /// <summary>サムネイル画像URL</summary>
        public string  ThumbnailPath        { get; set; }
        /// <summary>タイトルの文字色</summary>
        public string  TitleColor           { get; set; }
    }
}

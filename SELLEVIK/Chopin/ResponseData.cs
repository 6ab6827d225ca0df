namespace SELLEVIK.Chopin
{
    /// <summary>見習い情報</summary>
    public class BeginnerInfo
    {
        /** 見習い名 */
        public string name;
        /** 見習いランク */
        public int rank;
        /** マックスランク */
        public int max_rank;
    }

    /// <summary>汎用タイプアセットダウンロード情報</summary>
    public class AssetDownloadInfo
    {
        /** ダウンロードURL */
        public string url;
        /** アセットハッシュ値 */
        public string hash;
    }
}

/*
 * Receives overall download progress as a rate and the final result of the whole download.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アセットダウンロード全体の進行を受け取るインターフェース
    /// </summary>
    public interface ICpAssetDownloadManagerListener
    {
        void OnProgressAll(double progress_rate);
        void OnCompleteAll(CpAssetDownloadManager.RESULT_TYPE result);
    }
}

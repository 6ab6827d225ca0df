namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 各種のゲームデータの読み込みのイベントを受け取るのインターフェース。
    /// </summary>
    public interface ICpGameDataLoadListener
    {
        /// <summary>
        /// 全体の読み込みの進行状況を通知します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="count">何個目かを表します。</param>
        /// <param name="max">何種類あるかを表す。</param>
        void OnProgress( object sender, int count, int max, CpGameDataLoadBase.LOAD_STATE load_state );

        /// <summary>
        /// １つのデータの読み込みの進行状況を通知します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="progress_rate">進行状況を百分率で表す</param>
        /// <param name="load_state"></param>
        void OnSingleProgress( object sender, double progress_rate, CpGameDataLoadBase.LOAD_STATE load_state );

        /// <summary>
        /// データ読み込みの全体が完了した事を通知します。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="result"> 読み込みが完了したか否かを表します。</param>
        void OnComplete( object sender, CpGameDataLoadBase.RESULT_TYPE result );

    }
}

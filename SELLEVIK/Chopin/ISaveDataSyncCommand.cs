namespace SELLEVIK.Chopin
{
    /// <summary>
    /// セーブデータ保存（同期）のコマンドクラスインターフェースです。
    /// </summary>
    public interface ISaveDataSyncCommand
    {
        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <param name="complete_callback">処理完了コールバック</param>
        void Execute(System.Action<bool, string, object> complete_callback);
    }
}

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// GameInitRequestの結果が返ってきます。
    /// </summary>
    public interface ICpGameInitClientListener
    {
        /// <summary>
        /// GameInitResponseの完了通知を受け取ります。
        /// </summary>
        void OnGameInitResponse(CpWWWResponse.RESULT_TYPE result_type, GameInitResponse response);
    }
}

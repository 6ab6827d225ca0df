namespace SELLEVIK.Chopin
{
    /// <summary>
    /// DaltalorBridgeRequestの結果が返ってきます。
    /// </summary>
    public interface ICpDaltalorBridgeClientListener
    {
        /// <summary>
        /// DaltalorBridgeResponseの完了通知を受け取ります。
        /// </summary>
        void OnDaltalorBridgeResponse(CpWWWResponse.RESULT_TYPE result_type, DaltalorBridgeResponse response);
    }
}

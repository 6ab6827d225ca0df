using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// TimeReaderRequestの結果が返ってきます。
    /// </summary>
    public interface ICpTimeReaderClientListener
    {
        /// <summary>
        /// TimeReaderResponseの完了通知を受け取ります。
        /// </summary>
        void OnTimeReaderResponse(CpWWWResponse.RESULT_TYPE result_type, DateTime response);
    }
}

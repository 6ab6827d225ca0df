using System;

namespace SELLEVIK.Chopin.Core
{
    /// <summary>
    /// リソースイベントリスナー
    /// </summary>
    public interface ICpResourceEventListener
    {
        /// <summary>
        /// リソースが読み込みが終了した際に呼ばれます。
        /// </summary>
        void OnResourceLoadSuccess(Object resource, object user_data);

        /// <summary>
        /// リソースが読み込みが失敗した際に呼ばれます。
        /// </summary>
        void OnResourceLoadFailed(string uri, object user_data);
    }
}

using UnityEngine;

namespace SELLEVIK.Chopin.Audio
{
    /// <summary>
    /// CpAudioManagerにより操作された結果が返ってきます。
    /// </summary>
    public interface ICpAudioManagerListener
    {
        /// <summary>ロード成功時に呼ばれます。</summary>
        /// <param name="audio_name">オーディオ名</param>
        /// <param name="user_data">任意のユーザーデータ</param>
        void OnAudioLoadSuccess(string audio_name, object user_data);

        /// <summary>ロード失敗時に呼ばれます。</summary>
        /// <param name="uri">リソースパス</param>
        /// <param name="user_data">任意のユーザーデータ</param>
        void OnAudioLoadFailed(string uri, object user_data);
    }
}

using SELLEVIK.Chopin.Core;

using UnityEngine;

namespace SELLEVIK.Chopin.Audio
{
    /// <summary>
    /// Receives play and stop notices from a CpAudioController.
    /// </summary>
    public interface ICpAudioListener
    {
		/// <summary>
		/// 音声の再生時的タイミングで呼ばれるハンドラ
		/// </summary>
		/// <param name="controller"></param>
		void OnAudioPlay(CpAudioController controller);

		/// <summary>
		/// 音声の停止タイミングで呼ばれるハンドラ
		/// </summary>
		/// <param name="controller"></param>
		void OnAudioStop(CpAudioController controller);
    }
}

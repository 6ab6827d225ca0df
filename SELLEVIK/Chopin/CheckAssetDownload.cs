/*
 * Raises the downloader worker count from the one set in Initialize to
 * GenericClientSettings.DownloadWorkerMaxCnt. It then closes the header and footer and pushes
 * TutorialAssetDownloadCheck with a null parameter.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/** アセットダウンロード確認 */
		private class CheckAssetDownload : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;
				fsm_.GetDownloadManager().ChangeDownloaderWorkerCnt( GenericClientSettings.DownloadWorkerMaxCnt );
				fsm_.GetHeader().Close();
				fsm_.GetFooter().Close();
				fsm_.PushTutorialScene( "TutorialAssetDownloadCheck", null );
			}
		}
	}
}

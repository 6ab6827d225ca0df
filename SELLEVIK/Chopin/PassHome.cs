/*
 * Pushes Home with the PassHome tutorial type. Its -1 exit leads to ResumeTutorial, which picks
 * where to resume.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		private class PassHome : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpFirstTutorialSceneFsm fsm = Owner as CpFirstTutorialSceneFsm;
				fsm.PushTutorialScene( "Home", CpHomeSceneFsm.CpTutorialType.PassHome );
			}

			public override void Exit()
			{
			}
		}

	}

}

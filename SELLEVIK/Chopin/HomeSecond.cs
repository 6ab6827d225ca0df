/*
 * Fades out, then pushes Home with SecondVisit. The fade callback forwards straight to
 * OnComplete_TutorialProgressSave, which does the push without any progress request.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/** 「ホーム(２回目)」シーンへ */
		private class HomeSecond : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_     = Owner as CpFirstTutorialSceneFsm;
				
				fsm_.FadeOut( OnComplete_FadeOut );
			}

			public override void Exit()
			{
			}

			private void OnComplete_FadeOut()
			{
                OnComplete_TutorialProgressSave();
            }
            private void OnComplete_TutorialProgressSave()
            {
				fsm_.PushTutorialScene( "Home", CpHomeSceneFsm.CpTutorialType.SecondVisit );
			}
		}
	}

}

/*
 * Fades out and, in the fade callback, pushes Home with ThirdVisit. Its -1 exit leads to
 * ChangeAbility.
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
		/** 「ホーム(３回目)」シーンへ */
		private class HomeThird : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_     = Owner as CpFirstTutorialSceneFsm;

                fsm_.FadeOut( () => {
                    fsm_.PushTutorialScene( "Home", CpHomeSceneFsm.CpTutorialType.ThirdVisit );
                }); 
			}

			public override void Exit()
			{
			}
		}
	}

}

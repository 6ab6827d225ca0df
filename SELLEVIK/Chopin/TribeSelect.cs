/*
 * Pushes the TribeSelect scene with no parameter. On Exit it shows a transparent loading overlay
 * before LoadSaveData, the next state, begins.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/** 種族選択 */
		private class TribeSelect : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase
		{
			CpFirstTutorialSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFirstTutorialSceneFsm;
				fsm_.PushTutorialScene( "TribeSelect", null );
            }

			public override void Exit()
			{
                fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading );
			}
		}
	}

}

/*
 * Pushes BootCharacterCreate through PushScene directly rather than PushTutorialScene, so no
 * finish callbacks are added and CurrentPushSceneName is left unchanged. The scene reports
 * completion through CompleteCallback, which sends Finished and moves the machine to
 * CheckCharacterCreateNext.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		/** キャラクター作成 */
		private class CharacterCreate : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpFirstTutorialSceneFsm fsm = Owner as CpFirstTutorialSceneFsm;

				CpBootCharacterCreateScene.SceneStartParameter param = new CpBootCharacterCreateScene.SceneStartParameter();
				param.CompleteCallback = Complete_BootCharacterCreate;

				fsm.PushScene( "BootCharacterCreate", param, false );
			}

			void Complete_BootCharacterCreate()
			{
				Fsm.SendEvent( (byte)StateEvent.Finished );
			}
		}
	}
}

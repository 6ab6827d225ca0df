/*
 * Handles the back button on world select by leaving the quest scene. It plays the cancel sound
 * and closes the title panel, then after the fade-out releases the canvases and starts the home
 * scene.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class BackWorldSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				fsm.PlaySE(CpSoundEnum.kCancelSoundId);

				fsm.SceneTitleBinderScript.Close();

				fsm.FadeOut(() =>
				{
					// ホームシーンへ
					fsm.ReleaseCanvas();

					fsm.StartScene(CpChopinGameRoot.kHomeSceneName);
				}, false);
			}
		}
	}
}

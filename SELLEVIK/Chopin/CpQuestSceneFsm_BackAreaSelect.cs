/*
 * Handles the back button on area select by playing the cancel sound and blocking input. Once the
 * clouds close, it hides the area map and area ship and returns to WorldSelect, which reopens the
 * clouds and re-enables input.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class BackAreaSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				fsm.PlaySE(CpSoundEnum.kCancelSoundId);

				fsm.EventSystem.enabled = false;

				fsm.CloudTransition.StartCloseAnimation(() =>
				{
					fsm.AreaMap.Close();

					fsm.ShipArea.gameObject.SetActive(false);

					Fsm.SendEvent((int)StateEvent.ToWorldSelect);
				});
			}
		}
	}
}

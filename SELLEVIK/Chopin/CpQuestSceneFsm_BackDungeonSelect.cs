/*
 * Handles the back button on dungeon select: plays the cancel sound, closes the dungeon UI and
 * returns to AreaSelect, whose map is still open so it simply rebinds input.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class BackDungeonSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				fsm.PlaySE(CpSoundEnum.kCancelSoundId);

				fsm.DungeonSelectUi.Close();

				Fsm.SendEvent((int)StateEvent.ToAreaSelect);
			}
		}
	}
}

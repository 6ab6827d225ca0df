/*
 * Handles the back button on event dungeon select. It closes the dungeon UI and sends
 * ToAreaSelect, which leads to EventAreaSelect, where the event area UI closed earlier is rebuilt.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class BackEventDungeonSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				fsm.PlaySE(CpSoundEnum.kCancelSoundId);

				fsm.EventDungeonSelectUi.Close();

				Fsm.SendEvent((int)StateEvent.ToAreaSelect);
			}
		}
	}
}

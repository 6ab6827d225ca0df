/*
 * Handles the back button on event area select by playing the cancel sound and switching the
 * category to NORMAL, so QuestCategoryChange resumes the normal branch at its last depth.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class BackEventAreaSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				fsm.PlaySE(CpSoundEnum.kCancelSoundId);

				Fsm.SendEvent((int)StateEvent.ChangeCategory, EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL);
			}
		}
	}
}

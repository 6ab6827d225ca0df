/*
 * Pushes the recovery medicine scene. Its completion callback returns to DungeonSelect for the
 * NORMAL category and to EventDungeonSelect otherwise.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class StaminaRecovery : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var fsm = this.Owner as CpQuestSceneFsm;

				CpRecoveryMedicineUseFsm.CpSceneStartInfo parameter = new CpRecoveryMedicineUseFsm.CpSceneStartInfo();
				parameter.CompleteCallback = () =>
				{
					if(fsm.CurrentQuestCategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL)
					{
						Fsm.SendEvent((int)StateEvent.ToDungeonSelect);
					}
					else
					{
						Fsm.SendEvent((int)StateEvent.ToEventDungeonSelect);
					}
				};
				fsm.PushScene(CpChopinGameRoot.kRecoveryMedicineUseSceneName, parameter);
			}
		}
	}
}

/*
 * Pushes the quest detail scene for the selected dungeon, taken from the normal or the event
 * selection. Its cancel callback returns to the matching dungeon select. During the tutorial it
 * instead requests the JobQuestSelect progress step and fades out into CompleteTutorialCallback.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class Detail : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				var parameter = new CpQuestDetailScene.SceneParameter();

				// VALOR is stored as NORMAL by the category setter, so valor quests read the
				// normal selection here.
				if(fsm.CurrentQuestCategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL)
				{
					parameter.SelectedDungeonId = fsm.SelectedData.DungeonData.WorldDungeonId;
				}
				else
				{
					parameter.SelectedDungeonId = fsm.EventSelectedData.DungeonData.WorldDungeonId;
				}

				parameter.CancelCallback = (result) =>
				{
					// チュートリアルならば状態を保存して、チュートリアル完了コールバックへ
					if(!fsm.GetGameMain().UserInfo.IsFinishedTutorial)
					{
						fsm.TutorialProgressFsm.Request(TutorialProgress.JobQuestSelect);
						fsm.FadeOut(fsm.CompleteTutorialCallback, false);
					}
					else
					{
						if(fsm.CurrentQuestCategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL)
						{
							Fsm.SendEvent((int)StateEvent.ToDungeonSelect);
						}
						else
						{
							Fsm.SendEvent((int)StateEvent.ToEventDungeonSelect);
						}
					}
				};

				fsm.PushScene(CpChopinGameRoot.kQuestDetailSceneName, parameter);
			}
		}
	}
}

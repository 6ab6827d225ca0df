/*
 * Unlock checks for the event branch. NORMAL and EVENT categories pass straight through. For the
 * JOB category during the tutorial, a job-specific tutorial popup is shown before Finished moves
 * on to CheckNewEventArea; other cases pass through.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class CheckUnlockOnEventArea : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			//最初のクエスト「遭遇戦」クリアしてからジョブクエストクラスチェンジアイコンをポップアップするタイミング
			private readonly string kTutorialPopupJobKey = "UNLOCK_JOBQUEST_BUTTON_{0}";

			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				if(fsm.CurrentQuestCategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL || fsm.CurrentQuestCategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.EVENT)
				{
					Fsm.SendEvent((int)StateEvent.Finished);

					return;
				}

				//ジョブアイコンイベント

				//ジョブアイコンをクリック/タップ時に表示
				if(fsm.CurrentQuestCategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.JOB && !fsm.GetGameMain().UserInfo.IsFinishedTutorial)
				{
					// Stops any pending skip so navigation waits behind the popup.
					fsm.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;

					fsm.ShowTutorialPopup(string.Format(kTutorialPopupJobKey, fsm.GetGameMain().UserInfo.CurrentCharacter.MainJob.JobId), () =>
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					});
					return;
				}

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}

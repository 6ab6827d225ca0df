/*
 * After the normal area map opens, presents the VALOR unlock once. When its unlock is pending, the
 * flag is set, the flags are saved and the tutorial popup is shown; Finished then moves on to
 * CheckNewArea. Without a pending unlock, Finished is sent at once.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class CheckUnlockOnArea : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				CpUserInfo user_info = fsm.GetGameMain().UserInfo;

				CpQuestSceneFsm.DungeonClearedUnlockEventData unlock_event_data = new CpQuestSceneFsm.DungeonClearedUnlockEventData();

				//VALOR解放条件のクエストを初クリア後にVALOR解放
				if(fsm.CheckDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY.QUEST_VALOR, out unlock_event_data))
				{
					// Stops any pending skip so navigation waits behind the popup.
					fsm.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;

					// The flag is set before saving, so SaveEventFlg's retry sends it as well.
					CpGameEventFlagAccessor.SetFlag(unlock_event_data.EventFlagKey, true);

					fsm.SaveEventFlg(() =>
					{
						fsm.ShowTutorialPopup(unlock_event_data.TutorialPopupKey, () => 
						{
							Fsm.SendEvent((int)StateEvent.Finished);
						});
					});
					return;
				}

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}

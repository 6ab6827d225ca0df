/*
 * Runs two one-shot unlocks after a normal dungeon list opens, checked in order; the first that
 * applies handles this pass. The lobby unlock sets its flag, saves it and shows a tutorial popup.
 * The faith unlock fetches the initial faith set and imports it into the user info, then sets the
 * flag, saves it and shows its popup. Both end with Finished, which moves on to CheckNewDungeon.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class CheckUnlockOnDungeon : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			//チュートリアルクエスト「ロビー」をクリア後にロビー選択導線（画面スライドアニメーション）解放
			private readonly int kTutorialLobbyAreaId = 0;
			private readonly string kTutorialLobbyKey = "TUTORIAL_QUEST_LOBBY";
			private readonly string kTutorialLobbyPopupKey = "TUTORIAL_QUEST_LOBBY";

            public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				CpUserInfo user_info = fsm.GetGameMain().UserInfo;

				// チュートリアルロビーの導線UNLOCK
				if(fsm.SelectedData.AreaData.AreaId == kTutorialLobbyAreaId && !CpGameEventFlagAccessor.GetFlag(kTutorialLobbyKey))
				{
					// Stops any pending skip so navigation waits behind the popup.
					fsm.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;

					CpGameEventFlagAccessor.SetFlag(kTutorialLobbyKey, true);

					fsm.SaveEventFlg(() =>
					{
						fsm.ShowTutorialPopup(kTutorialLobbyPopupKey, () => 
						{
							Fsm.SendEvent((int)StateEvent.Finished);
						});
					});

					return;
				}

				CpQuestSceneFsm.DungeonClearedUnlockEventData unlock_event_data = new CpQuestSceneFsm.DungeonClearedUnlockEventData();

				//FAITH解放条件のクエストをクリアしたらFAITH解放
				if(fsm.CheckDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY.QUEST_FAITH_ENTER, out unlock_event_data))
				{
					fsm.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;

					// A loading overlay covers the faith request; the response handler hides it.
					fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

					// クエストクリアで表示するポップアップ
					var execute_faith_popup = new System.Action(() =>
					{
						CpGameEventFlagAccessor.SetFlag(unlock_event_data.EventFlagKey, true);

						fsm.SaveEventFlg(() => 
						{
							fsm.ShowTutorialPopup(unlock_event_data.TutorialPopupKey, () => { Fsm.SendEvent((int)StateEvent.Finished); });
						});
					});

					GenericClient<GetInitialFaithSetRequest, GetInitialFaithSetResponse>.DoRequest((request) => {}, (response) =>
					{
						fsm.GetCommonLoading().Hide();

						if(response.result != 0)
						{
							// On a server error the message is shown first, and the flag, save and
							// popup sequence still runs afterwards, without importing faith data.
							fsm.ShowCommonPopS1Btn(response.detail, execute_faith_popup);
						}
						else
						{
							// キャラクターの信頼度データを格納する。
							user_info.CurrentCharacter.ImportCharacterFaith(CpUserInfo.DeserializeJson(response.CharacterFaith));

							// 服装装備の所持品を格納する。
							user_info.FaithSetContainer.ImportFromJSON(CpUserInfo.DeserializeJson(response.ClosetFaithContainer));

							execute_faith_popup.Invoke();
						}
					});
					return;
				}

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}

/*
 * Runs three one-shot unlock checks on the world map in priority order, and the first that applies
 * ends this pass. When the user level qualifies, the auxiliary equipment popup offers a jump to
 * the character set scene. After QUEST_125 is cleared, a two-button sub-job popup either jumps
 * there or returns. After QUEST_122 is cleared, a popup precedes the dimension opening animation.
 * Each sets its flag and saves before showing anything; the jump paths leave the scene instead of
 * sending Finished.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class CheckUnlockOnWorld : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				CpUserInfo user_info = fsm.GetGameMain().UserInfo;

				//ユーザーレベルが条件を満たしたらサブ武器装備解放ポップアップを表示
				if(UserEnhanceTablePeer.CheckMeetConditions(user_info.UserLv.Value, EnumDefine.USER_ENHANCE_ASSET_CATEGORY.SUPPORT_EQUIP) && !CpGameEventFlagAccessor.GetFlag(kUnlockAuxequipEventFlagKey))
				{
					fsm.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;

				    // The flag is set before saving, so SaveEventFlg's retry sends it as well.
				    CpGameEventFlagAccessor.SetFlag(kUnlockAuxequipEventFlagKey, true);

				    fsm.SaveEventFlg(() =>
				    {
				      	//引数共
				        string flagKey = kUnlockAuxequipEventFlagKey;
				        System.Action okCallback = () => 
				        {
				        	// The OK button leaves for the character set scene, opened directly on
				        	// auxiliary equipment through the flag in the start dictionary.
				        	fsm.FadeOut(() =>
	                		{
		                        // キャラクター編成 へ遷移
		                        fsm.StartScene(CpChopinGameRoot.kCharacterSetSceneName, new System.Collections.Generic.Dictionary<string, object>
	                        	{
	                          		{CpCharacterSetSceneFsm.kAuxiliaryEquipmentSceneDirectCallKey, true}
	                        	});
	                      	}, false);
				        };
				        string okButtonLabel = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_UNLOCK_AUXEQUIP_BTN_LABEL);

				        //**********************表示
				        fsm.ShowTutorialPopup(flagKey, okCallback, false, okButtonLabel);
				    });
				    return;
				}

				CpQuestSceneFsm.DungeonClearedUnlockEventData unlock_event_data = new CpQuestSceneFsm.DungeonClearedUnlockEventData();

				//「始まりの村」をクリア後に「ジョブ変更」UIをアイコン化&ジョブメニュー解放
				if(fsm.CheckDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY.QUEST_125, out unlock_event_data))
				{
					fsm.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;

					// Setting the flag before the save means the popup is not shown again even if
					// the player cancels it.
					CpGameEventFlagAccessor.SetFlag(unlock_event_data.EventFlagKey, true);

					fsm.SaveEventFlg(() =>
					{
						fsm.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_UNLOCK_SUBJOB_TITLE), TextTablePeer.GetText(TextTablePeer.KEY.QUEST_UNLOCK_SUBJOB_TEXT),
							() =>
							{	// Okボタンを押された際のコールバック
								fsm.FadeOut(() =>
	                			{
		                          	// キャラクター編成 へ遷移
		                          	fsm.StartScene(CpChopinGameRoot.kCharacterSetSceneName, new System.Collections.Generic.Dictionary<string, object>
		                          	{
		                            	{CpCharacterSetSceneFsm.kChangeSubJobSceneDirectCallKey, true}
		                          	});
		                        }, false);
							}, 
							() =>
							{	// キャンセルボタンを押された際のコールバック
								Fsm.SendEvent((int)StateEvent.Finished);
							});
					});
					return;
				}

				//「ディメンション解放」クエスト「新たな時空」を初クリア後にポップアップ
				if(fsm.CheckDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY.QUEST_122, out unlock_event_data))
				{
					fsm.SkipType = CpQuestSceneFsm.SKIP_TYPE.NONE;

					CpGameEventFlagAccessor.SetFlag(unlock_event_data.EventFlagKey, true);

					fsm.SaveEventFlg(() =>
					{
						// Reuses the new-item popup template with a single name line.
						fsm.ShowCommonPopS1Btn(string.Format(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23025), string.Format("{0}\n", TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23026))), 
						() =>
						{
							// 演出中は入力を無効にする
							fsm.EventSystem.enabled = false;
							fsm.WorldMap.OpenQuestDimension(() =>
							{
								fsm.EventSystem.enabled = true;
								Fsm.SendEvent((int)StateEvent.Finished);
							});
						});
					});

					return;
				}

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}

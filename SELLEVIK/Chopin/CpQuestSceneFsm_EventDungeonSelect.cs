/*
 * Event dungeon selection state. On first entry, while the UI is closed, it builds the selected
 * area's dungeon list, cleared ids and flag-new entries. It also looks up a ranking banner for the
 * area and, during the tutorial, the job's first dungeon. It then sets up the UI with the
 * conditions from GetEventDungeonConditions, opens it and sends CheckNewDungeon. On re-entry it
 * continues a skip or binds the dungeon, reward, ranking, stamina, category and back handlers,
 * which Exit unbinds.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;

	public partial class CpQuestSceneFsm
	{
		protected class EventDungeonSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;
			/// <summary>
			/// Banner found by TryGetBannerData for the selected area, and sent as the transition
			/// parameter to Ranking.
			/// </summary>
			private BannerTable.BannerData ranking_data_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				CpMasterData master_data = fsm_.GetMasterData();
				CpGameMain game_main = fsm_.GetGameMain();

				fsm_.CurrentEventQuestTreeState = QuestTreeState.Dungeon;

				if(!fsm_.EventDungeonSelectUi.IsOpened)
				{
					var select_area_data = fsm_.EventSelectedData.AreaData;

					var dungeon_data_list = master_data.GetSelectableWorldDungeonDataList(select_area_data.WorldAreaId, select_area_data.ViewType);

					var cleard_id_list = master_data.FilterClearedWordDungeonList(dungeon_data_list).Select(dungeon_data => dungeon_data.WorldDungeonId).ToList();

					// A dungeon counts as new only when its UNLOCK_NEW_QUEST flag exists and is
					// false; a missing key excludes it.
					fsm_.NewEventDungeonList = dungeon_data_list.Where(dungeon_data =>
					{
						var set = false;

						if(!CpGameEventFlagAccessor.TryGetFlag(string.Format(fsm_.kUnlockNewDungeonKey, dungeon_data.WorldDungeonId), out set))
						{
							return false;
						}

						return !set;
					}).ToList();

					var ranking_exists = WorldAreaTablePeer.TryGetBannerData(select_area_data.WorldId, select_area_data.AreaId, out ranking_data_);

					// Stays 0 outside the tutorial; during the tutorial it names the dungeon the
					// mask points at.
					var first_view_world_dungeon_id = 0;

					// 初回起動時は最初のクエストを許可する
					if(!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
					{
						first_view_world_dungeon_id = CpFirstTutorialSceneFsm.JobQuestData.GetSelectableWorldData(fsm_.GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value).WorldDungeonId;
					}

					fsm_.EventDungeonSelectUi.SetUp(select_area_data, dungeon_data_list, cleard_id_list, fsm_.EventDungeonConditionDataDic, game_main.UserInfo.StaminaInfo, ranking_exists ,
						() => {
							if(!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
							{
								// スクロール不可にして、マスクを表示
								fsm_.EventDungeonSelectUi.SetEnableScroll(false);

								// 表示中のマスクをダンジョン選択用に切り替える
								var mask_fsm = UnityEngine.Object.FindObjectOfType<CpTutorialMaskFsm>();
								mask_fsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData(128, false, null, false, null, (CpTutorialMaskBack black_mask) =>
								{
									// 最初に進めるダンジョンセルの場所をマスクの場所にする
									var dungeon_cell_rt = fsm_.EventDungeonSelectUi.GetDungeonCell(first_view_world_dungeon_id).GetComponent<UnityEngine.RectTransform>();

									var object_pos = UnityEngine.RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, new UnityEngine.Vector3(dungeon_cell_rt.position.x, dungeon_cell_rt.position.y, dungeon_cell_rt.position.z));

									UnityEngine.Vector2 mask_pos = UnityEngine.Vector2.zero;
									UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(black_mask.GetComponent<UnityEngine.RectTransform>(), object_pos, UnityEngine.Camera.main, out mask_pos);

									black_mask.GetComponent<UnityEngine.RectTransform>().localPosition = mask_pos;
								}, null, false, null), false);
							}
						}, first_view_world_dungeon_id);

					fsm_.EventDungeonSelectUi.Open();

					// クエストカテゴリ選択UIを最前面に表示する
					fsm_.QuestCategorySelectUi.transform.SetAsLastSibling();

					fsm_.FadeIn();

					// Event dungeon select skips CheckUnlock and goes straight to the new-dungeon
					// announcement.
					Fsm.SendEvent((int)StateEvent.CheckNewDungeon);
				}
				else
				{
					if(fsm_.SkipType != SKIP_TYPE.NONE)
					{
						// ダンジョンまでのスキップはここで終了する
						if(fsm_.SkipType == SKIP_TYPE.TO_DUNGEON)
						{
							// Only a TO_DUNGEON skip is cleared here; the other skip levels still
							// go straight to Detail.
							fsm_.SkipType = SKIP_TYPE.NONE;
						}

						// クエスト詳細へ即時遷移
						Fsm.SendEvent((int)StateEvent.Finished);

						return;
					}

					fsm_.ButtonEventBinderTitle.onclick_delegater_ += this.OnClick_BackButton;
					fsm_.EventDungeonSelectUi.OnSelectedDungeonCellEvent += this.OnSelected_DungeonCell;
					fsm_.EventDungeonSelectUi.OnSelectedQuestClearRewardEvent += this.OnSelected_QuestClearReward;
					fsm_.EventDungeonSelectUi.OnClickRankingButtonEvent += this.OnClick_RankingButton;

					fsm_.EventDungeonSelectUi.OnSelectedStaminaRecoveryEvent += this.OnSelected_StaminaRecovery;

					fsm_.QuestCategorySelectUi.OnClickToggle += this.OnClick_QuestCategorySelectToggle;
				}
			}

			public override void Exit()
			{
				fsm_.ButtonEventBinderTitle.onclick_delegater_ -= this.OnClick_BackButton;

				if(fsm_.EventDungeonSelectUi != null)
				{
					fsm_.EventDungeonSelectUi.CloseNewDungeon();
					fsm_.EventDungeonSelectUi.OnSelectedDungeonCellEvent -= this.OnSelected_DungeonCell;
					fsm_.EventDungeonSelectUi.OnSelectedQuestClearRewardEvent -= this.OnSelected_QuestClearReward;
					fsm_.EventDungeonSelectUi.OnClickRankingButtonEvent -= this.OnClick_RankingButton;

				    fsm_.EventDungeonSelectUi.OnSelectedStaminaRecoveryEvent -= this.OnSelected_StaminaRecovery;
				}

				fsm_.QuestCategorySelectUi.OnClickToggle -= this.OnClick_QuestCategorySelectToggle;
			}

			// ダンジョン選択時の処理
			private void OnSelected_DungeonCell(WorldDungeonTable.WorldDungeonData dungeon_data)
			{
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				// マスクを削除
				if(!fsm_.GetGameMain().UserInfo.IsFinishedTutorial && fsm_.GetGameMain().TopScene is CpTutorialMaskFsm)
				{
					fsm_.PopScene();
				}

				fsm_.EventSelectedData.DungeonData = dungeon_data;

				Fsm.SendEvent((int)StateEvent.Finished);
			}

			private void OnSelected_QuestClearReward(WorldDungeonRewardTable.WorldDungeonRewardData dungeon_reward_data)
			{
				// Stored before the transition, because RewardDetail reads it on entry.
				fsm_.SelectedQuestClearRewardData = dungeon_reward_data;

				Fsm.SendEvent((int)StateEvent.RewardDetail);
			}

			private void OnSelected_StaminaRecovery()
			{
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				Fsm.SendEvent((int)StateEvent.StaminaRecovery);
			}

			private void OnClick_RankingButton()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				// ranking_data_ may be null when the area has no banner; Ranking then finishes
				// without opening anything.
				Fsm.SendEvent((int)StateEvent.Ranking, ranking_data_);
			}

			private void OnClick_QuestCategorySelectToggle(int category_type)
			{
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				Fsm.SendEvent((int)StateEvent.ChangeCategory, category_type);
			}

			private void OnClick_BackButton(UnityEngine.GameObject obj)
			{
				Fsm.SendEvent(kBackEventId);
			}
		}
	}
}

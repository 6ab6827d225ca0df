/*
 * Dungeon selection state for the normal branch. On first entry, while the UI is closed, it lists
 * the selected area's dungeons with their cleared ids, flag-new entries and the condition
 * dictionary fetched by GetDungeonConditions. It then opens the UI and sends CheckUnlock. On
 * re-entry it either finishes a skip by going straight to Detail, or binds the dungeon, stamina,
 * category and back handlers, which Exit unbinds.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;

	public partial class CpQuestSceneFsm
	{
		protected class DungeonSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				CpGameMain game_main = fsm_.GetGameMain();

				CpMasterData master_data = fsm_.GetMasterData();

				// Records the depth so QuestCategoryChange can return here after a tab switch.
				fsm_.CurrentNormalQuestTreeState = QuestTreeState.Dungeon;

				if(!fsm_.DungeonSelectUi.IsOpened)
				{
					var select_area_data = fsm_.SelectedData.AreaData;

					var dungeon_data_list = master_data.GetSelectableWorldDungeonDataList(select_area_data.WorldAreaId, select_area_data.ViewType);

					var cleard_id_list = master_data.FilterClearedWordDungeonList(dungeon_data_list).Select(dungeon_data => dungeon_data.WorldDungeonId).ToList();

					// A dungeon counts as new only when its UNLOCK_NEW_QUEST flag exists and is
					// false; a missing key excludes it.
					fsm_.NewNormalDungeonList = dungeon_data_list.Where(dungeon_data =>
					{
						var set = false;

						if(!CpGameEventFlagAccessor.TryGetFlag(string.Format(fsm_.kUnlockNewDungeonKey, dungeon_data.WorldDungeonId), out set))
						{
							return false;
						}

						return !set;
					}).ToList();

					// DungeonConditionDataDic must already be filled, which the transition table
					// ensures by routing ToDungeonSelect through GetDungeonConditions first.
					fsm_.DungeonSelectUi.SetUp(select_area_data, dungeon_data_list, cleard_id_list, fsm_.DungeonConditionDataDic, game_main.UserInfo.StaminaInfo);
					
					fsm_.DungeonSelectUi.Open();

					// クエストカテゴリ選択UIを最前面に表示する
					fsm_.QuestCategorySelectUi.transform.SetAsLastSibling();

					fsm_.FadeIn();

					Fsm.SendEvent((int)StateEvent.CheckUnlock);
				}
				else
				{
					// Second entry, reached after the check states send Finished or when Detail or
					// StaminaRecovery return here.
					if(fsm_.SkipType != SKIP_TYPE.NONE)
					{
						// ダンジョンまでのスキップはここで終了する
						if(fsm_.SkipType == SKIP_TYPE.TO_DUNGEON)
						{
							// TO_AREA and TO_WORLD skips also pass through here and go straight to
							// Detail, but only a TO_DUNGEON skip is cleared at this level.
							fsm_.SkipType = SKIP_TYPE.NONE;
						}

						// クエスト詳細へ即時遷移
						Fsm.SendEvent((int)StateEvent.Finished);

						return;
					}

					fsm_.ButtonEventBinderTitle.onclick_delegater_ += this.OnClick_BackButton;
					fsm_.DungeonSelectUi.OnSelectedDungeonCellEvent += this.OnSelected_DungeonCell;

					fsm_.DungeonSelectUi.OnSelectedStaminaRecoveryEvent += this.OnSelected_StaminaRecovery;

					fsm_.QuestCategorySelectUi.OnClickToggle += this.OnClick_QuestCategorySelectToggle;
				}
			}

			public override void Exit()
			{
				fsm_.ButtonEventBinderTitle.onclick_delegater_ -= this.OnClick_BackButton;

				if(fsm_.DungeonSelectUi != null)
				{
					fsm_.DungeonSelectUi.CloseNewDungeon();
					fsm_.DungeonSelectUi.OnSelectedDungeonCellEvent -= this.OnSelected_DungeonCell;
					fsm_.DungeonSelectUi.OnSelectedStaminaRecoveryEvent -= this.OnSelected_StaminaRecovery;
				}

				fsm_.QuestCategorySelectUi.OnClickToggle -= this.OnClick_QuestCategorySelectToggle;
			}

			// ダンジョン選択時の処理
			private void OnSelected_DungeonCell(WorldDungeonTable.WorldDungeonData dungeon_data)
			{
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				// The choice is stored before Finished, because Detail reads
				// SelectedData.DungeonData on entry.
				fsm_.SelectedData.DungeonData = dungeon_data;

				Fsm.SendEvent((int)StateEvent.Finished);
			}

			private void OnSelected_StaminaRecovery()
			{
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				Fsm.SendEvent((int)StateEvent.StaminaRecovery);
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

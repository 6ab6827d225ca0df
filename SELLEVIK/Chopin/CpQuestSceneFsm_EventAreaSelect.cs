/*
 * Event area selection state. On first entry, while the UI is closed, it lists the current
 * category's areas in the event world, marks cleared and flag-new areas, and during the tutorial
 * moves the job's first quest area to the front. It then sets up and opens the UI, and the setup
 * callback sends CheckUnlock. On re-entry it pushes a tutorial mask when needed, then continues a
 * skip or binds the area, category and back handlers.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;

	public partial class CpQuestSceneFsm
	{
		protected class EventAreaSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				// Records the event branch depth so QuestCategoryChange can return here.
				fsm_.CurrentEventQuestTreeState =  QuestTreeState.Area;

				if(!fsm_.EventAreaSelectUi.IsOpened)
				{
					var area_data_list = fsm_.GetMasterData().GetSelectableWorldAreaDataList(fsm_.CurrentQuestCategoryType, CpMasterData.kEventWorldId);

					var cleared_id_list = fsm_.GetMasterData().FilterClearedWordAreaList(area_data_list).Select(area_data => area_data.WorldAreaId).ToList();

					// An area counts as new only when its UNLOCK_NEW_AREA flag exists and is
					// false; a missing key excludes it.
					fsm_.NewEventAreaList = area_data_list.Where(area_data =>
					{
						var set = false;

						if(!CpGameEventFlagAccessor.TryGetFlag(string.Format(fsm_.kUnlockNewAreaKey, area_data.WorldAreaId), out set))
						{
							return false;
						}

						return !set;
					}).ToList();

					// 初回起動時は最初に進めるクエストを先頭にする
					if(!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
					{
						// Looks up the area of the tutorial quest for the character's main job. If
						// no listed area matches, a default empty area row is inserted at the
						// front.
						var area_id = CpFirstTutorialSceneFsm.JobQuestData.GetSelectableWorldData(fsm_.GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value).WorldAreaId;
						var temp_select_area_data = new WorldAreaTable.WorldAreaData();
						foreach(var area_data in area_data_list)
						{
							if(area_data.WorldAreaId == area_id)
							{
								temp_select_area_data = area_data;
								// The list is modified during the foreach, which is safe only
								// because the loop breaks immediately afterwards.
								area_data_list.Remove(area_data);
								break;
							}
						}

						// 最初に進めるエリアを先頭に追加
						area_data_list.Insert(0, temp_select_area_data);
					}

					// During the tutorial, scrolling is disabled once setup completes, keeping the
					// first area in place.
					fsm_.EventAreaSelectUi.SetUp(area_data_list, cleared_id_list, () =>
					{
						if(!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
						{
							fsm_.EventAreaSelectUi.SetEnableScroll(false);
						}

						fsm_.FadeIn();

						Fsm.SendEvent((int)StateEvent.CheckUnlock);
					});

					fsm_.EventAreaSelectUi.Open();

					// クエストカテゴリ選択UIを最前面に表示する
					fsm_.QuestCategorySelectUi.transform.SetAsLastSibling();
				}
				else
				{
					// マスクの作成中なので入力無効
					if(!fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
					{
						fsm_.EventSystem.enabled = false;

						// Input stays off until the mask scene reports that its mask is ready;
						// EventDungeonSelect later finds this mask and retargets it.
						fsm_.PushScene(CpChopinGameRoot.kTutorialMaskSceneName, new CpTutorialMaskFsm.ParamData(127, true, null, true, null, (CpTutorialMaskBack black_mask) =>
						{
							// マスク作成後、入力を再開
							fsm_.EventSystem.enabled = true;
						}, null, false, null));
					}

					if(fsm_.SkipType != SKIP_TYPE.NONE)
					{
						// エリアまでのスキップはここで終了する
						if(fsm_.SkipType == SKIP_TYPE.TO_AREA)
						{
							fsm_.SkipType = SKIP_TYPE.NONE;
						}

						// ダンジョン選択画面へ即時遷移
						this.GoToDungeonSelect();
					}
					else
					{
						fsm_.ButtonEventBinderTitle.onclick_delegater_ += this.OnClick_BackButton;
						fsm_.EventAreaSelectUi.OnSelectedAreaCellEvent += this.OnSelected_AreaCell;

						fsm_.QuestCategorySelectUi.OnClickToggle += this.OnClick_QuestCategorySelectToggle;
						
					}
				}
			}

			public override void Exit()
			{
				fsm_.ButtonEventBinderTitle.onclick_delegater_ -= this.OnClick_BackButton;
				fsm_.EventAreaSelectUi.OnSelectedAreaCellEvent -= this.OnSelected_AreaCell;

				fsm_.QuestCategorySelectUi.OnClickToggle -= this.OnClick_QuestCategorySelectToggle;
			}

			private void GoToDungeonSelect()
			{
				// The area UI is closed, so a later return to this state takes the first-entry
				// path and rebuilds it.
				fsm_.EventAreaSelectUi.Close();

				Fsm.SendEvent((int)StateEvent.ToEventDungeonSelect);
			}

			// エリア選択時の処理
			private void OnSelected_AreaCell(WorldAreaTable.WorldAreaData area_data)
			{
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				// The choice is stored before the transition, because GetEventDungeonConditions
				// reads EventSelectedData.AreaData.WorldAreaId.
				fsm_.EventSelectedData.AreaData = area_data;

				this.GoToDungeonSelect();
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

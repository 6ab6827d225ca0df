/*
 * Area selection state for the normal branch. On first entry, while the area map is closed, it
 * builds the selectable areas (current category plus VALOR) for the selected world, the cleared,
 * newest, lobby and flag-new lists, and sets up the map. The map then opens behind the cloud
 * animation before CheckUnlock is sent. On re-entry from the check states it either continues a
 * pending skip to dungeon select or binds the area icon, category toggle and back handlers, which
 * Exit unbinds.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;

	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class AreaSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				// Records the depth so QuestCategoryChange can return here after a tab switch.
				fsm_.CurrentNormalQuestTreeState =  QuestTreeState.Area;

				if(!fsm_.AreaMap.IsOpened)
				{
					CpMasterData master_data = fsm_.GetMasterData();

					// ★には対応しないためここでエリアリストを作成して利用する
					var area_data_list = master_data.GetSelectableWorldAreaDataList(new System.Collections.Generic.List<EnumDefine.QUEST_AREA_CATEGORY_TYPE>{fsm_.CurrentQuestCategoryType, EnumDefine.QUEST_AREA_CATEGORY_TYPE.VALOR}, fsm_.SelectedData.WorldData.WorldId);

					var cleared_id_list = fsm_.GetMasterData().FilterClearedWordAreaList(area_data_list).Select(area_data => area_data.WorldAreaId).ToList();

					// new_id_list comes from the master data's "newest" filter and drives the map
					// markers. It is separate from NewNormalAreaList, which comes from the unlock
					// flags.
					var new_id_list = fsm_.GetMasterData().FilterNewestWorldAreaDataList(area_data_list).Select(area_data => area_data.WorldAreaId).ToList();

					// Marks areas that contain a REPORT-type dungeon.
					var lobby_id_list = GetLobbyWorldAreaIdList(area_data_list);

					// An area counts as new only when its UNLOCK_NEW_AREA flag exists and is
					// false. A missing key or a true value excludes it; for example, area 12 is
					// included only when "UNLOCK_NEW_AREA_12" is stored as false.
					fsm_.NewNormalAreaList = area_data_list.Where(area_data =>
					{
						var set = false;
						if(!CpGameEventFlagAccessor.TryGetFlag(string.Format(fsm_.kUnlockNewAreaKey, area_data.WorldAreaId), out set))
						{
							return false;
						}
						return !set;
					}).ToList();

					fsm_.SceneTitleBinderScript.ChangeSceneTitle(fsm_.SelectedData.WorldData.WorldName);

					if(!fsm_.SceneTitleBinderScript.IsOpened)
					{
						fsm_.SceneTitleBinderScript.Open();
					}

					// Inside the setup callback the new-area animation is prepared before Open,
					// the world ship canvas is hidden and the area ship shown. Input, which
					// WorldSelect disabled when the world icon was tapped, is re-enabled once the
					// clouds finish opening. CheckUnlock is sent from here so the checks run only
					// after the map is ready.
					fsm_.AreaMap.Setup(fsm_.SelectedData.WorldData, area_data_list, cleared_id_list, new_id_list, lobby_id_list, () =>
					{
						fsm_.AreaMap.ReadyNewAreaAnimation(fsm_.NewNormalAreaList);

						fsm_.AreaMap.Open();

						fsm_.ShipCanvas.enabled = false;

						fsm_.ShipArea.gameObject.SetActive(true);

						fsm_.CloudTransition.StartOpenAnimation(() =>
						{
							fsm_.EventSystem.enabled = true;
						});

						fsm_.FadeIn();

						Fsm.SendEvent((int)StateEvent.CheckUnlock);
					});
				}
				else
				{
					// Second entry, reached after CheckNewArea sends Finished or when the state is
					// resumed with the map still open.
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
						fsm_.AreaMap.OnSelectedArea = this.OnClick_AreaIcon;

						fsm_.QuestCategorySelectUi.OnClickToggle += this.OnClick_QuestCategorySelectToggle;

						fsm_.ButtonEventBinderTitle.onclick_delegater_ += this.OnClick_BackButton;
					}
				}
			}

			public override void Exit()
			{
				this.ResetButtonEvent();
			}

			private void ResetButtonEvent()
			{
				// A no-op delegate is assigned instead of null, so the map can invoke it without a
				// check.
				fsm_.AreaMap.OnSelectedArea = (arg1, arg2) => {};

				fsm_.QuestCategorySelectUi.OnClickToggle -= this.OnClick_QuestCategorySelectToggle;

				fsm_.ButtonEventBinderTitle.onclick_delegater_ -= this.OnClick_BackButton;
			}


			/// <summary>
			/// Returns, in list order, the ids of areas that have at least one REPORT-type dungeon.
			/// The break adds each area at most once, however many such dungeons it holds.
			/// </summary>
			private System.Collections.Generic.List<int> GetLobbyWorldAreaIdList(System.Collections.Generic.List<WorldAreaTable.WorldAreaData> area_list)
			{
				var world_area_id_list = new System.Collections.Generic.List<int>();

				area_list.ForEach(world_area_data =>
				{
					var world_dungeon_list = fsm_.GetMasterData().GetWorldDungeonDataList(world_area_data.WorldAreaId);

					foreach(var data in world_dungeon_list)
					{
						if(data.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.REPORT)
						{
							world_area_id_list.Add(world_area_data.WorldAreaId);
							break;
						}
					}
				});

				return world_area_id_list;
			}

			private void GoToDungeonSelect()
			{

				Fsm.SendEvent((int)StateEvent.ToDungeonSelect);
			}

			// エリア選択時の処理
			private void OnClick_AreaIcon(WorldAreaTable.WorldAreaData area_data, UnityEngine.GameObject target)
			{
				// Taps are ignored while the clouds are animating.
				if(fsm_.CloudTransition.IsAnimation)
				{
					return;
				}

				fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				// Handlers are unbound first, so a second tap during the ship tween cannot start
				// another transition.
				this.ResetButtonEvent();

				fsm_.SelectedData.AreaData = area_data;

				if(target != null)
				{
					var target_pos = target.GetComponent<UnityEngine.RectTransform>().anchoredPosition;

					var distance = UnityEngine.Vector2.Distance(target_pos, fsm_.ShipArea.GetComponent<UnityEngine.RectTransform>().anchoredPosition);

					// Long moves take 1 second and short ones 0.2 seconds; a distance of 3, for
					// example, gives 0.2.
					var tween_time = distance > 5.0f ? 1.0f : 0.2f;

					fsm_.ShipArea.StartTween(target_pos, this.GoToDungeonSelect, tween_time);
				}
				else
				{
					// With no target object the ship does not move, and dungeon select starts at
					// once.
					this.GoToDungeonSelect();
				}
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

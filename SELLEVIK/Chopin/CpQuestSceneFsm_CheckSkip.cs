/*
 * Chooses where the scene starts after the UI exists. It activates the shared map, ship, input and
 * category UI, and tutorial players go to the JOB category. Otherwise the skip target from the
 * start parameter is resolved against master data, and may be replaced with the newest area when
 * the last battle was a first clear. It is then stored in the normal or event selection, and
 * SkipType is set to the deepest valid level before ChangeCategory is sent. A dimension target
 * goes to the dimension scene when that unlock has been presented.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class CheckSkip : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				CpGameMain game_main = fsm.GetGameMain();

				CpMasterData master_data = fsm.GetMasterData();

				fsm.WorldMapBG.gameObject.SetActive(true);
				fsm.ShipWorld.gameObject.SetActive(true);
				fsm.InputLayer.gameObject.SetActive(true);
				fsm.InputLayer.enabled = true;
				fsm.QuestCategorySelectUi.gameObject.SetActive(true);

				var user_info = game_main.UserInfo;

				user_info.RecalcSubWeaponEquipableCount();

				if(!user_info.IsFinishedTutorial)
				{
					Fsm.SendEvent((int)StateEvent.ChangeCategory, EnumDefine.QUEST_AREA_CATEGORY_TYPE.JOB);
					return;
				}

				// チュートリアル以外はこのトコからスタート
				var skip_quest_data = fsm.SceneStartParam;
				UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] skip_quest_data ToWorldId : {1} / ToWorldAreaId : {2} / ToWorldDungeonId : {3} / IsValidQuestSkip : {4}</color>", 
					this, skip_quest_data.ToWorldId, skip_quest_data.ToWorldAreaId, skip_quest_data.ToWorldDungeonId, skip_quest_data.IsValidQuestSkip);

				if(!skip_quest_data.IsValidQuestSkip)
				{
					Fsm.SendEvent((int)StateEvent.ChangeCategory, EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL);

					return;
				}

				// The area is resolved first, because its CategoryType decides which category the
				// world and dungeon lookups use.
				var temp_area_data = master_data.GetWorldAreaData(skip_quest_data.ToWorldAreaId);

				// An unknown area id yields WorldAreaId <= 0, and the scene opens normally without
				// skipping.
				if(temp_area_data.WorldAreaId <= 0)
				{
					Fsm.SendEvent((int)StateEvent.ChangeCategory, EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL);

					return;
				}

				var quest_category = temp_area_data.CategoryType;

				var skip_world_data = master_data.GetSelectableWorldData(skip_quest_data.ToWorldId, quest_category);

				var skip_area_data = master_data.GetSelectableWorldAreaData(skip_quest_data.ToWorldAreaId, skip_world_data.WorldId, quest_category);

				var skip_dungeon_data = master_data.GetSelectableWorldDungeonData(skip_quest_data.ToWorldDungeonId, skip_area_data.WorldAreaId, skip_area_data.ViewType);

				// 取得した戦闘情報を確認するのみ
				var battle_info = game_main.BattleSceneInfo;

				UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] before_quest_data WorldId : {1} / WorldAreaId : {2} / WorldDungeonId : {3} / クリア済みかどうか : {4} / クエスト情報が有効かどうか : {5}</color>", 
					this, battle_info.WorldData.WorldId, battle_info.WorldAreaData.WorldAreaId, battle_info.WorldDungeonData.WorldDungeonId, 
					battle_info.IsClear, battle_info.IsValidQuestData);

				// 戦闘情報が有効かつワールドIDとエリアIDが同じ場合にクリア済みでないならば、新しいクエスト扱い
				if(battle_info.IsValidQuestData && battle_info.WorldData.WorldId == skip_world_data.WorldId && battle_info.WorldAreaData.WorldAreaId == skip_area_data.WorldAreaId
					&& !battle_info.IsClear && master_data.CheckClearedDungeon(battle_info.WorldDungeonData.WorldDungeonId))
				{
					UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] 初めてクリアしたダンジョン</color>", this);

					var newest_world_data = new WorldTable.WorldData();

					var newest_area_data = new WorldAreaTable.WorldAreaData();

					// Among the newest areas sharing the skip area's ProgressId, picks the one
					// with the smallest WorldAreaId; if areas 31 and 29 share it, 29 is chosen.
					master_data.GetNewestWorldAreaDataList(quest_category).ForEach(area_data => 
					{
						if(skip_area_data.ProgressId == area_data.ProgressId)
						{
							if(newest_area_data.WorldAreaId == 0 || newest_area_data.WorldAreaId > area_data.WorldAreaId)
							{
								newest_area_data = area_data;
							}
						}
					});

					// Then picks the smallest WorldId among the newest worlds that own that area.
					master_data.GetNewestWorldDataList(quest_category).ForEach(world_data => 
					{
						if(newest_area_data.WorldId == world_data.WorldId)
						{
							if(newest_world_data.WorldId == 0 || newest_world_data.WorldId > world_data.WorldId)
							{
								newest_world_data = world_data;
							}
						}
					});

					UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] 最新のクエスト情報 Start #########################</color>", this);
					UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] WorldId : {1} / WorldName : {2}</color>", this, newest_world_data.WorldId, newest_world_data.WorldName);
					UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] WorldAreaId : {1} / AreaName : {2}</color>", this, newest_area_data.WorldAreaId, newest_area_data.AreaName);
					UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] 最新のクエスト情報 End ###########################</color>", this);

					// 更新 クエストスキップとして適切な情報を上書き
					skip_world_data = newest_world_data.WorldId > 0 ? newest_world_data : skip_world_data;
					skip_area_data = newest_area_data.WorldAreaId > 0 ? newest_area_data : skip_area_data;
					skip_dungeon_data = new WorldDungeonTable.WorldDungeonData();
				}

				// VALOR areas are stored in the normal selection, because the category setter maps
				// VALOR to NORMAL.
				if(quest_category == EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL || quest_category == EnumDefine.QUEST_AREA_CATEGORY_TYPE.VALOR)
				{
					fsm.SelectedData.WorldData = skip_world_data;
					fsm.SelectedData.AreaData = skip_area_data;
					fsm.SelectedData.DungeonData = skip_dungeon_data;
				}
				else
				{
					// The event branch leaves EventSelectedData.WorldData untouched.
					fsm.EventSelectedData.AreaData = skip_area_data;
					fsm.EventSelectedData.DungeonData = skip_dungeon_data;

					if(quest_category == EnumDefine.QUEST_AREA_CATEGORY_TYPE.DIMENSION)
					{
						// Dimension quests open only after the QUEST_122 unlock has been
						// presented; otherwise the normal branch opens instead.
						if(!fsm.IsCompletedDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY.QUEST_122))
						{
							Fsm.SendEvent((int)StateEvent.ChangeCategory, EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL);

							return;
						}

						Fsm.SendEvent((int)StateEvent.ToQuestDimension);
						return;
					}
				}

				// Takes the deepest level with a positive id. Dungeon 0, area 14 and world 2, for
				// example, give TO_AREA.
				fsm.SkipType = skip_dungeon_data.WorldDungeonId > 0 ? SKIP_TYPE.TO_DUNGEON : skip_area_data.WorldAreaId > 0 ? SKIP_TYPE.TO_AREA : 
					skip_world_data.WorldId > 0 ? SKIP_TYPE.TO_WORLD : SKIP_TYPE.NONE;

				UnityEngine.Debug.LogFormat("<color=cyan>[ {0} ] @@@@@ SkipType : {1}</color>", this, fsm.SkipType);

				Fsm.SendEvent((int)StateEvent.ChangeCategory, quest_category);
			}
		}
	}
}

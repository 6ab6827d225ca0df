/*
 * World map state for the normal branch. On first entry, while the map is closed, it lists the
 * selectable worlds with their cleared, newest and flag-new ids, opens the clouds, sets up and
 * opens the map with the background and title, and sends CheckUnlock. On re-entry it continues a
 * skip to area or event area select, or binds icon taps, the dimension entry, map dragging, the
 * category toggle and the back button. Tapping a world unbinds input, tweens the ship to the icon,
 * closes the clouds and moves to AreaSelect. Exit saves the camera position for the next entry.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;

	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class WorldSelect : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;

			/// <summary>
			/// Last pointer position seen during a drag, used as the reference for the next move.
			/// </summary>
			private UnityEngine.Vector3 touch_began_ = UnityEngine.Vector3.zero;

			private float interval_x_;
			private float interval_y_;

			// カメラ移動速度（値が大きいと早くなる）
			private float coefficient_ = 0.5f;

			private bool is_dragging_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				CpMasterData master_data = fsm_.GetMasterData();

				fsm_.CurrentNormalQuestTreeState = QuestTreeState.World;

				// Drag state is cleared on every entry, so a drag interrupted by a transition does
				// not continue.
				is_dragging_ = false;

				// Restores the camera position saved by Exit or set by CheckNewWorld.
				UnityEngine.Camera.main.transform.position = fsm_.CameraWorldPosition;

				if(!fsm_.WorldMap.IsOpened)
				{
					var world_data_list = master_data.GetSelectableWorldDataList(EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL);
					
					var cleard_id_list = master_data.FilterClearedWorldDataList(world_data_list).Select(world_data => world_data.WorldId).ToList();

					var new_id_list = master_data.FilterNewestWorldDataList(world_data_list, EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL).Select(world_data => world_data.WorldId).ToList();

					// A world counts as new only when its UNLOCK_NEW_WORLD flag exists and is
					// false; a missing key excludes it.
					fsm_.NewNormalWorldList = world_data_list.Where(world_data =>
					{
						var set = false;

						if(!CpGameEventFlagAccessor.TryGetFlag(string.Format(fsm_.kUnlocNewWorldKey, world_data.WorldId), out set))
						{
							return false;
						}

						return !set;
					}).ToList();

					fsm_.ShipCanvas.enabled = true;

					// The clouds are opened only when they are not already open; input is
					// re-enabled when the animation ends.
					if(!fsm_.CloudTransition.IsOpenAnimation)
					{
						fsm_.CloudTransition.StartOpenAnimation(() =>
						{
							fsm_.EventSystem.enabled = true;
						});
					}

					fsm_.WorldMapBG.gameObject.SetActive(true);

					fsm_.ShipWorld.gameObject.SetActive(false);

					var final_progress_id = (int)ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.FINAL_EVENT_PROGRESS);

					// The background animation depends on the FINAL_EVENT_PROGRESS constant.
					fsm_.WorldMapBG.SetBgAnimation(final_progress_id);

					var locators = fsm_.WorldMapBG.transform.Find("locators");

					// The map receives this scene and the "locators" child of the background,
					// which are used to place world icons.
					fsm_.WorldMap.Initialize(fsm_, locators);

					// The last argument tells the map whether the QUEST_122 dimension unlock has
					// already been presented.
					fsm_.WorldMap.Setup(world_data_list, cleard_id_list, new_id_list, fsm_.IsCompletedDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY.QUEST_122));

					// The new-world animation is prepared before Open and played by CheckNewWorld
					// after its popup.
					fsm_.WorldMap.ReadyNewWorldAnimation(fsm_.NewNormalWorldList);

					fsm_.WorldMap.Open();

					fsm_.SceneTitleBinderScript.ChangeSceneTitle(kVanaName);

					if(!fsm_.SceneTitleBinderScript.IsOpened)
					{
						fsm_.SceneTitleBinderScript.Open();
					}

					fsm_.FadeIn();

					if(!fsm_.ShipWorld.gameObject.activeSelf)
					{
						fsm_.ShipWorld.gameObject.SetActive(true);
					}

					fsm_.PlaySE(CpSoundEnum.kQuestSoundId1);

					Fsm.SendEvent((int)StateEvent.CheckUnlock);
				}
				else
				{
					// Second entry. TO_WORLD is cleared here, while deeper skips pass on to the
					// next select state.
					if(fsm_.SkipType != SKIP_TYPE.NONE)
					{
						// スキップ機能のフラグは取得した時点でここで破棄
						if(fsm_.SkipType == SKIP_TYPE.TO_WORLD)
						{
							fsm_.SkipType = SKIP_TYPE.NONE;
						}

						// エリア選択へ遷移するかイベントエリア選択へ遷移するか
						if(fsm_.CurrentQuestCategoryType == EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL)
						{
							this.GoToAreaSelect();
						}
						else
						{
							this.GoToEventAreaSelect();
						}
					}
					else
					{
						// The dimension handler is assigned here, but ResetButtonEvent does not
						// clear it.
						fsm_.WorldMap.OnClickIcon = this.OnClick_WorldIcon;
						fsm_.WorldMap.OnSelectedQuestDimension = OnSelected_QuestDimension;

						// マップドラッグ
						fsm_.InputLayer.SetAction(this.OnStart_Drag, this.OnUpdate_DragPosition, this.OnEnd_Drag);

						fsm_.QuestCategorySelectUi.OnClickToggle += this.OnClick_QuestCategorySelectToggle;

						fsm_.ButtonEventBinderTitle.onclick_delegater_ += this.OnClick_BackButton;
					}
				}
			}

			public override void Exit()
			{
				this.ResetButtonEvent();

				is_dragging_ =  false;

				// Saves where the drag or a focus left the camera, so re-entry resumes at the same
				// spot.
				fsm_.CameraWorldPosition = UnityEngine.Camera.main.transform.position;
			}

			private void ResetButtonEvent()
			{
				// Input is unbound while a tap transition or the next state is running.
				fsm_.WorldMap.OnClickIcon = null;

				fsm_.InputLayer.SetAction(null, null, null);

				fsm_.ButtonEventBinderTitle.onclick_delegater_ -= this.OnClick_BackButton;

				fsm_.QuestCategorySelectUi.OnClickToggle -= this.OnClick_QuestCategorySelectToggle;
			}

			/// <summary>
			/// Hides the world map layer before area select opens its map behind the clouds.
			/// </summary>
			private void GoToAreaSelect()
			{
				// エリア選択を表示
				fsm_.WorldMapBG.gameObject.SetActive(false);
				fsm_.WorldMap.Close();

				fsm_.ShipWorld.gameObject.SetActive(false);

				Fsm.SendEvent((int)StateEvent.ToAreaSelect);
			}

			private void GoToEventAreaSelect()
			{
				Fsm.SendEvent((int)StateEvent.ToEventAreaSelect);
			}

			private void OnStart_Drag(UnityEngine.Vector2 pos)
			{
				is_dragging_ = true;

				touch_began_ = new UnityEngine.Vector3(pos.x, pos.y, 0);
			}

			/// <summary>
			/// Camera pan from pointer motion. Moving from x 100 to 80 gives an interval of (100 -
			/// 80) * 0.5 = 10; the reference becomes 80, the pointer is not to its right, so the
			/// camera x grows by 10. The result is clamped to the map's XMin..XMax and YMin..YMax
			/// at z -135.
			/// </summary>
			private void OnUpdate_DragPosition(UnityEngine.Vector2 pos)
			{
				if(is_dragging_)
				{
					interval_x_ = touch_began_.x - pos.x;

					interval_x_ *= coefficient_;

					interval_y_ = touch_began_.y - pos.y;

					interval_y_ *= coefficient_;

					// The reference is updated before the direction tests, so they compare the
					// current mouse position with the newest pointer position.
					touch_began_ = new UnityEngine.Vector3(pos.x, pos.y, 0);

					var x = UnityEngine.Camera.main.transform.position.x;
					var y = UnityEngine.Camera.main.transform.position.y;

					var new_x = 0f;
					var new_y = 0f;

					if(UnityEngine.Input.mousePosition.x > touch_began_.x)
					{
						new_x = x - interval_x_;
					}
					else
					{
						new_x = x + interval_x_;
					}

					if(UnityEngine.Input.mousePosition.y > touch_began_.y)
					{
						new_y = y - interval_y_;
					}
					else
					{
						new_y = y + interval_y_;
					}

					new_x = UnityEngine.Mathf.Min(fsm_.WorldMap.XMax, new_x);
					new_x = UnityEngine.Mathf.Max(fsm_.WorldMap.XMin, new_x);
					new_y = UnityEngine.Mathf.Min(fsm_.WorldMap.YMax, new_y);
					new_y = UnityEngine.Mathf.Max(fsm_.WorldMap.YMin, new_y);
					UnityEngine.Camera.main.transform.position = new UnityEngine.Vector3(new_x, new_y, -135f);
				}
			}

			private void OnEnd_Drag()
			{
				is_dragging_ = false;
			}


			/// <summary>
			/// After the ship arrives, the clouds close and then the world layer hides before area
			/// select.
			/// </summary>
			private void OnComplete_ShipTween()
			{
				fsm_.CloudTransition.StartCloseAnimation(this.GoToAreaSelect);
			}

			// ワールド選択時の処理
			private void OnClick_WorldIcon(WorldTable.WorldData world_data, UnityEngine.GameObject target)
			{
				if(fsm_.CloudTransition.IsAnimation)
				{
					return;
				}

				this.ResetButtonEvent();

				fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				var target_rt = target.GetComponent<UnityEngine.RectTransform>();

				// Converts the icon's anchored position through the background's scale and local
				// position; for example (100, 40) at scale 0.5 with the background at (-20, 0)
				// becomes (30, 20).
				var target_pos = new UnityEngine.Vector2(target_rt.anchoredPosition.x * fsm_.WorldMapBG.transform.localScale.x + fsm_.WorldMapBG.transform.localPosition.x,
					target_rt.anchoredPosition.y * fsm_.WorldMapBG.transform.localScale.y + fsm_.WorldMapBG.transform.localPosition.y);

				var distance = UnityEngine.Vector2.Distance(target_pos, fsm_.ShipWorld.GetComponent<UnityEngine.RectTransform>().anchoredPosition);

				// Long moves take 1 second and short ones 0.2 seconds.
				var tween_time = distance > 5.0f ? 1.0f : 0.2f;

				fsm_.SelectedData.WorldData = world_data; 

				fsm_.EventSystem.enabled = false;

				fsm_.ShipWorld.StartTween(target_pos, this.OnComplete_ShipTween, tween_time);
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

			private void OnSelected_QuestDimension()
			{
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				Fsm.SendEvent((int)StateEvent.ToQuestDimension);
			}
		}
	}
}

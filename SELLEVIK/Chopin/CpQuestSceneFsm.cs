/*
 * Runs the quest scene as a state machine whose nested state classes, spread over partial files,
 * lead the player from the world map to an area, then to a dungeon and on to the quest detail
 * scene, with a parallel branch for event areas and dungeons. InitStateTableImpl_ wires the
 * transitions. The states share data through the properties on this object: the selected world,
 * area and dungeon, the lists of newly unlocked items, the dungeon condition dictionaries, the
 * skip target, and the canvases and UI instances created in InitializeUiView. The helpers here
 * save event flags with a retry loop, look up dungeon-clear unlock entries, and tear down canvases
 * and UI when the scene is destroyed.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Scene title that WorldSelect sets when the world map opens.
		/// </summary>
		public static readonly string kVanaName = "ヴァナ・ディール";
		/// <summary>
		/// Event flag read and set by CheckUnlockOnWorld, so the auxiliary equipment unlock popup
		/// is shown once per player.
		/// </summary>
		private static readonly string kUnlockAuxequipEventFlagKey = "TUTORIAL_AUX_EQUIP_000";

		/// <summary>
		/// Format keys for the "new item" flags, where {0} is the WorldId, WorldAreaId or
		/// WorldDungeonId; world 3, for example, gives "UNLOCK_NEW_WORLD_3". A select state treats
		/// an item as new only when TryGetFlag finds the key and its value is false. The matching
		/// Check New state then sets the flag to true.
		/// </summary>
		private readonly string kUnlocNewWorldKey = "UNLOCK_NEW_WORLD_{0}";
		private readonly string kUnlockNewAreaKey = "UNLOCK_NEW_AREA_{0}";
		private readonly string kUnlockNewDungeonKey = "UNLOCK_NEW_QUEST_{0}";

		/// <summary>
		/// Dungeon-clear unlock table. Each entry links a constant-number key, whose value is a
		/// world dungeon id, to the event flag recording that the unlock was presented and to an
		/// optional tutorial popup key. The QUEST_125 and QUEST_122 entries carry no popup key
		/// because CheckUnlockOnWorld shows its own popups for them.
		/// </summary>
		public readonly System.Collections.Generic.List<DungeonClearedUnlockEventData> DungeonClearedUnlockEventDataList = new System.Collections.Generic.List<DungeonClearedUnlockEventData>
		{
			new DungeonClearedUnlockEventData(ConstantNumberTablePeer.KEY.QUEST_125, "TUTORIAL_SUBJOB", string.Empty),
			new DungeonClearedUnlockEventData(ConstantNumberTablePeer.KEY.QUEST_122, "POPUP_DIMENSION_QUEST", string.Empty),
			new DungeonClearedUnlockEventData(ConstantNumberTablePeer.KEY.QUEST_FAITH_ENTER, "TUTORIAL_FAITH_ENTER", "FAITH_HOWTO_001"),
			new DungeonClearedUnlockEventData(ConstantNumberTablePeer.KEY.QUEST_VALOR, "TUTORIAL_VALOR", "VALOR_HOWTO_001"),
		};

		/// <summary>
		/// Serialized prefabs that InitializeUiView instantiates. The instances are stored in the
		/// public and private properties below, and OnDestroy nulls these prefab references.
		/// </summary>
		[UnityEngine.Header("■■■■■■ 共通UI ■■■■■■")]
		[UnityEngine.Tooltip("クエストカテゴリ選択UI")]
		[UnityEngine.SerializeField]
		private CpQuestCategorySelectButton quest_category_select_ui_base_;

		[UnityEngine.Header("■■■■■■ 通常クエスト関連UI ■■■■■■")]
		[UnityEngine.Tooltip("船")]
		[UnityEngine.SerializeField]
		private CpQuestShipItem ship_item_;

		[UnityEngine.Tooltip("雲")]
		[UnityEngine.SerializeField]
		private CpCloudTransitionItem cloud_transition_item_;

		[UnityEngine.Tooltip("ワールド選択の背景")]
		[UnityEngine.SerializeField]
		private CpWorldMapListItem world_map_list_item_;

		[UnityEngine.Tooltip("ワールド選択UI")]
		[UnityEngine.SerializeField]
		private CpWorldSelectItem world_select_item_;

		[UnityEngine.Tooltip("エリア選択UI")]
		[UnityEngine.SerializeField]
		private CpAreaSelectItem area_select_item_;

		[UnityEngine.Tooltip("ダンジョン選択UI")]
		[UnityEngine.SerializeField]
		private CpQuestDungeonSelect dungeon_select_ui_base_;

		[UnityEngine.Header("■■■■■■ イベントクエスト関連UI ■■■■■■")]
		[UnityEngine.Tooltip("イベントエリア選択UI")]
		[UnityEngine.SerializeField]
		private CpQuestEventAreaSelect event_area_select_ui_base_;

		[UnityEngine.Tooltip("イベントダンジョン選択UI")]
		[UnityEngine.SerializeField]
		private CpQuestEventDungeonSelect event_dungeon_select_ui_base_;

		/// <summary>
		/// Read and written through CurrentQuestCategoryType, which normalises the value before
		/// storing it.
		/// </summary>
		private EnumDefine.QUEST_AREA_CATEGORY_TYPE current_quest_category_type_ = EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL;

		/// <summary>
		/// Default camera position. The z of -135 is the same z that CheckNewWorld,
		/// InitializeUiView and the WorldSelect drag use when they move the camera.
		/// </summary>
		private UnityEngine.Vector3 camera_world_position_ = new UnityEngine.Vector3(0f, 0f, -135f);

		/// <summary>
		/// Set by Initialize from the scene start parameter, or to a fresh instance whose ids are
		/// all invalid so that CheckSkip does not skip.
		/// </summary>
		public CpQuestStartParameter SceneStartParam { get; set; }

		private EnumDefine.QUEST_AREA_CATEGORY_TYPE CurrentQuestCategoryType
		{
			get
			{
				return current_quest_category_type_;
			}
			set
			{
				// DIMENSION and RAID are dropped. The stored category and the toggle state stay
				// unchanged, because those categories leave for another scene instead of being
				// shown here.
				if(value == EnumDefine.QUEST_AREA_CATEGORY_TYPE.DIMENSION || value == EnumDefine.QUEST_AREA_CATEGORY_TYPE.RAID)
				{
					return;
				}

				// VALOR is stored as NORMAL. The normal toggle lights up, and the NORMAL-only
				// branches in Detail, StaminaRecovery and WorldSelect treat valor quests as normal
				// ones; assigning VALOR, for example, leaves NORMAL stored.
				if(value == EnumDefine.QUEST_AREA_CATEGORY_TYPE.VALOR)
				{
					value = EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL;
				}

				// The toggle is updated before the field is stored, so the UI and the stored value
				// agree once the setter returns.
				this.ChangeListChangeButtonView((int)value);

				current_quest_category_type_ = value;
			}
		}

		/// <summary>
		/// Remembers how deep each branch was (None, World, Area or Dungeon), so that
		/// QuestCategoryChange can reopen the same screen when the player switches category tabs
		/// and back.
		/// </summary>
		private QuestTreeState CurrentNormalQuestTreeState { get; set; }
		private QuestTreeState CurrentEventQuestTreeState { get; set; }

		/// <summary>
		/// SelectedData belongs to the normal branch and EventSelectedData to the event branch.
		/// Both are created in Initialize and filled by the select states and by CheckSkip.
		/// </summary>
		public SelectedQuestData SelectedData { get; set; }
		public SelectedQuestData EventSelectedData { get; set; }

		/// <summary>
		/// Auto-advance target set by CheckSkip. Each select state consumes it at its own level,
		/// and any unlock or new-item popup resets it to NONE so that navigation stops behind the
		/// popup.
		/// </summary>
		private SKIP_TYPE SkipType { get; set; }

		/// <summary>
		/// Items whose new-unlock flag exists and is false, rebuilt by the select states on their
		/// first entry. The Check New states set their flags, announce them, then clear the list so
		/// that re-entry does not repeat the popup.
		/// </summary>
		public System.Collections.Generic.List<WorldTable.WorldData> NewNormalWorldList { get; set; }
		public System.Collections.Generic.List<WorldAreaTable.WorldAreaData> NewNormalAreaList { get; set; }
		public System.Collections.Generic.List<WorldDungeonTable.WorldDungeonData> NewNormalDungeonList { get; set; }
		public System.Collections.Generic.List<WorldAreaTable.WorldAreaData> NewEventAreaList { get; set; }
		public System.Collections.Generic.List<WorldDungeonTable.WorldDungeonData> NewEventDungeonList { get; set; }

		/// <summary>
		/// Keyed by world dungeon id. Each value holds every condition the server returned for that
		/// dungeon. The dictionaries are rebuilt by GetDungeonConditions and
		/// GetEventDungeonConditions before the matching dungeon select opens.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DungeonCondition>> DungeonConditionDataDic { get; set; }
		public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DungeonCondition>> EventDungeonConditionDataDic { get; set; }

		/// <summary>
		/// Set by EventDungeonSelect just before it sends RewardDetail, which reads it for both the
		/// request and the lookup.
		/// </summary>
		public WorldDungeonRewardTable.WorldDungeonRewardData SelectedQuestClearRewardData { get; set; }

		/// <summary>
		/// Unity canvases and their CpCanvas wrappers, paired by object name in InitializeUiView
		/// and released to the scene renderer in OnDestroy.
		/// </summary>
		public UnityEngine.Canvas StaticCanvas { get; set; }
		public UnityEngine.Canvas DynamicCanvas { get; set; }
		public UnityEngine.Canvas ShipCanvas { get; set; }
		public UnityEngine.Canvas ShipAreaCanvas { get; set; }
		public UnityEngine.Canvas StaticLastCanvas { get; set; }

		public SELLEVIK.Chopin.Graphic.CpCanvas StaticCpCanvas { get; set; }
		public SELLEVIK.Chopin.Graphic.CpCanvas DynamicCpCanvas { get; set; }
		public SELLEVIK.Chopin.Graphic.CpCanvas ShipCpCanvas { get; set; }
		public SELLEVIK.Chopin.Graphic.CpCanvas ShipAreaCpCanvas { get; set; }
		public SELLEVIK.Chopin.Graphic.CpCanvas StaticLastCpCanvas { get; set; }

		/// <summary>
		/// Scene-owned instances created by InitializeUiView from the serialized prefabs and
		/// destroyed in OnDestroy.
		/// </summary>
		public CpWorldMapListItem WorldMapBG { get; set; }
		public CpWorldSelectItem WorldMap { get; set; }
		public CpAreaSelectItem AreaMap { get; set; }
		public CpCloudTransitionItem CloudTransition { get; set; }
		public CpQuestShipItem ShipWorld { get; set; }
		public CpQuestShipItem ShipArea { get; set; }

		private CpQuestDungeonSelect DungeonSelectUi { get; set; }
		private CpQuestEventAreaSelect EventAreaSelectUi { get; set; }
		private CpQuestEventDungeonSelect EventDungeonSelectUi { get; set; }
		private CpQuestCategorySelectButton QuestCategorySelectUi { get; set; }

		public UnityEngine.Object ObjectLobyIcon { get; set; }

		/// <summary>
		/// Found under the WorldMapBG instance; WorldSelect routes drag callbacks through it.
		/// </summary>
		public CpQuestInputLayer InputLayer { get; set; }

		public UnityEngine.Vector3 CameraWorldPosition
		{
			get
			{
				return camera_world_position_;
			}
			set
			{
				camera_world_position_ = value;
			}
		}

		/// <summary>
		/// Read from world_canvas in InitializeUiView and applied to every canvas in OnDestroy when
		/// they are switched back to ScreenSpaceCamera.
		/// </summary>
		public float PlaneDistance { get; set; }

		/// <summary>
		/// When false, OnDestroy resets the main camera's clear flags and position.
		/// </summary>
		public bool IsToField { get; set; }

		/// <summary>
		/// Taken from slot 1 of the start-parameter dictionary during the tutorial. Detail's cancel
		/// callback fades out into it.
		/// </summary>
		public System.Action CompleteTutorialCallback { get; set; }

		/// <summary>
		/// Boot runs linearly from Initialize through AudioLoad, GetQuestAreaList,
		/// CheckQuestMaintenance and InitializeUiView to CheckSkip. Each select state runs in two
		/// passes: the first entry builds and opens its UI and sends CheckUnlock or
		/// CheckNewDungeon, and the check states send Finished back into the same select state.
		/// That second entry sees the UI open and either continues a skip or binds input.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			this.AddTransition<Initialize, AudioLoad>((int)StateEvent.Finished);
			this.AddTransition<AudioLoad, GetQuestAreaList>((int)StateEvent.Finished);
			this.AddTransition<GetQuestAreaList, CheckQuestMaintenance>((int)StateEvent.Finished);
			this.AddTransition<CheckQuestMaintenance, InitializeUiView>((int)StateEvent.Finished);
			this.AddTransition<InitializeUiView, CheckSkip>((int)StateEvent.Finished);

			this.AddTransition<CheckSkip, QuestCategoryChange>((int)StateEvent.ChangeCategory);
			this.AddTransition<CheckSkip, QuestDimension>((int)StateEvent.ToQuestDimension);

			this.AddTransition<QuestCategoryChange, WorldSelect>((int)StateEvent.ToWorldSelect);
			this.AddTransition<QuestCategoryChange, AreaSelect>((int)StateEvent.ToAreaSelect);
			this.AddTransition<QuestCategoryChange, GetDungeonConditions>((int)StateEvent.ToDungeonSelect);
			this.AddTransition<QuestCategoryChange, EventAreaSelect>((int)StateEvent.ToEventAreaSelect);
			this.AddTransition<QuestCategoryChange, EventDungeonSelect>((int)StateEvent.ToEventDungeonSelect);

			// ワールド選択
			this.AddTransition<WorldSelect, CheckUnlockOnWorld>((int)StateEvent.CheckUnlock);
			this.AddTransition<WorldSelect, AreaSelect>((int)StateEvent.ToAreaSelect);
			this.AddTransition<WorldSelect, EventAreaSelect>((int)StateEvent.ToEventAreaSelect);
			this.AddTransition<WorldSelect, QuestCategoryChange>((int)StateEvent.ChangeCategory);
			this.AddTransition<WorldSelect, QuestDimension>((int)StateEvent.ToQuestDimension);
			// kBackEventId is the back-button event shared by the select states.
			this.AddTransition<WorldSelect, BackWorldSelect>(kBackEventId);
			this.AddTransition<CheckUnlockOnWorld, CheckNewWorld>((int)StateEvent.Finished);
			this.AddTransition<CheckNewWorld, CheckAllDungeonClear>((int)StateEvent.Finished);
			// After the world checks, WorldSelect is entered again with WorldMap already open, so
			// it binds input or continues a skip.
			this.AddTransition<CheckAllDungeonClear, WorldSelect>((int)StateEvent.Finished);

			// エリア選択
			this.AddTransition<AreaSelect, CheckUnlockOnArea>((int)StateEvent.CheckUnlock);
			this.AddTransition<AreaSelect, GetDungeonConditions>((int)StateEvent.ToDungeonSelect);
			this.AddTransition<AreaSelect, QuestCategoryChange>((int)StateEvent.ChangeCategory);
			this.AddTransition<AreaSelect, BackAreaSelect>(kBackEventId);
			this.AddTransition<CheckUnlockOnArea, CheckNewArea>((int)StateEvent.Finished);
			this.AddTransition<CheckNewArea, AreaSelect>((int)StateEvent.Finished);
			// BackAreaSelect closes the area map behind the clouds before returning here.
			this.AddTransition<BackAreaSelect, WorldSelect>((int)StateEvent.ToWorldSelect);

			// ダンジョン選択
			this.AddTransition<GetDungeonConditions, DungeonSelect>((int)StateEvent.ToDungeonSelect);
			this.AddTransition<GetDungeonConditions, AreaSelect>((int)StateEvent.ToAreaSelect);
			this.AddTransition<DungeonSelect, Detail>((int)StateEvent.Finished);
			this.AddTransition<DungeonSelect, StaminaRecovery>((int)StateEvent.StaminaRecovery);
			this.AddTransition<DungeonSelect, CheckUnlockOnDungeon>((int)StateEvent.CheckUnlock);
			this.AddTransition<DungeonSelect, QuestCategoryChange>((int)StateEvent.ChangeCategory);
			this.AddTransition<DungeonSelect, BackDungeonSelect>(kBackEventId);
			this.AddTransition<CheckUnlockOnDungeon, CheckNewDungeon>((int)StateEvent.Finished);
			this.AddTransition<CheckNewDungeon, DungeonSelect>((int)StateEvent.Finished);
			this.AddTransition<BackDungeonSelect, AreaSelect>((int)StateEvent.ToAreaSelect);

			// イベントエリア選択
			this.AddTransition<EventAreaSelect, CheckUnlockOnEventArea>((int)StateEvent.CheckUnlock);
			this.AddTransition<EventAreaSelect, GetEventDungeonConditions>((int)StateEvent.ToEventDungeonSelect);
			this.AddTransition<EventAreaSelect, QuestCategoryChange>((int)StateEvent.ChangeCategory);
			this.AddTransition<EventAreaSelect, BackEventAreaSelect>(kBackEventId);
			this.AddTransition<CheckUnlockOnEventArea, CheckNewEventArea>((int)StateEvent.Finished);
			this.AddTransition<CheckNewEventArea, EventAreaSelect>((int)StateEvent.Finished);
			this.AddTransition<BackEventAreaSelect, QuestCategoryChange>((int)StateEvent.ChangeCategory);

			// イベントダンジョン選択
			this.AddTransition<GetEventDungeonConditions, EventDungeonSelect>((int)StateEvent.ToEventDungeonSelect);
			this.AddTransition<GetEventDungeonConditions, EventAreaSelect>((int)StateEvent.ToEventAreaSelect);
			this.AddTransition<EventDungeonSelect, Detail>((int)StateEvent.Finished);
			this.AddTransition<EventDungeonSelect, StaminaRecovery>((int)StateEvent.StaminaRecovery);
			// Event dungeon select has no CheckUnlock step; its first entry sends CheckNewDungeon
			// straight away.
			this.AddTransition<EventDungeonSelect, CheckNewEventDungeon>((int)StateEvent.CheckNewDungeon);
			this.AddTransition<EventDungeonSelect, Ranking>((int)StateEvent.Ranking);
			this.AddTransition<EventDungeonSelect, RewardDetail>((int)StateEvent.RewardDetail);
			this.AddTransition<EventDungeonSelect, QuestCategoryChange>((int)StateEvent.ChangeCategory);
			this.AddTransition<EventDungeonSelect, BackEventDungeonSelect>(kBackEventId);
			this.AddTransition<CheckNewEventDungeon, EventDungeonSelect>((int)StateEvent.Finished);
			this.AddTransition<Ranking, EventDungeonSelect>((int)StateEvent.Finished);
			this.AddTransition<RewardDetail, EventDungeonSelect>((int)StateEvent.Finished);
			// BackEventDungeonSelect sends ToAreaSelect, and for that state the event is mapped to
			// EventAreaSelect.
			this.AddTransition<BackEventDungeonSelect, EventAreaSelect>((int)StateEvent.ToAreaSelect);

			// スタミナ回復・クエスト詳細
			this.AddTransition<StaminaRecovery, DungeonSelect>((int)StateEvent.ToDungeonSelect);
			this.AddTransition<StaminaRecovery, EventDungeonSelect>((int)StateEvent.ToEventDungeonSelect);
			this.AddTransition<Detail, DungeonSelect>((int)StateEvent.ToDungeonSelect);
			this.AddTransition<Detail, EventDungeonSelect>((int)StateEvent.ToEventDungeonSelect);

			this.SetStartState<Initialize>();
		}

		/// <summary>
		/// Switches off every toggle, then switches on the child whose name is the category number;
		/// category value 2, for example, looks for a child named "2". A child must exist for each
		/// value passed. Before InitializeUiView creates QuestCategorySelectUi, the call does
		/// nothing.
		/// </summary>
		public void ChangeListChangeButtonView(int quest_type)
		{
			if(QuestCategorySelectUi != null)
			{
				var toggle_group = QuestCategorySelectUi.Toggle;

				toggle_group.SetAllTogglesOff();

				var toggle_transform = toggle_group.transform.Find(quest_type.ToString());

				toggle_transform.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
			}
		}

		/// <summary>
		/// For each canvas pair, restores ScreenSpaceCamera mode and PlaneDistance, then hands the
		/// wrapper back to the scene renderer. It then resets the main camera, destroys the
		/// scene-owned UI instances and nulls the prefab references before calling the base class.
		/// </summary>
		protected override void OnDestroy()
		{
			var scene_renderer = this.GetSceneRenderer();

			if(DynamicCanvas != null)
			{
				DynamicCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
				DynamicCanvas.planeDistance = PlaneDistance;

				if(scene_renderer != null)
				{
					scene_renderer.ReleaseCanvas(DynamicCpCanvas);
					DynamicCanvas = null;
				}
			}

			if(StaticCpCanvas != null)
			{
				StaticCanvas.planeDistance = PlaneDistance;
				StaticCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;

				if(scene_renderer != null)
				{
					scene_renderer.ReleaseCanvas(StaticCpCanvas);
					StaticCpCanvas = null;
				}
			}

			if(StaticLastCpCanvas != null)
			{
				StaticLastCanvas.planeDistance = PlaneDistance;

				if(scene_renderer != null)
				{
					scene_renderer.ReleaseCanvas(StaticLastCpCanvas);
					StaticLastCpCanvas = null;
				}
			}

			if(ShipCpCanvas != null)
			{
				// InitializeUiView destroyed the ship canvas raycaster. A new one blocking all
				// objects is added here before the canvas goes back to the renderer.
				var ship_raycaster = ShipCanvas.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
				ship_raycaster.blockingObjects = UnityEngine.UI.GraphicRaycaster.BlockingObjects.All;
				ship_raycaster.ignoreReversedGraphics = false;

				ShipCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
				ShipCanvas.planeDistance = PlaneDistance;

				if(scene_renderer != null)
				{
					scene_renderer.ReleaseCanvas(ShipCpCanvas);
					ShipCpCanvas = null;
				}
			}

			if(ShipAreaCpCanvas != null)
			{
				var ship_area_raycaster = ShipAreaCanvas.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
				ship_area_raycaster.blockingObjects = UnityEngine.UI.GraphicRaycaster.BlockingObjects.All;
				ship_area_raycaster.ignoreReversedGraphics = false;

				ShipAreaCanvas.renderMode = UnityEngine.RenderMode.ScreenSpaceCamera;
				ShipAreaCanvas.planeDistance = PlaneDistance;

				if(scene_renderer != null)
				{
					scene_renderer.ReleaseCanvas(ShipAreaCpCanvas);
					ShipAreaCpCanvas = null;
				}
			}

			// Initialize switched the camera to SolidColor clearing. Unless the next scene is a
			// field, the camera is set back to depth-only clearing at the origin.
			if(!IsToField)
			{
				UnityEngine.Camera.main.clearFlags = UnityEngine.CameraClearFlags.Depth;
				UnityEngine.Camera.main.transform.position = UnityEngine.Vector3.zero;
			}

			// Undoes Initialize's switch to a perspective camera.
			UnityEngine.Camera.main.orthographic = true;

			// The area map is unloaded before its GameObject is destroyed further down.
			if(AreaMap != null)
			{
				AreaMap.Unload();
			}

			if(WorldMapBG != null)
			{
				this.SafeDelete(WorldMapBG.gameObject);
			}

			if(WorldMap != null)
			{
				this.SafeDelete(WorldMap.gameObject);
			}

			if(AreaMap != null)
			{
				this.SafeDelete(AreaMap.gameObject);
			}

			if(ShipWorld != null)
			{
				this.SafeDelete(ShipWorld.gameObject);
			}

			if(CloudTransition != null)
			{
				this.SafeDelete(CloudTransition.gameObject);
			}

			if(DungeonSelectUi != null)
			{
				this.SafeDelete(DungeonSelectUi.gameObject);
			}

			if(QuestCategorySelectUi != null)
			{
				this.SafeDelete(QuestCategorySelectUi.gameObject);
			}

			if(EventAreaSelectUi != null)
			{
				this.SafeDelete(EventAreaSelectUi.gameObject);
			}

			if(EventDungeonSelectUi != null)
			{
				this.SafeDelete(EventDungeonSelectUi.gameObject);
			}

			// The serialized prefab references are released together with the instances.
			quest_category_select_ui_base_ = null;
			ship_item_ = null;
			cloud_transition_item_ = null;
			world_map_list_item_ = null;
			world_select_item_ = null;
			area_select_item_ = null;
			dungeon_select_ui_base_ = null;
			event_area_select_ui_base_ = null;
			event_dungeon_select_ui_base_ = null;

			base.OnDestroy();
		}

		/// <summary>
		/// Null-safe wrapper around UnityEngine.Object.DestroyObject.
		/// </summary>
		private void SafeDelete(UnityEngine.GameObject obj)
		{
			if(obj != null)
			{
				UnityEngine.Object.DestroyObject(obj);
			}
		}

		/// <summary>
		/// Header, footer and the title panel are opened together and closed together.
		/// </summary>
		public void OpenHeaderAndFooter()
		{
			this.GetHeader().Open();
			this.GetFooter().Open();
			this.SceneTitleBinderScript.Open();
		}

		public void CloseHeaderAndFooter()
		{
			// An in-progress chat drag is cancelled before the footer closes.
			this.GetFooter().CancelChatAreaDragging();
			this.GetHeader().Close();
			this.GetFooter().Close();
			this.SceneTitleBinderScript.Close();
		}

		// イベントフラグを保存し、失敗した場合はポップアップ後に再試行する
		public void SaveEventFlg(System.Action complete_callback = null)
		{
			// A null callback is replaced with the dummy function, so the success branch can
			// invoke it without a check.
			complete_callback = complete_callback ?? (System.Action)CpChopinGameUtility.DummyFunction;

			// A transparent "communicating" overlay covers the screen for the duration of the
			// request.
			this.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

			this.RequestEventFlgSave((bool result, string result_message) =>
			{
				this.GetCommonLoading().Hide();

				if(result)
				{
					complete_callback.Invoke();
				}
				else
				{
					// On failure the server message is shown, and its single button reruns the
					// whole save with the same callback. The caller's callback therefore runs only
					// after a successful save, and the retries have no limit.
					this.ShowCommonPopS1Btn(result_message, () =>
					{
						this.SaveEventFlg(complete_callback);
					});
				}
			});
		}

		/// <summary>
		/// Returns the table entry for the key, or a default entry whose Key is INVALID, so callers
		/// test IsValid instead of null. A key absent from the table, such as QUEST_19, gives an
		/// invalid entry.
		/// </summary>
		public DungeonClearedUnlockEventData GetDungeonClearedUnlockEventData(ConstantNumberTablePeer.KEY constant_number_key)
		{
			return DungeonClearedUnlockEventDataList.Find(data => data.Key == constant_number_key) ?? new DungeonClearedUnlockEventData();
		}

		/// <summary>
		/// True only when the key has a table entry, the dungeon id stored under that constant is
		/// cleared, and the entry's flag is still unset, meaning the unlock is pending. Callers use
		/// the out entry to set the flag, which makes later calls return false.
		/// </summary>
		public bool CheckDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY constant_number_key, out DungeonClearedUnlockEventData unlock_event_data)
		{
			unlock_event_data = this.GetDungeonClearedUnlockEventData(constant_number_key);

			if(unlock_event_data.IsValid() && this.GetMasterData().CheckClearedDungeon((int)ConstantNumberTablePeer.GetValue(constant_number_key)) && !CpGameEventFlagAccessor.GetFlag(unlock_event_data.EventFlagKey))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Overload for callers that need only the boolean; the new instance is overwritten by the
		/// out argument.
		/// </summary>
		public bool CheckDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY constant_number_key)
		{
			var unlock_event_data = new DungeonClearedUnlockEventData();

			return this.CheckDungeonClearedUnlockEvent(constant_number_key, out unlock_event_data);
		}

		/// <summary>
		/// Same test as CheckDungeonClearedUnlockEvent, except that the flag must already be set,
		/// meaning the unlock has been presented. WorldSelect and CheckSkip use it to gate
		/// dimension features.
		/// </summary>
		public bool IsCompletedDungeonClearedUnlockEvent(ConstantNumberTablePeer.KEY constant_number_key)
		{
			var unlock_event_data = this.GetDungeonClearedUnlockEventData(constant_number_key);

			if(unlock_event_data.IsValid() && this.GetMasterData().CheckClearedDungeon((int)ConstantNumberTablePeer.GetValue(constant_number_key)) && CpGameEventFlagAccessor.GetFlag(unlock_event_data.EventFlagKey))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Skip target passed into the scene. The defaults (-1 for the world, 0 for the area and
		/// the dungeon) mean "no target" for each level.
		/// </summary>
		public class CpQuestStartParameter
		{
			public static int kInvalidToWorldId = -1;
			public static int kInvalidToWorldAreaId = 0;
			public static int kInvalidToWorldDungeonId = 0;

			public CpQuestStartParameter()
			{
				ToWorldId = kInvalidToWorldId;
				ToWorldAreaId = kInvalidToWorldAreaId;
				ToWorldDungeonId = kInvalidToWorldDungeonId;
			}

			public int ToWorldId { get; set; }

			public int ToWorldAreaId { get; set; }

			public int ToWorldDungeonId { get; set; }

			/// <summary>
			/// The first test implies the second, so the result is just area &gt; 0 and world &gt;
			/// -1, and a dungeon id alone is not enough. World 0 with area 5 gives true; world 2
			/// with area 0 and dungeon 7 gives false.
			/// </summary>
			public bool IsValidQuestSkip
			{
				get
				{
					if(ToWorldDungeonId > kInvalidToWorldDungeonId && ToWorldAreaId > kInvalidToWorldAreaId && ToWorldId > kInvalidToWorldId)
					{
						return true;
					}

					if(ToWorldAreaId > kInvalidToWorldAreaId && ToWorldId > kInvalidToWorldId)
					{
						return true;
					}

					return false;
				}
			}
		}

		/// <summary>
		/// Holds placeholder rows instead of nulls, so readers such as Detail and
		/// GetDungeonConditions can read ids before anything is selected.
		/// </summary>
		public class SelectedQuestData
		{
			public SelectedQuestData()
			{
				this.Initialize();
			}

			public WorldTable.WorldData WorldData { get; set; }
			public WorldAreaTable.WorldAreaData AreaData { get; set; }
			public WorldDungeonTable.WorldDungeonData DungeonData { get; set; }

			public void Initialize()
			{
				WorldData = new WorldTable.WorldData();
				AreaData = new WorldAreaTable.WorldAreaData();
				DungeonData = new WorldDungeonTable.WorldDungeonData();
			}
		}

		/// <summary>
		/// Key of INVALID marks the default "not found" entry returned by
		/// GetDungeonClearedUnlockEventData.
		/// </summary>
		public class DungeonClearedUnlockEventData
		{
			public DungeonClearedUnlockEventData()
			{
				Key = ConstantNumberTablePeer.KEY.INVALID;
				EventFlagKey = string.Empty;
				TutorialPopupKey = string.Empty;
			}

			public DungeonClearedUnlockEventData(ConstantNumberTablePeer.KEY key, string event_flag_key, string tutorial_popup_key) : this()
			{
				Key = key;
				EventFlagKey = event_flag_key;
				TutorialPopupKey = tutorial_popup_key;
			}

			public ConstantNumberTablePeer.KEY Key { get; private set; }
			public string EventFlagKey { get; private set; }
			public string TutorialPopupKey { get; private set; }

			public bool IsValid()
			{
				return !(Key == ConstantNumberTablePeer.KEY.INVALID);
			}
		}
	}
}

/*
 * Drives an equipment-change scene as a state machine on top of a 3D-model scene base.
 * SetupEnvironment reads the start parameters and builds the UI prefabs, the shared status panels,
 * the popup, the cameras and the character placement, in that order. It then fills the per-slot
 * thumbnail lists. The transition table in InitStateTableImpl_ starts in InitState and runs
 * through IdleState into select, sort, recommended, view and back states. Most filtering methods
 * read the shared choose_point_ field, so whoever sets the chosen slot decides what IsChoosePoint
 * and IsTargetEquipmentKind accept. OnDestroy undoes the setup: it hands borrowed panels back to
 * their parents, writes the status back, and restores the camera and character.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public partial class CpEquipmentChangeSceneFsm : CpSceneBaseWith3DModel
	{
		/// <summary>
		/// Prefabs set in the inspector. SetupEnvironment instantiates each one that is assigned
		/// and skips each one that is null; the background prefab is instantiated twice.
		/// </summary>
		[SerializeField] GameObject equipment_top_prefab_;
		[SerializeField] GameObject equipment_bg_prefab_;
		[SerializeField] GameObject equipment_select_prefab_;
		[SerializeField] UnityEngine.Sprite sprite_takeoff_icon_;
		[SerializeField] UnityEngine.Sprite sprite_avatar_invisible_icon_;
		[SerializeField] UnityEngine.Sprite sprite_null_icon_;
		[SerializeField] UnityEngine.Sprite sprite_lock_icon_;
		[SerializeField] UnityEngine.Sprite sprite_cant_equip_icon_;
		[SerializeField] GameObject equipment_list_prefab_;
		[SerializeField] GameObject fps_display_prefab_;

		public Sprite SpriteTakeoffIcon { get { return sprite_takeoff_icon_; } }
		public Sprite SpriteAvatarInvibibleIcon { get { return sprite_avatar_invisible_icon_; } }
		public Sprite SpriteNullIcon { get { return sprite_null_icon_; } }
		public Sprite SpriteLockIcon { get { return sprite_lock_icon_; } }
		public Sprite SpriteCantEquipIcon { get { return sprite_cant_equip_icon_; } }

		/// <summary>
		/// Instances created from the prefabs, exposed read-only so the state classes can reach
		/// them.
		/// </summary>
		GameObject equipment_top_;
		public GameObject EquipmentTop { get { return equipment_top_; } }
		GameObject status_parameter_panel_;
		public GameObject StatusParameterPanel { get { return status_parameter_panel_; } }
		GameObject attribute_view_;
		public GameObject AttributeView { get { return attribute_view_; } }
		GameObject equipment_select_;
		public GameObject EquipmentSelect { get { return equipment_select_; } }
		GameObject equipment_atribute_a_;
		public GameObject EquipmentAtributeA { get { return equipment_atribute_a_; } }
		GameObject equipment_atribute_b_;
		public GameObject EquipmentAtributeB { get { return equipment_atribute_b_; } }
		Transform character_blind_transform_;
		public Transform CharacterBlindTransform { get { return character_blind_transform_; } }

		protected CpCharacterStatusView character_status_view_script_;
		protected EquipmentStatusView equipment_status_view_script_;
		GameObject sort_dialog_;
		public GameObject SortDialog { get { return sort_dialog_; } }
		CpUIButtonEventBinder button_event_binder_top_;
		public CpUIButtonEventBinder ButtonEventBinderTop { get { return button_event_binder_top_; } }
		CpUIButtonEventBinder button_event_binder_select_;
		public CpUIButtonEventBinder ButtonEventBinderSelect { get { return button_event_binder_select_; } }
		CpUIButtonEventBinder button_event_binder_attribute_;
		public CpUIButtonEventBinder ButtonEventBinderAttribute { get { return button_event_binder_attribute_; } }
		CpEquipmentStatusDetailPopup equipment_status_detail_popup_script_;
		public CpEquipmentStatusDetailPopup EquipmentStatusDetailPopupScript { get { return equipment_status_detail_popup_script_; } }
		/// <summary>
		/// Indexes CpCharacterModelContainer.Instance.ListContainer to pick the character model
		/// that this scene positions, shows and hides.
		/// </summary>
		int index_character_;
		public int IndexCharacter { get { return index_character_; } }
		public ulong SelectedUserEquipmentId { get; set; }
		/// <summary>
		/// Slot ids. None through ExtraWeapon run 0 to 10, so ThmbnailListMax = 11 sizes the
		/// thumbnail lists to hold exactly those indices; the looks slots go on from 11 and Max is
		/// 18.
		/// </summary>
		public enum SelectPoint
		{
			Invalid = -1,
			None,
			EquipHead,
			EquipArmor,
			EquipBoots,
			EquipGauntlet,
			Weapon,
			SubWeapon1,
			SubWeapon2,
			SubWeapon3,
			SubWeapon4,
			ExtraWeapon,
			LooksHead,
			LooksArmor,
			LooksGauntlet,
			LooksBoots,
			LooksWeapon,
			LooksExtraWeapon,
			AuxiliaryEquipment,
			Max,
			ThmbnailListMax = 11,
		}
		/// <summary>
		/// Starts at Invalid (-1) instead of None, so a first comparison against any real slot,
		/// None included, reads as a change.
		/// </summary>
		SelectPoint prev_choose_point_ = SelectPoint.Invalid;
		public SelectPoint PrevChoosePoint { get { return prev_choose_point_; } set { prev_choose_point_ = value; } }
		SelectPoint choose_point_;
		public SelectPoint ChoosePoint { get { return choose_point_; } set { choose_point_ = value; } }
		protected CpModelViewEventBinder modelview_event_binder_;
		public CpModelViewEventBinder ModelViewEventBinder { get { return modelview_event_binder_; } }
		protected CpModelViewEventBinder modelview_event_binder_b_;
		public CpModelViewEventBinder ModelViewEventBinderB { get { return modelview_event_binder_b_; } }
		protected CpEquipmentPanelLocator equipment_panel_locator_top_script_;
		protected CpAttributeViewLocator attribute_view_locator_script_;
		public CpAttributeViewLocator AttributeViewLocatorScript { get { return attribute_view_locator_script_; } }
		protected CpStatusPanelParameterBinder equipment_status_parameter_script_;
		public CpStatusPanelParameterBinder EquipmentStatusParameterScript { get { return equipment_status_parameter_script_; } }
		protected CpEquipmentStatusParameterVariationBinder equipment_status_parameter_variation_script_;
		public CpEquipmentStatusParameterVariationBinder EquipmentStatusParameterVariationScript { get { return equipment_status_parameter_variation_script_; } }
		protected CpStatusPanelAttributeFITWBinder equipment_status_attribute_fitw_script_;
		public CpStatusPanelAttributeFITWBinder EquipmentStatusAttributeFITWScript { get { return equipment_status_attribute_fitw_script_; } }
		protected CpStatusPanelAttributeLDBinder equipment_status_attribute_ld_script_;
		public CpStatusPanelAttributeLDBinder EquipmentStatusAttributeLDScript { get { return equipment_status_attribute_ld_script_; } }
		protected CpEquipmentStatusAttributeVariationBinder equipment_status_attribute_variation_script_;
		public CpEquipmentStatusAttributeVariationBinder EquipmentStatusAttributeVariationScript { get { return equipment_status_attribute_variation_script_; } }
		protected CpEquipmentTopBinder equipment_top_script_;
		public CpEquipmentTopBinder EquipmentTopScript { get { return equipment_top_script_; } }
		protected CpCommonPopS2Btn common_popup_;

		protected List<UnityEngine.Sprite> list_equipment_sprite_;
		public List<UnityEngine.Sprite> ListEquipmentSprite { get { return list_equipment_sprite_; } }
		protected List<UnityEngine.Sprite> list_looks_sprite_;
		public List<UnityEngine.Sprite> ListLooksSprite { get { return list_looks_sprite_; } }
		protected List<UnityEngine.Sprite> list_ability_icon_;
		public List<UnityEngine.Sprite> ListAbilityIcon { get { return list_ability_icon_; } }
		public enum NextScene
        {
			None,
			TutorialEnd,
        }
		/// <summary>
		/// Static, so one value is shared by every instance and outlives any single scene object.
		/// </summary>
		public static NextScene mNextScene;
		[SerializeField] Sprite attribute_none_icon_;
		public Sprite AttributeNoneIcon { get { return attribute_none_icon_; } }
		[SerializeField] List<Sprite> list_attribute_icon_;
		public List<Sprite> ListAttributeIcon { get { return list_attribute_icon_; } }

		CharacterStatusDouble status_;
		public CharacterStatusDouble StatusParameter { get { return status_; } set { status_ = value; } }
		/// <summary>
		/// Allocated in SetupEnvironment with a capacity equal to the number of rows in the model
		/// equipment table.
		/// </summary>
		Dictionary<int, bool> dict_equipable_;
		public Dictionary<int, bool> DictEquipable { get { return dict_equipable_; } }
		private bool is_looks_mode_;
		public bool IsLooksMode { get { return is_looks_mode_; } set { is_looks_mode_ = value; } }
		/// <summary>
		/// Starts true, so the first entry into the idle state can be told apart from later ones.
		/// </summary>
		private bool is_idle_first_ = true;
		public bool IsIdleFirst { get { return is_idle_first_; } set { is_idle_first_ = value; } }

		/// <summary>
		/// Lists of indices into EquipmentContainer.List, one per slot group, built together by
		/// ListupEquipableInfo.
		/// </summary>
		List<int> list_equipable_weapon_;
		public List<int> EquipableWeaponList { get { return list_equipable_weapon_; } }
		List<int> list_equipable_head_;
		public List<int> EquipableHeadList { get { return list_equipable_head_; } }
		List<int> list_equipable_armor_;
		public List<int> EquipableArmorList { get { return list_equipable_armor_; } }
		List<int> list_equipable_gauntlet_;
		public List<int> EquipableGauntletList { get { return list_equipable_gauntlet_; } }
		List<int> list_equipable_boots_;
		public List<int> EquipableBootsList { get { return list_equipable_boots_; } }
		List<int> list_for_sort_index_;
		public List<int> ListForSortIndex { get { return list_for_sort_index_; } }
		List<CpEquipmentStatusInfo> list_for_sort_;
		public List<CpEquipmentStatusInfo> ListForSort { get { return list_for_sort_; } }
		private CpEquipmentStatusInfo empty_equipment_;

		/// <summary>
		/// Created lazily on first read and reused after that, so every caller gets the same blank
		/// CpEquipmentStatusInfo instance.
		/// </summary>
		protected CpEquipmentStatusInfo EmptyEquipment
		{
			get
			{
				if (null == empty_equipment_)
				{
					empty_equipment_ = new CpEquipmentStatusInfo();
				}
				return empty_equipment_;
			}
		}

		List<int> list_equip_kind_;
		public List<int> ListEquipKind { get { return list_equip_kind_; } }


		public event Action OnClickFooterHome;
		public CpBaseEquipmentListFsm EquipmentListFsm { get { return equipment_list_fsm_; } set { equipment_list_fsm_ = value; } }

		[SerializeField] protected Camera character_camera_;
		protected eTutorialEquipCnt tutorial_equip_cnt_;
		private CpCommonPopS1Btn tutorial_error_save_dialog_;
		[SerializeField] protected Sprite base_sprite_;

		/// <summary>
		/// The enum values run 0 to 8. The table below also uses the raw ids -100 and -2, which
		/// cannot collide with these values.
		/// </summary>
		private enum StateEvent
		{
			Finished,
			Back,
			Init,
			Select,
			SelectLooks,
			Sort,
			Recommended,
			AbilityList,
			ViewMode,
		}

		/// <summary>
		/// Step of the equip tutorial; the order FIRST, SECOND, END follows the declaration.
		/// </summary>
		protected enum eTutorialEquipCnt
		{
			FIRST,
			SECOND,
			END,
		}

        /// <summary>
        /// Each AddTransition maps (from state, event id) to a target state. Both select states
        /// leave through event -100 to their back states, and those then finish into IdleState.
        /// AddAnyTransition lets event -2 reach ForceSyncState from any state. InitState is the
        /// entry point, and RecommendedState finishing goes back through InitState, not straight to
        /// IdleState.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
	        AddTransition<InitState, IdleState>((int)StateEvent.Finished);
	        AddTransition<IdleState, SelectState>((int)StateEvent.Select);
	        AddTransition<IdleState, SelectLooksState>((int)StateEvent.SelectLooks);
	        AddTransition<IdleState, RecommendedState>((int)StateEvent.Recommended);
	        AddTransition<IdleState, ViewModeState>((int)StateEvent.ViewMode);
	        AddTransition<ViewModeState, IdleState>((int)StateEvent.Finished);
	        AddTransition<IdleState, BackState>((int)StateEvent.Back);
	        AddTransition<SelectState, InitState>((int)StateEvent.Init);
	        AddTransition<SelectState, SortState>((int)StateEvent.Sort);
	        AddTransition<SelectState,SelectBackState>(-100);
	        AddTransition<SelectBackState,IdleState>((int)StateEvent.Finished);
	        AddTransition<SelectLooksState, InitState>((int)StateEvent.Init);
	        AddTransition<SelectLooksState, SortLooksState>((int)StateEvent.Sort);
	        AddTransition<SelectLooksState,SelectLooksBackState>(-100);
	        AddTransition<SelectLooksBackState,IdleState>((int)StateEvent.Finished);
	        AddTransition<SortState, SelectState>((int)StateEvent.Back);
	        AddTransition<SortLooksState, SelectLooksState>((int)StateEvent.Back);
	        AddTransition<RecommendedState, InitState>((int)StateEvent.Finished);
	        AddTransition<RecommendedState,IdleState>((int)StateEvent.Back);
	        AddAnyTransition<ForceSyncState>(-2);
	        SetStartState<InitState>();
        }

		/// <summary>
		/// Loads the sprites at the item's resource URI and reports the first one through the
		/// item's callback. If nothing loaded (null or empty array), base_sprite_ is passed
		/// instead, so the callback always gets a sprite with the flag true.
		/// </summary>
		public void AddLoadThumbnail(CpBaseItemThumbnailInfo info)
		{
			LoadSprite(info.ResourceURI, (Sprite[] array_sprite) =>
			{
				var sprite = base_sprite_;
				if (null != array_sprite && array_sprite.Length > 0)
				{
					sprite = array_sprite[0];
				}
				info.CallbackDelegater(sprite, true);
			});
		}

		/// <summary>
		/// Cancels every pending LoadSprite request, including the thumbnail requests started by
		/// AddLoadThumbnail.
		/// </summary>
		public void ClearThmbnailLoadRequestAll()
		{
			CancelLoadSpriteAll();
		}

		protected static readonly float kMainCameraDepth = 1.0f;
		private static readonly float kModelScaleSize = 1.0f;
		/// <summary>
		/// Bias passed to the equipment list FSM's Setup together with the list area transform.
		/// </summary>
		private static readonly float kEquipmentListBias = 48.0f;
		protected static readonly string TUTORIAL_EQUIP = "SECOND_TUTORIAL_EQUIP";

		[SerializeField] protected CpAlphaAnimationBinder dynamic_alpha_animation_binder_;
		protected static readonly string kEquipChangeBGCanvasName = "EquipChangeBGCanvas";
		protected List<CpAlphaAnimationBinder> list_alpha_animation_binder_;
		[SerializeField] protected CpGalsalorTween tween_;
		protected bool is_already_sync_;

		[SerializeField] List<CpCharaLooksLocator> chara_looks_locator_list_;
		/// <summary>
		/// Picks the looks locator by the current character's tribe: Beastman uses entry 1,
		/// AbyssGreat uses entry 2, and every other tribe uses entry 0. The inspector list
		/// therefore needs at least three entries for those two tribes to work. SetupMainCamera and
		/// SetupCharacterPosition both call this, so the camera and the model come from the same
		/// locator.
		/// </summary>
		protected CpCharaLooksLocator GetLoooksLocator()
		{
			int locator_index = 0;
			var game_main = GetGameMain();
			switch (game_main.UserInfo.CurrentCharacter.AvatarInfo.Tribe)
			{
				case (int)(DefaultDBPeer.AVATAR_TRIBE.Beastman):
					locator_index = 1;
					break;
				case (int)(DefaultDBPeer.AVATAR_TRIBE.AbyssGreat):
					locator_index = 2;
					break;
			}
			return chara_looks_locator_list_[locator_index];
		}

		[SerializeField] protected List<Sprite> list_lefthand_bg_sprite_;

        /// <summary>
        /// The order matters here. ParseStartParameter must run before CreateEquipmentPrefabs
        /// because the panel creators read dict_start_param_. The prefabs must exist before the
        /// alpha-binder capture below, which reads equipment_top_ and the character status view.
        /// Returns false without doing any local setup if the base setup fails.
        /// </summary>
        public override bool SetupEnvironment()
        {
			if (false == base.SetupEnvironment())
			{
				return false;
			}

			// Clears any back request left over so that a fresh setup does not act on it.
			is_request_back_ = false;
			ParseStartParameter();
			CreateEquipmentPrefabs();
			CreateCommonPopup();

			var game_main = GetGameMain();
			// Recounts the sub-weapon and auxiliary slots the user can equip before any slot UI is
			// built from them.
			game_main.UserInfo.RecalcSubWeaponEquipableCount();
			game_main.UserInfo.RecalcAuxiliaryEquipmentEquipableCount();
			
			SetupMainCamera();
			SetupCharacterPosition();
            SetupGlowCamera(character_camera_);

			var model_num = CpModelResourceTableAccessor.ModelEquipmentTable.GetAllData.Count;
			dict_equipable_ = new Dictionary<int, bool>(model_num);

			var eq_num = GetGameMain().UserInfo.EquipmentContainer.List.Count;
			list_for_sort_ = new List<CpEquipmentStatusInfo>(eq_num);

			list_equip_kind_ = new List<int>(128);

			// Fills all 11 slots (indices 0 to 10) of each thumbnail list with SpriteNull. The
			// equipment list then marks SubWeapon1 to SubWeapon4 (indices 6 to 9) with the lock
			// icon; the looks and ability lists keep SpriteNull there.
			var num = (int)(SelectPoint.ThmbnailListMax);
			list_equipment_sprite_ = new List<UnityEngine.Sprite>(num);
			list_looks_sprite_ = new List<UnityEngine.Sprite>(num);
			list_ability_icon_ = new List<UnityEngine.Sprite>(num);
			for (int i = 0; i < num; i++)
			{
				list_equipment_sprite_.Add(SpriteNull);
				list_looks_sprite_.Add(SpriteNull);
				list_ability_icon_.Add(SpriteNull);

			}
			list_equipment_sprite_[(int)(SelectPoint.SubWeapon1)] = SpriteLockIcon;
			list_equipment_sprite_[(int)(SelectPoint.SubWeapon2)] = SpriteLockIcon;
			list_equipment_sprite_[(int)(SelectPoint.SubWeapon3)] = SpriteLockIcon;
			list_equipment_sprite_[(int)(SelectPoint.SubWeapon4)] = SpriteLockIcon;

			// Collects the alpha binders under the top panel and the character status panel, plus
			// the inspector one. Each binder then records its current alpha as the default, so
			// later fades have a baseline to return to.
			list_alpha_animation_binder_ = new List<CpAlphaAnimationBinder>();
			var equipment_top_alpha_binder = equipment_top_.GetComponentInChildren<CpAlphaAnimationBinder>();
			if (null != equipment_top_alpha_binder)
			{
				list_alpha_animation_binder_.Add(equipment_top_alpha_binder);
			}
			var character_status_alpha_binder = character_status_view_script_.gameObject.GetComponentInChildren<CpAlphaAnimationBinder>();
			if (null != character_status_alpha_binder)
			{
				list_alpha_animation_binder_.Add(character_status_alpha_binder);
			}
			list_alpha_animation_binder_.Add(dynamic_alpha_animation_binder_);
			
			foreach (var item in list_alpha_animation_binder_)
			{
				item.CaptureDefaultAlpha();
			}

			return true;
        }

        /// <summary>
        /// The background prefab goes once onto the named BG canvas and once onto the main canvas;
        /// the second copy's transform is kept as the character blind. The top panel supplies the
        /// button binder, the panel locator and the two model-rotation collision binders. The
        /// select panel must exist before CreateOrRecycleEquipmenList, which reads its list area.
        /// It is hidden only after the list and the status panels are set up.
        /// </summary>
        private void CreateEquipmentPrefabs()
		{
			if (null != equipment_bg_prefab_)
			{
				var go_bg = Instantiate(equipment_bg_prefab_);
				GetBGCanvas(kEquipChangeBGCanvasName).AddUI(go_bg);

				var go_blind = Instantiate(equipment_bg_prefab_);
				GetCanvas().AddUI(go_blind);
				character_blind_transform_ = go_blind.GetComponent<Transform>();
			}

			if (null != equipment_top_prefab_)
			{
				equipment_top_ = Instantiate(equipment_top_prefab_);
				GetCanvas().AddUI(equipment_top_);
				button_event_binder_top_ = equipment_top_.GetComponent<CpUIButtonEventBinder>();
				equipment_panel_locator_top_script_ = equipment_top_.GetComponent<CpEquipmentPanelLocator>();
				equipment_top_script_ = equipment_top_.GetComponent<CpEquipmentTopBinder>();
				modelview_event_binder_ = equipment_top_script_.ModelRotateCollisionA;
				modelview_event_binder_b_ = equipment_top_script_.ModelRotateCollisionB;
			}
			if (null != equipment_select_prefab_)
			{
				equipment_select_ = Instantiate(equipment_select_prefab_);
				button_event_binder_select_ = equipment_select_.GetComponent<CpUIButtonEventBinder>();
				GetCanvas().AddUI(equipment_select_);
			}

			CreateOrRecycleEquipmenList();
			CreateOrRecycleEquipStatusPanel();
			CreateOrRecycleCharaStatusPanel();

			if (null != equipment_select_)
			{
				equipment_select_.SetActive(false);
			}

			InstantiateTitlePanel();
			if (null != fps_display_prefab_)
			{
				var fps_display = Instantiate(fps_display_prefab_);
				GetCanvas().AddUI(fps_display);
			}
		}

		protected Dictionary<string, object> dict_start_param_;
		/// <summary>
		/// Expects StartParameter to be a Dictionary&lt;string, object&gt;. Looks mode turns on
		/// only when a "mode" key holds the string "avatar"; a missing key or any other value
		/// leaves it off.
		/// </summary>
		protected void ParseStartParameter()
		{
			dict_start_param_ = StartParameter as Dictionary<string, object>;
			IsLooksMode = dict_start_param_.ContainsKey("mode") && ("avatar" == (string)dict_start_param_["mode"]);
		}

		protected GameObject equipment_list_;

		protected CpBaseEquipmentListFsm equipment_list_fsm_;

		protected RectTransform equipment_list_parent_;

		protected Transform equipment_list_transform_;

		protected Transform equipment_list_fsm_parent_;
		protected Transform equipment_list_view_parent_;
		/// <summary>
		/// Moves the instantiated list under this scene's transform but keeps its original parent
		/// in equipment_list_fsm_parent_. The list FSM is then laid out in the select panel's
		/// bottom list area, so equipment_select_ must already exist.
		/// </summary>
		private void CreateOrRecycleEquipmenList()
		{
			if (null != equipment_list_prefab_)
			{
				equipment_list_ = Instantiate(equipment_list_prefab_);
				equipment_list_fsm_ = equipment_list_.GetComponent<CpBaseEquipmentListFsm>();
				equipment_list_transform_ = equipment_list_.GetComponent<Transform>();
				equipment_list_fsm_parent_ = equipment_list_transform_.parent;
				equipment_list_transform_.SetParent(gameObject.GetComponent<Transform>(), false);
			}
			var bottom_area = equipment_select_.GetComponent<CpBaseListArea>();
			equipment_list_fsm_.Setup(bottom_area.ListAreaTransform, kEquipmentListBias);
		}

		/// <summary>
		/// Destroys the list instance made from the prefab, if one was made.
		/// </summary>
		private void ReleaseEquipmentList()
		{
			if (null != equipment_list_)
			{
				Destroy(equipment_list_);
			}
		}

		protected Transform trans_chara_status_panel_parent_;
		/// <summary>
		/// If the start parameters supply a character status panel, it is borrowed: its parent is
		/// saved and it is moved onto this canvas, and ReleaseCharaStatusPanel puts it back.
		/// Otherwise a new panel is created under this scene, set up from the user info, given a
		/// help callback for the meripo button, and opened.
		/// </summary>
		private void CreateOrRecycleCharaStatusPanel()
		{
			if (dict_start_param_.ContainsKey("character_status_panel"))
			{
				character_status_view_script_ = dict_start_param_["character_status_panel"] as CpCharacterStatusView;
				trans_chara_status_panel_parent_ = character_status_view_script_.gameObject.GetComponent<Transform>().parent;
				GetCanvas().AddUI(character_status_view_script_.gameObject);
 			}
 			else
 			{
	 			character_status_view_script_ = CpCharacterStatusView.Create(gameObject);
				GetCanvas().AddUI(character_status_view_script_.gameObject);
				character_status_view_script_.Setup(GetGameMain().UserInfo);
                character_status_view_script_.OnSelectedMeripoHelp = () =>
                {
                    ShowHelpDetail(HelpTablePeer.KEY.WHIAT_IS_MERIPO_74, () => { });
                };
				character_status_view_script_.Open();
			}
		}

		/// <summary>
		/// Only a borrowed panel is reparented back to its saved parent, without keeping world
		/// position; a panel this scene created stays under the scene object.
		/// </summary>
		private void ReleaseCharaStatusPanel()
		{
			if (dict_start_param_.ContainsKey("character_status_panel"))
			{
				character_status_view_script_.gameObject.GetComponent<Transform>().SetParent(trans_chara_status_panel_parent_, false);
 			}
		}

		protected Transform trans_equip_status_panel_parent_;
		/// <summary>
		/// Same borrow-or-create rule as the character panel. A newly created equipment status
		/// panel is opened and then deactivated at once, so it starts hidden until a state shows
		/// it.
		/// </summary>
		private void CreateOrRecycleEquipStatusPanel()
		{
			if (dict_start_param_.ContainsKey("equipment_status_panel"))
			{
				equipment_status_view_script_ = dict_start_param_["equipment_status_panel"] as EquipmentStatusView;
				trans_equip_status_panel_parent_ = equipment_status_view_script_.gameObject.GetComponent<Transform>().parent;
				GetCanvas().AddUI(equipment_status_view_script_.gameObject);
 			}
 			else
 			{
	 			equipment_status_view_script_ = EquipmentStatusView.Create(gameObject);
				GetCanvas().AddUI(equipment_status_view_script_.gameObject);
				equipment_status_view_script_.Open();
				equipment_status_view_script_.gameObject.SetActive(false);
 			}
		}

		/// <summary>
		/// Returns a borrowed equipment status panel to its saved parent; a panel this scene
		/// created is left alone.
		/// </summary>
		private void ReleaseEquipStatusPanel()
		{
			if (dict_start_param_.ContainsKey("equipment_status_panel"))
			{
				equipment_status_view_script_.gameObject.GetComponent<Transform>().SetParent(trans_equip_status_panel_parent_, false);
 			}
		}

        protected bool is_request_back_;

		/// <summary>
		/// Instantiates a copy of the shared two-button popup and adds it to the foreground canvas
		/// so it draws above the scene UI.
		/// </summary>
		private void CreateCommonPopup()
		{
			common_popup_ = Instantiate(GetCommonPopS2Btn());
			var popup_transform = common_popup_.GetComponent<Transform>();
			if (null != popup_transform)
			{
				GetForeGroundCanvas().AddUI(common_popup_.gameObject);
			}
		}

		/// <summary>
		/// Destroys the popup and clears the field, so a second call does nothing.
		/// </summary>
		private void ReleaseCommonPopup()
		{
			if (null != common_popup_)
			{
				Destroy(common_popup_.gameObject);
				common_popup_ = null;
			}
		}

        /// <summary>
        /// Saves the main camera's settings into camera_parameter_, creating it on first use. Takes
        /// the locator camera and its rotation from the tribe's looks locator, raises the main
        /// camera depth to 1, and points the equipment BG canvas at the character camera.
        /// ReleaseMainCamera reverses the canvas and depth changes.
        /// </summary>
        protected override void SetupMainCamera()
        {
            if (camera_parameter_ == null)
	        {
		        camera_parameter_ = new CameraParam();
	        }
	        main_camera_ = Camera.main;
	        camera_parameter_.Import(main_camera_);

	        var looks_locator = GetLoooksLocator();
	        locator_camera_ = looks_locator.LocatorCamera;
	        locator_camera_rotation_ = looks_locator.LocatorCameraRotation;

	        var cam = main_camera_;
	        SetupUICamera(ref cam);
			
	        main_camera_.depth = kMainCameraDepth;
			
			var canvas = SearchTargetCanvas(kEquipChangeBGCanvasName);
			if (null != canvas)
			{
				canvas.worldCamera = character_camera_;
			}
        }

        /// <summary>
        /// Points the BG canvas back at the main camera before the base release runs, then resets
        /// the depth to 0, undoing SetupMainCamera.
        /// </summary>
        protected override void ReleaseMainCamera()
        {
	        var canvas = SearchTargetCanvas(kEquipChangeBGCanvasName);
	        if (null != canvas)
	        {
		        canvas.worldCamera = main_camera_;
	        }

	        base.ReleaseMainCamera();

	        main_camera_.depth = 0.0f;
        }

		/// <summary>
		/// Parents the selected character model under the tribe locator's character anchor, keeping
		/// local values, and resets its scale to 1.
		/// </summary>
		protected void SetupCharacterPosition()
		{
			var loocks_locator = GetLoooksLocator();
			var character_go_transform = CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject.transform;
			character_go_transform.SetParent(loocks_locator.LocatorCharacter, false);
			character_go_transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Detaches the model to the scene root and resets its scale; OnDestroy calls this last
		/// among the teardown steps, after the model has been hidden.
		/// </summary>
		protected void ReleaseCharacterPosition()
		{
			var character_go_transform = CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject.transform;
			character_go_transform.SetParent(null, false);
			character_go_transform.localScale = Vector3.one;
		}

		/// <summary>
		/// kModelScaleSize is 1.0, so the scale set here matches the Vector3.one that
		/// HideCharacterModel restores. The idle motion is attached before the model is made
		/// visible.
		/// </summary>
		public void ShowCharacterModel()
		{
			var character_go_transform = CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject.transform;
			character_go_transform.localScale = new Vector3(kModelScaleSize, kModelScaleSize, kModelScaleSize);
			var model_builder = CpCharacterModelContainer.Instance.ListContainer[index_character_];
			SetupIdleMotion(model_builder as CpCharacterModelBuilder);
			model_builder.Visible = true;
		}

		/// <summary>
		/// Mirror of ShowCharacterModel: detaches the idle motion, hides the model, then resets its
		/// scale.
		/// </summary>
		public void HideCharacterModel()
		{
			var model_builder = CpCharacterModelContainer.Instance.ListContainer[index_character_];
			DettachIdleMotion();
			model_builder.Visible = false;
			var character_go_transform = CpCharacterModelContainer.Instance.ListContainer[index_character_].Character.gameObject.transform;
			character_go_transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Converts the double-based status to ints once and pushes each value into whichever
		/// binders are assigned; each binder is checked for null on its own. The resistance setters
		/// all get 0 as their second argument.
		/// </summary>
		public void UpdateStatusParameterPanel()
		{
			var status = StatusParameter.ToInt();
			if (null != equipment_status_parameter_script_)
			{
				equipment_status_parameter_script_.SetHp  (status.Hp);
				equipment_status_parameter_script_.SetStr (status.Str);
				equipment_status_parameter_script_.SetInt (status.Int);
				equipment_status_parameter_script_.SetVit (status.Vit);
				equipment_status_parameter_script_.SetMnd (status.Mnd);
				equipment_status_parameter_script_.SetAgi (status.Agi);
				equipment_status_parameter_script_.SetHit (status.Hit);
				equipment_status_parameter_script_.SetDodge(status.Dodge);
				equipment_status_parameter_script_.SetCri (status.Cri);
				equipment_status_parameter_script_.SetTotal(status.TotalPower);
			}

			if (null != equipment_status_attribute_fitw_script_)
			{
				equipment_status_attribute_fitw_script_.SetFireValue(status.ResistFire, 0);
				equipment_status_attribute_fitw_script_.SetWindValue(status.ResistWind, 0);
				equipment_status_attribute_fitw_script_.SetIceValue(status.ResistIce, 0);
				equipment_status_attribute_fitw_script_.SetThunderValue(status.ResistThunder, 0);
			}
			if (null != equipment_status_attribute_ld_script_)
			{
				equipment_status_attribute_ld_script_.SetLightValue(status.ResistLight, 0);
				equipment_status_attribute_ld_script_.SetDarkValue(status.ResistDark, 0);
			}
		}

		public void Activate(GameObject obj)
		{
			obj.SetActive(true);
		}

		public void Inactivate(GameObject obj)
		{
			obj.SetActive(false);
		}

		/// <summary>
		/// Sets the first 16 entries of the base's arguments_ array to null.
		/// </summary>
		private void ClearLuaArgment()
		{
			for (int i = 0; i < 16; i++)
			{
				arguments_[i] = null;
			}
		}

		/// <summary>
		/// With nothing chosen (None) every slot counts as needing a reload; otherwise only the
		/// chosen slot does. For example, with EquipHead chosen, IsNeedReload(Weapon) returns
		/// false.
		/// </summary>
		public bool IsNeedReload(SelectPoint point)
		{
			if (choose_point_ == SelectPoint.None)
			{
				return true;
			}
			return choose_point_ == point;
		}

		/// <summary>
		/// Picks the looks thumbnail list in looks mode and the equipment list otherwise.
		/// </summary>
		private List<UnityEngine.Sprite> GetThumbnailList()
		{
			if (is_looks_mode_)
			{
				return list_looks_sprite_;
			}
			return list_equipment_sprite_;
		}

        /// <summary>
        /// Maps an element to an index in list_attribute_icon_: FIRE 0, WIND 1, THUNDER 2, ICE 3,
        /// SHINE 4, DARK 5. Null or any other element gives 6, so the inspector list needs at least
        /// seven sprites.
        /// </summary>
        protected int GetAttributeIconIndex(CpEquipmentStatusInfo esi)
        {
            if (null == esi) { return 6; }
			switch (esi.Element)
			{
				case EnumDefine.Element.FIRE:
					return 0;
				case EnumDefine.Element.ICE:
					return 3;
				case EnumDefine.Element.WIND:
					return 1;
				case EnumDefine.Element.THUNDER:
					return 2;
				case EnumDefine.Element.SHINE:
					return 4;
				case EnumDefine.Element.DARK:
					return 5;
				default:
					return 6;
			}
        }

        /// <summary>
        /// Reads the current character's equipped id for the slot: the Equip and weapon slots come
        /// from EquipmentInfo, the Looks slots from EquipmentLooksInfo, and ExtraWeapon reads
        /// ShieldId. Slots not listed, such as None or AuxiliaryEquipment, keep id 0, and that id
        /// is still looked up in the container.
        /// </summary>
        protected CpEquipmentStatusInfo GetEquipmentStatusAtSelectPoint(SelectPoint point)
        {
            var game_main = GetGameMain();
			ulong user_equipment_id = 0;
			switch (point)
			{
				case SelectPoint.Weapon:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.MainWeaponId;
					break;
				case SelectPoint.SubWeapon1:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.SubWeapon1Id;
					break;
				case SelectPoint.SubWeapon2:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.SubWeapon2Id;
					break;
				case SelectPoint.SubWeapon3:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.SubWeapon3Id;
					break;
				case SelectPoint.SubWeapon4:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.SubWeapon4Id;
					break;
				case SelectPoint.ExtraWeapon:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.ShieldId;
					break;
				case SelectPoint.EquipHead:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.HeadId;
					break;
				case SelectPoint.EquipArmor:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.ArmorId;
					break;
				case SelectPoint.EquipGauntlet:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.GauntletId;
					break;
				case SelectPoint.EquipBoots:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.BootsId;
					break;
				case SelectPoint.LooksHead:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentLooksInfo.HeadId;
					break;
				case SelectPoint.LooksArmor:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentLooksInfo.ArmorId;
					break;
				case SelectPoint.LooksGauntlet:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentLooksInfo.GauntletId;
					break;
				case SelectPoint.LooksBoots:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentLooksInfo.BootsId;
					break;
				case SelectPoint.LooksWeapon:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentLooksInfo.MainWeaponId;
					break;
				case SelectPoint.LooksExtraWeapon:
					user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentLooksInfo.ShieldId;
					break;
			}

			CpEquipmentStatusInfo esi = null;
			if (0 <= user_equipment_id)
			{
				esi = GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
			}

			return esi;
        }

        /// <summary>
        /// Hands the callback the element icon of the equipment in the slot, or the null icon when
        /// that equipment is not valid.
        /// </summary>
        private void SetAttributeIcon(Action<Sprite> function, SelectPoint point)
        {
            var esi = GetEquipmentStatusAtSelectPoint(point);
			if (esi.IsValid())
			{
				function(list_attribute_icon_[GetAttributeIconIndex(esi)]);
			}
			else
			{
				function(sprite_null_icon_);
			}
        }

		/// <summary>
		/// Only clears the list it is given; callers pass the list on to IsTargetEquipmentKind
		/// afterwards.
		/// </summary>
		public void SearchTargetEquipKind(List<int> list_equip_kind)
		{
			list_equip_kind.Clear();
		}

        /// <summary>
        /// Overload that looks up the equipment by its position in EquipmentContainer.List;
        /// ListupEquipableInfo passes loop indices 0 to count-1.
        /// </summary>
        public bool IsTargetEquipmentKind(List<int> list_equip_kind, int equipment_list_index, int tribe_id, int gender_id, bool is_recommended = false)
        {
            CpEquipmentStatusInfo esi = GetGameMain().UserInfo.EquipmentContainer.List[equipment_list_index];
            return IsTargetEquipmentKind(list_equip_kind, esi, tribe_id, gender_id, is_recommended);
        }

        /// <summary>
        /// Filters in order: the item must be valid, be a weapon or protector, have a nonzero
        /// EquippingFlag, fit the chosen slot, and fit the character's job. Tribe and gender ids of
        /// 0 on the item mean any. For example, an item with TribeId 0 and GenderId 2 passes for
        /// any tribe, but only when gender_id is 2.
        /// </summary>
        public bool IsTargetEquipmentKind(List<int> list_equip_kind, CpEquipmentStatusInfo esi, int tribe_id, int gender_id, bool is_recommended = false)
        {
            if (false == esi.IsValid()) { return false; }
			if (esi.EquipmentKind != EnumDefine.EQUIPMENT_KIND.WEAPON
				&& esi.EquipmentKind != EnumDefine.EQUIPMENT_KIND.PROTECTOR)
			{
				return false;
			}
			if (0 == esi.EquipmentData.EquippingFlag)
			{
				return false;
			}
			if (!IsChoosePoint(esi, is_recommended)) { return false; }
			if (!IsTargetEquipmentJob(esi)) { return false; }

			return (0 == esi.EquipmentData.TribeId || tribe_id == esi.EquipmentData.TribeId) 
				&& ( 0 == esi.EquipmentData.GenderId || gender_id == esi.EquipmentData.GenderId );
		}

        /// <summary>
        /// Finds the install rows for the item's install group; if there are none, the result is
        /// false. Weapons of type TARGETING_PERFORMER_2 or CHERRY_HEART_7 must match the main job.
        /// Other weapons may match the main or the sub job. Protectors must match the main job.
        /// </summary>
        public bool IsTargetEquipmentJob(CpEquipmentStatusInfo esi)
        {
            var chara_info = GetGameMain().UserInfo.CurrentCharacter;
            List<EquipmentInstallTable.EquipmentInstallData> data_list;
			data_list = EquipmentInstallTablePeer.GetDatasByInstallGroup(esi.EquipmentData.EquipmentInstallGroup);
			if (esi.EquipmentKind == EnumDefine.EQUIPMENT_KIND.WEAPON)
			{
				if (data_list.Count > 0)
				{
					if (esi.EquipmentData.EquipmentType == (int)EnumDefine.EQUIPMENT_TYPE.TARGETING_PERFORMER_2
						|| esi.EquipmentData.EquipmentType == (int)EnumDefine.EQUIPMENT_TYPE.CHERRY_HEART_7)
					{
						return data_list.Find(e => e.JobId == chara_info.MainJobId.Value) != null;
					}
					else
					{
						return data_list.Find(e => e.JobId == chara_info.MainJobId.Value || e.JobId == chara_info.SubJobId.Value) != null;
					}
				}
			}
			else
            {
				if (data_list.Count > 0)
				{
					return data_list.Find(e => e.JobId == chara_info.MainJobId.Value) != null;
				}
            }

			return false;
        }

        /// <summary>
        /// Decides by the shared choose_point_ field, not by an argument, so the caller has to set
        /// the slot first. An Equip slot and its Looks slot accept the same protector position. All
        /// weapon slots accept weapons except the shield and grip positions. For the extra slots,
        /// the main weapon decides: if it takes a shield, shields fit; if it takes a grip, only
        /// grips fit; otherwise nothing fits. In recommended mode the extra slots accept anything.
        /// </summary>
        public bool IsChoosePoint(CpEquipmentStatusInfo esi, bool is_recommended)
        {
            var position = esi.EquipmentData.EquipmentPosition;
			switch (choose_point_)
			{
				case SelectPoint.EquipHead: //fallthrough
				case SelectPoint.LooksHead:
					return (esi.EquipmentData.EquipmentKind == (int)EnumDefine.EQUIPMENT_KIND.PROTECTOR
						&& position == (int)EnumDefine.PROTECTOR_POSITION.HEAD);
				case SelectPoint.EquipArmor: //fallthrough
				case SelectPoint.LooksArmor:
					return (esi.EquipmentData.EquipmentKind == (int)EnumDefine.EQUIPMENT_KIND.PROTECTOR
						&& position == (int)EnumDefine.PROTECTOR_POSITION.BODY);
				case SelectPoint.EquipGauntlet: //fallthrough
				case SelectPoint.LooksGauntlet:
					return (esi.EquipmentData.EquipmentKind == (int)EnumDefine.EQUIPMENT_KIND.PROTECTOR
						&& position == (int)EnumDefine.PROTECTOR_POSITION.HAND);
				case SelectPoint.EquipBoots: //fallthrough
				case SelectPoint.LooksBoots:
					return (esi.EquipmentData.EquipmentKind == (int)EnumDefine.EQUIPMENT_KIND.PROTECTOR
						&& position == (int)EnumDefine.PROTECTOR_POSITION.BOOTS);

				case SelectPoint.Weapon: //fallthrough
				case SelectPoint.SubWeapon1: //fallthrough
				case SelectPoint.SubWeapon2: //fallthrough
				case SelectPoint.SubWeapon3: //fallthrough
				case SelectPoint.SubWeapon4: //fallthrough
				case SelectPoint. LooksWeapon:
					return (esi.EquipmentData.EquipmentKind == (int)EnumDefine.EQUIPMENT_KIND.WEAPON && (
						position != (int)EnumDefine.WEAPON_POSITION.TABLE_SHIELD_6
						&& position != (int)EnumDefine.WEAPON_POSITION.KNIGHT_GRIP_8
						&& position != (int)EnumDefine.WEAPON_POSITION.KNIGHT_SHIELD_5)
                    );

				// Looks variant: the main weapon is read from EquipmentLooksInfo, not
				// EquipmentInfo.
				case SelectPoint.LooksExtraWeapon: 
				{
					if(is_recommended)
					{
						return true;
					}
					
					var main_equipment_id = GetGameMain().UserInfo.CurrentCharacter.EquipmentLooksInfo.MainWeaponId;
					var kind_flag = esi.EquipmentData.EquipmentKind == (int)EnumDefine.EQUIPMENT_KIND.WEAPON;
					if (CpEquipmentBuilder.Instance.IsEquipableShield(main_equipment_id, true)) // 両手
					{
						return(kind_flag && (
							position == (int)EnumDefine.WEAPON_POSITION.TABLE_SHIELD_6
							|| position == (int)EnumDefine.WEAPON_POSITION.KNIGHT_SHIELD_5)
						);
					}
					else if (CpEquipmentBuilder.Instance.IsEquipableGrip(main_equipment_id))
					{
						return kind_flag && position == (int)EnumDefine.WEAPON_POSITION.KNIGHT_GRIP_8;
					}

					return false;
				}

				case SelectPoint.ExtraWeapon: 
				{
					if(is_recommended)
					{
						return true;
					}

					var main_equipment_id = GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.MainWeaponId;
					var kind_flag = esi.EquipmentData.EquipmentKind == (int)EnumDefine.EQUIPMENT_KIND.WEAPON;
					if (CpEquipmentBuilder.Instance.IsEquipableShield(main_equipment_id, true)) // 両手
					{
						return(kind_flag && (
							position == (int)EnumDefine.WEAPON_POSITION.TABLE_SHIELD_6
							|| position == (int)EnumDefine.WEAPON_POSITION.KNIGHT_SHIELD_5)
						);
					}
					else if (CpEquipmentBuilder.Instance.IsEquipableGrip(main_equipment_id))
					{
						return kind_flag && position == (int)EnumDefine.WEAPON_POSITION.KNIGHT_GRIP_8;
					}

					return false;
				}
			}

			// Slots not handled above (None, Invalid, AuxiliaryEquipment, Max) accept nothing.
			return false;
        }

        /// <summary>
        /// Builds the five per-group index lists in a single pass. It does nothing once the weapon
        /// list exists, so the lists reflect the container as it was on that first call. Since
        /// IsChoosePoint reads choose_point_, each loop sets that field to the group's slot and the
        /// user's choice is restored at the end. The weapon list uses the Weapon slot, so shields
        /// and grips are left out of it.
        /// </summary>
        public void ListupEquipableInfo()
        {
            if (null != list_equipable_weapon_) { return; }

			var point = choose_point_;

			var equicontainer = GetGameMain().UserInfo.EquipmentContainer;
			var num = equicontainer.List.Count;
			var avatar_info = GetGameMain().UserInfo.CurrentCharacter.AvatarInfo;
			list_equipable_weapon_ = new List<int>(num);
			list_equipable_head_ = new List<int>(num);
			list_equipable_armor_ = new List<int>(num);
			list_equipable_gauntlet_ = new List<int>(num);
			list_equipable_boots_ = new List<int>(num);

			List<int> list_equip_kind = new List<int>();

			choose_point_ = SelectPoint.Weapon;
			SearchTargetEquipKind(list_equip_kind);
			for (int i = 0; i < num; i++)
			{
				if (IsTargetEquipmentKind(list_equip_kind, i, avatar_info.Tribe, avatar_info.Gender))
				{
					list_equipable_weapon_.Add(i);
				}
			}
			choose_point_ = SelectPoint.EquipHead;
			SearchTargetEquipKind(list_equip_kind);
			for (int i = 0; i < num; i++)
			{
				if (IsTargetEquipmentKind(list_equip_kind, i, avatar_info.Tribe, avatar_info.Gender))
				{
					list_equipable_head_.Add(i);
				}
			}
			choose_point_ = SelectPoint.EquipArmor;
			SearchTargetEquipKind(list_equip_kind);
			for (int i = 0; i < num; i++)
			{
				if (IsTargetEquipmentKind(list_equip_kind, i, avatar_info.Tribe, avatar_info.Gender))
				{
					list_equipable_armor_.Add(i);
				}
			}
			choose_point_ = SelectPoint.EquipGauntlet;
			SearchTargetEquipKind(list_equip_kind);
			for (int i = 0; i < num; i++)
			{
				if (IsTargetEquipmentKind(list_equip_kind, i, avatar_info.Tribe, avatar_info.Gender))
				{
					list_equipable_gauntlet_.Add(i);
				}
			}
			choose_point_ = SelectPoint.EquipBoots;
			SearchTargetEquipKind(list_equip_kind);
			for (int i = 0; i < num; i++)
			{
				if (IsTargetEquipmentKind(list_equip_kind, i, avatar_info.Tribe, avatar_info.Gender))
				{
					list_equipable_boots_.Add(i);
				}
			}
			choose_point_ = point;
        }

        /// <summary>
        /// Checks the current character first, in this order: normal equipment, then auxiliary,
        /// then avatar, so an id found in more than one of these reports the first match. Then
        /// every closet is checked, and a hit of any kind there reports Closet. If nothing matches,
        /// the result is None.
        /// </summary>
        public CpBaseItemCellParamInfo.EquipmentStatus GetEquipmentStatus(ulong user_equipment_id)
        {
            var game_main = GetGameMain();
			CpCharaSaveFormat chara_info = game_main.UserInfo.CurrentCharacter;

			if(chara_info.IsContainsNormalEquipment(user_equipment_id))
			{
				return CpBaseItemCellParamInfo.EquipmentStatus.Normal;
			}
			if(chara_info.IsContainsAuxiliaryEquipment(user_equipment_id))
			{
				return CpBaseItemCellParamInfo.EquipmentStatus.AuxiliaryEquipment;
			}
			if(chara_info.IsContainsAvatarEquipment(user_equipment_id))
			{
				return CpBaseItemCellParamInfo.EquipmentStatus.AvatarEquipment;
			}

			foreach(CpClosetInfo info in game_main.UserInfo.ClosetContainer.List)
			{
				if(info.IsContainsNormalEquipment(user_equipment_id)) { return CpBaseItemCellParamInfo.EquipmentStatus.Closet; }
				if(info.IsContainsAuxiliaryEquipment(user_equipment_id)) { return CpBaseItemCellParamInfo.EquipmentStatus.Closet; }
				if(info.IsContainsAvatarEquipment(user_equipment_id)) { return CpBaseItemCellParamInfo.EquipmentStatus.Closet; }
			}

			return CpBaseItemCellParamInfo.EquipmentStatus.None;
        }

        /// <summary>
        /// Raises OnClickFooterHome only when a handler is subscribed.
        /// </summary>
        private void OnClickFooter_Home()
		{
			if(null != OnClickFooterHome)
			{
				OnClickFooterHome();
			}
		}

        /// <summary>
        /// Teardown order: the list is destroyed, borrowed panels go back to their parents, the
        /// current status is saved to the character as ints, and the popup is destroyed. The model
        /// is hidden while it is still under the locator, the camera is restored, and only then is
        /// the character detached.
        /// </summary>
        protected override void OnDestroy()
        {
			ReleaseEquipmentList();
			ReleaseEquipStatusPanel();
			ReleaseCharaStatusPanel();
			GetGameMain().UserInfo.CurrentCharacter.Status = StatusParameter.ToInt();
			ReleaseCommonPopup();
			HideCharacterModel();
			ReleaseMainCamera();
	        ReleaseCharacterPosition();
	        base.OnDestroy();
        }

        protected override void Start()
        {
	        base.Start();
        }

        protected override void Update()
        {
	        base.Update();
        }

        protected override float GetCanvasDepth()
        {
			return 5.0f;
        }

        protected override float GetBGCanvasDepth()
        {
            // Places the background canvas halfway to the main camera's far plane; a far clip
            // plane of 1000 gives 500.
            return Camera.main.farClipPlane * 0.5f;
        }

        protected override void SetupGlowScene()
        {
            // Glow settings for the equipment scene: models under the player root are reloaded
            // with shadow and station-dark off, then shown with resist-body on as the player model
            // type.
            var useShadow = false;
            var useStationDark = false;
            var useResistBody = true;
            var player_type = PostGlow.ModelType.Player;

            ApplySceneGlowSettings(CpPostGlow.SceneType.Equipment);

            var model_root = GetModelRootPlayer();
            ReloadGlowModels(model_root, useShadow, useStationDark, PostGlow.ModelType.Player);
            ShowGlowModels(useResistBody, player_type);
        }

		/// <summary>
		/// Pairs a kind and an asset bundle path with the callback that receives the loaded clip;
		/// all three are fixed at construction and exposed read-only.
		/// </summary>
		protected class MotionRequestInfo
		{
			protected Action<string, AnimationClip> callback_func_;
			protected string target_kind_ = string.Empty;
			protected string asset_bundle_path_ = string.Empty;

			public string TargetKind { get { return target_kind_; } }
			public string AssetBundlePath { get { return asset_bundle_path_; } }
			public Action<string, AnimationClip> CallbackFunction { get { return callback_func_; } }

			public MotionRequestInfo(string kind, string path, Action<string, AnimationClip> callback)
			{
				target_kind_ = kind;
				asset_bundle_path_ = path;
				callback_func_ = callback;
			}
		}

		// Public doors for the ability list that this scene holds (the base's are protected or take other arguments).
		public void ShowTutorialPopupCall(string image_key, Action closed_callback)
		{
			ShowTutorialPopup(image_key, closed_callback);
		}

		/// <summary>
		/// Starts the event flag save and ignores its success flag and message.
		/// </summary>
		public void RequestEventFlgSaveCall()
		{
			RequestEventFlgSave((bool success, string message) => { });
		}

		public void ShowEquipmentDetailCall(CpEquipmentStatusInfo esi, Action closed_callback, bool is_sleep, bool can_strengthening, string back_scene_name)
		{
			ShowEquipmentDetail(esi, closed_callback, is_sleep, can_strengthening, back_scene_name);
		}

		/// <summary>
		/// Converts an ability status id into the ability id and asset category that the base
		/// detail popup takes.
		/// </summary>
		public void ShowAbilityDetailCall(int ability_status_id, Action closed_callback, bool is_sleep)
		{
			var status = CpAbilityTableAccessor.GetAbilityStatusInfoAtAbilityId(ability_status_id);
			ShowAbilityDetail(status.AbilityId, status.AssetCategory, closed_callback, is_sleep);
		}
	}

}

/*
 * Runs the auxiliary-equipment panel of a character setup scene as a state machine. The panel
 * shows a slot list, an equipment picker with a before/after status preview, automatic recommended
 * fills, a clear-all action and a sort/filter sub-scene. Outside code first sets the canvases,
 * owner scene, unlock ranks and status views. It then calls Ready to leave Boot, lets Init build
 * the UI once the game main exists, and calls Wakeup to open and Shutdown to close. States reach
 * this object through Owner and share its fields: SelectSlotIndex and SelectedUserEquipmentId
 * carry a choice from Idle into Select, and StatusParameter holds the last computed status. Slot
 * thumbnails are handed out through a queue that Update serves one request at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {

	public class CpAuxiliaryEquipmentFsm : CpStateMachineBehaviourBaseWithManager {
		
		#region 外部パラメータ
		/// <summary>
		/// Used wherever a slot is empty: copied into every ThumbnailData at setup and on Wakeup,
		/// given to the list controller, and returned by GetAttributeIcon for a slot holding id 0.
		/// </summary>
		[SerializeField] protected Sprite sprite_null_icon_;
		/// <summary>
		/// Handed to the list controller, which receives IsLock as true for each cell whose index
		/// is at or past the equipable count.
		/// </summary>
		[SerializeField] protected Sprite sprite_lock_icon_;

		/// <summary>
		/// Instantiated once by CreatePrefabs under this object's RectTransform. Its binder
		/// supplies the table-view root and the list-count display, its Animator plays the open and
		/// close clips, and its button binder feeds the click dispatch in IdleState.
		/// </summary>
		[SerializeField] protected GameObject auxiliary_equipment_prefab_;
		/// <summary>
		/// The table view is instantiated under the binder's TableViewRoot, and the cell prefab is
		/// passed to the list controller, which builds one cell per limit slot.
		/// </summary>
		[SerializeField] protected GameObject tableview_prefab_;
		[SerializeField] protected GameObject tableview_cell_prefab_;
		[SerializeField] protected GameObject equipment_status_detail_popup_prefab_;
		/// <summary>
		/// Instantiated by CreateCommonPopup onto the foreground canvas, kept hidden, and reused by
		/// RecommendedState as its confirmation dialog.
		/// </summary>
		[SerializeField] protected GameObject common_popup_prefab_;

		/// <summary>
		/// Instantiated anew each time RecommendedSetting is entered and destroyed again in that
		/// state's ExitState.
		/// </summary>
		[Tooltip("TIPS_STRING")]
		[SerializeField] private GameObject prefabPopupObject;
		#endregion
		
		#region Inspector

		protected GameObject auxiliary_equipment_;


		/// <summary>
		/// Set from outside. SelectState shows this list root one frame after it enters and hides
		/// it on exit unless it is leaving for the sort scene.
		/// </summary>
		protected GameObject equipment_list_top_;
		protected CpBaseEquipmentListFsm equipment_list_fsm_;
		protected CpUIButtonEventBinder equipment_list_button_event_binder_script_;

		public Sprite SpriteNullIcon { get { return sprite_null_icon_; } }

		public GameObject AuxiliaryEquipment { get { return auxiliary_equipment_; } }
		public GameObject EquipmentListTop {
			get { return equipment_list_top_; }
			set { equipment_list_top_ = value; }
		}
		public CpBaseEquipmentListFsm EquipmentListFsm {
			get { return equipment_list_fsm_; }
			set { equipment_list_fsm_ = value; }
		}
		public CpUIButtonEventBinder EquipmentListButtonEventBinderScript {
			get { return equipment_list_button_event_binder_script_; }
			set { equipment_list_button_event_binder_script_ = value; }
		}


		/// <summary>
		/// Taken from the instantiated panel. CreateListView reads TableViewRoot from it, so
		/// CreatePrefabs has to run before CreateListView.
		/// </summary>
		protected CpAuxiliaryEquipmentBinder auxiliary_equipment_binder_script_;

		public CpAuxiliaryEquipmentBinder AuxiliaryEquipmentBinderScript { get { return auxiliary_equipment_binder_script_; } }

		protected GameObject table_view_;
		protected CpTableView table_view_script_;
		/// <summary>
		/// Created by CreateListView with one entry in ListItemCellParamInfo per limit slot, so a
		/// cell index equals a slot index throughout the states.
		/// </summary>
		protected CpAuxiliaryEquipmentListController item_list_view_controller_;

		public CpAuxiliaryEquipmentListController ItemListViewController { get { return item_list_view_controller_; } }


		/// <summary>
		/// If this is set when WaitShutdown runs, it is detached and destroyed there.
		/// </summary>
		protected GameObject equipment_status_detail_popup_;
		protected CpEquipmentStatusDetailPopup equipment_status_detail_popup_script_;

		/// <summary>
		/// Kept for the object's whole life and destroyed in OnDestroy through ReleaseCommonPopup.
		/// </summary>
		protected CpCommonPopS2Btn common_popup_;

		public CpEquipmentStatusDetailPopup EquipmentStatusDetailPopupScript { get { return equipment_status_detail_popup_script_; } }


		public CpCommonPopS2Btn GetCommonPopup() {
			return common_popup_;
		}

		/// <summary>
		/// Passed as the character index to every equipment builder call made by the states; it is
		/// set from outside.
		/// </summary>
		public int CurrentCharacterIndex { get; set; }

		/// <summary>
		/// Zero-based index into AuxiliaryEquipmentInfoList and the cell list. The character's
		/// GetAuxiliaryEquipment and SetAuxiliaryEquipment calls receive 1 + this value, so index 0
		/// is passed as 1. IdleState.OnTapCell sets it before SelectState reads it.
		/// </summary>
		protected int select_slot_index_ = 1;
		public int SelectSlotIndex {
			get {
				return select_slot_index_;
			}
			set {
				select_slot_index_ = value;
			}
		}

		/// <summary>
		/// Equipment id chosen in SelectState, where zero stands for an empty slot. It starts as
		/// the slot's current id and changes on each tap in the list.
		/// </summary>
		public ulong SelectedUserEquipmentId { get; set; }
		/// <summary>
		/// Status of the current character as last computed. SelectState shows it as the "before"
		/// side, and on confirm it takes the previewed status.
		/// </summary>
		public CharacterStatusDouble StatusParameter { get; set; }

		protected RectTransform self_transform_;

		/// <summary>
		/// One entry per limit slot, created in SetupEnvironment. The thumbnail queue reads the
		/// sprite by slot index, so every requested slot index must stay below the limit count.
		/// </summary>
		protected List<ThumbnailData> list_thumbnail_;
		/// <summary>
		/// Per-slot flags that the states set back to false after a slot's equipment changes. The
		/// Count of this list sets how many slots the state-side RequestLoadThumbnail walks.
		/// </summary>
		protected List<bool> list_load_thumbnail_;

		public List<ThumbnailData> ListThumbnail { get { return list_thumbnail_; } }
		public List<bool> ListLoadThumbnail { get { return list_load_thumbnail_; } }

		/// <summary>
		/// Read by OpenState: when true, the header plays "OpenEnd" in place of "Open" and the
		/// cells receive the skip flag.
		/// </summary>
		protected bool is_skip_animation_ = false;




		protected CpCommonSceneTitleBinder scene_title_binder_script_;


		public CpCommonSceneTitleBinder SceneTitleBinderScript {
			get { return scene_title_binder_script_; }
			set { scene_title_binder_script_ = value; }
		}


		protected CpCharacterStatusView character_status_view_script_;

		public CpCharacterStatusView CharacterStatusViewScript {
			set { character_status_view_script_ = value; }
		}

		protected EquipmentStatusView equipment_status_view_script_;

		public EquipmentStatusView EquipmentStatusViewScript {
			set { equipment_status_view_script_ = value; }
		}

		/// <summary>
		/// Built on first use and then shared. UpdateEquipmentPanel passes it for the before or
		/// after side whose id is zero.
		/// </summary>
		CpEquipmentStatusInfo empty_equipment_ = null;
		protected CpEquipmentStatusInfo EmptyEquipment {
			get {
				if (empty_equipment_ == null) {
					empty_equipment_ = new CpEquipmentStatusInfo();
				}
				return empty_equipment_;
			}
		}

		/// <summary>
		/// IdleState adds its callback_func to this binder's onclick_delegater_ after loading and
		/// removes it in Exit.
		/// </summary>
		protected CpUIButtonEventBinder button_event_binder_;
		protected CpUIButtonEventBinder ButtonEventBinder {
			get {
				return button_event_binder_;
			}
		}



		/// <summary>
		/// Has to be set before SetupEnvironment runs, because CreateListView copies it into the
		/// list controller as UnlockRankList.
		/// </summary>
		protected List<int> list_unlock_rank_;

		public List<int> ListUnlockRank {
			set {
				list_unlock_rank_ = value;
			}
		}

		/// <summary>
		/// Cast at each use to CpCharacterSetSceneFsm or CpSceneBaseWith3DModel for help, detail
		/// views, scene pushes, back-key handling and DontDestroy.
		/// </summary>
		protected CpSceneBaseFsm owner_scene_;

		public CpSceneBaseFsm OwnerScene {
			set {
				owner_scene_ = value;
			}
		}


		protected CpCanvas canvas_;

		public CpCanvas Canvas {
			set {
				canvas_ = value;
			}
		}

		/// <summary>
		/// Has to be set before SetupEnvironment runs, because CreateCommonPopup adds the popup to
		/// it.
		/// </summary>
		protected CpCanvas foreground_canvas_;

		public CpCanvas ForegroundCanvas {
			set {
				foreground_canvas_ = value;
			}
		}

		/// <summary>
		/// Scene back-key callback that IdleState saves before entering RecommendedState or
		/// RecommendedSetting, so that those states can put it back when they finish.
		/// </summary>
		protected System.Action backkeycallback_;


		#endregion


		#region 属性アイコン
		/// <summary>
		/// Indexed by GetAttributeIconIndex, which returns a value from 0 to 6, so this list needs
		/// at least seven sprites to cover every result.
		/// </summary>
		[SerializeField] protected List<Sprite> list_attribute_icon_;
		#endregion


		#region Public 関数
		/// <summary>
		/// ブート状態かチェック
		/// </summary>
		public bool IsBoot () {
			// Returns false while in BootState or InitState, and true in every other state, that
			// is once the UI has been built and the machine has reached Standby or later.
			if (typeof( BootState ) == state_machine_.CurrentStateType) {
				return false;
			}
			if (typeof( InitState ) == state_machine_.CurrentStateType) {
				return false;
			}

			return true;
		}


		public bool IsSelecting() {
			return typeof( SelectState ) == state_machine_.CurrentStateType;
		}


		/// <summary>
		/// 装備変更のキャンセル
		/// </summary>
		public void SelectCancel() {
			// Cancel is sent only from SelectState, where it returns to IdleState; in any other
			// state the call does nothing.
			if (IsSelecting()) {
				state_machine_.SendEvent( (int)StateEvent.Cancel );
			}
		}


		/// <summary>
		/// スキップモードの切り替え
		/// </summary>
		/// <param name="state">スキップモードかどうか</param>
		public void AnimationSkipMode( bool state ) {
			// OpenState reads this value, so it has to be set before Wakeup to affect that
			// opening.
			is_skip_animation_ = state;
		}

		/// <summary>
		/// 初期化のきっかけを作る
		/// </summary>
		public void Ready() {
			// BootState's only transition is Finished to InitState. The check stops later calls
			// from sending Finished in other states, where it would move Init to Standby, Idle to
			// Select and so on.
			if (typeof( BootState ) == state_machine_.CurrentStateType) {
				state_machine_.SendEvent( (int)StateEvent.Finished );
			}
		}

		/// <summary>
		/// 起動する
		/// </summary>
		public void Wakeup() {
			// Drops queued thumbnail requests and bumps the generation, so a request still in
			// flight does not dequeue a later one. The queue exists only after SetupEnvironment,
			// so Wakeup has to follow Init.
			ClearThmbnailLoadRequestAll();

			// Only the usable slots are reset; slots past the equipable count keep their entries.
			// This relies on the equipable count not exceeding the limit count that sized the
			// lists.
			int count = GetAuxiliaryEquipmentEqupableCount();
			for (int i = 0; i < count; i++) {
				list_thumbnail_[i].Set( 0, sprite_null_icon_ );
				list_load_thumbnail_[i] = false;
			}

			// The object is switched on before Wakeup is sent, so the coroutines that OpenState
			// starts on it can run.
			gameObject.SetActive( true );
			// Only StandbyState reacts to Wakeup, by moving to OpenState.
			state_machine_.SendEvent( (int)StateEvent.Wakeup );
		}

		/// <summary>
		/// 停止する
		/// </summary>
		/// <param name="callback">終了時のコールバック</param>
		public void Shutdown( System.Action callback ) {
			// Shutdown is an any-state transition to CloseState, which plays the close clip and
			// then finishes into StandbyState.
			state_machine_.SendEvent( (int)StateEvent.Shutdown );
			StartCoroutineCall( WaitShutdown( callback ) );
		}

		#endregion



		#region Private

		/// <summary>
		/// Polls once per frame until the machine reaches StandbyState, then removes the detail
		/// popup, runs the callback and only then deactivates the object.
		/// </summary>
		IEnumerator WaitShutdown( System.Action callback ) {
			while (typeof( StandbyState ) != state_machine_.CurrentStateType) {
				yield return new WaitForEndOfFrame();
			}

			//装備詳細UIを利用したならば、破棄
			if (null != equipment_status_detail_popup_) {
				// Detaching first takes the popup out of the hierarchy at once, since Unity's
				// Destroy only takes effect at the end of the frame.
				equipment_status_detail_popup_.GetComponent<RectTransform>().SetParent(null);
				Destroy(equipment_status_detail_popup_);
				equipment_status_detail_popup_ = null;
			}

			if (null != callback) {
				callback();
			}
			gameObject.SetActive( false );
		}


		/// <summary>
		/// Called from InitState once the game main exists. The order matters: the transform is
		/// needed to parent the panel, the panel's binder is needed by the list view, and the popup
		/// needs the foreground canvas.
		/// </summary>
		protected override bool SetupEnvironment() {
			if (!base.SetupEnvironment()) {
				return false;
			}

			// Has to be read before CreatePrefabs, which parents the panel under this transform.
			self_transform_ = gameObject.GetComponent<RectTransform>();


			int limit_count = GetAuxiliaryEquipmentLimitCount();

			CreatePrefabs();
			CreateListView();

			CreateCommonPopup();

			// Sized to the limit count so that locked slots get entries too. For example, with a
			// limit of 5 and 3 equipable slots, both lists hold five entries.
			list_thumbnail_ = new List<ThumbnailData>( limit_count );
			list_load_thumbnail_ = new List<bool>( limit_count );

			for (int i = 0; i < limit_count; i++) {
				list_thumbnail_.Add( new ThumbnailData( 0, sprite_null_icon_ ) );
				list_load_thumbnail_.Add( false );
			}

			// The queue is created last, and both Update_RequestThmbnailLoad and
			// ClearThmbnailLoadRequestAll need it.
			SetupThmbnailLoadEnvironment();


			return true;
		}

		protected void CreatePrefabs() {
			// Without the prefab, the panel and both binders stay null, and CreateListView, which
			// reads TableViewRoot, cannot work.
			if (null != auxiliary_equipment_prefab_) {
				auxiliary_equipment_ = Instantiate( auxiliary_equipment_prefab_ );

				RectTransform auxiliary_equipment_transform = auxiliary_equipment_.GetComponent<RectTransform>();
				// Passing false keeps the prefab's local layout values and ignores its world
				// position.
				auxiliary_equipment_transform.SetParent( self_transform_, false );

				auxiliary_equipment_binder_script_ = auxiliary_equipment_.GetComponent<CpAuxiliaryEquipmentBinder>();

				button_event_binder_ = auxiliary_equipment_.GetComponent<CpUIButtonEventBinder>();
			}

		}



		/// <summary>
		/// Builds the slot table view and its controller, and gives the controller one parameter
		/// entry per limit slot together with the icons, the equipment container and the
		/// attribute-icon lookup.
		/// </summary>
		protected void CreateListView() {
			int limit_count = GetAuxiliaryEquipmentLimitCount();
			int equipable_count = GetAuxiliaryEquipmentEqupableCount();

			// ListView 生成.
			table_view_ = GameObject.Instantiate( tableview_prefab_ );
			table_view_script_ = table_view_.GetComponent<CpTableView>();

			RectTransform table_transform = table_view_.GetComponent<RectTransform>();
			table_transform.SetParent( auxiliary_equipment_binder_script_.TableViewRoot, false );

			#region ListViewController 生成
			// The controller is added as a component on the table view object, with the cell
			// prefab and the limit count as its cell count.
			item_list_view_controller_ = CpAuxiliaryEquipmentListController.AddComponentTo( table_view_, tableview_cell_prefab_, limit_count );
			item_list_view_controller_.SpriteNullIcon = sprite_null_icon_;
			item_list_view_controller_.SpriteLockIcon = sprite_lock_icon_;
			item_list_view_controller_.EquipmentContainer = GetGameMain().UserInfo.EquipmentContainer;
			// The controller calls GetAttributeIcon with a slot index to get each cell's attribute
			// sprite.
			item_list_view_controller_.GetAttributeIconFunction = GetAttributeIcon;


			for (int equip_index = 0; equip_index < limit_count; equip_index++) {
				CpAuxiliaryEquipmentListController.CpAuxiliaryEquipmentCellParamInfo param = new CpAuxiliaryEquipmentListController.CpAuxiliaryEquipmentCellParamInfo();
				param.ContainerIndex = equip_index;
				// For example, with a limit of 5 and 3 equipable slots, indices 0 to 2 are open
				// and indices 3 and 4 are locked.
				param.IsLock = ( equip_index >= equipable_count );
				item_list_view_controller_.ListItemCellParamInfo.Add( param );
			}

			item_list_view_controller_.UnlockRankList = list_unlock_rank_;

			// TableViewリストの設定.
			float width = auxiliary_equipment_binder_script_.TableViewRoot.rect.width;
			float height = auxiliary_equipment_binder_script_.TableViewRoot.rect.height;
			item_list_view_controller_.TableView.AreaWidth = width;
			item_list_view_controller_.TableView.AreaHeight = height;
			item_list_view_controller_.TableView.ContentsSizeBias = 32f;
			item_list_view_controller_.TableView.Setup();
			item_list_view_controller_.Setup();
			table_view_script_.ChangeViewMode( CpTableView.ViewMode.VerticalUpToDown, true );
			item_list_view_controller_.GetVisibilityContentsCount( true );
			#endregion



			#region 表示カウント情報の設定
			// Passes the equipable count and the limit count to the panel's count display.
			auxiliary_equipment_binder_script_.ChangeListCount( GetAuxiliaryEquipmentEqupableCount(), GetAuxiliaryEquipmentLimitCount() );
			#endregion
		}



		/// <summary>
		/// Creates the shared confirmation popup once, puts it under the foreground canvas and
		/// hides it until RecommendedState opens it.
		/// </summary>
		void CreateCommonPopup() {
			GameObject popup_object = Instantiate( common_popup_prefab_ );
			common_popup_ = popup_object.GetComponent<CpCommonPopS2Btn>();

			var rect_transform = popup_object.GetComponent<Transform>();
			if (null != rect_transform) {
				foreground_canvas_.AddUI( popup_object );
			}
			popup_object.SetActive( false );
		}
		void ReleaseCommonPopup() {
			// The null check makes a second call, or a call on a failed setup, do nothing.
			if (null != common_popup_) {
				Destroy( common_popup_.gameObject );
				common_popup_ = null;
			}
		}


		/// <summary>
		/// Sequence実行可能かチェック
		/// </summary>
		/// <returns>true:Sequence化可能 / false:未可能</returns>
		protected bool IsReady() {
			// InitState polls this once per frame before building anything.
			return (null != GetGameMain());
		}

		/// <summary>
		/// The limit is a fixed value from CpEquipmentInfo. The equipable count comes from the
		/// user's info and locks the slots beyond it.
		/// </summary>
		protected int GetAuxiliaryEquipmentLimitCount() { return CpEquipmentInfo.AuxiliaryEquipmentLimitCount; }
		protected int GetAuxiliaryEquipmentEqupableCount() { return GetGameMain().UserInfo.AuxiliaryEquipmentEquipableCount; }

		/// <summary>
		/// Makes the same builder call as ChangeAuxiliaryEquipment but with the final flag set to
		/// true. SelectState uses it for the preview, with a callback that writes into a separate
		/// character object.
		/// </summary>
		protected bool PredictAuxiliaryEquipmentValues( int chara_index, ulong user_equipment_id, ulong now_user_equipment_id, System.Action<ulong> func_set_equipment ) {
			CpEquipmentBuilder equipment_builder = CpEquipmentBuilder.Instance;

			return equipment_builder.ChangeEquipment( chara_index, user_equipment_id, now_user_equipment_id, func_set_equipment, null, true );
		}

		/// <summary>
		/// The final flag is false here. Its callers pass callbacks that write the result into the
		/// current character's slot.
		/// </summary>
		protected bool ChangeAuxiliaryEquipment( int chara_index, ulong user_equipment_id, ulong now_user_equipment_id, System.Action<ulong> func_set_equipment ) {
			CpEquipmentBuilder equipment_builder = CpEquipmentBuilder.Instance;

			return equipment_builder.ChangeEquipment( chara_index, user_equipment_id, now_user_equipment_id, func_set_equipment, null, false );
		}

		/// <summary>
		/// Asks the builder to remove the given equipment. The callback passed in performs the slot
		/// update on the character.
		/// </summary>
		protected bool RemoveAuxiliaryEquipment( int chara_index, ulong now_user_equipment_id, System.Action<ulong> func_set_equipment ) {

			CpEquipmentBuilder equipment_builder = CpEquipmentBuilder.Instance;
			return equipment_builder.RemoveEquipment( chara_index, now_user_equipment_id, func_set_equipment, false );
		}

		/// <summary>
		/// Maps the element to a sprite index: FIRE 0, WIND 1, THUNDER 2, ICE 3, SHINE 4, DARK 5. A
		/// null equipment or any other element gives 6.
		/// </summary>
		protected int GetAttributeIconIndex( CpEquipmentStatusInfo esi ) {

			if (esi == null) return 6;

			switch (esi.Element) {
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
		/// Called by the list controller for a slot index. A slot holding id 0 gets the null icon.
		/// A slot holding an ICE item gets list_attribute_icon_[3], and an id the container does
		/// not resolve gets index 6.
		/// </summary>
		private Sprite GetAttributeIcon( int list_index ) {
			CpUserInfo user_info = GetGameMain().UserInfo;
			AuxiliaryEquipmentInfo auxiliary_equipment_info = user_info.CurrentCharacter.EquipmentInfo.AuxiliaryEquipmentInfoList[list_index];
			if (0 < auxiliary_equipment_info.UserEquipmentId) {
				int attribute_index = GetAttributeIconIndex( user_info.EquipmentContainer.GetEquipment( auxiliary_equipment_info.UserEquipmentId ) );
				return list_attribute_icon_[attribute_index];
			}
			return sprite_null_icon_;
		}



		/// <summary>
		/// 指定したインデックスの装備ステータスを取得
		/// </summary>
		/// <param name="user_equipment_id">装備ID</param>
		/// <returns>装備ステータス</returns>
		public CpBaseItemCellParamInfo.EquipmentStatus GetEquipmentStatus( ulong user_equipment_id ) {

			// Checks the current character's normal, auxiliary and avatar equipment in that order,
			// then each closet. The first match decides the result, and None is returned when
			// nothing holds the id.
			CpCharaSaveFormat chara_info = GetGameMain().UserInfo.CurrentCharacter;

			//装備している個数分ループ
			if (chara_info.IsContainsNormalEquipment( user_equipment_id )) {
				return CpBaseItemCellParamInfo.EquipmentStatus.Normal;
			}
			if (chara_info.IsContainsAuxiliaryEquipment( user_equipment_id )) {
				return CpBaseItemCellParamInfo.EquipmentStatus.AuxiliaryEquipment;
			}
			if (chara_info.IsContainsAvatarEquipment( user_equipment_id )) {
				return CpBaseItemCellParamInfo.EquipmentStatus.AvatarEquipment;
			}

			//クローゼットの所得装備数分、ループ
			foreach (CpClosetInfo closet_info in GetGameMain().UserInfo.ClosetContainer.List) {
				//クローゼットが装備しているか
				if (closet_info.IsContainsNormalEquipment( user_equipment_id )) {
					return CpBaseItemCellParamInfo.EquipmentStatus.Closet;
				}
				if (closet_info.IsContainsAuxiliaryEquipment( user_equipment_id )) {
					return CpBaseItemCellParamInfo.EquipmentStatus.Closet;
				}
				if (closet_info.IsContainsAvatarEquipment( user_equipment_id )) {
					return CpBaseItemCellParamInfo.EquipmentStatus.Closet;
				}
			}

			return CpBaseItemCellParamInfo.EquipmentStatus.None;
		}

		/// <summary>
		/// Assumes the owner scene is a CpSceneBaseWith3DModel. RecommendedSetting calls this to
		/// put the saved back-key callback back.
		/// </summary>
		public void SetBackKey(System.Action _callback) {
			(owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(_callback,false);
		}

		#endregion





		#region UnityEvent
		protected override void Update() {
			// After the base update, this starts at most one queued thumbnail request per frame,
			// and only when none is in progress.
			base.Update();

			Update_RequestThmbnailLoad();
		}


		protected override void OnDestroy() {
			// The popup was instantiated separately and added to the foreground canvas, so it is
			// destroyed here explicitly.
			ReleaseCommonPopup();

			base.OnDestroy();
		}

		#endregion

		#region FSM
		protected override void InitStateTable() {
			// Flow: Boot goes to Init on Ready, Init goes to Standby once built, and Wakeup opens
			// into Idle. From Idle a slot tap goes to Select, and the two recommend buttons go to
			// their own states, all returning to Idle.
			this.AddTransition<BootState, InitState>( (int)StateEvent.Finished );

			this.AddTransition<InitState, StandbyState>( (int)StateEvent.Finished );
			this.AddTransition<StandbyState, OpenState>( (int)StateEvent.Wakeup );
			this.AddTransition<OpenState, IdleState>( (int)StateEvent.Finished );

			this.AddTransition<CloseState, StandbyState>( (int)StateEvent.Finished );
			this.AddTransition<IdleState, SelectState>( (int)StateEvent.Finished );
			this.AddTransition<SelectState, IdleState>( (int)StateEvent.Finished );
			this.AddTransition<SelectState, IdleState>( (int)StateEvent.Cancel );
			// Sort leaves Select for SortState, and SortState's Finished comes back into Select,
			// which runs Enter again and reloads the saved sort setting.
			this.AddTransition<SelectState, SortState>( (int)StateEvent.Sort );
			this.AddTransition<SortState, SelectState>( (int)StateEvent.Finished );

			this.AddTransition<IdleState, RecommendedState>( (int)StateEvent.Recommended );
			this.AddTransition<RecommendedState, IdleState>( (int)StateEvent.Finished );
			this.AddTransition<RecommendedState, IdleState>( (int)StateEvent.Cancel );

			this.AddTransition<IdleState, RecommendedSetting>((int)StateEvent.RecommendedSetting);
			this.AddTransition<RecommendedSetting, IdleState>((int)StateEvent.Finished);
			
			// Shutdown from any state goes to CloseState, which returns to StandbyState for the
			// next Wakeup.
			this.AddAnyTransition<CloseState>( (int)StateEvent.Shutdown );

			this.SetStartState<BootState>();
		}


		/// <summary>
		/// StateMachine内で利用しているイベント
		/// </summary>
		protected enum StateEvent {
			/// <summary>
			/// These are cast to int for SendEvent; what an event does depends on the current
			/// state's transitions above.
			/// </summary>
			Finished,
			Recommended,
			Shutdown,
			Wakeup,
			Cancel,
			Sort,
			RecommendedSetting,
		}


		/// <summary>
		/// ブートステート
		/// </summary>
		protected class BootState : ThumbnailState {
			/// <summary>
			/// Boot only logs its state and waits for Ready.
			/// </summary>
			public override void Enter() {
				CpAuxiliaryEquipmentFsm fsm = Owner as CpAuxiliaryEquipmentFsm;
				fsm.DumpNowState();
			}

			public override void Exit() {

			}
		}

		/// <summary>
		/// 初期化ステート
		/// </summary>
		protected class InitState : ThumbnailState {
			public override void Enter() {
				auxiliary_equipment_fsm_ = Owner as CpAuxiliaryEquipmentFsm;
				auxiliary_equipment_fsm_.DumpNowState();
				// The work runs in a coroutine because the build has to wait until GetGameMain
				// returns a value.
				auxiliary_equipment_fsm_.StartCoroutineCall( DelayEnter() );
			}


			public override void Exit() {

			}

			private IEnumerator DelayEnter() {

				//ルート構築が可能かどうか
				while (!auxiliary_equipment_fsm_.IsReady()) {
					yield return new WaitForEndOfFrame();
				}

				//ゲームオブジェクトの構築
				auxiliary_equipment_fsm_.SetupEnvironment();
				// Runs after SetupEnvironment because the queue only exists from that point.
				auxiliary_equipment_fsm_.ClearThmbnailLoadRequestAll();
				auxiliary_equipment_fsm_.StartCoroutineCall( RequestLoadThumbnail() );
				while (!IsFinishedThumbnailSetup()) {
					yield return new WaitForEndOfFrame();
				}


				// Stores the character's starting status for the states that follow.
				CpCharaSaveFormat chara_info_before = auxiliary_equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter;
				auxiliary_equipment_fsm_.StatusParameter = CpStatusCalculator.Instance.CalculateStatusDoubleParameter( chara_info_before );



				// From here on, cells can queue thumbnail requests, which Update serves one at a
				// time.
				auxiliary_equipment_fsm_.ItemListViewController.RequestThumbnailFunction = auxiliary_equipment_fsm_.AddLoadThumbnail;
				auxiliary_equipment_fsm_.ItemListViewController.TableView.UpdateLayout();
				auxiliary_equipment_fsm_.ItemListViewController.RefreshThumbnail();
				auxiliary_equipment_fsm_.ItemListViewController.RefreshLock();

				// Finished moves Init to Standby, where the panel waits for Wakeup.
				Fsm.SendEvent( (int)StateEvent.Finished );
			}
		}
		
		/// <summary>
		/// 開くまちステート
		/// </summary>
		protected class OpenState : StateBase {

			protected CpAuxiliaryEquipmentFsm auxiliary_equipment_fsm_;

			public override void Enter() {
				auxiliary_equipment_fsm_ = Owner as CpAuxiliaryEquipmentFsm;
				auxiliary_equipment_fsm_.DumpNowState();

				auxiliary_equipment_fsm_.StartCoroutineCall( DelayEnter() );
			}


			public override void Exit() {

			}

			private IEnumerator DelayEnter() {
				// Waits one frame after the Wakeup activation before starting the animations.
				yield return new WaitForEndOfFrame();

				//セル開閉アニメーション
				auxiliary_equipment_fsm_.ItemListViewController.OpenCellAnimation( auxiliary_equipment_fsm_.is_skip_animation_ );

				//ヘッダーの開閉アニメーション
				Animator animator = auxiliary_equipment_fsm_.AuxiliaryEquipment.GetComponent<Animator>();
				bool is_skip = auxiliary_equipment_fsm_.is_skip_animation_;
				if (is_skip) {
					animator.Play( "OpenEnd" );
				}
				else {
					animator.Play( "Open" );
				}
				// Yields frames while the layer-0 state's normalized time is 1 or more, then sends
				// Finished, which moves Open to Idle.
				while (animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f) {
					yield return new WaitForEndOfFrame();
				}

				Fsm.SendEvent( (int)StateEvent.Finished );
				yield break;
			}
		}

		/// <summary>
		/// アイドルステート
		/// </summary>
		protected class IdleState : ThumbnailState {
			/// <summary>
			/// Built once per IdleState instance by SetupButtonCallback and kept for later entries.
			/// </summary>
			Dictionary<string, System.Action> dict_bind_function_;
			/// <summary>
			/// Blocks a second detail view from opening from a long tap while one is shown. It is
			/// reset on Enter and by ClosedDetailUI.
			/// </summary>
			bool is_show_details_ = false;

			public override void Enter() {
				auxiliary_equipment_fsm_ = Owner as CpAuxiliaryEquipmentFsm;
				auxiliary_equipment_fsm_.DumpNowState();

				game_main_ = auxiliary_equipment_fsm_.GetGameMain();
				is_show_details_ = false;

				auxiliary_equipment_fsm_.SceneTitleBinderScript.Open();

				auxiliary_equipment_fsm_.StartCoroutineCall( DelayEnter() );

				// 3Dキャラを非表示
				CpCharacterModelContainer equip_chara = CpCharacterModelContainer.Instance;
				// Hides the first model in the character container while the slot list is shown.
				equip_chara.ListContainer[0].Character.gameObject.SetActive(false);
			}


			public override void Exit() {
				// GameObject押下時のコールバック関数登録の解除
				auxiliary_equipment_fsm_.ButtonEventBinder.onclick_delegater_ -= callback_func;


				auxiliary_equipment_fsm_.ItemListViewController.OnLongTapCell -= OnLongTapCell;
				auxiliary_equipment_fsm_.ItemListViewController.OnTapCell -= OnTapCell;
			}

			private IEnumerator DelayEnter() {
				// The button map and cell levels are prepared first, and the thumbnails are loaded
				// after them.
				SetupButtonCallback();
				CalculateParamInfo();
				auxiliary_equipment_fsm_.StartCoroutineCall( RequestLoadThumbnail() );
				while (!IsFinishedThumbnailSetup()) {
					yield return new WaitForEndOfFrame();
				}

				auxiliary_equipment_fsm_.ItemListViewController.RefreshThumbnail();

				//コールバックを登録
				yield return new WaitForEndOfFrame();
				auxiliary_equipment_fsm_.ItemListViewController.OnTapCell += OnTapCell;
				auxiliary_equipment_fsm_.ItemListViewController.OnLongTapCell += OnLongTapCell;
				auxiliary_equipment_fsm_.ButtonEventBinder.onclick_delegater_ += callback_func;

				EnterIdle();
			}

			private void OnTapMeripoHelp() {
				// Opens help through the character set scene with an empty close callback; this is
				// wired to the status view's help button in CalculateParamInfo.
				CpCharacterSetSceneFsm fsm = auxiliary_equipment_fsm_.owner_scene_ as CpCharacterSetSceneFsm;

				fsm.ShowHelpDetail( HelpTablePeer.KEY.WHIAT_IS_MERIPO_74,
					() => {
					}
				);
			}

			private void EnterIdle() {
				// Passes true, so OnCompleteSave returns at once without sending a save request.
				OnCompleteSave( true, string.Empty );
			}


			/// <summary>
			/// Recomputes the character's status and refreshes each slot cell's level and max-level
			/// flag from the equipment container.
			/// </summary>
			private void CalculateParamInfo() {
				// 装備前の状態に更新.
				if (null != auxiliary_equipment_fsm_.character_status_view_script_) {
					CpCharaSaveFormat current_chara_before = game_main_.UserInfo.CurrentCharacter;
					// CurrentCharacter.Status is replaced with a fresh calculation before the
					// status view reads UserInfo.
					game_main_.UserInfo.CurrentCharacter.Status = CpStatusCalculator.Instance.CalculateStatusParameter( current_chara_before );

					auxiliary_equipment_fsm_.character_status_view_script_.Setup( game_main_.UserInfo );
					auxiliary_equipment_fsm_.character_status_view_script_.OnSelectedMeripoHelp = new System.Action( OnTapMeripoHelp );
				}

				// The count comes from the character's slot list and is used as an index into the
				// cell list, which has limit-count entries.
				int count = game_main_.UserInfo.CurrentCharacter.EquipmentInfo.AuxiliaryEquipmentInfoList.Count;
				for (int i = 0; i < count; i++) {
					ulong user_equipment_id = game_main_.UserInfo.CurrentCharacter.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId;
					// Zero means an empty slot, which shows level 0 and is not at max level.
					if (0 < user_equipment_id) {
						CpEquipmentStatusInfo esi = game_main_.UserInfo.EquipmentContainer.GetEquipment( user_equipment_id );
						auxiliary_equipment_fsm_.ItemListViewController.ListItemCellParamInfo[i].EquipmentLevel = esi.Level.Value;
						auxiliary_equipment_fsm_.ItemListViewController.ListItemCellParamInfo[i].IsMaxLevel = esi.IsLevelMax;
					}
					else {
						auxiliary_equipment_fsm_.ItemListViewController.ListItemCellParamInfo[i].EquipmentLevel = 0;
						auxiliary_equipment_fsm_.ItemListViewController.ListItemCellParamInfo[i].IsMaxLevel = false;
					}
				}

			}


			/// <summary>
			/// On failure, asks the scene to save the event flags again with this method as the
			/// callback, so the request repeats until it succeeds.
			/// </summary>
			private void OnCompleteSave( bool success, string result_message ) {
				if (!success) {
					CpCharacterSetSceneFsm fsm = auxiliary_equipment_fsm_.owner_scene_ as CpCharacterSetSceneFsm;
					fsm.RequestEventFlgSaveCall( OnCompleteSave );
					return;
				}
			}





			/// <summary>
			/// しかくをさわったときのコールバック
			/// </summary>
			/// <param name="cell_index">セルのインデックス</param>
			protected void OnTapCell( int cell_index ) {
				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				auxiliary_equipment_fsm_.SelectSlotIndex = cell_index;
				// Finished from Idle goes to SelectState, which reads the SelectSlotIndex set just
				// above.
				Fsm.SendEvent( (int)StateEvent.Finished );
			}

			protected void OnLongTapCell( int cell_index ) {
				if (is_show_details_) {
					return;
				}

				CpGameMain game_main = auxiliary_equipment_fsm_.GetGameMain();
				ulong user_equipment_id = game_main.UserInfo.CurrentCharacter.EquipmentInfo.AuxiliaryEquipmentInfoList[cell_index].UserEquipmentId;
				// The id is a ulong, so this test only catches zero, an empty slot.
				if (user_equipment_id <= 0) {
					return;
				}

				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				CpEquipmentStatusInfo esi = game_main.UserInfo.EquipmentContainer.GetEquipment( user_equipment_id );
				is_show_details_ = true;

				CpCharacterSetSceneFsm fsm = auxiliary_equipment_fsm_.owner_scene_ as CpCharacterSetSceneFsm;

				// ClosedDetailUI clears the guard when the detail view closes.
				fsm.ShowEquipmentDetailCall( esi, ClosedDetailUI, false, true, "CharacterSet#Auxiliary" );
			}

			private void ClosedDetailUI() {
				is_show_details_ = false;
			}

			private void SetupButtonCallback() {
				// The map is filled only on the first entry into this state instance.
				if (null == dict_bind_function_) {
					dict_bind_function_ = new Dictionary<string, System.Action>();
					// Keys are the names of the panel's GameObjects, which callback_func matches
					// against the clicked object.
					dict_bind_function_.Add( "eq_btn_osusume",			OnClick_Recommended );
					dict_bind_function_.Add( "help_btn",				OnClick_Help);
					dict_bind_function_.Add( "eq_btn_osusume_setting",	OnClick_RecommendedSetting );
					dict_bind_function_.Add( "eq_btn_change",			OnClick_Menu );
					dict_bind_function_.Add( "eq_btn_remove",			OnClick_Remove );
				}
			}

			private void callback_func( GameObject target_object ) {
				// Clicks on objects whose names are not in the map are ignored.
				if (dict_bind_function_.ContainsKey(target_object.name)) {
					dict_bind_function_[target_object.name]();
				}
			}

			private void OnClick_Recommended() {
				// Saves the scene's back-key callback and clears it. RecommendedState puts it back
				// on OK or Cancel.
				auxiliary_equipment_fsm_.backkeycallback_ = (auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).BackKeyEventCallback;
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(null,false);

				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				Fsm.SendEvent( (int)StateEvent.Recommended );
			}
			private void OnClick_RecommendedSetting() {
				// Saves and clears the back-key callback as OnClick_Recommended does;
				// RecommendedSetting puts it back through SetBackKey in its ExitState.
				auxiliary_equipment_fsm_.backkeycallback_ = (auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).BackKeyEventCallback;
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(null,false);

				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				Fsm.SendEvent((int)StateEvent.RecommendedSetting);
			}

			private void OnClick_Help() {
				var fsm = auxiliary_equipment_fsm_.owner_scene_ as CpCharacterSetSceneFsm;
				if (null != fsm) {
					fsm.ShowHelpDetail( HelpTablePeer.KEY.WHAT_IS_AUXILIARY_EQUIPMENT_48, () => {
					} );
				}
			}

			private void OnClick_Menu() {
				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );

				CpCharacterSetSceneFsm fsm = auxiliary_equipment_fsm_.owner_scene_ as CpCharacterSetSceneFsm;

				CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam param = new CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam();
				// Pushes the menu scene, aimed at the equip menu, only when the owner scene is a
				// CpCharacterSetSceneFsm.
				param.NextState = CharacterSetMenuSceneFsm.NEXT_STATE.EquipMenu;
				if (null != fsm) {
					fsm.PushScene( "CharacterSetMenu", param );
				}
			}

			private void OnClick_Remove() {
				// Runs on the owner MonoBehaviour while this state stays in Idle.
				auxiliary_equipment_fsm_.StartCoroutine( RecommendedAllClearRoutine() );
			}

			/// <summary>
			/// Empties every equipable slot through the builder, recomputes the status, and reloads
			/// the cell data and thumbnails under a loading overlay.
			/// </summary>
			IEnumerator RecommendedAllClearRoutine() {
				CpGameMain game_main_ = auxiliary_equipment_fsm_.GetGameMain();
				int equipable_count = auxiliary_equipment_fsm_.GetAuxiliaryEquipmentEqupableCount();

				if (0 >= equipable_count) {
					Fsm.SendEvent( (int)StateEvent.Finished );
					yield break;
				}

				// The loading overlay stays up until the thumbnails have been reloaded at the end
				// of the routine.
				auxiliary_equipment_fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading );
				if (null != auxiliary_equipment_fsm_.owner_scene_) {
					auxiliary_equipment_fsm_.owner_scene_.DontDestroy();
				}

				yield return new WaitForEndOfFrame();
				CpCharaSaveFormat chara_info = game_main_.UserInfo.CurrentCharacter;
				// For each equipable slot, the builder is called with a new id of 0 and a current
				// id of 0, and the callback writes 0 into slot 1 + i. With 3 equipable slots,
				// slots 1, 2 and 3 are cleared.
				for (int i = 0; i < equipable_count; i++) {
					// その場で反映.
					auxiliary_equipment_fsm_.ChangeAuxiliaryEquipment( auxiliary_equipment_fsm_.CurrentCharacterIndex, 0, 0, ( user_equipment_id ) => {
						chara_info.EquipmentInfo.SetAuxiliaryEquipment( 1 + i, 0 );
					} );

					// サムネイルのリロード要求.
					auxiliary_equipment_fsm_.ListLoadThumbnail[i] = false;
				}

				// ステータス算出.
				auxiliary_equipment_fsm_.StatusParameter = CpStatusCalculator.Instance.CalculateStatusDoubleParameter( chara_info );

				// Recomputing after the clear makes the cells show level 0 and the slots the null
				// icon.
				CalculateParamInfo();
				auxiliary_equipment_fsm_.StartCoroutineCall( RequestLoadThumbnail() );
				while (!IsFinishedThumbnailSetup()) {
					yield return new WaitForEndOfFrame();
				}

				auxiliary_equipment_fsm_.ItemListViewController.RefreshThumbnail();
				EnterIdle();
				auxiliary_equipment_fsm_.GetCommonLoading().Hide();
				yield return null;
			}
		}

		/// <summary>
		/// 閉じるステート
		/// </summary>
		protected class CloseState : StateBase {
			protected CpAuxiliaryEquipmentFsm auxiliary_equipment_fsm_;

			public override void Enter() {
				auxiliary_equipment_fsm_ = Owner as CpAuxiliaryEquipmentFsm;
				auxiliary_equipment_fsm_.DumpNowState();

				auxiliary_equipment_fsm_.StartCoroutineCall( DelayEnter() );
			}


			public override void Exit() {

			}


			private IEnumerator DelayEnter() {
				Animator animator = auxiliary_equipment_fsm_.AuxiliaryEquipment.GetComponent<Animator>();
				// After the close clip, Finished moves Close to Standby, the state that
				// WaitShutdown waits for.
				animator.Play( "Close" );
				while (animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f) {
					yield return new WaitForEndOfFrame();
				}

				Fsm.SendEvent( (int)StateEvent.Finished );
				yield break;
			}
		}

		/// <summary>
		/// 選択ステート
		/// </summary>
		protected class SelectState : StateBase {
			/// <summary>
			/// Ok equips the selected item into the slot, and Detach removes it. The value also
			/// picks the sound that is played.
			/// </summary>
			private enum ButtonType {
				Ok,
				Detach,
			}

			/// <summary>
			/// The filtered and sorted list currently shown. Cell indices from the list FSM index
			/// into it, so it is replaced each time CreateIconList rebuilds the view.
			/// </summary>
			List<CpEquipmentStatusInfo> filterd_list_ = new List<CpEquipmentStatusInfo>();

			/// <summary>
			/// The scene's back-key callback as it was on Enter. It is put back on Exit, on back
			/// and on confirm.
			/// </summary>
			private System.Action backkeycallback_ = null;

			private SortAndFilterInfo sort_filter_info_;

			protected CpAuxiliaryEquipmentFsm auxiliary_equipment_fsm_;
			protected CpGameMain game_main_;
			/// <summary>
			/// Id that was in the slot on entry, which forms the before side of the preview.
			/// </summary>
			protected ulong prev_select_user_equipment_id_ = 0;
			/// <summary>
			/// Previewed status after the change. It equals StatusParameter until a cell is tapped.
			/// </summary>
			protected CharacterStatusDouble status_after_;
			protected Dictionary<string, System.Action> dict_bind_function_;
			private int selected_cell_index_ = -1;
			/// <summary>
			/// Set only by OnClick_Sort, so that Exit leaves the list and status views as they are
			/// while the sort scene is shown.
			/// </summary>
			protected bool is_change_sort_state_ = false;
			bool is_show_details_ = false;

			public override void Enter() {
				auxiliary_equipment_fsm_ = Owner as CpAuxiliaryEquipmentFsm;
				auxiliary_equipment_fsm_.DumpNowState();

				game_main_ = auxiliary_equipment_fsm_.GetGameMain();

				// ここのみ、3D描画状況の切り替え、ノーマルは最終守護者のみ、補助装備選択から以外ならオフ
				CpCharacterSetSceneFsm fsm = auxiliary_equipment_fsm_.owner_scene_ as CpCharacterSetSceneFsm;
				fsm.SetCharacterActive(false);

				is_change_sort_state_ = false;
				is_show_details_ = false;
				// DelayEnter reads sort_filter_info_ only after its first yield, and that field is
				// assigned a few lines below.
				auxiliary_equipment_fsm_.StartCoroutineCall( DelayEnter() );

				backkeycallback_ = (auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).BackKeyEventCallback;
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(OnClick_Back,false);

				// The saved sort/filter setting. SortState replaces it in local data, and the
				// return to this state reads it again here.
				sort_filter_info_ = auxiliary_equipment_fsm_.GetGameMain().LocalData.SortAuxiliaryEquipSelect;
			}


			public override void Exit() {
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeycallback_,false);

				// コールバックの解除.
				auxiliary_equipment_fsm_.equipment_status_view_script_.OnSelectedEquipmentDetail = CpChopinGameUtility.DummyFunction;

				auxiliary_equipment_fsm_.EquipmentListFsm.OnTapCell -= OnTapCell_Callback;
				auxiliary_equipment_fsm_.EquipmentListFsm.OnLongTapCell -= OnLongTapCell_Callback;

				if (!is_change_sort_state_) {
					// リストを非表示
					auxiliary_equipment_fsm_.EquipmentListTop.SetActive( false );

					// キャラクター用ステータス
					if (null != auxiliary_equipment_fsm_.character_status_view_script_) {
						auxiliary_equipment_fsm_.character_status_view_script_.gameObject.SetActive( true );
					}

					// 装備用ステータス
					if (null != auxiliary_equipment_fsm_.equipment_status_view_script_) {
						auxiliary_equipment_fsm_.equipment_status_view_script_.gameObject.SetActive( false );
					}

				}
			}

			/// <summary>
			/// Swaps the character status view for the equipment status view while picking.
			/// </summary>
			private IEnumerator DelayEnter() {
				//Stateに移行する前の前処理
				if (null != auxiliary_equipment_fsm_.character_status_view_script_) {
					auxiliary_equipment_fsm_.character_status_view_script_.gameObject.SetActive( false );
				}

				// 装備用ステータス
				if (null != auxiliary_equipment_fsm_.equipment_status_view_script_) {
					auxiliary_equipment_fsm_.equipment_status_view_script_.gameObject.SetActive( true );
				}

				CpCharaSaveFormat chara_info = game_main_.UserInfo.CurrentCharacter;
				// The slot is read with 1 + SelectSlotIndex; for example, index 0 reads slot 1.
				AuxiliaryEquipmentInfo auxiliary_equipment_info
					= chara_info.EquipmentInfo.GetAuxiliaryEquipment( 1 + auxiliary_equipment_fsm_.SelectSlotIndex );
				auxiliary_equipment_fsm_.SelectedUserEquipmentId = auxiliary_equipment_info.UserEquipmentId;
				// Both ids start out equal, so the first panel shows no change.
				prev_select_user_equipment_id_ = auxiliary_equipment_fsm_.SelectedUserEquipmentId;

				auxiliary_equipment_fsm_.StatusParameter = CpStatusCalculator.Instance.CalculateStatusDoubleParameter( game_main_.UserInfo.CurrentCharacter );
				status_after_ = auxiliary_equipment_fsm_.StatusParameter;

				UpdateEquipmentPanel();
				// One frame passes before the list is shown and its events are wired.
				yield return null;

				// 画面にリストを表示.
				auxiliary_equipment_fsm_.EquipmentListTop.SetActive( true );

				// OnTapCell呼び出しタイミングには上記が表示されている必要性がある.
				auxiliary_equipment_fsm_.EquipmentListFsm.OnTapCell += OnTapCell_Callback;	// 通常のタップ検知
				auxiliary_equipment_fsm_.EquipmentListFsm.OnLongTapCell += OnLongTapCell_Callback;	// 長押し検知

				// ソート状態の再設定
				auxiliary_equipment_fsm_.EquipmentListFsm.ListView.SetSortType( sort_filter_info_.SortType );
				// Restores the saved sort and order on the list view, then binds its buttons to
				// this state.
				auxiliary_equipment_fsm_.EquipmentListFsm.ListView.SetOrderType( sort_filter_info_.OrderType );
				auxiliary_equipment_fsm_.EquipmentListFsm.ListView.SetOnClick( OnClick_Ok );
				auxiliary_equipment_fsm_.EquipmentListFsm.ListView.SetOnClickSort( OnClick_Sort );
				auxiliary_equipment_fsm_.EquipmentListFsm.ListView.SetOnClickUpdown( OnClick_Updown );
				auxiliary_equipment_fsm_.EquipmentListFsm.ListView.SetOnClickDetach( OnClick_Detach );

				auxiliary_equipment_fsm_.equipment_status_view_script_.OnSelectedEquipmentDetail = OnLongTap_EquipmentDetail;

				//TableList Fsmに対して Setup
				CreateIconList();
			}


			/// <summary>
			/// Collects the candidates for the slot and shows them sorted and filtered.
			/// </summary>
			protected void CreateIconList() {
				List<CpEquipmentStatusInfo> list_filter = new List<CpEquipmentStatusInfo>();

				List<int> list_key_info = new List<int>();
				int count = game_main_.UserInfo.EquipmentContainer.List.Count;

				List<CpEquipmentStatusInfo> eq_list = game_main_.UserInfo.EquipmentContainer.List;
				// The loop below reads from eq_list after SetUpEquipType, which takes the list by
				// ref.
				auxiliary_equipment_fsm_.EquipmentListFsm.SetUpEquipType(ref eq_list);
				list_key_info.Capacity = count;
				for (int i = 0; i < count; i++) {
					CpEquipmentStatusInfo equipment = eq_list[i];
					// Only weapons and protectors can be auxiliary equipment.
					if (equipment.EquipmentKind != EnumDefine.EQUIPMENT_KIND.WEAPON && equipment.EquipmentKind != EnumDefine.EQUIPMENT_KIND.PROTECTOR) {
						continue;
					}
					if (equipment.EquipmentData.EquippingFlag == 1) {
						continue; // 制作品判定
					}
					// Items equipped anywhere, or already in an auxiliary slot, are left out, so
					// the list offers only unused items.
					if (equipment.IsEquiped) {
						continue;
					}
					if (equipment.IsInAuxiliary) {
						continue;
					}
					list_filter.Add( eq_list[i] );
				}


				// Setup
				var list = ExecSortAndFilter( list_filter );
				// The same list goes to the view and into filterd_list_, so a tapped cell index
				// maps to the right item.
				auxiliary_equipment_fsm_.EquipmentListFsm.SetEquipmentStatusList( list );
				filterd_list_ = list;

				// 昇順/降順は更新しているので、リストのオーダーもそちらで合わせる
				auxiliary_equipment_fsm_.EquipmentListFsm.ListView.SetOrderType( sort_filter_info_.OrderType );
			}


			public List<CpEquipmentStatusInfo> ExecSortAndFilter( List<CpEquipmentStatusInfo> equipment_list ) {
				List<CpEquipmentStatusInfo> filter_list = new List<CpEquipmentStatusInfo>();

				List<SortAndFilterKeyInfo> filter_info = SortAndFilterUtil.ExecSortAndFilter(
					sort_filter_info_,
					SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList( equipment_list, auxiliary_equipment_fsm_.GetGameMain().UserInfo )
				);

				// The result follows the order the utility returns, and each key is mapped back to
				// the item whose UserEquipmentId equals its UniqueId.
				filter_info.ForEach( ( key_info ) => {
					filter_list.Add( equipment_list.Find( ( item_info ) => {
						return ( item_info.UserEquipmentId == key_info.UniqueId );
					} ) );
				} );
				return filter_list;
			}


			/// <summary>
			/// Shows the before and after items and statuses. An id of 0 on either side falls back
			/// to the shared EmptyEquipment.
			/// </summary>
			protected virtual void UpdateEquipmentPanel() {

				// 装備前後の差分
				CpEquipmentStatusInfo before_esi = auxiliary_equipment_fsm_.EmptyEquipment;
				CpEquipmentStatusInfo after_esi = auxiliary_equipment_fsm_.EmptyEquipment;

				if (0 < prev_select_user_equipment_id_) {
					before_esi = game_main_.UserInfo.EquipmentContainer.GetEquipment( prev_select_user_equipment_id_ );
				}

				if (0 < auxiliary_equipment_fsm_.SelectedUserEquipmentId) {
					after_esi = game_main_.UserInfo.EquipmentContainer.GetEquipment( auxiliary_equipment_fsm_.SelectedUserEquipmentId );
				}

				CharacterStatusDouble passive_equipment_correction_after = new CharacterStatusDouble();
				// The passive correction is computed from the character as it is now, not from the
				// preview.
				PassiveCorrectionValueCalculator.Calculate( game_main_.UserInfo, auxiliary_equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter, out passive_equipment_correction_after );
				auxiliary_equipment_fsm_.equipment_status_view_script_.Setup( auxiliary_equipment_fsm_.StatusParameter, before_esi, status_after_, after_esi, passive_equipment_correction_after );
			}


			protected void OnTapCell_Callback( int cell_index ) {
				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );


				auxiliary_equipment_fsm_.SelectedUserEquipmentId = filterd_list_[cell_index].UserEquipmentId;

				// 装備変更を反映
				CpCharaSaveFormat chara_info_after = new CpCharaSaveFormat( game_main_.UserInfo.CurrentCharacter );
				// The preview runs on a new CpCharaSaveFormat built from the current character.
				// The slot's present id is passed as the current one, and the callback writes into
				// that object's slot 1 + index.
				auxiliary_equipment_fsm_.PredictAuxiliaryEquipmentValues( auxiliary_equipment_fsm_.CurrentCharacterIndex, auxiliary_equipment_fsm_.SelectedUserEquipmentId, chara_info_after.EquipmentInfo.AuxiliaryEquipmentInfoList[auxiliary_equipment_fsm_.SelectSlotIndex].UserEquipmentId, ( user_equipment_id ) => {
					chara_info_after.EquipmentInfo.SetAuxiliaryEquipment( 1 + auxiliary_equipment_fsm_.SelectSlotIndex, user_equipment_id );
				} );
				// The "after" status comes from that preview object. StatusParameter stays as the
				// "before" side.
				status_after_ = CpStatusCalculator.Instance.CalculateStatusDoubleParameter( chara_info_after );

				UpdateEquipmentPanel();
			}

			protected void OnLongTapCell_Callback(int cell_index) {
				// Uses the same index mapping into filterd_list_ as a normal tap.
				CpEquipmentStatusInfo esi = filterd_list_ [cell_index];
				OnLongTap_EquipmentDetail (esi);
			}

			private void ClosedDetailUI() {
				is_show_details_ = false;
				auxiliary_equipment_fsm_.EquipmentListFsm.AddReLayoutSpecifiedTargetCellIndex(selected_cell_index_);
				auxiliary_equipment_fsm_.EquipmentListFsm.ReLayoutSpecifiedCell();
			}


			protected void OnLongTap_EquipmentDetail( CpEquipmentStatusInfo esi ) {
				if (is_show_details_) {
					return;
				}
				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );

				CpCharacterSetSceneFsm fsm = auxiliary_equipment_fsm_.owner_scene_ as CpCharacterSetSceneFsm;

				// The guard is set only when the scene cast succeeds, so a failed cast does not
				// block later long taps.
				if (null != fsm) {
					is_show_details_ = true;
					fsm.ShowEquipmentDetailCall( esi, ClosedDetailUI, false, true, "CharacterSet#Auxiliary" );
				}
			}


			protected void OnSelectCellCallback( int cell_index ) {
				selected_cell_index_ = cell_index;
			}

			protected void OnClick_Back() {
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeycallback_,false);

				// SelectCancel sends Cancel, which returns to IdleState.
				auxiliary_equipment_fsm_.SelectCancel();
			}

			protected void OnClick_Ok() {
				ChangeAuxiliary( ButtonType.Ok );
			}

			/// <summary>
			/// Puts the back key back, applies Ok or Detach to the real character, adopts the
			/// previewed status and flags changed slots for a thumbnail reload.
			/// </summary>
			private void ChangeAuxiliary( ButtonType _buttonType ) {
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(backkeycallback_,false);

				auxiliary_equipment_fsm_.PlaySE( _buttonType == ButtonType.Ok ? CpSoundEnum.kOkSoundId : CpSoundEnum.kCancelSoundId );

				CpGameMain game_main = auxiliary_equipment_fsm_.GetGameMain();
				// Read before the change, then compared slot by slot with the list afterwards.
				AuxiliaryEquipmentInfo[] previous_auxiliary_equipment_infos = game_main.UserInfo.CurrentCharacter.EquipmentInfo.AuxiliaryEquipmentInfoArray;

				if (_buttonType == ButtonType.Ok) {
					AuxiliaryEquipmentInfo info = game_main.UserInfo.CurrentCharacter.EquipmentInfo.GetAuxiliaryEquipment( 1 + auxiliary_equipment_fsm_.SelectSlotIndex );
					// A missing slot entry counts as the empty id 0.
					ulong now_user_equipment_id = ( info != null ) ? info.UserEquipmentId : 0;
					// その場で反映.
					auxiliary_equipment_fsm_.ChangeAuxiliaryEquipment( auxiliary_equipment_fsm_.CurrentCharacterIndex, auxiliary_equipment_fsm_.SelectedUserEquipmentId, now_user_equipment_id, ( user_equipment_id ) => {
						// The callback ignores its argument and writes SelectedUserEquipmentId
						// into slot 1 + SelectSlotIndex.
						game_main.UserInfo.CurrentCharacter.EquipmentInfo.SetAuxiliaryEquipment( 1 + auxiliary_equipment_fsm_.SelectSlotIndex, auxiliary_equipment_fsm_.SelectedUserEquipmentId );
					} );
				} else if (_buttonType == ButtonType.Detach) {
					// SelectedUserEquipmentId is passed as the id to remove.
					auxiliary_equipment_fsm_.RemoveAuxiliaryEquipment( auxiliary_equipment_fsm_.CurrentCharacterIndex, auxiliary_equipment_fsm_.SelectedUserEquipmentId, ( user_equipment_id ) => {

						//着脱対象を一旦退避.
						AuxiliaryEquipmentInfo info = game_main.UserInfo.CurrentCharacter.EquipmentInfo.GetAuxiliaryEquipment( 1 + auxiliary_equipment_fsm_.SelectSlotIndex );
						// IsEquiped is cleared before the slot is emptied, which lets the item
						// pass the IsEquiped filter in CreateIconList again.
						if (null != info) {
							CpEquipmentStatusInfo esi = auxiliary_equipment_fsm_.GetGameMain().UserInfo.EquipmentContainer.GetEquipment( info.UserEquipmentId );
							if (null != esi) {
								esi.IsEquiped = false;
							}
						}

						game_main.UserInfo.CurrentCharacter.EquipmentInfo.RemoveAuxiliaryEquipment( 1 + auxiliary_equipment_fsm_.SelectSlotIndex );
					} );
				}

				//サムネイル再ロード要求
				auxiliary_equipment_fsm_.StatusParameter = status_after_;
				// For example, if slot 1 changed from id 12 to id 40, ListLoadThumbnail[1] becomes
				// false and the other flags keep their values.
				int count = previous_auxiliary_equipment_infos.Length;
				for (int i = 0; i < count; i++) {
					if (previous_auxiliary_equipment_infos[i].UserEquipmentId != game_main.UserInfo.CurrentCharacter.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId) {
						auxiliary_equipment_fsm_.ListLoadThumbnail[i] = false;
					}
				}

				if (null != auxiliary_equipment_fsm_.owner_scene_) {
					auxiliary_equipment_fsm_.owner_scene_.DontDestroy();
				}


				// Finished goes back to IdleState, whose Enter recomputes the cell levels and
				// reloads the thumbnails.
				Fsm.SendEvent( (int)StateEvent.Finished );
			}

			private void OnClick_Detach() {
				ChangeAuxiliary( ButtonType.Detach );
			}

			protected void OnClick_Sort() {
				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );

				// Has to be set before the event, so that this state's Exit keeps the list
				// showing.
				is_change_sort_state_ = true;

				Fsm.SendEvent( (int)StateEvent.Sort );
			}

			protected void OnClick_Updown()
			{
				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kTapSoundId );

				// Flips ascending to descending or back, then rebuilds the list in the new order.
				sort_filter_info_.OrderType = sort_filter_info_.OrderType == SortAndFilterInfo.ORDER_TYPE.ASC ? SortAndFilterInfo.ORDER_TYPE.DESC : SortAndFilterInfo.ORDER_TYPE.ASC;

				CreateIconList();
			}
		}

		/// <summary>
		/// 休眠ステート
		/// </summary>
		protected class StandbyState : StateBase {
			/// <summary>
			/// Resting state between Shutdown and the next Wakeup.
			/// </summary>
			protected CpAuxiliaryEquipmentFsm auxiliary_equipment_fsm_;

			public override void Enter() {
				auxiliary_equipment_fsm_ = Owner as CpAuxiliaryEquipmentFsm;
				auxiliary_equipment_fsm_.DumpNowState();
			}

			public override void Exit() {
				
			}
		}




		/// <summary>
		/// おすすめステート
		/// </summary>
		protected class RecommendedState : ThumbnailState {
			public override void Enter() {
				auxiliary_equipment_fsm_ = Owner as CpAuxiliaryEquipmentFsm;
				auxiliary_equipment_fsm_.DumpNowState();

				game_main_ = auxiliary_equipment_fsm_.GetGameMain();

				int equipable_count = auxiliary_equipment_fsm_.GetAuxiliaryEquipmentEqupableCount();
				// With no usable slots, Cancel goes straight back to Idle without showing the
				// dialog.
				if (0 >= equipable_count) {
					Fsm.SendEvent( (int)StateEvent.Cancel );
					return;
				}

				// 警告ダイアログを表示.
				auxiliary_equipment_fsm_.common_popup_.SetUp( "装備変更確認", "現在の補助装備が外れる場合があります。\n装備変更を続けますか？" , "変更" , "キャンセル", false);
				// Exit removes both handlers, so a later entry does not add a second copy.
				auxiliary_equipment_fsm_.common_popup_.OnClickOkEvent += OnClick_Ok;
				auxiliary_equipment_fsm_.common_popup_.OnClickCancelEvent += OnClick_Cancel;
				auxiliary_equipment_fsm_.common_popup_.Open();

				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(OnClick_Cancel,false);
			}

			public override void Exit() {
				if (auxiliary_equipment_fsm_ != null && auxiliary_equipment_fsm_.common_popup_ != null) {
					// コールバック削除.
					auxiliary_equipment_fsm_.common_popup_.OnClickOkEvent -= OnClick_Ok;
					auxiliary_equipment_fsm_.common_popup_.OnClickCancelEvent -= OnClick_Cancel;
				}
			}

			protected void OnClick_Ok() {
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(auxiliary_equipment_fsm_.backkeycallback_,false);

				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				// The fill starts only once the popup has finished closing.
				auxiliary_equipment_fsm_.common_popup_.Close(() => {
					auxiliary_equipment_fsm_.StartCoroutineCall( RecommendedRoutine() );
				});
			}

			protected void OnClick_Cancel() {
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetOnPressBackKeyCallback(auxiliary_equipment_fsm_.backkeycallback_,false);

				auxiliary_equipment_fsm_.PlaySE( CpSoundEnum.kCancelSoundId );
				auxiliary_equipment_fsm_.common_popup_.Close(() => {
					// Cancel returns to IdleState after the popup has closed.
					Fsm.SendEvent((int)StateEvent.Cancel);
				});
			}

			/// <summary>
			/// Picks the highest-valued candidates by the builder's estimation value, one per
			/// usable slot, and equips them in rank order.
			/// </summary>
			IEnumerator RecommendedRoutine() {
				int equipable_count = auxiliary_equipment_fsm_.GetAuxiliaryEquipmentEqupableCount();
				if (0 >= equipable_count) {
					Fsm.SendEvent( (int)StateEvent.Finished );
					yield break;
				}

				auxiliary_equipment_fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading );
				if (null != auxiliary_equipment_fsm_.owner_scene_) {
					auxiliary_equipment_fsm_.owner_scene_.DontDestroy();
				}

				yield return new WaitForEndOfFrame();
				CpCharaSaveFormat chara_info = game_main_.UserInfo.CurrentCharacter;
				int equip_count = game_main_.UserInfo.EquipmentContainer.List.Count;
				// Both lists hold equipable_count entries that start at 0, meaning empty and worth
				// nothing.
				List<ulong> list_user_equipment_id = new List<ulong>( equipable_count );
				List<uint> list_equip_estimate = new List<uint>( equipable_count );

				for (int i = 0; i < equipable_count; i++) {
					list_user_equipment_id.Add( 0 );
					list_equip_estimate.Add( 0 );
				}

				List<CpEquipmentStatusInfo> eq_list = auxiliary_equipment_fsm_.GetGameMain().UserInfo.EquipmentContainer.List;
				(auxiliary_equipment_fsm_.owner_scene_ as CpSceneBaseWith3DModel).SetUpEquipType(ref eq_list);
				// Candidates are weapons and protectors that are not crafted items and that are
				// either unequipped or already in this character's auxiliary slots, so the current
				// auxiliary items compete too.
				for (int i = 0; i < equip_count; i++) {
					CpEquipmentStatusInfo esi = eq_list[i];

					if (esi.EquipmentKind != EnumDefine.EQUIPMENT_KIND.WEAPON && esi.EquipmentKind != EnumDefine.EQUIPMENT_KIND.PROTECTOR) {
						continue;
					}
					if (esi.EquipmentData.EquippingFlag == 1) {// 制作品判定
						continue;
					}
					if (esi.IsEquiped && !chara_info.IsContainsAuxiliaryEquipment( esi.UserEquipmentId )) {
						continue;
					}

					uint eq_value = CpEquipmentBuilder.Instance.CalcEquipmentEstimationValue( esi );

					// Sorted insertion that keeps the best values in descending order. With 3
					// slots and values 50, 80, 60, the list goes [50,0,0], [80,50,0], [80,60,50].
					// A value equal to an existing one goes after it, and a value of 0 is never
					// placed.
					for (int j = 0; j < equipable_count; j++) {
						if (list_equip_estimate[j] < eq_value) {

							for (int k = equipable_count - 1; k > j; k--) {
								list_user_equipment_id[k] = list_user_equipment_id[k - 1];
								list_equip_estimate[k] = list_equip_estimate[k - 1];
							}

							list_user_equipment_id[j] = esi.UserEquipmentId;
							list_equip_estimate[j] = eq_value;
							break;
						}
					}
				}

				yield return new WaitForEndOfFrame();
				for (int i = 0; i < equipable_count; i++) {
					// その場で反映.
					ulong previous_user_equipment_id = chara_info.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId;
					// Slot i receives the i-th best item; a slot left at 0 is emptied.
					ulong user_equipment_id_for_callback = list_user_equipment_id[i];

					// The callback writes the builder's id into slot 1 + i of the current
					// character.
					auxiliary_equipment_fsm_.ChangeAuxiliaryEquipment( auxiliary_equipment_fsm_.CurrentCharacterIndex, user_equipment_id_for_callback, previous_user_equipment_id, ( user_equipment_id ) => {
						chara_info.EquipmentInfo.SetAuxiliaryEquipment( 1 + i, user_equipment_id );
					} );

					// サムネイルのリロード要求.
					auxiliary_equipment_fsm_.ListLoadThumbnail[i] = false;
				}

				// ステータス算出.
				auxiliary_equipment_fsm_.StatusParameter = CpStatusCalculator.Instance.CalculateStatusDoubleParameter( chara_info );

				// The overlay is hidden before leaving. IdleState's Enter then recomputes the
				// cells and reloads the thumbnails.
				auxiliary_equipment_fsm_.GetCommonLoading().Hide();

				Fsm.SendEvent( (int)StateEvent.Finished );
				yield break;
			}
		}

		/// <summary>
		/// おすすめ設定ステート
		/// </summary>
		protected class RecommendedSetting : StateBase {

			CpAuxiliaryEquipmentFsm mFsm;

			CpRecommendPopup mPopupScript;
			GameObject mPopup;

			public override void Enter() {
				mFsm = Owner as CpAuxiliaryEquipmentFsm;

				SetUpPopup();
			}

			private void SetUpPopup() {
				// A new popup is created on each entry and destroyed in ExitState.
				mPopup = Instantiate( mFsm.prefabPopupObject );
				mPopupScript = mPopup.GetComponent<CpRecommendPopup>();

				mFsm.GetForeGroundCanvas().AddUI(mPopup);
				mPopup.transform.SetSiblingIndex(5);

				// SetUp waits until the open animation has ended.
				mPopupScript.Open(OnPopupOpenAnimationEnd);
			}

			private void OnPopupOpenAnimationEnd() {
				// The popup receives this state's owner, a handler for its set button and a
				// handler for the end of its close animation.
				mPopupScript.SetUp( mFsm, OnPopupSetPressed , OnPopupCloseAnimationEnd);
			}

			private void OnPopupCloseAnimationEnd() {
				ExitState();
			}

			/// <summary>
			/// Finished returns to Idle, and the back key saved by IdleState is put back before the
			/// popup is destroyed.
			/// </summary>
			private void ExitState() {
				mFsm.state_machine_.SendEvent((int)StateEvent.Finished);
				mFsm.SetBackKey(mFsm.backkeycallback_);
				Destroy( mPopup );
			}

			/// <summary>
			/// The status and attribute codes are those read by CalcRecommendedValue.
			/// </summary>
			public void OnPopupSetPressed( int _status , int _attr ) {
				mFsm.StartCoroutineCall( RecommendedRoutine( _status, _attr ) );
			}

			/// <summary>
			/// Works as RecommendedState's fill does, but scores each candidate with
			/// CalcRecommendedValue and leaves through ExitState.
			/// </summary>
			IEnumerator RecommendedRoutine( int _status , int _attr) {

				CpGameMain game_main_ = mFsm.GetGameMain();
				int equipable_count = mFsm.GetAuxiliaryEquipmentEqupableCount();
				if (0 >= equipable_count) {
					Fsm.SendEvent( (int)StateEvent.Finished );
					yield break;
				}

				mFsm.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading );
				if (null != mFsm.owner_scene_) {
					mFsm.owner_scene_.DontDestroy();
				}

				yield return new WaitForEndOfFrame();
				CpCharaSaveFormat chara_info = game_main_.UserInfo.CurrentCharacter;
				int equip_count = game_main_.UserInfo.EquipmentContainer.List.Count;
				List<ulong> list_user_equipment_id = new List<ulong>( equipable_count );
				List<uint> list_equip_estimate = new List<uint>( equipable_count );

				for (int i = 0; i < equipable_count; i++) {
					list_user_equipment_id.Add( 0 );
					list_equip_estimate.Add( 0 );
				}

				List<CpEquipmentStatusInfo> eq_list = mFsm.GetGameMain().UserInfo.EquipmentContainer.List;
				(mFsm.owner_scene_ as CpSceneBaseWith3DModel).SetUpEquipType(ref eq_list);
				for (int i = 0; i < equip_count; i++) {
					CpEquipmentStatusInfo esi = eq_list[i];


					if (esi.EquipmentKind != EnumDefine.EQUIPMENT_KIND.WEAPON && esi.EquipmentKind != EnumDefine.EQUIPMENT_KIND.PROTECTOR) {
						continue;
					}
					if (esi.EquipmentData.EquippingFlag == 1) { // 制作品判定
						continue;
					}
					if (esi.IsEquiped && !chara_info.IsContainsAuxiliaryEquipment( esi.UserEquipmentId )) {
						continue;
					}

					// Uses the same candidate rules and descending insertion as RecommendedState,
					// but with this score.
					uint eq_value = CalcRecommendedValue( esi , _status, _attr);

					for (int j = 0; j < equipable_count; j++) {
						if (list_equip_estimate[j] < eq_value) {

							for (int k = equipable_count - 1; k > j; k--) {
								list_user_equipment_id[k] = list_user_equipment_id[k - 1];
								list_equip_estimate[k] = list_equip_estimate[k - 1];
							}

							list_user_equipment_id[j] = esi.UserEquipmentId;
							list_equip_estimate[j] = eq_value;
							break;
						}
					}
				}

				yield return new WaitForEndOfFrame();
				for (int i = 0; i < equipable_count; i++) {
					// その場で反映.
					ulong previous_user_equipment_id = chara_info.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId;
					mFsm.ChangeAuxiliaryEquipment( mFsm.CurrentCharacterIndex, list_user_equipment_id[i], previous_user_equipment_id, ( user_equipment_id ) => {
						chara_info.EquipmentInfo.SetAuxiliaryEquipment( 1 + i, user_equipment_id );
					} );

					// サムネイルのリロード要求.
					mFsm.ListLoadThumbnail[i] = false;
				}

				// ステータス算出.
				mFsm.StatusParameter = CpStatusCalculator.Instance.CalculateStatusDoubleParameter( chara_info );

				mFsm.GetCommonLoading().Hide();

				ExitState();
			}

			IEnumerator RecommendedAllClearRoutine(int _status , int _attr) {
				CpGameMain game_main_ = mFsm.GetGameMain();
				int equipable_count = mFsm.GetAuxiliaryEquipmentEqupableCount();

				if (0 >= equipable_count) {
					Fsm.SendEvent( (int)StateEvent.Finished );
					yield break;
				}

				mFsm.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading );
				if (null != mFsm.owner_scene_) {
					mFsm.owner_scene_.DontDestroy();
				}

				yield return new WaitForEndOfFrame();
				CpCharaSaveFormat chara_info = game_main_.UserInfo.CurrentCharacter;
				for (int i = 0; i < equipable_count; i++) {
					// その場で反映.
					mFsm.ChangeAuxiliaryEquipment( mFsm.CurrentCharacterIndex, 0, 0, ( user_equipment_id ) => {
						chara_info.EquipmentInfo.SetAuxiliaryEquipment( 1 + i, 0 );
					} );

					// サムネイルのリロード要求.
					mFsm.ListLoadThumbnail[i] = false;
				}

				// ステータス算出.
				mFsm.StatusParameter = CpStatusCalculator.Instance.CalculateStatusDoubleParameter( chara_info );

				mFsm.GetCommonLoading().Hide();
				ExitState();
				yield return null;
			}


			/// <summary>
			/// Adds one resistance picked by _attr (1 to 6) to one value picked by _status (0 to
			/// 9); a code outside these ranges adds nothing. For example, _attr 1 with ResistFire
			/// 10 and _status 1 with Str 20 gives 30.
			/// </summary>
			uint CalcRecommendedValue( CpEquipmentStatusInfo _esi , int _status , int _attr)
			{
				uint ret = 0;

				// 各属性値取得.
				switch( _attr )
				{
					case 1: ret += (uint)( _esi.Status.ResistFire );		break;
					case 2: ret += (uint)( _esi.Status.ResistWind );		break;
					case 3: ret += (uint)( _esi.Status.ResistThunder );	break;
					case 4: ret += (uint)( _esi.Status.ResistIce );		break;
					case 5: ret += (uint)( _esi.Status.ResistLight );		break;
					case 6: ret += (uint)( _esi.Status.ResistDark );		break;
					default: break;
				}

				// 各ステータス取得.
				switch( _status )
				{
					// Code 0 uses the builder's overall estimation value in place of a single
					// stat.
					case 0: ret += CpEquipmentBuilder.Instance.CalcEquipmentEstimationValue( _esi );	break;
					case 1: ret += (uint)( _esi.Status.Str );	break;
					case 2: ret += (uint)( _esi.Status.Vit );	break;
					case 3: ret += (uint)( _esi.Status.Int );	break;
					case 4: ret += (uint)( _esi.Status.Mnd );	break;
					case 5: ret += (uint)( _esi.Status.Agi );	break;
					case 6: ret += (uint)( _esi.Status.Hit );	break;
					case 7: ret += (uint)( _esi.Status.Cri );	break;
					case 8: ret += (uint)( _esi.Status.Dodge );	break;
					case 9: ret += (uint)( _esi.Status.Hp );		break;
					default: break;
				}

				return ret;
			}
			
		}

		/// <summary>
		/// ソートステート
		/// </summary>
		protected class SortState : StateBase {
			private CpAuxiliaryEquipmentFsm fsm_;
			private CpGameMain game_main_;

			public override void Enter() {
				fsm_ = Owner as CpAuxiliaryEquipmentFsm;
				game_main_ = fsm_.GetGameMain();

				// ソートとフィルタの候補
				List<SortAndFilterInfo.SORT_TYPE> sort_list = new List<SortAndFilterInfo.SORT_TYPE>{
					SortAndFilterInfo.SORT_TYPE.GET_DATE,		// 所持日
					SortAndFilterInfo.SORT_TYPE.EQUIPPED,		// 装備
					SortAndFilterInfo.SORT_TYPE.LEVEL,			// Lv
					SortAndFilterInfo.SORT_TYPE.RARITY,			// レア度
					SortAndFilterInfo.SORT_TYPE.IL,				// IL
					SortAndFilterInfo.SORT_TYPE.HP,				// HP
					SortAndFilterInfo.SORT_TYPE.STR,			// ちから
					SortAndFilterInfo.SORT_TYPE.INT,			// まもり
					SortAndFilterInfo.SORT_TYPE.VIT,			// たいりょく
					SortAndFilterInfo.SORT_TYPE.MND,			// すばやさ
					SortAndFilterInfo.SORT_TYPE.AGI,			// うんのよさ
					SortAndFilterInfo.SORT_TYPE.HIT,			// みのまもり
					SortAndFilterInfo.SORT_TYPE.DODGE,			// とくしゅぼうぎょ
					SortAndFilterInfo.SORT_TYPE.CRI,			// とくしゅこうげき
					SortAndFilterInfo.SORT_TYPE.FIRE,			// ひ
					SortAndFilterInfo.SORT_TYPE.WIND,			// かぜ
					SortAndFilterInfo.SORT_TYPE.THUNDER,		// いかずち
					SortAndFilterInfo.SORT_TYPE.ICE,			// つめたさ
					SortAndFilterInfo.SORT_TYPE.LIGHT,			// ひかり
					SortAndFilterInfo.SORT_TYPE.DARK			// ヤミ
				};

				List<SortAndFilterInfo.FILTER_TYPE> filter_list = new List<SortAndFilterInfo.FILTER_TYPE>{
					SortAndFilterInfo.FILTER_TYPE.JOB,					// 職業別
					SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_POSITION,	// 装備部位
					SortAndFilterInfo.FILTER_TYPE.ELEMENT,				// 属性
					SortAndFilterInfo.FILTER_TYPE.EQUIPMENT_TYPE		// カテゴリ
				};


				// Input stays off until the sort scene reports that it has initialized.
				fsm_.GetSceneRenderer().EventSystem.enabled = false;
				SortAndFilterScene.SceneStartParameter param = new SortAndFilterScene.SceneStartParameter() {
					SortAndFilterInfo = game_main_.LocalData.SortAuxiliaryEquipSelect,
					EnableSortList = sort_list,
					EnableFilterList = filter_list,
					InitializedCallback = () => {
						fsm_.GetSceneRenderer().EventSystem.enabled = true;
					},
					CompleteCallback = OnComplete
				};

				CpCharacterSetSceneFsm fsm = fsm_.owner_scene_ as CpCharacterSetSceneFsm;
				// Assumes the owner scene is a CpCharacterSetSceneFsm.
				fsm.PushScene( "SortAndFilter", param );
			}

			private void OnComplete( bool is_success, SortAndFilterInfo info ) {
				// On cancel the saved setting is left unchanged; in both cases Finished returns to
				// SelectState, which reads the setting again.
				if (is_success) {
					// ローカルにSortAndFilterInfo持つ + セーブする
					game_main_.LocalData.SortAuxiliaryEquipSelect = info;
					game_main_.SaveLocalData();
				}

				Fsm.SendEvent( (int)StateEvent.Finished );
			}

		}


		/// <summary>
		/// サムネイル処理に関するステートのベースクラス
		/// </summary>
		protected class ThumbnailState : StateBase {
			/// <summary>
			/// Completion flag that callers poll through IsFinishedThumbnailSetup after starting
			/// RequestLoadThumbnail.
			/// </summary>
			private bool is_finished_load_thumbnail_ = false;
			private bool is_complete_any_sprite_ = false;

			protected CpAuxiliaryEquipmentFsm auxiliary_equipment_fsm_;
			protected CpGameMain game_main_;


			/// <summary>
			/// サムネイルのロードが完了したかどうか
			/// </summary>
			/// <returns>true / false</returns>
			protected bool IsFinishedThumbnailSetup() {
				return is_finished_load_thumbnail_;
			}

			/// <summary>
			/// サムネイルをロード
			/// </summary>
			/// <returns></returns>
			protected IEnumerator RequestLoadThumbnail() {
				// Cleared at the start, so a poll that follows a new start waits for this pass.
				is_finished_load_thumbnail_ = false;

				// Equals the limit count, because the flag list was sized to it in
				// SetupEnvironment.
				int count = auxiliary_equipment_fsm_.ListLoadThumbnail.Count;
				for (int i = 0; i < count; i++) {
					// The character's slot list has to hold at least limit-count entries for this
					// index.
					ulong user_equipment_id = auxiliary_equipment_fsm_.GetGameMain().UserInfo.CurrentCharacter.EquipmentInfo.AuxiliaryEquipmentInfoList[i].UserEquipmentId;
					CpEquipmentStatusInfo esi = auxiliary_equipment_fsm_.GetGameMain().UserInfo.EquipmentContainer.GetEquipment( user_equipment_id );
					// Each cell is refreshed with its slot's equipment, including cells whose slot
					// is empty.
					auxiliary_equipment_fsm_.ItemListViewController.ReSetup( i, esi );

					// An empty slot resets its thumbnail to the null icon.
					if (0 >= user_equipment_id) {
						auxiliary_equipment_fsm_.ListThumbnail[i].Set( 0, auxiliary_equipment_fsm_.SpriteNullIcon );
					}
					else {
						is_complete_any_sprite_ = true;

						while (!is_complete_any_sprite_) {
							yield return null;
						}
					}

				}

				is_finished_load_thumbnail_ = true;
			}

			protected void OnCompleteLoad_Thmbnails( Sprite[] sprite_list ) {
				is_complete_any_sprite_ = true;
			}

		}
		#endregion


		#region ThumnailLoad
		/// <summary>
		/// Pair of an item id and a sprite for one slot; Set reuses the instance in place of
		/// replacing it.
		/// </summary>
		public class ThumbnailData {
			public int item_id;
			public Sprite sprite;
			public ThumbnailData( int item_id_data, Sprite sprite_data ) {
				item_id = item_id_data;
				sprite = sprite_data;
			}

			public void Set( int item_id_data, Sprite sprite_data ) {
				item_id = item_id_data;
				sprite = sprite_data;
			}
		}


		/// <summary>
		/// Requests in arrival order. The head stays in the queue while it is being served.
		/// </summary>
		private Queue<AuxiliaryEquipmentSlotThumbnail> queue_load_thumbnail_;
		/// <summary>
		/// True from the start of a request until its dequeue, which stops Update from starting
		/// another one.
		/// </summary>
		private bool is_requesting_ = false;
		/// <summary>
		/// Bumped by ClearThmbnailLoadRequestAll, so that a request started before a clear does not
		/// dequeue afterwards.
		/// </summary>
		private int load_generation_ = 0;


		public void SetupThmbnailLoadEnvironment() {
			// The initial capacity is 128, and the queue grows past that when needed.
			queue_load_thumbnail_ = new Queue<AuxiliaryEquipmentSlotThumbnail>( 128 );
		}


		void Update_RequestThmbnailLoad() {
			if (!is_requesting_ && queue_load_thumbnail_.Count > 0) {
				is_requesting_ = true;
				// Peek leaves the request in place; the coroutine removes it one frame later.
				AuxiliaryEquipmentSlotThumbnail info = queue_load_thumbnail_.Peek();
				StartCoroutine( RequestLoadThumbnail( info ) );
			}
		}


		IEnumerator RequestLoadThumbnail( AuxiliaryEquipmentSlotThumbnail info ) {
			// The sprite is read from list_thumbnail_ when the request is served, so the slot
			// index must be below the limit count.
			Sprite sprite = list_thumbnail_[info.SlotIndex].sprite;
			int generation = load_generation_;
			// The callback receives the slot's current sprite, with true as its second argument.
			info.CallbackDelegater( sprite, true );
			yield return new WaitForEndOfFrame();


			// The request is dequeued a frame after its callback. After a
			// ClearThmbnailLoadRequestAll during that frame the queue holds only later requests,
			// so nothing is dequeued here.
			if (generation != load_generation_) yield break;
			queue_load_thumbnail_.Dequeue();
			is_requesting_ = false;
		}

		/// <summary>
		/// Given to the list controller as RequestThumbnailFunction in InitState, so cells queue
		/// their own requests.
		/// </summary>
		public void AddLoadThumbnail( int slot_index, System.Action<Sprite, bool> callback ) {
			//スロットのロード要求
			queue_load_thumbnail_.Enqueue( new AuxiliaryEquipmentSlotThumbnail( slot_index, callback ) );
		}

		public void ClearThmbnailLoadRequestAll() {
			queue_load_thumbnail_.Clear();
			load_generation_++;
			is_requesting_ = false;
		}


		/// <summary>
		/// Holds one queued request: a slot index and the callback that receives the sprite.
		/// </summary>
		class AuxiliaryEquipmentSlotThumbnail {
			private System.Action<Sprite, bool> callback_;
			private int slot_index_ = -1;


			/// <summary>
			/// Being private, this leaves only the two-argument constructor for other code.
			/// </summary>
			private AuxiliaryEquipmentSlotThumbnail() {

			}

			public AuxiliaryEquipmentSlotThumbnail( int index, System.Action<Sprite, bool> callback) {
				slot_index_ = index;
				callback_ = callback;
			}

			public int SlotIndex { get { return slot_index_; } }

			public System.Action<Sprite, bool> CallbackDelegater { get { return callback_; } }
		}
		#endregion
	}
}

/*
 * Builds and runs the character top screen as a state machine: it instantiates the UI prefabs,
 * shows the selected character's model and total power, then lets the user rotate the camera by
 * dragging and pick a menu button. InitState defers setup to a coroutine, calculates the status
 * from the save data, waits for the auxiliary equipment screen to boot, and then fades in.
 * IdleState handles drags and button clicks and raises a guard object when a button sends an
 * event; the auxiliary equipment event moves to AuxiliaryEquipmentState, whose Finished event
 * returns to IdleState. IndexCharacter must be set before the start state runs, because both setup
 * and teardown look up data by it.
 */
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UI = UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace SELLEVIK.Chopin
{
	public class CpCharacterTopSceneFsm : CpSceneBaseWith3DModel
	{
		protected UnityEngine.GameObject chara_top_;
		protected CpCharacterTopBinder  chara_top_script_;
		protected CpUIButtonEventBinder chara_top_button_event_;
		/// <summary>
		/// Index into both the saved character list and the model container, so the two lists must
		/// line up.
		/// </summary>
		protected int index_character_;
		private CharacterStatus status_;

		protected UnityEngine.GameObject auxiliary_equipment_;
		protected CpAuxiliaryEquipmentFsm auxiliary_equipment_fsm_;
		
		protected UnityEngine.GameObject equipment_list_top_;
		protected UnityEngine.GameObject equipment_list_;
		protected CpBaseEquipmentListFsm equipment_list_fsm_;
		protected CpUIButtonEventBinder equipment_list_button_event_binder_script_;
		protected CpModelViewEventBinder modelview_event_binder_;

		protected UnityEngine.GameObject guard_collision_;

		[UnityEngine.SerializeField] protected UnityEngine.GameObject guard_collision_prefab_;
		[UnityEngine.SerializeField] protected UnityEngine.GameObject chara_bg_prefab_;
		[UnityEngine.SerializeField] protected UnityEngine.GameObject chara_top_prefab_;
		[UnityEngine.SerializeField] protected UnityEngine.GameObject jobselect_prefab_;
		[UnityEngine.SerializeField] protected UnityEngine.GameObject equipment_prefab_;
		[UnityEngine.SerializeField] protected UnityEngine.GameObject auxiliary_equipment_prefab_;

		[UnityEngine.SerializeField] protected UnityEngine.GameObject equipment_list_top_prefab_;
		[UnityEngine.SerializeField] protected UnityEngine.GameObject equipment_list_prefab_;

		/// <summary>
		/// Handed to the top binder unchanged; the binder indexes it by digit 0 to 9.
		/// </summary>
		[UnityEngine.SerializeField] protected List<UnityEngine.Sprite> sprite_list_numeric_large_;
		
		[UnityEngine.SerializeField]
		protected UnityEngine.Transform model_root_;		
		
		/// <summary>
		/// Stops with false if the base setup fails. The auxiliary equipment screen is wired to the
		/// equipment list top and its controller only after all prefabs are built, because those
		/// fields are still null before SetupEquipmentListPrefab.
		/// </summary>
		public override bool SetupEnvironment()
		{
			if (base.SetupEnvironment() == false) return false;

			SetupBackgroundPrefab();
			SetupCharaTopPrefab();
			SetupAuxiliaryEquipmentPrefab();
			SetupEquipmentListPrefab();
			SetupGuardCollision();
			SetupMainCamera();
			
			if(null != auxiliary_equipment_fsm_){
				auxiliary_equipment_fsm_.EquipmentListTop = equipment_list_top_;
				auxiliary_equipment_fsm_.EquipmentListFsm = equipment_list_fsm_;
			}

			return true;
		}
	
		protected void SetupBackgroundPrefab()
		{
			// The background goes on the separate BG canvas; a null prefab leaves it without a
			// background.
			var canvas = GetBGCanvas("BgCanvas");
			if(null != chara_bg_prefab_){
				UnityEngine.GameObject background_prefab = UnityEngine.GameObject.Instantiate(chara_bg_prefab_);
				canvas.AddUI(background_prefab);
			}
		}

		protected void SetupCharaTopPrefab()
		{
			var canvas = GetCanvas("Canvas");
			if(null != chara_top_prefab_){
				// The binder gets its blank and digit sprites here, before InitState calls
				// SetTotalPower, which would return without drawing if they were missing. The
				// model view binder is looked up among the children, so drags come from a child of
				// this prefab.
				chara_top_ = UnityEngine.GameObject.Instantiate(chara_top_prefab_);
				chara_top_script_ = chara_top_.GetComponent<CpCharacterTopBinder>();
				chara_top_script_.SpriteNull = SpriteNull;
				chara_top_script_.SpriteListNumericLarge = sprite_list_numeric_large_;
				chara_top_button_event_ = chara_top_.GetComponent<CpUIButtonEventBinder>();
				modelview_event_binder_ = chara_top_.GetComponentInChildren<CpModelViewEventBinder>();
				canvas.AddUI(chara_top_);
			}
		}
		
		protected void SetupAuxiliaryEquipmentPrefab()
		{
			if(null != auxiliary_equipment_prefab_){
				// The controller gets its foreground canvas and Ready is called before it is
				// parented to the canvas; InitState later waits on IsBoot and then hides the
				// object until AuxiliaryEquipmentState wakes it.
				auxiliary_equipment_ = UnityEngine.GameObject.Instantiate(auxiliary_equipment_prefab_);

				auxiliary_equipment_fsm_ = auxiliary_equipment_.GetComponent<CpAuxiliaryEquipmentFsm>();
				auxiliary_equipment_fsm_.ForegroundCanvas = GetForeGroundCanvas();
				auxiliary_equipment_fsm_.Ready();
				
				var canvas = GetCanvas("Canvas");
				canvas.AddUI(auxiliary_equipment_);
			}
		}

		protected void SetupEquipmentListPrefab()
		{
			if(null != equipment_list_top_prefab_){
				equipment_list_top_ = UnityEngine.GameObject.Instantiate(equipment_list_top_prefab_);
				equipment_list_button_event_binder_script_ = equipment_list_top_.GetComponent<CpUIButtonEventBinder>();
				var canvas = GetCanvas("Canvas");
				canvas.AddUI(equipment_list_top_);
			}

			if(null != equipment_list_prefab_){
				// The list itself is not added to any canvas here; its controller is passed to the
				// auxiliary equipment screen in SetupEnvironment.
				equipment_list_ = UnityEngine.GameObject.Instantiate(equipment_list_prefab_);
				equipment_list_fsm_ = equipment_list_.GetComponent<CpBaseEquipmentListFsm>();
			}

			// The list top starts hidden and is handed to the auxiliary equipment screen as
			// EquipmentListTop.
			equipment_list_top_.SetActive(false);
		}

		protected void SetupGuardCollision()
		{
			if(null != guard_collision_prefab_){
				// Stays in the hierarchy for the scene's lifetime and is only switched on and off
				// through SetEnableGuardCollision.
				guard_collision_ = UnityEngine.GameObject.Instantiate(guard_collision_prefab_);
				var canvas = GetCanvas("Canvas");
				canvas.AddUI(guard_collision_);
			}
		}

		protected void SetEnableGuardCollision(bool state)
		{
			// With no guard prefab assigned, raising or lowering the guard does nothing.
			if(null != guard_collision_){
				guard_collision_.SetActive(state);
			}
		}

		/// <summary>
		/// After the base teardown and camera release, the character model in the shared container
		/// is detached from any parent, keeping its world position, and hidden, so it is not left
		/// under this scene's objects. IndexCharacter must still point at the same entry here.
		/// </summary>
		protected override void OnDestroy()
		{			
			base.OnDestroy();
			ReleaseMainCamera();

			CpModelBuilder builder = CpCharacterModelContainer.Instance.ListContainer[IndexCharacter];
			UnityEngine.Transform main_camera_locator = builder.Character.gameObject.GetComponent<UnityEngine.Transform>();
			main_camera_locator.SetParent(null, true);
			builder.Visible = false;
		}


		//------------------------------------------------
		//ここから下はカメラ

		protected override float GetCanvasDepth()
		{
			return 5.0f;
		}
		//背景はカメラの距離を稼ぐためにすっごく後ろに配置もします
		protected override float GetBGCanvasDepth()
		{
			// The background depth follows the camera: with a far clip plane of 1000 it is 500,
			// against the fixed 5 of the UI canvas.
			return UnityEngine.Camera.main.farClipPlane * 0.5f;
		}
		
    /// <summary>
    /// Read-only accessors used by the nested states; they stay null until SetupEnvironment has
    /// built the matching prefabs.
    /// </summary>
    public CpCharacterTopBinder CharacterTopScript 
			{ get{ return chara_top_script_; } }
    
    public CpUIButtonEventBinder CharacterTopButtonEvent 
			{ get{ return chara_top_button_event_; } }
    
    public int 					IndexCharacter
			{ get{ return index_character_; } set{ index_character_ = value; } }
			
		public CharacterStatus StatusParameter
		{ get{ return status_; } set{ status_ = value; } }	

    public UnityEngine.GameObject AuxiliaryEquipment 
			{ get{ return auxiliary_equipment_; } }

    public CpAuxiliaryEquipmentFsm AuxiliaryEquipmentFsm 
			{ get{ return auxiliary_equipment_fsm_; } }
    
    public UnityEngine.GameObject EquipmentListTop 
			{ get{ return equipment_list_top_; } }

    public UnityEngine.GameObject EquipmentList 
			{ get{ return equipment_list_; } }

    public CpBaseEquipmentListFsm EquipmentListFsm 
			{ get{ return equipment_list_fsm_; } }

    public CpUIButtonEventBinder EquipmentListButtonEventBinderScript 
			{ get{ return equipment_list_button_event_binder_script_; } }

    public CpModelViewEventBinder ModelViewEventBinder 
			{ get{ return modelview_event_binder_; } }

		public UnityEngine.GameObject GuardCollision 
			{ get{ return guard_collision_; } }

		protected UnityEngine.Transform ModelRoot 
			{ get{ return model_root_; } }


		//------------------------------------------------
		private enum StateEvent
		{
			/// <summary>
			/// Event ids are cast to int for SendEvent. Finished is used for both Init to Idle and
			/// AuxiliaryEquipment to Idle; the transition table picks the target by the current
			/// state.
			/// </summary>
			Finished			= 0,
			SetList = 1,
			Job = 2,
			Equipment = 3,
			AuxiliaryEquipment = 4,
			AvatarEquipment = 5,
		}

		//------------------------------------------------
		protected class InitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpCharacterTopSceneFsm	charactertop_fsm_;

			public override void Enter()
			{
				// Owner is cast, so this state only works under CpCharacterTopSceneFsm; the work
				// runs as a coroutine on the owner because it waits across frames.
				charactertop_fsm_ = Owner as CpCharacterTopSceneFsm;
				charactertop_fsm_.StartCoroutineCall( DelayEnter() );
			}

			protected System.Collections.IEnumerator DelayEnter()
			{
				yield return new UnityEngine.WaitForEndOfFrame();
				charactertop_fsm_.SetupEnvironment();
				yield return new UnityEngine.WaitForEndOfFrame();

				CpGameMain	game_main = charactertop_fsm_.GetGameMain();

				CpCharaSaveFormat chara_info_before = game_main.UserInfo.CharacterList[charactertop_fsm_.IndexCharacter];		
				// Status is calculated from this character's save entry and drives the total power
				// display at once.
				charactertop_fsm_.StatusParameter = CpStatusCalculator.Instance.CalculateStatusParameter(chara_info_before);

				charactertop_fsm_.CharacterTopScript.SetTotalPower(charactertop_fsm_.StatusParameter.TotalPower);

				// Checks once per frame until the auxiliary equipment controller reports it has
				// booted; only then is it hidden, and it stays hidden until
				// AuxiliaryEquipmentState activates it again.
				while(false == charactertop_fsm_.AuxiliaryEquipmentFsm.IsBoot()){
					yield return new UnityEngine.WaitForEndOfFrame();
				}
				charactertop_fsm_.AuxiliaryEquipment.SetActive(false);

				CpModelBuilder builder = CpCharacterModelContainer.Instance.ListContainer[charactertop_fsm_.IndexCharacter];
				builder.Visible = true;

				yield return new UnityEngine.WaitForEndOfFrame();

				// OnTransitionEffectEnd runs when the fade finishes, so the guard is lowered and
				// IdleState is entered only after the fade.
				charactertop_fsm_.FadeIn(OnTransitionEffectEnd, false);
			}			
				
			protected void OnTransitionEffectEnd()
			{
				charactertop_fsm_.SetEnableGuardCollision(false);
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		protected class CpModelViewStateBase : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Shared base for states that let the user orbit the camera locator by dragging.
			/// Enter, Update and Exit forward to the virtual Impl_ hooks, but IdleState overrides
			/// Enter and Exit directly, so UpdateImpl_ is the only one of its hooks that runs.
			/// </summary>
			[UnityEngine.SerializeField] protected UnityEngine.Transform		camera_locator_;

			//-----------------------------------------
			protected bool	is_hitting_in_area_ = false;
			protected bool	is_dragging_ = false;

			protected CpModelViewEventBinder	modelview_event_binder_;

			/// <summary>
			/// Degrees added per pixel of pointer delta: 0.25 for pitch from vertical movement, 0.5
			/// for yaw from horizontal movement.
			/// </summary>
			[UnityEngine.SerializeField] protected float vertical_drag_interpolate_ 				= 0.25f;
			[UnityEngine.SerializeField] protected float horizontal_drag_interpolate_			= 0.50f;

			/// <summary>
			/// Pitch bounds in Unity's 0 to 360 euler range: 45 caps tilt one way and 315, which is
			/// -45, the other.
			/// </summary>
			[UnityEngine.SerializeField] protected float view_angle_limit_up_ = 45.0f;
			[UnityEngine.SerializeField] protected float view_angle_limit_bottom_ = 315.0f;
			
			protected bool	is_convert_center_base_position_ = true;
		
			protected UnityEngine.Vector3	tap_start_position_ = UnityEngine.Vector3.zero;

			//-----------------------------------------
			public override void Enter()
			{
				EnterImpl_();
			}

			public override void Update()
			{
				UpdateImpl_();
			}
				
			public override void Exit()
			{
				ExitImpl_();
			}
			
			//-----------------------------------------
			virtual protected void EnterImpl_()
			{		
			}
			
			virtual protected void UpdateImpl_()
			{
			}
			
			virtual protected void ExitImpl_()
			{
			}
			
			//-----------------------------------------
			virtual protected void AttachEventHandler()
			{
				// A null binder leaves the state without drag input. DetachEventHandler removes
				// the same five handlers, so the binder stops calling a state that has exited.
				if(null != modelview_event_binder_){
					modelview_event_binder_.OnPointerDownDelegater+=OnPointerDown;
					modelview_event_binder_.OnPointerUpDelegater+=OnPointerUp;

					modelview_event_binder_.OnBeginDragDelegater+=OnBeginDrag;
					modelview_event_binder_.OnEndDragDelegater+=OnEndDrag;
					modelview_event_binder_.OnDragDelegater+=OnDrag;
				}
			}
			
			virtual protected void DetachEventHandler()
			{
				if(null != modelview_event_binder_){
					modelview_event_binder_.OnDragDelegater-=OnDrag;
					modelview_event_binder_.OnEndDragDelegater-=OnEndDrag;
					modelview_event_binder_.OnBeginDragDelegater-=OnBeginDrag;

					modelview_event_binder_.OnPointerUpDelegater-=OnPointerUp;
					modelview_event_binder_.OnPointerDownDelegater-=OnPointerDown;
				}
			}
			
			//-----------------------------------------
			virtual protected void TouchDownHandler( UnityEngine.Vector2 pos )
			{
				// Keeps the raw screen position as the tap start, then converts it to the
				// center-based scale before the hit test when is_convert_center_base_position_ is
				// set.
				UnityEngine.Vector3		vec = new UnityEngine.Vector3( pos.x, pos.y, 0 );
				tap_start_position_ = vec;
				is_dragging_ = false;
				
				if( is_convert_center_base_position_ ) {
					vec = ConvertUnityDisplayCoordinate( vec );
				}
				is_hitting_in_area_ = HitInDraggableArea( vec );
			}
			
			virtual protected void TouchUpHandler( UnityEngine.Vector2 pos )
			{
			}

			//-----------------------------------------
			virtual protected bool HitInDraggableArea( UnityEngine.Vector3 vec )
			{
				return true;
			}
			
			//-----------------------------------------
			virtual protected UnityEngine.Vector3 ConvertUnityDisplayCoordinate(UnityEngine.Vector3 pos)
			{
				// Moves the origin to the screen center and divides by the shorter reference side,
				// 640. On a 1080x1920 screen a touch at (1080, 960) becomes (540 / 640, 0) =
				// (0.84375, 0).
				UnityEngine.Vector3	ret = UnityEngine.Vector3.zero;

				float	width		= 640;				// 基準の幅
				float	height	= 960;				// 基準の高さ
				float	shortest = UnityEngine.Mathf.Min(width,height);
				
				ret.x = pos.x - UnityEngine.Screen.width * 0.5f;
				ret.y = pos.y - UnityEngine.Screen.height * 0.5f;
				// 基準解像度からどのくらい離れているか。
				ret.x /= shortest;
				ret.y /= shortest;
				
				return( ret );
			}
			
			//-----------------------------------------
			virtual protected float GetDistanceToDetermineDragging()
			{
				return 1.0f;
			}
			
			//-----------------------------------------
			//drag管理はこいつでやります
			protected void OnPointerDown( UnityEngine.EventSystems.PointerEventData event_data )
			{			
			}

			public void OnPointerUp( UnityEngine.EventSystems.PointerEventData event_data )
			{
			}
			
			public void OnBeginDrag( UnityEngine.EventSystems.PointerEventData event_data )
			{	
			}
			
			public void OnEndDrag( UnityEngine.EventSystems.PointerEventData event_data )
			{
			}	
			
			public void OnDrag( UnityEngine.EventSystems.PointerEventData event_data )
			{
				float x;
				float y;
			
				if( null == camera_locator_ ){
					return;
				}

				// Starts from the current euler angles, so each drag event adds to the existing
				// rotation. Example: pitch 10 with delta.y 200 gives 10 + 50 = 60, which lies
				// between 45 and 90 and is clamped to 45; delta.x 40 turns yaw by 20.
				x = camera_locator_.eulerAngles.x;
				y = camera_locator_.eulerAngles.y;
				
        x+= event_data.delta.y*vertical_drag_interpolate_;
        y+= event_data.delta.x*horizontal_drag_interpolate_;
        
         if(x<90 && x>view_angle_limit_up_) x=view_angle_limit_up_;
         if(x>270 && x<view_angle_limit_bottom_) x=view_angle_limit_bottom_;

				// Roll is set to 0 on every write.
				camera_locator_.eulerAngles = new UnityEngine.Vector3(x,y,0);
			}
		}		
		
		//------------------------------------------------
		protected class IdleState : CpModelViewStateBase
		{
			protected CpCharacterTopSceneFsm	charactertop_fsm_;

			//------------------------------------------------
			private Dictionary<string, System.Action> dict_bind_function_;

			//------------------------------------------------
			public override void Enter()
			{
				// Each entry rebuilds the button table and subscribes the click callback; Exit
				// removes the callback, so coming back from AuxiliaryEquipmentState does not
				// subscribe it twice.
				charactertop_fsm_ = Owner as CpCharacterTopSceneFsm;
				SetupButtonCallback();
				charactertop_fsm_.CharacterTopButtonEvent.onclick_delegater_ += callback_func;

				// The locator OnDrag rotates; Exit clears it along with the binder.
				camera_locator_ = charactertop_fsm_.LocatorCameraRotation;
				modelview_event_binder_ = charactertop_fsm_.ModelViewEventBinder;
				
				AttachEventHandler();
				charactertop_fsm_.CharacterTopScript.OpenAnimation();
			}
			
			public override void Exit()
			{
				camera_locator_ = null;
				DetachEventHandler();
				modelview_event_binder_ = null;
				charactertop_fsm_.CharacterTopScript.CloseAnimation();
				
				charactertop_fsm_.CharacterTopButtonEvent.onclick_delegater_ -= callback_func;
			}

			/// <summary>
			/// Runs only while no transition is pending, so a guard still up here was raised for
			/// an event that leads nowhere; it comes down so input is not blocked for good.
			/// </summary>
			override protected void UpdateImpl_()
			{
				charactertop_fsm_.SetEnableGuardCollision(false);
			}

			//-----------------------------------------
			private void SetupButtonCallback() {
				// Clear is needed because Enter runs on every return to this state, and
				// Dictionary.Add throws on a key that is already present.
				if (null == dict_bind_function_) {
					dict_bind_function_ = new Dictionary<string, System.Action>();
				}

				dict_bind_function_.Clear();
				dict_bind_function_.Add("chara_5000_btn_list", this.OnClick_SetList);
				dict_bind_function_.Add("chara_5000_btn_02", this.OnClick_Job);
				dict_bind_function_.Add("chara_5000_btn_03", this.OnClick_Equipment);
				dict_bind_function_.Add("chara_5000_btn_04", this.OnClick_AuxiliaryEquipment);
				dict_bind_function_.Add("chara_5000_btn_05", this.OnClick_AvatarEquipment);
			}

			//-----------------------------------------
			private void callback_func(UnityEngine.GameObject target_object) {
				// Keyed by the clicked GameObject's name; names without an entry are ignored.
				if (dict_bind_function_.ContainsKey(target_object.name)) {
					dict_bind_function_[target_object.name].Invoke();
				}
			}
			
			//-----------------------------------------
			private void OnClick_SetList() {
				// The guard blocks further input while the transition runs. Only
				// AuxiliaryEquipment has a transition in the table, so the other events start no
				// transition there and the state stays idle; UpdateImpl_ lowers the guard again.
				charactertop_fsm_.SetEnableGuardCollision(true);
				Fsm.SendEvent( (int)StateEvent.SetList );
			}
			private void OnClick_Job() {
				charactertop_fsm_.SetEnableGuardCollision(true);
				Fsm.SendEvent( (int)StateEvent.Job );
			}
			private void OnClick_Equipment() {
				charactertop_fsm_.SetEnableGuardCollision(true);
				Fsm.SendEvent( (int)StateEvent.Equipment );
			}
			private void OnClick_AuxiliaryEquipment() {
				charactertop_fsm_.SetEnableGuardCollision(true);
				Fsm.SendEvent( (int)StateEvent.AuxiliaryEquipment );
			}
			private void OnClick_AvatarEquipment() {
				charactertop_fsm_.SetEnableGuardCollision(true);
				Fsm.SendEvent( (int)StateEvent.AvatarEquipment );
			}
		}		

		//------------------------------------------------
		protected class AuxiliaryEquipmentState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			protected CpCharacterTopSceneFsm	charactertop_fsm_;

			//------------------------------------------------
			public override void Enter()
			{
				charactertop_fsm_ = Owner as CpCharacterTopSceneFsm;
				charactertop_fsm_.StartCoroutineCall( DelayEnter() );
			}

			//-----------------------------------------
			protected System.Collections.IEnumerator DelayEnter()
			{
				// Activation waits for the end of the first frame; the guard raised by the click
				// stays up until Wakeup has been called.
				yield return new UnityEngine.WaitForEndOfFrame();
				charactertop_fsm_.AuxiliaryEquipmentFsm.gameObject.SetActive(true);
				charactertop_fsm_.AuxiliaryEquipmentFsm.Wakeup();
				charactertop_fsm_.SetEnableGuardCollision(false);
			}


			//------------------------------------------------
			public override void Exit()
			{				
			}
			
			
			//-----------------------------------------
			protected void OnShutdownAuxiliaryEquipment()
			{
				// Per the transition table Finished returns to IdleState, which subscribes its
				// handlers again and replays the open animation.
				Fsm.SendEvent( (int)StateEvent.Finished );
			}
		}		

		//------------------------------------------------
		protected override void InitStateTableImpl_()
		{
			// Init goes to Idle on Finished, Idle goes to AuxiliaryEquipmentState on
			// AuxiliaryEquipment, and that state returns to Idle on Finished; the machine starts
			// in InitState.
			state_machine_.AddTransition<InitState,				IdleState>						( (int)StateEvent.Finished );
			

			state_machine_.AddTransition<IdleState,				AuxiliaryEquipmentState>						( (int)StateEvent.AuxiliaryEquipment );			
			
			state_machine_.AddTransition<AuxiliaryEquipmentState,			IdleState>						( (int)StateEvent.Finished );
		  
			state_machine_.SetStartState<InitState>();
		}
	}
}

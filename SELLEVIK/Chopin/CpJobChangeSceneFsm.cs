/*
 * Runs the job-change screen as a state machine whose states are nested classes that share the
 * outer scene's fields: the selected job, the equip mode, the chosen ability ids, the UI instances
 * and the init and refresh flags. Initialize loads character motions and sends Finished to Top.
 * Top builds the job list UI once and wires its callbacks; each user action removes those
 * callbacks and sends an event to a detail, help, confirm or save state, and most of those states
 * return to Top with Finished. SaveChangedJob sends the new main and support job ids to the
 * server, applies them locally, strips the equipment and abilities the response lists, and records
 * the follow-up screen in the static NextSceneName. First-run paths cover a guided main-job
 * tutorial and one-time popups for the support job and meripo, each kept as a saved event flag.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	[Serializable]
	public class CpJobChangeSceneFsm : CpSceneBaseWith3DModel
	{
		/// <summary>
		/// 遷移先のシーン.
		/// </summary>
		public static NEXT_SCENE NextSceneName = NEXT_SCENE.NON;

		/// <summary>
		/// Assigned from the game main's UserInfo in Initialize, so any value serialized into the
		/// scene is replaced before Top reads it.
		/// </summary>
		[SerializeField]
		private CpUserInfo user_ = null;
		public CpUserInfo UserInfo { get { return user_ ; } set { user_ = value; } }

		/// <summary>
		/// Prefab that Top instantiates once into JobChangeUI and adds to the scene canvas.
		/// </summary>
		[SerializeField]
		private CpJobChange job_change_ui_base = null;
		/// <summary>
		/// Prefab that JobDetail instantiates on first use, inactive, onto the foreground canvas.
		/// </summary>
		[SerializeField]
		private CpJobDetailsPopup job_detail_ui_base = null;

		/// <summary>
		/// Null until Top's first entry. After that it is reused on every re-entry, so the list UI
		/// keeps its state while other states run.
		/// </summary>
		private CpJobChange job_change_ui = null;
		public CpJobChange JobChangeUIBase { get {return job_change_ui_base; } }
		public CpJobChange JobChangeUI { get {return  job_change_ui; } set { job_change_ui = value; } }

		private CpJobDetailsPopup job_detail_ui = null;
		public CpJobDetailsPopup JobDetailsPopupUIBase { get { return job_detail_ui_base; } }
		public CpJobDetailsPopup JobDetailsPopupUI { get { return job_detail_ui; } set { job_detail_ui = value; } }

		/// <summary>
		/// Written by Top's handlers and read by SaveChangedJob and JobDetail. In support mode a
		/// null value means the support job is being removed, and JobSave turns that into a support
		/// id of 0.
		/// </summary>
		private JobInfo selected_job = null;
		public JobInfo SelectedJob { get { return selected_job; } set { selected_job = value; } }

		/// <summary>
		/// Overwritten from StartParameter on every Top entry. It decides the title, the tutorial
		/// checks, which slot JobSave replaces and which help page opens.
		/// </summary>
		private CpJobChange.JOB_EQUIP_TYPE current_equip_type = CpJobChange.JOB_EQUIP_TYPE.NONE;
		public CpJobChange.JOB_EQUIP_TYPE CurrentEquipType { get { return current_equip_type; } set { current_equip_type = value; } }

		/// <summary>
		/// Stays -1 until an ability cell is tapped in Top. AbilityDetail reads it together with
		/// SelectedJobAbilityId.
		/// </summary>
		private int selected_ab_stat_id_ = -1;
		public int SelectedAbilityStatusId { get { return selected_ab_stat_id_; } set { selected_ab_stat_id_ = value; } }

		private int selected_jb_ab_id_ = -1;
		public int SelectedJobAbilityId { get { return selected_jb_ab_id_; }  set { selected_jb_ab_id_ = value; } }

		/// <summary>
		/// Game event flag key checked by Top.Open and set by SubJobTutorial. Once the flag is
		/// true, the support-job popup is no longer shown.
		/// </summary>
		private static readonly string SUB_JOB_TUTORIAL_KEY = "TUTORIAL_SUBJOB_CHANGE_000";
		/// <summary>
		/// Instance field, so the nested states reach it through their scene reference rather than
		/// directly.
		/// </summary>
		private readonly string MERIPO_TUTORIAL_KEY = "TUTORIAL_MERIPO";

		/// <summary>
		/// Cache for GetIgnoreEquipmentKindJob. Null means the script has not run yet. A list left
		/// empty by a failed call is cached as well.
		/// </summary>
		private List<int> ignore_equipmentkindjob_ids = null;

		/// <summary>
		/// Top does its title, tutorial and UI setup only while this is false, then sets it to
		/// true.
		/// </summary>
		private bool inited = false;
		public bool IsInited { get { return inited; } set { inited = value; } }

		/// <summary>
		/// Set by CrystalBuy so that the next Top entry rebuilds the list and ability cells after a
		/// purchase.
		/// </summary>
		private bool refresh = false;
		public bool IsNeedRefresh { get { return refresh; } set { refresh = value; } }

		/// <summary>
		/// Zeroes both job ids on the local character only, with no server call. The tutorial
		/// therefore starts from an empty main and support slot.
		/// </summary>
		public void JobClear4Tutorial() {
			GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value = 0;
			GetGameMain().UserInfo.CurrentCharacter.SubJobId.Value = 0;
		}

		protected override float GetCanvasDepth() {
			return 5f;
		}

		/// <summary>
		/// Runs the script once in a fresh sandbox, which replaces lua_sandbox_, and caches the ids
		/// it returns. A failed DoFile is logged, but the function call is still attempted. A
		/// failed call is logged and leaves an empty list, which later calls then return without
		/// retrying. Example: a return of object[] {3.0, 7.0} becomes [3, 7] through
		/// Convert.ToInt32.
		/// </summary>
		List<int> GetIgnoreEquipmentKindJob() {
			if(ignore_equipmentkindjob_ids != null) {
				return ignore_equipmentkindjob_ids;
			}
			CpScriptEngine engine = GetScriptEngine();
			lua_sandbox_ = engine.GetNewSandbox();
			if (!lua_sandbox_.DoFile("JobChange/ignorekindjob.lua", null))
			{
				engine.LogError(lua_sandbox_.LastErrorMessage);
			}
			// One argument slot is passed, left null, and one return slot is read back.
			object[] Args = new object[1];
			object[] RetArgs = new object[1];
			ignore_equipmentkindjob_ids = new List<int>();
			if (lua_sandbox_.CallLuaFunction("GetIgnoreEquipmentKindJob", RetArgs, Args))
			{
				// The first return value must be an object[]; any other type makes this cast throw
				// InvalidCastException.
				object[] ids = (object[])RetArgs[0];
				foreach (object id in ids) {
					ignore_equipmentkindjob_ids.Add(Convert.ToInt32(id));
				}
			}
			else
			{
				// エラー発生
				GetScriptEngine().LogError(lua_sandbox_.LastErrorMessage);
			}
			return ignore_equipmentkindjob_ids;
		}

		/// <summary>
		/// Top is the hub of the table. SaveChangedJob can be reached directly from Top or through
		/// Confirm, and it is the only state with an exit to MainJobTutorial.
		/// </summary>
		protected override void InitStateTableImpl_() {
			state_machine_.AddTransition<Initialize, Top>((int)StateEvent.Finished);
			state_machine_.AddTransition<Top, SubJobTutorial>((int)StateEvent.SUB_JOB_TUTORIAL);
			state_machine_.AddTransition<SubJobTutorial, Top>((int)StateEvent.Finished);

			state_machine_.AddTransition<Top, MeripoTutorial>((int)StateEvent.MERIPO_TUTORIAL);
			state_machine_.AddTransition<MeripoTutorial, Top>((int)StateEvent.Finished);

			// Taken only after a save made during the main-job tutorial, once the follow-up
			// tutorial mask is closed.
			state_machine_.AddTransition<SaveChangedJob, MainJobTutorial>((int)StateEvent.MAIN_JOB_TUTORIAL);

			state_machine_.AddTransition<Top, AbilityDetail>((int)StateEvent.ABILITY_DETAIL);
			state_machine_.AddTransition<AbilityDetail, Top>((int)StateEvent.Finished);

			state_machine_.AddTransition<Top, Help>((int)StateEvent.HELP);
			state_machine_.AddTransition<Help, Top>((int)StateEvent.Finished);

			state_machine_.AddTransition<Top, CrystalBuy>((int)StateEvent.CRYSTALBUY);
			state_machine_.AddTransition<CrystalBuy, Top>((int)StateEvent.Finished);

			state_machine_.AddTransition<Top, JobDetail>((int)StateEvent.JOB_DETAILS);
			state_machine_.AddTransition<JobDetail, Top>((int)StateEvent.Finished);

			// A selection that needs no warning skips Confirm and saves at once; see
			// Top.OnSelectJob.
			state_machine_.AddTransition<Top, SaveChangedJob>((int)StateEvent.SAVE_CHANGED_JOB);
			state_machine_.AddTransition<Top, Confirm>((int)StateEvent.JOB_CHANGE_CONFIRM);
			state_machine_.AddTransition<Confirm, SaveChangedJob>((int)StateEvent.SAVE_CHANGED_JOB);
			// Cancelling the confirmation returns to Top without saving.
			state_machine_.AddTransition<Confirm, Top>((int)StateEvent.Finished);
			state_machine_.AddTransition<SaveChangedJob, Top>((int)StateEvent.Finished);

			// Evaluated once, when the table is built. The back-key event -100 sent by Top maps to
			// ExitScene only if the tutorial was already finished at that moment.
			if(GetGameMain().UserInfo.IsFinishedTutorial) {
				state_machine_.AddTransition<Top, ExitScene>(-100);
			}
			state_machine_.SetStartState<Initialize>();
		}

		/// <summary>
		/// If an ability detail scene is already open, nothing is pushed and the callback runs at
		/// once. Callers such as AbilityDetail therefore still get back to Top. The ability is
		/// looked up in the job that the list UI has selected (SelectJobInfo), not in SelectedJob.
		/// </summary>
		public void ShowAbilityDetail(int job_ability_id, int ability_status_id, Action closed_callback = null, bool is_sleep = false) {
			if(CpAbilityDetailSceneFsm.Opened) {
				if(closed_callback != null) {
					closed_callback();
				}
				return;
			}
			var param = new CpAbilityDetailSceneFsm.CpAbilityDetailSceneParam();
			// Chains the character's job container, the job and its ability container. The UI's
			// selected job must belong to the current character.
			JobAbilityInfo ability = GetGameMain().UserInfo.CurrentCharacter.JobContainer.GetJob(JobChangeUI.SelectJobInfo.JobId).AbilityContainer.GetJobAbility(job_ability_id);
			param.JobAbilityInfo = ability;
			param.ClosedCallback = closed_callback;
			PushScene("AbilityDetail", param, is_sleep);
		}

		/// <summary>
		/// Clears NextSceneName, caches UserInfo, disables the footer and builds the title panel,
		/// then moves to Top once character motions are loaded.
		/// </summary>
		protected class Initialize : StateBase
		{
			public override void Enter() {
				Setup();
			}

			private void Setup() {
				NextSceneName = NEXT_SCENE.NON;
				var s = (CpJobChangeSceneFsm)Owner;
				s.UserInfo = s.GetGameMain().UserInfo;
				// The footer stays disabled until Top's fade-in callback, or a tutorial state's
				// Next, turns it back on.
				s.GetFooter().AllButtonEnable = false;

				s.InstantiateTitlePanel();

				// Load Character Motion
				CpCharacterMotionManager mm = s.GetMotionManager();
				if (null != mm)
				{
					// Finished is sent from the load callback, so Top is entered only after all
					// motions are loaded. Without a motion manager it is sent synchronously inside
					// Enter.
					mm.LoadCharacterMotionAll(()=>
						Fsm.SendEvent((int)CpJobChangeSceneFsm.StateEvent.Finished)
					);
				}
				else
				{
					Fsm.SendEvent((int)CpJobChangeSceneFsm.StateEvent.Finished);
				}
			}

			public override void Exit() {}
		}

		/// <summary>
		/// Hub state. Every handler that leaves it first disables job icon taps and calls
		/// ClearEvent, so a second tap cannot fire during the transition. Open re-attaches the
		/// handlers only after the fade-in completes.
		/// </summary>
		protected class Top : StateBase {
			private CpJobChangeSceneFsm scene = null;
			private CpTutorialMaskFsm tfsm = null;

			public override void Enter() {
				scene = Owner as CpJobChangeSceneFsm;
				// The start parameter is cast to the equip mode on every entry, including returns
				// from other states.
				scene.CurrentEquipType = (CpJobChange.JOB_EQUIP_TYPE)Owner.StartParameter;
				if (scene.JobChangeUI == null) {
					scene.JobChangeUI = GameObject.Instantiate<CpJobChange>(scene.JobChangeUIBase);
					scene.Canvas.AddUI(scene.JobChangeUI.gameObject);
				}
				// The title is chosen by mode: the main-job title for MAIN, and the support-job
				// title for everything else.
				if(!scene.IsInited) {
					string title = string.Empty;
					if (scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.MAIN) {
						title = "メインジョブ変更";
					} else {
						title = "サポートジョブ変更";
					}
					scene.ChangeTitlePanel(title);
					scene.SceneTitleBinderScript.Open();
					// In main-job mode before the tutorial is finished, the method clears both
					// jobs, shows the loading overlay and pushes the tutorial mask. The list is
					// opened in tutorial view, and the early return skips the refresh block.
					if(scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.MAIN && !scene.GetGameMain().UserInfo.IsFinishedTutorial) {
						scene.GetFooter().AllButtonEnable = false;
						scene.JobClear4Tutorial();

						var param = new CpTutorialMaskFsm.ParamData(
							CpTutorialMaskText.TUTORIAL_INDEXES.JOB_CHANGE_MAIN_JOB,
							true, 
							null,
							true
						);
						// This overlay is hidden again at the start of Open.
						scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
						scene.PushScene("TutorialMask", param);
						
						scene.JobChangeUI.SetUp(scene.CurrentEquipType, scene.UserInfo);
						scene.JobChangeUI.ForTutorialView(true, true);
						scene.JobChangeUI.Open();
						Open();
						scene.IsInited = true;
						return;
					}
					scene.JobChangeUI.SetUp(scene.CurrentEquipType, scene.UserInfo);
					scene.JobChangeUI.ForTutorialView(false, false);
					scene.JobChangeUI.Open();
					scene.IsInited = true;
				}

				// After a crystal purchase, the list is set up again and the ability cells are
				// redrawn for the last selected job.
				if(scene.IsNeedRefresh) {
					scene.IsNeedRefresh = false;
					scene.JobChangeUI.SetUp(scene.CurrentEquipType, scene.UserInfo);
					scene.JobChangeUI.RefreshJobAbilityCells(scene.selected_job);
				}
				Open();
			}

			/// <summary>
			/// After hiding the loading overlay, Open either diverts to a one-time tutorial or
			/// fades in. The support-job tutorial runs in SUB mode while its flag is unset. The
			/// meripo tutorial runs once the tutorial is finished, its flag is unset and the main
			/// job is at max level. Those states set their flag before sending Finished, so the
			/// recheck on re-entry falls through to the fade-in.
			/// </summary>
			private void Open() {
				scene.GetCommonLoading().Hide();

				if(scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.SUB) {
					var isFlagged = CpGameEventFlagAccessor.GetFlag(SUB_JOB_TUTORIAL_KEY);
					if(!isFlagged) {
						Fsm.SendEvent((int)StateEvent.SUB_JOB_TUTORIAL);
						return;
					}
				}

				if(scene.UserInfo.IsFinishedTutorial 
					&& !CpGameEventFlagAccessor.GetFlag(scene.MERIPO_TUTORIAL_KEY)
					&& scene.UserInfo.CurrentCharacter.MainJob.IsMaxLevel) 
				{
					Fsm.SendEvent((int)StateEvent.MERIPO_TUTORIAL);
					return;
				}

				// Delegate += adds duplicates, and Top is entered many times. Clearing first keeps
				// exactly one subscription of each handler.
				scene.FadeIn(()=>{
					ClearEvent();
					AddEvent();
					scene.JobChangeUI.SetTapJobIconEnable(true);
					scene.GetFooter().AllButtonEnable = true;
				});
			}
				
			/// <summary>
			/// Stores both ids on the scene before the event, because AbilityDetail.Enter reads
			/// them from there.
			/// </summary>
			private void OnTappedAbility(int job_ability_id, int status_id) {
				scene.JobChangeUI.SetTapJobIconEnable(false);
				ClearEvent();
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.SelectedJobAbilityId = job_ability_id;
				scene.SelectedAbilityStatusId = status_id;
				Fsm.SendEvent((int)StateEvent.ABILITY_DETAIL);
			}

			/// <summary>
			/// Help returns with Finished, and Top.Enter then re-attaches the handlers.
			/// </summary>
			private void OnHelpEvent() {
				scene.JobChangeUI.SetTapJobIconEnable(false);
				ClearEvent();
				Fsm.SendEvent((int)StateEvent.HELP);
			}

			/// <summary>
			/// Pushes the character set menu with JobMenu as its next state. Unlike the other
			/// handlers, it neither clears events nor changes state.
			/// </summary>
			private void OnMenuEvent() {
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam param = new CharacterSetMenuSceneFsm.CharacterSetMenuSceneParam();
				param.NextState = CharacterSetMenuSceneFsm.NEXT_STATE.JobMenu;
				scene.PushScene("CharacterSetMenu", param);
			}

			/// <summary>
			/// The tutorial mask is found once and cached. The mask may advance only if the tapped
			/// job is available, and its forward action is OnClickSelectedJobInTuto.
			/// </summary>
			private void OnTapedJobByTutorial(JobInfo job) {
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.SelectedJob = job;
				if(tfsm == null) {
					tfsm = GameObject.FindObjectOfType<CpTutorialMaskFsm>();
				}
				var can_fwd = false;
				if(scene.SelectedJob.IsAvailable) {
					can_fwd = true;
				}
				tfsm.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData(CpTutorialMaskText.TUTORIAL_INDEXES.JOB_CHANGE_MAIN_JOB_Q,
				true, new System.Action(OnClickSelectedJobInTuto), can_fwd, job.JobData.TutorialDescription, null, job.JobData.TutorialImagePath), true);
				scene.JobChangeUI.ForTutorialView(true, false);
			}

			/// <summary>
			/// Proceeds only when the selected job is in the character's job list. It then detaches
			/// the tutorial tap handler, pops the mask and saves without a confirmation step.
			/// </summary>
			private void OnClickSelectedJobInTuto() {
				if(scene.GetGameMain().UserInfo.CurrentCharacter.JobContainer.List.Contains(scene.SelectedJob)) {
					tfsm.RemoveCallback();
					scene.JobChangeUI.tapped_job_icon_callback_ -= OnTapedJobByTutorial;
					scene.PopScene();
					scene.JobChangeUI.SetTapJobIconEnable(false);
					ClearEvent();
					Fsm.SendEvent((int)StateEvent.SAVE_CHANGED_JOB);
				}
			}

			/// <summary>
			/// Decides between confirming and saving directly. In MAIN mode, with current main id
			/// 5: tapping job 5 saves directly, and tapping job 8 opens Confirm. In SUB mode,
			/// confirmation is needed only when a support job is set and it is either removed
			/// (null) or changed. With no current support job, any choice saves directly.
			/// </summary>
			private void OnSelectJob(JobInfo job)
			{
				bool IsNeedSaveCall = false;
				if (scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.MAIN)
				{
					if (scene.UserInfo.CurrentCharacter.MainJobId.Value != job.JobId)
					{
						IsNeedSaveCall = true;
					}
				}
				else if (scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.SUB) {
					// The null check on job comes before job.JobId, so removing a support job
					// cannot dereference null.
					if (scene.UserInfo.CurrentCharacter.SubJob != null && (job == null || (scene.UserInfo.CurrentCharacter.SubJobId.Value != job.JobId)))
					{
						IsNeedSaveCall = true;
					}
				}
				scene.SelectedJob = job;
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				if (IsNeedSaveCall)
				{
					scene.JobChangeUI.SetTapJobIconEnable(false);
					ClearEvent();
					Fsm.SendEvent((int)StateEvent.JOB_CHANGE_CONFIRM);
				}
				else
				{
					scene.JobChangeUI.SetTapJobIconEnable(false);
					ClearEvent();
					Fsm.SendEvent((int)StateEvent.SAVE_CHANGED_JOB);
				}
			}

			/// <summary>
			/// A null job is ignored, and the handlers stay attached.
			/// </summary>
			private void OnDetailJob(JobInfo job)
			{
				if (job == null) {
					return;
				}
				scene.JobChangeUI.SetTapJobIconEnable(false);
				ClearEvent();
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.SelectedJob = job;
				Fsm.SendEvent((int)StateEvent.JOB_DETAILS);
			}

			/// <summary>
			/// Plays a tap sound only; the state does not change.
			/// </summary>
			private void OnTappedJobIcon(JobInfo job_info) {
				scene.PlaySE(CpSoundEnum.kTapSoundId);
			}

			//戻るButton
			private void OnClickBackScene()
			{
				scene.JobChangeUI.SetTapJobIconEnable(false);
				ClearEvent();
				Fsm.SendEvent(-100);
			}

			/// <summary>
			/// Tutorial mode attaches only icon taps and job details: there is no selection
			/// handler, no back key and no menu. The player can only advance through the tutorial
			/// mask.
			/// </summary>
			private void AddEvent() {
				if(scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.MAIN && !scene.GetGameMain().UserInfo.IsFinishedTutorial) {
					scene.JobChangeUI.tapped_job_icon_callback_ += OnTapedJobByTutorial;
					scene.JobChangeUI.show_detail_callback_ += this.OnDetailJob;
					return;
				}
				NormalAddEvent();
			}

			private void NormalAddEvent() {
				scene.JobChangeUI.selected_callback_ += this.OnSelectJob;
				scene.JobChangeUI.show_detail_callback_ += this.OnDetailJob;
				scene.JobChangeUI.tapped_job_icon_callback_ += this.OnTappedJobIcon;
				scene.JobChangeUI.TappedAbilityEvent += OnTappedAbility;
				scene.JobChangeUI.HelpEvent += OnHelpEvent;
				scene.JobChangeUI.MenuEvent += OnMenuEvent;
				// Assigned rather than added, so any earlier callback is replaced. ClearEvent
				// nulls it again.
				scene.JobChangeUI.MeripoHelpCallback = () => {
					scene.ShowHelpDetail(HelpTablePeer.KEY.WHIAT_IS_MERIPO_74, ()=>{});
				};
				scene.SetOnPressBackKeyCallback(OnClickBackScene);
			}

			/// <summary>
			/// Removes both the normal and the tutorial handlers. Removing a delegate that is not
			/// subscribed leaves the event unchanged, so this works from either mode.
			/// </summary>
			private void ClearEvent() {
				scene.SetOnPressBackKeyCallback(null);
				scene.JobChangeUI.TappedAbilityEvent -= OnTappedAbility;
				scene.JobChangeUI.HelpEvent -= OnHelpEvent;
				scene.JobChangeUI.MenuEvent -= OnMenuEvent;
				scene.JobChangeUI.selected_callback_ -= this.OnSelectJob;
				scene.JobChangeUI.show_detail_callback_ -= this.OnDetailJob;
				scene.JobChangeUI.tapped_job_icon_callback_ -= this.OnTappedJobIcon;
				scene.JobChangeUI.tapped_job_icon_callback_ -= OnTapedJobByTutorial;
				scene.JobChangeUI.MeripoHelpCallback = null;
			}

			public override void Exit() {
				ClearEvent();
			}

			/// <summary>
			/// Polled every frame. When the crystal purchase scene reaches the top of the scene
			/// stack, the machine switches to CrystalBuy, which waits for this scene to be on top
			/// again.
			/// </summary>
			public override void Update() {
				if (Owner.Temp_Facilitator.StackTopSceneName == "CpCrystalBuySceneFsm")
				{
					Fsm.SendEvent((int)StateEvent.CRYSTALBUY);
				}
			}
		}

		/// <summary>
		/// The popup is created once and kept for later entries. OK saves, Cancel returns to Top,
		/// and the back key acts as Cancel.
		/// </summary>
		protected class Confirm : StateBase {
			private CpJobChangeSceneFsm scene = null;
			private CpCommonPopS2Btn common_popup_;

			public override void Enter()
			{
				scene = Owner as CpJobChangeSceneFsm;
				if (common_popup_ == null)
				{
					common_popup_ = GameObject.Instantiate<CpCommonPopS2Btn>(scene.GetCommonPopS2Btn());
					scene.AddForeGroundCanvas(common_popup_);
				}
				// The message warns that changing job may remove current equipment.
				common_popup_.SetUp("ジョブ変更確認", "ジョブを変更すると\n現在の装備が外れることがあります\n変更してよろしいですか？", "ＯＫ", "キャンセル");
				// Removing a handler before adding it leaves exactly one subscription, even though
				// the popup instance is reused across entries.
				common_popup_.OnClickOkEvent -= this.OnClickChangeOk;
				common_popup_.OnClickOkEvent += this.OnClickChangeOk;
				common_popup_.OnClickCancelEvent -= this.OnClickChangeCancel;
				common_popup_.OnClickCancelEvent += this.OnClickChangeCancel;
				common_popup_.Open();
				scene.SetOnPressBackKeyCallback(this.OnClickChangeCancel);
			}

			/// <summary>
			/// Sends the save event right after Close, without waiting for the close callback.
			/// Cancel, by contrast, waits for the popup to finish closing before sending Finished.
			/// </summary>
			private void OnClickChangeOk() {
				scene.SetOnPressBackKeyCallback(null);
				common_popup_.OnClickOkEvent -= this.OnClickChangeOk;
				common_popup_.Close();
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.JobChangeUI.SetTapJobIconEnable(false);
				Fsm.SendEvent((int)StateEvent.SAVE_CHANGED_JOB);
			}

			private void OnClickChangeCancel() {
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				scene.SetOnPressBackKeyCallback(null);
				common_popup_.OnClickCancelEvent -= this.OnClickChangeCancel;
				common_popup_.Close(() => {
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}

			/// <summary>
			/// Unsubscribes both handlers, because each click handler removes only its own.
			/// </summary>
			public override void Exit() {
				scene.SetOnPressBackKeyCallback(null);
				if(common_popup_ != null) {
					common_popup_.OnClickOkEvent -= this.OnClickChangeOk;
					common_popup_.OnClickCancelEvent -= this.OnClickChangeCancel;
				}
			}
		}

		/// <summary>
		/// Computes the main and support job pair, sends it through CpJobChangeClient, and on
		/// success updates the character. Outside the tutorial it ends in a dialog that leaves the
		/// scene, so the normal path does not return to Top.
		/// </summary>
		protected class SaveChangedJob : StateBase {
			private CpJobChangeSceneFsm scene = null;
			private CpCommonPopS1Btn common_dialog = null;
			private CpJobChangeClient client_ = null;
			/// <summary>
			/// Kept as fields so that OnCompleteRequest compares against exactly the ids that were
			/// sent, and so that JobSave can recompute them on a retry.
			/// </summary>
			private int mj_;
			private int sj_;
			private CpCommonPopS2Btn complete_pop_;

			public override void Enter() {
				scene = Owner as CpJobChangeSceneFsm;
				if(scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.MAIN && scene.SelectedJob == null) {
					Fsm.SendEvent((int)StateEvent.Finished);
				}
				// The dialog is created once and closed immediately, so it starts hidden.
				if(common_dialog == null) {
					common_dialog = GameObject.Instantiate<CpCommonPopS1Btn>(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(common_dialog);
					common_dialog.Closed();
				}
				JobSave();
			}

			/// <summary>
			/// Starts from the current ids and replaces only the slot being edited. Example: main
			/// 5, support 12. MAIN mode with job 8 sends (8, 12). SUB mode with null sends (5, 0).
			/// A negative support id is clamped to 0. JobSave is also the retry callback after a
			/// network error.
			/// </summary>
			private void JobSave() {
				mj_ = scene.UserInfo.CurrentCharacter.MainJobId.Value;
				sj_ = scene.UserInfo.CurrentCharacter.SubJobId.Value;
				if(scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.MAIN) {
					mj_ = scene.SelectedJob.JobId;
				} else {
					if(scene.SelectedJob != null) {
						sj_ = scene.SelectedJob.JobId;
					} else {
						sj_ = 0;
					}
				}
				if(sj_ <= 0) {
					sj_ = 0;
				}
				// The client is reused across retries and destroyed in Exit.
				if(client_ == null) {
					client_ = new CpJobChangeClient();
				}
				// The overlay is hidden first thing in OnCompleteRequest, whatever the result.
				scene.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				client_.DoRequest(mj_, sj_, OnCompleteRequest);
			}

			/// <summary>
			/// A null response or a non-zero result is an error. Two specific error codes show a
			/// message and then leave the scene. Every other error offers a retry through JobSave.
			/// On success the local ids are updated.
			/// </summary>
			private void OnCompleteRequest(JobChangeResponse res)
			{
				scene.GetCommonLoading().Hide();
				if (res == null || res.result != 0)
				{
					if(res != null && ((res.result == ErrorCode.ANBORIZE_CHECK_ERROR) || (res.result == ErrorCode.EQUIPMENT_NOT_OWEND)) ) {
						scene.ShowCommonPopS1Btn("エラーが発生した為、ジョブを変更できませんでした", OnClickErrorClose);
						return;
					}

					scene.ShowCommonPopS1Btn(CpDefine.NetworkErrMsg, JobSave);
				}
				else
				{
					// 現在のキャラジョブを更新
					foreach (JobInfo info in scene.GetGameMain().UserInfo.CurrentCharacter.JobContainer.List)
					{
						// An id is applied only if the character owns a job with that id. Because
						// of the else-if, a job matching mj_ is never also applied as the support
						// job. Example: jobs 5, 8 and 12 with mj_ 8 and sj_ 12 give main 8 and
						// support 12.
						if (info.JobId == mj_)
						{
							scene.UserInfo.CurrentCharacter.MainJobId.Value = mj_;
						}
						else if (info.JobId == sj_)
						{
							scene.UserInfo.CurrentCharacter.SubJobId.Value = sj_;
						}
					}
					// When the support job was removed, sj_ is 0 and the loop matches it only if a
					// job has id 0, so the support id is cleared here explicitly.
					if (sj_ <= 0)
					{
						scene.UserInfo.CurrentCharacter.SubJobId.Value = 0;
					}
					// A save made during the tutorial skips equipment and ability removal and goes
					// to the tutorial follow-up instead.
					if (scene.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.MAIN && !scene.GetGameMain().UserInfo.IsFinishedTutorial)
					{
						CompleteNextTutorial();
					}
					else {
						// The server's removal lists are applied in order: equipment first, then
						// command abilities, then passive abilities. The completion dialog
						// follows.
						CheckAndRemoveEquipByIndex(scene.GetGameMain().UserInfo.CurrentCharacter, res.rm.equipmentList);
						CheckAndRemoveAbilityByIndex(scene.GetGameMain().UserInfo.CurrentCharacter, EnumDefine.ABILITY_TYPE.COMMAND, res.rm.commandList);
						CheckAndRemoveAbilityByIndex(scene.GetGameMain().UserInfo.CurrentCharacter, EnumDefine.ABILITY_TYPE.PASSIVE, res.rm.passiveList);
						CompleteAndNext();
					}
				}
			}

			/// <summary>
			/// Shows a done message. Its button opens the next tutorial mask, and closing that mask
			/// moves the machine to MainJobTutorial.
			/// </summary>
			private void CompleteNextTutorial() {
				scene.ShowCommonPopS1Btn(
					"ジョブを変更しました",
					()=>{OpenTutorialMask();}
				);
			}

			private void OpenTutorialMask() {
				var param = new CpTutorialMaskFsm.ParamData(
					CpTutorialMaskText.TUTORIAL_INDEXES.JOB_CHANGE_MAIN_JOB_3,
					true, 
					OnCloseTutorialMask,
					true
				);
				scene.PushScene("TutorialMask", param);
			}

			/// <summary>
			/// Pops the mask and sends MAIN_JOB_TUTORIAL through the scene, which maps to
			/// MainJobTutorial from this state.
			/// </summary>
			private void OnCloseTutorialMask() {
				scene.PopScene();
				scene.SendEvent((int)StateEvent.MAIN_JOB_TUTORIAL, null);
			}

			/// <summary>
			/// Two-button completion dialog. Either button and the back key also run
			/// OnBeginTapCompleteBtn, which detaches these extra handlers and the back key so they
			/// fire at most once.
			/// </summary>
			private void CompleteAndNext() {
				complete_pop_ = scene.ShowCommonPopS2Btn("ジョブ変更完了", "ジョブを変更しました\n装備画面に移動しますか？", 
					OnClickNextEquip, OnClickNextBack, "はい", "いいえ"
				);
				complete_pop_.OnClickCancelEvent += OnBeginTapCompleteBtn;
				complete_pop_.OnClickOkEvent += OnBeginTapCompleteBtn;
				scene.SetOnPressBackKeyCallback(OnTapBack);
			}

			/// <summary>
			/// The back key detaches the extra handlers and closes the dialog through the scene's
			/// shared S2 popup.
			/// </summary>
			private void OnTapBack() {
				OnBeginTapCompleteBtn();
				scene.ShowedCommonPopS2BtnClose();
			}

			private void OnBeginTapCompleteBtn() {
				complete_pop_.OnClickCancelEvent -= OnBeginTapCompleteBtn;
				complete_pop_.OnClickOkEvent -= OnBeginTapCompleteBtn;
				scene.SetOnPressBackKeyCallback(null);
			}

			/// <summary>
			/// Yes: the follow-up screen is set to EQUIP before this scene fades out and is popped.
			/// </summary>
			private void OnClickNextEquip() {
				NextSceneName = NEXT_SCENE.EQUIP;
				FinishJobChange();
			}

			private void OnClickNextBack() {
				NextSceneName = NEXT_SCENE.NON;
				FinishJobChange();
			}

			/// <summary>
			/// Fades out, releases the canvas and pops this scene. No state event is sent, so Exit
			/// cleanup runs only if the machine leaves this state.
			/// </summary>
			private void FinishJobChange() {
				scene.FadeOut(()=> {
					scene.ReleaseCanvas();
					scene.PopScene();
				});
			}

			/// <summary>
			/// After the two specific server errors, the scene is left the same way as after a
			/// successful change.
			/// </summary>
			private void OnClickErrorClose() {
				scene.FadeOut(()=> {
					scene.ReleaseCanvas();
					scene.PopScene();
				});
			}

			/// <summary>
			/// idx is the character's position in CharacterList, and it indexes both the model
			/// container and the equipment builder. Each listed id is marked unequipped. Every one
			/// of the 16 equipment and appearance slots holding that id is then removed, and the
			/// slot takes the id the callback returns. The model reload is queued even when the
			/// list is null.
			/// </summary>
			private void CheckAndRemoveEquipByIndex(CpCharaSaveFormat chara_info, List<ulong> user_equipment_ids) {
				int idx = scene.UserInfo.CharacterList.IndexOf(chara_info);
				CpModelBuilder bld = CpCharacterModelContainer.Instance.ListContainer[idx];

				if(user_equipment_ids != null) {
					CpEquipmentStatusInfo info;
					foreach (ulong e_id in user_equipment_ids) {
						info = scene.GetGameMain().UserInfo.EquipmentContainer.GetEquipment(e_id);
						info.IsEquiped = false;
						// The checks are independent ifs, so an id held in several slots, such as
						// a gear slot and its matching appearance slot, is removed from each.
						if (chara_info.EquipmentInfo.MainWeaponId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.MainWeaponId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.SubWeapon1Id == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.SubWeapon1Id = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.SubWeapon2Id == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.SubWeapon2Id = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.SubWeapon3Id == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.SubWeapon4Id == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.SubWeapon4Id = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.ShieldId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.ShieldId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.HeadId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.HeadId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.ArmorId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.ArmorId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.GauntletId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.GauntletId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentInfo.BootsId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentInfo.BootsId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentLooksInfo.HeadId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentLooksInfo.HeadId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentLooksInfo.ArmorId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentLooksInfo.ArmorId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentLooksInfo.GauntletId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentLooksInfo.GauntletId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentLooksInfo.BootsId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentLooksInfo.BootsId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentLooksInfo.MainWeaponId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentLooksInfo.MainWeaponId = user_equipment_id;
							});
						}
						if (chara_info.EquipmentLooksInfo.ShieldId == e_id)
						{
							CpEquipmentBuilder.Instance.RemoveEquipment(idx, e_id, (ulong user_equipment_id) =>
							{
								chara_info.EquipmentLooksInfo.ShieldId = user_equipment_id;
							});
						}								
					}
				}

				// 外れた装備をロードするようにセット
				CpCharacterModelContainer.Instance.EquipChangeContainer.Add(idx);

				// キャラクターモーションデータ更新
				scene.UpdateCharacterMotion(bld as CpCharacterModelBuilder);

				// モデルの再生成（装備の再読み込み）
				CpCharacterModelContainer.Instance.RequestModelReload();
			}

			/// <summary>
			/// Command ids are searched in command slots, and any other type is searched in passive
			/// slots. A found slot is set to 0, and ids in no slot are skipped. Example: a passive
			/// id sitting in slot 2 leads to SetPassiveAbility(2, 0).
			/// </summary>
			private void CheckAndRemoveAbilityByIndex(CpCharaSaveFormat chara_info ,EnumDefine.ABILITY_TYPE ability_type, List<ulong> user_ability_ids)
			{
				int slot = 0;
				if (ability_type == EnumDefine.ABILITY_TYPE.COMMAND)
				{
					foreach (ulong ab_id in user_ability_ids)
					{
						if (chara_info.AbilityContainer.TryGetCommandSlotId(ab_id, out slot)){
							chara_info.AbilityContainer.SetCommandAbility(slot, 0);
						}
					}
				}
				else
				{
					foreach (ulong ab_id in user_ability_ids)
					{	
						if (chara_info.AbilityContainer.TryGetPassiveSlotId(ab_id, out slot)) {
							chara_info.AbilityContainer.SetPassiveAbility(slot, 0);
						}
					}
				}
			}

			//装備削除
			private void CheckAndRemoveEquip(CpCharaSaveFormat chara_info)
			{
				// Checks each of the 16 current slots with CheckCanntEquip instead of using a
				// server-sent list, then queues the same reload steps as
				// CheckAndRemoveEquipByIndex.
				int idx = scene.UserInfo.CharacterList.IndexOf(chara_info);
				CpModelBuilder bld = CpCharacterModelContainer.Instance.ListContainer[idx];

				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.MainWeaponId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.MainWeaponId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.MainWeaponId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.SubWeapon1Id))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.SubWeapon1Id, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.SubWeapon1Id = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.SubWeapon2Id))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.SubWeapon2Id, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.SubWeapon2Id = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.SubWeapon3Id))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.SubWeapon3Id, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.SubWeapon3Id = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.SubWeapon4Id))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.SubWeapon4Id, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.SubWeapon4Id = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.ShieldId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.ShieldId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.ShieldId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.HeadId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.HeadId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.HeadId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.ArmorId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.ArmorId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.ArmorId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.GauntletId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.GauntletId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.GauntletId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentInfo.BootsId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentInfo.BootsId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentInfo.BootsId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentLooksInfo.HeadId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentLooksInfo.HeadId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentLooksInfo.HeadId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentLooksInfo.ArmorId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentLooksInfo.ArmorId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentLooksInfo.ArmorId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentLooksInfo.GauntletId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentLooksInfo.GauntletId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentLooksInfo.GauntletId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentLooksInfo.BootsId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentLooksInfo.BootsId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentLooksInfo.BootsId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentLooksInfo.MainWeaponId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentLooksInfo.MainWeaponId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentLooksInfo.MainWeaponId = user_equipment_id;
					});
				}
				if (CheckCanntEquip(chara_info, chara_info.EquipmentLooksInfo.ShieldId))
				{
					CpEquipmentBuilder.Instance.RemoveEquipment(idx, chara_info.EquipmentLooksInfo.ShieldId, (ulong user_equipment_id) =>
					{
						chara_info.EquipmentLooksInfo.ShieldId = user_equipment_id;
					});
				}

				// 外れた装備をロードするようにセット
				CpCharacterModelContainer.Instance.EquipChangeContainer.Add(idx);

				// キャラクターモーションデータ更新
				scene.UpdateCharacterMotion(bld as CpCharacterModelBuilder);

				// モデルの再生成（装備の再読み込み）
				CpCharacterModelContainer.Instance.RequestModelReload();
			}
			/// <summary>
			/// Returns true when the equipment cannot be found. Otherwise the main job is checked
			/// first, and the support job only if that returns true, so the result is true only
			/// when both checks are true. Example: main true and support false gives false.
			/// </summary>
			private bool CheckCanntEquip(CpCharaSaveFormat chara_info, ulong user_equipment_id) {
				var e = scene.GetGameMain().UserInfo.EquipmentContainer.GetEquipment(user_equipment_id);
				if (e == null)
				{
					return true;
				}

				bool IsCanntEquip = EquipmentInstallTablePeer.Check(chara_info.MainJobId.Value, e.EquipmentData.EquipmentElementGroup);
				if(IsCanntEquip) {
					IsCanntEquip = EquipmentInstallTablePeer.Check(chara_info.SubJobId.Value, e.EquipmentData.EquipmentElementGroup);
				}
				return IsCanntEquip;
			}
			/// <summary>
			/// Destroys the client so that a later entry creates a new one, and detaches the
			/// completion-dialog handlers in case no button was pressed.
			/// </summary>
			public override void Exit() {
				if(client_ != null) {
					client_.Destruct();
					client_ = null;
				}
				if(complete_pop_ != null) {
					complete_pop_.OnClickCancelEvent -= OnBeginTapCompleteBtn;
					complete_pop_.OnClickOkEvent -= OnBeginTapCompleteBtn;
				}
			}
		}

		/// <summary>
		/// One-time support-job tutorial, entered from Top.Open. It shows the tutorial popup, then
		/// sets the flag and saves it. A failed save shows the error message and retries when OK is
		/// pressed, until a save succeeds.
		/// </summary>
		protected class SubJobTutorial : StateBase {
			private CpJobChangeSceneFsm scene = null;
			private CpCommonPopS1Btn c_dialog = null;

			public override void Enter() {
				scene = Owner as CpJobChangeSceneFsm;
				if (c_dialog == null)
				{
					c_dialog = GameObject.Instantiate<CpCommonPopS1Btn>(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(c_dialog);
					c_dialog.Closed();
				}

				// If the flag is already set, the popup is skipped and the state returns straight
				// to Top.
				bool isFinished = CpGameEventFlagAccessor.GetFlag(SUB_JOB_TUTORIAL_KEY);
				scene.GetFooter().AllButtonEnable = false;

				scene.FadeIn(null);
				if(isFinished) {
					Next();
				} else {
					scene.ShowTutorialPopup(SUB_JOB_TUTORIAL_KEY, OnCompletePopup);
				}
			}

			private void OnCompletePopup() {
				scene.GetCommonLoading().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				// The flag is set locally before the save request, so Top.Open will not route here
				// again even while saves are failing.
				CpGameEventFlagAccessor.SetFlag(SUB_JOB_TUTORIAL_KEY, true);
				scene.RequestEventFlgSave(OnCompleteSave);
			}

			private void Next() {
				scene.GetFooter().AllButtonEnable = true;
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// Success re-enables the footer and returns to Top. Failure shows the server message
			/// on the dialog created in Enter.
			/// </summary>
			private void OnCompleteSave(bool success, string result_message)
			{
				scene.GetCommonLoading().Hide();
				if (success) {
					Next();
				} else {
					c_dialog.SetUp(result_message, "ＯＫ");
					c_dialog.OnClickOkEvent += this.OnClickCommonOk;
					c_dialog.Open ();
				}
			}

			/// <summary>
			/// Detaches itself before retrying, so every failure attaches exactly one handler.
			/// </summary>
			private void OnClickCommonOk()
			{
				c_dialog.OnClickOkEvent -= this.OnClickCommonOk;
				c_dialog.Close();
				scene.GetCommonLoading().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				scene.RequestEventFlgSave (OnCompleteSave);
			}
			public override void Exit() {}
		}

		/// <summary>
		/// Same flow as SubJobTutorial, but keyed by the meripo flag. It is entered only once the
		/// tutorial is finished and the main job is at max level.
		/// </summary>
		protected class MeripoTutorial : StateBase {
			private CpJobChangeSceneFsm scene = null;
			private CpCommonPopS1Btn c_dialog = null;

			public override void Enter() {
				scene = Owner as CpJobChangeSceneFsm;
				if (c_dialog == null)
				{
					c_dialog = GameObject.Instantiate<CpCommonPopS1Btn>(scene.GetCommonPopS1Btn());
					scene.AddForeGroundCanvas(c_dialog);
					c_dialog.Closed();
				}

				// Re-read here so that an already flagged state skips the popup even though Top
				// checked the flag just before.
				bool isFinished = CpGameEventFlagAccessor.GetFlag(scene.MERIPO_TUTORIAL_KEY);
				scene.GetFooter().AllButtonEnable = false;

				scene.FadeIn(null);
				if(isFinished) {
					Next();
				} else {
					scene.ShowTutorialPopup(scene.MERIPO_TUTORIAL_KEY, OnCompletePopup);
				}
			}

			private void OnCompletePopup() {
				scene.GetCommonLoading().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				CpGameEventFlagAccessor.SetFlag(scene.MERIPO_TUTORIAL_KEY, true);
				scene.RequestEventFlgSave(OnCompleteSave);
			}

			private void Next() {
				scene.GetFooter().AllButtonEnable = true;
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			private void OnCompleteSave(bool success, string result_message)
			{
				scene.GetCommonLoading().Hide();
				if (success) {
					Next();
				} else {
					c_dialog.SetUp(result_message, "ＯＫ");
					c_dialog.OnClickOkEvent += this.OnClickCommonOk;
					c_dialog.Open ();
				}
			}

			private void OnClickCommonOk()
			{
				c_dialog.OnClickOkEvent -= this.OnClickCommonOk;
				c_dialog.Close();
				scene.GetCommonLoading().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				scene.RequestEventFlgSave (OnCompleteSave);
			}

			public override void Exit() {}
		}

		/// <summary>
		/// Entered after the tutorial job save. It pushes a mask whose callback swaps to the
		/// closing tutorial page, and closing that page leaves the scene with NextSceneName set to
		/// TUTORIAL_END.
		/// </summary>
		protected class MainJobTutorial : StateBase {
			private CpJobChangeSceneFsm scene = null;
			private	CpCommonPopS1Btn c_dialog = null;
			public override void Enter() {
				scene = Owner as CpJobChangeSceneFsm;
				scene.GetFooter().AllButtonEnable = false;
				var param = new CpTutorialMaskFsm.ParamData(
					CpTutorialMaskText.TUTORIAL_INDEXES.JOB_CHANGE_TEXT_15,
					true, 
					()=> {
						// The pushed mask is looked up by type, so the page change assumes exactly
						// this mask instance is active.
						var mask = GameObject.FindObjectOfType<CpTutorialMaskFsm>();
						mask.ChangeTutorialNo(new CpTutorialMaskFsm.ParamData(CpTutorialMaskText.TUTORIAL_INDEXES.JOB_CHANGE_END,
						  true, OnCloseTutorialMask, true), true);
					},
					true
				);
				scene.PushScene("TutorialMask", param, false);
			}

			/// <summary>
			/// The first PopScene removes the mask; the second, after the fade-out, removes this
			/// scene.
			/// </summary>
			private void OnCloseTutorialMask() {
				scene.PopScene();
				NextSceneName = NEXT_SCENE.TUTORIAL_END;
				scene.SceneTitleBinderScript.Close();
				scene.FadeOut(()=> {
					scene.ReleaseCanvas();
					scene.PopScene();
				});
			}

			/// <summary>
			/// A failed flag save creates the dialog on first use, shows the message, and retries
			/// when OK is pressed. Success goes to Next.
			/// </summary>
			private void OnCompleteSave(bool result, string result_message) {
				scene.GetCommonLoading().Hide();
				if(result) {
					Next();
				} else {
					if(c_dialog == null) {
						c_dialog = GameObject.Instantiate<CpCommonPopS1Btn>(scene.GetCommonPopS1Btn());
						scene.AddForeGroundCanvas(c_dialog);
						c_dialog.Closed();
					}
					c_dialog.SetUp(result_message, "ＯＫ");
					c_dialog.OnClickOkEvent += this.OnClickCommonOk;
					c_dialog.Open ();
				}
			}

			private void OnClickCommonOk() {
				c_dialog.OnClickOkEvent -= this.OnClickCommonOk;
				c_dialog.Close();
				scene.GetCommonLoading().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				scene.RequestEventFlgSave (OnCompleteSave);
			}

			/// <summary>
			/// Re-enables the footer, then after the fade-out starts the character set scene with
			/// the flag that opens equipment directly.
			/// </summary>
			private void Next() {
				scene.GetFooter().AllButtonEnable = true;
				scene.FadeOut(()=>{
					var param = new Dictionary<string, object>();
					param.Add(CpCharacterSetSceneFsm.kEquipmentSceneDirectCallKey, true);
					scene.StartScene("CharacterSet", param);
				});
			}

			public override void Exit() {}
		}

		/// <summary>
		/// The popup is created once and inactive on the foreground canvas. Its close callback and
		/// the back key both lead to OnCloseDetail.
		/// </summary>
		protected class JobDetail : StateBase {
			private CpJobChangeSceneFsm scene = null;
			
			public override void Enter() {
				scene = Owner as CpJobChangeSceneFsm;
				if(scene.JobDetailsPopupUI == null) {
					CpJobDetailsPopup JobDetailsPopupUI = GameObject.Instantiate<CpJobDetailsPopup>(scene.JobDetailsPopupUIBase);
					JobDetailsPopupUI.gameObject.SetActive(false);
					scene.JobDetailsPopupUI = JobDetailsPopupUI;
					scene.AddForeGroundCanvas(JobDetailsPopupUI);
				}
				// Remove-then-add keeps one subscription across re-entries, because the popup
				// persists on the scene.
				scene.JobDetailsPopupUI.TappedAbilityEvent -= OnTappedAbility;
				scene.JobDetailsPopupUI.TappedAbilityEvent += OnTappedAbility;
				scene.JobDetailsPopupUI.SetUp(scene.SelectedJob, scene.UserInfo, scene.GetGameMain().MasterData, OnCloseDetail);
				scene.JobDetailsPopupUI.Open();
				scene.SetOnPressBackKeyCallback(this.OnCloseDetail);
			}

			private void OnCloseDetail() {
				// Guards against a second close, for example a back key arriving after the close
				// button, so Finished is sent only once.
				if(!scene.JobDetailsPopupUI.IsOpened) {
					return;
				}
				scene.SetOnPressBackKeyCallback(null);
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				scene.JobDetailsPopupUI.Close();
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// The back key is switched off while the ability detail is open and restored by
			/// OnCloseAbilityDetail. The ability is looked up in the job selected in the list UI.
			/// </summary>
			private void OnTappedAbility(int ab_status_id) {
				scene.SetOnPressBackKeyCallback(null);
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				scene.ShowAbilityDetail((int)EnumDefine.ABILITY_TYPE.COMMAND, ab_status_id, OnCloseAbilityDetail);
			}

			private void OnCloseAbilityDetail() {
				scene.SetOnPressBackKeyCallback(this.OnCloseDetail);
			}

			public override void Exit() {
				scene.SetOnPressBackKeyCallback(null);
				scene.JobDetailsPopupUI.TappedAbilityEvent -= OnTappedAbility;
			}
		}

		/// <summary>
		/// Opens the ability detail with the ids that Top stored. The close callback, or an
		/// immediate call when a detail is already open, returns the machine to Top.
		/// </summary>
		protected class AbilityDetail : StateBase
		{
			private CpJobChangeSceneFsm scene = null;

			public override void Enter()
			{
				scene = Owner as CpJobChangeSceneFsm;
				scene.ShowAbilityDetail(scene.SelectedJobAbilityId, scene.SelectedAbilityStatusId, OnClockClose);
			}

			private void OnClockClose() {
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit() {}
		}

		protected class Help : StateBase
		{
			public override void Enter() {
				var s = Owner as CpJobChangeSceneFsm;
				// The help page follows the mode: the main-job page for MAIN and the support-job
				// page otherwise.
				var hkey = s.CurrentEquipType == CpJobChange.JOB_EQUIP_TYPE.MAIN ? HelpTablePeer.KEY.EQUIP_MAIN_JOB_50 : HelpTablePeer.KEY.EQUIP_SUPPORT_JOB_51;
				s.ShowHelpDetail(hkey, ()=> {
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}
		}

		/// <summary>
		/// Entered when Top sees the purchase scene on top of the stack. It flags a refresh and
		/// polls until this scene is on top again, then returns to Top, which rebuilds the list.
		/// </summary>
		protected class CrystalBuy : StateBase
		{
			public override void Enter()
			{
				base.Enter();
				var s = Owner as CpJobChangeSceneFsm;
				if(s != null) {
					s.IsNeedRefresh = true;
				}
			}

			public override void Update()
			{
				if(Owner.Temp_Facilitator.StackTopSceneName == "CpJobChangeSceneFsm") {
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}
		/// <summary>
		/// Reached only through the back key's -100 event from Top. It plays the cancel sound,
		/// closes the title, and pops the scene through the game main after the fade-out.
		/// </summary>
		protected class ExitScene : StateBase {
			private CpJobChangeSceneFsm scene = null;

			public override void Enter() {
				scene = Owner as CpJobChangeSceneFsm;
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				scene.SceneTitleBinderScript.Close();
				scene.FadeOut(()=> {
					scene.ReleaseCanvas();
					scene.GetGameMain().PopScene();
				});
			}

			public override void Exit() {
				
			}
		}

		/// <summary>
		/// Stored in the static NextSceneName to tell what follows this scene.
		/// </summary>
		public enum NEXT_SCENE {
			NON = 0,
			EQUIP = 1,
			CHARACTER_SET = 2,
			TUTORIAL_END = 3,
		}

		/// <summary>
		/// Events are cast to int for the state machine. The raw -100 back-key event lies outside
		/// these values.
		/// </summary>
		private enum StateEvent {
			Finished = 0,
			Back = 1,
			Initialize = 2,
			JOB_SELECT = 3,
			JOB_CHANGE_CONFIRM = 4,
			SAVE_CHANGED_JOB = 5,
			JOB_DETAILS = 6,
			MAIN_JOB_TUTORIAL = 7,
			SUB_JOB_TUTORIAL = 8,
			MERIPO_TUTORIAL = 9,
			ABILITY_DETAIL = 10,
			HELP = 11,
			CRYSTALBUY = 12,
		}
	}
}

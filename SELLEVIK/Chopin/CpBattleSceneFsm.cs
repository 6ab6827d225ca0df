/*
 * Runs a battle inside the field scene as two nested state machines that share one set of
 * serialized components. The outer scene machine goes Init → Idle → Setup → Main → Finish → Idle.
 * InitState builds the Lua thread, UI, audio and the inner machine. IdleState waits for the
 * one-shot start flag that StartBattle sets, and MainState starts and updates the inner battle
 * machine. The inner machine loads the session, enemies and players, runs the fight, then goes
 * through result, error or wave states to Finish and back to its own Idle. States pass information
 * through battle_setting_, the result code held by the Lua battle system, and
 * player_setup_complete_.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;
using System.Linq;
using UniRx;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Scene controller that holds the serialized battle components. The nested state classes reach
	/// its private fields directly through Owner, and SetUpLuaThread hands several of the same
	/// objects to Lua by name.
	/// </summary>
	public class CpBattleSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Player and Enemy are cast to int and used as party keys for AddParty, GetParty and
		/// GetPartyRoot throughout the states.
		/// </summary>
		public enum TeamIndex
		{
			NoSide = 0,
			Player = 1,
			Enemy = 2,
			TimeOut = 3
		}

		/// <summary>
		/// Written to battle_setting_.error_code_. TimeOut (0) is stored when setup times out or a
		/// lose arrives before the fight starts; None (-1) is stored each time
		/// BattleMainState_Start is entered. FinishFade runs its fade-in only when the value is 0.
		/// </summary>
		private enum ERRORCODE
		{
			None = -1,
			TimeOut = 0,
		}

		/// <summary>
		/// Stored as an int in battle_setting_.reason_ and turned into popup text by
		/// BattleMainState_ErrorPop. Implicit numbering continues from 7, so
		/// PLAYER_PARAMETER_NOTRECIEVE is 8 and TIMEOUT_FINISH_RECIEVE is 15. DEBUG_FORCE has no
		/// entry in the text table, so it gets the default load-error text.
		/// </summary>
		public enum ERRORREASON
		{
			PHOTON_RESPONSE_NOTRECIEVE = 7,
			PLAYER_PARAMETER_NOTRECIEVE,
			ENEMY_MODEL_NOTLOADED,
			SYSTEM_LOAD_NOTFINISH,
			BATTLE_PLAYER_NOTSETUP,
			BATTLE_EVENT_NOTLOADED,
			BATTLE_FINISH_RECIEVED,
			ERROR_CODE_RECIEVE,
			TIMEOUT_FINISH_RECIEVE,
			DEBUG_FORCE = 999,
		}

		/// <summary>
		/// Event ids used by both machines. Where an event leads depends on the current state's
		/// transitions: WAVE from BattleMainState_Update goes to the wave interval, while WAVE from
		/// the enemy-status sync state goes to the wave restart of the players.
		/// </summary>
		private enum EVENT
		{
			NEXT = 0,
			CLOSE = 1,
			GOFINISH = 2,
			GORESULT = 3,
			RETIRE = 4,
			WAVE = 5,
			WAVESTART = 6,
		}

		private enum EVENT_CODE
		{
			FINISH = 0,
		}

		/// <summary>
		/// Compared with BattleSystem.ExceptionError inside BattleMainState_ErrorPop. Numbering
		/// runs 1 to 10, so an ExceptionError of 0 or any unlisted value falls back to the generic
		/// load-error text.
		/// </summary>
		public enum ExceptionCode
		{
			ENEMY_MODEL_LOAD_FAILED		= 1,
			BATTLE_EVENT_LOAD_FAILED,
			FIELD_MANAGER_NOT_FOUND,
			FIELD_CHARACTERLIST_IS_NULL,
			MODEL_LOADER_IS_NULL,
			BATTLE_MODEL_INDEX_ERROR,
			TARGET_USER_DATA_NOT_FOUND,
			MODEL_BUILDER_IS_NULL,
			MODEL_LOAD_FINISH_YET,
			PHOTON_OWNER_IS_NULL,
		}

		[SerializeField]
		private Transform map_root_;

		/// <summary>
		/// Lua thread created once by SetUpLuaThread; it receives the named globals assigned by
		/// DefineLuaParam and SetUpLuaThread.
		/// </summary>
		private CpLua main_thread_;

		/// <summary>
		/// Sandbox owned by main_thread_. It runs the class header script once, when it is created.
		/// </summary>
		private CpLuaSandbox state_thread_;

		[SerializeField]
		private Transform root_object_;

		[SerializeField]
		private CpBattleLuaRandom random_;

		/// <summary>
		/// One-shot start request. StartBattle sets it, GetStartBattleFlg reads and clears it, and
		/// FinishState.Exit clears it again.
		/// </summary>
		[SerializeField]
		private bool start_battle_ = false;
		/// <summary>
		/// Seconds BattleMainState_Finish keeps the result up before fading. A manual win uses this
		/// value, an auto win uses the shorter value below, and any other result uses the lose
		/// time.
		/// </summary>
		[SerializeField]
		private float win_result_time_ = 20.0f;
		[SerializeField]
		private float win_result_time_auto_ = 7.0f;
		[SerializeField]
		private float lose_result_time_ = 10.0f;

		[SerializeField]
		private CpBattleUI ui_prefab_;

		[SerializeField]
		private CpBattleEffectContainer effect_container_;

		[SerializeField]
		private CpBattleCamera camera_;

		[SerializeField]
		private CpBattleLuaTargetSystem target_system_;

		[SerializeField]
		private CpBattleLuaMotionContainer motion_container_;

		[SerializeField]
		private CpBattleTresureCreator tresure_creator_;

		[SerializeField]
		private CpBattleSystemEffectContainer system_effect_container_;

		[SerializeField]
		private CpBattleEncountDataAccessor encount_data_accessor_;

		private CpBattleLuaParamCalculator calculator_;

		private CpBattleLuaAICalculator ai_calculator_;

		private CpBattleCharaStatusExecuter status_executer_;

		/// <summary>
		/// Created together with the scene object, but usable only after InitStateTableImpl_ calls
		/// Init(this).
		/// </summary>
		private CpBattleDamageStateEffect damage_state_effect_ = new CpBattleDamageStateEffect();

		[SerializeField]
		private CpBattleCommandContainer command_container_reserve_;

		[SerializeField]
		private CpBattleLuaSystem battle_system_;

		[SerializeField]
		private CpBattleLuaPartyContainer party_container_;

		[SerializeField]
		private CpBattleLuaDataContainer data_container_;

		[SerializeField]
		private CpBattleLuaEventManager event_manager_;

		private CpTempAcquisition acquisition_;

		[SerializeField]
		private CpBattleAudioContainer audio_container_;

		private CpPhotonServerRequest.CpJoinBattleSessionResponse battle_session_response_;

		[SerializeField]
		private CpBattleChatController chat_controller_;

		private CpBattleUI battle_ui_;

		/// <summary>
		/// Exists only in tutorial battles, where BattleMainState_SetUpEnemy creates it. While it
		/// exists, the fight state skips the back-key callback and drives it every frame.
		/// BattleMainState_SendFinish finalizes it and drops it.
		/// </summary>
		private CpBattleDummyServer dummy_server_;

		/// <summary>
		/// Upper ATB bound, handed to the calculator each time BattleMainState_Start is entered.
		/// </summary>
		public static readonly float ATB_MAX = 1000.0f;

		/// <summary>
		/// Prevents stacked detail scenes. It is set when a detail scene is pushed and cleared by
		/// that scene's close callback or by HideAbilityDetail.
		/// </summary>
		private bool ability_detail_opened_;

		/// <summary>
		/// Copied from the field scene in InitState. While it is true, ability detail requests are
		/// ignored.
		/// </summary>
		private bool is_tutorial_;

		/// <summary>
		/// Copied from the BGM table's NonBattleBgm. When it equals 1, no battle BGM is started and
		/// the fight state stops the field BGM instead.
		/// </summary>
		private int disable_battle_bgm_;

		/// <summary>
		/// Per-battle status shared between states. The -1 defaults of error_code_ and reason_ mean
		/// nothing has been recorded yet; a reason of -1 produces the generic load-error text in
		/// the error popup.
		/// </summary>
		public class StateSetting
		{
			public int error_code_ = -1;
			public bool finish_with_error_ = false;
			public int reason_ = -1;
			public float atb_range_min_ = 0.0f;
			public float atb_range_max_ = 0.9f;

			/// <summary>
			/// Filled from the battle system each time the fight state is entered.
			/// </summary>
			public CpUserTp user_tp_;
		}

		private StateSetting battle_setting_ = new StateSetting();

		public StateSetting Setting
		{
			get { return battle_setting_; }
		}

		//-- property ---------------------
		
		//: フィールドのルートオブジェクト。
		public Transform Root
		{
			get
			{
				return root_object_;
			}
		}
		public CpBattleLuaRandom Random
		{
			get
			{
				return random_;
			}
		}
		/// <summary>
		/// Raised by FinishEvent with the battle result code cast to int; cleared in OnDestroy.
		/// </summary>
		public event System.Action<int> OnBattleFinish;

		public CpBattleEffectContainer EffectContainer
		{
			get
			{
				return effect_container_;
			}
		}

		public CpBattleDamageStateEffect DamageStateEffect
		{
			get { return damage_state_effect_; }
		}
		
		public CpBattleLuaParamCalculator Calculator
		{
			get
			{
				return calculator_;
			}
		}

		public CpBattleLuaAICalculator AICalculator
		{
			get
			{
				return ai_calculator_;
			}
		}

		public CpBattleCharaStatusExecuter StatusExecuter
		{
			get { return status_executer_; }
		}

		public CpBattleCommandContainer CommandContainerRes
		{
			get { return command_container_reserve_; }
		}

		public CpBattleLuaSystem BattleSystem
		{
			get
			{
				return battle_system_;
			}

			set
			{
				battle_system_ = value;
			}
		}

		public CpBattleLuaPartyContainer PartyContainer
		{
			get
			{
				return party_container_;
			}
			set
			{
				party_container_ = value;
			}
		}

		public CpBattleLuaEventManager EventManager
		{
			get
			{
				return event_manager_;
			}
		}

		public CpScriptEngine LuaManager
		{
			get
			{
				return GetScriptEngine();
			}
		}

		public CpPhotonServerRequest.CpJoinBattleSessionResponse BattleSessionResponse
		{
			get { return battle_session_response_; }
			set { battle_session_response_ = value; }
		}

		public CpBattleUI BattleUI
		{
			get { return battle_ui_; }
			set { battle_ui_ = value; }
		}

		public CpBattleLuaTargetSystem TargetSystem
		{
			get { return target_system_; }
		}

		public CpBattleDummyServer DummyServer
		{
			get { return dummy_server_; }
		}

		/// <summary>
		/// Set by the player setup state to its auto-mode handler and reset to null when
		/// BattleMainState_Finish exits. It is called with the mode before and after a change.
		/// </summary>
		private System.Action<EnumDefine.AUTO_BATTLE_TYPE, EnumDefine.AUTO_BATTLE_TYPE> OnChangeAutoModeFunc;

		public void SetOnChangeAutoModeFunc(System.Action<EnumDefine.AUTO_BATTLE_TYPE, EnumDefine.AUTO_BATTLE_TYPE> func)
		{
			OnChangeAutoModeFunc = func;
		}

		/// <summary>
		/// Last applied auto mode. OnChangeAutoBtn compares against it to ignore repeats, and the
		/// finish state reads it to choose the win result time.
		/// </summary>
		public EnumDefine.AUTO_BATTLE_TYPE AutoType { get; set; }

		//-- methods -------------------------
		
		protected override void InitStateTableImpl_()
		{
			// Hands shared user and master data to the Lua battle system and the audio container
			// before the state machine starts.
			battle_system_.UserInfo = GetGameMain().UserInfo;
			battle_system_.MasterData = GetMasterData();

			audio_container_.MasterData = this.GetMasterData();

			battle_system_.UserTp = GameObject.FindObjectOfType<CpUserTp>();
			
			// Outer scene chain, all on NEXT. Init is only the start state and no transition leads
			// back to it, so InitState's work happens once per scene object.
			state_machine_.AddTransition<InitState, IdleState>((int)EVENT.NEXT);
			state_machine_.AddTransition<IdleState, SetupState>((int)EVENT.NEXT);
			state_machine_.AddTransition<SetupState, MainState>((int)EVENT.NEXT);
			state_machine_.AddTransition<MainState, FinishState>((int)EVENT.NEXT);
			state_machine_.AddTransition<FinishState, IdleState>((int)EVENT.NEXT);
			state_machine_.SetStartState<InitState>();
			damage_state_effect_.Init(this);
			acquisition_ = new CpTempAcquisition();

			// Starts watching the shared auto-mode flag for the lifetime of this GameObject.
			MonitoringForAutoModeFlag();
		}

		/// <summary>
		/// Tears down in a fixed order. The ability detail scene is popped while references still
		/// exist, battle canvases get Camera.main back (undoing SetUpBattleCanvas), and pooled
		/// character models are reset. References are dropped only after base.OnDestroy.
		/// </summary>
		protected override void OnDestroy()
		{
			HideAbilityDetail();
			Canvas[] canvas_list = GameObject.FindObjectsOfType<Canvas>();
			for(int i = 0, len = canvas_list.Length; i < len; ++i) {
				if(canvas_list[i].name == "BattleCanvas") {
					canvas_list[i].worldCamera = Camera.main;
				}
			}
			CpCharacterModelContainer model_container = CpCharacterModelContainer.Instance;
			if(model_container != null) {
				model_container.ResetModelRoot();
			}
			base.OnDestroy();
			map_root_ = null;
			main_thread_ = null;
			state_thread_ = null;
			root_object_ = null;
			random_ = null;
			OnBattleFinish = null;
			ui_prefab_ = null;
			effect_container_ = null;
			camera_ = null;
			target_system_ = null;
			motion_container_ = null;
			tresure_creator_ = null;
			calculator_ = null;
			ai_calculator_ = null;
			status_executer_ = null;
			command_container_reserve_ = null;
			battle_system_ = null;
			party_container_ = null;
			data_container_ = null;
			event_manager_ = null;
			acquisition_ = null;
			audio_container_ = null;
			battle_session_response_ = null;
			chat_controller_ = null;
			battle_ui_ = null;
			dummy_server_ = null;
		}

		/// <summary>
		/// May run more than once. The thread and sandbox are created only if missing, but the
		/// calculator, AI calculator and status executer are rebuilt on every call. main_thread_
		/// must exist before the DefineLuaParam calls below, because DefineLuaParam does nothing
		/// without it.
		/// </summary>
		public void SetUpLuaThread()
		{
			if(main_thread_ == null)
			{
				main_thread_ = LuaManager.GetNewThread();
			}
			if(state_thread_ == null)
			{
				state_thread_ = LuaManager.GetNewSandbox();
				state_thread_.OwnerThread = main_thread_;
				state_thread_.DoFile("Battle/BindClassHeader.lua", null);
			}
			CpBattleLuaParamCalculatorSetUpper calc = new CpBattleLuaParamCalculatorSetUpper();
			calculator_ = calc.SetUp(GetMasterData());
			ai_calculator_ = new CpBattleLuaAICalculator(calculator_);
			
			status_executer_ = new CpBattleCharaStatusExecuter(calculator_);

			//	バトルシステムに登録されるコンテナ・オブジェクトのバインド
			DefineLuaParam<CpBattleEffectContainer>("EffectContainer", effect_container_);
			DefineLuaParam<CpBattleLuaPartyContainer>("PartyContainer", party_container_);
			DefineLuaParam<CpBattleCamera>("Camera", camera_);
			DefineLuaParam<CpBattleLuaSystem>("LuaSystem", battle_system_);
			DefineLuaParam<CpBattleTresureCreator>("TresureCreator", tresure_creator_);
			DefineLuaParam<CpBattleLuaEventManager>("EventManager", event_manager_);
			DefineLuaParam<CpBattleCommandContainer>("CommandContainer", command_container_reserve_);
			
			//	計算機（Calculator）とステータス処理用のモジュールをバインド
			main_thread_["Calculator"] = calculator_;
			main_thread_["StatusExecuter"] = status_executer_;

			target_system_.SetCamera(camera_);
		}

		/// <summary>
		/// Creates the battle canvas from the scene renderer on first use and caches it in canvas_.
		/// </summary>
		public CpCanvas GetBattleCanvas()
		{
			if(canvas_ == null)
			{
				canvas_ = GetSceneRenderer().GetCanvas("BattleCanvas", GetCanvasDepth());
			}
			return canvas_;
		}

		/// <summary>
		/// Publishes a component to Lua under key. A call made before SetUpLuaThread is dropped, so
		/// that binding has to be made again afterwards.
		/// </summary>
		public void DefineLuaParam<CType>(string key, CType obj) where CType : MonoBehaviour
		{
			if(main_thread_ == null)
			{
				return;
			}

			main_thread_[key] = obj;
		}

		/// <summary>
		/// Reparents the field model under map_root_ with an identity local transform so it sits
		/// exactly at the map root, then gives the Lua system its map root. Nothing happens when
		/// map_root_ is missing.
		/// </summary>
		public void SetBattleField(Transform mdl)
		{
			if(map_root_ == null) return;

			mdl.transform.parent = map_root_;
			mdl.transform.localPosition = Vector3.zero;
			mdl.transform.localRotation = Quaternion.identity;
			mdl.transform.localScale = Vector3.one;
			battle_system_.SetMapRoot(mdl.transform);
		}
		
		public void SetSkyBox(Material mat)
		{
		}

		/// <summary>
		/// The ID written to the battle system and the command container is the session's SpawnId,
		/// so BattleSessionResponse must be set before this call. Setting start_battle_ lets
		/// IdleState leave on its next update.
		/// </summary>
		public void StartBattle(int battle_id, int start_trans_mode)
		{
			battle_system_.BattleID = battle_session_response_.SpawnId;
			
			battle_system_.TransitionID = start_trans_mode;
			CommandContainerRes.BattleID = battle_session_response_.SpawnId;
			start_battle_ = true;
		}

		public void StartBattle(int battle_id, CpLuaTransitionEffect.TransitionMode mode)
		{
			StartBattle(battle_id, (int)mode);	
		}

		/// <summary>
		/// Read-and-clear. IdleState polls this every frame, so a single StartBattle produces
		/// exactly one transition.
		/// </summary>
		public bool GetStartBattleFlg()
		{
			bool tmp = start_battle_;
			start_battle_ = false;
			return tmp;
		}

		/// <summary>
		/// Clears pending commands first. On a win, each drop is copied into the acquisition list
		/// with rarity and count fixed at 1. result_data.Init() runs before OnBattleFinish, so
		/// listeners receive only the result code. Battle IDs then go back to -1 and the camera is
		/// returned to its place.
		/// </summary>
		public void FinishEvent()
		{
			command_container_reserve_.ClearQueue();
			battle_system_.BattleID = -1;
			CpBattleResultTmp result_data = battle_system_.ResultData;
			CpBattleResultTmp.ResultCode result = result_data.Result;
	
			if(result == CpBattleResultTmp.ResultCode.WIN)
			{
				List<CpPhotonServerRequest.ItemInfo> ilist = result_data.DropList;
				for (int i = 0; i < ilist.Count; i++)
				{
					CpTempAcquisition.ItemData idata = new CpTempAcquisition.ItemData();
					idata.id_     = ilist[i].AssetId;
					idata.type_   = ilist[i].AssetCategoryId;
					idata.rare_   = 1;
					idata.num_    = 1;
					acquisition_.DropItem.Add(idata);
				}
			}

			result_data.Init();
			
			if(OnBattleFinish != null)
			{
				OnBattleFinish((int)result);
			}

			battle_session_response_ = null;
			battle_system_.BattleID = -1;		
			CommandContainerRes.BattleID = -1;
			battle_system_.ReturnCameraPlace(camera_);
		}

		//*******************
		// キャラクタ生成プリセット登録
		//*******************
		private void AddPresetParam(CpBattleCharaParameter param, long id, CpBattleLuaDataContainer.PresetType type)
		{
			// Thin forwarders to data_container_, which stores presets by id and preset type.
			data_container_.AddPresetParam(param, id, type);
		}

		private void AddPresetModel(CpCharacter model, long id, CpBattleLuaDataContainer.PresetType type)
		{
			data_container_.AddPresetModel(model, id, type);
		}

		/// <summary>
		/// Registers only the parameter, keyed by the Photon id, under the Player preset type; the
		/// model argument is not stored here.
		/// </summary>
		public void AddPlayerPreset(CpCharacter model, CpBattleCharaParameter param, int photon_id)
		{
			AddPresetParam(param, photon_id, CpBattleLuaDataContainer.PresetType.Player);
		}

		/// <summary>
		/// Enemies store both the model and the parameter under the same id.
		/// </summary>
		public void AddEnemyPreset(CpCharacter model, CpBattleCharaParameter param, int id)
		{
			AddPresetModel(model, id, CpBattleLuaDataContainer.PresetType.Enemy);
			AddPresetParam(param, id, CpBattleLuaDataContainer.PresetType.Enemy);
		}

		public void RemoveCharacter(int id)
		{
		}

		public void RecieveFinishPermission()
		{
		}

		/// <summary>
		/// Maps a Photon owner to its battle character and forwards the emotion to chat with that
		/// character's ID. Emotions for unknown owners, or arriving before a party exists, are
		/// dropped.
		/// </summary>
		public void EmotionRecieve(int emotion_id, int photon_owner_id)
		{
			if(party_container_ == null)
			{
				return;
			}

			CpBattleCharaAccessor charaAccessor = party_container_.GetCharacterByPhotonID(photon_owner_id, false);
			if(charaAccessor == null)
			{
				return;
			}

			long chara_id = charaAccessor.GetID();
			chat_controller_.OnReceiveEmotion(chara_id, emotion_id);
		}

		/// <summary>
		/// バトル終了時に結果情報を残す(仮)
		/// </summary>
		public void FinishBatleTmpResult()
		{
			// Clears the dirty flags on user info, equipment and items.
			CpGameMain main = GetGameMain();
			main.UserInfo.ClearDirty();
			main.UserInfo.EquipmentContainer.ClearDirty();
			main.UserInfo.ItemContainer.ClearDirty();
		}

		/// <summary>
		/// チュートリアルのポップアップ表示
		/// </summary>
		public void TutorialPopUp(string key, System.Action callback, bool sleep)
		{
			ShowTutorialPopup(key, callback, sleep, null);
		}

		/// <summary>
		/// Passes the value to the current character's main job through SetExp. The finish state
		/// calls this with the battle's TotalJobExp on a win.
		/// </summary>
		public void UpdateJobExp(int exp)
		{
			var user_data = GetGameMain().UserInfo;
			user_data.CurrentCharacter.MainJob.SetExp(exp);
		}

		/// <summary>
		/// Allows one detail scene at a time and none during tutorials. The flag is set after
		/// ShowAbilityDetail, and ClosedAbilityDetailEvent resets it when the scene closes.
		/// </summary>
		public void ShowAbilityDetailCall(int ability_status_id, int level)
		{
			if(is_tutorial_) return;
			
			if(ability_detail_opened_) return;
			ShowAbilityDetail(ability_status_id, level, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY, ClosedAbilityDetailEvent, false);
			ability_detail_opened_ = true;
		}

		/// <summary>
		/// Pops only if the top scene really is the ability detail scene. The flag is cleared in
		/// every case, so the next request is not blocked.
		/// </summary>
		public void HideAbilityDetail()
		{
			if(ability_detail_opened_)
			{
				var main_fsm = this.GetGameMain().TopScene;
				var fsm = main_fsm as CpAbilityDetailSceneFsm;

				if(fsm!=null)
				{
					this.PopScene();
				}

				ability_detail_opened_ = false;
			}
		}

		private void ClosedAbilityDetailEvent()
		{
			ability_detail_opened_ = false;
		}

		/// <summary>
		/// Every link from the UI to the message table is checked, so an unknown message_id or a
		/// missing table shows nothing. The first entry with a matching id is shown for 2 seconds.
		/// </summary>
		public void ShowBattleSystemMessage(int message_id)
		{
			if(BattleUI == null) return;
			if(BattleSystem == null) return;
			if(BattleSystem.MasterData == null) return;
			if(BattleSystem.MasterData.BattleSystemMessageTable == null) return;
			BattleSystemMessageTable.BattleSystemMessageData data = null;
			data = this.BattleSystem.MasterData.BattleSystemMessageTable.GetAllData.Find((BattleSystemMessageTable.BattleSystemMessageData x) => {return x.BattleSystemMessageId == message_id;});
			if(data == null) return;

			this.BattleUI.ShowBattleSystemMessage(data.Message, 2.0f);
		}

		/// <summary>
		/// Points every canvas named "BattleCanvas" at the UI camera. Without a CpUICamera in the
		/// scene, nothing changes.
		/// </summary>
		public void SetUpBattleCanvas()
		{
			CpUICamera ui_camera = Object.FindObjectOfType<CpUICamera>();
			if(ui_camera == null) return;
			Canvas[] canvas_list = GameObject.FindObjectsOfType<Canvas>();
			for(int i = 0, len = canvas_list.Length; i < len; ++i) {
				if(canvas_list[i].name == "BattleCanvas") {
					canvas_list[i].worldCamera = ui_camera.UICamera;
				}
			}
		}

		public CpGameConfiguration.BATTLE_UI_TYPE GetCommandUIType()
		{
			CpGameConfiguration config_data = GetGameMain().LocalData.GameConfigration;
			return config_data.BattleUiType;
		}

		/// <summary>
		/// Stops further character loading and resets the loader.
		/// </summary>
		public void Disconnected()
		{
			battle_system_.LoadingPermit = false;
			battle_system_.ResetLoader();
		}

		/// <summary>
		/// Diagnostic text naming the current inner battle state. It returns fixed messages when
		/// the machine or its current state does not exist yet.
		/// </summary>
		public string GetState()
		{
			if(battle_main_state_ == null) return string.Format("BattleMainState : {0}", "StateMachine is null.");
			if(battle_main_state_.CurrentState == null) return string.Format("BattleMainState : {0}", "CurrentState is null.");
			return string.Format("BattleMainState : {0}", battle_main_state_.CurrentState);

		}

		/// <summary>
		/// Glow setup for the fight. The player and enemy party roots become glow models, the
		/// background slot gets null, and glow is enabled only if the game option allows it. Called
		/// on entering the fight and on wave restarts.
		/// </summary>
		protected override void SetupGlowScene() {
			bool fade = false;
			bool force = false;
			bool show = true;

			ApplySceneGlowSettings(CpPostGlow.SceneType.Battle);

			CpBattleLuaPartyContainer party_ctr = this.PartyContainer;
			Transform player_root = party_ctr.GetPartyRoot((int)TeamIndex.Player);
			Transform enemy_root = party_ctr.GetPartyRoot((int)TeamIndex.Enemy);

			GameObject player_obj = player_root != null ? player_root.gameObject : null;
			GameObject enemy_obj = enemy_root != null ? enemy_root.gameObject : null;
			GameObject bg_obj = null;

			//	Configurationの設定を反映
			EnableGlow(CpPostGlow.IsGameOptionEnabled());


			//	グローさせるオブジェクトのボックスの生成
			ReloadGlowModels(player_obj, fade, force, PostGlow.ModelType.Player);
			ReloadGlowModels(enemy_obj, fade, force, PostGlow.ModelType.Enemy);
			ReloadGlowModels(bg_obj, fade, force, PostGlow.ModelType.Background);

			//	描画有効化
			ShowGlowModels(show, PostGlow.ModelType.Player, PostGlow.ModelType.Enemy, PostGlow.ModelType.Background);
		}

		/// <summary>
		/// Ignores a mode equal to AutoType. AutoType is updated even when no UI exists yet. The
		/// previous mode passed to the callback comes from the command control UI, or is NONE if
		/// that UI is missing.
		/// </summary>
		public void OnChangeAutoBtn(EnumDefine.AUTO_BATTLE_TYPE auto_type)
		{
			if(AutoType == auto_type) return;
			AutoType = auto_type;

			if(BattleUI == null) return;

			CpBattleUICommandControl com = BattleUI.GetUI<CpBattleUICommandControl>();
			EnumDefine.AUTO_BATTLE_TYPE before = EnumDefine.AUTO_BATTLE_TYPE.NONE;
			if(com != null)
			{
				before = com.AutoType;
				com.ChangeAutoBtn(auto_type);
			}

			if(OnChangeAutoModeFunc != null)
			{
				OnChangeAutoModeFunc(before, auto_type);
			}
		}

		//	オートモードフラグの変化を監視
		private void MonitoringForAutoModeFlag()
		{
			// Tests the auto-mode flag against masks 1, 8 and 16. Without 1 the mode is NONE; with
			// 1, mask 8 takes precedence over 16. For example, 17 (1|16) gives
			// COMMAND_ALL_ABILITY, 25 (1|8|16) gives COMMAND_FIGHT, and 8 alone gives NONE. The
			// subscription is tied to this GameObject.
			GetGameMain().BattleSceneInfo
				.ObserveEveryValueChanged((CpBattleSceneInfo data) => data.AutoModeFlag, FrameCountType.Update, false)
				.Subscribe((EnumDefine.QUEST_AUTO_MODE flg) => {
					if(CpUtility.CheckBitFlag((int)flg, 1))
					{
						if(CpUtility.CheckBitFlag((int)flg, 8))
						{
							OnChangeAutoBtn(EnumDefine.AUTO_BATTLE_TYPE.COMMAND_FIGHT);
						}
						else if(CpUtility.CheckBitFlag((int)flg, 16))
						{
							OnChangeAutoBtn(EnumDefine.AUTO_BATTLE_TYPE.COMMAND_ALL_ABILITY);
						}
						else
						{
							OnChangeAutoBtn(EnumDefine.AUTO_BATTLE_TYPE.NONE);
						}
					}
					else
					{
						OnChangeAutoBtn(EnumDefine.AUTO_BATTLE_TYPE.NONE);
					}
				})
				.AddTo(gameObject);
		}

		//-- state -------------------------
		
		public class CpBattleMainState : SELLEVIK.Chopin.Core.CpStateMachine<CpBattleSceneFsm>
		{
			/// <summary>
			/// Inner battle machine whose context is this scene object, so inner states reach it
			/// through Owner.
			/// </summary>
			public CpBattleMainState(CpBattleSceneFsm context) : base(context) { }
		};

		/// <summary>
		/// Null until InitState calls SetUpBattleMainState; IdleState checks for that before
		/// updating it.
		/// </summary>
		private CpBattleMainState battle_main_state_;

		/// <summary>
		/// First pass: Idle → Setup → Start → SetUpEnemy → StartEnemyStatus → SetUpPlayer → Update.
		/// From Update, a win goes Save → Result, a loss goes to Result, an error goes to ErrorPop,
		/// and a retire goes to Finish; all of them end at Finish → SendFinish → Idle. A wave win
		/// loops FinishInterval → PreNext → Ready → Sync → Setup.
		/// </summary>
		public void SetUpBattleMainState()
		{
			battle_main_state_ = new CpBattleMainState(this);
			
			battle_main_state_.AddTransition<BattleMainState_Idle, BattleMainState_Setup>((int)EVENT.NEXT);
			// Entry for a session that is already in wave sync: MainState sends WAVE instead of
			// NEXT when WaveInfo.IsSync is true.
			battle_main_state_.AddTransition<BattleMainState_Idle, BattleWaveState_Sync>((int)EVENT.WAVE);
			battle_main_state_.AddTransition<BattleMainState_Setup, BattleMainState_Start>((int)EVENT.NEXT);
			battle_main_state_.AddTransition<BattleMainState_Setup, BattleMainState_ErrorPop>((int)EVENT.GOFINISH);
			battle_main_state_.AddTransition<BattleMainState_Start, BattleMainState_SetUpEnemy>((int)EVENT.NEXT);
			battle_main_state_.AddTransition<BattleMainState_Start, BattleMainState_ErrorPop>((int)EVENT.GOFINISH);
			battle_main_state_.AddTransition<BattleMainState_SetUpEnemy, CpBattleMainState_StartEnemyStatus>((int)EVENT.NEXT);
			battle_main_state_.AddTransition<CpBattleMainState_StartEnemyStatus, BattleMainState_SetUpPlayer>((int)EVENT.NEXT);
			// Chosen when player_setup_complete_ is already true, that is, on every pass after the
			// first within one battle.
			battle_main_state_.AddTransition<CpBattleMainState_StartEnemyStatus, BattleMainState_WaveReStartPlayer>((int)EVENT.WAVE);

			battle_main_state_.AddTransition<BattleMainState_SetUpPlayer, BattleMainState_Update>((int)EVENT.NEXT);
			battle_main_state_.AddTransition<BattleMainState_SetUpPlayer, BattleMainState_ErrorPop>((int)EVENT.GOFINISH);

			battle_main_state_.AddTransition<BattleMainState_WaveReStartPlayer, BattleMainState_Update>((int)EVENT.NEXT);
			
			battle_main_state_.AddTransition<BattleMainState_Update, BattleMainState_Save>((int)EVENT.NEXT);
			battle_main_state_.AddTransition<BattleMainState_Update, BattleMainState_Result>((int)EVENT.GORESULT);
			battle_main_state_.AddTransition<BattleMainState_Update, BattleMainState_ErrorPop>((int)EVENT.GOFINISH);
			// A retire skips both Save and Result.
			battle_main_state_.AddTransition<BattleMainState_Update, BattleMainState_Finish>((int)EVENT.RETIRE);
			battle_main_state_.AddTransition<BattleMainState_Update, BattleWaveState_BattleFinishInterval>((int)EVENT.WAVE);

			battle_main_state_.AddTransition<BattleMainState_Save, BattleMainState_Result>((int)EVENT.NEXT);

			battle_main_state_.AddTransition<BattleMainState_Result, BattleMainState_Finish>((int)EVENT.NEXT);

			battle_main_state_.AddTransition<BattleMainState_ErrorPop, BattleMainState_Finish>((int)EVENT.NEXT);

			// Finish advances on CLOSE, which it sends when its fade sequence ends.
			battle_main_state_.AddTransition<BattleMainState_Finish, BattleMainState_SendFinish>((int)EVENT.CLOSE);
			battle_main_state_.AddTransition<BattleMainState_SendFinish, BattleMainState_Idle>((int)EVENT.NEXT);

			//----------------------------------	
			//	次のウエーブ
			
			battle_main_state_.AddTransition<BattleWaveState_BattleFinishInterval, BattleWaveState_PreNext>((int)EVENT.NEXT);
			battle_main_state_.AddTransition<BattleWaveState_PreNext, BattleWaveState_Ready>((int)EVENT.NEXT);
			battle_main_state_.AddTransition<BattleWaveState_Ready, BattleWaveState_Sync>((int)EVENT.NEXT);
			battle_main_state_.AddTransition<BattleWaveState_Sync, BattleMainState_Setup>((int)EVENT.WAVESTART);  
			battle_main_state_.AddTransition<BattleWaveState_Sync, BattleMainState_ErrorPop>((int)EVENT.GOFINISH);  
			battle_main_state_.AddTransition<BattleWaveState_Sync, BattleMainState_Finish>((int)EVENT.RETIRE);  
					   
			battle_main_state_.SetStartState<BattleMainState_Idle>();
		}

		private class BattleMainState_Idle : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Empties all parties when a new battle leaves Idle, so members of the previous battle
			/// do not carry over.
			/// </summary>
			public override void Exit() {
				Owner.PartyContainer.ResetParty();
			}
		}

		/// <summary>
		/// False until the enemy-status sync state exits for the first time in a battle; the finish
		/// state clears it again. It decides between full player setup and the wave restart.
		/// </summary>
		protected bool player_setup_complete_;

		private class BattleMainState_SendFinish : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Releases the tutorial dummy server, then sends NEXT to the outer machine so it moves
			/// from Main to FinishState, whose cleanup passes on to IdleState. IdleState keeps
			/// updating the inner machine, and the Update below then returns that machine to its
			/// Idle.
			/// </summary>
			public override void Enter()
			{
				if (Owner.DummyServer!=null) {
					Owner.dummy_server_.Final ();
					Owner.dummy_server_ = null;
				}

				base.Enter();
				Owner.state_machine_.SendEvent((int)EVENT.NEXT);
			}

			public override void Update()
			{
				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}
		}

		/// <summary>
		/// Shows a one-button error popup chosen from battle_setting_.reason_, waits for it to
		/// close, then fades the BGM and moves on to Finish.
		/// </summary>
		public class BattleMainState_ErrorPop : CpBattleMainState.CpStateBase
		{
			private static readonly string ELoadError = "データのロードに失敗しました。";
			private static readonly string EConnectError = "通信に失敗しました。通信環境の良いところで再度お試しください。";
			private static readonly string EAlreadyFinish = "バトルが既に終了しています。";
			private static readonly string ETimeOutBattle = "長時間入力がなかったため接続が切断されました";

			/// <summary>
			/// Several reasons share one text. Connection reasons use EConnectError, load reasons
			/// use ELoadError, received finish and error codes use EAlreadyFinish, and the timeout
			/// reason uses ETimeOutBattle.
			/// </summary>
			private Dictionary<ERRORREASON, string> kErrorBody = new Dictionary<ERRORREASON, string>()
			{
				{ERRORREASON.PHOTON_RESPONSE_NOTRECIEVE, EConnectError},
				{ERRORREASON.PLAYER_PARAMETER_NOTRECIEVE, EConnectError},
				{ERRORREASON.ENEMY_MODEL_NOTLOADED, ELoadError},
				{ERRORREASON.SYSTEM_LOAD_NOTFINISH, ELoadError},
				{ERRORREASON.BATTLE_PLAYER_NOTSETUP, ELoadError},
				{ERRORREASON.BATTLE_EVENT_NOTLOADED, ELoadError},
				{ERRORREASON.BATTLE_FINISH_RECIEVED, EAlreadyFinish},
				{ERRORREASON.ERROR_CODE_RECIEVE, EAlreadyFinish},
				{ERRORREASON.TIMEOUT_FINISH_RECIEVE, ETimeOutBattle},
			};

			/// <summary>
			/// Specific texts for the code left in BattleSystem.ExceptionError; used only for the
			/// four load-type reasons.
			/// </summary>
			private Dictionary<ExceptionCode, string> kExceptionErrorBody = new Dictionary<ExceptionCode, string>()
			{
				{ExceptionCode.ENEMY_MODEL_LOAD_FAILED, "モデルデータのロードに失敗しました"},
				{ExceptionCode.BATTLE_EVENT_LOAD_FAILED, "イベントデータのロードに失敗しました"},
				{ExceptionCode.FIELD_MANAGER_NOT_FOUND, "フィールド情報の取得に失敗しました"},
				{ExceptionCode.FIELD_CHARACTERLIST_IS_NULL, "キャラクターリストの取得に失敗しました"},
				{ExceptionCode.MODEL_LOADER_IS_NULL, "システムの取得に失敗しました"},
				{ExceptionCode.BATTLE_MODEL_INDEX_ERROR, "既に満員のバトルに参加しようとしました"},
				{ExceptionCode.TARGET_USER_DATA_NOT_FOUND, "キャラクターデータの同期に失敗しました"},
				{ExceptionCode.MODEL_BUILDER_IS_NULL, "モデル情報の取得に失敗しました"},
				{ExceptionCode.MODEL_LOAD_FINISH_YET, "プレイヤーデータの構築に失敗しました"},
				{ExceptionCode.PHOTON_OWNER_IS_NULL, "バトル情報の同期に失敗しました"},
			};
			
			private CpBattleUI ui_;

			/// <summary>
			/// The reason is read when the popup opens, so a state must store reason_ before it
			/// sends GOFINISH.
			/// </summary>
			public override void Enter()
			{
				string sentense = GetErrorBody(Owner.battle_setting_.reason_);
				string body = string.Format("{0}", sentense);

				ui_ = Owner.battle_ui_;
				ui_.OpenCommonPopUp1Btn(body, "OK");
			}

			/// <summary>
			/// Polls the popup every frame. The BGM fade and NEXT happen only on the first frame
			/// after the popup has closed.
			/// </summary>
			public override void Update()
			{
				bool is_open = ui_.IsOpenCommonPopUp();
				if(is_open) {
					return;
				}
				CpBattleSceneFsm fsm = Owner;
				if(fsm != null && fsm.BattleSystem != null) {
					fsm.BattleSystem.StopBGM(1.0f);
				}
				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}

			/// <summary>
			/// A reason missing from kErrorBody gives ELoadError. A load-type reason with
			/// ExceptionError of 0 or more uses the exception table. Any other reason uses
			/// kErrorBody. For example, a setup timeout without a session response leaves reason 7,
			/// giving EConnectError; reason 9 with ExceptionError 6 gives the
			/// BATTLE_MODEL_INDEX_ERROR text.
			/// </summary>
			private string GetErrorBody(int reason)
			{
				if(!kErrorBody.ContainsKey((ERRORREASON)reason))
				{
					return ELoadError;
				}
				if(IsExceptionError(reason) && (Owner.BattleSystem.ExceptionError >= 0)) //1以上の場合はListに含めない（0は強制的に落とすエラー）
				{
					return GetExceptionErrorMessage();
				}

				return kErrorBody[(ERRORREASON)reason];
			}

			/// <summary>
			/// Throws CpBattleException for the same four load reasons that IsExceptionError
			/// accepts; any other reason returns normally.
			/// </summary>
			private void ThrowBattleException(int reason)
			{
				ERRORREASON error_reason = (ERRORREASON)reason;

				switch(error_reason)
				{
				case ERRORREASON.ENEMY_MODEL_NOTLOADED:
				case ERRORREASON.SYSTEM_LOAD_NOTFINISH:
				case ERRORREASON.BATTLE_PLAYER_NOTSETUP:
				case ERRORREASON.BATTLE_EVENT_NOTLOADED:
					{
						throw new CpBattleException(string.Format("【BattleMainState_ErrorPop】Catch LoadError ID[{0}]", error_reason));
					}
				}
			}
	
			/// <summary>
			/// True only for ENEMY_MODEL_NOTLOADED, SYSTEM_LOAD_NOTFINISH, BATTLE_PLAYER_NOTSETUP
			/// and BATTLE_EVENT_NOTLOADED.
			/// </summary>
			private bool IsExceptionError(int reason)
			{
				ERRORREASON error_reason = (ERRORREASON)reason;

				switch(error_reason)
				{
				case ERRORREASON.ENEMY_MODEL_NOTLOADED:
				case ERRORREASON.SYSTEM_LOAD_NOTFINISH:
				case ERRORREASON.BATTLE_PLAYER_NOTSETUP:
				case ERRORREASON.BATTLE_EVENT_NOTLOADED:
					{
						return true;
					}
				default:
					{
						return false;
					}
				}
			}

			/// <summary>
			/// Casts ExceptionError to ExceptionCode. Values without an entry, such as 0, keep the
			/// generic ELoadError.
			/// </summary>
			private string GetExceptionErrorMessage()
			{
				string error_message = ELoadError;

				var code = (ExceptionCode)Owner.BattleSystem.ExceptionError;
				if(kExceptionErrorBody.ContainsKey(code))
				{
					error_message = kExceptionErrorBody[code];
				}

				return error_message;
			}
		}

		/// <summary>
		/// Shows the win window or just waits, fades out, restores the field header and UI, then
		/// sends CLOSE. Exit removes every battle member and resets per-battle state.
		/// </summary>
		private class BattleMainState_Finish : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Delay between the battle audio stopping and the field BGM resuming. A win sets
			/// bgm_wait_ to -1, so the field BGM resumes without that delay.
			/// </summary>
			private static readonly float kBGMWAIT = 1.0f;
			/// <summary>
			/// Countdown shared by every phase of Update; Enter and each phase change reload it.
			/// </summary>
			private float wait_ = 5.0f;

			private float bgm_wait_ = 1.0f;

			private bool fading_;

			private bool saving_;

			private bool call_bgm_;

			private CpBattleUI ui_;

			private CpBattleLuaSystem system_;

			private CpBattleTresureCreator tresure_;

			private CpLuaTransitionEffect fader_;

			private CpBattleLuaPartyContainer party_;

			private CpBattleCommandContainer command_;

			private CpBattleUIWinResult result_;

			private CpFieldSceneFsm field_fsm_;

			private CpBattleAudioContainer audio_;

			/// <summary>
			/// Every field is reset here because the same state object is reused for each battle.
			/// Requires a CpFieldSceneFsm in the scene, whose "Canvas" hosts the win window. The
			/// default wait is the lose time; a win or a communication error overrides it below.
			/// </summary>
			public override void Enter()
			{
				base.Enter();
				Owner.HideAbilityDetail();

				ui_ = Owner.battle_ui_;
				system_ = Owner.BattleSystem;
				tresure_ = Owner.tresure_creator_;
				fader_ = system_.GetFadeObject();
				party_ = Owner.PartyContainer;
				command_ = Owner.CommandContainerRes;
				audio_ = Owner.audio_container_;
				result_ = null;
				field_fsm_ = GameObject.FindObjectOfType<CpFieldSceneFsm>();
				wait_ = Owner.lose_result_time_;
				fading_ = false;
				saving_ = false;	
				call_bgm_ = false;
				bgm_wait_ = kBGMWAIT;
				CpCanvas battle_canvas = field_fsm_.GetCanvas("Canvas");

                ui_.GetEnemyStatusContainer().Close();

				//勝利の場合
				if(system_.GetBattleResult() == CpBattleLuaSystem.BATTLERESULT_WIN)
				{
					// Applies job exp and opens the exp window with OnCloseResult as its close
					// callback, so closing the window ends the wait early. Faith exp from the
					// result data is applied last.
					Owner.UpdateJobExp(system_.ResultData.TotalJobExp);
					result_ = ui_.StartJobExpWindow(OnCloseResult, battle_canvas);
					if(Owner.AutoType != EnumDefine.AUTO_BATTLE_TYPE.NONE)
					{
						//オート中は表示時間を短くする
						wait_ = Owner.win_result_time_auto_;
					}
					else
					{
						wait_ = Owner.win_result_time_;
					}
					bgm_wait_ = -1.0f;
					SetFaithLevelUp();
				}
				//通信エラーの場合はすぐ終了
				else if(system_.GetBattleResult() <= CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR)
				{
					// Every result code at or below BATTLERESULT_UNEXPECTED_ERROR skips the wait.
					// Only an exact UNEXPECTED_ERROR is reported to the server as a client error.
					if(system_.GetBattleResult() == CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR)
					{
						command_.SendErrorClient(system_.GetSelfID());
					}
					wait_ = 0.0f;
				} 
			}

			/// <summary>
			/// Each phase is gated by wait_. First the result wait runs. Then FinishFade sets
			/// fading_ with a 1 s wait. Then the window closes and saving_ starts with 0.5 s.
			/// Finally CLOSE is sent. A manual win takes about 20 + 1 + 0.5 = 21.5 s, and a loss
			/// about 10 + 1 + 0.5 = 11.5 s.
			/// </summary>
			public override void Update()
			{
				base.Update();
				command_.UpdateCommandQueue();
				party_.UpdateRequest(true);
				// The field BGM is resumed once (call_bgm_), after the battle audio has stopped
				// and bgm_wait_ has counted below zero.
				if(!audio_.IsPlayBGM() && !call_bgm_)
				{
					if(bgm_wait_ >= 0.0f)
					{
						bgm_wait_ -= Time.deltaTime;
					}
					else
					{
						call_bgm_ = true;
						if(field_fsm_.BGM != null)
						{
							field_fsm_.BGM.Resume(1.0f);
						}
					}
				}
				if(wait_ > 0.0f)
				{
					wait_ -= Time.deltaTime;
					return;
				}
				// Pushed on every frame after the wait has expired, for as long as a result window
				// exists.
				if(result_ != null)
				{
					result_.OnButtonPush();
				}
				if(fading_)
				{
					if(!saving_)
					{
						if(result_ != null)
						{
							result_.Close();
						}
						saving_ = true;
						wait_ = 0.5f;
						Owner.HideAbilityDetail();
					}
					else
					{
						// Last phase: restores the boss status UI and the field header (the
						// tutorial variant during tutorials) and hides the chain battle indicator
						// before sending CLOSE.
						Owner.BattleUI.BattleUIBossEnemyStatus.Disable(Owner.BattleSystem.IsTutorial());
						
						CpHeader.HeaderType type = Owner.BattleSystem.IsTutorial() ? CpHeader.HeaderType.FieldTutorial : CpHeader.HeaderType.Field;
						Owner.GetHeader().SetHeaderType(type);

						if(field_fsm_.FieldInfoItem != null)
						{
							field_fsm_.FieldInfoItem.SetActiveChainBattle(false);
						}
						Debug.Log("Finish Enter : Close");
						Owner.battle_main_state_.SendEvent((int)EVENT.CLOSE);
					}
				}
				else
				{
					FinishFade();
				}
			}

			/// <summary>
			/// Resets the UI, stops the camera, fades the BGM and resets treasure. Removes every
			/// member and shows the enemy party again, because a win hides it. Clears
			/// player_setup_complete_ so the next battle runs full player setup, and detaches the
			/// auto-mode handler.
			/// </summary>
			public override void Exit()
			{
				base.Exit();
				ui_.Reset();
				ui_.PostBattleUISetting(Owner.GetGameMain());
				Owner.camera_.Stop();
				system_.StopBGM(0.5f);
				tresure_.Reset();

				result_ = null;

				CpBattleCharaAccessor[] member = Owner.PartyContainer.GetAllMember(true);
				for(int i = 0; i < member.Length; i++)
				{
					Owner.PartyContainer.RemoveMember(member[i]);
				}
				CpBattleLuaPartyContainer.BattleParty party = Owner.PartyContainer.GetParty((int)TeamIndex.Enemy);
				if(party != null)
				{
					party.SetShow(true);
				}

				Owner.EventManager.FinishEvent();
				Owner.player_setup_complete_ = false;
				
				Owner.SetOnChangeAutoModeFunc(null);
				
				Owner.ClearGlowModels();
				Debug.Log("CpBattleMainState_Finish:Exit");
			}

			/// <summary>
			/// Always fades out at once; the fade-in with the battle's transition id runs first
			/// only when error_code_ is 0. The 1 s wait gives the fade time before the next phase.
			/// </summary>
			private void FinishFade()
			{
				wait_ = 1.0f;
				if (Owner.battle_setting_.error_code_ == 0) {
					fader_.FadeIn(system_.TransitionID);
				}
				fader_.FadeOut(0);
				fading_ = true;
			}

			//リザルト画面の終了
			private void OnCloseResult()
			{
				// Close callback of the win window. Zeroing the wait lets Update move on to the
				// fade on its next frame.
				wait_ = 0;
			}

			/// <summary>
			/// For each faith in the character's current faith set, finds the server entry with the
			/// same user faith id and copies its caluclateExp into that faith's Exp. Faiths without
			/// a matching entry keep their value.
			/// </summary>
			private void SetFaithLevelUp()
			{
				List<CpPhotonServerRequest.FaithExp> faith_data_list = system_.ResultData.LevelUpFaithList;
				FaithSetInfo faith_set = Owner.GetGameMain().UserInfo.FaithSetContainer.GetFaithSetInfo(Owner.GetGameMain().UserInfo.CurrentCharacter.CurrentFaithSetNo.Value);
				faith_set.CharacterFaithInfoList.ForEach(delegate(CharacterFaithInfo faith_data) {
					CpPhotonServerRequest.FaithExp recieved_faith = faith_data_list.Find(delegate(CpPhotonServerRequest.FaithExp faith) {
						return faith.id == faith_data.UserFaithId;
					});
					if(recieved_faith != null)
					{
						FaithInfo faith_info = Owner.GetGameMain().UserInfo.FaithContainer.GetFaith(faith_data.UserFaithId);
						faith_info.Exp.Value = recieved_faith.caluclateExp;
					}
				});
			}

			/// <summary>
			/// Compiled only with DEV. It logs the code and reason only when error_code_ is 0.
			/// </summary>
			[System.Diagnostics.Conditional("DEV")]
			private void CheckErrorCode()
			{
				if(Owner.battle_setting_.error_code_ != 0) return; // タイムアウト
				ERRORCODE error_code = (ERRORCODE)Owner.battle_setting_.error_code_;
				ERRORREASON reason = (ERRORREASON)Owner.battle_setting_.reason_;
				Debug.LogWarning("Battle is EROOR : " + error_code.ToString() + " REASON : " + reason);

			}

			/// <summary>
			/// Compiled only with DEBUG_VIEW. It disables the debug parameter list that the start
			/// state may add.
			/// </summary>
			[System.Diagnostics.Conditional("DEBUG_VIEW")]
			private void ResetBattleDebugParamList()
			{
				CpBattleDebugParamList debug_param_list = Owner.gameObject.GetComponent<CpBattleDebugParamList>();
				if(debug_param_list != null)
				{
					debug_param_list.enabled = false;
				}
			}
		}

		//*****************************
		//  バトル終了画面
		//*****************************
		private class BattleMainState_Result : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Waits about 1 s, since Enter overrides this initial value. On a win it then holds
			/// until every model's death animation has finished and plays the victory scene; on a
			/// loss it starts the game-over BGM; in both cases it then moves on.
			/// </summary>
			private float wait_ = 2.0f;

			private CpBattleLuaSystem system_;

			private CpBattleLuaPartyContainer party_;

			private CpBattleUI ui_;

			private CpBattleLuaRandom random_;

			private List<CpBattleAnimationEvent> animation_event_all_list_ = new List<CpBattleAnimationEvent>();

			private CpBattleCommandContainer command_;

			/// <summary>
			/// Collects the animation events of all members in advance so the death check can poll
			/// them. It also hides system effects and stops the character updater from executing
			/// requests.
			/// </summary>
			public override void Enter()
			{
				base.Enter();
				Owner.HideAbilityDetail();

				system_ = Owner.BattleSystem;
				party_ = Owner.PartyContainer;
				ui_ = Owner.battle_ui_;
				random_ = Owner.Random;
				command_ = Owner.CommandContainerRes;
				
				SetUpAnimationEventList(party_);

				wait_ = 1.0f;
				CpBattleSystemEffectContainer sys_eff = Owner.system_effect_container_;
				if(sys_eff != null) sys_eff.SetShowFlg(false);
				CpBattleCharaUpdater ctrl = Owner.GetComponent<CpBattleCharaUpdater>();
				if(ctrl != null)
				{
					ctrl.RequestExecuteEnable = false;
				}
			}

			/// <summary>
			/// Commands and party requests keep running during the wait. Results other than win and
			/// lose go straight on once the wait is over.
			/// </summary>
			public override void Update()
			{
				base.Update();
				command_.UpdateCommandQueue();
				party_.UpdateRequest(true);
				if(wait_ > 0.0f)
				{
					wait_ -= Time.deltaTime;
				}
				if(wait_ <= 0.0f)
				{
					int result = system_.GetBattleResult();
					if(result == CpBattleLuaSystem.BATTLERESULT_WIN)
					{
						// Returns without sending NEXT, so the check repeats every frame. StartWin
						// runs once, on the frame when all death events are done.
						if(!CheckAllDeadAnimationEvent()) return;
						StartWin();
					}
					else if(result == CpBattleLuaSystem.BATTLERESULT_LOSE)
					{
						system_.PlayBGM(CpSoundEnum.kGameOverBgmId, 0.0f);
					}

					Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
				}
			}

			public override void Exit()
			{
				animation_event_all_list_.Clear();
				base.Exit();
			}

			/// <summary>
			/// Hides the enemies and plays the camera clip for the party size; 3 players gives
			/// "Camera_Win_03", one of the clips 00 to 05 loaded by InitState. Each slot draws a
			/// pose from GetRandomRangeInt(1, 5) before the null checks, so empty slots still use
			/// up a draw.
			/// </summary>
			private void StartWin()
			{
				ui_.Reset();
				party_.GetParty((int)TeamIndex.Enemy).SetShow(false);
				CpBattleLuaPartyContainer.BattleParty party = party_.GetParty((int)TeamIndex.Player);
				string signal = string.Format("Camera_Win_{0:D2}", party.Count());
				CpBattleCamera camera = Owner.camera_;
				camera.Play(signal);
				camera.SetAutoFinish(false);
				camera.SetTargetParty(party);
				system_.PlayBGM(CpSoundEnum.kBattleResultBgmId, 0.0f);
				CpBattleCharaAccessor[] member = party.GetMember();
				CpBattleCharaModelControl model_controll;
				int rnd;
				for(int i = 0; i < member.Length; i++)
				{
					rnd = random_.GetRandomRangeInt(1, 5);
					if(member[i] == null) continue;
					model_controll = member[i].GetModelControl();
					if(model_controll == null) continue;
					model_controll.SetAnimationIntField("Int_Win", rnd);
					model_controll.Animate("Win");
				}
				Owner.effect_container_.ResetEffect();
			}

			/// <summary>
			/// Skips null members, members without a model control or model object, and models
			/// without a CpBattleAnimationEvent.
			/// </summary>
			private void SetUpAnimationEventList(CpBattleLuaPartyContainer party)
			{
				if(party == null)
				{
					return;
				}
				CpBattleCharaAccessor[] member = party.GetAllMember(false);
				CpBattleCharaModelControl model_con = null;
				GameObject model = null;
				CpBattleAnimationEvent animation_event = null;

				if(member == null)
				{
					return;
				}

				for(int i = 0, len = member.Length; i < len; ++i)
				{
					if(member[i] == null) continue;
					model_con = member[i].GetModelControl();
					if(model_con == null) continue;
					model = model_con.GetModelObject();
					if(model == null) continue;
					animation_event = model.GetComponent<CpBattleAnimationEvent>();
					if(animation_event != null)
					{
						animation_event_all_list_.Add(animation_event);
					}

				}
			}

			/// <summary>
			/// An empty list counts as finished, so a win without tracked events plays at once.
			/// </summary>
			private bool CheckAllDeadAnimationEvent()
			{
				for(int i = 0, len = animation_event_all_list_.Count; i < len; ++i)
				{
					if(!animation_event_all_list_[i].IsDeadEventFinish)
					{
						return false;
					}
				}
				return true;
			}
		}

		//*****************************
		//  セーブ
		//*****************************
		private class BattleMainState_Save : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Makes one pass that keeps the command queue and party requests moving, then
			/// continues to Result.
			/// </summary>
			private CpBattleLuaPartyContainer party_;

			private CpBattleCommandContainer command_;

			public override void Enter()
			{
				base.Enter();

				party_ = Owner.PartyContainer;
				command_ = Owner.CommandContainerRes;
			}

			public override void Update()
			{
				base.Update();
				command_.UpdateCommandQueue();
				party_.UpdateRequest(true);
				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}
		}

		//*************************************
		//  セットアップ
		//*************************************
		private class BattleMainState_Setup : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Waits for the Photon session response under a timeout. Exit then prepares the wave
			/// index, party data, formation, chain UI and the next chain enemy's thumbnail.
			/// </summary>
			private float wait_ = 20.0f;

			private CpBattleSceneFsm main_fsm_;

			private CpFieldSceneFsm field_fsm_;

			private CpBattleSpriteManager sprite_manager_;

			private EnemyChainBattleTable chain_battle_table_ = null;

			/// <summary>
			/// Every entry is reset because the state object is reused across battles and waves.
			/// The timeout actually used is 5 s, not the field's initial 20.
			/// </summary>
			public override void Enter()
			{
				main_fsm_ = Owner;

				CpMasterData master = main_fsm_.GetMasterData();
				if(master != null) {
					chain_battle_table_ = master.EnemyChainBattleTable;
				}

				field_fsm_ = Object.FindObjectOfType<CpFieldSceneFsm>();
				if(field_fsm_ != null) {
					Owner.GetHeader().SetOptionBtnCallback(field_fsm_.OnClickOptionButton);
				}

				if(Owner.BattleUI != null)
				{
					sprite_manager_ = Owner.BattleUI.SpriteManager;
				}
				
				wait_ = 5.0f;
				Owner.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Communicating);
			}

			public override void Update()
			{
				base.Update();
				wait_ -= Time.deltaTime;
				
				// Marks the battle as an unexpected error with the TimeOut code and goes to the
				// error popup. By then reason_ is already PHOTON_RESPONSE_NOTRECIEVE from the
				// response check on earlier frames.
				if(wait_ < 0.0f)
				{
					Owner.battle_system_.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR);
					Owner.battle_setting_.error_code_ = (int)ERRORCODE.TimeOut;
					Owner.battle_main_state_.SendEvent((int)EVENT.GOFINISH);
					Owner.Setting.finish_with_error_ = true; // バトル開始前に落ちた場合はエラー発生
					Owner.GetCommonLoading().Hide();
				   	return;  
				}
				// Records the reason on every waiting frame, so a later timeout reports a
				// connection failure.
				if(!(main_fsm_.BattleSessionResponse != null))
				{
					Owner.Setting.reason_ = (int)ERRORREASON.PHOTON_RESPONSE_NOTRECIEVE;
					return;  
				}
				
				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}

			/// <summary>
			/// Runs on every exit from Setup, including the timeout path. The enemy model container
			/// is reset before the new party data is loaded.
			/// </summary>
			public override void Exit()
			{
				if(main_fsm_ == null) return;
				CpBattleLuaSystem system = Owner.GetComponent<CpBattleLuaSystem>();
				if(system != null)
				{
					system.ResetEnemyModelContainer();
				}

                // The wave index never goes backwards. A stored index of 1 with a response WaveIdx
                // of 0 stays at 1. Without WaveInfo, wave is -1 and the old index is kept, while
                // wave_max stays -1.
                int before_index = main_fsm_.BattleSystem.WaveIndex;
				int wave = -1;
                int wave_max = -1;
                if(main_fsm_.BattleSessionResponse != null && main_fsm_.BattleSessionResponse.WaveInfo != null) {
                    wave = main_fsm_.BattleSessionResponse.WaveInfo.WaveIdx;
                    wave_max = main_fsm_.BattleSessionResponse.WaveInfo.WaveMax;
                }
                wave = Mathf.Max(before_index, wave);
                main_fsm_.BattleSystem.SetWaveIndex(wave);
				main_fsm_.BattleSystem.LoadPartyData();
				LoadPlace();
				
				CpBattleUIChainCount chain_count = Owner.BattleUI.GetChainCount();
				if(chain_count != null)
				{
					chain_count.ChangeMaxWave(wave_max);
				}

                //Fieldアイテム通知
                if(field_fsm_ != null){
                    CpFieldInfoItem info_item = field_fsm_.FieldInfoItem;
                    if(info_item != null)
                    {
                        // Only multi-wave battles show field chain progress. It is shown 1-based:
                        // WaveIdx 0 of 3 displays 1 of 3.
                        if(wave_max > 1)
                        {
                            CpBattleUIChainProgress chain_progress_item = info_item.ChainBattleProgress;
                            if(chain_progress_item != null) {
                                chain_progress_item.SetChainProgress(wave + 1, wave_max);

                            }

                            info_item.SetActiveChainBattle(true);
                        }
                    }
                }

				Owner.TargetSystem.SetUp();
				// Passes wave + 2, the 1-based number of the following wave (index 0 gives wave
				// 2), so its enemy thumbnail can load before the wave change.
				LoadNextChainEnemy(wave + 2);
				main_fsm_.GetHeader().SetHeaderType(CpHeader.HeaderType.Battle);

				CpHappyPowerScene.CloseScene();

				chain_battle_table_ = null;
			}
			
			/// <summary>
			/// Fills NextChainData for that wave. A group of 0 or an empty thumbnail path means
			/// nothing is preloaded.
			/// </summary>
			private void LoadNextChainEnemy(int wave)
			{
				Owner.encount_data_accessor_.SetNextChainBattleData(wave, chain_battle_table_);
				
				EnemyChainBattleTable.EnemyChainBattleData data = main_fsm_.encount_data_accessor_.NextChainData;
				if(data.EnemyChainBattleGroup == 0) {
					return;
				}
				if(string.IsNullOrEmpty(data.EnemeyThumbnailImgPath)) {
					return;
				}
				
				if(sprite_manager_ != null)
				{
					sprite_manager_.Load(data.EnemeyThumbnailImgPath);
				}
			}

			/// <summary>
			/// Applies the encounter's formation and fixes the centre of both parties.
			/// </summary>
			private void LoadPlace()
			{
				int formation = Owner.encount_data_accessor_.GetBattleFormationId();		
				Owner.BattleSystem.SetBattleFormation(formation);		
				Owner.BattleSystem.SetFixedCenter((int)TeamIndex.Player);	
				Owner.BattleSystem.SetFixedCenter((int)TeamIndex.Enemy);	
			}
		}
		
		//************************
		//	敵読み込み
		//************************		
		private class BattleMainState_SetUpEnemy : CpBattleMainState.CpStateBase
		{
			private class EnemyAbility
			{
				public EnemyAbility(CpBattleCharaParameter.AbilityData ab, CpBattleCharaAccessor accessor)
				{
					Ability = ab;
					Accessor = accessor;
				}
				public CpBattleCharaParameter.AbilityData Ability { get; private set; }
				public CpBattleCharaAccessor Accessor { get; private set; }
			}

			/// <summary>
			/// Abilities of the created enemies that wait for their action data. CreateEnemy fills
			/// the queue and the SetUp coroutine drains it.
			/// </summary>
			private Queue<EnemyAbility> ability_queue_ = new Queue<EnemyAbility>();

			private CpBattleUIEnemyStatusContainer enemy_status_;

			private CpBattleLuaSystem system_;

			private BattleActionContainer action_container_;

			/// <summary>
			/// Resets effects and the enemy status UI, creates the enemies, computes party centres,
			/// and creates the dummy server in tutorials. Then it starts the coroutine, which sends
			/// NEXT once loading is done. The coroutine runs on the scene object.
			/// </summary>
			public override void Enter()
			{
				base.Enter();
				system_ = Owner.BattleSystem;	//それぞれのStateに参照変数保持
				action_container_ = Object.FindObjectOfType<BattleActionContainer>(); 
				Owner.effect_container_.ResetEffect();
				enemy_status_ = Owner.battle_ui_.GetEnemyStatusContainer();
				if(enemy_status_ != null)
				{
					enemy_status_.Reset();
				}
				CreateEnemy();
				Owner.PartyContainer.CalcPartyCenter();

				if(system_.IsTutorial())
				{
					Owner.dummy_server_ = new CpBattleDummyServer();
					Owner.dummy_server_.Party   = Owner.PartyContainer;
					Owner.dummy_server_.Command = Owner.CommandContainerRes;
					Owner.dummy_server_.BattleSystem = Owner.BattleSystem;
					Owner.dummy_server_.Init(Owner.Calculator, Owner.script_engine_, system_.GetSelfID());
				}
				
				Owner.BattleUI.BattleUIBossEnemyStatus.Enable();

				Owner.StartCoroutine(SetUp());
			}

			/// <summary>
			/// Runs after the coroutine's NEXT. Places each enemy with offset 0 and attaches its
			/// system effect.
			/// </summary>
			public override void Exit()
			{
				base.Exit();
				int tmp_team = (int)TeamIndex.Enemy;
				CpBattleLuaPartyContainer.BattleParty party = Owner.PartyContainer.GetParty(tmp_team);
				CpBattleCharaAccessor[] member_list = party.GetMember();
				for(int i = 0; i < member_list.Length; i++)
				{
					Owner.BattleSystem.SetPlace(member_list[i], tmp_team, 0.0f);
					Owner.BattleSystem.SetSystemEffect(member_list[i]);
				}
			}

			/// <summary>
			/// CalcEnemyList gives the number of enemy presets. Each entry from GetEnemyData is an
			/// object array holding the parameter, the model and the accessor index, in that order.
			/// </summary>
			private void CreateEnemy()
			{
				int enemy_max = system_.CalcEnemyList();						//モデルプリセットの個体数
				for (int i = 0; i < enemy_max; i++)		//モデルプリセットのだけ存在確認
				{
					object[] enemy_data = system_.GetEnemyData(i);
					CpBattleCharaParameter param = enemy_data[0] as CpBattleCharaParameter;
					CpBattleCharaAccessor accessor = MakeEnemy(enemy_data,system_.IsTutorial());	// モデルが持っていた情報
					accessor.GetAbilityContainer().InitAbilityThread(system_);
					int ability_num = param.GetAbilityNum();
					for(int j = 0; j < ability_num; j++)
					{
						CpBattleCharaParameter.AbilityData ability = param.GetAbilityData(j);
						action_container_.RegistLua(ability.AbilityID);
						ability_queue_.Enqueue(new EnemyAbility(ability, accessor));
					}
					// Outside tutorials, enemies get no AddATB and no random head start. In
					// tutorials, AddATB comes from CalcATBCore and each enemy also gets
					// GetRandomRangeFloat(0, 30) × 10 ATB, that is 0 to 300 against an ATB_MAX of
					// 1000.
					accessor.AddATB = system_.IsTutorial() ? Owner.Calculator.CalcATBCore(accessor) : 0;
					if(system_.IsTutorial())
					{
						float rnd_atb = Owner.Random.GetRandomRangeFloat(0.0f, 30.0f) * 10.0f;
						Owner.calculator_.AddATB(accessor, rnd_atb);
					}
					Owner.PartyContainer.AddMember((int)TeamIndex.Enemy, accessor);
					if(enemy_status_ != null)
					{
					    enemy_status_.SetParam(accessor, "EffectLoactor3", system_.GetSelfID());
					}
					Owner.BattleSystem.LoadBattleCharacterEvent(accessor);
					// Enemy models are activated only after registration with the party, the
					// status UI and event loading.
					if(accessor.GetModelControl().GetModel() != null)
					{	
						accessor.GetModelControl().GetModelObject().SetActive(true);
					}
				}
			}
					
			/// <summary>
			/// Builds a new accessor with a fresh current parameter, status and hate system. The
			/// model is renamed "EN{MonsterID}_{index}", so monster 120 at index 2 becomes
			/// "EN120_2". An AI is loaded only when load_ai is true, which CreateEnemy passes as
			/// the tutorial flag; otherwise the accessor's AI is null.
			/// </summary>
			private CpBattleCharaAccessor MakeEnemy(object[] enemy_data, bool load_ai)
			{
				CpBattleCharaEnemyParameter param = enemy_data[0] as CpBattleCharaEnemyParameter;
				CpCharacter model = enemy_data[1] as CpCharacter;
				int accessor_index = int.Parse(enemy_data[2].ToString());
				if(model != null)
				{
					model.gameObject.name = string.Format("EN{0}_{1}", param.MonsterID, accessor_index);
				}
				CpBattleCharaAccessor accessor = new CpBattleCharaAccessor();
				CpBattleCharaCurrentParameter current = new CpBattleCharaCurrentParameter();
				CpBattleCharaStatus status = new CpBattleCharaStatus();
				CpBattleHateSystem hate_system = new CpBattleHateSystem();
				CpBattleLuaAI ai = null;
				CpBattleAnimationEvent animation_event = null;
				if(model != null)
				{
					animation_event = model.GetComponent<CpBattleAnimationEvent>();
				}
				if(animation_event != null)
				{
					animation_event.Reset();
				}
				
				//パラメーターセット
				current.SetBaseParameter(param);
				current.SetUserType(3);
				
				//AIをOn
				if(load_ai)
				{
					ai = new CpBattleLuaAI();
					ai.LoadAI(param.AIID);
				}
				accessor.SetParameter(current);
				accessor.SetModel(model);
				accessor.SetStatus(status);
				accessor.SetHateSystem(hate_system);
				accessor.SetAI(ai);
				accessor.SetID(accessor_index);
				current.SetElement(param.ElementKind - 1); // ElementKindはコンテナのIndexに-1した値で格納されている
				
				return accessor;
			}

			/// <summary>
			/// For each queued ability, waits frame by frame until its action data is loaded, then
			/// adds it. Afterwards it loads ability resources, waits for battle character events,
			/// opens the enemy status UI, sets up enemy targeting and sends NEXT.
			/// </summary>
			private IEnumerator SetUp()
			{
				EnemyAbility data = null;
				while(ability_queue_.Count > 0)
				{
					data = ability_queue_.Dequeue();
					while(!action_container_.IsLoaded(data.Ability.AbilityID))
					{
						yield return new WaitForEndOfFrame();
					}
					system_.AddAbility(data.Ability.AbilityID, data.Ability.AssetCategory, data.Ability.AbilityLevel, data.Accessor);
				}
				Owner.BattleSystem.LoadAbilityResources(Owner.effect_container_, true);
				while(!Owner.BattleSystem.IsLoadedBattleCharacterEvent())
				{
					yield return new WaitForEndOfFrame();
				}
				enemy_status_.Open();
				//Lua側でターゲット設定後
				Owner.target_system_.Init((int)TeamIndex.Enemy);
				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
				yield return null;
			}
		}
		
		//************************
		//	プレイヤー読み込み
		//************************
		
		private class BattleMainState_SetUpPlayer : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Starts a loader for each session member and waits until all loaders and battle
			/// events are finished, plus one frame. It then fades in, sets up the command UI and
			/// reports ready to the server.
			/// </summary>
			private CpBattleLuaSystem system_;				//それぞれのStateに参照変数保持
			private CpBattleCommandContainer command_container_;
			private CpBattleLuaPartyContainer party_container_;
			private CpBattleCamera camera_;
			private CpBattleLuaEventManager event_;
			private long self_;
			private List<CpPhotonServerRequest.PlayerList> member_list_;
			private List<long> remove_list_;
			private int wait_frame_ = 1;
			private CpBattleLuaTargetSystem target_system_;

			/// <summary>
			/// Tutorial encounter ids mapped to event script names. Encounter 955 loads
			/// "Battle/Event/Datas/TutorialEvent.lua"; other encounters load no event.
			/// </summary>
			private List<TutorialEventData> tutorial_event_lua_table_ = new List<TutorialEventData>()
			{
				new TutorialEventData(955, "TutorialEvent"),
				new TutorialEventData(956, "TutorialEventBattle"),
			};

			/// <summary>
			/// self_ stays -1 until Enter reads the player's own ID.
			/// </summary>
			public BattleMainState_SetUpPlayer()
			{
				self_ = -1;
				member_list_ = new List<CpPhotonServerRequest.PlayerList>();
				remove_list_ = new List<long>();
			}

			/// <summary>
			/// Copies the session members, starts their loaders and picks the BGM from the highest
			/// enemy rank, skipping it when disable_battle_bgm_ is 1. wait_frame_ is reset on every
			/// entry.
			/// </summary>
			public override void Enter()
			{
				base.Enter();

				system_ = Owner.BattleSystem;
				command_container_ = Owner.CommandContainerRes;
				party_container_ = Owner.PartyContainer;
				target_system_ = Owner.TargetSystem;
				camera_ = Owner.camera_;
				event_ = Owner.event_manager_;
				
				self_ = system_.GetSelfID();
				member_list_.Clear();
				remove_list_.Clear();

				CpPhotonServerRequest.PlayerList[] server_member_list = system_.GetBattleSessionMember();
				for(int i = 0; i < server_member_list.Length; i++)
				{
					member_list_.Add(server_member_list[i]);
				}
				LoadPlayerMembers();
				SendCompareLodingRequest();

				int bgm_id = GetMonsterBGM();
				
				if(Owner.disable_battle_bgm_!=1)
				{
					system_.PlayBattleBGM(bgm_id, 0.0f);
				}
				
				system_.SetCameraPlace(camera_);

				camera_.UpdateDefaultTransform();

				SetUpBattleEvent();

				wait_frame_ = 1;
			}
			
			/// <summary>
			/// Each early return retries on the next frame: while loaders run, while event scripts
			/// load, and for one grace frame. Then come a cleared queue, the fade-in and the UI
			/// pre-setting, and only after them SendReadyBattle with the current wave index.
			/// </summary>
			public override void Update()
			{
				base.Update();
			
				if(!IsPlayerLoaded()) return;
				
				if(event_.CheckLoading())
				{
					return;
				}
				if(wait_frame_ > 0)
				{
					wait_frame_ -= 1;
					return;
				}
				command_container_.ClearQueue();
				CpLuaTransitionEffect fade = system_.GetFadeObject();
				fade.FadeIn(system_.TransitionID);
				Owner.BattleUI.PreBattleUISetting(Owner.GetGameMain(), UnityEngine.UI.GraphicRaycaster.BlockingObjects.TwoD);

				SetUpCommandControlUI();
				command_container_.SendReadyBattle(system_.GetSpawnID(), self_, system_.WaveIndex);

				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}

			/// <summary>
			/// NODEF becomes TRANS, a normal start, which requests battle parameters. A LOSE
			/// received during setup becomes UNEXPECTED_ERROR with TimeOut and
			/// BATTLE_FINISH_RECIEVED, so later states treat the battle as already finished. Any
			/// non-TRANS result forces the result environment. The loading overlay is hidden on
			/// every path.
			/// </summary>
			public override void Exit()
			{
				base.Exit();
				
				int result = system_.GetBattleResult();
				
				if(result == CpBattleLuaSystem.BATTLERESULT_NODEF)
				{
					system_.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_TRANS);
				}
				else if(result == CpBattleLuaSystem.BATTLERESULT_LOSE)
				{
					Owner.battle_setting_.error_code_ = (int)ERRORCODE.TimeOut;
					Owner.battle_setting_.reason_     = (int)ERRORREASON.BATTLE_FINISH_RECIEVED;
					Owner.Setting.finish_with_error_ = true;
					system_.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR);
				}
				
				result = system_.GetBattleResult();

				bool isNormalFinish = (result == CpBattleLuaSystem.BATTLERESULT_TRANS);

				//ノーマル終了
				if(isNormalFinish)
				{
					command_container_.SendRequestBattleParam(self_);
				}
				
				if(!isNormalFinish)
				{
					SetForceResultEnvironment();
				}
				Owner.GetCommonLoading().Hide();
			}

			/// <summary>
			/// Skips members without a loader. The player's own user gets builder index 0 and the
			/// ENTER_STAGE entry; every other member gets the next builder index from the battle
			/// system. Each loader receives the shared containers plus the user id, type and faith.
			/// </summary>
			private void LoadPlayerMembers()
			{
				BattleCharaLoader loader;
				int index = 0;
				for(int i = 0; i < member_list_.Count; i++)
				{
					loader = system_.GetLoader(member_list_[i].UserId);
					if(loader == null)
					{
						continue;
					}
					index = 0;
					if(member_list_[i].UserId == self_)
					{
						//self は最初
						loader.EntryMode = BattleCharaLoader.Mode.ENTER_STAGE;
						index = 0;
					}
					else
					{
						index = Owner.battle_system_.GetBuilderIndex();
					}
					BattleCharaLoader.LoaderSetting setting = new BattleCharaLoader.LoaderSetting();
					setting.audio_container_ = Owner.audio_container_;
					setting.effect_container_ = Owner.effect_container_;
					setting.model_container_ = CpCharacterModelContainer.Instance;
					setting.motion_container_ = Owner.motion_container_;
					setting.system_ = Owner.battle_system_;
					setting.user_id_ = member_list_[i].UserId;
					setting.user_type_ = member_list_[i].PlayerType;
					setting.faith_id_ = member_list_[i].FaithId;
					setting.index_ = index;
					loader.Load(setting);
				}
			}

			/// <summary>
			/// Players count as loaded once the battle system holds no loaders.
			/// </summary>
			private bool IsPlayerLoaded()
			{
				return !system_.HasLoader();
			}
			
			/// <summary>
			/// Runs only in tutorials. Looks up the encounter id, wires event exceptions into the
			/// battle system, loads and initializes the event script, and sets the initialize flag
			/// to 0.
			/// </summary>
			private void SetUpBattleEvent()
			{
				if(!Owner.BattleSystem.IsTutorial()) return;

				TutorialEventData data = tutorial_event_lua_table_.Find(x => x.Key == Owner.BattleSessionResponse.EncountId);
				if(data == null) return;
				if(string.IsNullOrEmpty(data.Value)) return;

				event_.SetExceptionCallBack(Owner.BattleSystem.SetException);
				event_.LoadEvent(string.Format("Battle/Event/Datas/{0}.lua", data.Value));
				event_.InitEvent();
				event_.SetEventFlg((int)CpBattleLuaEventManager.EventFlgKey.Initialize,0);
			}
			
			/// <summary>
			/// Used when the battle ends during setup. The player's own character rejoins the
			/// player party with ATB 0, the battle UIs close and the enemies are hidden.
			/// </summary>
			private void SetForceResultEnvironment()
			{
				CpBattleCharaAccessor accesor = party_container_.GetCharacterByID(system_.GetSelfID(), true);
				if(accesor == null)
				{
					return;
				}
				system_.EnterParty(accesor, (int)TeamIndex.Player);
				accesor.GetParameter().SetAtbValue(0.0f);
				CloseUI(Owner.battle_ui_.GetEnemyStatusContainer());
				CloseUI(Owner.battle_ui_.GetCommandControl());
				CloseUI(Owner.battle_ui_.GetPlayerStatusContainer());
				party_container_.GetParty((int)TeamIndex.Enemy).SetShow(false);
			}
			
			private void CloseUI(CpBattleUIBase ui)
			{
				if(ui != null)
				{
					ui.Close();
				}
			}

			/// <summary>
			/// Returns the highest MonsterRank among the enemies, or 0 with no enemy party or no
			/// enemy parameters; ranks 1, 3 and 2 give 3. The caller passes this value as the BGM
			/// id to PlayBattleBGM.
			/// </summary>
			private int GetMonsterBGM()
			{
				CpBattleLuaPartyContainer.BattleParty party = party_container_.GetParty((int)TeamIndex.Enemy);
				if(party == null)
				{
					return 0;
				}

				int bgm_rank = 0;
				CpBattleCharaEnemyParameter enemy_parameter = null;
				CpBattleCharaAccessor[] member = party.GetMember();
				for(int i = 0, len = member.Length; i < len; ++i)
				{
					if(member[i] == null) continue;
					enemy_parameter = (member[i].GetParameter().GetBaseParameter() as CpBattleCharaEnemyParameter);
					if(enemy_parameter == null) continue;
					if(bgm_rank < enemy_parameter.MonsterRank)
					{
						bgm_rank = enemy_parameter.MonsterRank;
					}
				}
				return bgm_rank;
			}

			/// <summary>
			/// Skipped in tutorials. Otherwise it sends the spawn id and the visited actor list so
			/// the session players can compare loading state.
			/// </summary>
			private void SendCompareLodingRequest()
			{
				//バトルセッション接続中プレイヤー同士でロード完了チェック！
				if(!Owner.BattleSystem.IsTutorial())
				{
					CpPhotonServerRequest.OpCompareLoadingListRequest(system_.GetSpawnID(), Owner.BattleSessionResponse.VisitedActorList);
				}
			}

			//切断してバトルにこれてないメンバーの
			private void RemovePresetErrorMember(long playerid)
			{
				remove_list_.Add(playerid);
			}
			
			//コマンド選択
			private void SetUpCommandControlUI()
			{
				// If the mode is already ALL_ABILITY, OnChangeAutoBtn would ignore it as
				// unchanged. The handler is therefore called directly so the mode reaches the
				// server, and only then registered for later changes.
				CpBattleUICommandControl com = Owner.BattleUI.GetCommandControl();
				CpBattleCharaAccessor accessor = Owner.PartyContainer.GetCharacterByID(Owner.BattleSystem.GetSelfID(), true);
				if(com != null)
				{
					com.SetUp(accessor);
					com.AutoType = Owner.AutoType;
					if(com.AutoType == EnumDefine.AUTO_BATTLE_TYPE.COMMAND_ALL_ABILITY)
					{
						OnChangeAutoMode(EnumDefine.AUTO_BATTLE_TYPE.NONE, EnumDefine.AUTO_BATTLE_TYPE.COMMAND_ALL_ABILITY);
					}

					Owner.SetOnChangeAutoModeFunc(OnChangeAutoMode);
				}
			}

			/// <summary>
			/// Only changes into or out of ALL_ABILITY act. Entering disables pointer targeting,
			/// follows target changes and sends auto-on with the current selection. Leaving
			/// reverses this and sends auto-off with -1. Switching between NONE and COMMAND_FIGHT
			/// sends nothing.
			/// </summary>
			private void OnChangeAutoMode(EnumDefine.AUTO_BATTLE_TYPE before, EnumDefine.AUTO_BATTLE_TYPE after)
			{
				if(after == EnumDefine.AUTO_BATTLE_TYPE.COMMAND_ALL_ABILITY)
				{
					target_system_.EnablePointerEvent = false;
					target_system_.OnChangeTarget += AutoBattleTragetChange;

					// 起動直後SERVERクライアント陣営同期が取れていない可能性があるのでtargetは使用しない
					// 左辺が使用する。
					Owner.CommandContainerRes.SendAutoMode(self_, true, target_system_.GetSelectID());
				}
				else if(before == EnumDefine.AUTO_BATTLE_TYPE.COMMAND_ALL_ABILITY)
				{
					target_system_.EnablePointerEvent = true;
					target_system_.OnChangeTarget -= AutoBattleTragetChange;

					// 起動直後SERVERクライアント陣営同期が取れていない可能性があるのでtargetは使用しない
					// 左辺が使用する。
					Owner.CommandContainerRes.SendAutoMode(self_, false, -1);
				}
			}

			/// <summary>
			/// Reports each target change with the player's own ID while ALL_ABILITY is on.
			/// </summary>
			private void AutoBattleTragetChange(long userid)
			{
				Owner.CommandContainerRes.SendAutoTarget(self_, userid);
			}
		}

		//************************
		//	パーティー同期
		//************************
		private class CpBattleMainState_StartEnemyStatus : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Sends a request about every RequestInterval seconds until the battle system reports
			/// enemy status started or counter_ exceeds ReorderNum, then continues with NEXT or
			/// WAVE.
			/// </summary>
			private const int ReorderNum = 5;
			private const float RequestInterval = 1.0f;

			private CpBattleCommandContainer command_;
			private float timer_ = 0.0f;
			private int counter_ = 0;

			/// <summary>
			/// Only counter_ is reset; timer_ keeps its value from the previous visit.
			/// </summary>
			public override void Enter()
			{
				base.Enter();

				command_ = Owner.CommandContainerRes;
				counter_ = 0;
			}
			
			/// <summary>
			/// NEXT on the first pass of a battle leads to full player setup; WAVE on later passes
			/// leads to the wave restart.
			/// </summary>
			public override void Update()
			{
				base.Update();
				
				if(!UpdateRequestTime()) return;
				
				//要求が送られた後に次に遷移
				int request_id = !Owner.player_setup_complete_ ? (int)EVENT.NEXT : (int)EVENT.WAVE;
				Owner.battle_main_state_.SendEvent(request_id);
			}
			
			/// <summary>
			/// Marks the player side as set up for the rest of this battle, until the finish state
			/// clears it.
			/// </summary>
			public override void Exit()
			{
				Owner.player_setup_complete_ = true;
			}

			//全員の開始リクエストがタイムアウト又は全員準備完了して始めて次に行く
			//最初は間髪入れずリクエストを送る
			private bool UpdateRequestTime()
			{
				// Returns true right away when the server has reported ready or the counter is
				// used up. On the first visit timer_ starts at 0, so the countdown goes negative
				// at once and the first request is sent immediately; later requests follow
				// RequestInterval apart.
				if(Owner.BattleSystem.IsStartEnemyStatus()) return true;
				if(counter_ > ReorderNum) return true; //最大5回
				
				timer_ -= Time.deltaTime;
				if(timer_ >= 0.0f) return false;
				
				timer_ = RequestInterval;
				command_.SendStartEnemyStatus();
				counter_++;
				
				return false;
			}
		}
		
		//******************
		//　戦闘中
		//******************
		private class BattleMainState_Update : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Each frame advances commands, removals and party requests. When the result code
			/// reaches one of the handled outcomes, it sends the matching event.
			/// </summary>
			private CpBattleLuaSystem system_;				//それぞれのStateに参照変数保持
			private CpBattleLuaPartyContainer party_;
			private CpBattleCommandContainer command_;
			private CpBattleUITargetingContainer targeting_ui_;
			private CpBattleUI ui_;
			private long self_ = -1;
			private bool retire_;
			private CpFieldSceneFsm field_fsm_;
			/// <summary>
			/// Event ids picked by CheckResult. They are assigned in Enter, and -1 means no event.
			/// </summary>
			private int error_code_ = -1;
			private int lose_code_ = -1;
			private int win_code_ = -1;
			private int retire_coode_ = -1;
			private int wave_code_ = -1;

			/// <summary>
			/// Requires a field scene with a FieldInfoItem for the stopwatch unlock. Calls
			/// OnBattleStart and copies the TP object. Registers the back key only when no dummy
			/// server exists, starts the dummy server's update in tutorials, and sets up glow.
			/// </summary>
			public override void Enter()
			{
				base.Enter();

				var fsm = Owner;
				system_   = Owner.BattleSystem;	//それぞれのStateに参照変数保持
				party_    = Owner.PartyContainer;
				command_  = Owner.CommandContainerRes;
				targeting_ui_ = Owner.battle_ui_.GetUI<CpBattleUITargetingContainer>();
				
				field_fsm_ = GameObject.FindObjectOfType<CpFieldSceneFsm>();
				if(field_fsm_ != null) {
					field_fsm_.FieldInfoItem.StopWatchUnLock();
				}

				ui_   = Owner.battle_ui_;

				self_ = system_.GetSelfID();

				retire_ = false;
				system_.OnBattleStart();
				Owner.battle_setting_.user_tp_ = system_.UserTp;

				error_code_ = (int)EVENT.GOFINISH;
				lose_code_  = (int)EVENT.GORESULT;
				win_code_   = (int)EVENT.NEXT;
				retire_coode_ = (int)EVENT.RETIRE;
				wave_code_ = (int)EVENT.WAVE;

				if(fsm != null && Owner.dummy_server_ == null)
				{
					fsm.SetOnPressBackKeyCallback(system_.InBattleBackKeyCallBack, false);
				}
				if (Owner.dummy_server_!=null) {
					Owner.dummy_server_.OnUpdateEnter ();
				}

				Owner.SetupGlowScene();
			}

			/// <summary>
			/// Per frame, in order: a retire flag turns into RETIRE; queued commands run; members
			/// marked for removal lose their abilities and leave; party requests update and feed
			/// the dummy server. The result is checked last, so a result set during this frame
			/// causes a transition in this same frame.
			/// </summary>
			public override void Update()
			{
				base.Update();
				retire_ = system_.GetRetire();
				if(retire_)
				{
					system_.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_RETIRE);
				}
				command_.UpdateCommandQueue();
				RemoveCharacter();
				bool has_request = party_.UpdateRequest(false);
				if(Owner.dummy_server_ != null)
				{
					Owner.dummy_server_.UpdateCharacter (has_request);
				}
				CheckResult();
			}

			/// <summary>
			/// Removes the back-key and option callbacks and restores the player's own character.
			/// Unless the result is CONTINUE, reserve members are removed and loading stops; on
			/// CONTINUE they stay for the wave restart.
			/// </summary>
			public override void Exit()
			{
				base.Exit();
				var fsm = Owner;
				if(fsm != null)
				{
					fsm.SetOnPressBackKeyCallback(null, false);
				}
				system_.OnClickOptionCloseButton(false);
				Owner.GetHeader().SetOptionBtnCallback(null);
				SetForceResultEnvironment();
				if(system_.GetBattleResult() != CpBattleLuaSystem.BATTLERESULT_CONTINUE)
				{
					RemoveReserveCharacter();
					system_.LoadingPermit = false;
					system_.ResetLoader();
				}
			}

			/// <summary>
			/// IDs not found in the party are skipped. Abilities are removed before the member
			/// itself.
			/// </summary>
			private void RemoveCharacter()
			{
				long[] member_list = party_.GetRemoveMember();
				if(member_list == null)
				{
					return;
				}
				CpBattleCharaAccessor member = null;
				for(int i = 0; i < member_list.Length; i++)
				{
					member = party_.GetCharacterByID(member_list[i], true);
					if(member == null)
					{
						continue;
					}
					system_.RemoveUserAbility(member.GetID());
					party_.RemoveMember(member);
				}
			}

			private void RemoveReserveCharacter()
			{
				CpBattleCharaAccessor[] member_list = party_.GetReserveMemberList();
				if(member_list == null)
				{
					return;
				}
				for(int i = 0; i < member_list.Length; i++)
				{
					if(member_list[i] == null) continue;
					party_.RemoveMember(member_list[i]);

				}
			}
	
			/// <summary>
			/// RETIRE and RETIRE_INGORE send RETIRE (to Finish), UNEXPECTED_ERROR sends GOFINISH
			/// (to ErrorPop), LOSE sends GORESULT (to Result), WIN sends NEXT (to Save), and
			/// CONTINUE sends WAVE (to the interval). Any other code, such as TRANS while fighting,
			/// leaves detect at -1 and the fight goes on.
			/// </summary>
			private void CheckResult()
			{
				int result = system_.GetBattleResult();
				int detect = -1;
				switch(result)
				{
				case CpBattleLuaSystem.BATTLERESULT_RETIRE:
				case CpBattleLuaSystem.BATTLERESULT_RETIRE_INGORE:
					detect = retire_coode_;
					break;
				case CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR:
					detect = error_code_;
					break;
				case CpBattleLuaSystem.BATTLERESULT_LOSE:
					detect = lose_code_;
					break;
				case CpBattleLuaSystem.BATTLERESULT_WIN:
					detect = win_code_;
					break;
				case CpBattleLuaSystem.BATTLERESULT_CONTINUE:
					detect = wave_code_;
					break;
				}
				if(detect != -1)
				{
					SetUpResultSetting(result);
					Owner.battle_main_state_.SendEvent(detect);
				}
			}

			/// <summary>
			/// Runs before the event is sent. Win, lose and both retire results fade the BGM over 1
			/// s. A loss also closes the status and command UI, and a retire sends removal of the
			/// player's own character. UNEXPECTED_ERROR leaves the BGM for the error popup to stop.
			/// </summary>
			private void SetUpResultSetting(int result)
			{
				switch(result)
				{
				case CpBattleLuaSystem.BATTLERESULT_WIN:
					StopBGM(1.0f);
					break;
				case CpBattleLuaSystem.BATTLERESULT_LOSE:
					StopBGM(1.0f);
					GameOverUISetting();
					break;
				case CpBattleLuaSystem.BATTLERESULT_RETIRE:
					StopBGM(1.0f);
					command_.SendRemove(self_);
					break;
				case CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR:
					break;
				case CpBattleLuaSystem.BATTLERESULT_RETIRE_INGORE:
					StopBGM(1.0f);
					break;
				}
			}

			/// <summary>
			/// When disable_battle_bgm_ is 1, no battle BGM was ever started, so the field BGM that
			/// kept playing is stopped instead.
			/// </summary>
			private void StopBGM(float fade)
			{
				if(Owner.disable_battle_bgm_ != 1)
				{
					system_.StopBGM(fade);
				}
				else if(field_fsm_ != null && field_fsm_.BGM != null)
				{
					field_fsm_.BGM.Stop (fade);
				}
			}

			private void GameOverUISetting()
			{
				// ゲームオーバー時UIを非表示にする
				CpBattleUIPlayerStatusContainer player_status = ui_.GetPlayerStatusContainer();
				CpBattleUIEnemyStatusContainer enemy_status = ui_.GetEnemyStatusContainer();
				CpBattleUICommandControl com = ui_.GetCommandControl();
				if(player_status != null)
				{
					player_status.Close();
				}
				if(enemy_status != null)
				{
					enemy_status.Close();
				}
				if(com != null)
				{
					com.Close();
				}
			}
			/// <summary>
			/// Unlike the setup-time variant, this keeps the enemy party and enemy status UI and
			/// resets the targeting UI.
			/// </summary>
			private void SetForceResultEnvironment()
			{
				
				CpBattleCharaAccessor accesor = party_.GetCharacterByID(system_.GetSelfID(), true);
				if(accesor == null)
				{
					return;
				}
				system_.EnterParty(accesor, (int)TeamIndex.Player);
				accesor.GetParameter().SetAtbValue(0.0f);
				CloseUI(Owner.battle_ui_.GetCommandControl());
				CloseUI(Owner.battle_ui_.GetPlayerStatusContainer());
				if(targeting_ui_ != null)
				{
					targeting_ui_.Reset();
				}
			}

			private void CloseUI(CpBattleUIBase ui)
			{
				if(ui != null)
				{
					ui.Close();
				}
			}
		}

		//************************
		//	プレイヤー読み込み
		//************************ 
		private class BattleMainState_WaveReStartPlayer : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// On later waves, reuses the reserve characters instead of loading new ones. Enter
			/// re-registers them, and Update finishes in a single frame.
			/// </summary>
			private CpBattleLuaSystem system_;				//それぞれのStateに参照変数保持
			private CpBattleCommandContainer command_container_;
			private CpBattleLuaPartyContainer party_container_;
			private CpBattleCamera camera_;
			private long self_ = -1;

			/// <summary>
			/// Uses the same BGM and camera preparation as full player setup. Glow is set up only
			/// when Camera.main exists.
			/// </summary>
			public override void Enter()
			{
				system_ = Owner.BattleSystem;
				command_container_ = Owner.CommandContainerRes;
				party_container_ = Owner.PartyContainer;
				camera_ = Owner.camera_;
				self_ = system_.GetSelfID();

				int bgm_id = GetMonsterBGM();
				if(Owner.disable_battle_bgm_ != 1)
				{
					system_.PlayBattleBGM(bgm_id, 0.0f);
				}
				
				system_.SetCameraPlace(camera_);

				camera_.UpdateDefaultTransform();

				ResetPlayer();
				CpBattleSceneFsm fsm = Owner;
				Camera camera = Camera.main;
				if(camera != null)
				{
					fsm.SetupGlowCamera(camera);
					fsm.SetupGlowScene();
				}
			}

			/// <summary>
			/// Handles the result exactly as SetUpPlayer's Exit does.
			/// </summary>
			public override void Exit()
			{
				int result = system_.GetBattleResult();
				if(result == CpBattleLuaSystem.BATTLERESULT_NODEF)
				{
					system_.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_TRANS);
				}
				else if(result == CpBattleLuaSystem.BATTLERESULT_LOSE)
				{
					Owner.battle_setting_.error_code_ = (int)ERRORCODE.TimeOut;
					Owner.battle_setting_.reason_     = (int)ERRORREASON.BATTLE_FINISH_RECIEVED;
					Owner.Setting.finish_with_error_ = true;
					system_.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR);
				}
				result = system_.GetBattleResult();
				
				bool isNormalFinish = (result == CpBattleLuaSystem.BATTLERESULT_TRANS);
				//ノーマル終了
				if(isNormalFinish)
				{
					command_container_.SendRequestBattleParam(self_);
				}
				
				if(!isNormalFinish)
				{
					SetForceResultEnvironment();
				}
				Owner.GetCommonLoading().Hide();
			}

			/// <summary>
			/// Finishes on its first update: clears the queue, fades in, sets up the command UI,
			/// sends SendReadyBattle with the current wave index, then sends NEXT.
			/// </summary>
			public override void Update()
			{
				command_container_.ClearQueue();
				CpLuaTransitionEffect fade = system_.GetFadeObject();
				fade.FadeIn(system_.TransitionID);
				SetUpCommandControlUI();
				command_container_.SendReadyBattle(system_.GetSpawnID(), self_, system_.WaveIndex);

				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}
			
			/// <summary>
			/// Same rank rule as SetUpPlayer: the highest enemy MonsterRank, or 0 without enemies.
			/// </summary>
			private int GetMonsterBGM()
			{
				CpBattleLuaPartyContainer.BattleParty party = party_container_.GetParty((int)TeamIndex.Enemy);
				if(party == null)
				{
					return 0;
				}

				int bgm_rank = 0;
				CpBattleCharaEnemyParameter enemy_parameter = null;
				CpBattleCharaAccessor[] member = party.GetMember();
				for(int i = 0, len = member.Length; i < len; ++i)
				{
					if(member[i] == null) continue;
					enemy_parameter = (member[i].GetParameter().GetBaseParameter() as CpBattleCharaEnemyParameter);
					if(enemy_parameter == null) continue;
					if(bgm_rank < enemy_parameter.MonsterRank)
					{
						bgm_rank = enemy_parameter.MonsterRank;
					}
				}
				return bgm_rank;
			}

			//キャラクターのリセット処理
			private void ResetPlayer()
			{
				// Each non-null reserve member gets a new BattleCharaLoader component on the
				// battle system's GameObject. Members enter with DIRECT, except the player's own
				// character, which uses ENTER_STAGE. The model control is rebound before
				// registration.
				CpBattleCharaAccessor[] member_list = party_container_.GetReserveMemberList();
				if(member_list == null)
				{
					return;
				}
				CpBattleCharaAccessor accessor = null;

				BattleCharaLoader loader;
				for(int i = 0; i < member_list.Length; i++)
				{
					accessor = member_list[i];
					if(accessor == null) continue;
					loader = system_.gameObject.AddComponent<BattleCharaLoader>();
					loader.Accessor = accessor;
					loader.EntryMode = BattleCharaLoader.Mode.DIRECT;
					accessor.GetModelControl().Rebind();
					if(accessor.GetID() == self_)
					{
						loader.EntryMode = BattleCharaLoader.Mode.ENTER_STAGE;
					}
					//戦闘メンバーにセットする
					system_.RegistCharacter(loader);
				}
			}

			/// <summary>
			/// Same as the setup-time variant: the player's own character rejoins with ATB 0, all
			/// battle UIs close and the enemies are hidden.
			/// </summary>
			private void SetForceResultEnvironment()
			{
				CpBattleCharaAccessor accesor = party_container_.GetCharacterByID(system_.GetSelfID(), true);
				if(accesor == null)
				{
					return;
				}
				system_.EnterParty(accesor, (int)TeamIndex.Player);
				accesor.GetParameter().SetAtbValue(0.0f);
				CloseUI(Owner.battle_ui_.GetEnemyStatusContainer());
				CloseUI(Owner.battle_ui_.GetCommandControl());
				CloseUI(Owner.battle_ui_.GetPlayerStatusContainer());
				party_container_.GetParty((int)TeamIndex.Enemy).SetShow(false);
			}
			
			private void CloseUI(CpBattleUIBase ui)
			{
				if(ui != null)
				{
					ui.Close();
				}
			}
			
			//コマンド選択
			private void SetUpCommandControlUI()
			{
				// Only prepares the UI for the player's own character. The auto-mode handler
				// registered by SetUpPlayer stays in place, since only Finish clears it.
				CpBattleUICommandControl com = Owner.BattleUI.GetCommandControl();
				CpBattleCharaAccessor accessor = Owner.PartyContainer.GetCharacterByID(Owner.BattleSystem.GetSelfID(), true);
				if(com != null)
				{
					com.SetUp(accessor);
				}
			}
		}

		// ウエーブ終了待機
		private class BattleWaveState_BattleFinishInterval : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Pause of 2 s after a wave win, before the wave change visuals start.
			/// </summary>
			private float timer_ = 0.0f;

			public override void Enter()
			{
				// 次のウエーブへ進む演出までのインターバル
				timer_ = 2.0f;
			}

			public override void Update()
			{
				timer_ -= Time.deltaTime;
				if(timer_ > 0.0f) return;
				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}
		}

		//************************************
		//　ウエーブ間待ち時間　(ウエーブ切り替え演出終了待ち)
		//******************** ****************
		private class BattleWaveState_PreNext : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Opens the chain UI with the next enemy's sprite and the next wave number, fades out,
			/// then waits until the chain UI stops playing.
			/// </summary>
			private CpBattleUIChainCount chian_ui_;

			/// <summary>
			/// WaveIndex + 2 is the 1-based number of the next wave, so index 0 shows 2. Without a
			/// battle system nothing opens and no fade runs; Update then continues as soon as the
			/// chain UI is missing or idle.
			/// </summary>
			public override void Enter()
			{
                CpBattleLuaSystem bls = Owner.BattleSystem;
				UnityEngine.Sprite next = GetChainNextSprite();
				chian_ui_ = Owner.BattleUI.GetChainCount();

                if(bls == null) return;

				if(chian_ui_ != null)
				{
					chian_ui_.SetSprit(next);
					chian_ui_.ChangCurrentWave(bls.WaveIndex + 2);
					chian_ui_.Open();
				}

                CpLuaTransitionEffect fade = bls.GetFadeObject();
				fade.FadeOut(0);
			}

			public override void Update()
			{
				//ビジュアル待ち
				if(chian_ui_ != null &&chian_ui_.IsPlay()) return;

				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}
			
			/// <summary>
			/// The sprite name is the thumbnail's file name without directory or extension, so
			/// "Icons/boss_01.png" gives "boss_01". Returns null without a sprite manager, with
			/// group 0, or with an empty path.
			/// </summary>
			private UnityEngine.Sprite GetChainNextSprite()
			{
				CpSpriteManager sprite_manager = GameObject.FindObjectOfType<CpSpriteManager>();
				if(sprite_manager == null) return null;
				EnemyChainBattleTable.EnemyChainBattleData data = Owner.encount_data_accessor_.NextChainData;
				if(data.EnemyChainBattleGroup == 0) {
					return null;
				}
				if(string.IsNullOrEmpty(data.EnemeyThumbnailImgPath)) {
					return null;
				}
				string sprite_name = System.IO.Path.GetFileNameWithoutExtension(data.EnemeyThumbnailImgPath);
				return sprite_manager.GetSprite(sprite_name);
			}

		}


		//************************
		//	WAVEコピー
		//************************ 
		private class BattleWaveState_Ready : CpBattleMainState.CpStateBase
		{
			/// <summary>
			/// Clears the finished wave and goes to Sync within Enter. Enemies are removed and
			/// their models returned; players move to reserve with reset status. Then the wave
			/// counter advances.
			/// </summary>
			private CpBattleLuaSystem system_;				
			private int result_ = -1;
			private CpBattleUIPlayerStatusContainer player_status_container_;
			private CpBattleUIBossEnemyStatus boss_enemy_status_;


			public override void Enter()
			{
				system_ = Owner.BattleSystem;
				result_ = Owner.BattleSystem.GetBattleResult();
				player_status_container_ = Owner.BattleUI.GetUI<CpBattleUIPlayerStatusContainer>();
				boss_enemy_status_ = Owner.BattleUI.BattleUIBossEnemyStatus;

				Owner.tresure_creator_.Reset();

				ResetEnemyData();
				ResetPlayerData();

				// The result goes back to NODEF, except RETIRE_INGORE and UNEXPECTED_ERROR, which
				// are kept so Sync can send RETIRE or GOFINISH.
				if(result_ != CpBattleLuaSystem.BATTLERESULT_RETIRE_INGORE
					&& result_ != CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR)
				{
					Owner.BattleSystem.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_NODEF);
				}

				system_.AddWave();
				Owner.BattleSystem.ForceExcuteUsingAbility();
				
				if(boss_enemy_status_ != null)
				{
					boss_enemy_status_.Disable(true);
				}
				// Cleared so that the enemy-status sync waits for a fresh server report on the
				// next wave.
				Owner.BattleSystem.SetStartEnemyStatus(false);

                Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}
			
			/// <summary>
			/// For each enemy, removes its abilities, then the member, then returns its model to
			/// the enemy model container. It also restores the party's show flag and clears the
			/// boss event name.
			/// </summary>
			private void ResetEnemyData()
			{
				CpBattleLuaPartyContainer.BattleParty party = Owner.PartyContainer.GetParty((int)TeamIndex.Enemy);
				CpBattleLuaSystem system = Owner.BattleSystem;
				if(party == null || system == null)
				{
					return;
				}
				CpBattleCharaAccessor[] member = party.GetMember();
				CpBattleCharaModelControl mc = null;
				for(int i = 0, len = member.Length; i < len; ++i)
				{
					if(member[i] == null) continue;
					system.RemoveUserAbility(member[i].GetID());
					Owner.PartyContainer.RemoveMember(member[i]);
					mc = member[i].GetModelControl();
					if(mc != null)
					{
						system_.EnemyModelContainer.ReturnModel(mc.GetModel());
					}
				}

				party.SetShow(true);
				if(boss_enemy_status_!=null)
				{
					boss_enemy_status_.ClearUseBattleEventEnemyName();
				}
			}
			
			/// <summary>
			/// Players are kept as reserve members for WaveReStartPlayer. Their status is reset
			/// with ResetStatus(true), pending requests are cleared, and they leave the status UI
			/// before the party is emptied.
			/// </summary>
			private void ResetPlayerData()
			{
				CpBattleLuaPartyContainer party_container = Owner.PartyContainer;
				CpBattleLuaPartyContainer.BattleParty party = Owner.PartyContainer.GetParty((int)TeamIndex.Player);
				CpBattleLuaSystem system = Owner.BattleSystem;
				CpBattleCharaStatus status = null;
				if(party == null || system == null)
				{
					return;
				}
				CpBattleCharaAccessor[] member = party.GetMember();
				for(int i = 0, len = member.Length; i < len; ++i)
				{
					if(member[i] == null) continue;
					status = member[i].GetStatus();
					if(status != null)
					{
						status.ResetStatus(true);
					}
					member[i].ClearRequest();
					party_container.AddReserveMember(member[i]);
					if(player_status_container_ != null)
					{
						player_status_container_.Remove(member[i]);
					}
				}
				party.Reset();
				CpBattleCharaAccessor[] test = party_container.GetReserveMemberList();
			}
		}

		private class BattleWaveState_Sync : CpBattleMainState.CpStateBase
		{
			private CpBattleLuaSystem system_;
			
			/// <summary>
			/// Tells the server this client is ready for the next wave and shows the loading
			/// overlay until the state is left.
			/// </summary>
			public override void Enter()
			{
				system_ = Owner.BattleSystem;
				long self_id = system_.GetSelfID();
				int spawn_id = system_.GetSpawnID();
				CpPhotonServerRequest.OpWaveBattleStartReady(spawn_id, self_id);
				Owner.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Communicating);
			}

			/// <summary>
			/// Consumes the WaveEvent flag once and sends WAVESTART. An error result goes to the
			/// popup, and RETIRE_INGORE goes to Finish.
			/// </summary>
			public override void Update()
			{
				if(system_.WaveEvent)
				{
					system_.WaveEvent = false;
					Owner.battle_main_state_.SendEvent((int)EVENT.WAVESTART);
				}

				int result = system_.GetBattleResult();
				if(result == CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR)
				{
					Owner.battle_main_state_.SendEvent((int)EVENT.GOFINISH);
				}
				if(result == CpBattleLuaSystem.BATTLERESULT_RETIRE_INGORE)
				{
					Owner.battle_main_state_.SendEvent((int)EVENT.RETIRE);
				}
		   }

		   public override void Exit()
		   {
				Owner.GetCommonLoading().Hide();
		   }
		}

		//*******************
		//	戦闘初期化
		//*******************
		
		private class InitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// One-time scene setup, followed by a gated wait until the UI, camera, control UI,
			/// Photon view and resources are ready.
			/// </summary>
			private CpBattleUI ui_;

			private bool set_player_cotnrol_ = false;

			private CpBattleSceneFsm parent_fsm_;

			private CpBattleSpriteManager sprite_manager_;

			private CpMasterData master_data_;

			private CpBattleUICommandControl control_ = null;
			
			private static readonly int COMMON_EFFECT_PATHID = 15;
			
			private CpBattleCamera camera_;
			private CpBattleLuaMotionContainer motion_container_;
			private CpBattleEffectContainer effect_container_;

			private CpBattleFieldSelector field_selector_;

			public override void Enter()
			{
				base.Enter();

				parent_fsm_ = Owner as CpBattleSceneFsm;

				CpFieldSceneFsm field_fsm = GameObject.FindObjectOfType<CpFieldSceneFsm>();
				parent_fsm_.is_tutorial_ = (field_fsm != null) ? field_fsm.IsTutorial : false;

				// StartParameter is cast to the field model Transform. Root stays hidden until
				// IdleState.Exit shows it.
				parent_fsm_.SetBattleField(parent_fsm_.StartParameter as Transform);
				if(parent_fsm_.Root != null)
				{
					parent_fsm_.Root.gameObject.SetActive(false);
				}
				camera_ = parent_fsm_.camera_;
				motion_container_ = parent_fsm_.motion_container_;
				effect_container_ = parent_fsm_.effect_container_;
				field_selector_ = parent_fsm_.GetComponent<CpBattleFieldSelector>();

				// Must run before the BattleUI binding below; otherwise DefineLuaParam drops that
				// binding.
				parent_fsm_.SetUpLuaThread();

				master_data_ = parent_fsm_.GetMasterData();
				CpCanvas canvas = parent_fsm_.GetBattleCanvas();
				parent_fsm_.event_manager_.Canvas = canvas;
				// The UI instance goes under Root with an identity local transform. Without
				// ui_prefab_, ui_ stays null and Update never passes its first gate.
				if(parent_fsm_.ui_prefab_ != null)
				{

					ui_ = Object.Instantiate<CpBattleUI>(parent_fsm_.ui_prefab_);
					ui_.Canvas = parent_fsm_.GetBattleCanvas();
					ui_.transform.parent = parent_fsm_.Root;
					ui_.transform.localPosition = Vector3.zero;
					ui_.transform.localRotation = Quaternion.identity;
					ui_.transform.localScale    = Vector3.one;
					ui_.Init(parent_fsm_.GetHeader(), parent_fsm_.GetFooter(), parent_fsm_.GetForeGroundCanvas());
					//スプライト情報の格納
					sprite_manager_ = ui_.GetComponent<CpBattleSpriteManager>();
					if(sprite_manager_ != null)
					{
						sprite_manager_.MasterData = master_data_;
					}

					CpBattleUIDialogControl dialog = ui_.DialogControl;
					
					if(dialog != null) {
						dialog.SetUp(parent_fsm_);
					}

					CpBattleUIChainCount chain_count = ui_.GetChainCount();
					if(chain_count != null)
					{
						chain_count.Close();
					}

				}

				parent_fsm_.DefineLuaParam<CpBattleUI>("BattleUI", ui_);
				parent_fsm_.BattleUI = ui_;
				// Row 0 of the path table gives the base path for characters and the camera, and
				// row 1 the path for fields, so the table needs at least two rows.
				List<BattleSystemPathTable.BattleSystemPathData> data_list = master_data_.BattleSystemPathTable.GetAllData;
				string character_base_path = data_list[0].Path;
				string camera_base_path    = data_list[0].Path;
				string field_base_path     = data_list[1].Path;
				camera_.BasePath = camera_base_path;
				motion_container_.BasePath = character_base_path;
				field_selector_.BasePath = field_base_path;
									
				int map_asset_id = GetFieldMapAssetID();
				SetUpBattleFieldPlaceData(map_asset_id);
				LoadJobIcon();
				LoadEncountBossIcon(map_asset_id);
				LoadFaithIcon();
				LoadStatusSprite();
				//キャラクターのモーションリソース読み込み開始
				motion_container_.Initialize();
				LoadCommonEffect();
					  
				// Reads the world dungeon's BGM entry. NonBattleBgm sets the disable flag, three
				// battle BGM names go into slots 0, 1 and 2, and the result BGM, game-over BGM and
				// two sound effects are cached.
				int bgm_id = 0;
				bgm_id = parent_fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.BgmId;

				BgmTable.BgmData bgm_info = master_data_.GetBgmInfo(bgm_id);
				parent_fsm_.disable_battle_bgm_ = bgm_info.NonBattleBgm;

				string bgm_name = master_data_.GetBattleBgmName(bgm_id);
				parent_fsm_.audio_container_.ResistBattleBgm(0, bgm_name);	//Common
				bgm_name = master_data_.GetNMBgmName(bgm_id);
				parent_fsm_.audio_container_.ResistBattleBgm(1, bgm_name);	// Monster
				bgm_name = master_data_.GetBossBgmName(bgm_id);
				parent_fsm_.audio_container_.ResistBattleBgm(2, bgm_name);	// Boss

				parent_fsm_.audio_container_.LoadAudio(CpSoundEnum.kBattleResultBgmId, false, CpSoundEnum.kCategory_Bgm, CpBattleAudioContainer.SaveMode.Cache, 0.0f, 1);
				parent_fsm_.audio_container_.LoadAudio(CpSoundEnum.kGameOverBgmId, false, CpSoundEnum.kCategory_Bgm, CpBattleAudioContainer.SaveMode.Cache, 0.0f, 1);
				parent_fsm_.audio_container_.LoadAudio(CpSoundEnum.kSe_AtbFinishId, false, CpSoundEnum.kCategory_SE, CpBattleAudioContainer.SaveMode.Cache, 0.0f, 1);
				parent_fsm_.audio_container_.LoadAudio(CpSoundEnum.kSe_BossDeadId, false, CpSoundEnum.kCategory_SE, CpBattleAudioContainer.SaveMode.Cache, 0.0f, 1);
		   
				// SetUpBattleMainState runs last, so the inner machine exists before IdleState
				// starts updating it.
				InitSystem();
				parent_fsm_.SetUpBattleMainState();
			}

			public override void Exit()
			{
				// Adds the character updater component and registers it with the party, plus the
				// control UI's finish-action callback. References are dropped because this state
				// is not entered again.
				CpBattleCharaUpdater ctrl = parent_fsm_.gameObject.AddComponent<CpBattleCharaUpdater>();

				parent_fsm_.PartyContainer.Updater = ctrl;	//登録
				if(control_ != null)
				{
					parent_fsm_.PartyContainer.AddFinishActionFunc(control_.OnFinishAction); // 行動終了後にコールバックされる関数を登録
				}
				ui_                 = null;
				set_player_cotnrol_ = false;
				parent_fsm_         = null;
				sprite_manager_     = null;
				master_data_        = null;
			}
			/// <summary>
			/// 更新処理
			/// </summary>
			public override void Update()
			{
				// Each gate returns and retries on the next frame. Control binding needs ui_, and
				// the Photon view must exist before the command container is initialized. Once
				// every gate passes, party callbacks are attached and NEXT moves on to Idle.
				base.Update();
				//UIがnullの場合は
				if(ui_ == null)
				{
					return;  
				}
				//カメラのキャッシュが作成できていない場合には
				if(!ui_.SetBattleCamera(parent_fsm_.camera_))
				{
					return;  
				}
				if(!IsSetupUIPlayerControl())
				{
					return;  
				}
				if(!IsSetupPhotonView())
				{
					return;
				}
				if(camera_.IsLoading)
				{
					return;    
				}
				if(motion_container_.IsLoading)
				{
					return;
				}
				
				if(field_selector_.IsLoading)
				{
					return;
				}
				
				SetupPartyContainerCallBack();
				parent_fsm_.CommandContainerRes.InitliazeCommandClass(parent_fsm_.BattleSystem);
				Owner.SendEvent((int)EVENT.NEXT, null);
			}
			
			/// <summary>
			/// Binds the command control to Lua as "UIPlayerControl" once; later calls return true
			/// at once.
			/// </summary>
			private bool IsSetupUIPlayerControl()
			{
				if(set_player_cotnrol_)
				{
					return true;  
				}
					
				control_ = ui_.GetUI<CpBattleUICommandControl>();
				if(control_ == null)
				{
					return false;  
				}
				parent_fsm_.DefineLuaParam<CpBattleUICommandControl>("UIPlayerControl", control_);
				set_player_cotnrol_ = true;
					
				return true;
			}
			/// <summary>
			/// Copies the Photon view from BattleSceneInfo into both the battle system and the
			/// command container. Returns false until that view exists.
			/// </summary>
			private bool IsSetupPhotonView()
			{
				if(parent_fsm_.BattleSystem.PhotonView != null)
				{
					return true;  
				}
				CpGameMain game_main = parent_fsm_.GetGameMain();
				if(game_main == null)
				{
					return false;  
				}

				parent_fsm_.BattleSystem.PhotonView = game_main.BattleSceneInfo.PhotonView;
				parent_fsm_.CommandContainerRes.PhotonView = game_main.BattleSceneInfo.PhotonView;
				if(parent_fsm_.BattleSystem.PhotonView == null)
				{
					return false;  
				}
				return true;
			}
			
			/// <summary>
			/// Loads the guest faith thumbnail and the thumbnails of the field manager's faiths.
			/// Entries with UserFaithId 0 are skipped, and nothing loads without a sprite manager.
			/// </summary>
			public void LoadFaithIcon()
			{
				if(sprite_manager_ == null)
				{
					return;
				}

				int faith_guest_id = parent_fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.FaithGuestId;
				FaithGuestTable.FaithGuestData faith_guest_data = FaithGuestTablePeer.GetData(faith_guest_id);
				if(!string.IsNullOrEmpty(faith_guest_data.SmallThumbPath))
				{
					sprite_manager_.Load(faith_guest_data.SmallThumbPath);
				}
				CpFieldManager field_manager = GameObject.FindObjectOfType<CpFieldManager>();
				if(field_manager != null)
				{
					FaithTable.FaithData faith_data = null;
					foreach(FaithInfo info in field_manager.FaithInfoList)
					{
						if(info.UserFaithId == 0) continue;
						faith_data = FaithTablePeer.GetData(info.FaithId);
						if(!string.IsNullOrEmpty(faith_data.SmallThumbPath))
						{
							sprite_manager_.Load(faith_data.SmallThumbPath);
						}
					}
				}
			}
			
			/// <summary>
			/// Loads icons only for ailment groups that have a non-zero IconShow and a path.
			/// </summary>
			public void LoadStatusSprite()
			{
				if(sprite_manager_ == null)
				{
					return;
				}
				string path = string.Empty;
				
				List<StatusAilmentGroupTable.StatusAilmentGroupData> ailment_list = master_data_.StatusAilmentGroupTable.GetAllData;
				for(int i = 0; i < ailment_list.Count; i++)
				{
					if(ailment_list[i].IconShow == 0) continue; // UI非表示対象
					path = ailment_list[i].IconPath.ToString();
					if(string.IsNullOrEmpty(path)) continue;
									
					sprite_manager_.Load(path);
				}
			}
			
			/// <summary>
			/// Loads every job's small thumbnail that has a non-empty path.
			/// </summary>
			public void LoadJobIcon()
			{
				if(sprite_manager_ == null)
				{
					return;
				}
				//読み込み先からジョブのデータを取ってくる
				List<JobTable.JobData> job_list = master_data_.JobTable.GetAllData;
				string path = string.Empty;
				for(int i = 0; i < job_list.Count; i++)
				{
					path = job_list[i].ThumbSmallPath;
					if(string.IsNullOrEmpty(path)) continue;
					
					sprite_manager_.Load(path);
				}
			}
			
			//敵のアイコンを読み込む
			//フィールド情報から読み込むアイコン種別を判定する。
			public void LoadEncountBossIcon(int field_map_asset_id)
			{
				// Loads boss icons for the map; -1 is passed through when the map is unknown.
				if(sprite_manager_ == null)
				{
					return;
				}
				sprite_manager_.LoadEncountBossEnemyIcon(field_map_asset_id);
			}
			
			/// <summary>
			/// Loads every common effect path; does nothing when the table is missing.
			/// </summary>
			private void LoadCommonEffect()
			{
				if(master_data_.BattleCommonEffectTable == null) return;
				List<BattleCommonEffectTable.BattleCommonEffectData> data_list = master_data_.BattleCommonEffectTable.GetAllData;
				for(int i = 0, len = data_list.Count; i < len; ++i) {
					effect_container_.Load(data_list[i].Path, true);
				}
			}
			
			/// <summary>
			/// InitState runs once per scene object, so these handlers are added once. Adding a
			/// member registers its collider for targeting. Removing a member removes the collider,
			/// returns the model and drops the member from the status UI.
			/// </summary>
			private void SetupPartyContainerCallBack()
			{
				parent_fsm_.PartyContainer.OnAddMember += parent_fsm_.target_system_.AddCollider;

				CpBattleUIPlayerStatusContainer player_status = ui_.GetUI<CpBattleUIPlayerStatusContainer>();
				
				parent_fsm_.PartyContainer.OnRemoveMember += parent_fsm_.target_system_.RemoveCollider;
				parent_fsm_.PartyContainer.OnRemoveMember += parent_fsm_.BattleSystem.ReturnModel;
				parent_fsm_.PartyContainer.OnRemoveMember += player_status.Remove;
			}

			/// <summary>
			/// Loads the system Lua into the main thread and roots the parties at "Stage". Creates
			/// the Player and Enemy parties, preloads the six win camera clips that StartWin picks
			/// from, and attaches the battle canvas to the UI camera.
			/// </summary>
			private void InitSystem()
			{
				//Abilityなどを登録したファイルをLoadする 初期化Lua
				parent_fsm_.BattleSystem.SetupSystemLua("Battle/System/SystemMethod.lua", parent_fsm_.main_thread_);													
				parent_fsm_.PartyContainer.SetRoot("Stage");
				parent_fsm_.PartyContainer.AddParty((int)TeamIndex.Player);
				parent_fsm_.PartyContainer.AddParty((int)TeamIndex.Enemy);
				parent_fsm_.camera_.LoadResource("Camera_Win_00.anim");
				parent_fsm_.camera_.LoadResource("Camera_Win_01.anim");
				parent_fsm_.camera_.LoadResource("Camera_Win_02.anim");
				parent_fsm_.camera_.LoadResource("Camera_Win_03.anim");
				parent_fsm_.camera_.LoadResource("Camera_Win_04.anim");
				parent_fsm_.camera_.LoadResource("Camera_Win_05.anim");
				parent_fsm_.SetUpBattleCanvas();
			}

			/// <summary>
			/// Returns -1 when any link from the game main to the field map data is missing.
			/// </summary>
			private int GetFieldMapAssetID()
			{
				if(parent_fsm_ == null)
				{
					return -1;
				}

				CpGameMain game_main = parent_fsm_.GetGameMain();
				if(game_main == null)
				{
					return -1;
				}

				if(game_main.BattleSceneInfo == null)
				{
					return -1;
				}

				if(game_main.BattleSceneInfo.FieldMapData() == null)
				{
					return -1;
				}

				return game_main.BattleSceneInfo.FieldMapData().MapAssetId;

			}

			/// <summary>
			/// Collects the distinct formation ids of the map's encounter rows and loads each one
			/// once; rows with 4, 4 and 7 load 4 and 7. Nothing loads without a selector.
			/// </summary>
			private void SetUpBattleFieldPlaceData(int map_asset_id)
			{
				//場所を検索する
				List<WorldEnemyEncountTable.WorldEnemyEncountData> data_list = master_data_.WorldEnemyEncountTable.GetAllData.FindAll((WorldEnemyEncountTable.WorldEnemyEncountData x) => {return x.MapAssetId == map_asset_id;});
				List<int> formation_list = new List<int>();
				//リストの中からフォーメーションを探してロードデータに登録する

				for(int i = 0; i < data_list.Count; i++)
				{
					if(formation_list.Contains(data_list[i].BattleFormationId))
					{
						continue;
					}
					formation_list.Add(data_list[i].BattleFormationId);
				}
				//ロード

				CpBattleFieldSelector selector = parent_fsm_.GetComponent<CpBattleFieldSelector>();
				for(int i = 0; i < formation_list.Count; i++)
				{
					if(selector != null)
					{
						selector.LoadFormationData(formation_list[i]);
					}
				}
			}
		}
	   
		/// <summary>
		/// Clears the error state, sets the ATB maximum and prepares the 3D and glow cameras. Then
		/// it waits for the enemy party model loader, reserves 3 treasures and resets the command
		/// UI.
		/// </summary>
		private class BattleMainState_Start : CpBattleMainState.CpStateBase
		{
			private CpBattleEnemyPartyModelContainer loader_;

			public override void Enter()
			{
				UnityEngine.Debug.Log ("CpBattleMainState_Start:Enter");
				base.Enter ();
				Owner.battle_setting_.error_code_ = (int)ERRORCODE.None;
				Owner.Setting.finish_with_error_ = false;
				Owner.calculator_.SetATBMax(ATB_MAX);
				loader_ = Owner.gameObject.GetComponent<CpBattleEnemyPartyModelContainer>();
				CpBattleSceneFsm fsm = Owner;

				Camera cam = Camera.main;

				if(cam != null)
				{
					fsm.Setup3DCamera(ref cam);
					
					fsm.SetupGlowCamera(cam);
				}
			}

			/// <summary>
			/// loader_ comes from GetComponent and must exist; the state waits every frame while it
			/// reports IsLoading.
			/// </summary>
			public override void Update()
			{
				base.Update();
				if(loader_.IsLoading)
				{
					return;
				}
				SetUpTmpData();
				ResetCommandUI();

				Owner.battle_main_state_.SendEvent((int)EVENT.NEXT);
			}

			public override void Exit()
			{
			}
			
			private void SetUpTmpData()
			{
				Owner.tresure_creator_.Reserve(3);
			}
			
			private void ResetCommandUI()
			{
				CpBattleUICommandControl command_control = GameObject.FindObjectOfType<CpBattleUICommandControl>();
				if(command_control == null)
				{
					return;
				}
				command_control.Reset();
			}

			/// <summary>
			/// Compiled only with DEBUG_VIEW. Adds the debug parameter list if it is missing and
			/// enables it.
			/// </summary>
			[System.Diagnostics.Conditional("DEBUG_VIEW")]
			private void SetUpBattleDebugParamList()
			{
				CpBattleDebugParamList debug_param_list = Owner.gameObject.GetComponent<CpBattleDebugParamList>();
				
				if(debug_param_list == null)
				{
					debug_param_list = Owner.gameObject.AddComponent<CpBattleDebugParamList>();
				}
				if(debug_param_list != null)
				{
					debug_param_list.enabled = true;
				}
			}
		}

		//---------------------------------------------
		// バトル終了・FieldSceneへの遷移ステート
		private class FinishState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Unloads the battle audio before the cleanup in BattleFinish.
			/// </summary>
			public override void Enter()
			{
				base.Enter ();
				CpBattleAudioContainer audio_container = Owner.GetComponent<CpBattleAudioContainer>();
				if(audio_container != null)
				{
					audio_container.UnLoad();
				}
				BattleFinish();
			}

			/// <summary>
			/// Clearing start_battle_ here discards a StartBattle made before the finish, so
			/// IdleState waits for a new one.
			/// </summary>
			public override void Exit()
			{
				base.Exit();
				CpBattleSceneFsm fsm = Owner as CpBattleSceneFsm;
				if(fsm != null)	//決定したらまた再読み込みフラグを戻す
				{
					fsm.start_battle_ = false;
				}
			}
		
			/// <summary>
			/// Detaches every pooled character from the battle hierarchy, resets its local position
			/// and rotation, deactivates it and removes its battle animation receiver. It then
			/// resets the data container and runs FinishEvent, before the Lua system's own finish.
			/// </summary>
			public void BattleFinish()
			{
				//後始末
				CpBattleSceneFsm fsm = Owner as CpBattleSceneFsm;	
				CpCharacterModelContainer container = CpCharacterModelContainer.Instance;
				List<CpModelBuilder> list = container.ListContainer;
				foreach(CpModelBuilder builder in list)
				{
					builder.Character.transform.parent = null;
					builder.Character.transform.localPosition = Vector3.zero;
					builder.Character.transform.localRotation = Quaternion.identity;
					builder.Character.gameObject.SetActive(false);
					CpBattleAnimationEventReciever reciever = builder.Character.GetComponent<CpBattleAnimationEventReciever>();
					if(reciever != null)
					{
						GameObject.Destroy(reciever);
					}
				}
				
				//ユースエモートのコールバックを解除してからLuaSystemの初期化を行う
				CpBattleLuaSystem system = Owner.GetComponent<CpBattleLuaSystem>();
				if(system != null)
				{
					system.ClearQuestDetailUiCallback();
				}

				if(fsm != null)
				{
					fsm.data_container_.ResetAll();
					fsm.FinishEvent();
				}
				
				FinishBattleSystem();
				// NEXT moves the scene machine from Finish back to Idle.
				Owner.SendEvent((int)EVENT.NEXT, null);
			}
		   
			/// <summary>
			/// Resets the party, finishes the Lua battle system and resets the player model
			/// container; each step is skipped if its component is missing.
			/// </summary>
			private void FinishBattleSystem()
			{

				CpBattleLuaPartyContainer party = Owner.GetComponent<CpBattleLuaPartyContainer>();
				if(party != null)
				{
					party.ResetParty();
				}
				CpBattleLuaSystem system = Owner.GetComponent<CpBattleLuaSystem>();
				if(system != null)
				{
					system.FinishBattle();
				}
				CpBattlePlayerModelContainer container = Owner.GetComponent<CpBattlePlayerModelContainer>();
				if(container != null)
				{
					container.Reset();
				}
			}
		}
		
		//---------------------------------------------
		// 待機

		private class IdleState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Keeps the battle root hidden and drives the inner machine every frame so its
			/// finishing states can complete, while waiting for the start flag.
			/// </summary>
			private Transform root_;
			private CpBattleSceneFsm main_;
			WorldEnemyEncountTable table_;
			
			public override void Enter()
			{
				main_ = Owner as CpBattleSceneFsm;
				CpMasterData master = main_.GetMasterData();
				if(master != null) {
					table_ = master.WorldEnemyEncountTable;
				}
				root_ = main_.Root;
				if(root_ != null)
				{
					root_.gameObject.SetActive(false);
				}
			}

			/// <summary>
			/// The inner machine is updated before the start flag is polled.
			/// </summary>
			public override void Update()
			{
				if(main_ == null)
				{
					return;
				}
				if(main_.battle_main_state_ == null)
				{
					return;
				}
				main_.battle_main_state_.Update();
				base.Update();

				if(main_.GetStartBattleFlg())
				{
					Owner.SendEvent((int)EVENT.NEXT, null);
				}
			}
			/// <summary>
			/// Shows the root and sets up the encounter data for the session's EncountId. Without a
			/// session response that setup is skipped.
			/// </summary>
			public override void Exit()
			{
				base.Exit();
				if(root_!=null)
				{
					root_.gameObject.SetActive(true);
				}	

				if(main_.BattleSessionResponse!=null)
				{
					main_.encount_data_accessor_.SetUp(main_.BattleSessionResponse.EncountId, table_);
				}
				table_ = null;
			}
		}

		//*****************************************
		//	バトル画面開始
		//*****************************************
		private class SetupState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// Moves on to MainState on its first update.
			/// </summary>
			public override void Enter()
			{
				base.Enter();
			}
		   
			public override void Update()
			{
				base.Update();
				Owner.SendEvent((int)EVENT.NEXT, null);
			}

			public void OnTransitionEffectEnd()
			{
			}
		}

		//*****************************************
		//	フィールド画面
		//*****************************************
		private class MainState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpBattleSceneFsm main_fsm_;

			/// <summary>
			/// Applies the effect setting, picks a map point and starts the inner machine from its
			/// Idle.
			/// </summary>
			public override void Enter()
			{
				base.Enter();
				main_fsm_ = Owner as CpBattleSceneFsm;

				// ゲームメインからConfigがあれば取得してくる
				CpGameMain game_main = main_fsm_.GetGameMain();
				if(game_main != null)
				{
					if(main_fsm_.effect_container_ != null)
					{
						main_fsm_.effect_container_.ShowFlg = game_main.LocalData.GameConfigration.IsEffectOn;
					}
					if(main_fsm_.system_effect_container_ != null)
					{
						main_fsm_.system_effect_container_.SetShowFlg(game_main.LocalData.GameConfigration.IsEffectOn);
					}
				}

				//とりあえず出て来る位置をランダムで入れる
				int map_point = main_fsm_.Random.GetRandomRangeInt(1, 4);
				// Map point taken from GetRandomRangeInt(1, 4).
				main_fsm_.BattleSystem.SetMapPoint(map_point);

				// WaveBattle時の考慮。
				int state = 0;
				// Event 0 is NEXT, which leads from Idle to Setup. WAVE leads to Sync instead,
				// when the session reports the wave as already in sync.
				if(main_fsm_.BattleSessionResponse != null &&
					main_fsm_.BattleSessionResponse.WaveInfo != null &&
					main_fsm_.BattleSessionResponse.WaveInfo.IsSync)
				{
					state = (int)EVENT.WAVE;
				}
				main_fsm_.battle_main_state_.SendEvent(state);//next
			}
		   
		   public override void Update()
		   {
			   base.Update();
			   // Drives the inner machine every frame while the battle runs.
			   main_fsm_.battle_main_state_.Update();
		   }

		   public void OnTransitionEffectEnd()
		   {
		   }		
		}

	  
	}
}

/*
 * Holds the battle state that scripted battle logic drives. Awake collects sibling components and
 * scene objects, and Start creates the result component and the table of resource-path builders.
 * After that, callers use it to place characters, load party and enemy data, register abilities
 * and load their assets, and record results. Ability components gather in action_list_, and their
 * resource paths are merged into resource_list_ before being turned into asset paths and loaded.
 * Player characters arrive through BattleCharaLoader components: GetLoader hands one out, and
 * RegistCharacter runs a coroutine that reserves, places and finally enters the character.
 * FinishBattle clears abilities, events, motions and counters for the next battle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin{ 
	/// <summary>
	/// Of the public methods, only GetSelfID and SetTutorialTP lack CpLuaIgnoreBind.
	/// </summary>
	[CpLuaClass]
	public class CpBattleLuaSystem : MonoBehaviour{

		// Battle results (CpBattleResultTmp.ResultCode values; TRANS is the entered battle, ENTER).
		public const int BATTLERESULT_NODEF = 0;
		public const int BATTLERESULT_WIN = 1;
		public const int BATTLERESULT_CONTINUE = 2;
		public const int BATTLERESULT_LOSE = -1;
		public const int BATTLERESULT_UNEXPECTED_ERROR = -2;
		public const int BATTLERESULT_RETIRE = -4;
		public const int BATTLERESULT_TRANS = -5;
		public const int BATTLERESULT_RETIRE_INGORE = -6;

		private bool ready_;

		[CpLuaIgnoreBind]
		public void SetReady(bool ready)
		{
			ready_ = ready;
		}

		[CpLuaIgnoreBind]
		public CpBattleLuaPartyContainer PartyContainer{
			get { return lua_party_;}
		}
		
		[CpLuaIgnoreBind]
		public CpBattleAudioContainer AudioContainer
		{
			get { return audio_container_; }
		}

		[CpLuaIgnoreBind]
		public CpBattleEffectContainer EffectContainer
		{
			get { return effect_container_; }
		}

		[CpLuaIgnoreBind]
		public PhotonView PhotonView
		{
			get { return photon_view_;}
			set {photon_view_ = value;}
		}

		[CpLuaIgnoreBind]
		public CpBattleLuaMotionContainer GetMotionContainer()
		{
			return lua_motion_container_;
		}

		[CpLuaIgnoreBind]
		public CpBattleCommandContainer CommandContainer
		{
			get { return command_container_reserve_;}
		}
		
		[CpLuaIgnoreBind]
		public CpScriptEngine LuaManager
		{
			get {return lua_manager_;}
		}

		[CpLuaIgnoreBind]
		public int BattleID{
			get { return battle_id_;}
			set {battle_id_ = value;}
		}

		[CpLuaIgnoreBind]
		public int TransitionID {
			get {return battle_transition_id_;}
			set {battle_transition_id_ = value;}	
		}
	
		[CpLuaIgnoreBind]
		public bool LoadingPermit{
			get{return loading_permit_;}
			set{loading_permit_ = value;}
		}

		[CpLuaIgnoreBind]
		public int ExceptionError{
			get{ return exception_error_;}
		}
		
		const string AbilityPathFormat = "Battle/Ability/Ability_{0:D4}.lua";
		
		private CpLuaSandbox       system_lua_;
		private CpBattleSceneFsm   battle_fsm_;

		/// <summary>
		/// Ability components created by AddAbility. GetAbility picks from this list, and
		/// RemoveUserAbility and FinishBattle destroy its entries.
		/// </summary>
		private List<CpBattleActionLuaObject> action_list_ = new List<CpBattleActionLuaObject>();
		/// <summary>
		/// Resource requests merged across abilities. Entries with the same path, type and ability
		/// id are collapsed into one by MergeAbilityResource, which keeps the highest
		/// resource_count_.
		/// </summary>
		private List<CpBattleResourcePath>    resource_list_ = new List<CpBattleResourcePath>();
		/// <summary>
		/// Loaders handed out by GetLoader that are still in progress. An entry leaves when
		/// LoadFinish completes or when RemoveLoader is called. The 8 is only an initial capacity.
		/// </summary>
		private List<BattleCharaLoader>		  loader_list_ = new List<BattleCharaLoader>(8);
		private CpBattleLuaAnimatorOverrider  overrider_ = new CpBattleLuaAnimatorOverrider();

		private CpBattleLuaPartyContainer     lua_party_;
		private CpBattleAudioContainer		  audio_container_;
		private CpBattleLuaMotionContainer    lua_motion_container_;
		private CpBattleFieldSelector 		  field_selector_;
		private CpBattleEffectContainer		  effect_container_;
		private CpBattleSystemEffectContainer system_effect_container_;
		private PhotonView					  photon_view_;

		private CpLuaTransitionEffect		  fader_ = new CpLuaTransitionEffect();
		private CpBattleCommandContainer      command_container_reserve_;
		private CpScriptEngine                lua_manager_;
		[SerializeField]
		private CpBattleLuaDataContainer      data_container_;
		private CpBattleTresureCreator 		  tresure_creator_;

		private int								battle_transition_id_;
		private int								battle_id_ = -1;

		/// <summary>
		/// Counter for GetBuilderIndex. It starts at 0, so the first index handed out is 1, and
		/// FinishBattle resets it to 0.
		/// </summary>
		private int								model_builder_index_ = 0;

		/// <summary>
		/// Added as a component in Start. Every method that reads or writes result_ therefore needs
		/// Start to have run first.
		/// </summary>
		private CpBattleResultTmp 				result_;

		/// <summary>
		/// While this is false, GetLoader refuses new loaders and LoadFinish drops the loaded
		/// character instead of entering it. FinishBattle sets it back to true.
		/// </summary>
		private bool							loading_permit_ = true;

		private CpMasterData					master_data_;
		private CpUserInfo						user_info_;
		private CpUserTp						user_tp_;
		private CpEmotionControllerTimeOut		emotion_controller_;

		/// <summary>
		/// Help key that the help-button handler passes to ShowHelpDetail.
		/// </summary>
		readonly int							kStatusSyncHelpId = 77;

		private List<CpBattleCharacterEvent>	character_event_list_ = new List<CpBattleCharacterEvent>();

		/// <summary>
		/// Positions in the BattleSystemPathTable data list. MakeAbilityAssetPath uses
		/// TUTORIALABILITY directly as a list index, so the table's row order must match these
		/// values.
		/// </summary>
		public enum SystemPathType{
			ANIMATION = 0,
			PLACEDATA = 1,
			TUTORIALABILITY = 2
		};

		[SerializeField]
		private CpBattleEnemyPartyModelContainer enemy_model_container_;

		/// <summary>
		/// Stays -1 until SetException stores an error id. LoadPartyData passes SetException to the
		/// enemy model container as its callback.
		/// </summary>
		private int exception_error_ = -1;

		private bool 	start_enemy_response_;

		private bool 	retire_;

		private CpFieldSceneFsm  field_scene_fsm_;

		/// <summary>
		/// Zero-based wave counter that LoadPartyData uses to choose the enemy group. AddWave
		/// increments it, SetWaveIndex overwrites it, and FinishBattle resets it to 0.
		/// </summary>
		private int		wave_index_;
		private bool 	wave_event_;

		private CpBattleEncountDataAccessor   encount_accessor_;

		/// <summary>
		/// Maps a resource type to the method that builds its asset path. Start fills it for
		/// EFFECT, ANIMATIONCLIP, AUDIO and CAMERA. Any other type gets an empty path from
		/// MakeAbilityAssetPath.
		/// </summary>
		private Dictionary<CpBattleResourcePath.ResourceType, GenerateResourcePath> 	resource_path_generator_ = new Dictionary<CpBattleResourcePath.ResourceType, GenerateResourcePath>();


		//エミッタの座標補正
		private Vector2 emotion_offset_ = Vector2.zero;

		/// <summary>
		/// Pre-increments the counter, so successive calls return 1, 2, 3 and so on. Values are
		/// unique only until FinishBattle zeroes the counter.
		/// </summary>
		[CpLuaIgnoreBind]
		public int GetBuilderIndex()
		{
			++model_builder_index_;
			return model_builder_index_;
		}

		[CpLuaIgnoreBind]
		public void SetEnemyGroupType(int group)
		{
			// Only RaidGroup sets IsRaid; any other group clears it. This needs result_ from Start
			// and battle_fsm_ to be filled.
			result_.IsRaid = (group == (int)CpRaidDataAccessor.EnemyGroup.RaidGroup);
			battle_fsm_.BattleUI.GenerateMonsterGroupUI(group);
		}

		[CpLuaIgnoreBind]
		public void UpdateTpInfomation(BattleAbilityData[] abilitydata_list)
		{
			// Returns early if the player's own character, the battle UI or its command control is
			// missing, so no part of the update runs without all three.
			CpBattleCharaAccessor target = PartyContainer.GetCharacterByID(GetSelfID(), true);
			if(target == null) { return; }

			CpBattleUI battle_ui = battle_fsm_.BattleUI;
			if (battle_ui == null){ return; }

			CpBattleUICommandControl command_control = battle_ui.GetCommandControl();
			if (command_control == null){ return; }

			// TP and level are keyed by ability_command_id_, but use counts are set by array
			// position. Entry i therefore always feeds use-count slot i.
			for(int i = 0 ; i < abilitydata_list.Length;++i){

				target.SetUseTp(abilitydata_list[i].ability_command_id_, abilitydata_list[i].use_tp_);

				command_control.SetTp(abilitydata_list[i].ability_command_id_, abilitydata_list[i].use_tp_);
				command_control.SetUseCount(i, abilitydata_list[i].use_count_, abilitydata_list[i].max_use_count_);
				command_control.SetLevel(abilitydata_list[i].ability_command_id_, abilitydata_list[i].level_);
			}
		}

		[CpLuaIgnoreBind]
		public void SetBattleResult(int id)
		{
			string log = "ResultCode Update : " + result_.Result;

			// Any int is accepted by the cast. The BATTLERESULT_ constants list the values callers
			// are expected to pass.
			result_.Result = (CpBattleResultTmp.ResultCode)id;

			log = log + " -> " + result_.Result;
		}

		[CpLuaIgnoreBind]
		public int GetBattleResult()
		{
			return (int)result_.Result;
		}

		[CpLuaIgnoreBind]
		public CpBattleResultTmp ResultData
		{
			get{return result_;}
		}

		[CpLuaIgnoreBind]
		public CpMasterData MasterData
		{
			get {return master_data_;}
			set {master_data_ = value;}
		}

		[CpLuaIgnoreBind]
		public CpUserInfo UserInfo
		{
			get {return user_info_;}
			set {user_info_ = value;}
		}
		
		[CpLuaIgnoreBind]
		public CpUserTp UserTp
		{
			get {return user_tp_;}
			set{user_tp_ = value;}
		}

		[CpLuaIgnoreBind]
		public CpBattleEnemyPartyModelContainer EnemyModelContainer
		{
			get{return enemy_model_container_;}
		}

		[CpLuaIgnoreBind]
		public bool GetRetire()
		{
			return retire_;
		}

		[CpLuaIgnoreBind]
		public void SetRetire(bool flg)
		{
			retire_ = flg;
		}

		[CpLuaIgnoreBind]
		public void AddWave()
		{
			++wave_index_;
		}

		[CpLuaIgnoreBind]
		public int WaveIndex
		{
			get{return wave_index_;}
		}

		[CpLuaIgnoreBind]
		public void SetWaveIndex(int wave)
		{
			wave_index_ = wave;
		}

		[CpLuaIgnoreBind]
		public bool WaveEvent
		{
			set{wave_event_ = value;}
			get{return wave_event_;}
		}

		[CpLuaIgnoreBind]
		public void Awake()
		{
			lua_manager_ = GameObject.FindObjectOfType<CpScriptEngine>();
			lua_party_ = GetComponent<CpBattleLuaPartyContainer>();
			audio_container_ = GetComponent<CpBattleAudioContainer>();
			lua_motion_container_ = GetComponent<CpBattleLuaMotionContainer>();
			// Needs lua_manager_ from the search above, so the scene must contain a CpScriptEngine
			// when Awake runs.
			system_lua_ = lua_manager_.GetNewSandbox();
			command_container_reserve_ = GetComponent<CpBattleCommandContainer>();
			field_selector_ = GetComponent<CpBattleFieldSelector>();
			tresure_creator_ = GetComponent<CpBattleTresureCreator>();
			emotion_controller_ = GameObject.FindObjectOfType<CpEmotionControllerTimeOut>();
			effect_container_ = GameObject.FindObjectOfType<CpBattleEffectContainer>();
			system_effect_container_ = GameObject.FindObjectOfType<CpBattleSystemEffectContainer>();
			encount_accessor_ = gameObject.GetComponent<CpBattleEncountDataAccessor>();
		}

		[CpLuaIgnoreBind]
		private void Start()
		{
			// GetBattleFsm also caches the sibling CpBattleSceneFsm into battle_fsm_. Many later
			// methods read battle_fsm_ directly and rely on this call having happened.
			if(GetBattleFsm() != null){
				CpTransitionEffect effect = GetBattleFsm().GetTransitionEffect();
				fader_.SetTransition(0, effect);
			}
			field_scene_fsm_ = GameObject.FindObjectOfType<CpFieldSceneFsm>();
			// result_ exists only from this point on. SetEnemyGroupType, SetBattleResult,
			// AddDeadEnemy and AddResult all depend on it.
			result_ =  gameObject.AddComponent<CpBattleResultTmp>();
			// Dictionary.Add throws on a duplicate key. Unity calls Start once per component, so
			// each of the four entries is added once.
			resource_path_generator_.Add(CpBattleResourcePath.ResourceType.EFFECT , new GenerateResourcePath(GenerateEffectResourcePath));
			resource_path_generator_.Add(CpBattleResourcePath.ResourceType.ANIMATIONCLIP , new GenerateResourcePath(GenerateMotionResourcePath));
			resource_path_generator_.Add(CpBattleResourcePath.ResourceType.AUDIO , new GenerateResourcePath(GenerateDefaultResourcePath));
			resource_path_generator_.Add(CpBattleResourcePath.ResourceType.CAMERA , new GenerateResourcePath(GenerateDefaultResourcePath));
		}

		[CpLuaIgnoreBind]
		public void SetupSystemLua(string path,CpLua thread)
		{
			// Runs the file in system_lua_, the sandbox obtained in Awake. A false result simply
			// returns.
			if(!system_lua_.DoFile(path, null)){
				return;
			}
		}

		[CpLuaIgnoreBind]
		public void SetMapRoot(Transform map)
		{
			field_selector_.MapRoot = map;
		}

		[CpLuaIgnoreBind]
		public int SetPlace(CpBattleCharaAccessor target, int team_id, float z_depth)
		{
			if(target == null){ return -1;}

			// Team and self flags together let the field selector choose a slot. For example, the
			// player's own character on the player team gives is_self and is_friend both true.
			bool is_friend = (team_id == (int)CpBattleSceneFsm.TeamIndex.Player);
			bool is_self = (target.GetID() == GetSelfID());

			int place_id = 0;
			int place_index = 0;

			place_index = field_selector_.CalcIndex(is_self, is_friend, out place_id);
			// A -1 from CalcIndex is passed straight back to the caller. Otherwise the returned
			// place id is the same id used to pick the shadow.
			if(place_index == -1){ return -1;}

			Transform target_shadow = lua_party_.GetShadow(team_id, place_id);
			field_selector_.SetPlace(target, target_shadow, place_index , z_depth);

			return place_id;
		}

		[CpLuaIgnoreBind]
		public void SetSystemEffect(CpBattleCharaAccessor chara)
		{
			if(chara == null){ return;}

			CpBattleCharaModelControl model_control = chara.GetModelControl();

			if(model_control == null){ return;}

			CpCharacter character = model_control.GetModel();
			if(character == null){ return;}

			// A character that already carries a system effect keeps it, so a repeated call does
			// not take a second effect from the container.
			if(chara.SystemEffect != null){ return;}

			CpBattleSystemEffect system_effect = null;
			if(system_effect_container_ != null){
				system_effect = system_effect_container_.GetSystemEffect();
			}

			if(system_effect == null){ return;}

			system_effect.Parent = character.transform;
			chara.SystemEffect = system_effect;
		}

		[CpLuaIgnoreBind]
		public void SetFixedCenter(int team_id)
		{
			Transform target = lua_party_.GetParty(team_id).GetFixedCenter();
			field_selector_.SetFixedCenter(target, team_id);
		}

		[CpLuaIgnoreBind]
		public void RemovePlace(long id)
		{
			field_selector_.RemovePlace(id);
		}
		
		[CpLuaIgnoreBind]
		public double OnBattleStart()
		{
			// Links the player's own character to user_tp_ and subscribes UpdateTp, so TP changes
			// refresh the header.
			long self_id = GetSelfID();


			CpBattleCharaAccessor self_data = lua_party_.GetCharacterByID(self_id, true);
			if(self_data != null){
				self_data.SetUserTp(user_tp_);
				// The handler is added, not replaced, so each call for the same accessor adds one
				// more subscription.
				self_data.OnUpdateTp += UpdateTp;
			}

			if(GetEmotionController() != null){
				// Saves the controller's current offset and zeroes it for the battle. FinishBattle
				// writes the saved value back.
				emotion_offset_ = GetEmotionController().OffsetPos;
				GetEmotionController().OffsetPos = Vector2.zero;
			}

			SetRetire(false);

			if( field_scene_fsm_ != null){
				// Rewires the quest detail popup for battle: its enter button becomes retire, and
				// close and help get battle handlers. ClearQuestDetailUiCallback swaps these
				// handlers for dummies.
				field_scene_fsm_.QuestDetailUi.SetUpButtonView(CpQuestDetailPopup.BUTTON_VIEW_TYPE.BATTLE);
				field_scene_fsm_.QuestDetailUi.OnClickEnterButton = OnClickOptionRetireButton;
				field_scene_fsm_.QuestDetailUi.OnClickCloseButton = OnClickOptionCloseButton;
				field_scene_fsm_.QuestDetailUi.OnClickHelpButton = OnClick_OptionHelpButton;
			}

			// Returns the TP maximum as a double, for example Max 300 gives 300.0, or 0 when no TP
			// info is set.
			if(user_tp_ == null){
				return 0;
			}
			return (double)user_tp_.Max;
		}

		[CpLuaIgnoreBind]
		public int GetSpawnID()
		{
			// Returns -1 until the session response exists.
			if(battle_fsm_.BattleSessionResponse == null){
				return -1;
			}
			return battle_fsm_.BattleSessionResponse.SpawnId;
		}

		public long GetSelfID()
		{
			// Requires user_info_ to be assigned through UserInfo first. Party lookups and self
			// checks in this class compare against this id.
			return user_info_.UserId;
		}

		[CpLuaIgnoreBind]
		public CpPhotonServerRequest.PlayerList[] GetBattleSessionMember()
		{
			// Returns an empty array instead of null, so callers can iterate without a null check.
			if(battle_fsm_.BattleSessionResponse == null)
			{
				return new CpPhotonServerRequest.PlayerList[0];
			}
			if(battle_fsm_.BattleSessionResponse.PlayerList == null){
				return new CpPhotonServerRequest.PlayerList[0];
			}
			return battle_fsm_.BattleSessionResponse.PlayerList;
		}

		[CpLuaIgnoreBind]
		public void ReturnModel(CpBattleCharaAccessor target)
		{
			if(target == null){ return;}

			CpBattleCharaModelControl control = target.GetModelControl();

			// The system effect is reset only when the target has model control.
			if(system_effect_container_ != null && control != null){
				system_effect_container_.Reset(control.GetModelObject());
			}

			if(overrider_ != null){
				overrider_.DisconnectOverrideAnimation(target, this);
			}

			if(control != null){
				control.Reset();

				CpCharacter model = control.GetModel();

				CpShadowObject[] shadow = null;
				if(model != null){
					// GetComponentsInParent includes the model itself, and the true flag includes
					// inactive objects, so every shadow from the model upward is reset.
					shadow = model.transform.GetComponentsInParent<CpShadowObject>(true);
				}
				
				if(shadow != null){
					for(int i =0;i < shadow.Length;i ++){
						shadow[i].Reset();
					}
				}

				if(model != null){
					// Unparented before deactivation, so the hidden model no longer moves with its
					// former parent.
					model.transform.parent = null;
					model.gameObject.SetActive(false);
				}
			}

			data_container_.RemovePreset(target.GetID());					
			RemovePlace(target.GetID());
		}
		
		[CpLuaIgnoreBind]
		public void LoadPartyData()
		{
			// Without an encounter accessor, the defaults of id -1 and base id 0 are still sent to
			// the enemy container. With one, the current wave_index_ picks the group from the
			// chain battle table.
			int encount_id = -1;
			int enemy_base_id = 0;
			if(null != encount_accessor_){
				encount_id = encount_accessor_.RequestEnemyGroupId(wave_index_, master_data_.EnemyChainBattleTable);
				enemy_base_id = encount_accessor_.GetEnemyBreakthroughCount(wave_index_, master_data_);
			}
			enemy_model_container_.SetUpEnemyBaseID(enemy_base_id);
			enemy_model_container_.LoadEnemyParty(encount_id , master_data_ , data_container_ , SetException);
		}

		[CpLuaIgnoreBind]
		public void SetException(int id){
			exception_error_ = id;
		}


		[CpLuaIgnoreBind]
		public int CalcEnemyList()
		{
			List<CpBattleLuaDataContainer.PresetData> list = data_container_.GetList(CpBattleLuaDataContainer.PresetType.Enemy);

			return list.Count;
		}

		[CpLuaIgnoreBind]
		public object[] GetEnemyData(int index)
		{
			List<CpBattleLuaDataContainer.PresetData> list = data_container_.GetList(CpBattleLuaDataContainer.PresetType.Enemy);

			// An index at or beyond Count returns null. A negative index reaches the list indexer,
			// which throws ArgumentOutOfRangeException.
			if(list.Count <= index){
				return null;
			}

			CpBattleCharaParameter param = list[index].param_;
			CpCharacter model = list[index].model_;

			long user_id = list[index].id_;

			// Makes sure the model has an animation event receiver, adding one on the first call;
			// later calls find the existing receiver.
			CpBattleAnimationEventReciever reciever = model.GetComponent<CpBattleAnimationEventReciever>();
			if(reciever == null){
				reciever = model.gameObject.AddComponent<CpBattleAnimationEventReciever>();
			}

			// Script callers get a three-item array in this order: parameter, model, id.
			return new object[]{param, model,user_id};
		}


		[CpLuaIgnoreBind]
		public CpBattleActionLuaObject GetAbility(int abilityid){
			// Returns the first inactive object with this ability id and skips active ones. For
			// example, if two objects exist for one id and the first IsActive, the second is
			// returned. Returns null when no object has the id or all of them are active.
			foreach(CpBattleActionLuaObject action in action_list_){
				if(action.AbilityID == abilityid){

					if(action.IsActive){
						continue;
					}

					return action;
				}
			}
			return null;
		}

		[CpLuaIgnoreBind]
		public void RemoveUserAbility(long user)
		{
			int index = 0;

			// The index advances only when nothing is removed, because RemoveAt shifts the next
			// item into the current slot. Destroyed entries compare equal to null and are pruned
			// along the way.
			while(index < action_list_.Count){
				if(action_list_[index] == null){
					action_list_.RemoveAt(index);
					continue;
				}

				if(action_list_[index].GetCharacterID() == user){
					// Destroy takes effect later in the frame, so the entry is removed from the
					// list at once.
					GameObject.Destroy(action_list_[index]);
					action_list_.RemoveAt(index);
				}else{
					index ++;
				}
			}
		}

		[CpLuaIgnoreBind]
		public void ForceExcuteUsingAbility()
		{
			//残っているアビリティを強制実行
			for(int i = 0 ; i < action_list_.Count;++i){
				// Null or destroyed entries are skipped but stay in the list.
				if(action_list_[i] == null){ continue;}
				action_list_[i].ForceExecute();
			}
		}

		[CpLuaIgnoreBind]
		public void AddAbility(int ability_id , EnumDefine.ASSET_CATEGORY asset_category , int ability_level , CpBattleCharaAccessor target)
		{
			// Negative ids are ignored. Status is computed from the status table at ability_level,
			// and its UseTp is given both to the character and to the new component, so both use
			// the same cost.
			if(ability_id < 0){ return;}

			AbilityTable.AbilityData data = AbilityTablePeer.GetAbilityData(ability_id, asset_category);
			AbilityStatusTable.AbilityStatusData sdata = AbilityStatusTablePeer.GetAbilityStatusDataByAbilityId(ability_id, asset_category);
			AbilityInfoBase.AbilityStatus status = AbilityUtil.CalculateAbilityStatus(sdata, ability_level);

			target.AddUseTpInfo(ability_id , status.UseTp);
			
			// Each call adds a new component, even for an ability already present. Duplicates can
			// therefore exist side by side, and GetAbility chooses an inactive one.
			CpBattleActionLuaObject obj = gameObject.AddComponent<CpBattleActionLuaObject>();
			obj.SetUp(data , this , target , status.UseTp , status.CastTime);
			
			action_list_.Add(obj);
		}

		[CpLuaIgnoreBind]
		public void LoadAbilityResources(CpBattleEffectContainer effect, bool cache)
		{
			// First merges every ability's paths into resource_list_, then loads each merged entry
			// according to its type. CAMERA entries match no case and load nothing here.
			foreach(CpBattleActionLuaObject action in action_list_){
				MergeAbilityResource(action);
			}

			string full_path = string.Empty;
			
			foreach(CpBattleResourcePath path in resource_list_){
				
				CpBattleResourcePath.ResourceType type = path.resource_type_;

				full_path = MakeAbilityAssetPath(path);

				switch(type){
					case CpBattleResourcePath.ResourceType.EFFECT:
						effect.Load(full_path , cache);
						break;
					case CpBattleResourcePath.ResourceType.AUDIO:
						// Audio uses the raw path_ rather than full_path, and passes the merged
						// resource_count_ as the last argument.
						audio_container_.LoadAudio(path.path_ , false , 1 << 30 , CpBattleAudioContainer.SaveMode.Tmp ,0 , path.resource_count_);
						break;
					case CpBattleResourcePath.ResourceType.ANIMATIONCLIP:
						lua_motion_container_.LoadClip(full_path , cache);
						break;
				}
			}
		}

		[CpLuaIgnoreBind]
		public string MakeAbilityAssetPath(CpBattleResourcePath path)
		{
			string full_path = string.Empty;

			// With AssetUseType 0, the path comes from the generator for the resource type. Any
			// other value puts the TUTORIALABILITY row's path in front of path_. Ability data is
			// always looked up under COMMAND_ABILITY.
			List<BattleSystemPathTable.BattleSystemPathData> paths = master_data_.BattleSystemPathTable.GetAllData;
			
			AbilityTable.AbilityData data = AbilityTablePeer.GetAbilityData(path.ability_id_, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY);

			//アセットバンドルパスの判定
			if(data.AssetUseType == 0){
				if(resource_path_generator_.ContainsKey(path.resource_type_)){
					full_path = resource_path_generator_[path.resource_type_](path,paths, data);
				}
			}
			else{
				// Example: a row path "Tut/" and path_ "fx.prefab" give "Tut/fx.prefab".
				full_path = paths[(int)CpBattleLuaSystem.SystemPathType.TUTORIALABILITY].Path + path.path_;
			}

			return full_path;
		}

		[CpLuaIgnoreBind]
		private void MergeAbilityResource(CpBattleActionLuaObject action)
		{
			List<CpBattleResourcePath> paths = action.GetResourcePath();

			if(paths == null){ return;}
			
			foreach(CpBattleResourcePath path in paths){
				// Entries match on path, type and ability id. A match keeps the larger count: an
				// existing count of 2 and an incoming count of 3 leave one entry with count 3.
				CpBattleResourcePath dest = resource_list_.Find(x => x.path_ == path.path_
				                                                && x.resource_type_ == path.resource_type_
				                                                && x.ability_id_ == path.ability_id_);
				
				if(dest != null){
					dest.resource_count_ = Math.Max(dest.resource_count_ , path.resource_count_);
					continue;
				}
				
				resource_list_.Add(path);
			}
		}


		[CpLuaIgnoreBind]
		public void SetCameraPlace(CpBattleCamera camera)
		{
			if(camera == null){ return;}
			field_selector_.SetCameraPlace(camera);
		}

		[CpLuaIgnoreBind]
		public void ReturnCameraPlace(CpBattleCamera camera)
		{
			if(camera == null){ return;}
			field_selector_.ReturnCameraSetting(camera);
		}

		/// <summary>
		/// Lazily finds and caches the sibling CpBattleSceneFsm. Code that reads battle_fsm_
		/// directly relies on this method, or on Start, having filled it.
		/// </summary>
		private CpBattleSceneFsm GetBattleFsm()
		{
			if(null == this.battle_fsm_){
				this.battle_fsm_ = this.GetComponent<CpBattleSceneFsm>();
			}
			return this.battle_fsm_;
		}

		[CpLuaIgnoreBind]
		public void PlayBGM(string bgm_name, float fade)
		{
			if(audio_container_ != null){
				audio_container_.PlayBGM(bgm_name,fade);
			}
		}

		[CpLuaIgnoreBind]
		public void PlayBattleBGM(int key, float fade)
		{
			if(audio_container_ != null){
				audio_container_.PlayBattleBGM(key ,fade);
			}
		}

		[CpLuaIgnoreBind]
		public void StopBGM(float fade)
		{
			if(audio_container_ != null){
				audio_container_.StopBGM(fade);
			}
		}

		[CpLuaIgnoreBind]
		public void SetStartEnemyStatus(bool flg)
		{
			start_enemy_response_ = flg;
		}

		[CpLuaIgnoreBind]
		public bool IsStartEnemyStatus()
		{
			return start_enemy_response_;
		}

		[CpLuaIgnoreBind]
		public void ResetEnemyModelContainer()
		{
			enemy_model_container_.Reset();
		}

		[CpLuaIgnoreBind]
		public void FinishBattle()
		{
			
			// Tears down per-battle state in order: enemy models, emotion offset, ability
			// components, motion clips, flags and result, then character event components and
			// counters.
			enemy_model_container_.Reset();

			if(GetEmotionController()){
				GetEmotionController().OffsetPos = emotion_offset_;
			}

			foreach(CpBattleActionLuaObject action in action_list_){
				GameObject.Destroy(action);
			}

			action_list_.Clear();
			
			lua_motion_container_.Reset();

			SetStartEnemyStatus(false);

			// Overwrites the result with END_SUCCESS whatever it was before. Read ResultData
			// before this call if the battle's outcome is needed.
			SetBattleResult((int)CpBattleResultTmp.ResultCode.END_SUCCESS);

			LoadingPermit = true;

			for(int i = 0 ; i < character_event_list_.Count; ++i){
				if(character_event_list_[i] != null){
					GameObject.Destroy(character_event_list_[i]);
				}
			}

			character_event_list_.Clear();
			
			model_builder_index_ = 0;

			wave_index_ = 0;
		}

		[CpLuaIgnoreBind]
		public BattleCharaLoader GetLoader(long playerid)
		{
			// Returns null when loading is closed, when a loader for this player is already
			// pending, or when the party already has this player. Otherwise the new loader is both
			// a component and an entry in loader_list_.
			if(!LoadingPermit){ return null;}

			if(loader_list_.FindIndex(x=>x.Loader.user_id_ == playerid) != -1){
				return null;
			}

			if(PartyContainer.GetCharacterByID(playerid, true) != null){
				return null;
			}

			BattleCharaLoader loader = gameObject.AddComponent<BattleCharaLoader>();
			loader_list_.Add(loader);
			return loader;
		}

		[CpLuaIgnoreBind]
		public void ResetLoader()
		{
			// Cancels each pending request and returns its model, but the loaders stay in
			// loader_list_, so HasLoader keeps returning true until they are removed.
			for(int i = 0 ; i < loader_list_.Count;++i){
				if(loader_list_[i] == null){ continue;}
				loader_list_[i].CancelRequest();
				ReturnModel(loader_list_[i].Accessor);
			}
		}

		[CpLuaIgnoreBind]
		public void RegistCharacter(BattleCharaLoader loader)
		{
			if(loader == null){ return;}
			StartCoroutine(LoadFinish(loader));
		}

		private IEnumerator LoadFinish(BattleCharaLoader loader)
		{
			// Runs across frames. It reserves and places the character, waits one frame end,
			// applies the animation override to loaders that are not IsFaith, waits again, then
			// decides entry. A null accessor stops before the loader is removed, so that loader
			// stays in loader_list_.
			CpBattleCharaAccessor chara = loader.Accessor;

			if(chara == null){ yield break;}

			long userid = chara.GetID();

			lua_party_.AddReserveMember(chara);

			// The -10f is the z depth passed to SetPlace, and its return value is not used.
			SetPlace(chara, (int)CpBattleSceneFsm.TeamIndex.Player, -10f);

			yield return new WaitForEndOfFrame();

			if(!loader.IsFaith){
				overrider_.OverrideAbility(chara , this);
			}

			yield return new WaitForEndOfFrame();

			// LoadingPermit is checked again after the waits, so a permit withdrawn during loading
			// drops the reserved character.
			if(!LoadingPermit){
				lua_party_.RemoveMember(chara);

			}else if(loader.EntryMode == BattleCharaLoader.Mode.DIRECT){
				// DIRECT enters the party at once. ENTER_STAGE walks the model in, and EnterParty
				// runs from the move-finish callback. Any other mode leaves the character in
				// reserve.
				EnterParty(chara, 1);

			}else if(loader.EntryMode == BattleCharaLoader.Mode.ENTER_STAGE){ 
				EnterStage(chara, 1);
			}

			loader_list_.Remove(loader);

			GameObject.Destroy(loader);
		}

		[CpLuaIgnoreBind]
		public void RemoveLoader(BattleCharaLoader loader)
		{
			if(loader == null){ return;}
			
			loader_list_.Remove(loader);
			
			GameObject.Destroy(loader);
		}

		[CpLuaIgnoreBind]
		public void OverrideAnime(CpBattleCharaAccessor target)
		{
			if(target != null){
				overrider_.OverrideAbility(target , this);
			}
		}

		[CpLuaIgnoreBind]
		public void ResetOverrideAnime(CpBattleCharaAccessor target)
		{
			if(target != null){
				overrider_.DisconnectOverrideAnimation(target , this);
			}
		}

		[CpLuaIgnoreBind]
		public bool HasLoader()
		{
			return loader_list_.Count > 0;
		}

		[CpLuaIgnoreBind]
		public void SetBattleFormation(int battle_formation_id)
		{
			if(field_selector_ != null){
				field_selector_.SetBattleFormation(battle_formation_id);
			}
		}

		[CpLuaIgnoreBind]
		public void SetMapPoint(int id)
		{
			if(field_selector_ != null){
				field_selector_.SetMapLocator(id);
				// The party's center rotation follows the locator chosen just before, so the
				// locator must be set first.
				lua_party_.SetCenterRotation(field_selector_.PlaceLocator.rotation);
			}
		}

		[CpLuaIgnoreBind]
		public CpLuaTransitionEffect GetFadeObject()
		{return fader_;}

		[CpLuaIgnoreBind]
		public bool AddDeadEnemy(CpBattleCharaAccessor target)
		{
			// A duplicate id returns false and changes nothing. The id is recorded before the
			// parameter check, so a non-enemy parameter still lands in EnemyIDList but not in
			// EnemyList, and the call returns false.
			if(result_.EnemyIDList.FindIndex(x=> x == target.GetID()) != -1){
				return false;
			}

			result_.EnemyIDList.Add(target.GetID());

			CpBattleCharaEnemyParameter parameter = target.GetParameter().GetBaseParameter() as CpBattleCharaEnemyParameter;

			if(parameter == null){ return false;}

			result_.EnemyList.Add(parameter.MonsterID);

			return true;
		}

		[CpLuaIgnoreBind]
		public void AddResult(CpBattleCommand_SyncResult.SendData result)
		{
			// Scalar fields are overwritten while drops and faith level-ups are appended. Repeated
			// calls therefore grow the lists but keep only the last totals. Any happy_power_ above
			// 0 sets IsHappyPower.
			result_.Gil = result.get_gil_;
			result_.JobExp = result.get_job_exp_;
			result_.TotalJobExp = result.total_job_exp_;
			result_.IsHappyPower = result.happy_power_ > 0 ? true : false;
			result_.ClanMemberCount = result.clan_count_;
			result_.GroupMemberCount = result.group_count_;

			CpPhotonServerRequest.ItemInfo[] drop_list = result.drop_list_;
			if(drop_list != null){
				for(int i = 0 ; i < drop_list.Length;++i){
					result_.AddDrop(drop_list[i]);
				}
			}

			CpPhotonServerRequest.FaithExp[] levelup_list = result.faith_data_list_ ;
			if(levelup_list != null){
				foreach(CpPhotonServerRequest.FaithExp exp in levelup_list){
					result_.LevelUpFaithList.Add(exp);
				}
			}
		}

		[CpLuaIgnoreBind]
		public void RequestTreasure(CpBattleCharaAccessor target, int rank)
		{
			if(target == null){ return;}
			CpBattleCharaModelControl model = target.GetModelControl();
			Transform effect_node = model.GetModel().transform;

			if(tresure_creator_ == null){ return;}

			tresure_creator_.GenerateTresureBox(effect_node , rank);
		}

		[CpLuaIgnoreBind]
		private void UpdateTp(CpUserTp info)
		{
			// Passes current and max TP to the header with 0.5f as the third argument.
			GetBattleFsm().GetHeader().HeaderField.SetTp(info.Current , info.Max, 0.5f);
		}

		public void SetTutorialTP(float tp)
		{
			// Acts only in tutorials. The int cast truncates the value, so 12.9 becomes 12.
			if(! IsTutorial() ) { return;}
			if(user_tp_ != null){
				user_tp_.UpdateCurrent((int)tp);
			}
		}

		[CpLuaIgnoreBind]
		private CpEmotionControllerTimeOut GetEmotionController()
		{
			if(emotion_controller_ == null){
				emotion_controller_ = GameObject.FindObjectOfType<CpEmotionControllerTimeOut>();
			}
			return emotion_controller_;
		}

		[CpLuaIgnoreBind]
		public bool IsTutorial()
		{
			// Requires field_scene_fsm_, which Start finds.
			return field_scene_fsm_.IsTutorial;
		}

		[CpLuaIgnoreBind]
		public void OnClickOptionCloseButton(){
			OnClickOptionCloseButton(true);
		}

		[CpLuaIgnoreBind]
		public void OnClickOptionCloseButton(bool cancel_se_play)
		{
			// Passing false lets the retire handler close the popup without a second sound.
			if( cancel_se_play && battle_fsm_ != null ){
				battle_fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			}
			if( field_scene_fsm_ != null && field_scene_fsm_.QuestDetailUi.IsOpened ){
				field_scene_fsm_.QuestDetailUi.Close(null);
			}
		}

		[CpLuaIgnoreBind]
		public void OnClickOptionRetireButton()
		{
			if(battle_fsm_ != null){
				battle_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			// Sets the retire flag, then closes the popup silently, since the OK sound has already
			// played.
			SetRetire(true);
			OnClickOptionCloseButton(false);
		}
		
		private void OnClick_OptionHelpButton()
		{
			if(battle_fsm_ != null){
				battle_fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			// Back-key close is turned off while help is shown and turned back on by the
			// completion callback. ShowHelpDetail runs that callback at once if help is already
			// open, so the flag is restored in that case too.
			field_scene_fsm_.QuestDetailUi.IsEnableBackKeyClose = false;
			this.ShowHelpDetail( kStatusSyncHelpId, delegate() {
				field_scene_fsm_.QuestDetailUi.IsEnableBackKeyClose = true;}
			);
		}

		[CpLuaIgnoreBind]
		public void EnterParty(CpBattleCharaAccessor character , int event_id)
		{
			// Stops the walk-in, then moves the character from reserve into the player team. It
			// continues only if AddMember succeeds: it recalculates the center, sets ATB, fills
			// the status UI, and announces the player's own entry outside tutorials.
			if(character == null){ return;}

			long chara_id = character.GetID();
			CpBattleUI battle_ui = battle_fsm_.BattleUI;

			//入場停止
			CpBattleCharaModelControl model_control = character.GetModelControl();	
			model_control.StopMove();
			model_control.SetAnimateFlg( "Run", false );
			model_control.SetPosition(0f, 0f, 0f);

			CpBattleUIPlayerStatusContainer player_status_container = battle_ui.GetPlayerStatusContainer();
			CpBattleUIStatusCloseLabel play_status_close_label = battle_ui.GetUI<CpBattleUIStatusCloseLabel>();
			long self_id = GetSelfID();
		
			PartyContainer.RemoveReserveMember(chara_id);
			bool succeeded = PartyContainer.AddMember((int)CpBattleSceneFsm.TeamIndex.Player , character);

			if(succeeded == false){ return;}
			
			PartyContainer.CalcPartyCenter();

			// In tutorials the character starts with a calculated ATB bonus; otherwise AddATB is
			// 0.
			character.AddATB = IsTutorial() ? battle_fsm_.Calculator.CalcATBCore(character) : 0.0f;

			if(player_status_container != null){
				player_status_container.SetParam(character ,
				                                 CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect3));
				character.GetParameter().SetAtbValue(character.GetParameter().GetAtbValue());
				if(IsTutorial()){
					player_status_container.SetTotalCombatPower(chara_id , character.GetTotalPower());
				}
			}

			if(self_id == chara_id){
				if(play_status_close_label != null){
					play_status_close_label.SetUIPosition(character);
				}
			}

			SetSystemEffect(character);
			
			if(IsTutorial() == false){
				if(self_id == chara_id){
					// Only the local player's own entry is sent from here.
					CommandContainer.SendEnterParty(chara_id ,  (int)CpBattleSceneFsm.TeamIndex.Player);
				}
			}
		}

		[CpLuaIgnoreBind]
		public void EnterStage(CpBattleCharaAccessor character , int partyid)
		{
			// Activates the model, moves it to the origin with the run animation, and registers
			// EnterParty as the move-finish callback, so entry completes when the character
			// arrives.
			if(character == null){ return;}

			CpBattleCharaModelControl model_control = character.GetModelControl();

			model_control.StopMove();
			model_control.GetModel().gameObject.SetActive(true);
			
			//入場
			model_control.SetMoveTo(0f, 0f, 0f, 1.0f, true, 1);
			model_control.SetAnimateFlg( "Run", true );

			character.SetMoveFinishCallBack(EnterParty);
		}

		[CpLuaIgnoreBind]
		public void InBattleBackKeyCallBack()
		{
			// Opens the quest detail popup only when it is closed; if it is already open, nothing
			// happens.
			if(field_scene_fsm_ == null){ return;}

			if(field_scene_fsm_.QuestDetailUi == null){ return;}

			if(!field_scene_fsm_.QuestDetailUi.IsOpened){
				field_scene_fsm_.QuestDetailUi.Open(null);
			}
		}


		protected void ShowHelpDetail( int help_id, System.Action closed_callback = null, bool is_sleep = false)
		{
			// The static NowOpened flag blocks a second help scene. In that case the callback runs
			// immediately, so callers still restore their state.
			if (CpHelpDetailSceneFsm.NowOpened) {
				if( closed_callback != null ){
					closed_callback();
				}
				return;
			}
			CpHelpDetailSceneFsm.NowOpened = true;

			CpHelpDetailSceneFsm.CpHelpDetailParam prm = new CpHelpDetailSceneFsm.CpHelpDetailParam();

			prm.HelpKey = (HelpTablePeer.KEY)help_id;
			prm.CompleteCallback = closed_callback;
			field_scene_fsm_.PushScene("HelpDetail", prm,is_sleep);
		}


		[CpLuaIgnoreBind]
		public void LoadBattleCharacterEvent(CpBattleCharaAccessor target)
		{
			// Only enemies that have an event entry get a CpBattleCharacterEvent component. It is
			// tracked so that FinishBattle can destroy it.
			if(target == null){ return;}

			CpBattleCharaCurrentParameter param = target.GetParameter();

			if(param == null){ return;}

			CpBattleCharaEnemyParameter enemy_param = param.GetBaseParameter() as CpBattleCharaEnemyParameter;
			
			if(enemy_param == null){ return;}

			BattleEventEnemyTable.BattleEventEnemyData data = CpEnemyDataAccessor.GetEnemyEvent(enemy_param.EnemyCharacterId);

			if(data == null){ return;}

			CpBattleCharacterEvent event_object = gameObject.AddComponent<CpBattleCharacterEvent>();

			if(event_object == null){ return;}

			event_object.Init(this , target);

			event_object.LoadEvent(data);

			character_event_list_.Add(event_object);
		}

		
		[CpLuaIgnoreBind]
		public bool IsLoadedBattleCharacterEvent()
		{
			// Returns true for an empty list, and false as soon as one event is still loading.
			bool is_load = true;
			foreach(CpBattleCharacterEvent chara in character_event_list_){
				if(chara.IsLoaded() == false){
					is_load = false;
					break;
				}
			}

			return is_load;
		}

		[CpLuaIgnoreBind]
		public void ExecBattleCharacterEvent(long userid , int eventid)
		{
			// Uses the first event object whose character matches userid; if none matches, nothing
			// happens.
			CpBattleCharacterEvent character = character_event_list_.Find(x => x.IsEventCharacter(userid));

			if(character == null){ return;}

			character.ExecEvent(eventid);
		}

		[CpLuaIgnoreBind]
		private string GenerateDefaultResourcePath(CpBattleResourcePath path,List<BattleSystemPathTable.BattleSystemPathData> paths, AbilityTable.AbilityData ability)
		{
			string full_path = string.Empty;

			// Takes the first row whose inclusive id range contains the ability id. For example,
			// range 1000 to 1999 with path "P/" gives "P/" + path_ for ability 1500. No matching
			// row gives an empty string.
			BattleSystemPathTable.BattleSystemPathData find_path = paths.Find(x => x.range_min_ <= path.ability_id_ && x.range_max_ >= path.ability_id_);

			if(find_path != null){
				full_path = find_path.Path + path.path_;
			}
			return full_path;
		}

		[CpLuaIgnoreBind]
		private string GenerateEffectResourcePath(CpBattleResourcePath path, List<BattleSystemPathTable.BattleSystemPathData> paths,AbilityTable.AbilityData ability)
		{
			string ret_path = "AssetBundle://";

			// A path without "Ability_" gets an empty string.
			if(!path.path_.Contains("Ability_") ){
				return string.Empty;
			}

			string filename = System.IO.Path.GetFileNameWithoutExtension(path.path_);
			Regex regex = new Regex("Ability_");
			// Example: "Fx/Ability_0012.prefab" gives the filename "Ability_0012" and then "0012".
			// The argument is a string, so D4 does not pad it, and "Ability_12" would give
			// "..._12".
			string package_name = string.Format("abilitypackage_ability_{0:D4}", regex.Replace(filename, string.Empty));


			ret_path = string.Format("{0}{1}/Package/AbilityPackage/{2}", ret_path, package_name, path.path_);
			return ret_path;
		}

		[CpLuaIgnoreBind]
		private string GenerateMotionResourcePath(CpBattleResourcePath path, List<BattleSystemPathTable.BattleSystemPathData> paths, AbilityTable.AbilityData ability)
		{
			string ret_path = "AssetBundle://";

			if(!path.path_.Contains("AB_")){
				return string.Empty;
			}
			
			string filename = System.IO.Path.GetFileNameWithoutExtension(path.path_);
			Regex regex = new Regex("AB_");
			string package_name = string.Format("abilitymotion_ab_{0}" , regex.Replace(filename , string.Empty).ToLower());
			
			ret_path = string.Format("{0}{1}/Package/AbilityMotion/{2}", ret_path , package_name, path.path_);
			return ret_path;
		}

		[CpLuaIgnoreBind]
		public void ClearQuestDetailUiCallback()
		{
			// Resets the three popup handlers to dummies and closes the popup if it is open, so
			// the buttons no longer reach this battle's handlers.
			if(field_scene_fsm_ != null
			   && field_scene_fsm_.QuestDetailUi != null){
				field_scene_fsm_.QuestDetailUi.OnClickEnterButton = CpChopinGameUtility.DummyFunction;
				field_scene_fsm_.QuestDetailUi.OnClickCloseButton = CpChopinGameUtility.DummyFunction;
				field_scene_fsm_.QuestDetailUi.OnClickHelpButton = CpChopinGameUtility.DummyFunction;

				if (field_scene_fsm_.QuestDetailUi.IsOpened) {
					field_scene_fsm_.QuestDetailUi.Close(null);
				}
			}
		}
	}
}

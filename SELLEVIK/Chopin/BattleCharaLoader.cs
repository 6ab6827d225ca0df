/*
 * Loads one battle character through a chain of states: model load, building the character
 * accessor and its Lua abilities, collecting each ability's resource paths, then effect, motion
 * and audio loads, and finally registering the character with the battle system. Load stores the
 * LoaderSetting and fires Next from IdleState. Each loading state then fires Next from its Enter,
 * from a load callback or from Update. Error from a loading state goes to ErrorState, which
 * forwards straight to CancelState, and CancelRequest fires Cancel. The states share the owner's
 * loader_, model_response_, accessor_, resource_list_ and ability_audio_list_, and each is filled
 * by an earlier state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class BattleCharaLoader : CpStateMachineBehaviour<BattleCharaLoader>
	{
		/// <summary>
		/// Only stored and exposed through EntryMode; nothing in this class branches on it.
		/// </summary>
		public enum Mode
		{
			DIRECT,
			ENTER_STAGE
		}

		/// <summary>
		/// Next starts at 1, so Cancel, Error and Debug are 2, 3 and 4; InitStateTable gives Debug
		/// no transition.
		/// </summary>
		public enum StateEvent
		{
			Next = 1,
			Cancel,
			Error,
			Debug
		}

		/// <summary>
		/// Per-character input handed to Load. system_ is dereferenced without a null check in
		/// ModelLoadState and SetUpBattleCharaAccessor, so those states expect it to be set.
		/// </summary>
		public class LoaderSetting
		{
			public long user_id_;
			public int user_type_;
			public int faith_id_;
			public int photon_id_;
			public int index_;
			public CpCharacterModelContainer model_container_;
			public CpBattleEffectContainer effect_container_;
			public CpBattleLuaMotionContainer motion_container_;
			public CpBattleAudioContainer audio_container_;
			public CpBattleLuaSystem system_;
		}

		public LoaderSetting loader_;
		private CpBattleCharaAccessor accessor_;
		private BattleCharaModelLoader.BattleCharaModelResponnse model_response_;
		private BattleActionContainer action_container_;
		/// <summary>
		/// Holds unique entries built by AddResourcePath; the effect, motion and audio states each
		/// read it filtered by resource type.
		/// </summary>
		private List<CpBattleResourcePath> resource_list_ = new List<CpBattleResourcePath>();
		/// <summary>
		/// Ability ids whose audio info the audio container already holds, kept without duplicates
		/// and loaded by id in AudioLoadState.
		/// </summary>
		private List<int> ability_audio_list_ = new List<int>();
		private Mode entry_mode_;
		/// <summary>
		/// Set only by CancelRequest and never cleared in this class, so any Load after a cancel
		/// returns without doing anything.
		/// </summary>
		private bool canceled_;

		public LoaderSetting Loader
		{
			get
			{
				return this.loader_;
			}
		}

		public long UserId
		{
			get
			{
				if (this.loader_ != null)
				{
					return this.loader_.user_id_;
				}
				return 0L;
			}
		}

		/// <summary>
		/// True for any user type other than USER_TYPE_USER; false before Load has stored a
		/// setting.
		/// </summary>
		public bool IsFaith
		{
			get
			{
				if (this.loader_ != null)
				{
					return this.loader_.user_type_ != CpCharacterModelContainer.USER_TYPE_USER;
				}
				return false;
			}
		}

		public CpBattleCharaAccessor Accessor
		{
			get
			{
				return this.accessor_;
			}
			set
			{
				this.accessor_ = value;
			}
		}

		/// <summary>
		/// Written by ModelLoadState on success and read by CharacterSetUpState and CompleteState.
		/// </summary>
		public BattleCharaModelLoader.BattleCharaModelResponnse ModelResponse
		{
			set
			{
				this.model_response_ = value;
			}
		}

		/// <summary>
		/// Replaces the container found by FindObjectOfType in InitStateTable.
		/// </summary>
		public BattleActionContainer ActionContainer
		{
			set
			{
				this.action_container_ = value;
			}
		}

		public Mode EntryMode
		{
			get
			{
				return this.entry_mode_;
			}
			set
			{
				this.entry_mode_ = value;
			}
		}

		//====================================//
		//	Unity
		//====================================//
		#region UnityFunctions

		protected override void Update()
		{
			base.Update();
		}

		#endregion

		//====================================//
		//	State
		//====================================//
		#region CpStateMachine

		protected override void InitStateTable()
		{
			// SetUpBattleCharaAccessor registers ability Lua through this container, so it stays
			// null in a scene without one unless ActionContainer is set.
			this.action_container_ = FindObjectOfType<BattleActionContainer>();
			this.state_machine_.AddTransition<IdleState, ModelLoadState>((int)StateEvent.Next);
			this.state_machine_.AddTransition<IdleState, CancelState>((int)StateEvent.Cancel);
			this.state_machine_.AddTransition<ModelLoadState, CharacterSetUpState>((int)StateEvent.Next);
			this.state_machine_.AddTransition<ModelLoadState, ErrorState>((int)StateEvent.Error);
			this.state_machine_.AddTransition<ModelLoadState, CancelState>((int)StateEvent.Cancel);
			this.state_machine_.AddTransition<CharacterSetUpState, CreateResourceListState>((int)StateEvent.Next);
			this.state_machine_.AddTransition<CharacterSetUpState, ErrorState>((int)StateEvent.Error);
			this.state_machine_.AddTransition<CharacterSetUpState, CancelState>((int)StateEvent.Cancel);
			this.state_machine_.AddTransition<CreateResourceListState, EffectLoadState>((int)StateEvent.Next);
			this.state_machine_.AddTransition<CreateResourceListState, ErrorState>((int)StateEvent.Error);
			this.state_machine_.AddTransition<CreateResourceListState, CancelState>((int)StateEvent.Cancel);
			this.state_machine_.AddTransition<EffectLoadState, MotionLoadState>((int)StateEvent.Next);
			this.state_machine_.AddTransition<EffectLoadState, ErrorState>((int)StateEvent.Error);
			this.state_machine_.AddTransition<EffectLoadState, CancelState>((int)StateEvent.Cancel);
			this.state_machine_.AddTransition<MotionLoadState, AudioLoadState>((int)StateEvent.Next);
			this.state_machine_.AddTransition<MotionLoadState, ErrorState>((int)StateEvent.Error);
			this.state_machine_.AddTransition<MotionLoadState, CancelState>((int)StateEvent.Cancel);
			// CompleteState is given no outgoing transition here.
			this.state_machine_.AddTransition<AudioLoadState, CompleteState>((int)StateEvent.Next);
			this.state_machine_.AddTransition<AudioLoadState, ErrorState>((int)StateEvent.Error);
			this.state_machine_.AddTransition<AudioLoadState, CancelState>((int)StateEvent.Cancel);
			// ErrorState re-sends Error from its Enter, so this edge turns every error into the
			// cancel cleanup.
			this.state_machine_.AddTransition<ErrorState, CancelState>((int)StateEvent.Error);
			this.state_machine_.SetStartState<IdleState>();
		}

		/// <summary>
		/// Next is mapped to ModelLoadState only from IdleState in this table.
		/// </summary>
		public void Load(LoaderSetting loader)
		{
			if (this.canceled_)
			{
				return;
			}
			this.loader_ = loader;
			this.state_machine_.SendEvent((int)StateEvent.Next);
		}

		/// <summary>
		/// Coroutine run by CharacterSetUpState that ties the new accessor to this user and
		/// prepares its abilities, then invokes callback to advance.
		/// </summary>
		private IEnumerator SetUpBattleCharaAccessor(CpBattleCharaAccessor accessor, System.Action callback)
		{
			this.accessor_ = accessor;
			this.accessor_.SetID(this.loader_.user_id_);
			CpBattleCharaCurrentParameter current_param = accessor.GetParameter();
			if (current_param != null)
			{
				// Starts the gauge 0.01 below ATB_MAX; if ATB_MAX were 100 it would start at
				// 99.99.
				current_param.SetAtbValue(CpBattleSceneFsm.ATB_MAX - 0.01f);
			}
			CpBattleLuaAbilityContainer ab_container = this.accessor_.GetAbilityContainer();
			ab_container.InitAbilityThread(this.loader_.system_);
			yield return new WaitForEndOfFrame();
			CpBattleCharaParameter param = this.accessor_.GetParameter().GetBaseParameter();
			int count = param.GetAbilityNum();
			// Each ability's Lua is registered and waited on before the next one is registered, so
			// three abilities load one after another.
			for (int i = 0; i < count; i++)
			{
				CpBattleCharaParameter.AbilityData ability_data = param.GetAbilityData(i);
				this.action_container_.RegistLua(ability_data.AbilityID);
				while (!this.action_container_.IsLoaded(ability_data.AbilityID))
				{
					yield return new WaitForEndOfFrame();
				}
			}
			// Abilities are added to the system only after every Lua load above has finished;
			// GetAbility later asks system_ for them by these ids.
			for (int j = 0; j < count; j++)
			{
				CpBattleCharaParameter.AbilityData ability_data = param.GetAbilityData(j);
				this.loader_.system_.AddAbility(ability_data.AbilityID, ability_data.AssetCategory, ability_data.AbilityLevel, accessor);
			}
			if (callback != null)
			{
				callback();
			}
			yield return null;
		}
		/// <summary>
		/// Entries match on path, resource type and ability id; a duplicate keeps the larger count,
		/// so counts of 2 then 3 leave one entry with 3.
		/// </summary>
		private void AddResourcePath(CpBattleResourcePath path)
		{
			var resourcePath = this.resource_list_.Find((CpBattleResourcePath x) => { return (x.path_ == path.path_ && x.resource_type_ == path.resource_type_ && x.ability_id_ == path.ability_id_); });
			if (resourcePath != null)
			{
				resourcePath.resource_count_ = Mathf.Max(resourcePath.resource_count_, path.resource_count_);
				return;
			}
			this.resource_list_.Add(path);
		}

		private void AddAbilityAudioID(int ability_id)
		{
			if (!this.ability_audio_list_.Contains(ability_id))
			{
				this.ability_audio_list_.Add(ability_id);
			}
		}

		private int[] GetAbilityAudioList()
		{
			return this.ability_audio_list_.ToArray();
		}

		private CpBattleActionLuaObject GetAbility(int abilityid)
		{
			return this.loader_.system_.GetAbility(abilityid);
		}

		private List<CpBattleResourcePath> GetResourcePath(CpBattleResourcePath.ResourceType type)
		{
			// Returns a new list, so callers do not change resource_list_ through it.
			return this.resource_list_.FindAll((CpBattleResourcePath x) => { return x.resource_type_ == type; });
		}

		public void CancelRequest()
		{
			this.canceled_ = true;
			// Sets the flag before sending the event, so a Load call made after this point is
			// ignored.
			this.state_machine_.SendEvent((int)StateEvent.Cancel);
		}

		/// <summary>
		/// Returns early when Load was never called; otherwise cancels this user's pending effect
		/// and motion loads and removes this loader from the battle system.
		/// </summary>
		private void LoadCancel()
		{
			if (this.loader_ == null)
			{
				return;
			}
			CpBattleEffectContainer battleEffectContainer = this.loader_.effect_container_;
			CpBattleLuaMotionContainer battleMotionContainer = this.loader_.motion_container_;
			CpBattleLuaSystem battleSystem = this.loader_.system_;
			if (battleEffectContainer != null)
			{
				battleEffectContainer.CancelLoader(UserId);
			}
			if (battleMotionContainer != null)
			{
				battleMotionContainer.CancelLoader(UserId);
			}
			if (battleSystem != null)
			{
				battleSystem.RemoveLoader(this);
			}
		}
		#endregion
		private class IdleState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
		}

		/// <summary>
		/// Runs a BattleCharaModelLoader component built from the setting and moves on according to
		/// its OnFinish result.
		/// </summary>
		private class ModelLoadState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			BattleCharaModelLoader loader_;

			#region CpStateMachine

			public override void Enter()
			{
				// Added to the owner's GameObject and destroyed again in Exit.
				this.loader_ = this.Owner.gameObject.AddComponent<BattleCharaModelLoader>();
				this.loader_.OnFinish += this.LoadFinishCallBack;
				BattleCharaModelLoader.BattleCharaModelRequest request = new BattleCharaModelLoader.BattleCharaModelRequest();
				request.index_ = this.Owner.loader_.index_;
				request.user_id_ = this.Owner.loader_.user_id_;
				request.user_type_ = this.Owner.loader_.user_type_;
				request.faith_id_ = this.Owner.loader_.faith_id_;
				request.model_container_ = this.Owner.loader_.model_container_;
				request.spawn_id_ = this.Owner.loader_.system_.GetSpawnID();
				request.user_info_ = this.Owner.loader_.system_.UserInfo;
				bool is_tutorial = this.Owner.loader_.system_.IsTutorial();
				this.loader_.Load(request, is_tutorial);
			}

			public override bool Event(int event_id)
			{
				// Unsubscribing on Cancel means a finish that arrives later can no longer send
				// Error or Next into the cancelled machine.
				if (event_id == (int)StateEvent.Cancel && this.loader_ != null)
				{
					this.loader_.OnFinish -= this.LoadFinishCallBack;
				}
				return base.Event(event_id);
			}

			public override void Exit()
			{
				if (this.loader_ != null)
				{
					Destroy(this.loader_);
					this.loader_ = null;
				}
			}
			#endregion

			private void LoadFinishCallBack(BattleCharaModelLoader.BattleCharaModelResponnse response)
			{
				// A null response and a non-Success result both end in Error; only success stores
				// the response before sending Next.
				if (response == null)
				{
					this.Owner.state_machine_.SendEvent((int)StateEvent.Error);
					return;
				}
				if (response.result_ != BattleCharaModelLoader.Result.Success)
				{
					this.Owner.state_machine_.SendEvent((int)StateEvent.Error);
					return;
				}
				this.Owner.ModelResponse = response;
				this.Owner.state_machine_.SendEvent((int)StateEvent.Next);
			}
		}

		/// <summary>
		/// Builds the accessor from the model response and advances once the setup coroutine calls
		/// back.
		/// </summary>
		private class CharacterSetUpState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			public override void Enter()
			{
				CpBattleCharaAccessor accessor = CreateBattleCharaAccessor();
				// The coroutine runs on the owner because this state object is not a
				// MonoBehaviour.
				this.Owner.StartCoroutine(this.Owner.SetUpBattleCharaAccessor(accessor, new System.Action(OnCharaSetUp)));
			}

			private void OnCharaSetUp()
			{
				this.Owner.state_machine_.SendEvent((int)StateEvent.Next);
			}

			public override void Exit()
			{

			}

			private CpBattleCharaAccessor CreateBattleCharaAccessor()
			{
				var response = this.Owner.model_response_;
				CpBattleCharaAccessor accessor = new CpBattleCharaAccessor();
				CpBattleCharaParameter param = CreateBattleParameter();
				CpBattleCharaCurrentParameter cu_para = new CpBattleCharaCurrentParameter();
				CpBattleCharaStatus status = new CpBattleCharaStatus();
				CpBattleHateSystem hate_system = new CpBattleHateSystem();
				cu_para.SetBaseParameter(param);
				cu_para.SetUserType(this.Owner.loader_.user_type_);
				accessor.SetParameter(cu_para);
				accessor.SetModel(response.model_);
				accessor.SetStatus(status);
				accessor.SetHateSystem(hate_system);
				accessor.SetPhotonID(response.photon_id_);
				accessor.SetClan(response.clan);
				// When the loaded character is the local user, the clan from the response is
				// copied into the shared user info as its guild.
				if (this.Owner.loader_.user_id_ == this.Owner.loader_.system_.UserInfo.UserId)
				{
					this.Owner.loader_.system_.UserInfo.Guild = response.clan;
				}
				return accessor;
			}

			private CpBattleCharaParameter CreateBattleParameter()
			{
				var response = this.Owner.model_response_;
				CpBattleCharaParameter param = new CpBattleCharaParameter();
				param.PersonalData.name_ = response.name_;
				param.PersonalData.hp_ = response.hp_;
				param.PersonalData.main_job_ = response.main_job_id_;
				param.PersonalData.agi_ = response.agi_;
				param.PersonalData.total_power_ = response.total_power_;
				// Weapon slot 1 receives the main weapon kind from the response.
				CpBattleCharaParameter.WEAPON_DATA weapon = param.Get_Weapon(1);
				weapon.kind_ = response.main_weapon_kind_;
				this.AddAbilityID(param, response);
				return param;
			}

			private void AddAbilityID(CpBattleCharaParameter param, BattleCharaModelLoader.BattleCharaModelResponnse response)
			{
				if (response.ability_idlist_ == null)
				{
					return;
				}
				for (int i = 0; i < response.ability_idlist_.Length; i++)
				{
					// Every id is stored with the main job id, the COMMAND_ABILITY category and
					// level 1.
					param.AbilityIDList.Add(new CpBattleCharaParameter.AbilityData(response.ability_idlist_[i], response.main_job_id_, EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY, 1));
				}
			}
		}

		/// <summary>
		/// Finishes in one step: every ability's resources are gathered and Next is sent from
		/// Enter.
		/// </summary>
		private class CreateResourceListState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			public override void Enter()
			{
				CpBattleCharaParameter param = this.Owner.accessor_.GetParameter().GetBaseParameter();
				CpBattleActionLuaObject action = null;
				int count = param.GetAbilityNum();
				CpBattleCharaParameter.AbilityData data = null;
				for (int i = 0; i < count; i++)
				{
					data = param.GetAbilityData(i);
					// The ability object can be null, and AddAbilityResourcePath skips it.
					action = this.Owner.GetAbility(data.AbilityID);
					this.AddAbilityResourcePath(action);
				}
				this.Owner.state_machine_.SendEvent((int)StateEvent.Next);
			}

			public override void Exit()
			{

			}

			private void AddAbilityResourcePath(CpBattleActionLuaObject action)
			{
				if (action == null)
				{
					return;
				}
				var audio = this.Owner.loader_.audio_container_;
				// The id is recorded only when the audio container already has audio info for this
				// ability.
				bool isCommonAudio = !audio.HasAbilityAudioInfo(action.AbilityID);
				if (isCommonAudio == false)
				{
					this.Owner.AddAbilityAudioID(action.AbilityID);
				}
				List<CpBattleResourcePath> resources = action.GetResourcePath();
				if (resources == null)
				{
					return;
				}
				foreach (CpBattleResourcePath res in resources)
				{
					this.Owner.AddResourcePath(res);
				}
			}
		}

		/// <summary>
		/// Requests every effect path from the effect container, using asset paths built by the
		/// battle system.
		/// </summary>
		private class EffectLoadState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			int effect_count;

			public override void Enter()
			{
				List<CpBattleResourcePath> paths = this.Owner.GetResourcePath(CpBattleResourcePath.ResourceType.EFFECT);
				CpBattleEffectContainer effect_container = this.Owner.loader_.effect_container_;
				long user_id = this.Owner.loader_.user_id_;
				CpBattleLuaSystem battle_system = this.Owner.loader_.system_;
				effect_count = paths.Count;
				string path = string.Empty;
				for (int i = 0; i < paths.Count; i++)
				{
					path = this.Owner.Loader.system_.MakeAbilityAssetPath(paths[i]);
					effect_count = 0;
					// The last argument is true when this character's user id equals the battle
					// system's self id.
					effect_container.Load(path, this.Owner.loader_.user_id_, null, user_id == battle_system.GetSelfID());
				}
				// With no effect paths this sends Next straight from Enter.
				if (effect_count <= 0)
				{
					this.Owner.state_machine_.SendEvent((int)StateEvent.Next);
				}
			}

			public override void Exit()
			{

			}

			private void LoadEnd()
			{
				effect_count--;
				if (effect_count <= 0)
				{
					this.Owner.state_machine_.SendEvent((int)StateEvent.Next);
				}
			}
		}

		/// <summary>
		/// Counts outstanding clip loads and advances when the count reaches zero.
		/// </summary>
		private class MotionLoadState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			int motion_count;

			public override void Enter()
			{
				List<CpBattleResourcePath> paths = this.Owner.GetResourcePath(CpBattleResourcePath.ResourceType.ANIMATIONCLIP);
				CpBattleLuaMotionContainer motion_container = this.Owner.loader_.motion_container_;
				long user_id = this.Owner.loader_.user_id_;
				CpBattleLuaSystem battle_system = this.Owner.loader_.system_;
				motion_count = paths.Count;
				string path = string.Empty;
				for (int i = 0; i < paths.Count; i++)
				{
					path = this.Owner.Loader.system_.MakeAbilityAssetPath(paths[i]);
					// A request that returns false is subtracted at once. With three paths where
					// one returns false, the count drops to 2, and two LoadEnd calls take it to 0
					// and send Next.
					if (!motion_container.LoadClip(path, this.Owner.loader_.user_id_, LoadEnd, user_id == battle_system.GetSelfID()))
					{
						this.motion_count--;
					}
				}
				// An empty path list leaves the count at 0, so Next fires from Enter.
				if (motion_count <= 0)
				{
					this.Owner.state_machine_.SendEvent((int)StateEvent.Next);
				}
			}

			public override void Exit()
			{

			}

			private void LoadEnd()
			{
				motion_count--;
				if (motion_count <= 0)
				{
					this.Owner.state_machine_.SendEvent((int)StateEvent.Next);
				}
			}
		}

		/// <summary>
		/// Issues every audio request in Enter and advances on its first Update without waiting for
		/// the audio to finish loading.
		/// </summary>
		private class AudioLoadState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			public override void Enter()
			{
				List<CpBattleResourcePath> paths = this.Owner.GetResourcePath(CpBattleResourcePath.ResourceType.AUDIO);
				CpBattleAudioContainer audio = this.Owner.loader_.audio_container_;
				int[] ability_audio_id_list = this.Owner.GetAbilityAudioList();
				if (ability_audio_id_list != null)
				{
					for (int i = 0; i < ability_audio_id_list.Length; i++)
					{
						// Ability audio is requested by ability id before the per-path audio.
						audio.LoadAudio(ability_audio_id_list[i], false, 1073741824u, CpBattleAudioContainer.SaveMode.Tmp, 0.0f);
					}
				}
				for (int i = 0; i < paths.Count; i++)
				{
					// The path's resource count is passed with each request, and its info is then
					// registered with the audio container.
					audio.LoadAudio(paths[i].path_, false, 1073741824u, CpBattleAudioContainer.SaveMode.Tmp, 0.0f, paths[i].resource_count_);
					audio.AddAbilityAudioInfo(paths[i]);
				}
			}

			public override void Exit()
			{

			}

			/// <summary>
			/// Sends Next on the first update after Enter.
			/// </summary>
			public override void Update()
			{
				this.Owner.state_machine_.SendEvent((int)StateEvent.Next);
			}
		}

		/// <summary>
		/// Final state for both cancel and error, where LoadCancel releases this user's pending
		/// loads.
		/// </summary>
		private class CancelState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			public override void Enter()
			{
				this.Owner.LoadCancel();
			}

			public override void Exit()
			{
			}
		}

		private class ErrorState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			public override void Enter()
			{
				this.Owner.state_machine_.SendEvent((int)StateEvent.Error);
			}

			public override void Exit()
			{

			}
		}

		/// <summary>
		/// Registers the finished loader with the battle system if one is set.
		/// </summary>
		private class CompleteState : CpStateMachine<BattleCharaLoader>.CpStateBase
		{
			public override void Enter()
			{
				CpBattleLuaSystem system = this.Owner.loader_.system_;
				if (system != null)
				{
					system.RegistCharacter(this.Owner);
				}
			}

			public override void Exit()
			{
				// Adding the model to the post glow happens when this state is left, not when it
				// is entered.
				this.ResistPostGlowCamera();
			}

			/// <summary>
			/// Returns quietly if there is no main camera, the camera has no CpPostGlow, or there
			/// is no model.
			/// </summary>
			public void ResistPostGlowCamera()
			{
				Camera main = Camera.main;
				if (main == null)
				{
					return;
				}
				CpPostGlow cpPostGlow = main.GetComponent<CpPostGlow>();
				if (cpPostGlow == null)
				{
					return;
				}
				CpCharacter character = this.Owner.model_response_.model_;
				if (character != null)
				{
					cpPostGlow.AddPlayer(character.gameObject);
				}
			}
		}
	}
}

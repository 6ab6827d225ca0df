/*
 * Stands in for a battle server during a scripted battle. It watches each character's ATB gauge,
 * lets NPC AI act once a gauge is full, and builds the damage and ailment results for each ability
 * command from per-ability settings loaded through Lua. It also sends one result command when a
 * side has no living member. Command and Party must be set before Init, because Init subscribes to
 * events on both, and Final removes those subscriptions. Flags held by the event manager gate NPC
 * attacks and automatic result sending, and they drive a one-time switch that turns on attacks and
 * aims hate at the user.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class CpBattleDummyServer
	{
		private CpBattleLuaParamCalculator calculator_;
		private CpBattleLuaAICalculator ai_calculator_;
		private CpBattleCommandContainer container_;
		private CpBattleLuaPartyContainer party_;
		private CpBattleLuaSystem system_;
		/// <summary>
		/// Seeded in Init; supplies the damage rolls and the random seed sent with each AI ability
		/// command.
		/// </summary>
		private CpBattleRandom randomizer_ = new CpBattleRandom();
		/// <summary>
		/// Set once a result has been sent, so UpdateCharacter sends no further results; Init
		/// resets it.
		/// </summary>
		private bool checked_result_;
		/// <summary>
		/// Characters whose gauge reached max. An entry stays here and is retried on each
		/// UpdateCharacter until UpdateCommandSelect sends a command for it.
		/// </summary>
		private List<CpBattleCharaAccessor> action_target_ = new List<CpBattleCharaAccessor>();
		/// <summary>
		/// Init registers only TypeID 13 (UseAbility); OnAddCommand ignores every other type.
		/// </summary>
		private Dictionary<int,CommandFunc> command_funcs_ = new Dictionary<int, CommandFunc>();
		/// <summary>
		/// Per-ability settings filled by DummyPlayerDataSetting.Setup, which keeps a reference to
		/// this same dictionary. Lookups fall back to defaults when an ability has no entry.
		/// </summary>
		private Dictionary<int,AbilityDummyInfo> ability_info_ = new Dictionary<int, AbilityDummyInfo>();
		private CpBattleLuaEventManager event_manager_;
		private DummyPlayerDataSetting job_setting_ = new DummyPlayerDataSetting();
		private long user_id_;

		private delegate void CommandFunc(CpBattleCommandContainer.CommandData com);

		public enum TeamIndex
		{
			NoSide,
			TeamA,
			TeamB,
		}
		public enum TutoBattleEvent
		{
			ATTACK = 1,
			LOCK_FINISH_BATTLE = 2,
			DEFAULT_HATE_MODE = 3,
		}
		public CpBattleDummyServer(){}

		public CpBattleCommandContainer Command
		{
			set{
				container_ = value;
			}
		}
		public CpBattleLuaPartyContainer Party
		{
			set{
				party_ = value;
			}
		}

		public CpBattleLuaSystem BattleSystem
		{
			set{
				system_ = value;
			}
		}
		/// <summary>
		/// Call once per instance. A second call would add key 13 again, which Dictionary.Add
		/// rejects with an exception.
		/// </summary>
		public void Init(CpBattleLuaParamCalculator calc,CpScriptEngine engine,long user_id)
		{
			calculator_ = calc;
			ai_calculator_ = new CpBattleLuaAICalculator(calculator_);
			user_id_ = user_id;
			// Seeding from the frame count makes the rolls depend on the frame the battle starts
			// on.
			randomizer_.SetRandomSeed (Time.frameCount);
			checked_result_ = false;
			party_.Updater.OnUpdateATB += UpdateATB;
			container_.OnAddCommand += OnAddCommand;
			command_funcs_.Add(13,UseAbility);
			ability_info_.Clear(); //明示的にクリア
			// Setup clears this dictionary and refills it from the Lua data for the current job.
			job_setting_.Setup(ability_info_, engine);

			//UI残留物整合
			CpBattleUICommandControl uicommand = GameObject.FindObjectOfType<CpBattleUICommandControl> ();
			if (uicommand != null) {
				uicommand.OnEnableListMaked += UpdateCommandBtn;
				uicommand.OnCommandIdleFinish += CommandWindowIdleFinish;
				uicommand.OnSelectdCallBack += CommandSelectedCallBack;
			}

			//特定コールバックフック
			event_manager_ = GameObject.FindObjectOfType<CpBattleLuaEventManager>();
			if (event_manager_ != null) {
				// Starting with DEFAULT_HATE_MODE set means the first UseAbility passes through
				// DefaultHateMode, which turns NPC attacks on.
				event_manager_.SetEventFlg ((int)TutoBattleEvent.DEFAULT_HATE_MODE, 1);
			}

		}

		/// <summary>
		/// Detaches the handlers attached in Init. container_ and system_ stay assigned, and
		/// ability_info_ keeps its entries.
		/// </summary>
		public void Final()
		{
			calculator_ = null;
			ai_calculator_ = null;
			//外で共有参照
			party_.Updater.OnUpdateATB -= UpdateATB;
			party_ = null;
			container_.OnAddCommand -= OnAddCommand;

			//UI残留物整合
			CpBattleUICommandControl uicommand = GameObject.FindObjectOfType<CpBattleUICommandControl> ();
			if (uicommand != null) {
				uicommand.OnEnableListMaked -= UpdateCommandBtn;
				uicommand.OnCommandIdleFinish -= CommandWindowIdleFinish;
				uicommand.OnSelectdCallBack -= CommandSelectedCallBack;
			}

			event_manager_ = null;
		}

		/// <summary>
		/// Reports the highest MonsterRank in team 2 to the battle system; nothing happens if
		/// BattleSystem was never set.
		/// </summary>
		public void OnUpdateEnter()
		{
			if(system_ != null)
				system_.SetEnemyGroupType(GetMaxMonsterRank());
		}
		
		/// <summary>
		/// Runs in three steps: clear finished ailments, let each queued character try to act, then
		/// check whether a side has been wiped out.
		/// </summary>
		public void UpdateCharacter(bool update)
		{
			//全員のバステ状態を見て、終了してたら解除する。
			UpdateAilmentIcon();

			// The index only advances when an element is kept, because RemoveAt shifts later
			// entries down. For example, removing index 0 of [a, b] moves b to index 0, and b is
			// checked next.
			int i = 0;
			while(i<action_target_.Count)
			{
				if(UpdateCommandSelect(action_target_[i]))
				{
					action_target_.RemoveAt(i);
				}
				else
				{
					++i;
				}
			}

			//戦闘終了ロック中は、自動結果送信を行わない
			if (event_manager_.GetEventFlg ((int)TutoBattleEvent.LOCK_FINISH_BATTLE) == 1)
				return;


			if(checked_result_)
				return;

			// Team 2 wiped out sends win_team 1, and team 1 wiped out sends 2. Both checks run in
			// the same call, so if both sides are dead, both results are sent.
			if(!HasAliveMember(2))
			{
				SetResultCommand(1);
				checked_result_ = true;
			}

			if(!HasAliveMember(1))
			{
				SetResultCommand(2);
				checked_result_ = true;
			}
		}

		/// <summary>
		/// Returns true only when the AI gave an ability id and a target array and a use-ability
		/// command was sent. False keeps the character queued.
		/// </summary>
		private bool UpdateCommandSelect(CpBattleCharaFrame target)
		{
			int abilityid = -1;
			CpBattleCharaAccessor[] targets = null;

			targets = CalcAction(target,out abilityid);
			
			if(abilityid == -1)
				return false;
			
			if(targets == null)
				return false;

			// Callers pass entries of action_target_, which are already accessors, so this cast
			// gives back the same object.
			CpBattleCharaAccessor actor = target as CpBattleCharaAccessor;
			CpBattleLuaAbilityContainer.BattleLuaAbility ab = actor.GetAbilityContainer().GetAbility(abilityid);
			container_.SendUseAbility(target.GetID(),ab,targets,randomizer_.GetRandomRangeInt(int.MinValue,int.MaxValue),ab.GetIndex());
			return true;
		}

		/// <summary>
		/// Returns null, leaving abilityid at -1, while the ATTACK flag is 0 or the character has
		/// no AI. Otherwise element 1 of the AI result is parsed as the ability id and element 2 is
		/// taken as the target array.
		/// </summary>
		private CpBattleCharaAccessor[] CalcAction(CpBattleCharaFrame target,out int abilityid)
		{
			abilityid = -1;

			//戦闘AIフラグ(1がNPCのAI動)
			if (event_manager_.GetEventFlg ((int)TutoBattleEvent.ATTACK) == 0) {
				return null;
			}

			CpBattleCharaAccessor[] targets = null;
			object[] ret = null;
			CpBattleLuaAI ai = target.GetAI();
			if(ai == null)
				return null;
			
			ret = ai_calculator_.CalcAI(ai,target as CpBattleCharaAccessor);
			abilityid = int.Parse(ret[1].ToString());
			targets = ret[2] as CpBattleCharaAccessor[];

			return targets;
		}

		/// <summary>
		/// A missing or empty party counts as alive, so it never causes a result. Otherwise the
		/// method returns true at the first non-null member that is not Dead.
		/// </summary>
		private bool HasAliveMember(int teamid)
		{
			CpBattleLuaPartyContainer.BattleParty party = party_.GetParty(teamid);
			if(party == null)
				return true;
			
			CpBattleCharaAccessor[] member = party.GetMember();
			if(member.Length == 0)
				return true;
			
			for(int i=0;i<member.Length;i++)
			{
				if(member[i] == null)
					continue;
				
				if(!member[i].GetStatus().IsValid(CpBattleBadStatusConfig.BadStatusIndex.Dead))
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Every member from GetAllMember(true) has its finished statuses cleared; null members,
		/// null statuses and null lists are skipped.
		/// </summary>
		private void UpdateAilmentIcon()
		{
			CpBattleCharaAccessor[] member_list = party_.GetAllMember(true);
			CpBattleCharaStatus status = null;
			CpBattleCharaStatus.Status[] status_list = null;
			
			if(member_list == null)
				return;
			
			for(int i=0;i<member_list.Length;i++)
			{
				if(member_list[i] == null)
					continue;
				
				status = member_list[i].GetStatus();
				
				if(status == null)
					continue;
				
				status_list = status.GetStatusAll();
				if(status_list == null)
					continue;
				
				DeleateAilment(status_list,status);
			}
		}
		
		/// <summary>
		/// Only valid entries that report IsAllFinish are cleared, by their ID.
		/// </summary>
		private void DeleateAilment(CpBattleCharaStatus.Status[] status_list,CpBattleCharaStatus status)
		{
			if(status_list == null)
				return;
			
			for(int i=0;i<status_list.Length;i++)
			{
				if(status_list[i] == null)
					continue;
				
				if(!status_list[i].IsValid())
					continue;
				
				if(!status_list[i].IsAllFinish())
					continue;
				
				status.ClearStatus(status_list[i].ID);
			}
		}

		/// <summary>
		/// Both AI commands and commands from other senders reach this handler through
		/// container_.OnAddCommand.
		/// </summary>
		private void OnAddCommand(CpBattleCommandContainer.CommandData command)
		{
			int id = command.TypeID;
			if(!command_funcs_.ContainsKey(id))
				return;

			command_funcs_[id].Invoke(command);
		}

		/// <summary>
		/// Builds the reply a server would give. It resets the actor's ability result, fills the
		/// damage lists and then the ailment lists, and records the ability id and asset category.
		/// DefaultHateMode runs even when the command is of another class or the actor is not
		/// found.
		/// </summary>
		private void UseAbility(CpBattleCommandContainer.CommandData command)
		{
			DefaultHateMode ();
			CpBattleCommand_UseAbility.RecieveData com = command as CpBattleCommand_UseAbility.RecieveData;
			if(com == null)
				return;

			CpBattleCommand_UseAbility.SendData data = com.Data;
			CpBattleCharaAccessor actor = party_.GetCharacterByID(data.player_id_);
			if(actor == null)
				return;
			
			CpBattleAbilityResult result = actor.GetAbilityResult();
			result.Reset();
			CreateDamage(result,actor,data.target_list_,data.ability_id_);
			CreateAddAilment(result,actor,data.target_list_,data.ability_id_);
			result.AbilityID = data.ability_id_;
			result.AssetCategory = (EnumDefine.ASSET_CATEGORY)data.asset_category_;
			
			result.ResetIndex();
		}

		/// <summary>
		/// 初回のアビリティ使用時に、NPCの攻撃を有効にしてヘイトをユーザーに向ける
		/// </summary>
		private void DefaultHateMode(){
			if (event_manager_ == null) {
				return;
			}
			if (event_manager_.GetEventFlg ((int)TutoBattleEvent.DEFAULT_HATE_MODE) == 0) {
				return;
			}

			//ヘイトを画一化して、ヘイトフラグを戻す
			event_manager_.SetEventFlg ((int)TutoBattleEvent.ATTACK, 1);
			event_manager_.SetEventFlg ((int)TutoBattleEvent.DEFAULT_HATE_MODE, 0);
			CpBattleCharaAccessor user = party_.GetCharacterByID (user_id_);
			if (user != null) {
				event_manager_.SetHate (user);
			}
		}

		/// <summary>
		/// For each combo, opens a new damage list and adds one category-0 effect target list. For
		/// example, ComboCount 3 with two targets gives three lists of two DamageInfo each. An
		/// entry created from Lua without SetComboCount keeps combo 0, so it produces no damage.
		/// </summary>
		private void CreateDamage(CpBattleAbilityResult result,CpBattleCharaAccessor actor,long[] target_list,int ability_id)
		{
			CpBattleCommand_AbilityResult.DamageInfo info = null;
			CpBattleCharaAccessor target = null;
			CpBattleCommand_AbilityResult.EffectTargetList efect_list = new CpBattleCommand_AbilityResult.EffectTargetList();
			int combo_count = GetTUtorialAttackCount (ability_id);
			for (int combo = 0; combo < combo_count; combo++) {
				result.SetNewDamageList();
				result.AttackCount = 1;
				efect_list.category_ = 0; //0がダメージアビリティの時の分類ID
				efect_list.index_ = result.DamageIndex;
				efect_list.target_list_ = new long[target_list.Length];


				for(int i=0;i<target_list.Length;i++)
				{
					target = party_.GetCharacterByID(target_list[i]);
					info = new CpBattleCommand_AbilityResult.DamageInfo();
					
					//エフェクト対象インデックス情報設定
					efect_list.target_list_ [i] = (int)target_list [i];
					
					//ダメージ情報設定
					info.hit_ = 1;
					// Damage comes back negative or zero. Zero, such as when the user's protection
					// applies, marks the hit as a miss.
					info.damage_ = GetTutorialDamage (ability_id, target);
					if (info.damage_ == 0) {
						info.hit_ = 0;
					}
					info.target_id_ = target_list[i];
					// Yields 0, 1 or 3; see GetTutorialAbilityElementMode.
					info.element_ = GetTutorialAbilityElementMode (ability_id, target);
					
					result.AddDamage(info);
				}
				result.AddEffectTargetList (efect_list); //アビリティ単位で追加するため、このコンボ毎の処理内で合せて送る
			}
		}

		/// <summary>
		/// Rolls uniformly between DamageRange.x and DamageRange.y, using (1, 1) when the ability
		/// has no entry, and returns the negated value truncated toward zero. For example, range
		/// (100, 200) with a roll of 0.25 gives 125, returned as -125.
		/// </summary>
		private int GetTutorialDamage(int ability_id,CpBattleCharaAccessor target)
		{
			Vector2 damage = new Vector2 (1f, 1f);
			if (ability_info_.ContainsKey(ability_id) && ability_info_[ability_id] != null) {
				damage = ability_info_[ability_id].DamageRange;
			}

			float sand_val = damage.y - damage.x;
			sand_val = damage.x + sand_val * randomizer_.GetRandomRangeFloat (0, 1f);

			//ユーザーは一撃で倒されない
			if (target != null && target.GetID () == user_id_) {
				// For example, the user has 120 HP and the roll is 125.7: 120 <= 125, so the
				// damage becomes 0.
				if (target.GetParameter ().GetCurrentHp () <= (int)sand_val) {
					sand_val = 0;
				}
			}

			sand_val *= -1;
			return (int)sand_val;

		}

		/// <summary>
		/// An unregistered ability hits once, while a registered entry returns its own count (0
		/// unless set).
		/// </summary>
		private int GetTUtorialAttackCount(int abilityid)
		{
			if (ability_info_.ContainsKey (abilityid) && ability_info_ [abilityid] != null) {
				return ability_info_ [abilityid].ComboCount;
			}
			return 1;

		}

		/// <summary>
		/// Only targets whose base parameter is an enemy parameter can get a non-zero value. The
		/// method returns 1 when the ability element matches the enemy's weak element and 3 when it
		/// matches its resisted element. The resist check comes last, so it wins if both match, and
		/// an ability with no entry gets 0.
		/// </summary>
		private int GetTutorialAbilityElementMode (int ability_id, CpBattleCharaAccessor target)
		{
			CpBattleCharaEnemyParameter wave = target.GetParameter().GetBaseParameter() as CpBattleCharaEnemyParameter;
			if(wave == null)
				return 0;

			int enemy_element = wave.ElementKind;
			int weak_element = 0;
			int regist_element = 0;
			GetElement (enemy_element, out weak_element, out regist_element);

			int ret = 0;
			if (ability_info_.ContainsKey (ability_id) && ability_info_ [ability_id] != null) {
				if (weak_element == ability_info_ [ability_id].Element) {
					ret = 1;
				}
				if (regist_element == ability_info_ [ability_id].Element) {
					ret = 3;
				}
			}
			return ret;
		}

		/// <summary>
		/// Both tables are indexed by ElementKind - 1, so kinds 1 to 7 are valid. For example, kind
		/// 2 gives weak ICE and resist WIND. Kinds outside that range give -1 for both.
		/// </summary>
		private bool GetElement(int enemy_element,out int weak_element,out int regist_element)
		{

			//属性値teble、戦闘中の物とは違うので注意
			EnumDefine.Element[] regist_element_table = new EnumDefine.Element[]{EnumDefine.Element.INVALID,EnumDefine.Element.WIND,EnumDefine.Element.FIRE,EnumDefine.Element.THUNDER,EnumDefine.Element.ICE,EnumDefine.Element.DARK,EnumDefine.Element.SHINE};
			EnumDefine.Element[] weak_element_table = new EnumDefine.Element[]{EnumDefine.Element.INVALID,EnumDefine.Element.ICE,EnumDefine.Element.THUNDER,EnumDefine.Element.FIRE,EnumDefine.Element.WIND,EnumDefine.Element.INVALID,EnumDefine.Element.INVALID}; 

			
			int positive_index = enemy_element - 1;
			weak_element = -1;
			regist_element = -1;
			if (positive_index < 0 || positive_index >= regist_element_table.Length)
				return false;
			
			weak_element = (int)weak_element_table [positive_index];
			regist_element = (int)regist_element_table [positive_index];
			return true;

		}

		/// <summary>
		/// Adds one category-1 add-ailment list per configured ailment, with one entry per listed
		/// target. An ability with no entry adds nothing.
		/// </summary>
		private void CreateAddAilment(CpBattleAbilityResult result,CpBattleCharaAccessor actor,long[] target_list,int ability_status_id)
		{
			CpBattleCommand_AbilityResult.RecieveAddAilmentInfo info = null;
			CpBattleCommand_AbilityResult.EffectTargetList efect_list = new CpBattleCommand_AbilityResult.EffectTargetList();
			List<AbilityDummyInfo.AilmentInfo> ailment_list = GetTutorialAilmentList (ability_status_id);
			if (ailment_list == null) {
				return;
			}
			StatusAilmentTable.StatusAilmentData ailment_data = null;
			for (int ailment_index = 0; ailment_index < ailment_list.Count; ailment_index++) {
				ailment_data = CpAilmentTableAccessor.GetStatusAilmentData(ailment_list[ailment_index].ailment_id_);
				result.SetNewAddAilmentList();
				efect_list.category_ = 1; //1が状態異常アビリティ時の分類ID
				efect_list.index_ = result.AddAilmentIndex;
				efect_list.target_list_ = new long[target_list.Length];

				for(int target_index=0;target_index<target_list.Length;target_index++)
				{
					info = new CpBattleCommand_AbilityResult.RecieveAddAilmentInfo();
					efect_list.target_list_[target_index] = (int)target_list[target_index];
					info.group_id_ = ailment_data.StatusAilmentGroupId;
					info.ailment_id_ = ailment_data.StatusAilmentId;
					info.hit_ = 1;
					info.time_ = 30; //デフォルトは30秒
					// An ailment aimed at Actor still gets one entry per listed target, but each
					// of those entries names the caster.
					info.target_id_ = GetAilmentTargetID (ailment_list[ailment_index], actor.GetID(), target_list[target_index]);
					result.AddAilment(info);
				}
				result.AddEffectTargetList (efect_list);
			}
		}

		private List<AbilityDummyInfo.AilmentInfo> GetTutorialAilmentList(int ability_status_id)
		{
			if (ability_info_.ContainsKey(ability_status_id) && ability_info_[ability_status_id]!=null) {
				return ability_info_ [ability_status_id].AilmentInfos;
			}

			return null;
		}

		/// <summary>
		/// Returns the actor only for Actor; a Target setting or a null ailment keeps the listed
		/// target.
		/// </summary>
		private long GetAilmentTargetID(AbilityDummyInfo.AilmentInfo ailment,long actor,long target)
		{
			long ret = target;
			if (ailment != null) {
				if (ailment.target_ == AilmentTarget.Actor) {
					ret = actor;
				}
			}
			return ret;
		}

		/// <summary>
		/// Gil and job exp are always zero; win_team is the side number passed in by
		/// UpdateCharacter.
		/// </summary>
		private void SetResultCommand(int win_team)
		{
			CpBattleCommand_SyncResult.SendData data = new CpBattleCommand_SyncResult.SendData();
			data.get_gil_ = 0;
			data.get_job_exp_ = 0;
			data.win_team_ = win_team;
			
			container_.SendSyncResult(data);
		}

		/// <summary>
		/// イベント側の設定に応じて、コマンド一覧小窓のボタン活性状態を上書きする
		/// </summary>
		/// <param name="enable_list">Enable list.</param>
		private void UpdateCommandBtn(List<CpBattleCommandButtonEnable> enable_list)
		{
			Dictionary<int,int> indexlist = event_manager_.GetCommandBtnEnable ();
			foreach (var item in indexlist.Keys) {
				if (enable_list.Count <= item) {
					continue;
				}
				if (indexlist [item] == 0) {
					continue;
				}
				enable_list [item] = new CpBattleCommandButtonEnable ((CpBattleUICommandControl.ButtonMode)indexlist [item], 0);
			}
		}

		private void CommandWindowIdleFinish()
		{
			if (event_manager_ != null) {
				event_manager_.CommandIdleCallBack ();
			}
		}

		/// <summary>
		/// The selection details are not forwarded; the event manager only learns that a selection
		/// happened.
		/// </summary>
		private void CommandSelectedCallBack(CpBattleCharaAccessor target,int i,long j,int index)
		{
			if (event_manager_ != null) {
				event_manager_.CommandSelectedCallBack ();
			}
		}

		/// <summary>
		/// Returns 0 when team 2 is missing or has no member with an enemy base parameter.
		/// </summary>
		private int GetMaxMonsterRank()
		{
			int result = 0;
			CpBattleLuaPartyContainer.BattleParty party = party_.GetParty(2);
			if(party == null)
				return result;
			
			CpBattleCharaAccessor[] member = party.GetMember();
			CpBattleCharaParameter c_param = null;
			CpBattleCharaEnemyParameter e_param = null;
			for(int i=0;i<member.Length;i++)
			{
				if(member[i] == null)
					continue;
				
				if(member[i].GetParameter() == null)
					continue;
				
				c_param = member[i].GetParameter().GetBaseParameter();
				
				if(c_param == null)
					continue;
				
				e_param = c_param as CpBattleCharaEnemyParameter;
				
				if(e_param == null)
					continue;
				
				result = Math.Max(result,e_param.MonsterRank);
			}
			
			return result;
		}

		/// <summary>
		/// AddATB is scaled by Time.deltaTime, so it acts as a per-second rate. For example, 20
		/// with a 0.05 s frame adds 1. A full gauge both notifies the updater and queues the
		/// character for AI action.
		/// </summary>
		private void UpdateATB(CpBattleCharaAccessor target)
		{
			float atb_max = calculator_.GetATBMax();
			float add_atb = target.AddATB * Time.deltaTime;
			calculator_.AddATB(target,add_atb);
			float atb = calculator_.GetATB(target);
			
			//ATBが満タンの時だけバトルロジック側の処理に飛ぶ
			if(atb >= atb_max)
			{
				party_.Updater.OnATBFull(target);
				action_target_.Add(target);
			}
		}

		/// <summary>
		/// Lua passes these as integers; GetAilmentTarget turns any other value into Actor.
		/// </summary>
		public enum AilmentTarget
		{
			Actor = 0,
			Target = 1, 
		}
		/// <summary>
		/// Defaults are damage (1, 1), combo 0 and element 1. Setup later overwrites the element of
		/// every registered entry from the ability table.
		/// </summary>
		public class AbilityDummyInfo
		{
			private Vector2 damage_range_ = Vector2.one;
			private int max_combo_ = 0;
			private int element_ = 1;

			public class AilmentInfo
			{
				public int ailment_id_;
				public AilmentTarget target_;
				public AilmentInfo(int aid,AilmentTarget tag)
				{
					ailment_id_ = aid;
					target_ = tag;
				}
			}
			private List<AilmentInfo> ailment_info_list_ = new List<AilmentInfo> ();
			
			public AbilityDummyInfo(Vector2 range,int combo,int element)
			{
				damage_range_ = range;
				max_combo_ = combo;
				element_ = element;
			}
			
			/// <summary>
			/// The list constructor runs first, then the range, combo and element are set.
			/// </summary>
			public AbilityDummyInfo(Vector2 range,int combo,int element,int ailmentid,AilmentTarget target):this(new List<AilmentInfo>{new AilmentInfo(ailmentid,target)})
			{
				damage_range_ = range;
				max_combo_ = combo;
				element_ = element;
			}
			
			/// <summary>
			/// Only the list is new: the AilmentInfo objects themselves are shared with the caller.
			/// </summary>
			public AbilityDummyInfo(List<AilmentInfo> infos)
			{
				//参照を渡してしまうと壊れた時に混乱するので、とりあえずコピーする
				for(int i=0;i<infos.Count;i++)
				{
					ailment_info_list_.Add(infos[i]);
				}
			}
			
			public AbilityDummyInfo(Vector2 range,int combo,int element,List<AilmentInfo> infos):this(infos)
			{
				damage_range_ = range;
				max_combo_ = combo;
				element_ = element;
			}
			
			public AbilityDummyInfo(){}
			
			public Vector2 DamageRange
			{
				get {
					return damage_range_;
				}
			}
			
			public int ComboCount
			{
				get {
					return max_combo_;
				}
			}
			
			public int Element
			{
				get {
					return element_;
				}
			}
			
			/// <summary>
			/// Returns the internal list itself, so changes made through it affect this entry.
			/// </summary>
			public List<AilmentInfo> AilmentInfos
			{
				get {
					return ailment_info_list_;
				}
			}
			
			public void SetDamage(Vector2 range_data)
			{
				damage_range_ = range_data;
			}
			
			public void SetCombo(int combo)
			{
				max_combo_ = combo;
			}
			
			public void AddAilment(int id,AilmentTarget target)
			{
				ailment_info_list_.Add (new AilmentInfo(id,target));
			}

			public void SetElement(int element)
			{
				element_ = element;
			}
		}

		[CpLuaClass("TutorialAbilitySetting")]
		public class DummyPlayerDataSetting
		{

			private const string SETUP_LUAPATH = "Battle/Event/Datas/TutorialAbilityData.lua";
			private const string SETUP_LUAFUNCTION = "SetUpTutorialAbilityData";
			private Dictionary<int,AbilityDummyInfo> ability_info_list_;
			public DummyPlayerDataSetting()
			{
			}

			[CpLuaIgnoreBind]
			public void Setup(Dictionary<int,AbilityDummyInfo> ability_damage_list,CpScriptEngine engine)
			{
				//既存データクリア
				ability_damage_list.Clear ();
				ability_info_list_ = ability_damage_list;

				CpLuaSandbox box = engine.GetNewSandbox();
				if (!box.DoFile (SETUP_LUAPATH))
					return;
				
				// Assigned before the call, so the Lua function can reach the setters through the
				// global Tutorial.
				box ["Tutorial"] = this;
				object[] function_param = new object[]{GetJobID()};
				//オブジェクトを渡してしまったので、ここでLUAのゴミを出さないようにする。
				box.CallLuaFunction (SETUP_LUAFUNCTION, null, function_param);

				AbilityTable.AbilityData table = null;
				// Runs after the Lua call, so every entry created there gets its element from the
				// command-ability table.
				foreach (int id in ability_info_list_.Keys) {
					table = AbilityTablePeer.GetAbilityData(id,EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY);
					ability_info_list_[id].SetElement((int)(table.Element));
				}


			}

			/// <summary>
			/// Stores the bounds in order whatever order the arguments come in, so (300, 100)
			/// becomes (100, 300).
			/// </summary>
			public void SetDamageRange(int ability_id,float min,float max)
			{
				AbilityDummyInfo ability = GetAbilityInfo (ability_id);
				ability.SetDamage (new Vector2 (Math.Min (min, max), Math.Max (min, max)));
			}

			public void SetComboCount(int ability_id,int combo)
			{
				AbilityDummyInfo ability = GetAbilityInfo (ability_id);
				ability.SetCombo (combo);
			}

			public void AddAilmentInfo(int ability_id,int ailment_id,int target)
			{
				AbilityDummyInfo ability = GetAbilityInfo(ability_id);
				AilmentTarget tag = GetAilmentTarget(target);
				ability.AddAilment(ailment_id,tag);
			}
			
			/// <summary>
			/// 登録されているアビリティ情報を取得する。未登録なら新規に追加する
			/// </summary>
			/// <returns>The ability info.</returns>
			/// <param name="ability_id">Ability identifier.</param>
			[CpLuaIgnoreBind]
			private AbilityDummyInfo GetAbilityInfo(int ability_id)
			{
				AbilityDummyInfo ret = null;
				if (!ability_info_list_.ContainsKey (ability_id)) {
					ability_info_list_.Add (ability_id, new AbilityDummyInfo());
				}
				ret = ability_info_list_ [ability_id];
				return ret;
			}

			[CpLuaIgnoreBind]
			private AilmentTarget GetAilmentTarget(int target)
			{
				// Checks the integer against the enum's values, so 1 gives Target and 5 gives
				// Actor.
				if (!Enum.IsDefined (typeof(AilmentTarget), target)) {
					return AilmentTarget.Actor;
				}

				return (AilmentTarget)target;
			}


			[CpLuaIgnoreBind]
			private int GetJobID()
			{
				CpGameMain main = GameObject.FindObjectOfType<CpGameMain>();
				return main.UserInfo.CurrentCharacter.MainJobId.Value;
			}

		}

	}
}

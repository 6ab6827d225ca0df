/*
 * Runs the per-frame battle update for every party member and turns the requests queued on each
 * character into HP, TP, status, animation, effect, sound and UI changes. Unity's Start must run
 * first: it finds the scene's CpBattleSceneFsm and the services it owns, subscribes
 * CommandSelected to the command UI, fills the handler and party-locator tables, and loads damage
 * colors. Each UpdateCharacter call walks all members through UpdateImple: removed statuses, then
 * ATB, then the member's request queue via DoRequest's signal table, then ability buttons.
 * CommandSelected sends a chosen ability and marks the actor Thinking, and FinishAction later
 * clears that mark and zeroes its ATB.
 */
using SELLEVIK.Chopin;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpBattleCharaUpdater : MonoBehaviour
	{
		// 属性変更上限
		public const int status_add_max_ = 10;
		// 属性変更レベル
		public const int status_add_level_ = 1;

		/// <summary>
		/// Set once in Start by scene search; every other service field except the event manager
		/// and audio container is taken from it, so all methods need Start to have run.
		/// </summary>
		private CpBattleSceneFsm Owner;
		private CpBattleEffectContainer effect_;
		private CpBattleDamageStateEffect damage_effect_;
		private CpBattleLuaParamCalculator calculator_;
		private CpBattleCharaStatusExecuter status_executer_;
		private CpBattleLuaAICalculator ai_calculator_;
		private CpBattleAudioContainer audio_container_;

		/// <summary>
		/// One-slot array reused as the target list whenever an ability targets a single chosen
		/// character; its slot is overwritten on the next such choice and cleared by Reset.
		/// </summary>
		private CpBattleCharaAccessor[] single_target_ = new CpBattleCharaAccessor[1];
		/// <summary>
		/// Shared request reused for every Thinking status added in CommandSelected; ID and time
		/// are overwritten on each use.
		/// </summary>
		private CpBattleCharaStatus.BattleStatusRequest status_request_ = new CpBattleCharaStatus.BattleStatusRequest();
		/// <summary>
		/// Maps a request's signal string to its handler; DoRequest drops any request whose signal
		/// has no entry here.
		/// </summary>
		private Dictionary<string, Action<CpBattleCharaAccessor, CpBattleLuaRequest>> func_list_ = new Dictionary<string, Action<CpBattleCharaAccessor, CpBattleLuaRequest>>();
		/// <summary>
		/// Maps attach names to PartyLocator values so EffectRequest can tell party-wide effects
		/// from per-character node names.
		/// </summary>
		private Dictionary<string, int> party_locator_dic_ = new Dictionary<string, int>();

		/// <summary>
		/// Raised at the end of FinishAction with the actor's ID.
		/// </summary>
		public Action<long> OnFinishAction;
		/// <summary>
		/// Raised from UpdateATB only while a living character's ATB is below the maximum.
		/// </summary>
		public Action<CpBattleCharaAccessor> OnUpdateATB;
		/// <summary>
		/// Counts down only for the local player's ID, set in Start, and calls SendATBFull about
		/// once a second while that ATB stays full.
		/// </summary>
		private CallBackTimer callback_timer_ = new CallBackTimer();
		private CpBattleLuaEventManager event_manager_;
		private DamageColorSelector color_selector_ = new DamageColorSelector();

		/// <summary>
		/// リクエストの動作可能
		/// </summary>
		private bool request_execute_enable_ = true;
		/// <summary>
		/// When false, UpdateRequest still dequeues every request but DoRequest discards them, so
		/// they are lost rather than held; Reset turns it back on.
		/// </summary>
		public bool RequestExecuteEnable { set { request_execute_enable_ = value; } }

		#region コールバックタイマー
		/// <summary>
		/// コールバックタイマー
		/// </summary>
		public class CallBackTimer
		{
			private const float INTERVAL_TIME = 1f;		//!< インターバル時間
			public Action<long> OnCallBack;
			public float interval_ = INTERVAL_TIME;
			public long target_id_ = -1;

			/// <summary>
			/// 更新
			/// </summary>
			public void Update(long checkid)
			{
				// Any other ID returns at once and leaves the countdown untouched.
				if (target_id_ != checkid) { return; }


				// At 60 frames per second about 60 calls pass before the callback fires, since
				// each subtracts one frame's time from 1.
				interval_ -= Time.deltaTime;

				if (interval_ <= 0.0f)
				{
					if (OnCallBack != null)
					{
						OnCallBack(target_id_);
					}
					// Restarts at the full second rather than carrying the overshoot, and the
					// countdown is not reset when ATB drops, so the next full ATB may fire sooner.
					interval_ = INTERVAL_TIME;
				}
			}
		}
		#endregion
		#region 色選択
		/// <summary>
		/// ダメージ色について
		/// </summary>
		public class DamageColorSelector
		{
			/// <summary>
			/// The script's first return value is expected to be a table of color tables keyed C0,
			/// C1 and so on.
			/// </summary>
			private static readonly string COLO_LUA_PATH = "Battle/System/Color.lua";
			private List<Color> color_list_ = new List<Color>();

			/// <summary>
			/// 初期化
			/// </summary>
            public void SetUp()
            {
				// A missing engine, sandbox or failed script leaves the list as it was, so
				// GetColor then returns callers' defaults.
				var script_engine = GameObject.FindObjectOfType<Script.CpScriptEngine>();
				if (script_engine == null)
                {
					return;
                }

				Script.CpLuaSandbox script = script_engine.GetNewSandbox();
				if (script == null)
                {
					return;
                }

				// Single slot that receives the script's first return value.
				object[] rets = new object[1];
				if (!script.DoFile(COLO_LUA_PATH, rets))
                {
					return;
                }

				Script.CpLuaTable data = rets[0] as Script.CpLuaTable;
				int size = data.Count;
				Script.CpLuaTable table = null;
				string key = string.Empty;
				Color color = Color.white;

				color_list_.Clear();

				// Reads keys C0 to C(Count-1); a missing or non-table entry is skipped, so later
				// colors move down: with C0, C1 and C2 present but C1 not a table, the list is
				// C0's then C2's color.
				for (int i = 0; i < size; i++)
                {
					key = string.Format("C{0}", i);
					if (!data.ContainsKey(key))
                    {
						continue;
                    }

					table = data[key] as Script.CpLuaTable;
					if (table == null)
                    {
						continue;
                    }

					// 取得
					color = ConvertColor(table);
					color_list_.Add(color);
				}
            }

			/// <summary>
			/// カラーデータ紐解き
			/// </summary>
			private Color ConvertColor(Script.CpLuaTable table)
            {
				Color color = Color.white;

				// Channels are read as double and cast to float; a missing channel becomes 1, so a
				// table with only R=1, G=0, B=0 gives opaque red.
				color.r = table.ContainsKey("R") ? (float)(double)table["R"] : 1f;
				color.g = table.ContainsKey("G") ? (float)(double)table["G"] : 1f;
				color.b = table.ContainsKey("B") ? (float)(double)table["B"] : 1f;
				color.a = table.ContainsKey("A") ? (float)(double)table["A"] : 1f;

				return color;
			}

			/// <summary>
			/// 色を取得する
			/// </summary>
			public Color GetColor(int index, Color default_color)
            {
				Color ret = default_color;

				// Negative or too-large indexes return the default; with three colors loaded,
				// index 3 keeps the default.
				if ((index < 0) || (color_list_.Count <= index))
                {
					return ret;
                }

				ret = color_list_[index];
				return ret;
            }
		}
		#endregion

		#region クリティカル演算モード
		/// <summary>
		/// クリティカルのモード
		/// </summary>
		public enum CriticalMode
		{
			/// <summary>
			/// GenerateDamageUI treats any critical value above Normal as critical, so 2 shows
			/// critical and 0 or 1 do not.
			/// </summary>
			Normal = 1,
			Critical = 2,
		}
		#endregion
		#region 属性演算モード
		/// <summary>
		/// 属性のモード
		/// </summary>
		public enum ElementMode
		{
			Normal = 0,
			Weak = 1,
			Strength = 2,
			Regist = 3,
			Guard = 4,
			Protect = 5,
			Absorb = 6,
			Avoid = 7,
			Reflect = 8,
			Miss = 999,
		}
		#endregion
		#region パーティ
		/// <summary>
		/// パーティ
		/// </summary>
		public enum PartyLocator
		{
			/// <summary>
			/// These values are stored in party_locator_dic_ and compared in EffectForParty.
			/// </summary>
			ALL = 0,	//!< 自分と敵
			MINE,	//!< 自分
			ENEMY,	//!< 敵
		}
		#endregion

		/// <summary>
		/// Unity calls this once before the first frame update; FindObjectOfType returns the first
		/// active match in the scene.
		/// </summary>
		private void Start()
		{
			// 自分の取得
			Owner = GameObject.FindObjectOfType<CpBattleSceneFsm>();
			calculator_ = Owner.Calculator;
			status_executer_ = Owner.StatusExecuter;
			ai_calculator_ = Owner.AICalculator;
			event_manager_ = GameObject.FindObjectOfType<CpBattleLuaEventManager>();
			audio_container_ = GameObject.FindObjectOfType<CpBattleAudioContainer>();
			var containers = Owner.GetComponentsInChildren<CpBattleEffectContainer>(true);
			// Takes the first container among the owner's children, inactive ones included;
			// effect_ stays null when there is none.
			if (containers != null && containers.Length > 0) { effect_ = containers[0]; }
			damage_effect_ = Owner.DamageStateEffect;

			// コマンドコントロールの取得
			Owner.BattleUI.GetCommandControl().OnSelectdCallBack += CommandSelected;

			// ロケーター登録
			party_locator_dic_.Add("BattleArea", (int)PartyLocator.ALL);
			// Dictionary.Add throws on a duplicate key, which holds because Start runs once per
			// component.
			party_locator_dic_.Add("FriendParty", (int)PartyLocator.MINE);
			party_locator_dic_.Add("EnemyParty", (int)PartyLocator.ENEMY);

			// SetUpFuncList clears the table first, so a second call rebuilds it instead of
			// throwing on duplicates.
			SetUpFuncList();

			// Only the local player's character drives the ATB-full timer, so the repeated full
			// notice is sent only for it.
			callback_timer_.target_id_ = Owner.BattleSystem.GetSelfID();
			callback_timer_.OnCallBack += Owner.CommandContainerRes.SendATBFull;

			// Loaded last; if loading fails, damage colors fall back to white or green in
			// GetDamageColor.
			color_selector_.SetUp();
		}

		/// <summary>
		/// リセット
		/// </summary>
		public void Reset()
		{
			// Clears the single-target slot and re-enables requests; request queues and the ATB
			// timer are left as they are.
			if (single_target_ != null)
			{ single_target_[0] = null; }
			request_execute_enable_ = true;
		}

		/// <summary>
		/// 命令リストセットアップ
		/// </summary>
		private void SetUpFuncList()
		{
			func_list_.Clear();

			// Keys must match request signals exactly; the default string comparer is
			// case-sensitive, so "anime" would not reach AnimeRequest.
			func_list_.Add("AddParam", AddParamRequest);             
			func_list_.Add("AddStatus", AddStatusRequest);             
			func_list_.Add("Anime", AnimeRequest);			            
			func_list_.Add("Effect", EffectRequest);			         
			func_list_.Add("FinishAction", FinishActionRequest);    
			func_list_.Add("PlaySe", PlaySeRequest);                
			func_list_.Add("ShowDamage", ShowDamageRequest);           
			func_list_.Add("Message", ShowMessageUIRequest);   

		}
		/// <summary>
		/// キャラクター情報のアップデート
		/// </summary>
		public bool UpdateCharacter(bool update, bool idling)
		{
			var members = Owner.PartyContainer.GetAllMember(false);
			// The event manager runs every call whatever the flags; if it returns false, ATB and
			// ability buttons freeze for all members that frame.
			bool event_exec_idling = event_manager_.ExecEvent();

			// 各値の更新
			bool exec = update
                && !idling
				&& event_exec_idling;

			// Example: update true, idling false and events returning true give exec true; any
			// other mix passes false, and removals and requests are still processed.
			for (int i = 0; i < members.Length; ++i)
            {
				UpdateImple(members[i], exec);
			}

			// Always true, so callers cannot learn from it whether anything advanced.
			return true;
		}
		/// <summary>
		/// 更新
		/// </summary>
		private void UpdateImple(CpBattleCharaAccessor target, bool idle)
        {
			// Order per member: removed statuses, ATB (only when idle is true), queued requests
			// every call, then ability buttons when idle and not acting.
			var status = target.GetStatus();

			// 除去リクエスト
			int[] removes = status.ExecRemoveRequest();
			for (int i = 0; i < removes.Length; ++i)
            {
				// The close UI is requested from the status before status_executer_.OnRemove
				// handles the same removal.
				RequestCloseUI(removes[i], target.GetID(), status);
				status_executer_.OnRemove(target, removes[i]);
			}

			// ATB更新
			if (idle)
            {
				UpdateATB(target, status);
			}

			// 汎用リクエスト
			UpdateRequest(target);

			// アビリティ行動中でなければスキルボタンを更新
			if (!target.GetAbilityContainer().IsAction() && idle)
            {
				Owner.CommandContainerRes.UpdateAbilityCommand(target.GetID(), target.GetAbilityResult().ActionCount);
			}

        }

		/// <summary>
		/// ATB更新
		/// </summary>
		private void UpdateATB(CpBattleCharaAccessor target, CpBattleCharaStatus status)
		{
			// 戦闘不能の場合は更新しない
			if (status.IsValid(CpBattleBadStatusConfig.BadStatusIndex.Dead))
			{
				// A dead character skips status.Update as well, so its status timers stop with its
				// ATB.
				return;
			}

			// Status timers advance even when ExecStatus below returns false and stops the ATB
			// step.
			status.Update(Time.deltaTime);

			// 変化中はATBを変化させない
			if (!status_executer_.ExecStatus(target, Owner.CommandContainerRes))
			{
				return;
			}

			float atb = calculator_.GetATB(target);
			float maxatb = calculator_.GetATBMax();

			// ATB溜まった場合
			if (atb >= maxatb)
			{
				// While ATB is full only the timer runs, and OnUpdateATB is no longer raised until
				// ATB falls below the maximum.
				callback_timer_.Update(target.GetID());
				return;
			}

			if (OnUpdateATB != null)
			{ OnUpdateATB(target); }
		}

		/// <summary>
		/// コマンドが選択された時の処理
		/// </summary>
		public void CommandSelected(CpBattleCharaAccessor actor, int abilityid, long targetid, int index)
		{
			// An ability ID of -1 means an AT action, which this method ignores.
			double tp = 0f;
			CpBattleCharaAccessor[] target_charas = null;

			// コマンドがAT行動の場合
			if (abilityid == -1)
			{
				return;
			}


			if (actor == null)
			{ return; }

			var ability = actor.GetAbilityContainer().GetAbility(abilityid);
			if (ability == null)
			{ return; }
			var data = ability.GetData();

			// 効果対象の決定
			if (calculator_.IsSelectTargetByAnyOne(data))
			{
				// If no character has targetid, target_charas stays null and SendUseAbility
				// receives null targets.
				single_target_[0] = Owner.PartyContainer.GetCharacterByID(targetid, false);
				if (single_target_[0] != null)
				{
					target_charas = single_target_;
				}
			}
			else
			{
				// Abilities without a free target choice get their targets from the AI calculator
				// for this actor.
				target_charas = ai_calculator_.GetTargetMember(data, actor);
			}

			// 消費TPの計算
			if (Owner.CommandContainerRes.SendUseAbility(actor.GetID(), ability, target_charas, Owner.Random.GetRandomRangeInt(int.MinValue, int.MaxValue), index))
            {
				// Reached only when SendUseAbility accepts the command, which it is given with a
				// random int drawn over the whole int range; the actor then gets Thinking with
				// time -1, which FinishAction clears.
				status_request_.SetID(CpBattleBadStatusConfig.BadStatusIndex.Thinking);
				status_request_.SetTime(-1);

				status_executer_.AddStatus(actor, status_request_);

				// The TP cost is passed to AddTP, which changes TP only in the tutorial.
				tp = calculator_.CalcUseTp(actor, abilityid);
				AddTP(actor, tp);
			}

			var function = actor.GetAbilityContainer().GetAbilityFunction(abilityid);
		}

		/// <summary>
		/// 汎用リクエストを更新
		/// </summary>
		private void UpdateRequest(CpBattleCharaAccessor target)
		{
			var requests = target.GetRequeset();

			while (requests.Count > 0)
            {
				// The queue is drained in first-in order within one frame; each request is removed
				// before DoRequest, so disabled or unknown ones are dropped.
				DoRequest(target, requests.Dequeue());
			}
		}

		/// <summary>
		/// 実行
		/// </summary>
		private void DoRequest(CpBattleCharaAccessor target, CpBattleLuaRequest request)
		{
			Action<CpBattleCharaAccessor, CpBattleLuaRequest> func = null;

			if (!request_execute_enable_)
            {
				return;
            }

			// Unknown signals fall through with func still null and are ignored.
			if (func_list_.ContainsKey(request.GetSignal()))
            {
				func = func_list_[request.GetSignal()];
			}

			if (func == null)
			{
				return;
			}

			func(target, request);
		}

		/// <summary>
		/// コマンドATB満タン時の処理
		/// </summary>
		public void OnATBFull(CpBattleCharaFrame target)
		{
			if (target == null)
			{ return; }
			// Only the local player's frame is handled; other characters' full ATB is ignored
			// here.
			if (target.GetID() != Owner.BattleSystem.GetSelfID())
			{ return; }

			CpBattleUICommandControl command_control = Owner.BattleUI.GetCommandControl();
			if (command_control == null) { return; }

			// The ATB finish sound plays only when OpenCheck on the command control returns true.
			if (command_control.OpenCheck(target))
			{
				audio_container_.PlaySE(CpSoundEnum.kSe_AtbFinishId);
			}
		}

		/// <summary>
		/// パラメータの増減リクエスト
		/// </summary>
		private void AddParamRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			int damage = -1;
			string type = string.Empty;

			{// 情報取得
				// "D" is the amount and "Type" picks the parameter; "TP", "HP" and "TUTORIAL_HP"
				// are checked independently and at most one can match.
				damage = table.GetInt("D");
				type = table.GetString("Type");
			}

			if (type.CompareTo("TP") == 0)
			{
				// The amount goes to AddTP, so a TP request has no effect outside the tutorial.
				AddTP(target, damage);
			}

			if (type.CompareTo("HP") == 0)
			{
				AddHPRequest(target, table);
			}

			// TUTORIAL_HP requests are ignored outside the tutorial.
			if (Owner.BattleSystem.IsTutorial() && type.CompareTo("TUTORIAL_HP") == 0)
			{
				AddHPRequestForTutorial(target, table);
			}
		}

		/// <summary>
		/// HPの増減の実行(チュートリアル専用)
		/// </summary>
		private void AddHPRequestForTutorial(CpBattleCharaAccessor target, CpBattleLuaRequest table)
        {
			// HP について
			AddHPRequest(target, table);

			// 情報抽出
			int valid_id = table.GetInt("I");
			// AddHPRequest above only shows the damage; this method is what changes HP, using the
			// same "D" amount.
			int val = table.GetInt("D");
			var param = target.GetParameter();

			// 現在HPの計算
			long hp = param.GetCurrentHp();
			hp += val;

			// HP演算
			// チュートリアルでは必敗を回避するため１回限りのダメージは回避する
			// 先制攻撃のダメージを稼ぐため、自分は例外とするため。
			if (target.GetID() == valid_id && hp <= 0)
            {
				// Example: HP 30 and D -50 give -20; if the target's ID equals "I" it is kept at
				// 1, otherwise it stays at or below zero and Dead is added below.
				hp = 1;
            }

			long maximum = param.GetCurrentMaxHp();
			// Healing is capped at maximum HP: HP 90 with D +30 and maximum 100 stores 100.
			hp = System.Math.Min(hp, maximum);
			param.SetCurrentHp(hp);

			if (hp <= 0)
            {
				// 戦闘不能にする
				CpBattleCharaStatus.BattleStatusRequest request
					= new CpBattleCharaStatus.BattleStatusRequest();
				// Dead is applied with hit 1 and time -1, the same time value CommandSelected uses
				// for Thinking.
				request.SetID(CpBattleBadStatusConfig.BadStatusIndex.Dead);
				request.SetHit(1);
				request.SetTime(-1);
				status_executer_.AddStatus(target, request);
            }
		}

		/// <summary>
		/// HPの増減の実行
		/// </summary>
		private void AddHPRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			CpBattleCommand_AbilityResult.DamageInfo result = new CpBattleCommand_AbilityResult.DamageInfo();
			string extra = string.Empty;
			bool dead = true;
			bool self = false;

			{// 情報取得
				// Keys: D amount, H hit flag, C critical mode, E element, FC fixed color index.
				result.damage_		    = table.GetInt("D");
				result.hit_				= table.GetInt("H");
				result.critical_        = table.GetInt("C");
				result.element_			= table.GetInt("E");
				result.fixed_color_type_= table.GetInt("FC");
				result.target_id_		= target.GetID();
				extra                   = table.GetString("Extra");
				// Extra "NoDead" sets dead to false; any other value, including none, leaves it
				// true.
				dead                    = extra.CompareTo("NoDead") != 0;
				// self is true when the acting ID "A" is the local player's, and reaches the
				// damage UI as ShowData.Self.
				self					= table.GetLong("A") == Owner.BattleSystem.GetSelfID();
			}

			string action_name = table.GetString("AbilityName");

			// 行動側に補正が入るとダメージ以上の情報が飛んでくることがあるので
			// 被行動側で補正して表示する
			AddHP(target, result, dead, action_name, self);
		}

		/// <summary>
		/// 状態変化のリクエスト
		/// </summary>
		private void AddStatusRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			CpBattleCharaStatus.BattleStatusRequest request
				= new CpBattleCharaStatus.BattleStatusRequest();

			// StatusID, TM time and Hit fill the request; AilmentID is used only for the status
			// label.
			request.SetID(table.GetInt("StatusID"));
			request.SetTime(table.GetFloat("TM"));
			request.SetHit(table.GetInt("Hit"));

			int ailmentid = table.GetInt("AilmentID");

			// AddStatus only shows the label; the status itself is applied here only in the
			// tutorial.
			AddStatus(target, request, ailmentid);
			if (Owner.BattleSystem.IsTutorial())
			{
				status_executer_.AddStatus(target, request);
			}

		}

		/// <summary>
		/// アニメーションのリクエスト
		/// </summary>
		private void AnimeRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			string anime = table.GetString("Anime");
			// Index is appended by Anime when it is zero or more, so "Attack" with 2 plays
			// "Attack2".
			int index = table.GetInt("Index");

			Anime(target, anime, index);
		}

		/// <summary>
		/// エフェクトのリクエスト
		/// </summary>
		private void EffectRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			string effect = table.GetString("Effect");
			string attach = table.GetString("Attach");

			// パーティで指定されているか確認
			if (party_locator_dic_.ContainsKey(attach))
			{
				// "BattleArea", "FriendParty" and "EnemyParty" place the effect on a party; any
				// other attach is treated as a node name on the character.
				EffectForParty(target, effect, party_locator_dic_[attach]);
			}
			else
			{
				// キャラの特定ストレッチで指定されているか確認
				Effect(target, effect, attach);
			}
		}

		/// <summary>
		/// 行動終了リクエスト
		/// </summary>
		private void FinishActionRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			// Forwards the three values to FinishAction unchanged.
			int abilityid = table.GetInt("AbilityID");
			int action = table.GetInt("ActionCount");
			int slot_index = table.GetInt("SlotIndex");

			FinishAction(target, abilityid, action, slot_index);
		}

		/// <summary>
		/// SEリクエスト
		/// </summary>
		private void PlaySeRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			string se = table.GetString("Name");

			PlaySe(se);
		}

		/// <summary>
		/// ダメージ表示リクエスト
		/// </summary>
		private void ShowDamageRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			CpBattleCommand_AbilityResult.DamageInfo result = new CpBattleCommand_AbilityResult.DamageInfo();

			{// 情報取得
				result.damage_		    = table.GetInt("D");
				result.hit_				= table.GetInt("H");
				result.critical_        = table.GetInt("C");
				result.element_			= table.GetInt("E");
				result.fixed_color_type_= table.GetInt("FC");
				result.target_id_		= target.GetID();
			}

			string action_name = table.GetString("AbilityName");
			// Shows damage only; HP is not changed and the hit is never marked as the player's
			// own.
			GenerateDamageUI(target, result, action_name, false);
		}

		/// <summary>
		/// メッセージ表示リクエスト
		/// </summary>
		private void ShowMessageUIRequest(CpBattleCharaAccessor target, CpBattleLuaRequest table)
		{
			string message = table.GetString("Message");			// 表示メッセージ
			float time = table.GetFloat("Time");					// 表示時間
			long id = table.GetLong("ID");							// ボスID

			// 敵キャラクターIDの取得
			int enemy_character_id = -1;
			// enemy_character_id stays -1 when the ID has no character or its base parameter is
			// not an enemy parameter.
			CpBattleCharaAccessor character = Owner.PartyContainer.GetCharacterByID(id, false);
			if (character != null)
            {
				var parameter = character.GetParameter();
				if (parameter != null)
                {
					var enemy_param = parameter.GetBaseParameter() as CpBattleCharaEnemyParameter;
					if (enemy_param != null)
                    {
						enemy_character_id = enemy_param.EnemyCharacterId;
                    }
                }
            }

			// ４枠イベントメッセージUIの取得
			var event_message_ui = Owner.BattleUI.GetUI<CpBattleUIEventMessage>();
			if (event_message_ui != null)
            {
				// The message is queued with its display time; nothing happens when that UI is
				// absent.
				event_message_ui.EnqMessage(message, time, enemy_character_id);
            }
		}

		/// <summary>
		///	補助表示UIの閉幕
		/// </summary>
		private void RequestCloseUI(int groupid, long tid, CpBattleCharaStatus status)
        {
			// 自分の動作が必要か判定
			if (Owner.BattleSystem.GetSelfID() != tid)
            {
				return;
            }

			// 表示があったか確認
			if (!status.IsShowStatus(groupid))
            {
				return;
            }

			// バフか確認
			if (!status.IsBuff(groupid))
			{
				return;
			}

			Owner.BattleUI.GenerateStatusCloseUI(groupid);
        }

		/// <summary>
		/// LUATABLEから整数取得
		/// </summary>
		private int GetInt(Script.CpLuaTable table, string key)
		{
			if (!table.ContainsKey(key))
			{ return -1; }
			if (table[key] == null)
			{ return -1; }

			return int.Parse(table[key].ToString());
		}

		/// <summary>
		/// LUATABLEから少数取得
		/// </summary>
		private float GetFloat(Script.CpLuaTable table, string key)
		{
			if (!table.ContainsKey(key))
			{ return 0; }
			if (table[key] == null)
			{ return 0; }

			return float.Parse(table[key].ToString());
		}

		/// <summary>
		/// LUATABLEから文字列取得
		/// </summary>
		private string GetString(Script.CpLuaTable table, string key)
		{
			if (!table.ContainsKey(key))
			{ return string.Empty; }
			if (table[key] == null)
			{ return string.Empty; }

			return table[key].ToString();
		}

		/// <summary>
		/// LUATABLEから整数取得
		/// </summary>
		private long GetLong(Script.CpLuaTable table, string key)
		{
			if (!table.ContainsKey(key))
			{ return -1; }
			if (table[key] == null)
			{ return -1; }

			return long.Parse(table[key].ToString());
		}

		/// <summary>
		/// ダメージの表示生成
		/// </summary>
		private void GenerateDamageUI(CpBattleCharaAccessor target, CpBattleCommand_AbilityResult.DamageInfo info, string action_name, bool self)
		{
			// Position comes from the target's Effect3 locator; hit_ equal to 1 shows damage and
			// any other value the miss UI.
			CpBattleUIDamageContainer.ShowData data = new CpBattleUIDamageContainer.ShowData();

			// 位置
			data.SetPosition(target, CpBattleCharaModelControl.GetLocator(CpBattleCharaModelControl.Locator.Effect3));

			// クリティカル
			data.Critical = info.critical_ > (int)CriticalMode.Normal;

			// 色
			data.NameColor = GetDamageColor(info.damage_, info.fixed_color_type_);

			// ダメージ
			data.Damage = info.damage_;

			// アビリティの名前
			data.ActionName = action_name;

			// 属性
			data.Type = info.element_;

			// 自身の攻撃かどうか
			data.Self = self;

			// ダメージを表示
			if (info.hit_ == 1)
			{
				Owner.BattleUI.SetDamage(data);
			}
			else
			{
				Owner.BattleUI.GenerateMissUI(data);
			}

			// ダメージ種類表示
			if (damage_effect_ != null)
            {
				// The damage-state effect is chosen by the element value stored in data.Type.
				damage_effect_.GenerateDamageStateEffect(target, data.Type);
            }
		}

		/// <summary>
		/// ダメージ表示の色
		/// </summary>
		private Color GetDamageColor(long damage ,int fixed_color_type)
        {
			// White by default and green for positive amounts; a valid fixed color index then
			// overrides both, so amount 50 with index -1 stays green while amount -30 with index 2
			// and three colors loaded uses C2's color.
			Color color = Color.white;

			// ダメージが正数整数の場合は緑
			if (damage > 0)
			{ color = Color.green; }

			color = color_selector_.GetColor(fixed_color_type, color);
			return color;
		}

		/// <summary>
		/// HPの増減
		/// </summary>
		public void AddHP(CpBattleCharaAccessor actor, CpBattleCommand_AbilityResult.DamageInfo info, bool dead, string action_name, bool self)
		{
			// The damage UI is shown before the checks, so dead or Depend targets still show
			// numbers; this method never changes HP.
			GenerateDamageUI(actor, info, action_name, self);

			var status = actor.GetStatus();

			// 戦闘不能等の場合は何もしない
			if (status.IsValid(CpBattleBadStatusConfig.BadStatusIndex.Dead)
				|| status.IsValid(CpBattleBadStatusConfig.BadStatusIndex.Depend))
			{
				return;
			}

			// ダメージ演出
			if (info.hit_ == 1)
			{
				// 回復
				if (info.damage_ >= 0)
				{
					// A hit with an amount of zero or more counts as recovery and plays no
					// animation.
					return;
				}

				// 再生中に不正が行われたら攻撃が止まるので不正時は
				// 再生しないように
				var model = actor.GetModelControl();
				// Checked first so a Damage animation already playing is not restarted.
				if (!model.IsAnime("Damage", 0))
				{
					model.Animate("Damage");
				}
			}
			else if (info.hit_ == 0)
			{
				// ミスのアニメーション
				var model = actor.GetModelControl();
				// Hit 0 plays Miss; other hit values play no animation.
				if (!model.IsAnime("Miss", 0))
				{
					model.Animate("Miss");
				}
			}
		}

		/// <summary>
		/// TPの増減
		/// </summary>
		public void AddTP(CpBattleCharaAccessor actor, double tp)
		{
			// チュートリアルはテーブルで管理するので
			if (Owner.BattleSystem.IsTutorial())
            {
				// Example: TP 80 plus 30 with a maximum of 100 stores 100, and a result below zero
				// stores 0; outside the tutorial nothing changes.
				double hth = calculator_.GetTP(actor) + tp;
				double max = Owner.Setting.user_tp_.Max;

				hth = Mathf.Clamp((float)hth, 0f, (float)max);
				actor.SetCurrentTp(hth);
			}
		}

		/// <summary>
		/// 状態変化
		/// </summary>
		public void AddStatus(CpBattleCharaAccessor actor, CpBattleCharaStatus.BattleStatusRequest request ,int ailmentid)
		{
			// Hit 0 marks the label as a miss; no status is applied here.
			bool status_miss = (request.GetHit() == 0);

			Owner.BattleUI.GenerateStatusLabelUI(actor, request.GetID(), ailmentid, status_miss);
		}

		/// <summary>
		/// アニメーション
		/// </summary>
		public void Anime(CpBattleCharaAccessor actor, string name, int idx)
		{
			// エフェクトは部位名になっているので、部位名で判定
			if (idx >= 0)
			{ name = name + idx; }

			// A character without a model control simply skips the animation.
			var model = actor.GetModelControl();
			if (model != null)
			{ model.Animate(name); }
		}

		/// <summary>
		/// エフェクトの再生
		/// </summary>
		public void Effect(CpBattleCharaAccessor actor, string effect, string node)
		{
			CpBattleLuaEffect generated = effect_.GenerateEffect(effect);

			// A null effect from the container skips locating and playback.
			if (generated == null)
			{ return; }

			// ロケーター属性を追加
			generated.SetLocator(actor, node);

			// 再生開始
			generated.StartEffect();
		}

		/// <summary>
		/// パーティエフェクトの再生
		/// </summary>
		public void EffectForParty(CpBattleCharaAccessor actor, string effect, int mode)
		{
			CpBattleLuaPartyContainer party_container = Owner.PartyContainer;
			Transform parent = null;
			bool is_enemy = (mode == (int)PartyLocator.MINE);

			// ALL attaches to the whole battle root; the other modes attach to the fixed center of
			// the party that GetPartyByCharacter returns for the flag.
			if (mode == (int)PartyLocator.ALL)
			{
				// 自己と相手
				parent = party_container.BattleRoot;
			}
			else
			{
				// 自か相手
				parent = party_container.GetPartyByCharacter(actor, is_enemy).GetFixedCenter();
			}

			CpBattleLuaEffect generated = effect_.GenerateEffect(effect);

			if (generated == null)
			{ return; }

			// A party effect is placed on the transform itself, so no node name is passed.
			generated.SetLocator(parent, null);

			// 再生開始
			generated.StartEffect();
		}

		/// <summary>
		/// 表示を飛ばした時のターン終了
		/// </summary>
		public void FinishAction(CpBattleCharaAccessor actor, int abilityid, int action_count ,int slot_index)
		{
			{// ATB
				var parameter = actor.GetParameter();
				// ATB restarts from zero so the character must refill before acting again.
				parameter.SetAtbValue(0);
			}

			{// 思考中
				var status = actor.GetStatus();
				status.ClearStatus(CpBattleBadStatusConfig.BadStatusIndex.Thinking);
			}

			// Sent after ATB and Thinking are cleared, and before the UI labels and
			// OnFinishAction.
			Owner.CommandContainerRes.SendFinishAction(actor, abilityid, action_count, slot_index);

			// 攻撃用ステータスUIのクリア
			var friend_ui = Owner.BattleUI.GetPlayerStatusContainer();
			var enemy_ui = Owner.BattleUI.GetEnemyStatusContainer();

			// Both friend and enemy containers are cleared, so the actor's ability name is removed
			// on whichever side shows it.
			if (friend_ui != null)
			{
				friend_ui.FinishAbilityName(actor.GetID());
			}

			if (enemy_ui != null)
			{
				enemy_ui.FinishAbilityName(actor.GetID());
			}

			if (OnFinishAction != null)
			{
				OnFinishAction(actor.GetID());
			}
		}

		public void PlaySe(string se_name)
		{
			// Without an audio container the sound is silently skipped.
			if (audio_container_ != null)
            {
				audio_container_.PlaySE(se_name);
			}
		}
	}
}

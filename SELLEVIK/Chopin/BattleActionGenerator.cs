/*
 * Collects Lua-driven battle actions per script sandbox and turns them into executer lists. Init
 * registers generators under function names; OrderNewWrok opens one ActionInfo per sandbox, and
 * each AddProcess call routes a Lua table to the generator named by its "Func" entry, appending
 * the resulting ActionData to the ActionInfo whose sandbox owns the calling Lua state. TakeWork
 * then hands that ActionInfo over and forgets it, and GetExecuter builds fresh executers in list
 * order. AddProcess calls made before OrderNewWrok or after TakeWork are dropped without notice.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLua;
using System;

using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	//LUA行動をジェネレートする
	public class BattleActionGenerator
	{
		//　これより具象生成処理定義
		public class IActionFuncGenerator
		{
			//　初めはこの処理から始まる
			public virtual ActionData Generate(CpLuaTable table)
			{
				// The base generator produces nothing; AddProcess discards null results, so such a
				// generator adds no step.
				return null;
			}
		}
	
		/// <summary>
		/// Maps the "Func" string of a Lua table to the generator that parses it; lookups use the
		/// default case-sensitive string comparison.
		/// </summary>
		private Dictionary<string , IActionFuncGenerator> generator_ = new Dictionary<string, IActionFuncGenerator> ();
		
		//　処理
		public class ActionExecuter
		{
			//　事前初期化で使用されるやつ
			//　アニメーションなど挙動が一時的に積まれているものはSetUpを使う
			public virtual void Init()
			{}

			//迅速処理行動
			//　実際に本script中ではこの処理がキャラ行動力と等号になる
			public virtual bool Execute(ActionArgs act)
			{
				// True reports the step finished so the runner moves on in the same frame; the
				// base executer therefore completes instantly.
				return true;
			}

			//　簡易クラス
			public class ActionArgs
			{
				private CpBattleCharaAccessor						actor_;
				private CpBattleCommandContainer 	command_;
				private List<CpBattleCharaAccessor> targets_ = new List<CpBattleCharaAccessor> ();
				private ActionEvent					event_ = ActionEvent.NONE;
				
				//　設定関数
				public void SetTarget(CpBattleCharaAccessor[] targets)
				{
					// The list is rebuilt on each call, so it mirrors the latest array including
					// its null entries.
					this.targets_.Clear();
					
					foreach(var tgt in targets )
					{
						this.targets_.Add( tgt);
					}
				}
				
				public void SetActor( CpBattleCharaAccessor act)
				{
					this.actor_ = act;
				}

				public void SetCommandContainer( CpBattleCommandContainer container)
				{
					this.command_ = container;
				}
				
				//　ゲット関数
				public bool IsEvent(ActionEvent ev)
				{
					return this.event_ == ev;
				}
								
				public List<CpBattleCharaAccessor> GetCharacterList(int category)
				{
					// Category 1 (Actor) gives a one-item list holding the actor, which may be
					// null; any other value, such as 2 (Target) or an unset -1, gives a copy of
					// the targets, so executers cannot alter the stored list.
					List<CpBattleCharaAccessor> ret = null;
					
					//　Actorとそれ以外であり固定ではないので判定に工夫を行なっています
					if( category == BattleActionGenerator.Actor)
					{
						//　これは単体アクションの場合のみに使用するのでcharacter_からリストをつくる
						ret = new List<CpBattleCharaAccessor>();
						ret.Add( this.actor_);
					}
					else
					{
						//　基本が配列だから多い分に対応可能だがこれ使用する場合これ以上増やす予定は無い
						//　元リストに影響出さないようにコピー
						ret = new List<CpBattleCharaAccessor>( targets_.ToArray());
					}
					
					return ret;
				}

				//　この使用は何らかのめんどくさい事象を誘発させるので使用しない方がよさそう
				public CpBattleCharaAccessor GetActor(){return actor_;}

				public CpBattleCommandContainer GetCommandContainer(){return command_;}
				
				//　設定
				public void SetEvent( ActionEvent ev){ this.event_ = ev;}
			}
			
			/// <summary>
			/// Posted by an executer through SetEvent; the runner reads it after the step and
			/// resets it to NONE.
			/// </summary>
			public enum ActionEvent
			{
				NONE = -1,
				FORCE_FINISH = 0,	//はやくやめるため
				ELSE,				//else がよばれた(ifブロック)
				END,				//今の位置
			}
		}
	
		//　特殊設定
		public static ActionExecuter DefaultExecuter
		{
			get{
				// Each access creates a new executer whose Execute finishes at once.
				return new ActionExecuter ();
			}
		}
	
		// @brief [ActionData]動作データ
		// LUAの指示データ
		public interface ActionData
		{
			//　デバッグ用ログ
			void Log();
			//　生成ファンクター
			ActionExecuter GenerateExecuter ();
		}
		
		// @brief [ActionInfo]動作データ内包クラス
		// LUAの処理スクリプト保持を兼ねる
		public class ActionInfo
		{
			/// <summary>
			/// Identity of this work item; IsSameLua compares it by reference.
			/// </summary>
			private CpLuaSandbox				script_;
			private List<ActionData>			list_ = new List<ActionData> ();
			private List<CpBattleResourcePath>	resource_ = new List<CpBattleResourcePath>();
			
			//　プロパティ
			public List<ActionData> Action{
				get{ return this.list_;}
			}
			
			public List<CpBattleResourcePath> Resource{
				get{ return this.resource_;}
			}

			public ActionInfo( CpLuaSandbox sc)
			{
				script_ = sc;
			}

			public bool IsSameLua(CpLuaSandbox sc)
			{
				return( script_ == sc);
			}
			
			public bool IsSameLuaState( ILuaState state)
			{
				// A work item without a sandbox never matches; otherwise the sandbox's owner
				// thread state is compared with the calling state, which is how AddProcess finds
				// where to append.
				if( script_ == null)
				{
					return false;
				}

				return ( script_.OwnerThread.LuaState == state);
			}
			
			public void Add( ActionData act)
			{
				list_.Add ( act );
			}
			
			public void AddResource(CpBattleResourcePath path)
			{
				resource_.Add(path);
			}
			
			public void Log(){
				foreach( ActionData data in list_){
					data.Log();
				}	
			}

			public List<ActionExecuter> GetExecuter()
			{
				// One new executer per ActionData in the same order, so index-based block jumps
				// line up with the Lua order; each call yields independent executers.
				List<ActionExecuter> ret= new List<ActionExecuter> ();
				
				foreach( ActionData data in list_)
				{
					ret.Add( data.GenerateExecuter ());
				}
				
				return ret;
			}
		}
		private List<ActionInfo> work_info_ = new List<ActionInfo> ();

		//[定義領域]	
		//key LUAの引数による判別に使用されます
		public static readonly string TARGET	= "Target";
		public static readonly string TRIGGER	= "Trigger";
		public static readonly string ABILITYID	= "AbilityID";
		public static readonly string NAME		= "Name";
		public static readonly string LOCATOR	= "Locator";
		public static readonly string MESSAGE	= "Message";
		public static readonly string TIME		= "Time";
		public static readonly string COUNT		= "Count";
		public static readonly string NONEUI	= "NoneUI";
		public static readonly string EVENT		= "Event";
		public static readonly string ABID		= "ABID";
		
		//　LUAの中で数値を入れてもらう　固定的なので数値
		//　この辺で使うのは実行者行動可能キャラ(actor_)本人または対象者のリストを参照するのとわける
		public static readonly int Actor	= 1;
		public static readonly int Target	= 2;
		
		/// <summary>
		/// Table key holding the generator name that AddProcess dispatches on.
		/// </summary>
		static readonly string FUNC		= "Func";

	
		// @brief [Init]初期化
		// 初期ファンクタ内容一覧
		public void Init()
		{
			// Each registration is guarded, so calling Init again neither throws on duplicate keys
			// nor replaces existing generators.
			if(!generator_.ContainsKey( "Anime") )
			{
				generator_.Add("Anime", new BattleActionGenerator_Anime() );
			}
			
			if(!generator_.ContainsKey( "AbilityAnime") )
			{
				generator_.Add("AbilityAnime", new BattleActionGenerator_AbilityAnime() );
			}
			
			if(!generator_.ContainsKey( "Effect") )
			{
				generator_.Add("Effect", new BattleActionGenerator_Effect() );
			}			
			
			if(!generator_.ContainsKey( "PlaySe") )
			{
				generator_.Add("PlaySe", new BattleActionGenerator_PlaySe() );
			}

			if(!generator_.ContainsKey( "Message") )
			{
				generator_.Add("Message", new BattleActionGenerator_Message() );
			}
			
			if(!generator_.ContainsKey( "Wait") )
			{
				generator_.Add("Wait", new BattleActionGenerator_Wait() );
			}
			
			if(!generator_.ContainsKey( "ExecuteDamages") )
			{
				generator_.Add("ExecuteDamages", new BattleActionGenerator_ExecuteDamage() );
			}

			if(!generator_.ContainsKey( "ComAddStatus") )
			{
				generator_.Add("ComAddStatus", new BattleActionGenerator_AddStatus() );
			}
			if(!generator_.ContainsKey( "ComClearStatus") )
			{
				generator_.Add("ComClearStatus", new BattleActionGenerator_ClearStatus() );
			}
			
			if(!generator_.ContainsKey( "ifDamageBlock") )
			{
				generator_.Add("ifDamageBlock", new BattleActionGenerator_DamageBlock() );
			}
			
			if(!generator_.ContainsKey( "ifAddAilmentBlock") )
			{
				generator_.Add("ifAddAilmentBlock", new BattleActionGenerator_AddAilmentBlock() );
			}
			
			if(!generator_.ContainsKey( "ifClearAilmentBlock") )
			{
				generator_.Add("ifClearAilmentBlock", new BattleActionGenerator_ClearAilmentBlock() );
			}
		}

		// @brief [OrderNewWrok]解釈待ちの処理生成
		// WorkInfoを生成
		// @param	lua_index	LUAスクリプトの番号
		public void OrderNewWrok(CpLuaSandbox lua )
		{
			// At most one work item per sandbox; a repeated order keeps the existing item and its
			// collected data.
			if( this.work_info_.Find( x=>x.IsSameLua(lua) == true) != null){
				return;
			}
			
			var new_work = new ActionInfo ( lua );
			this.work_info_.Add ( new_work );
		}

		// @brief [TakeWork]解釈された処理をあずかる
		// WorkInfoを返す 一度返したら消える
		// @param	lua_index	LUAスクリプトの番号
		public ActionInfo TakeWork(CpLuaSandbox lua)
		{
			// Returns null when nothing was ordered for this sandbox; after removal a second call
			// also returns null.
			ActionInfo work = work_info_.Find (x=>x.IsSameLua(lua) == true);

			if(work != null)
			{
				work_info_.Remove( work);
			}

			return work;
		}

		// @brief [ClearWork]登録されている処理を削除する
		// 一致処理を削除する
		// @param	lua_index	LUAスクリプトの番号
		public void ClearWork( CpLuaSandbox lua)
		{
			this.work_info_.RemoveAll( x=> x.IsSameLua( lua));
		}
		
		// @brief [GetWorkCount]現在LUAスクリプトが何個登録してあるか
		// 現在WorkInfoが何個記録されているかを返して終了する
		public int GetWorkCount()
		{
			return this.work_info_.Count;
		}

		private ActionInfo GetActionInfo( ILuaState lua)
		{
			return this.work_info_.Find( x=> x.IsSameLuaState(lua) == true );
		}

		// @brief [AddProcess]LUAスクリプトの処理追加
		// process_dataに記録されているファンクタ名の行動を記録する
		// @param	process_data	LUAスクリプトのファンクタ情報 参照
		public void AddProcess(ILuaState state , CpLuaTable process_data)
		{
			//　処理の解決
			ActionInfo info = this.GetActionInfo(state);
				
			// Each early return drops the table silently: no work item for this state, no "Func"
			// entry, or no generator under that name.
			if( info == null)
			{
				return ;
			}

			if(!process_data.ContainsKey( FUNC))
			{
				return ;
			}
			
			//ファンクタ名
			string key = process_data[ FUNC].ToString();
			
			if(!generator_.ContainsKey( key) )
			{
				return ;
			}
			
			ActionData act_tmp = generator_[ key].Generate( process_data);
			
			if( act_tmp != null)
			{
				info.Add( act_tmp);
			}
		}
	}
}

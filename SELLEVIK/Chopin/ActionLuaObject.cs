/*
 * Runs a list of action executers for one battle character, frame by frame, and disables itself
 * when the list is spent. Each Update copies the effect targets from the character's ability
 * result into the shared args_, then steps through executers until one reports it needs more time.
 * Executers can post events in args_ that end the list early or jump past if-style blocks by
 * index, so list order must match the order the blocks were built in.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLua;

namespace SELLEVIK.Chopin
{
	public class ActionLuaObject :MonoBehaviour
	{
		//操作対象
		protected CpBattleCharaAccessor		character_ = null;
		
		[SerializeField] protected int			primary_id_ = -1;
		
		protected CpBattleLuaPartyContainer	party_ = null;
		/// <summary>
		/// Fixed eight slots; slot i holds the character for the i-th effect target ID, so
		/// unresolved IDs leave null gaps and IDs past the eighth are dropped.
		/// </summary>
		protected CpBattleCharaAccessor[]		targets_ = new CpBattleCharaAccessor[8];
		//ビヘイビアの容器
		protected BattleActionContainer 	container_ = null;
		
		//現在実行中の作業
		protected List<BattleActionGenerator.ActionExecuter> action_list_ = null;
		protected int exec_index_ = 0;
		protected BattleActionGenerator.ActionExecuter current_ = null;
		
		/// <summary>
		/// One args object is reused across every step, carrying targets and the event flag between
		/// executers and this runner.
		/// </summary>
		protected BattleActionGenerator.ActionExecuter.ActionArgs args_ = new BattleActionGenerator.ActionExecuter.ActionArgs();
		
		//　プロパティ
		public CpBattleCharaAccessor[] TargetList{
			get{return targets_;}
		}
		
		public bool IsActive{
			get{
				return this.enabled;
			}
		}
		
		public void SetCharacter( CpBattleCharaAccessor chara)
		{
			this.character_ = chara;
		}
		
		public long GetCharacterID()
		{
			if(this.character_ == null)
			{
				return -1;
			}
			
			return this.character_.GetID();
		}

		void OnDestroy()
		{
			character_ = null;
			
			for(int cnt = 0 ; cnt < targets_.Length ; cnt++)
			{
				targets_[ cnt] = null;
			}
			
			targets_ = null;
		}
		
		void Update()
		{
			// After FinishAction current_ is null, so later Updates do nothing until a new list is
			// started.
			if( current_ == null)
			{
				return;
			}
			
			UpdateTarget();
			
			UpdateCurrent();
			
			//　アクションがすべて消化
			if(exec_index_ >= action_list_.Count)
			{
				FinishAction();
			}
		}
		
		void UpdateCurrent()
		{
			// Execute returning false keeps the same executer for the next frame; true advances,
			// so several instant steps can run in one frame.
			while(current_.Execute(args_) && exec_index_ < action_list_.Count)
			{
				exec_index_++;
				
				// Events are checked after advancing, so ELSE and END jumps are measured from the
				// step that just finished, exec_index_ - 1.
				if( ExecuteEvent())
				{
					break;
				}
			
				if(exec_index_ < action_list_.Count)
				{
					//　一個終わったので次の指示にいく
					current_ = action_list_[ exec_index_];
					
					//追記
					//　ActionData：Generateでサブクラスにしたものをリストに入れる
					//　ActionExecuter：　ActionDataのクラスから初期化して行動が入ったクラスを入れてる
					//サブクラスもActionDataからInitのオーバライドして初期化するためもう一回初期化かかっちゃうから抜けるように
					current_.Init();
				}else{
				
					break;
				}
			}
		}

		public void ForceExecute()
		{
			if(!this.enabled ) return ;
			FinishAction();
		}
		
		/// <summary>
		/// Disabling the component stops Unity from calling Update and makes IsActive read false.
		/// </summary>
		protected virtual void FinishAction()
		{ 
			//　処理終了
			current_ = null;
			//　リセット
			enabled = false;
		}
		
		protected void UpdateTarget()
		{
			if(party_ == null)
			{
				return; 
			}
	
			//　アビリティの効果対象のターゲットをハンドルする
			//　アビリティ参照
			if(character_ == null)
			{
				return;
			}
			
			CpBattleAbilityResult ability_result = character_.GetAbilityResult();
		
			if(ability_result == null)
			{
				return ;
			}
		
			//　target取得対象者を生成
			long[] battle_targets = ability_result.GetEffectTargetList();
			if(battle_targets == null) { return;}
			
			
			//　参照で送られているのでコピー
			long[] targets= new long[ battle_targets.Length];
			
			for(int cnt = 0 ; cnt < battle_targets.Length ; cnt++)
			{
				targets[ cnt] = battle_targets[ cnt];
			}
			
			
			CpBattleCharaAccessor	target_accessor = null;
			
			//　null初期化
			for(int index = 0 ; index < targets_.Length ; index++)
			{
				targets_[ index] = null;
			}
	
			// Targets are placed by position, so the i-th ID lands in slot i even when earlier IDs
			// failed to resolve.
			for(var i= 0 ; i< targets.Length ; i++)
			{
				target_accessor = party_.GetCharacterByID( targets[i] , false);
				
				if( target_accessor == null){ continue;}
				
					
				//　格納
				if(i < targets_.Length)
				{
					targets_[ i ] = target_accessor;
				}
			}
			
			// The slots, nulls included, are copied into the list that executers read.
			args_.SetTarget( targets_);
		}
		
		// 特殊コマンド用の挙動
		bool ExecuteEvent()
		{
			//　一応分類
			if( args_.IsEvent(BattleActionGenerator.ActionExecuter.ActionEvent.FORCE_FINISH))
			{
				// Forcing the index to Count makes Update call FinishAction this frame; returning
				// true leaves UpdateCurrent before current_ is replaced.
				exec_index_ = action_list_.Count;
				args_.SetEvent(BattleActionGenerator.ActionExecuter.ActionEvent.NONE);
				
				return true;
			}
			else if( args_.IsEvent(BattleActionGenerator.ActionExecuter.ActionEvent.ELSE))
			{
				exec_index_ = GetNextElseOrEnd( exec_index_ - 1 , true);
				args_.SetEvent(BattleActionGenerator.ActionExecuter.ActionEvent.NONE);
			}
			else if( args_.IsEvent(BattleActionGenerator.ActionExecuter.ActionEvent.END))
			{
				exec_index_ = GetNextElseOrEnd( exec_index_ - 1 , false);
				args_.SetEvent(BattleActionGenerator.ActionExecuter.ActionEvent.NONE);
			}
			
			return false;
		}
		
		/// <summary>
		/// Example with steps [0 DamageBlock, 1 A, 2 Else, 3 B, 4 End, 5 C]: if step 0 posts ELSE,
		/// the scan from 1 stops at the Else at 2 and returns 3, so B runs next; if it posts END,
		/// the Else is passed over, the End at 4 stops it and 5 is returned, so C runs. Nested
		/// block executers raise if_depth so their own End is consumed by the decrement. With no
		/// match the result is Count + 1, which ends the list.
		/// </summary>
		int GetNextElseOrEnd(int idx , bool contain_else)
		{
			int ret = idx + 1;
			int if_depth = 0;			//ブロック数
			
			while(ret < action_list_.Count)
			{
				//　else end で退避できる等価チェック
				
				//　ブロックでifが入ってきたらネスミングカウント上げる
				if( (action_list_[ ret] is BattleActionGenerator_DamageBlock.DamageBlockExecuter)
				 || (action_list_[ ret] is BattleActionGenerator_AddAilmentBlock.AddAilmentExecuter)
				 || (action_list_[ ret] is BattleActionGenerator_ClearAilmentBlock.ClearAilmentExecuter) )
				{
					if_depth++;
					ret++;
					continue;
				}

				//　ブロックのelseの場合
				if( action_list_[ ret] is BattleActionGenerator_Else.ElseExecuter)
				{
					//　elseを内包していてif_depthが0の場合
					if(if_depth <= 0 && contain_else)
					{
						break;
					}
				}
				
				//ブロックの終わりの場合
				if( action_list_[ ret] is BattleActionGenerator_End.EndExecuter)
				{
					//if_depthを下げる
					if(if_depth <=0 )
					{
						break;
					}
					
					if_depth--;
				}
				
				//次行
				ret++;
			}
			
			//if else ブロック
			return ret+1;
		}

	}

}

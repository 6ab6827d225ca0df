/*
 * Runs scripted event actions for one battle character, keyed by event ID. LoadEvent clears the
 * table and registers an EventArgument with the scene's BattleActionContainer. That argument's
 * OnFinish later copies the built actions in under a lock on event_list_, and every reader of the
 * table takes the same lock. ExecEvent starts an event at once when none is running and queues it
 * otherwise. FinishAction reports the finished event and pulls the next one from the queue. The
 * component stays disabled from Init until the first ExecEvent, and is disabled again once the
 * queue drains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/*
		キャラクターイベント
	*/
	public class CpBattleCharacterEvent : ActionLuaObject
	{
		/*
			キャラクターイベント事前読み込み
		*/
		public class EventArgument : BattleActionLoadingThread.IEventLoadArgument
		{
			private CpBattleCharacterEvent	parent_			= null;
			private int						group_id_		= -1;

			public EventArgument( CpBattleCharacterEvent p, int gid )
			{
				parent_  = p;
				group_id_ = gid;
			}
			public int	GetEventID() { return group_id_; }

			/// <summary>
			/// Runs when loading completes. Dictionary.Add throws on an event ID that is already
			/// present, so each ID may arrive only once per load.
			/// </summary>
			public void	OnFinish( Dictionary<int,BattleActionGenerator.ActionInfo> product )
			{
				lock( parent_.event_list_ )
				{
					foreach( int key in product.Keys )
					{
						parent_.event_list_.Add( key, product[key] );
					}
				}
			}
		}

		private	CpBattleCommandContainer	command_		= null;
		[SerializeField]
		private int							exec_event_id_	= -1;
		Queue<int>							event_queue_	= new Queue<int>();

		Dictionary<int,BattleActionGenerator.ActionInfo>	event_list_		= new Dictionary<int, BattleActionGenerator.ActionInfo>();

		public bool	IsEventCharacter( long userid )
		{
			if( character_   == null )						{ return false; }
			if( character_.GetID() != userid )				{ return false; }
			return true;
		}

		public bool	Init( CpBattleLuaSystem system, CpBattleCharaAccessor chara )
		{
			character_   = chara;
			args_.SetActor( character_ );

			command_ = system.CommandContainer;
			args_.SetCommandContainer( system.CommandContainer );

			party_   = system.PartyContainer;

			this.enabled = false;
			return true;
		}

		public bool	IsLoaded()
		{
			lock( event_list_ ) { return ( event_list_.Count > 0 ); }
		}

		public bool	LoadEvent( BattleEventEnemyTable.BattleEventEnemyData event_data )
		{
			// A negative group ID is rejected before the table is cleared, so events loaded
			// earlier stay in place.
			if( event_data.EventGroupId < 0 )		{ return false; }

			lock( event_list_ ) { event_list_.Clear(); }

			EventArgument argument = new EventArgument( this, event_data.EventGroupId );

			BattleActionContainer action_container = GameObject.FindObjectOfType<BattleActionContainer>();
			action_container.RegistEventLua( argument );
			return true;
		}

		public bool	ExecEvent( int event_id )
		{
			if( this.enabled == false ) { this.enabled = true; }

			if( exec_event_id_ == -1 )
			{
				exec_event_id_ = event_id;
				this.StartEvent();
				this.enabled = true;
				return true;
			}
			// While busy, the ID waits here for FinishAction, and false tells the caller that it
			// did not start now.
			event_queue_.Enqueue( event_id );

			return false;

		}

		void	StartEvent()
		{
			lock( event_list_ )
			{
				// An ID that is not loaded yet returns here and leaves the action list and index
				// as they were.
				if( event_list_.ContainsKey( exec_event_id_ ) == false )			{ return; }
				action_list_ = event_list_[exec_event_id_].GetExecuter();
			}
			exec_index_  = 0;
			if( action_list_ != null && action_list_.Count > 0 )
			{
				current_     = action_list_[0];
				current_.Init();
			}
		}

		/*
			実行終了
		*/
		protected override void FinishAction()
		{
			if( container_ != null )
			{
				command_.SendBattleCharacterEventFinish( character_.GetID(), exec_event_id_ );
			}

			if( event_queue_.Count > 0 )
			{
				exec_event_id_ = event_queue_.Dequeue();
				StartEvent();
				return;
			}
			else
			{
				exec_event_id_ = -1;
				current_     = null;
				this.enabled = false;
			}
		}
	}
}

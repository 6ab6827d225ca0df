/*
 * Restores a dropped Photon session and then returns to the field. InitializeState reloads the
 * world area table from the server. ConectionState tears down the old connection and reconnects,
 * using the lobby, room and actor from StartParameter when they are given. ExitState removes the
 * local player's network objects and loads Field. ConectionState attaches its handlers to the
 * network manager's events before each attempt and detaches them on success, failure or
 * disconnect. A disconnect or a 10-second timeout opens a yes/no popup that either retries from
 * scratch or fades back to Home.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Unity5;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpFieldReconnectionFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Both popups are kept on the owning FSM, so that a state can fetch each one once and
		/// reuse it.
		/// </summary>
		private CpCommonPopS1Btn common_pop_1btn_;
		private CpCommonPopS2Btn common_pop_2btn_;

		/// <summary>
		/// Initialize leads to Conection, which leads to Exit, and each step is taken on Finished.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			this.state_machine_.AddTransition<InitializeState, ConectionState>((int)StateEvent.Finished);
			this.state_machine_.AddTransition<ConectionState, ExitState>((int)StateEvent.Finished);
			this.state_machine_.SetStartState<InitializeState>();
		}

		public CpCommonPopS1Btn CommonPopS1Btn
		{
			get { return this.common_pop_1btn_; }
			set { this.common_pop_1btn_ = value; }
		}

		public CpCommonPopS2Btn CommonPopS2Btn
		{
			get { return this.common_pop_2btn_; }
			set { this.common_pop_2btn_ = value; }
		}

		private enum StateEvent : int
		{
			Finished,
			Back,
		}

    /// <summary>
    /// Only OnCompleteReconnection sends Finished, so this state stays active through any number of
    /// retries until a join succeeds or the player picks Home.
    /// </summary>
    protected class ConectionState : StateBase ,ICpTransitionEventListener
    {
      private CpFieldReconnectionFsm fsm_;
      /// <summary>
      /// Becomes true once a room-list update has scheduled WaitReJoinRoom. Conect and
      /// OnFailedReconnection clear it, so that the next update schedules another attempt.
      /// </summary>
      private bool is_conection_;
			private string lobby_ = string.Empty;
			private string room_ = string.Empty;

			/// <summary>
			/// Set by a failed join, so that the next scheduled attempt uses a random join instead
			/// of a rejoin.
			/// </summary>
			private bool do_random_;

			/// <summary>
			/// The id from the last failed attempt. The value 1 forces a rejoin even when
			/// do_random_ is set.
			/// </summary>
			private int error_id_;

			/// <summary>
			/// Seconds spent disconnected or connecting. It is reset only in Conect, so once it
			/// passes wait_count_ the disconnect handler runs on every frame until the connection
			/// state changes.
			/// </summary>
			private float count_;

			private float wait_count_ = 10.0f;

      public override void Enter()
      {
        this.fsm_ = this.Owner as CpFieldReconnectionFsm;

        // Removing the handlers before adding them again keeps each one attached at most once when
        // this state is entered again.
        this.fsm_.GetPhotonNetworkManager().OnCompleteAction -= OnCompleteReconnection;
        this.fsm_.GetPhotonNetworkManager().OnFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction -= OnDisConectAction;

				this.do_random_ = false;

				Conect();
      }

			public override void Update()
			{
        // room_list_updateed_ is set by the network manager. The join is delayed by 1 second
        // through InvokeCall, and is_conection_ stops later frames from scheduling it again.
        if ( this.fsm_.GetPhotonNetworkManager().room_list_updateed_ && !is_conection_ )
				{
					is_conection_ = true;

          this.fsm_.InvokeCall( WaitReJoinRoom , 1.0f );
				}

				// While Photon is not connected, the frame time builds up. Past 10 seconds the
				// state is treated as disconnected, and FailedToConnectedToPhoton's
				// isActiveAndEnabled check stops the repeated calls from setting up the popup
				// again.
				if (PhotonNetwork.connectionState == ConnectionState.Disconnected
				    || PhotonNetwork.connectionState == ConnectionState.Disconnected
				    || PhotonNetwork.connectionState == ConnectionState.Connecting)
				{
					if( count_ > wait_count_ )
					{
						OnDisConectAction();
					}
					count_ += Time.deltaTime;
				}
			}

			/// <summary>
			/// Picks the join path. The first attempt, with do_random_ false, rejoins. After a
			/// failure with id 1 it still rejoins. After a failure with any other id it calls
			/// JoinRandom.
			/// </summary>
			private void WaitReJoinRoom()
			{
					if( error_id_ == 1 )
					{
						ReJoinRandom();
					}
					else if ( do_random_ )
					{
						JoinRandom ();
					}
					else
					{
						ReJoinRandom();
					}
			}

			#region ICpTransitionEventListener

			public void OnTransitionEffectEnd()
			{
			}

			#endregion

			/// <summary>
			/// Starts a fresh attempt. It detaches the handlers, exits the manager's session and
			/// disconnects, then reattaches the handlers so they are bound only for the new
			/// attempt. It also shows the loading overlay and resets the timeout counter.
			/// </summary>
			private void Conect()
			{
        this.fsm_.GetPhotonNetworkManager().OnCompleteAction -= OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction -= OnDisConectAction;

        this.fsm_.GetPhotonNetworkManager().Exit( null , true );

				PhotonNetwork.Disconnect();

				this.fsm_.GetPhotonNetworkManager().OnCompleteAction += OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction += OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction += OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction += OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction += OnDisConectAction;

				this.fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Translucent , CpCommonLoading.CpStateTextType.Loading );
			
				this.count_ = 0;

        // With no parameter dictionary, the manager reconnects on its own state. Otherwise every
        // key read below must be present and the int ones must box an int, or the indexer or the
        // cast throws.
        Dictionary<string, object> args = this.fsm_.StartParameter as Dictionary<string, object>;
        if (args == null)
        {
          this.fsm_.GetPhotonNetworkManager().Reconnection();
        }
        else
        {
          var dungeon_id = (int)args["dungeon_id"];
          var server = args["server"] as string;
          this.lobby_ = args["lobby"] as string;
          this.room_ = args["room"] as string;
          var actor_id = (int)args["actor"];

          var quest_status_id = (int)args["quest_status_id"];
          var battle_status_id = (int)args["battle_status_id"];
          var battle_session_id = args["session"] as string;

          var world_data = new WorldTable.WorldData();
          var area_data = new WorldAreaTable.WorldAreaData();
          var world_dungeon_data = new WorldDungeonTable.WorldDungeonData();

          var game_main = this.fsm_.GetGameMain();
          var host = string.Empty;
          // The host is the text before the first colon, so "host:5055" gives "host". With no
          // colon, or a colon at index 0, the whole string is used.
          var index = server.IndexOf(":");
          if( index > 0 )
          {
						host = server.Substring(0 , index );
          }
          else
          {
            host = server;
          }

          //ここでサーバーを設定変更
					if ( PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.SelfHosted )
					{
						PhotonNetwork.PhotonServerSettings.ServerAddress = host;
					}
					else if ( PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud )
					{
						PhotonNetwork.PhotonServerSettings.AppID = host;
					}

          // The battle info is filled and the room reconnection requested only when the dungeon is
          // found. If it is not found, the old session is already disconnected, so the Update
          // timer leads to the popup after about 10 seconds.
          var find_result = this.fsm_.GetMasterData().FindDungeonId(dungeon_id , false, out world_data, out area_data, out world_dungeon_data);
          if (find_result)
          {
            this.fsm_.GetFooter().StartChat(game_main.UserInfo.UserId , game_main);

            game_main.BattleSceneInfo.MasterData = this.fsm_.GetMasterData();

            game_main.BattleSceneInfo.WorldData = world_data;
            game_main.BattleSceneInfo.WorldAreaData = area_data;
            game_main.BattleSceneInfo.WorldDungeonData = world_dungeon_data;

            // WorldId falls back to 0 when no world data came back.
            game_main.BattleSceneInfo.WorldId = world_data != null ? world_data.WorldId : 0;
            game_main.BattleSceneInfo.AreaId = area_data.AreaId;
            game_main.BattleSceneInfo.WorldDungeonId = world_dungeon_data.WorldDungeonId;

            game_main.BattleSceneInfo.BattleSessionId = battle_session_id;

						this.fsm_.GetPhotonNetworkManager().Reconnection( this.lobby_ ,this.room_ ,actor_id );

          }
          else
          {
          }
        }
				// Clearing the flag lets the next room-list update schedule WaitReJoinRoom.
				this.is_conection_ = false;
			}

			/// <summary>
			/// Rebinds the handlers in the same remove-then-add order and asks the manager to
			/// rejoin the room.
			/// </summary>
			private void ReJoinRandom()
			{
				this.fsm_.GetPhotonNetworkManager().OnCompleteAction -= OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction -= OnDisConectAction;

				this.fsm_.GetPhotonNetworkManager().OnCompleteAction += OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction += OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction += OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction += OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction += OnDisConectAction;

				this.fsm_.GetPhotonNetworkManager().ReJoinRoom();
			}

			/// <summary>
			/// Rebinds the handlers the same way and starts a random room join.
			/// </summary>
			private void JoinRandom()
			{
				this.fsm_.GetPhotonNetworkManager().OnCompleteAction -= OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction -= OnDisConectAction;

				this.fsm_.GetPhotonNetworkManager().OnCompleteAction += OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction += OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction += OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction += OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction += OnDisConectAction;

				this.fsm_.GetPhotonNetworkManager().StartJoinRandomRoom();
			}

			public void OnJoinedLobyAction()
			{
			}

      /// <summary>
      /// Detaches every handler so that later manager events no longer reach this state, then sends
      /// Finished to move to ExitState.
      /// </summary>
      public void OnCompleteReconnection( int id )
      {
        this.fsm_.GetPhotonNetworkManager().OnCompleteAction -= OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction -= OnDisConectAction;

        this.Fsm.SendEvent((int)StateEvent.Finished);
      }

			/// <summary>
			/// Detaches the handlers and waits for a fresh room list. Clearing is_conection_ lets
			/// that update schedule the next attempt, which is a random join unless id is 1.
			/// </summary>
			public void OnFailedReconnection(int id)
			{
        this.fsm_.GetPhotonNetworkManager().OnCompleteAction -= OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction -= OnDisConectAction;

				//部屋のリストをNoにしてあげないといつもからのリストで返ってくる
				this.fsm_.GetPhotonNetworkManager().room_list_updateed_ = false;
				this.is_conection_ = false;

				this.do_random_ = true;
				this.error_id_ = id;
			}

			//切断されたとき
			public void OnDisConectAction()
			{
        // Also reached from Update when the 10-second wait runs out.
        FailedToConnectedToPhoton();
			}

			//接続出来ない時
			private void FailedToConnectedToPhoton()
			{
				// The two-button popup is fetched only the first time and then stored on the FSM.
				if (this.fsm_.CommonPopS2Btn == null)
				{
					this.fsm_.CommonPopS2Btn = this.fsm_.GetCommonPopS2Btn();
				}

				this.fsm_.GetPhotonNetworkManager().OnCompleteAction -= OnCompleteReconnection;
				this.fsm_.GetPhotonNetworkManager().OnFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyAction;
				this.fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnFailedReconnection;
				this.fsm_.GetPhotonNetworkManager().OnDisConectAction -= OnDisConectAction;

				// The handlers are already detached at this point. If the popup is already open,
				// nothing else happens, so repeated calls do not stack button subscriptions.
				if (this.fsm_.CommonPopS2Btn.isActiveAndEnabled) return;

				this.fsm_.GetCommonLoading().Hide();

				this.fsm_.CommonPopS2Btn.SetUp("通信エラー", "サーバーとの接続が切れました。\n再接続しますか？", "はい",  "いいえ");
				this.fsm_.CommonPopS2Btn.OnClickOkEvent += OnClickOkEvent;
				this.fsm_.CommonPopS2Btn.OnClickCancelEvent += OnClickCancelEvent;
				// Closing the popup counts as choosing No.
				this.fsm_.CommonPopS2Btn.OnClickCloseEvent += OnClickCancelEvent;
				this.fsm_.CommonPopS2Btn.Open();
			}

			/// <summary>
			/// Yes: the button handlers are unhooked before closing so the popup can be reused
			/// cleanly. do_random_ is reset and Conect starts over, which also restarts the
			/// timeout.
			/// </summary>
			private void OnClickOkEvent()
			{
				this.fsm_.CommonPopS2Btn.OnClickOkEvent -= OnClickOkEvent;
				this.fsm_.CommonPopS2Btn.OnClickCancelEvent -= OnClickCancelEvent;
				this.fsm_.CommonPopS2Btn.OnClickCloseEvent -= OnClickCancelEvent;
				this.fsm_.CommonPopS2Btn.Close();

				this.fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				this.do_random_ = false;

				Conect();
			}

			/// <summary>
			/// No or close: after the fade-out finishes, OnFinishFadeOut loads Home.
			/// </summary>
			private void OnClickCancelEvent()
			{
				this.fsm_.CommonPopS2Btn.OnClickOkEvent -= OnClickOkEvent;
				this.fsm_.CommonPopS2Btn.OnClickCancelEvent -= OnClickCancelEvent;
				this.fsm_.CommonPopS2Btn.OnClickCloseEvent -= OnClickCancelEvent;
				this.fsm_.CommonPopS2Btn.Close();

				this.fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				this.fsm_.FadeOut(OnFinishFadeOut, false);
			}

			private void OnFinishFadeOut()
			{
				this.fsm_.StartScene("Home", null);
			}
    }

		/// <summary>
		/// Entered only after a successful join. It destroys the objects owned by the local player
		/// before loading the Field scene.
		/// </summary>
		protected class ExitState : StateBase ,ICpTransitionEventListener
		{
			private CpFieldReconnectionFsm fsm_;

			public override void Enter()
			{
				this.fsm_ = this.Owner as CpFieldReconnectionFsm;

        PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player.ID);
        this.fsm_.StartScene("Field" , null);
			}

			#region ICpTransitionEventListener

			/// 遷移演出終了時
			public void OnTransitionEffectEnd()
			{
			}

			#endregion
		}

    /// <summary>
    /// Loads the world area list before any reconnection is tried.
    /// </summary>
    protected class InitializeState : StateBase
    {
      private CpFieldReconnectionFsm fsm_;

      private CpGetQuestAreaListClient get_arealist_client_ = new CpGetQuestAreaListClient();

      public override void Enter()
      {
        this.fsm_ = this.Owner as CpFieldReconnectionFsm;
        this.get_arealist_client_.DoRequest(OnComplete);
      }

      /// <summary>
      /// The master WorldAreaTable is created if missing, or emptied, before the response is
      /// imported. Finished is sent only after the import and the client teardown, so
      /// ConectionState starts with the area list in place.
      /// </summary>
      private void OnComplete(WorldAreaListResponse response)
      {
        if ( this.fsm_.GetMasterData().WorldAreaTable == null )
        {
          this.fsm_.GetMasterData().WorldAreaTable = ScriptableObject.CreateInstance<WorldAreaTable>();
        }
        else
        {
          this.fsm_.GetMasterData().WorldAreaTable.GetAllData.Clear();
        }

        WorldAreaTablePeer.ImportData(response.worldAreaList);

        this.get_arealist_client_.Destruct();

        this.Fsm.SendEvent((int)StateEvent.Finished);
      }
    }
	}
}

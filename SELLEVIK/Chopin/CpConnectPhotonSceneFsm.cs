/*
 * Runs the scene that connects the player to a Photon room and then leaves to a field, home or
 * quest scene or back to its caller. InitializeState adds a PhotonRxStream component, sets Photon
 * authentication from the user id and reads the caller's CpConnectPhotonParamater, then sends the
 * StateEvent that matches NextState; InitStateTableImpl_ maps each event to one connection state.
 * Each connection state wraps a PhotonRxStream coroutine in a UniRx observable tied to this
 * scene's GameObject and acts only on completion or error, ignoring the emitted strings. Success
 * either moves to ExitState, which pops this scene and reports RESULT.SUCCESS through EndCallback,
 * or starts the Field scene directly. Failure falls back to a reconnect or a rejoin of the
 * previous room, then to shared, lazily created error popups whose buttons report -1, go Home or
 * go to Quest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin{
	/// <summary>
	/// ルームに接続するまでのState
	/// </summary>
	public class CpConnectPhotonSceneFsm : CpSceneBaseWithTitlePanelFsm {

		/// <summary>
		/// The caller's settings for this scene, passed as StartParameter; InitializeState casts
		/// StartParameter to this type, so a missing or different parameter leaves InParamater null
		/// and the NextState switch throws a NullReferenceException.
		/// </summary>
		public class CpConnectPhotonParamater {
			/// <summary>
			/// Defaults: NextState.Default leads to the random join, FinderId -1 stops Cancel from
			/// sending its request because it needs a value above 0, and MaxPlayers is 20.
			/// EndCallback, ConnectedLobby, TempInfo and DirtyRoom are left null.
			/// </summary>
			public CpConnectPhotonParamater() {
				DungeonID = 0;
				MapAssetID = string.Empty;
				UserName = string.Empty;
				NextState = NEXT_STATE.Default;
				SelectRoomName = string.Empty;
				FinderId = -1;
				BeforeMapAssetId = string.Empty;
				BeforeRoomName = string.Empty;
				BackToHomeScene = false;
				MaxPlayers = 20;
				Restriction = 0;
				UserRaidBossConditionId = 0;
			}

			public int DungeonID {
				get;
				set;
			}
			public string MapAssetID {
				get;
				set;
			}
			public string UserName {
				get;
				set;
			}
			/// <summary>
			/// Picks the first connection state through the switch in InitializeState.Enter.
			/// </summary>
			public NEXT_STATE NextState {
				get;
				set;
			}

			/// <summary>
			/// Receives RESULT.SUCCESS (0) or -1. ExitState, TelepoState, SelectRoomState and the
			/// no-previous-room branch of TelepoState and SelectRoomState call it without a null
			/// check, so callers taking those paths have to set it.
			/// </summary>
			public Action<int> EndCallback {
				get;
				set;
			}
			/// <summary>
			/// Handed only to SelectRoomCoroutine by JoinSelectRoom.
			/// </summary>
			public Action ConnectedLobby {
				get;
				set;
			}
			public string SelectRoomName {
				get;
				set;
			}
			/// <summary>
			/// Cancel sends a cancel-recruitment request for this id only when it is greater than
			/// 0.
			/// </summary>
			public int FinderId {
				get;
				set;
			}
			/// <summary>
			/// Map asset used with BeforeRoomName when TelepoState or SelectRoomState rejoin the
			/// previous room after a failure.
			/// </summary>
			public string BeforeMapAssetId {
				get;
				set;
			}
			/// <summary>
			/// A non-empty value marks that the player came from a room; the failure paths rejoin
			/// it once and then set it to empty so the next failure takes the give-up branch.
			/// </summary>
			public string BeforeRoomName {
				get;
				set;
			}
			/// <summary>
			/// The reconnection states go to "Home" when true and to "Quest" when false once they
			/// give up.
			/// </summary>
			public bool BackToHomeScene {
				get;
				set;
			}
			/// <summary>
			/// Player cap for SelectRoomState, Raid and several reconnect calls; the random,
			/// select, content finder and Telepo joins use RoomPlayerLimit instead.
			/// </summary>
			public int MaxPlayers {
				get;
				set;
			}
			/// <summary>
			/// Cast to PhotonRxStream.ConnectionType by SelectRoomState and used only for its
			/// rejoin of the previous room.
			/// </summary>
			public int Restriction {
				get;
				set;
			}
			/// <summary>
			/// Raid adds this to create_room_offset_start_ to get a room number when SelectRoomName
			/// holds none.
			/// </summary>
			public int UserRaidBossConditionId {
				get;
				set;
			}
			/// <summary>
			/// TelepoState copies this world, area and dungeon data back into BattleSceneInfo
			/// before rejoining the previous room; read only when BeforeRoomName is non-empty.
			/// </summary>
			public CpBattleSceneInfo TempInfo {
				get;
				set;
			}
			/// <summary>Rooms that failed to connect, to be left out of the choice.</summary>
			public List<string> DirtyRoom {
				get;
				set;
			}
		}

		/// <summary>The result code EndCallback is given (-1 when the connect failed).</summary>
		public enum RESULT {
			SUCCESS = 0,
		}

		private PhotonRxStream photonrx_stream_ = null;

		/// <summary>
		/// Set once by InitializeState from StartParameter and read by every later state.
		/// </summary>
		public CpConnectPhotonParamater InParamater {
			get;
			set;
		}
		public bool RoomSelect {
			get;
			set;
		}
		/// <summary>
		/// JoinSelectRoom's fallback reconnect targets this room name.
		/// </summary>
		public string JoinRoomName {
			get;
			set;
		}

		/// <summary>
		/// Made on first use by GetErrorPopup and destroyed in OnDestroy; CommonPopS2Btn works the
		/// same through GetErrorPopupS2Btn.
		/// </summary>
		public CpCommonPopS1Btn CommonPopS1Btn {
			get;
			set;
		}
		public CpCommonPopS2Btn CommonPopS2Btn {
			get;
			set;
		}

		/// <summary>
		/// Added as a component by InitializeState, so it belongs to this scene's GameObject; every
		/// state runs its connection coroutines through it.
		/// </summary>
		public PhotonRxStream PhotonRxStream {
			get { return photonrx_stream_; }
			set { photonrx_stream_ = value; }
		}

		/// <summary>
		/// Read from the constant table key ROOM_PLAYER_MAX in InitializeState.
		/// </summary>
		public int RoomPlayerLimit {
			get;
			set;
		}

		private readonly string kErrorPopupButtonOk = "OK";

		/// <summary>
		/// Cap of one player, used for the solo room in SoloMode and for solo reconnection.
		/// </summary>
		public readonly int SoloPlayerLimit = 1;

		/// <summary>
		/// InitializeState maps each value to a StateEvent. RoomSelect maps to StateEvent.Skip and
		/// so to JoinSelectRoom, while Select maps to StateEvent.RoomSelect and so to
		/// SelectRoomState; any value not listed there falls to Finished and the random join.
		/// </summary>
		public enum NEXT_STATE
		{
			Default,
			RoomSelect,
			CreateRoom,
			Reconnect,
			Telepo,
			ContentFinder,
			Solo,
			SoloReconnect,
			Select,
			Raid,
		};
		/// <summary>
		/// ステート状態でのイベント
		/// </summary>
		private enum StateEvent {
			/// <summary>
			/// Events sent to state_machine_; an event moves the machine only when
			/// InitStateTableImpl_ registers a transition for it from the current state.
			/// </summary>
			Finished,
			Skip,

			CreateRoom,
			DecideRoom,
			Reconnection,
			Telepo,
			RoomSelect,
			ContentFinder,
			Solo,
			SoloReconnection,
			Back,
			Raid,
		}

		/// <summary>
		/// シーン開始時に指定した内容を反映するステートです。
		/// </summary>
		protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase 
		{
			CpConnectPhotonSceneFsm fsm_ = null;
			CpGameMain main_fsm_;

			/// <summary>
			/// Everything the later states need is prepared here before the event is sent, because
			/// the transition can run the next state's Enter as soon as SendEvent is called.
			/// </summary>
			public override void Enter()
			{
				fsm_ = Owner as CpConnectPhotonSceneFsm;

				main_fsm_ = fsm_.GetGameMain();

				fsm_.PhotonRxStream = fsm_.gameObject.AddComponent<PhotonRxStream>();

				// With autoJoinLobby false, Photon does not enter the lobby on connect; the stream
				// coroutines decide what to join.
				PhotonNetwork.autoJoinLobby = false;
				// Authenticates with the user id as a string before any state connects.
				PhotonNetwork.AuthValues = new AuthenticationValues(main_fsm_.UserInfo.UserId.ToString());

				fsm_.InParamater = fsm_.StartParameter as CpConnectPhotonParamater;
				fsm_.RoomPlayerLimit = (int)ConstantNumberTablePeer.GetValue( ConstantNumberTablePeer.KEY.ROOM_PLAYER_MAX );

				// Each case sends one event; NEXT_STATE.Default and anything unlisted send
				// Finished, which leads to JoinRandomRoomState.
				switch ( fsm_.InParamater.NextState )
				{
				case NEXT_STATE.RoomSelect:
					Fsm.SendEvent((int)StateEvent.Skip);
					break;

				case NEXT_STATE.CreateRoom:
					Fsm.SendEvent((int)StateEvent.CreateRoom);
					break;

				case NEXT_STATE.Reconnect:
					Fsm.SendEvent((int)StateEvent.Reconnection);
					break;

				case NEXT_STATE.Telepo:
					Fsm.SendEvent((int)StateEvent.Telepo);
					break;

				case NEXT_STATE.ContentFinder:
					Fsm.SendEvent((int)StateEvent.ContentFinder);
					break;

				case NEXT_STATE.Solo:
					Fsm.SendEvent((int)StateEvent.Solo);
					break;
				case NEXT_STATE.SoloReconnect:
					Fsm.SendEvent((int)StateEvent.SoloReconnection);
					break;

				case NEXT_STATE.Select:
					Fsm.SendEvent((int)StateEvent.RoomSelect);
					break;

				case NEXT_STATE.Raid:
					Fsm.SendEvent((int)StateEvent.Raid);
					break;

				default:
					Fsm.SendEvent((int)StateEvent.Finished);
					break;
				}
			}
		}
		/// <summary>
		/// ランダムでルームに参加するステートです。
		/// </summary>
		protected class JoinRandomRoomState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase 
		{
			/// <summary>
			/// Joins a random room for the map, then moves to ExitState; on failure it shows the
			/// disconnect popup.
			/// </summary>
			CpConnectPhotonSceneFsm fsm_ = null;
			CpGameMain main_fsm_;

			public override void Enter() {
				fsm_ = Owner as CpConnectPhotonSceneFsm;

				main_fsm_ = fsm_.GetGameMain();

				// Clears the content finder id on the battle info before a plain random join.
				main_fsm_.BattleSceneInfo.UserFinderID = 0;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				// UniRx Retry(3) resubscribes on error, so the coroutine runs at most three times
				// and only the last error reaches OnFailed. AddTo ends the subscription when this
				// scene's GameObject is destroyed.
				Observable.FromCoroutine<string>(observer =>
					fsm_.PhotonRxStream.ConnectAndJoinCoroutine(
						observer,
						fsm_.InParamater.MapAssetID.ToString(),
						fsm_.RoomPlayerLimit)
                       ).Retry(3).Subscribe(
					(x) => {
					},
					(error) => {
						OnFailed(error);
					},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);
			}
			private void OnNext() {
                Fsm.SendEvent((int)StateEvent.Finished);
			}
			/// <summary>
			/// OnDisConectAction shows a popup whose OK button reports -1 through EndCallback.
			/// </summary>
			private void OnFailed(System.Exception error) {
				fsm_.OnDisConectAction( error.Message );
			}
		}

		/// <summary>
		/// Joins the room the player chose through SelectRoomCoroutine, which also receives
		/// ConnectedLobby and this scene. If that fails it reconnects to JoinRoomName once, and
		/// only a second failure shows the disconnect popup.
		/// </summary>
		protected class JoinSelectRoom : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpConnectPhotonSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpConnectPhotonSceneFsm;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				// No Retry here: the first error goes straight to the reconnect fallback.
				Observable.FromCoroutine<string>(observer =>
					fsm_.PhotonRxStream.SelectRoomCoroutine(
						observer,
						fsm_.InParamater.MapAssetID.ToString(),
						fsm_.RoomPlayerLimit,
						fsm_.InParamater.ConnectedLobby,
						fsm_
					)).Subscribe(
					(x) => {
					},
					(error) => {
						OnFailed(error);
					},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);
			}

			private void OnNext()
            {
                Fsm.SendEvent((int)StateEvent.Finished);
            }
			private void OnFailed(System.Exception error)
			{
                // A successful reconnect counts as success and moves on to ExitState like a normal
                // join.
                Observable.FromCoroutine<string>(observer =>
                                                 fsm_.PhotonRxStream.ReconnectCoroutine(
                                                     observer,
                                                     fsm_.GetGameMain(),
                                                     fsm_.GetServerTimeUpdater(),
                                                     fsm_.InParamater.MaxPlayers,
                                                     fsm_.InParamater.MapAssetID.ToString(),
                                                     fsm_.JoinRoomName)
				                                ).Subscribe(
				                                (x) => {
				                                },
				                                (er) => {
					                                OnFailedReconnect(er);
				                                },
				                                () => {
					                                OnNext();
				                                }).AddTo(fsm_.gameObject);
			}

            /// <summary>
            /// The second failure ends all attempts in this state.
            /// </summary>
            private void OnFailedReconnect(System.Exception error)
            {
                fsm_.GetCommonLoading().Hide();
				fsm_.OnDisConectAction( error.Message );
            }
		}
		/// <summary>
		/// 遷移状態時ちてとの再接続
		/// </summary>
		protected class TelepoState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {

			/// <summary>
			/// Moves the player to another room after leaving the current one. On failure it
			/// reconnects to the target, then rejoins the previous room once, then gives up to Home
			/// or back to the caller.
			/// </summary>
			CpConnectPhotonSceneFsm fsm_ = null;

            /// <summary>
            /// True when a previous room name was given; when no rejoin is left, FailedAction goes
            /// Home if true and otherwise pops this scene and reports -1.
            /// </summary>
            private bool berore_field_ = false;
			/// <summary>
			/// Solo flag saved on entry and restored before the rejoin of the previous room.
			/// </summary>
			private bool is_solomode_ = false;

			/// <summary>
			/// room_player_limit_, room_name_ and type_ snapshot the current room in Enter so
			/// FailedAction can rejoin it.
			/// </summary>
			private int room_player_limit_ = 10;
			private string room_name_ = string.Empty;

			PhotonRxStream.ConnectionType type_;

			public override void Enter() {
				fsm_ = Owner as CpConnectPhotonSceneFsm;

				// The flag is cleared so the Telepo join runs as non-solo; FailedAction puts back
				// the saved value.
				is_solomode_ = fsm_.GetGameMain().BattleSceneInfo.IsSoloMode;
				fsm_.GetGameMain().BattleSceneInfo.IsSoloMode = false;

                berore_field_ = !string.IsNullOrEmpty(fsm_.InParamater.BeforeRoomName);

				// Connect runs from the fade-out callback and not directly from Enter.
				fsm_.FadeOut(() =>{
                    Connect();
                }, false );

				room_player_limit_ = fsm_.RoomPlayerLimit;

                // With no current room, room_name_ stays empty, room_player_limit_ keeps
                // RoomPlayerLimit and type_ keeps its default value.
                if ( PhotonNetwork.room != null ) {
					// The "restriction" room property is read only if present and cast to
					// ConnectionType.
					if ( PhotonNetwork.room.CustomProperties.ContainsKey( "restriction" ) ) {
						type_ = (PhotonRxStream.ConnectionType)PhotonNetwork.room.CustomProperties["restriction"];
					}
					room_player_limit_ = PhotonNetwork.room.MaxPlayers;
                    room_name_ = PhotonNetwork.room.Name;

					// Retires the quest in the room being left.
					CpPhotonServerRequest.OpQuestRetire(fsm_.GetGameMain());
				}
			}

            /// <summary>
            /// Joins SelectRoomName with RoomPlayerLimit and ConnectionType.Rundom.
            /// </summary>
            private void Connect() {

				Observable.FromCoroutine<string>(observer =>
					fsm_.PhotonRxStream.TelepoCoroutine(
						observer,
						fsm_.InParamater.MapAssetID.ToString(),
						fsm_.InParamater.SelectRoomName,
						fsm_.RoomPlayerLimit,
						PhotonRxStream.ConnectionType.Rundom )
                       ).Subscribe(
					(x) => {
					},
					(error) => {
						OnFailed(error);
					},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);
			}

			/// <summary>
			/// Success reports RESULT.SUCCESS and starts the Field scene directly; this state never
			/// sends an event, so it never reaches ExitState.
			/// </summary>
			private void OnNext() {

				CpFieldSceneFsm.SceneStartParameter param = new CpFieldSceneFsm.SceneStartParameter () {
					is_tutorial_ = false,
					tutorial_id_ = -1
				};

				fsm_.InParamater.EndCallback( (int)RESULT.SUCCESS );

				// Key 0 carries the SceneStartParameter for the Field scene.
				fsm_.StartScene( "Field", new Dictionary<int, object>() { { 0, param } } );
			}

            // 再接続用
			private void OnFailed(System.Exception error) {
			
				// Also reached when the rejoin in FailedAction fails. For example, a failed Telepo
				// goes to this reconnect; if that fails, a popup appears and FailedAction rejoins
				// the previous room; if that rejoin fails, this reconnect runs again, and its
				// failure reaches FailedAction with BeforeRoomName now empty.
				Observable.FromCoroutine<string>( observer => 
				     fsm_.PhotonRxStream.ReconnectCoroutine(
					     observer,
					     fsm_.GetGameMain(),
					     fsm_.GetServerTimeUpdater(),
					     fsm_.InParamater.MaxPlayers,
					     fsm_.InParamater.MapAssetID.ToString(),
					     fsm_.InParamater.SelectRoomName)
				).Subscribe(
					(x) => {
					},
					(er) => {
						OnFailedReconnect(er);
					},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);
			}
			/// <summary>
			/// The OK handler removes itself on click, so repeated failures do not stack handlers
			/// on the shared popup.
			/// </summary>
			private void OnFailedReconnect(System.Exception error) {

				fsm_.GetErrorPopup().OnClickOkEvent += OnClickErrorPopup;
				fsm_.GetErrorPopup().SetUp( error.Message, "ＯＫ" );
				fsm_.GetErrorPopup().Open();
			}

            private void OnClickErrorPopup() {
                fsm_.GetErrorPopup().OnClickOkEvent -= OnClickErrorPopup;

                fsm_.GetErrorPopup().Close(() => {
                    FailedAction();
                });
            }
            private void FailedAction()
            {
                // The rejoin is attempted only while BeforeRoomName is still set.
                if (!string.IsNullOrEmpty(fsm_.InParamater.BeforeRoomName)) {

					fsm_.GetGameMain().BattleSceneInfo.IsSoloMode = is_solomode_;

					// TempInfo has to be set by the caller whenever BeforeRoomName is set, because
					// its data is read here without a check.
					fsm_.GetGameMain().BattleSceneInfo.WorldData = fsm_.InParamater.TempInfo.WorldData;
					fsm_.GetGameMain().BattleSceneInfo.WorldAreaData = fsm_.InParamater.TempInfo.WorldAreaData;
					fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData = fsm_.InParamater.TempInfo.WorldDungeonData;

					// Rejoins the snapshot room with BeforeMapAssetId, the saved player cap and
					// the saved restriction type.
					Observable.FromCoroutine<string>(observer =>
					                                 fsm_.PhotonRxStream.SelectRoomQuickCoroutine(
						observer,
						fsm_.InParamater.BeforeMapAssetId.ToString(),
						room_name_,
						room_player_limit_,
						type_ )
					).Subscribe(
						(x) => {
						},
						(error) => {
							OnFailed(error);
						},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);

					// Cleared right after subscribing, so if the rejoin fails the next pass
					// through FailedAction takes the give-up branch instead of rejoining again.
					fsm_.InParamater.BeforeRoomName = string.Empty;
				}
                else
                {
					fsm_.GetCommonLoading().Hide();

                    if (berore_field_ )
                    {
                        fsm_.StartScene("Home", null);
                    }
                    else
                    {
                        fsm_.FadeIn(() =>
                        {
                            // Pops only while this scene is still on top, then reports -1 after
                            // the fade-in.
                            if (fsm_.GetGameMain().TopScene is CpConnectPhotonSceneFsm){
                                fsm_.PopScene();
                            }

                            fsm_.InParamater.EndCallback( -1 );
                        }, false);
                    }
                }
            }
		}

		/// <summary>
		/// Joins a room through ContentFinderCoroutine after a fade-out. Success starts the Field
		/// scene; any error goes straight to a popup with no reconnect or rejoin attempt.
		/// </summary>
		protected class ContentFinderState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase 
        {
            CpConnectPhotonSceneFsm fsm_ = null;

			/// <summary>
			/// This flag is set on Enter when a previous room was given. On failure it picks between
			/// going Home and returning to the caller.
			/// </summary>
			bool berore_field = false;

            public override void Enter()
            {
                fsm_ = Owner as CpConnectPhotonSceneFsm;

				berore_field = !string.IsNullOrEmpty(fsm_.InParamater.BeforeRoomName);

				fsm_.FadeOut(() => {
					Connect();
				}, false);

            }

			void Connect() {
				Observable.FromCoroutine<string>(observer =>
					fsm_.PhotonRxStream.ContentFinderCoroutine(
						observer,
						fsm_.InParamater.MapAssetID.ToString(),
	                    fsm_.InParamater.SelectRoomName,
	                    fsm_.RoomPlayerLimit)
                   ).Subscribe(
					(x) => {
					},
					(error) => {
						OnFailed(error);
					},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);
			}



			/// <summary>
			/// Unlike TelepoState, success here starts the Field scene without calling EndCallback.
			/// </summary>
			private void OnNext() {
                CpFieldSceneFsm.SceneStartParameter param = new CpFieldSceneFsm.SceneStartParameter () {
                    is_tutorial_ = false,
                    tutorial_id_ = -1
                };

				fsm_.StartScene( "Field", new Dictionary<int, object>() { { 0, param } } );
			}

            /// <summary>
            /// The popup handler removes itself on click, so each failure adds exactly one handler.
            /// </summary>
            private void OnFailed(System.Exception error) {
				fsm_.GetErrorPopup().OnClickOkEvent += OnClickErrorPopup;
				fsm_.GetErrorPopup().SetUp( error.Message, "ＯＫ" );
				fsm_.GetErrorPopup().Open();
            }
			private void OnClickErrorPopup() {
				fsm_.GetErrorPopup().OnClickOkEvent -= OnClickErrorPopup;

                fsm_.GetErrorPopup().Close(() => {
                    FailedAction();
                });
			}

            /// <summary>
            /// The only failure outcome: go Home, or pop this scene and report -1 to the caller
            /// after the fade-in.
            /// </summary>
            private void FailedAction()
            {
				fsm_.GetCommonLoading().Hide();
                if (berore_field)
                {
                    fsm_.StartScene("Home", null);
                }
                else
                {
                    fsm_.FadeIn(() =>
                    {
                        if (fsm_.GetGameMain().TopScene is CpConnectPhotonSceneFsm){
                            fsm_.PopScene();
                        }

                        // EndCallback is null-checked on this path.
                        if (fsm_.InParamater.EndCallback != null) {
                            fsm_.InParamater.EndCallback( -1 );
                        }
                    }, false);
                }
            }
		}

		/// <summary>
		/// 遷移状態時ちてとの再接続
		/// </summary>
		protected class ReconnectionState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase 
        {
            /// <summary>
            /// Reconnects to an interrupted quest using the server's quest info. Success starts the
            /// Field scene; after five failed tries a two-button popup lets the player join another
            /// room or leave to Home or Quest.
            /// </summary>
            CpConnectPhotonSceneFsm fsm_ = null;

			/// <summary>
			/// Scene to start when the player gives up, fixed in Enter from BackToHomeScene.
			/// </summary>
			string next_scene_name_ = string.Empty;

			public override void Enter() {
				fsm_ = Owner as CpConnectPhotonSceneFsm;

				CpGameMain main = fsm_.GetGameMain ();

				next_scene_name_ = fsm_.InParamater.BackToHomeScene ? "Home" : "Quest";

				// Supplies world_dungeon_id, server and session for the reconnect.
				GetQuestInfoResponse data = fsm_.GetGameMain ().BattleSceneInfo.QuestInfoResponse;

				// These placeholders are replaced by FindDungeonId's out values; on a failed
				// lookup they are not used.
				WorldTable.WorldData world_data = new WorldTable.WorldData ();
				WorldAreaTable.WorldAreaData world_area_data = new WorldAreaTable.WorldAreaData ();
				WorldDungeonTable.WorldDungeonData world_dungeon_data = new WorldDungeonTable.WorldDungeonData ();

				// A dungeon id missing from master data shows a one-button popup with
				// kMissingQuestData, and its OK goes to next_scene_name_.
				if (fsm_.GetMasterData ().FindDungeonId (data.world_dungeon_id, false, out world_data, out world_area_data, out world_dungeon_data)) {
                    string app_id = string.Empty;
                    // Takes the text before the first ':' as the id; for example "host:5055" gives
                    // "host". With no ':' or a ':' at index 0 the whole string is used.
                    var index = data.server.IndexOf(":");
                    if ( index > 0 ) {
                        app_id = data.server.Substring(0, index);
                    } else {
                        app_id = data.server;
                    }
					// Self-hosted servers get it as ServerAddress and Photon Cloud as AppID; any
					// other host type leaves the settings unchanged.
					if (PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.SelfHosted) {
                        PhotonNetwork.PhotonServerSettings.ServerAddress = app_id;
                    }else if ( PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud ) {
                        PhotonNetwork.PhotonServerSettings.AppID = app_id;
                    }

					// The battle info has to hold the quest's world data and session before
					// reconnecting.
					main.BattleSceneInfo.WorldData = world_data;
					main.BattleSceneInfo.WorldAreaData = world_area_data;
					main.BattleSceneInfo.WorldDungeonData = world_dungeon_data;
                    main.BattleSceneInfo.BattleSessionId = data.session;


                    // Retry(5) allows up to five attempts with RoomPlayerLimit; only the last
                    // error reaches the two-button popup.
                    Observable.FromCoroutine<string>(observer =>
						fsm_.PhotonRxStream.ReconnectCoroutine(
						observer,
						fsm_.GetGameMain(),
						fsm_.GetServerTimeUpdater(),
						fsm_.RoomPlayerLimit)
					       ).Retry(5).Subscribe(
							(x) => {
							},
							(error) => {
								ShowErrorPopupS2Btn(error);
							},
							() => {
								OnNext();
							}).AddTo(fsm_.gameObject);

                } else {

					ShowErrorPopupS1Btn(new Exception(fsm_.PhotonRxStream.kMissingQuestData));
                }
			}
            /// <summary>
            /// Removes this state's two-button handlers so the shared popup stops calling into it
            /// after the state exits.
            /// </summary>
            public override void Exit(){
                fsm_.GetErrorPopupS2Btn().OnClickOkEvent -= OnClickOkEvent;
                fsm_.GetErrorPopupS2Btn().OnClickCancelEvent -= OnClickCancelEvent;
            }
            /// <summary>
            /// The Field scene gets a SceneStartParameter with default values.
            /// </summary>
            private void OnNext() {

				CpFieldSceneFsm.SceneStartParameter param = new CpFieldSceneFsm.SceneStartParameter ();

				fsm_.StartScene( "Field", new Dictionary<int, object>() { { 0, param } } );
			}

            private void ShowErrorPopupS1Btn(Exception error)
            {
                fsm_.GetErrorPopup().OnClickOkEvent += OnClickNextScene;
                fsm_.GetErrorPopup().SetUp(error.Message, "ＯＫ");
                fsm_.GetErrorPopup().Open();
            }
            private void ShowErrorPopupS2Btn(Exception error){
                // ClearEvent runs first so only this state's OK and cancel handlers stay attached.
                // ShowErrorPopup returns early if the popup is already open.
                fsm_.GetErrorPopupS2Btn().ClearEvent();
                fsm_.GetErrorPopupS2Btn().OnClickOkEvent += OnClickOkEvent;
                fsm_.GetErrorPopupS2Btn().OnClickCancelEvent += OnClickCancelEvent;
                fsm_.ShowErrorPopup(error.Message, "別のルームへ参加", fsm_.InParamater.BackToHomeScene? "ホームに戻る" : "クエスト選択に戻る");
            }

            /// <summary>
            /// "Join another room": a random join to the dungeon's field map with RoomPlayerLimit
            /// and up to three attempts; its failure shows the one-button popup that leads to
            /// next_scene_name_.
            /// </summary>
            private void OnClickOkEvent()
            {
                fsm_.GetErrorPopup().Close(() => {
                    Observable.FromCoroutine<string>(observer =>
                                                     fsm_.PhotonRxStream.ConnectAndJoinCoroutine(
                                                         observer,
						                                 fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.FieldMapAssetId.ToString(),
                                                         fsm_.RoomPlayerLimit )
                               ).Retry(3).Subscribe(
                                                         (x) => {
						                                 },
                                                         (error) => {
                                                             ShowErrorPopupS1Btn(error);
						                                 },
                                                         () => {
                                                                OnNext();
                                                         }).AddTo(fsm_.gameObject);
                });
            }

            private void OnClickCancelEvent()
            {
                fsm_.GetErrorPopup().Close( () => {
					GoNextScene();
                });
            }

            /// <summary>
            /// Removes itself first so a later popup does not run it again, plays the tap sound,
            /// then closes and leaves.
            /// </summary>
            private void OnClickNextScene()
            {
                fsm_.GetErrorPopup().OnClickOkEvent -= OnClickNextScene;
                fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				fsm_.GetErrorPopup().Close( () => {
					GoNextScene();
				});
            }

			private void GoNextScene() {
				fsm_.StartScene(next_scene_name_, null);
			}

		}
		/// <summary>
		/// ソロプレイ再接続
		/// </summary>
		protected class ReconnectionSoloState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase 
        {
            /// <summary>
            /// Same flow as ReconnectionState for a solo quest: it marks the battle as solo and
            /// reconnects with SoloPlayerLimit, while "join another room" still joins with
            /// RoomPlayerLimit.
            /// </summary>
            CpConnectPhotonSceneFsm fsm_ = null;

			string next_scene_name_ = string.Empty;

			public override void Enter() {
				fsm_ = Owner as CpConnectPhotonSceneFsm;

				CpGameMain main = fsm_.GetGameMain ();

				next_scene_name_ = fsm_.InParamater.BackToHomeScene ? "Home" : "Quest";

				GetQuestInfoResponse data = fsm_.GetGameMain ().BattleSceneInfo.QuestInfoResponse;

				WorldTable.WorldData world_data = new WorldTable.WorldData ();
				WorldAreaTable.WorldAreaData world_area_data = new WorldAreaTable.WorldAreaData ();
				WorldDungeonTable.WorldDungeonData world_dungeon_data = new WorldDungeonTable.WorldDungeonData ();

				if (fsm_.GetMasterData ().FindDungeonId (data.world_dungeon_id, false, out world_data, out world_area_data, out world_dungeon_data)) {
                    string app_id = string.Empty;
                    var index = data.server.IndexOf(":");
                    if ( index > 0 ) {
                        app_id = data.server.Substring(0, index);
                    } else {
                        app_id = data.server;
                    }
					if( PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.SelfHosted ) {
                        PhotonNetwork.PhotonServerSettings.ServerAddress = app_id;
					} else if ( PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud ) {
                        PhotonNetwork.PhotonServerSettings.AppID = app_id;
                    }

					main.BattleSceneInfo.WorldData = world_data;
					main.BattleSceneInfo.WorldAreaData = world_area_data;
					main.BattleSceneInfo.WorldDungeonData = world_dungeon_data;
                    main.BattleSceneInfo.BattleSessionId = data.session;

                    // Solo mode is set before the reconnect starts.
                    main.BattleSceneInfo.IsSoloMode = true;

                    // Up to five attempts with a cap of one player.
                    Observable.FromCoroutine<string>(observer =>
						fsm_.PhotonRxStream.ReconnectCoroutine(
						observer,
						fsm_.GetGameMain(),
						fsm_.GetServerTimeUpdater(),
						fsm_.SoloPlayerLimit)
					       ).Retry(5).Subscribe(
							(x) => {
							},
							(error) => {
								
								ShowErrorPopupS2Btn(error);
							},
							() => {
								OnNext();
							}).AddTo(fsm_.gameObject);

                } else {

					ShowErrorPopupS1Btn(new Exception(fsm_.PhotonRxStream.kMissingQuestData));
                }
			}
			public override void Exit() {
				fsm_.GetErrorPopupS2Btn().OnClickOkEvent -= OnClickOkEvent;
				fsm_.GetErrorPopupS2Btn().OnClickCancelEvent -= OnClickCancelEvent;
			}
			private void OnNext() {

				CpFieldSceneFsm.SceneStartParameter param = new CpFieldSceneFsm.SceneStartParameter ();

				fsm_.StartScene( "Field", new Dictionary<int, object>() { { 0, param } } );
			}

			private void ShowErrorPopupS1Btn(Exception error) {
				fsm_.GetErrorPopup().OnClickOkEvent += OnClickNextScene;
				fsm_.GetErrorPopup().SetUp(error.Message, "ＯＫ");
				fsm_.GetErrorPopup().Open();
			}
			private void ShowErrorPopupS2Btn(Exception error) {
				fsm_.GetErrorPopupS2Btn().ClearEvent();
				fsm_.GetErrorPopupS2Btn().OnClickOkEvent += OnClickOkEvent;
				fsm_.GetErrorPopupS2Btn().OnClickCancelEvent += OnClickCancelEvent;
				fsm_.ShowErrorPopup(error.Message, "別のルームへ参加", fsm_.InParamater.BackToHomeScene ? "ホームに戻る" : "クエスト選択に戻る");
			}

			/// <summary>
			/// Starts the random join to the dungeon's field map at once, with up to three
			/// attempts.
			/// </summary>
			private void OnClickOkEvent() {
                Observable.FromCoroutine<string>(observer =>
					fsm_.PhotonRxStream.ConnectAndJoinCoroutine(
						observer,
						fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.FieldMapAssetId.ToString(),
						fsm_.RoomPlayerLimit )
				).Retry(3).Subscribe(
					(x) => {
					},
					(error) => {
						ShowErrorPopupS1Btn(error);
					},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);
			}

			/// <summary>
			/// Leaves directly for next_scene_name_.
			/// </summary>
			private void OnClickCancelEvent() {
				GoNextScene();
			}

			private void OnClickNextScene() {
				fsm_.GetErrorPopup().OnClickOkEvent -= OnClickNextScene;
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);

				fsm_.GetErrorPopup().Close(() => {
					GoNextScene();
				});
			}

			private void GoNextScene() {
				fsm_.StartScene(next_scene_name_, null);
			}

		}
		/// <summary>
		/// ルーム選択時の参加処理
		/// </summary>
		protected class SelectRoomState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {

			/// <summary>
			/// Moves the player into a chosen room: after disconnecting it reconnects to
			/// SelectRoomName, then falls back to a quick select with retries, and finally to a
			/// popup and one rejoin of the previous room.
			/// </summary>
			CpConnectPhotonSceneFsm fsm_ = null;

			/// <summary>
			/// OnErrorRetry below retries up to 10 times, waiting 5 seconds before each retry.
			/// </summary>
			readonly int reconnect_count = 10;
			readonly int reconnect_time = 5;

            private bool berore_field_ = false;
			private bool is_solomode_ = false;

			private int room_player_limit_ = 10;

			PhotonRxStream.ConnectionType type_;

			public override void Enter() {
				fsm_ = Owner as CpConnectPhotonSceneFsm;

				is_solomode_ = fsm_.GetGameMain().BattleSceneInfo.IsSoloMode;

                berore_field_ = !string.IsNullOrEmpty(fsm_.InParamater.BeforeRoomName);

				// The cap comes from MaxPlayers, and the restriction type is used only for the
				// rejoin of the previous room.
				room_player_limit_ = fsm_.InParamater.MaxPlayers;

				type_ = (PhotonRxStream.ConnectionType)fsm_.InParamater.Restriction;
				 
				Reconnect();
			}

            /// <summary>
            /// Disconnects first so the reconnect starts from a fresh connection.
            /// </summary>
            private void Reconnect() {

                PhotonNetwork.Disconnect();

				Observable.FromCoroutine<string>( observer =>
					fsm_.PhotonRxStream.ReconnectCoroutine(
						observer,
						fsm_.GetGameMain(),
						fsm_.GetServerTimeUpdater(),
						fsm_.InParamater.MaxPlayers,
	                    fsm_.InParamater.MapAssetID,
						fsm_.InParamater.SelectRoomName)
					 ).Subscribe(
					(x) => {
					},
					(er) => {
						OnFailedReconnect(er);
					},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);
			}
            /// <summary>
            /// A failed reconnect falls back to the quick select in Connect.
            /// </summary>
            private void OnFailedReconnect(Exception error) {
                Connect();
            }	

			private void Connect() {
				// The empty OnErrorRetry handler ignores each error; after 10 retries 5 seconds
				// apart the last error reaches OnFailed.
				Observable.FromCoroutine<string>(observer =>
					fsm_.PhotonRxStream.SelectRoomQuickCoroutine(
						observer,
						fsm_.InParamater.MapAssetID.ToString(),
	                    fsm_.InParamater.SelectRoomName,
	                    room_player_limit_,
						PhotonRxStream.ConnectionType.Rundom )
				).OnErrorRetry( (Exception ex) => {

				}, reconnect_count, TimeSpan.FromSeconds( reconnect_time ) ).Subscribe(
					(x) => {
					},
					(error) => {
						OnFailed(error);
					},
					() => {
						OnNext();
					}).AddTo(fsm_.gameObject);
			}

			/// <summary>
			/// Success only reports RESULT.SUCCESS through EndCallback; this state starts no scene
			/// and sends no event.
			/// </summary>
			private void OnNext() {

				CpFieldSceneFsm.SceneStartParameter param = new CpFieldSceneFsm.SceneStartParameter () {
					is_tutorial_ = false,
					tutorial_id_ = -1
				};

				fsm_.InParamater.EndCallback( (int)RESULT.SUCCESS );
			}

			/// <summary>
			/// Each failure adds one OK handler, which removes itself on click.
			/// </summary>
			private void OnFailed(System.Exception error) {
				fsm_.GetErrorPopup().OnClickOkEvent += OnClickErrorPopup;
				fsm_.GetErrorPopup().SetUp( error.Message, "ＯＫ" );
				fsm_.GetErrorPopup().Open();
			}

			private void OnClickErrorPopup() {
				fsm_.GetErrorPopup().OnClickOkEvent -= OnClickErrorPopup;

				fsm_.GetErrorPopup().Close(() => {
					FailedAction();
				});
			}

			private void FailedAction()
			{
                // Rejoins BeforeRoomName with BeforeMapAssetId, MaxPlayers and the Restriction
                // type, then clears it so a second failure takes the give-up branch.
                if (!string.IsNullOrEmpty(fsm_.InParamater.BeforeRoomName)) {

					fsm_.GetGameMain().BattleSceneInfo.IsSoloMode = is_solomode_;

					Observable.FromCoroutine<string>(observer =>
					                                 fsm_.PhotonRxStream.SelectRoomQuickCoroutine(
						observer,
						fsm_.InParamater.BeforeMapAssetId.ToString(),
						fsm_.InParamater.BeforeRoomName,
						room_player_limit_,
						type_ )
					).Subscribe(
						(x) => {
						},
						(error) => {
							OnFailed(error);
						},
						() => {
							OnNext();
						}).AddTo(fsm_.gameObject);

					fsm_.InParamater.BeforeRoomName = string.Empty;
				}
				else
                {
					fsm_.GetCommonLoading().Hide();

                    if (berore_field_ )
                    {
                        fsm_.StartScene("Home", null);
                    }
                    else
                    {
                        fsm_.FadeIn(() =>
                        {
                            if (fsm_.GetGameMain().TopScene is CpConnectPhotonSceneFsm){
                                fsm_.PopScene();
                            }

                            fsm_.InParamater.EndCallback( -1 );
                        }, false);
                    }
                }
            }
		}

		/// <summary>
		/// ソロプレイ用のルームに参加するステートです。
        /// </summary>
        protected class SoloMode : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase 
        {
            /// <summary>
            /// Joins a one-player room named after the map and user, then moves to ExitState.
            /// </summary>
            CpConnectPhotonSceneFsm fsm_ = null;

            public override void Enter()
            {
                fsm_ = Owner as CpConnectPhotonSceneFsm;

                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

				// The room name is MapAssetID + "_" + UserId; map "m01" and user 42 give "m01_42",
				// so each user gets a separate solo room.
				Observable.FromCoroutine<string>(observer =>
					fsm_.PhotonRxStream.SelectRoomQuickCoroutine(
						observer,
						fsm_.InParamater.MapAssetID.ToString(),
						fsm_.InParamater.MapAssetID.ToString() + "_" + fsm_.GetGameMain().UserInfo.UserId,
						fsm_.SoloPlayerLimit,
						PhotonRxStream.ConnectionType.Rundom	
					)).Subscribe(
					(x) => {
					},
					(error) => {
						OnFailed(error);
					},
					() => {
						OnNext();

					}).AddTo(fsm_.gameObject);
            }

            private void OnNext() {
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// Hides the loading overlay and shows the disconnect popup; there is no reconnect
            /// attempt for solo.
            /// </summary>
            private void OnFailed(System.Exception error) {
                fsm_.GetCommonLoading().Hide();
				fsm_.OnDisConectAction( error.Message );
            }
        }

		/// <summary>
		/// Joins a raid room whose number comes from SelectRoomName or from the boss condition id;
		/// on failure it reconnects to the same room once before showing the disconnect popup.
		/// </summary>
		protected class Raid : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase 
        {
			CpConnectPhotonSceneFsm fsm_ = null;

			/// <summary>
			/// Index of the room number among the '_'-separated parts of SelectRoomName.
			/// </summary>
			readonly int room_number_index_ = 1;

			string room_name_ = string.Empty;

			public override void Enter()
            {
                fsm_ = Owner as CpConnectPhotonSceneFsm;

                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);

				long room_number = -1;
				// For "m01_1005" the parts are ["m01", "1005"], giving 1005. An empty name splits
				// into one empty part, so the number stays -1. A non-numeric second part makes
				// int.Parse throw.
				string[] room_name_parts = fsm_.InParamater.SelectRoomName.Split('_');
				if (room_name_parts != null
				    && room_name_parts.Length > room_number_index_
				    && !string.IsNullOrEmpty(room_name_parts[room_number_index_]))
				{
					room_number = int.Parse(room_name_parts[room_number_index_]);
				}

				// A missing or negative number falls back to create_room_offset_start_ plus
				// UserRaidBossConditionId.
				if (room_number < 0)
				{
					room_number = fsm_.PhotonRxStream.create_room_offset_start_ + fsm_.InParamater.UserRaidBossConditionId;
				}

				// Kept in a field so OnFailed reconnects to the same room.
				room_name_ = string.Format("{0}_{1}", fsm_.InParamater.MapAssetID, room_number);
				 
				// The join uses MaxPlayers as the cap and ConnectionType.Rundom.
				Observable.FromCoroutine<string>(observer =>
					fsm_.PhotonRxStream.SelectRoomQuickCoroutine(
						observer,
						fsm_.InParamater.MapAssetID.ToString(),
						room_name_,
						fsm_.InParamater.MaxPlayers,
						PhotonRxStream.ConnectionType.Rundom
					)).Subscribe(
					(x) => {
					},
					(error) => {
						OnFailed(error);
					},
					() => {
						OnNext();

					}).AddTo(fsm_.gameObject);
            }

			private void OnNext() {
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// A successful reconnect moves on to ExitState like a normal join.
            /// </summary>
            private void OnFailed(System.Exception error) {
                Observable.FromCoroutine<string>(observer =>
                                                 fsm_.PhotonRxStream.ReconnectCoroutine(
                                                     observer,
                                                     fsm_.GetGameMain(),
                                                     fsm_.GetServerTimeUpdater(),
                                                     fsm_.InParamater.MaxPlayers,
                                                     fsm_.InParamater.MapAssetID.ToString(),
                                                     room_name_)
				                                ).Subscribe(
				                                (x) => {
				                                },
				                                (er) => {
					                                OnFailedReconnect(er);
				                                },
				                                () => {
					                                OnNext();
				                                }).AddTo(fsm_.gameObject);
            }
            private void OnFailedReconnect(Exception error) {
                fsm_.GetCommonLoading().Hide();
				fsm_.OnDisConectAction( error.Message );
            }
        }

		/// <summary>
		/// シーン終了時のステートです。
		/// </summary>
		protected class ExitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// The common end for the random, select, solo and raid joins: hides loading, pops this
			/// scene if it is on top and reports RESULT.SUCCESS through EndCallback.
			/// </summary>
			CpConnectPhotonSceneFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpConnectPhotonSceneFsm;

				fsm_.GetCommonLoading().Hide();

				if ( fsm_.GetGameMain().TopScene is CpConnectPhotonSceneFsm ) {
					fsm_.PopScene();
				}

				fsm_.InParamater.EndCallback( (int)RESULT.SUCCESS );
			}
		}

		/// <summary>
		/// Destroys the popups made by the lazy getters and resets IsTelepo on the network manager
		/// before base cleanup.
		/// </summary>
		protected override void OnDestroy() {
			if ( CommonPopS1Btn != null ) {
				Destroy( CommonPopS1Btn.gameObject );
			}
			if( CommonPopS2Btn != null ) {
				Destroy( CommonPopS2Btn.gameObject );
			}
			GetPhotonNetworkManager().IsTelepo = false;

			base.OnDestroy();
		}


		/// <summary>
		/// Only JoinRandomRoomState, JoinSelectRoom, SoloMode and Raid have a Finished transition
		/// to ExitState; the other states end by starting a scene, calling EndCallback or leaving
		/// the choice to a popup.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<InitializeState, JoinRandomRoomState>((int)StateEvent.Finished);
			state_machine_.AddTransition<JoinRandomRoomState, ExitState>((int)StateEvent.Finished);

			state_machine_.AddTransition<InitializeState, JoinSelectRoom>((int)StateEvent.Skip);
			state_machine_.AddTransition<JoinSelectRoom, ExitState>((int)StateEvent.Finished);


			state_machine_.AddTransition<InitializeState, ReconnectionState>((int)StateEvent.Reconnection);
			state_machine_.AddTransition<InitializeState, ReconnectionSoloState>((int)StateEvent.SoloReconnection);
			state_machine_.AddTransition<InitializeState, TelepoState>((int)StateEvent.Telepo);
			state_machine_.AddTransition<InitializeState, SelectRoomState>((int)StateEvent.RoomSelect);

			state_machine_.AddTransition<InitializeState, ContentFinderState>((int)StateEvent.ContentFinder);
			state_machine_.AddTransition<InitializeState, SoloMode>((int)StateEvent.Solo);
			state_machine_.AddTransition<SoloMode, ExitState>((int)StateEvent.Finished);

            state_machine_.AddTransition<InitializeState, Raid>((int)StateEvent.Raid);
            state_machine_.AddTransition<Raid, ExitState>((int)StateEvent.Finished);

			state_machine_.SetStartState<InitializeState>();
		}

		/// <summary>
		/// Pops only when the top scene is a CpConnectPhotonSceneFsm; the `as` cast yields null for
		/// any other scene.
		/// </summary>
		public void ThisPopScene()
		{
			var top_scene = GetGameMain().TopScene;

			if (top_scene as CpConnectPhotonSceneFsm != null )
			{
				PopScene();
			}
		}

		/// <summary>
		/// Instantiates the popup from the shared prefab on first call, places it on the foreground
		/// canvas and returns the same instance afterwards, so every state shares its
		/// OnClickOkEvent.
		/// </summary>
		public CpCommonPopS1Btn GetErrorPopup() {
			if (CommonPopS1Btn == null) {
				this.CommonPopS1Btn = Instantiate( GetCommonPopS1Btn() );
				AddForeGroundCanvas( this.CommonPopS1Btn.gameObject );
			}
			return this.CommonPopS1Btn;
		}
		public CpCommonPopS2Btn GetErrorPopupS2Btn() {
            if (CommonPopS2Btn == null) {
                this.CommonPopS2Btn = Instantiate( GetCommonPopS2Btn() );
                AddForeGroundCanvas( this.CommonPopS2Btn.gameObject );
			}
			return this.CommonPopS2Btn;
		}

		// 接続失敗
		public void OnDisConectAction( string message ) {
			// Cancels any content finder recruitment, makes sure OnClickAction is attached exactly
			// once (removing before adding prevents duplicates on repeated calls), then shows the
			// message.
			Cancel();

			GetErrorPopup().OnClickOkEvent -= OnClickAction;
			GetErrorPopup().OnClickOkEvent += OnClickAction;

			DisConect( message );
		}

		/// <summary>
		/// Removes itself, then reports -1 through EndCallback after the popup closes, if a
		/// callback is set.
		/// </summary>
		private void OnClickAction() {
			PlaySE( CpSoundEnum.kOkSoundId );
			
			GetErrorPopup().OnClickOkEvent -= OnClickAction;

			GetErrorPopup().Close( () => {
				if ( InParamater.EndCallback != null ) {
					InParamater.EndCallback( -1 );
				}
			});
		}

		// 切断
		private void DisConect( string message ) {
			// If the popup is already open, the first message stays and this one is dropped.
			if( GetErrorPopup().isActiveAndEnabled ) {
				return;
			}

			GetCommonLoading().Hide();
			GetErrorPopup().SetUp( message, kErrorPopupButtonOk );
			GetErrorPopup().Open();
			GetForeGroundCanvas().ReorderUI();
		}

		/// <summary>
		/// Uses the same open-popup guard as DisConect, on the two-button popup.
		/// </summary>
		public void ShowErrorPopup( string body, string label_l, string label_r ) {
			if (GetErrorPopupS2Btn().isActiveAndEnabled)
			{
				return;
			}

			GetCommonLoading().Hide();
			GetErrorPopupS2Btn().SetUp("エラー", body, label_l, label_r, false);
			GetErrorPopupS2Btn().Open();
			GetForeGroundCanvas().ReorderUI();
		}

        void Cancel() {
			// Reads StartParameter directly and sends the cancel request only for a FinderId above
			// 0; the response is ignored.
			var param = StartParameter as CpConnectPhotonParamater;

			if( param != null && param.FinderId > 0 ) {

				GenericClient<ContentsFinderCancelRecruitmentPartyRequest, ContentsFinderCancelRecruitmentPartyResponse>.DoRequest(
					( request ) => {
						request.user_finder_id = param.FinderId;
					},
					( response ) => {

					},
					true);
			}
        }

    }
}

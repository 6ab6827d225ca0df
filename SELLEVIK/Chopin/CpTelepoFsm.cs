/*
 * Moves the player to another field map within the same scene by leaving the current Photon room
 * and area chat room, reconnecting, and joining the target room again. InitializeState runs the
 * whole sequence: it optionally retires the running quest, leaves every area chat room, connects
 * to the master server, waits for the lobby, and joins or rejoins the room. When the network
 * manager reports a completed reconnection, it sends Finished, and ExitState fades out and starts
 * the "FieldTelepo" scene. StartParameter must be a Dictionary<int, object> holding a failure
 * callback at key 0, a bool at key 1 for coming from a battle-field room, and the previous
 * CpBattleSceneInfo at key 2. Join failures open a one-button popup whose OK handler either
 * returns to the previous field or calls the failure callback.
 */
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// 他のシーンと違って特別なことをしているので注意してください
    /// 
    /// 使用用途としては同じシーンで別のマップへ移動していく処理を、
    /// 一旦退室した後、再入室してもらっています
    /// </summary>
    public class CpTelepoFsm : CpSceneBaseWithTitlePanelFsm {
        /// <summary>
        /// Finished is sent only by OnCompleteReconnection, so ExitState is reached only after a
        /// successful reconnection.
        /// </summary>
        protected override void InitStateTableImpl_() {
            state_machine_.AddTransition<InitializeState, ExitState>( (int) StateEvent.Finished );
            state_machine_.SetStartState<InitializeState>();
        }

        private readonly string kJoinRoomFullFailed = "満員のためこのルームには入れません。\n前の画面にもどります。";
        private readonly string kGameDoesNotExist = "ルームが有りません。\n前の画面にもどります。";
        private readonly string kErrorPopupButtonOk = "OK";

        /// <summary>
        /// The failure popups share one popup object, and each Failed method returns early while it
        /// is already shown, so a second failure does not replace the text of the open popup.
        /// </summary>
        private void FailedGameDoesNotExist() {
            if ( GetCommonPopS1Btn().isActiveAndEnabled ) {
                return;
            }
            this.GetCommonPopS1Btn().SetUp( kGameDoesNotExist, this.kErrorPopupButtonOk );
            this.GetCommonPopS1Btn().Open();
            // The last sibling in a Unity hierarchy draws above its siblings, which puts the popup
            // over the other foreground UI.
            this.GetCommonPopS1Btn().transform.SetAsLastSibling();
            this.GetForeGroundCanvas().ReorderUI();
        }

        private void FailedToJoinRoomFull() {
            if ( GetCommonPopS1Btn().isActiveAndEnabled ) {
                return;
            }
            this.GetCommonPopS1Btn().SetUp( kJoinRoomFullFailed, this.kErrorPopupButtonOk );
            this.GetCommonPopS1Btn().Open();
            this.GetCommonPopS1Btn().transform.SetAsLastSibling();
            this.GetForeGroundCanvas().ReorderUI();
        }

        private void FailedToConnectedToPhoton() {
            if ( GetCommonPopS1Btn().isActiveAndEnabled ) {
                return;
            }
            this.GetCommonPopS1Btn().SetUp( this.kJoinRoomFullFailed, this.kErrorPopupButtonOk );
            this.GetCommonPopS1Btn().Open();
            this.GetCommonPopS1Btn().transform.SetAsLastSibling();
            this.GetForeGroundCanvas().ReorderUI();
        }

        /// <summary>
        /// Listens to the chat client for OnLeavedRoom, which DelayEnter waits on, and to the
        /// network manager events attached in Connect. Its transition-effect callback does nothing
        /// in this state.
        /// </summary>
        protected class InitializeState : StateBase, ICpChatRoomManagedListener, ICpTransitionEventListener{
            private CpTelepoFsm fsm_;
            CpChatClientFsm chat_client_fsm_;
            /// <summary>
            /// Snapshot of LastRoomName taken in Conect. The WaitJoinedLoby methods write it back
            /// to LastRoomName before each join, so every attempt targets the same room.
            /// </summary>
            private string room_name_ = string.Empty;
            /// <summary>
            /// Set by OnLeavedRoom and polled frame by frame in DelayEnter.
            /// </summary>
            private bool is_leaved_callback_;
            private Action failed_callback_;
            /// <summary>
            /// From key 1. When true, the quest is retired before connecting, later lobby joins use
            /// ReJoinRoom, and a failed join offers a return to the previous field.
            /// </summary>
            private bool bef_room_;
            /// <summary>
            /// From key 2. Copied back into BattleSceneInfo by OnClickActionToBeforeField.
            /// </summary>
            private CpBattleSceneInfo bef_param_;
            /// <summary>
            /// 再接続した時に remote_butler でクエストに戻ってしまうのを解除する用
            /// </summary>
            private bool first_try_;

            /// <summary>
            /// Arms the timeout in Update. Conect sets it, and OnJoinedLobyAction clears it.
            /// </summary>
            private bool is_conect_start_;
            private float time_count_;
            private float wait_count_ = 10f;
            

            /// <summary>
            /// Looked up only when bef_room_ is true. It is used to receive the quest retire
            /// result.
            /// </summary>
            private CpFieldPunEvents pun_event_;
            public override void Enter() {
                fsm_ = Owner as CpTelepoFsm;
                // The dictionary indexer throws if a key is absent. (bool) also throws if key 1 is
                // not a bool, while keys 0 and 2 use as and give null for a wrong type.
                var bank = fsm_.StartParameter as Dictionary<int, System.Object>;
                failed_callback_ = bank[0] as Action;
                bef_room_ = (bool)bank[1];
                bef_param_ = bank [2] as CpBattleSceneInfo;

                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Loading);
                // Coming from a battle field, Connect is deferred until the server answers the
                // quest retire; otherwise it starts at once.
                if ( bef_room_ ) {
                    pun_event_ = GameObject.FindObjectOfType<CpFieldPunEvents>();
                    pun_event_.OnQuestResult = OnQuestResult;
                    CpPhotonServerRequest.OpQuestRetire( fsm_.GetGameMain() );
                }
                else { 
                    Connect(); 
                }
            }

            /// <summary>
            /// The response content is ignored. The callback is cleared afterwards, so a later
            /// quest result does not start another Connect.
            /// </summary>
            private void OnQuestResult ( CpPhotonServerRequest.CpQuestResultResponse response ){
                Connect();
                pun_event_.OnQuestResult = null;
            }

            private void Connect() {
                /*
                 ここで photon通信の切断が入って自動再接続が入るようになる
                 */
                PhotonNetwork.LeaveRoom( false );
                // Disconnect is skipped while the peer is still in PeerCreated, the state before
                // any connection has been made.
                if ( PhotonNetwork.networkingPeer.State != ClientState.PeerCreated ) {
                    PhotonNetwork.Disconnect();
                }


                // Removing before adding keeps the room failure handler single; the lobby, complete
                // and connect failure handlers are added without that guard, so each call to
                // Connect adds another copy (a retry after a failed connect removes them first).
                fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnJoinedRoomFailedAction;
                fsm_.GetPhotonNetworkManager().OnJoinedLobyAction  += OnJoinedLobyAction;
                fsm_.GetPhotonNetworkManager().OnCompleteAction += OnCompleteReconnection;
                fsm_.GetPhotonNetworkManager().OnFailedAction   += OnFailedReconnection;
                fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction += OnJoinedRoomFailedAction;
                // The chat client is found by type in the loaded scene, and this state registers
                // itself so OnLeavedRoom reaches it.
                chat_client_fsm_ = GameObject.FindObjectOfType<CpChatClientFsm>();
                chat_client_fsm_.AddListener( this );

                // These flags are reset so a retry through OnFailedReconnection starts fresh, and
                // first_try_ makes the next lobby join use StartJoinRoom.
                is_leaved_callback_ = false;
                first_try_ = true;
                is_conect_start_ = false;
                fsm_.StartCoroutineCall( DelayEnter() );
            }

            /// <summary>
            /// Leaves area chat rooms one at a time until GetAreaChatRoom returns null. For each
            /// room, it sends ExitRoom and yields a frame at a time until OnLeavedRoom sets
            /// is_leaved_callback_. It then resets the chat ignore room and footer, runs the telepo
            /// hook, and calls Conect.
            /// </summary>
            protected IEnumerator DelayEnter() {
                /*
                 * 現在の状態を破棄
                 */
                var room = chat_client_fsm_.GetAreaChatRoom();
                if ( room != null ) {
                    // If the room being left is the active chat room, the footer is switched to
                    // global chat first.
                    if ( room == chat_client_fsm_.GetActiveRoom() ) {
                        fsm_.GetFooter().RequestChangeGlobalChat();
                    } 
                    while ( room != null ) {
                        is_leaved_callback_ = false;
                        this.chat_client_fsm_.ExitRoom( room.ID );
                        int cframe = Time.frameCount;
                        while ( !is_leaved_callback_ ) {
                            // After 450 frames without a leave callback, about 15 seconds at 30
                            // frames per second, the exit is requested again if the same room is
                            // still the area room. If the area room has changed, the wait stops.
                            if ( Time.frameCount - cframe >= 450 ) {
                                // 退出できていない時の再入退出リクエスト送信
                                if ( room == chat_client_fsm_.GetAreaChatRoom() ) {
                                    this.chat_client_fsm_.ExitRoom( room.ID );
                                    cframe = Time.frameCount;
                                }
                                else {
                                    // 時間切れの場合は知らない
                                    break;
                                }
                            }
                            yield return null;
                        }
                        room = chat_client_fsm_.GetAreaChatRoom();
                    }
                }

                this.chat_client_fsm_.SetIgnoreRoom( string.Empty );
                fsm_.GetFooter().SetEmotionButtonState( false );
                fsm_.GetFooter().EnableChatInput();
                // OnTelepoAction is optional, so it is called only when something is attached to
                // it.
                if ( fsm_.GetPhotonNetworkManager().OnTelepoAction != null ) {
                    fsm_.GetPhotonNetworkManager().OnTelepoAction();
                }
                this.Conect();
            }

            /// <summary>
            /// Connection timeout: after wait_count_ seconds (10) with is_conect_start_ set (from
            /// Conect until the lobby is joined), the failure popup opens and the timer resets.
            /// </summary>
            public override void Update() {
                if ( is_conect_start_ ) {
                    if ( time_count_ > wait_count_ ) {
                        OnDisConectAction();
                        is_conect_start_ = false;
                        time_count_ = 0f;
                    }
                    time_count_ += Time.deltaTime;
                }
            }


            public void OnTransitionEffectEnd() {
            }

            /// <summary>
            /// Runs after DelayEnter and again from OnClickChangeOk after a timeout. Each run takes
            /// a fresh snapshot of LastRoomName and restarts the timeout.
            /// </summary>
            private void Conect(){
                //ここから下に入ってくる事 2回あり得る

                room_name_ = fsm_.GetPhotonNetworkManager().LastRoomName;

                is_conect_start_ = true;


                if ( PhotonNetwork.networkingPeer.State != ClientState.PeerCreated ) {
                    PhotonNetwork.Disconnect();
                }

                // The connection is started with the current dungeon's field map asset id as a
                // string and the user's name.
                fsm_.GetPhotonNetworkManager().StartConectionMasterForTelepo( fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.FieldMapAssetId.ToString(), fsm_.GetGameMain().UserInfo.UserName.Value );
            }

            /// <summary>
            /// 接続の失敗
            /// </summary>
            private void OnDisConectAction() {
                // The OK handler is attached before the popup opens. OnClickChangeOk removes it
                // again, so each timeout popup retries Conect only once.
                fsm_.GetCommonPopS1Btn().OnClickOkEvent += OnClickChangeOk;
                fsm_.FailedToConnectedToPhoton();
            }

            private void OnClickChangeOk() {
                fsm_.GetCommonPopS1Btn().OnClickOkEvent -= OnClickChangeOk;
                fsm_.GetCommonPopS1Btn().Close();
                fsm_.PlaySE( CpSoundEnum.kOkSoundId );
                Conect();
            }

            /// <summary>
            ///1回目の Loby ルーム退出がバレる所
            /// </summary>
            public void OnJoinedLobyAction() {
                is_conect_start_ = false;
                fsm_.InvokeCall( WaitJoinedLobyAction, 1f );
            }

            /// <summary>
            /// Both lobby handlers are removed before joining, so a later lobby arrival does not
            /// start another join unless a handler is attached again. A room failure with id 1
            /// attaches one again, and so does a new Connect.
            /// </summary>
            private void WaitJoinedLobyAction() {
                //再接続する時にまた Conectをされてしまうので事前に解除しておく
                fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyAction;
                fsm_.GetPhotonNetworkManager().OnJoinedLobyAction -= OnJoinedLobyRejoinAction;
                fsm_.GetPhotonNetworkManager().LastRoomName = room_name_;
                // The first lobby join after Connect always uses StartJoinRoom. Later ones use
                // ReJoinRoom when coming from a battle field, and StartJoinRoom otherwise.
                if ( first_try_ ) {
                    fsm_.GetPhotonNetworkManager().StartJoinRoom();
                    first_try_ = false;
                }
                else {
                    if ( bef_room_) {
                        fsm_.GetPhotonNetworkManager().ReJoinRoom();
                    }
                    else {
                        //遷移前がバトルフィールドでない場合
                        fsm_.GetPhotonNetworkManager().StartJoinRoom();
                    }
                }
            }

            /// <summary>
            /// Attached only by OnJoinedRoomFailedAction for id 1. After one second it always calls
            /// ReJoinRoom.
            /// </summary>
            public void OnJoinedLobyRejoinAction() {
                fsm_.InvokeCall( WaitJoinedLobyRejoinAction, 1f );
            }

            private void WaitJoinedLobyRejoinAction() {
                //失敗時の再接続時に呼ばれるので、失敗がバレたら再接続をやめる必要がある
                fsm_.GetPhotonNetworkManager().OnJoinedLobyAction   -= OnJoinedLobyAction;
                fsm_.GetPhotonNetworkManager().OnJoinedLobyAction   -= OnJoinedLobyRejoinAction;
                fsm_.GetPhotonNetworkManager().LastRoomName = room_name_;
                fsm_.GetPhotonNetworkManager().ReJoinRoom();
            }

           /// <summary>
            /// ルームに参加失敗
           /// </summary>
           /// <param name="id"></param>
            public void OnJoinedRoomFailedAction( int id ) {
                // ルーム再入れた
                if ( id == 1) {//接続試行は失敗しましたが、新規ルームに参加できました。
                    // The next lobby arrival therefore goes through WaitJoinedLobyRejoinAction and
                    // rejoins the saved room.
                    fsm_.GetPhotonNetworkManager().OnJoinedLobyAction   += OnJoinedLobyRejoinAction;
                }
                else if ( id == 32758 ) { //ルームは存在しません。
                    fsm_.GetCommonTips().Hide();
                    if ( bef_room_ ) {
                        fsm_.GetCommonPopS1Btn().OnClickOkEvent += OnClickActionToBeforeField;
                    }
                    else {
                        fsm_.GetCommonPopS1Btn().OnClickOkEvent += OnClickAction;
                    }
                    fsm_.FailedGameDoesNotExist();
                }
                else if ( id == 32765 ) { //接続試行が失敗しました。追加できそうなゲームルームがないそうです。ルームが満員か新規ルームが許容された最大数を超えた場合に発生することがあります。
                    fsm_.GetCommonTips().Hide();
                    if ( bef_room_) {
                        fsm_.GetCommonPopS1Btn().OnClickOkEvent += OnClickActionToBeforeField;
                    }
                    else {
                        fsm_.GetCommonPopS1Btn().OnClickOkEvent += OnClickAction;
                    }
                    fsm_.FailedToJoinRoomFull();
                }
            }

            public void OnCompleteReconnection( int id ) {
                // RemoveListener removes every handler, the room failure handler included.
                fsm_.GetCommonTips().Show(fsm_.GetGameMain().UserInfo.UserLv.Value);
                RemoveListener();
                // Finished moves the machine to ExitState.
                Fsm.SendEvent( (int)StateEvent.Finished );
            }

            /// <summary>
            /// Listeners are removed because Connect attaches them again. The retry runs the whole
            /// sequence, including leaving area chat rooms.
            /// </summary>
            public void OnFailedReconnection(int id ) {
                RemoveListener();
                fsm_.GetCommonPopS1Btn().Close();
                Connect();
            }

            /// <summary>
            /// Both OK handlers are removed because either could have been attached by
            /// OnJoinedRoomFailedAction. It then restores the previous room name and the previous
            /// world, area and dungeon, disconnects, and starts "FieldCheckReconnection".
            /// </summary>
            private void OnClickActionToBeforeField() {
                RemoveListener();
                fsm_.GetCommonPopS1Btn().OnClickOkEvent -= OnClickAction;
                fsm_.GetCommonPopS1Btn().OnClickOkEvent -= OnClickActionToBeforeField;
                var game_main = fsm_.GetGameMain();
                fsm_.GetPhotonNetworkManager().JoinRoomName = fsm_.GetPhotonNetworkManager().BeforeRoomName;
                fsm_.GetPhotonNetworkManager().LastRoomName = fsm_.GetPhotonNetworkManager().BeforeRoomName;


                game_main.BattleSceneInfo.WorldData = bef_param_.WorldData;
                game_main.BattleSceneInfo.WorldAreaData = bef_param_.WorldAreaData;
                game_main.BattleSceneInfo.WorldDungeonData = bef_param_.WorldDungeonData;



                // WorldId falls back to 0 when WorldData is null. WorldAreaData and
                // WorldDungeonData are dereferenced directly, so bef_param_ must carry both.
                game_main.BattleSceneInfo.WorldId = (bef_param_.WorldData != null ? bef_param_.WorldData.WorldId : 0);
                game_main.BattleSceneInfo.AreaId = bef_param_.WorldAreaData.AreaId;
                game_main.BattleSceneInfo.WorldDungeonId = bef_param_.WorldDungeonData.WorldDungeonId;

                fsm_.GetCommonPopS1Btn().Close();
                if ( PhotonNetwork.networkingPeer.State != ClientState.PeerCreated ) {
                    PhotonNetwork.Disconnect();
                }
                fsm_.StartScene( "FieldCheckReconnection" );
            }

            /// <summary>
            /// After cleanup, control passes to the caller's failure callback. If none was given,
            /// the state stays here with no further action.
            /// </summary>
            private void OnClickAction() {
                RemoveListener();
                fsm_.GetCommonPopS1Btn().OnClickOkEvent -= OnClickAction;
                fsm_.GetCommonPopS1Btn().OnClickOkEvent -= OnClickActionToBeforeField;
                fsm_.GetCommonPopS1Btn().Close();
                if ( failed_callback_ != null ) {
                    failed_callback_();
                }
            }

            /// <summary>
            /// Covers only the network manager events. Popup OK handlers are removed by the click
            /// handlers themselves.
            /// </summary>
            private void RemoveListener() {
                fsm_.GetPhotonNetworkManager().OnCompleteAction -= OnCompleteReconnection;
                fsm_.GetPhotonNetworkManager().OnFailedAction   -= OnFailedReconnection;
                fsm_.GetPhotonNetworkManager().OnJoinedLobyAction   -= OnJoinedLobyRejoinAction;
                fsm_.GetPhotonNetworkManager().OnJoinedLobyAction   -= OnJoinedLobyAction;
                fsm_.GetPhotonNetworkManager().OnJoinedRoomFailedAction -= OnJoinedRoomFailedAction;
            }

            /// <summary>
            /// ルーム作成
            /// </summary>
            /// <param name="state"></param>
            public void OnCreatedRoom(bool state, string room_id) {
                //nop
            }

            /// <summary>
            /// ルーム入室
            /// </summary>
            /// <param name="state"></param>
            public void OnJoinedRoom(bool state) {
                //nop
            }

            /// <summary>
            /// ルーム退室
            /// </summary>
            /// <param name="state"></param>
            public void OnLeavedRoom(bool state) {
                // The flag is set whatever state is reported and whichever room was left.
                // DelayEnter treats any leave as the end of its wait.
                is_leaved_callback_ = true;
            }

        }

        protected class ExitState : StateBase, ICpTransitionEventListener {
            private CpTelepoFsm fsm_ ;
            public override void Enter() {
                fsm_ = Owner as CpTelepoFsm;
                // The local player's networked objects are destroyed before the scene changes.
                PhotonNetwork.DestroyPlayerObjects( PhotonNetwork.player.ID );
                var quest_scene = GameObject.FindObjectOfType<CpQuestSceneFsm>();
                if ( quest_scene != null ) {
                    // Set only when a quest scene object is found in the loaded scenes.
                    quest_scene.IsToField = true;
                }
                // Passing this as the listener makes OnTransitionEffectEnd start "FieldTelepo"
                // once the fade-out ends.
                fsm_.GetTransitionEffect().StartEffect( CpTransitionType.FadeOut, this );
            }

            public void OnTransitionEffectEnd() {
                fsm_.StartScene( "FieldTelepo" );
            }
        }

        private enum StateEvent {
            Finished,
            Back,
        }
    }
}

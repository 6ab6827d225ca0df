/*
 * Runs a chat client as a small state machine. StartClient moves it into StartState, whose
 * per-frame Update sends the active room's queued messages and polls the server every few seconds.
 * Each successful poll is merged into dict_room_, keyed by room id: rooms are created on first
 * sight, messages go into rooms by category, listeners learn which rooms changed, and rooms
 * missing from the response are dropped. The same poll carries ticker and maintenance-alert
 * strings, which are buffered until a listener exists, and the latest direct-chat time, which is
 * kept in PlayerPrefs. Stop and RebootSystem clear rooms, the active room and coroutines before
 * they switch state, and room create, join and exit go through a CpChatClient that is built on
 * first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
    public class CpChatClientFsm : CpStateMachineBehaviourBase, ICpSimpleUserInfoLiteListener
    {

        /// <summary>
        /// Source of user detail lookups for received messages. When it is null, no lookups are
        /// requested.
        /// </summary>
        protected CpSimpleUserInfoLiteFsm simple_user_info_lite_fsm_;
        public CpSimpleUserInfoLiteFsm SimpleUserInfoLiteFsm { get { return simple_user_info_lite_fsm_; } set { simple_user_info_lite_fsm_ = value; } }

        /// <summary>
        /// The room whose outgoing queue StartState sends on its own each frame. It also decides
        /// whether a received direct-chat time is adopted and saved. Null means no room is active.
        /// </summary>
        protected CpChatRoom active_room_ = null;

        /// <summary>
        /// Every room the client knows, keyed by room id. It is filled from poll responses and
        /// AddManagedRoom, and each successful poll cuts it down to the rooms present in that
        /// response.
        /// </summary>
        protected Dictionary<string, CpChatRoom> dict_room_;
        public Dictionary<string, CpChatRoom> DictRoom { get { return dict_room_; } }

        protected List<ICpChatClientFsmListener> target_listeners_;
        public List<ICpChatClientFsmListener> TargetListeners { get { return target_listeners_; } }

        /// <summary>
        /// Ids of the rooms touched while one room entry of a poll response is handled. It is
        /// emptied once listeners have been told.
        /// </summary>
        protected List<string> updated_room_list_;
        public List<string> UpdatedRoomList { get { return updated_room_list_; } }

        protected bool is_request_start_;
        /// <summary>
        /// Set true by StartClient and false by Stop and RebootSystem.
        /// </summary>
        public bool IsRequestStart { get { return is_request_start_; } set { is_request_start_ = value; } }
        protected bool is_request_direct_member_ = false;
        protected bool is_request_direct_member { get { return is_request_direct_member_; } set { is_request_direct_member_ = value; } }
        /// <summary>
        /// Callback of the one member-list request allowed at a time. It stays set after the
        /// response arrives, until ResetUserListAtRoomCallback clears it.
        /// </summary>
        protected System.Action<ChatRoomMemberListResponse> roommemberlist_delegater_ = null;

        /// <summary>
        /// Called with a snapshot of all managed rooms after each successful poll while it is set,
        /// not only after the first.
        /// </summary>
        protected Action<List<CpChatRoom>> callback_start_ = null;

        protected Func<uint, bool> is_processed_check_func_ = null;
        public Func<uint, bool> IsProcessedCheckFunc { set { is_processed_check_func_ = value; } }

        protected global::SELLEVIK.Chopin.Audio.CpAudioManager audio_manager_;
        /// <summary>
        /// Sound controllers cached by sound id. GetSE creates each one on first use.
        /// </summary>
        protected Dictionary<string, global::SELLEVIK.Chopin.Audio.CpAudioController> se_list_;

        /// <summary>
        /// PlayerPrefs key under which the last confirmed direct-chat time is stored as a decimal
        /// string.
        /// </summary>
        public static readonly string kDirectChatRecievedTimeKey = "DirectChatRecievedTime";

        /// <summary>
        /// Start state of the machine. It caches the owner and fires Finished, but the table maps
        /// Finished only from RebootState, so the machine waits here for Start, Reboot or Stop.
        /// </summary>
        protected class InitState : global::SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
        {
            protected CpChatClientFsm chatclient_fsm_ = null;
            public override void Enter()
            {
                chatclient_fsm_ = Owner as CpChatClientFsm;
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        };

        /// <summary>
        /// Entered on Reboot from any state. Its Finished event is mapped to StartState, so a
        /// reboot goes straight back to sending and polling.
        /// </summary>
        protected class RebootState : InitState
        {
            public override void Enter()
            {
                chatclient_fsm_ = Owner as CpChatClientFsm;
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        };

        /// <summary>
        /// Running state. Each frame it starts sending the active room's queued messages and lets
        /// the owner poll for new messages.
        /// </summary>
        protected class StartState : global::SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
        {
            private CpChatClientFsm owner_ = null;
            /// <summary>
            /// Shared by every send routine this state starts. While it is true, Update_SendMessage
            /// starts no new routine.
            /// </summary>
            bool is_requesting_send_ = false;
            /// <summary>
            /// Set by OnFinishedSend. The send routine waits on this flag and then reads
            /// send_response_result_.
            /// </summary>
            bool is_responsed_send_ = false;
            int send_response_result_ = 0;

            public override void Enter()
            {
                base.Enter();

                owner_ = (CpChatClientFsm)Owner;

                is_requesting_send_ = false;
                is_responsed_send_ = false;
                send_response_result_ = 0;

                // Records the current server time as the start time. The poll cursor then starts
                // one second before it, and each successful poll replaces the cursor with the
                // response's server_time.
                owner_.StartedTime = owner_.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime;
                owner_.last_receive_unix_time_ = ((uint)owner_.StartedTime) - 1;
            }

            public override void Exit()
            {
                base.Exit();
                // On leaving the state, the active room's queue gets one last chance to start a
                // send routine.
                Update_SendMessage();
            }

            public override void Update()
            {
                base.Update();
                Update_SendMessage();
                // Sending runs first, then the poll, which returns early until the poll interval
                // has passed.
                owner_.Update_ReceiveMessage();
            }

            /// <summary>
            /// Starts at most one routine at a time, and only for an active room that has cached
            /// messages. Returns whether a routine is running.
            /// </summary>
            protected bool Update_SendMessage()
            {
                if (is_requesting_send_ == false
                    && owner_.active_room_ != null
                    && owner_.active_room_.IsCachingMessage())
                {
                    is_requesting_send_ = true;
                    owner_.StartCoroutine(SendMessageRoutine(owner_.active_room_));
                }
                return is_requesting_send_;
            }

            /// <summary>
            /// Unlike the per-frame path, this starts a routine for every room with cached
            /// messages, whether or not one is already running. Returns true if any routine is
            /// running.
            /// </summary>
            public bool Force_SendMessage()
            {
                foreach (KeyValuePair<string, CpChatRoom> kv in owner_.dict_room_)
                {
                    if (kv.Value.IsCachingMessage())
                    {
                        is_requesting_send_ = true;
                        owner_.StartCoroutine(SendMessageRoutine(kv.Value));
                    }
                }
                return is_requesting_send_;
            }

            /// <summary>
            /// Sends the room's queued messages one at a time from the head. It waits frame by
            /// frame for each response before it looks at the next message, so one room's messages
            /// go out in queue order.
            /// </summary>
            protected IEnumerator SendMessageRoutine(CpChatRoom room)
            {
                while (room.IsCachingMessage())
                {
                    CpChatRoom.SendInfo si = room.SendMessageTop;
                    is_responsed_send_ = false;
                    RequestSendMessage(room.RoomType, (int)si.Type, si.Message, (room.IsArea) ? 1 : 0, si.TargetUserId);

                    while (!is_responsed_send_)
                    {
                        yield return new UnityEngine.WaitForEndOfFrame();
                    }

                    // Result 1 leaves the head message queued, so the loop sends it again. Every
                    // other result, including unknown ones, removes it.
                    switch (send_response_result_)
                    {
                        case 0:     // 正常終了
                            room.PopCachingMessage();
                            break;
                        case 1:
                            break;
                        case 2:
                            room.PopCachingMessage();
                            break;
                        case 4:
                            room.PopCachingMessage();
                            break;
                        case 3:
                            room.PopCachingMessage();
                            break;
                        default:    // 失敗
                            room.PopCachingMessage();
                            break;
                    }
                }
                // Reached once the queue reports empty. It then frees the shared flag so
                // Update_SendMessage can start the next routine.
                room.ClearCachingMessage();

                is_requesting_send_ = false;
            }

            /// <summary>
            /// Builds one send request from a queued entry. notice is 1 for area rooms and 0 for
            /// the rest, and target_user_id is the entry's recipient.
            /// </summary>
            public void RequestSendMessage(int room_type, int type, string message, int notice, long target_user_id = 0)
            {
                GenericClient<ChatSnedMessageRequest, ChatSnedMessageResponse>.DoRequest((request) =>
                {
                    request.message_type = type;
                    request.chat_type = room_type;
                    request.to_user = target_user_id;
                    request.message_text = message;
                    request.os_type = (int)CpChopinGameUtility.GetPlatForm();
                    request.notice_message = notice;
                }, (response) =>
                {
                    OnFinishedSend(response);
                }, true);
            }

            /// <summary>
            /// Releases the waiting routine and stores the server result the routine switches on.
            /// </summary>
            private void OnFinishedSend(ChatSnedMessageResponse response)
            {
                is_responsed_send_ = true;
                send_response_result_ = response.result;
            }
        };

        /// <summary>
        /// Idle state after Stop. Only Start leads from here back to StartState.
        /// </summary>
        protected class StopState : global::SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
        {
            public override void Enter()
            {
                base.Enter();
            }
        };

        protected enum StateEvent
        {
            Finished,
            Reboot,
            Start,
            Stop,
        }

        /// <summary>
        /// Returns the persisted stage, so this value changes only after
        /// LoadDirectChatRecievedTime, or after a SaveDirectChatRecievedTime that actually writes.
        /// </summary>
        public long LastConfirmedDirectChatTime { get { return saved_last_confirmed_direct_chat_date_; } }

        /// <summary>
        /// The first of three stages of the direct-chat time: the latest time received, then the
        /// time adopted by AdaptDirectChatRecievedTime, then the time last written to PlayerPrefs.
        /// </summary>
        protected long received_direct_time_ = 0;
        private long last_confirmed_direct_chat_date_ = 0;
        private long saved_last_confirmed_direct_chat_date_ = 0;

        public long StartedTime { get; private set; }

        /// <summary>
        /// True only while the current state is exactly StartState.
        /// </summary>
        public bool IsReady()
        {
            Type state = state_machine_.CurrentStateType;
            if (typeof(StartState) == state)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the queued messages of every room now; only the running client (StartState) sends.
        /// </summary>
        public bool Force_SendMessage()
        {
            var start = state_machine_.CurrentState as StartState;
            return start != null && start.Force_SendMessage();
        }

        public bool IsStoped()
        {
            Type state = state_machine_.CurrentStateType;
            if (typeof(StopState) == state)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears rooms, the active room, ticker and alert listeners and all of this behaviour's
        /// coroutines, including send routines, then enters StopState until StartClient is called.
        /// Chat listeners and the ticker and alert buffers are kept.
        /// </summary>
        public void Stop()
        {
            IsRequestStart = false;
            RemoveMaintenanceAlertListenerAll();
            RemoveTickerListenerAll();
            base.StopAllCoroutines();
            dict_room_.Clear();
            active_room_ = null;

            state_machine_.SendEvent((int)StateEvent.Stop);
        }

        /// <summary>
        /// Same teardown as Stop, but the Reboot event leads through RebootState straight back into
        /// StartState.
        /// </summary>
        public void RebootSystem()
        {
            IsRequestStart = false;
            RemoveMaintenanceAlertListenerAll();
            RemoveTickerListenerAll();
            base.StopAllCoroutines();
            dict_room_.Clear();
            active_room_ = null;

            state_machine_.SendEvent((int)StateEvent.Reboot);
        }

        /// <summary>
        /// Duplicates are ignored, so each listener is notified once per event.
        /// </summary>
        public void AddListener(ICpChatClientFsmListener listener)
        {
            if (target_listeners_.Contains(listener) == false)
            {
                target_listeners_.Add(listener);
            }
        }

        public void RemoveListener(ICpChatClientFsmListener listener)
        {
            if (target_listeners_.Contains(listener) == true)
            {
                target_listeners_.Remove(listener);
            }
        }

        public CpChatRoom GetGlobalChatRoom()
        {
            return GetRoom(CpChatRoom.Type.Global);
        }

        public CpChatRoom GetDirectChatRoom()
        {
            return GetRoom(CpChatRoom.Type.Direct);
        }

        public CpChatRoom GetAreaChatRoom()
        {
            return GetRoom(CpChatRoom.Type.Area);
        }

        public CpChatRoom GetGuildChatRoom()
        {
            return GetRoom(CpChatRoom.Type.Guild);
        }

        public CpChatRoom GetPartyChatRoom()
        {
            return GetRoom(CpChatRoom.Type.Party);
        }

        /// <summary>
        /// An unknown id leaves the active room unchanged.
        /// </summary>
        public void ChangeActiveRoom(string room_id)
        {
            if (dict_room_.ContainsKey(room_id))
            {
                ChangeActiveRoom(dict_room_[room_id]);
            }
        }

        public void ChangeActiveRoom(CpChatRoom room)
        {
            active_room_ = room;
        }

        public CpChatRoom GetActiveRoom()
        {
            return active_room_;
        }

        public CpChatRoom GetRoom(string room_id)
        {
            if (dict_room_.ContainsKey(room_id))
            {
                return dict_room_[room_id];
            }
            return null;
        }

        /// <summary>
        /// Returns the first room of that type. If several rooms share a type, dictionary
        /// enumeration order decides which one is returned, and null means none has the type.
        /// </summary>
        public CpChatRoom GetRoom(CpChatRoom.Type type)
        {
            foreach (KeyValuePair<string, CpChatRoom> room in dict_room_)
            {
                if ((int)type == room.Value.RoomType)
                {
                    return room.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns copies, so callers may change them while the client adds or removes rooms.
        /// </summary>
        public List<string> GetManagedRoomIdList()
        {
            return new List<string>(dict_room_.Keys);
        }

        public List<CpChatRoom> GetManagedRoomList()
        {
            return dict_room_.Values.ToList();
        }

        /// <summary>
        /// Only one member-list request may be pending. While a callback is stored, later callers
        /// get null at once. The response does not clear the stored callback, so
        /// ResetUserListAtRoomCallback must be called before another request can go out.
        /// </summary>
        public void GetUserListAtRoom(string room_id, Action<ChatRoomMemberListResponse> callback)
        {
            if (roommemberlist_delegater_ != null)
            {
                callback(null);
                return;
            }

            roommemberlist_delegater_ = callback;
            GenericClient<ChatRoomMemberListRequest, ChatRoomMemberListResponse>.DoRequest((request) =>
            {
                request.room_id = room_id;
            }, (response) =>
            {
                OnRoomMeberList(response);
            }, true);
        }

        public void ResetUserListAtRoomCallback()
        {
            roommemberlist_delegater_ = null;
        }

        /// <summary>
        /// Stores the callback for every later poll and fires Start, which the table accepts from
        /// InitState and StopState.
        /// </summary>
        public void StartClient(Action<List<CpChatRoom>> callback = null)
        {
            callback_start_ = callback;
            IsRequestStart = true;
            state_machine_.SendEvent((int)StateEvent.Start);
        }

        /// <summary>
        /// Seconds between polls. Each successful response replaces it with its own interval, and
        /// an interval of 0 is read as 5.
        /// </summary>
        private int receive_request_interval_ = 5;

        /// <summary>
        /// Time.time of the last poll. Because it starts at 0, the first poll waits until Time.time
        /// reaches the interval.
        /// </summary>
        private float prev_time_ = 0;
        private uint last_receive_unix_time_ = 0;

        public void PlaySE(string sound_id)
        {
            global::SELLEVIK.Chopin.Audio.CpAudioController se = GetSE(sound_id);
            if (se != null)
            {
                se.Play();
            }
        }

        /// <summary>
        /// Creates a controller for "&lt;sound_id&gt;.akb" on the first request and reuses it after
        /// that.
        /// </summary>
        private global::SELLEVIK.Chopin.Audio.CpAudioController GetSE(string sound_id)
        {
            if (se_list_ == null)
            {
                se_list_ = new Dictionary<string, global::SELLEVIK.Chopin.Audio.CpAudioController>();
            }
            if (se_list_.ContainsKey(sound_id))
            {
                return se_list_[sound_id];
            }
            else
            {
                se_list_.Add(sound_id, GetAudioManager().Create(string.Format("{0}.akb", sound_id), 1073741824u));
                return se_list_[sound_id];
            }
        }

        /// <summary>
        /// Looks the manager up in the scene once and caches it.
        /// </summary>
        protected global::SELLEVIK.Chopin.Audio.CpAudioManager GetAudioManager()
        {
            if (null == audio_manager_)
            {
                audio_manager_ = FindObjectOfType<global::SELLEVIK.Chopin.Audio.CpAudioManager>();
            }
            return audio_manager_;
        }

        /// <summary>
        /// Each collection is created only if it is still null, so anything assigned earlier is
        /// kept. The listener, room and ticker lists must exist before AddListener or a poll uses
        /// them.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (target_listeners_ == null)
            {
                target_listeners_ = new List<ICpChatClientFsmListener>();
            }
            if (dict_room_ == null)
            {
                dict_room_ = new Dictionary<string, CpChatRoom>();
            }
            if (updated_room_list_ == null)
            {
                updated_room_list_ = new List<string>();
            }
            AwakeTicker();
        }

        protected override bool SetupEnvironment()
        {
            base.SetupEnvironment();
            return true;
        }

        protected override void InitStateTable()
        {
            // Start leads from InitState or StopState into StartState. Reboot and Stop are
            // accepted from any state, and RebootState's Finished event goes on to StartState.
            state_machine_.AddTransition<InitState, StartState>((int)StateEvent.Start);
            state_machine_.AddTransition<StopState, StartState>((int)StateEvent.Start);
            state_machine_.AddAnyTransition<RebootState>((int)StateEvent.Reboot);
            state_machine_.AddAnyTransition<StopState>((int)StateEvent.Stop);
            state_machine_.AddTransition<RebootState, StartState>((int)StateEvent.Finished);

            state_machine_.SetStartState<InitState>();
        }

        /// <summary>
        /// A null or empty id gives null. An existing room is returned as it is, even if room_type
        /// differs.
        /// </summary>
        public CpChatRoom AddManagedRoom(string room_id, int room_type)
        {
            if (string.IsNullOrEmpty(room_id) == false)
            {
                CpChatRoom room = GetRoom(room_id);
                if (room == null)
                {
                    room = new CpChatRoom(room_id, room_type);
                    dict_room_.Add(room_id, room);
                }
                return room;
            }
            return null;
        }

        /// <summary>
        /// A null or empty id is ignored, and an unknown id does nothing.
        /// </summary>
        public void RemoveManagedRoom(string room_id)
        {
            if (string.IsNullOrEmpty(room_id) == false)
            {
                dict_room_.Remove(room_id);
            }
        }

        /// <summary>
        /// Passes the response to the stored callback and leaves that callback in place.
        /// </summary>
        private void OnRoomMeberList(ChatRoomMemberListResponse response)
        {
            if (roommemberlist_delegater_ != null)
            {
                roommemberlist_delegater_(response);
            }
        }

        /// <summary>
        /// Passes each resolved user info on to every chat listener. The lookups are requested in
        /// ReceiveChatMessage.
        /// </summary>
        void ICpSimpleUserInfoLiteListener.OnSuccessedReceiveSimpleUserInfoLite(CpSimpleUserInfoLiteFsm.UserInfoLite info)
        {
            foreach (ICpChatClientFsmListener listener in target_listeners_)
            {
                listener.OnUpdateUserDetailInfo(info);
            }
        }

        /// <summary>
        /// A failed lookup is dropped without notifying anyone.
        /// </summary>
        void ICpSimpleUserInfoLiteListener.OnFailedReceiveSimpleUserInfoLite()
        {

        }

        /// <summary>
        /// Cached line limit. 0 means it has not been read yet.
        /// </summary>
        private int linefeed_count_ = 0;
        private static readonly int kLineFeedReferenceIndex = 9;
        /// <summary>
        /// Maximum length of a rounded remark, with the ellipsis counted.
        /// </summary>
        public static readonly int kLimitRemarkLnegth = 50;

        /// <summary>
        /// 改行数および文字数の制限を行う
        /// </summary>
        public string RoundMessage(string base_message)
        {
            var rounded = base_message;
            var linefeedLimit = GetLineFeedCount();
            var dotLength = rounded.Length;
            var dotAmount = rounded.Replace("\n", string.Empty).Length;
            // Cuts only when the message holds at least as many newlines as the limit. It keeps
            // the text before the limit-th newline, so at most limit lines remain, and a message
            // with exactly limit newlines is cut too.
            if (linefeedLimit <= (dotLength - dotAmount)) {
                var cutIndex = 0;
                // With a limit of 2, "a\nb\nc" finds newlines at 1 and 3 and leaves cutIndex at 4.
                // The decrement makes it 3, and "a\nb" plus "…" is kept.
                for (int i = 0; i < linefeedLimit; ++i) {
                    cutIndex = rounded.IndexOf("\n", cutIndex);
                    if (cutIndex != -1)
                    {
                        ++cutIndex;
                    }
                }

                // 最後が「\n」の場合「\n」を削った残りの最後の文字から「…」を付ける
                if (0 < cutIndex)
                {
                    --cutIndex;
                }

                var ret = rounded.Substring(0, cutIndex);
                if (ret.Length < dotLength) ret = ret + "…";
                rounded = ret;
            }

            // Keeps 49 characters and appends "…", so the result is exactly 50 characters long.
            if (rounded.Length > kLimitRemarkLnegth)
            {
                rounded = rounded.Substring(0, kLimitRemarkLnegth - 1) + "…";
            }

            // Counts ASCII spaces and ideographic spaces (U+3000). If they make up the whole
            // string, or the string is empty, the remark is treated as blank and string.Empty is
            // returned. Newlines and tabs do not count as blank here.
            var checkLength = rounded.Length;
            var checkNbsp = checkLength - rounded.Replace(" ", string.Empty).Length;
            var checkZenspace = checkLength - rounded.Replace("　", string.Empty).Length;

            if (checkLength <= (checkNbsp + checkZenspace))
            {
                return string.Empty;
            }

            return rounded;
        }

        /// <summary>
        /// Reads the limit from the constant table once. A 0 from the table becomes 10, and that
        /// value is cached too.
        /// </summary>
        private int GetLineFeedCount()
        {
            if (0 == linefeed_count_)
            {
                linefeed_count_ = System.Convert.ToInt32(ConstantNumberTablePeer.GetValue(ConstantNumberTablePeer.KEY.CHAT_9));
                if (0 == linefeed_count_)
                {
                    linefeed_count_ = 10;
                }
            }

            return linefeed_count_;
        }

        /// <summary>
        /// Reads the stored time, or 0 when none is stored, into all three stages, so nothing
        /// counts as unsaved right after loading.
        /// </summary>
        public void LoadDirectChatRecievedTime()
        {
            received_direct_time_ = System.Convert.ToInt64(UnityEngine.PlayerPrefs.GetString(kDirectChatRecievedTimeKey, "0"));
            last_confirmed_direct_chat_date_ = received_direct_time_;
            saved_last_confirmed_direct_chat_date_ = received_direct_time_;
        }

        /// <summary>
        /// Adopts the latest received direct time. It is written only by a following
        /// SaveDirectChatRecievedTime.
        /// </summary>
        public void AdaptDirectChatRecievedTime()
        {
            last_confirmed_direct_chat_date_ = received_direct_time_;
        }

        /// <summary>
        /// Writes and flushes PlayerPrefs only when the adopted time differs from the saved one.
        /// </summary>
        public void SaveDirectChatRecievedTime()
        {
            if (saved_last_confirmed_direct_chat_date_ != last_confirmed_direct_chat_date_)
            {
                UnityEngine.PlayerPrefs.SetString(kDirectChatRecievedTimeKey, last_confirmed_direct_chat_date_.ToString());
                UnityEngine.PlayerPrefs.Save();

                saved_last_confirmed_direct_chat_date_ = last_confirmed_direct_chat_date_;
            }
        }

        public void Destruct()
        {
        }

        /// <summary>
        /// Polls at most once per interval, measured with Time.time, and the request carries the
        /// cursor. Only a response with result 0 moves the cursor, updates the interval and is
        /// processed, so after a failed poll the next one uses the same cursor.
        /// </summary>
        private void Update_ReceiveMessage()
        {
            if ((UnityEngine.Time.time - prev_time_) < receive_request_interval_)
            {
                return;
            }
            prev_time_ = UnityEngine.Time.time;

            GenericClient<ChatReceiveMessageRequest, ChatReceiveMessageResponse>.DoRequest((request) =>
            {
                request.unixtime_stamp = last_receive_unix_time_;
            }, (response) =>
            {
                if (0 == response.result)
                {
                    last_receive_unix_time_ = response.server_time;

                    receive_request_interval_ = ((response.interval == 0) ? 5 : response.interval);
                    OnReceiveMessage(response);
                }
            }, true);
        }

        /// <summary>
        /// Starts at 0 and becomes the time of the last direct message handled. It is stored only
        /// when a room is active, and adopted and saved only when that room is direct, so direct
        /// messages received while another room is open stay unconfirmed.
        /// </summary>
        private void OnReceiveMessage(ChatReceiveMessageResponse response)
        {
            long received_direct_time = 0;

            received_direct_time = ReceiveChatMessage(response.chat_list, response.server_time, received_direct_time);
            ReceiveMaintenanceAlertMessage(response.malert_message_list);
            ReceiveTickerMessage(response.ticker_message_list);

            if (0 < received_direct_time)
            {
                CpChatRoom current_room = GetActiveRoom();
                if (current_room != null)
                {
                    this.received_direct_time_ = received_direct_time;
                    if (current_room.IsDirect)
                    {
                        AdaptDirectChatRecievedTime();
                        SaveDirectChatRecievedTime();
                    }
                }
            }

            if (callback_start_ != null)
            {
                callback_start_(GetManagedRoomList());
            }
        }

        /// <summary>
        /// Merges one poll's room list into dict_room_ and returns the unixtime of the last
        /// direct-room message handled, or the incoming value if there was none. The list is taken
        /// as the full set of rooms: any managed room whose id it lacks is removed afterwards, so
        /// an empty list empties dict_room_. An ignored room is still in the list, so an ignored
        /// room that is already managed stays.
        /// </summary>
        private long ReceiveChatMessage(List<ChatRoomData> list, uint server_time, long received_direct_time)
        {
            int max = list.Count;
            for (int i = 0; i < max; ++i)
            {
                ChatRoomData room_data = list[i];
                if (room_data.room_id == ignore_room_id_) { continue; }
                CpChatRoom managed_room = AddManagedRoom(room_data.room_id, room_data.room_type);
                // Orders messages by ascending message id, so rooms receive them in id order and
                // the returned direct time comes from the highest id.
                room_data.message_list.Sort((lhs, rhs) => (lhs.chat_message_id - rhs.chat_message_id));
                int receive_message_num = room_data.message_list.Count;
                for (int j = 0; j < receive_message_num; j++)
                {
                    ChatMessageData message_data = room_data.message_list[j];
                    CpChatMessage chat = new CpChatMessage();
                    chat.RemarkId = (uint)message_data.chat_message_id;
                    chat.RemarkUserId = message_data.user_id;
                    chat.TargetUserId = (uint)message_data.recipient;
                    chat.Category = (uint)message_data.message_type;
                    chat.TargetRoomId = managed_room.ID;
                    chat.Message = message_data.message_text;
                    chat.Unixtime = message_data.unixtime_stamp;
                    chat.TapActData.TapActType = message_data.tap_action_type;
                    if (message_data.tap_action_param != null)
                    {
                        chat.TapActData.TapActionParamId = message_data.tap_action_param.id;
                        chat.TapActData.TapActionParamName = message_data.tap_action_param.name;
                    }

                    // Every message of one response stamps its room with the same server_time.
                    managed_room.UpdateLastReceiveUnixTime(server_time);

                    switch (chat.Category)
                    {
                        // Operation messages are copied into every room in dict_room_ at that
                        // moment, or only into their own room when that room is direct. Each copy
                        // is retargeted to its room, and copies from non-direct rooms get sender
                        // id 1, the value of CpChatMessage.GM_USER_ID.
                        case (uint)CpChatMessage.CategoryType.Operation:
                            {
                                foreach (var kp in DictRoom)
                                {
                                    if (managed_room.IsDirect && managed_room != kp.Value)
                                    {
                                        continue;
                                    }

                                    if (!UpdatedRoomList.Contains(kp.Value.ID))
                                    {
                                        UpdatedRoomList.Add(kp.Value.ID);
                                    }

                                    CpChatMessage dup_chat = new CpChatMessage(chat);
                                    if (!managed_room.IsDirect)
                                    {
                                        dup_chat.RemarkUserId = 1;
                                    }
                                    dup_chat.TargetRoomId = kp.Value.ID;
                                    kp.Value.ParseRecieveMessage(dup_chat);
                                }
                            }
                            break;
                        // System and Normal messages go only to their own room. Only Normal ones
                        // request user info for the sender, and for the recipient when it is
                        // positive. Messages of other categories, such as Emotion, Invite, Faith
                        // or None, are built but put in no room.
                        case (uint)CpChatMessage.CategoryType.System:
                        case (uint)CpChatMessage.CategoryType.Normal:
                            {
                                managed_room.ParseRecieveMessage(chat);
                                if (!UpdatedRoomList.Contains(managed_room.ID))
                                {
                                    UpdatedRoomList.Add(managed_room.ID);
                                }
                                if (null != SimpleUserInfoLiteFsm && chat.Category != (uint)CpChatMessage.CategoryType.System)
                                {
                                    SimpleUserInfoLiteFsm.Request(message_data.user_id, this, message_data.chat_message_id, false);

                                    if (0 < message_data.recipient)
                                    {
                                        SimpleUserInfoLiteFsm.Request((uint)message_data.recipient, this, message_data.chat_message_id, false);
                                    }
                                }
                                if (managed_room.IsDirect)
                                {
                                    // Later messages overwrite earlier ones, so the value ends up
                                    // as the time of the last direct message across all rooms in
                                    // the list.
                                    received_direct_time = (long)chat.Unixtime;
                                }
                            }
                            break;
                    }

                }
                // Each listener gets one OnChatUpdate per updated room id. A room entry without
                // messages notifies no one.
                if (receive_message_num > 0)
                {
                    int listener_num = TargetListeners.Count;
                    int room_update_num = UpdatedRoomList.Count;
                    for (int j = 0; j < listener_num; j++)
                    {
                        for (int k = 0; k < room_update_num; k++)
                        {
                            TargetListeners[j].OnChatUpdate(UpdatedRoomList[k]);
                        }
                    }
                    UpdatedRoomList.Clear();
                }
            }

            // Ids are collected first because removing entries while enumerating the dictionary
            // would throw.
            List<string> removing_list = new List<string>();
            foreach (KeyValuePair<string, CpChatRoom> kpv in dict_room_)
            {
                int count = list.Where((room) =>
                {
                    return room.room_id == kpv.Key;
                }).Count();
                if (0 == count)
                {
                    removing_list.Add(kpv.Key);
                }
            }
            foreach (string remove_item in removing_list)
            {
                RemoveManagedRoom(remove_item);
            }
            return received_direct_time;
        }

        #region room management (create, join, exit).
        /// <summary>
        /// Receive the results of create, join and exit requests.
        /// </summary>
        protected List<ICpChatRoomManagedListener> room_managed_listeners_ = new List<ICpChatRoomManagedListener>();
        protected CpChatClient chat_client_ = null;
        /// <summary>
        /// Id of the latest ExitRoom call. A successful exit response removes this room.
        /// </summary>
        protected string exiting_room_id_ = null;
        /// <summary>
        /// Room whose poll data ReceiveChatMessage skips. It is string.Empty by default.
        /// </summary>
        protected string ignore_room_id_ = string.Empty;

        public void AddListener(ICpChatRoomManagedListener listener)
        {
            if (!room_managed_listeners_.Contains(listener)) { room_managed_listeners_.Add(listener); }
        }

        public void RemoveListener(ICpChatRoomManagedListener listener)
        {
            room_managed_listeners_.Remove(listener);
        }

        /// <summary>
        /// Messages of this room are no longer taken in (string.Empty takes all rooms again).
        /// </summary>
        public void SetIgnoreRoom(string room_id)
        {
            ignore_room_id_ = room_id ?? string.Empty;
        }

        /// <summary>
        /// Requests go out through the client built by GetChatClient, and the results come back
        /// through RoomResponseListener.
        /// </summary>
        public void CreateRoom(int room_type) { GetChatClient().CreateChatRom(room_type); }
        public void JoinRoom(string room_id) { GetChatClient().RequestJoinChatRoom(room_id); }
        public void ExitRoom(string room_id)
        {
            exiting_room_id_ = room_id;
            GetChatClient().RequestExitChatRoom(room_id);
        }

        /// <summary>
        /// Creates, sets up and hooks the client once, and later calls reuse it.
        /// </summary>
        protected CpChatClient GetChatClient()
        {
            if (chat_client_ == null)
            {
                chat_client_ = new CpChatClient();
                chat_client_.Setup();
                chat_client_.AddListener(new RoomResponseListener(this));
            }
            return chat_client_;
        }

        /// <summary>
        /// Hands the chat client's room responses on to the managed rooms and their listeners.
        /// </summary>
        protected class RoomResponseListener : ICpChatClientListener
        {
            private readonly CpChatClientFsm owner_;
            public RoomResponseListener(CpChatClientFsm owner) { owner_ = owner; }

            /// <summary>
            /// These callbacks are empty. This listener reacts only to create, join and exit.
            /// </summary>
            public void OnStateChanged(Network.CpWebApiPeerState state) { }
            public void OnReceiveMessage(ChatReceiveMessageResponse response) { }
            public void OnFinishedSend(ChatSnedMessageResponse response) { }
            public void OnReceiveRoomList(ChatRoomListResponse response) { }
            public void OnRoomMeberList(ChatRoomMemberListResponse response) { }
            public void OnNewNotification(ChatNewNotificationResponse response) { }

            public void OnCreateRoom(CreateChatRoomResponse response)
            {
                // A null response or a nonzero result reports failure, with an empty room id.
                bool ok = response != null && response.result == 0;
                string room_id = ok ? response.room_id : string.Empty;
                // Iterates over a copy, so a listener may add or remove itself inside the
                // callback.
                owner_.room_managed_listeners_.ToList().ForEach((l) => l.OnCreatedRoom(ok, room_id));
            }

            public void OnJoinRoom(JoinChatRoomResponse response)
            {
                bool ok = response != null && response.result == 0;
                owner_.room_managed_listeners_.ToList().ForEach((l) => l.OnJoinedRoom(ok));
            }

            public void OnExitRoom(ExitChatRoomResponse response)
            {
                bool ok = response != null && response.result == 0;
                // On success, the room recorded by ExitRoom is removed before listeners hear the
                // result.
                if (ok) { owner_.RemoveManagedRoom(owner_.exiting_room_id_); }
                owner_.room_managed_listeners_.ToList().ForEach((l) => l.OnLeavedRoom(ok));
            }
        }
        #endregion

        #region ticker, maintenance alert.
        protected List<ITickerListener> target_ticker_listeners_;
        public List<ITickerListener> TargetTickerListeners { get { return target_ticker_listeners_; } }

        protected List<IMaintenanceAlertListener> target_maintenance_alert_listeners_;
        public List<IMaintenanceAlertListener> TargetMaintenanceAlertListeners { get { return target_maintenance_alert_listeners_; } }

        public void AddListener(ITickerListener listener)
        {
            if (!target_ticker_listeners_.Contains(listener))
            {
                target_ticker_listeners_.Add(listener);
            }
        }

        public void AddListener(IMaintenanceAlertListener listener)
        {
            if (!target_maintenance_alert_listeners_.Contains(listener))
            {
                target_maintenance_alert_listeners_.Add(listener);
            }
        }

        public void RemoveListener(ITickerListener listener)
        {
            if (target_ticker_listeners_.Contains(listener))
            {
                target_ticker_listeners_.Remove(listener);
            }
        }

        public void RemoveListener(IMaintenanceAlertListener listener)
        {
            if (target_maintenance_alert_listeners_.Contains(listener))
            {
                target_maintenance_alert_listeners_.Remove(listener);
            }
        }

        public void RemoveTickerListenerAll()
        {
            target_ticker_listeners_.Clear();
        }

        public void RemoveMaintenanceAlertListenerAll()
        {
            target_maintenance_alert_listeners_.Clear();
        }

        /// <summary>
        /// Called from Awake. It creates the ticker and alert lists and buffers only if they are
        /// still null.
        /// </summary>
        private void AwakeTicker()
        {
            if (target_ticker_listeners_ == null)
            {
                target_ticker_listeners_ = new List<ITickerListener>();
            }
            if (target_maintenance_alert_listeners_ == null)
            {
                target_maintenance_alert_listeners_ = new List<IMaintenanceAlertListener>();
            }
            if (buf_ticker_list == null)
            {
                buf_ticker_list = new List<string>();
            }
            if (buf_maintenance_alert_list == null)
            {
                buf_maintenance_alert_list = new List<string>();
            }
        }

        /// <summary>
        /// Hold messages until at least one listener exists. A poll then delivers everything held
        /// to every listener and empties the buffer.
        /// </summary>
        private List<string> buf_ticker_list;
        private List<string> buf_maintenance_alert_list;

        /// <summary>
        /// Each message goes to every listener, in arrival order. With no listeners the messages
        /// stay buffered, and once a listener is added any later poll delivers them, even one with
        /// an empty list. Stop and RebootSystem clear listeners but not these buffers.
        /// </summary>
        private void ReceiveMaintenanceAlertMessage(List<string> list)
        {
            if (list.Count > 0)
            {
                buf_maintenance_alert_list.AddRange(list);
            }
            if (buf_maintenance_alert_list.Count == 0)
            {
                return;
            }
            if (TargetMaintenanceAlertListeners.Count == 0)
            {
                return;
            }

            foreach (string message in buf_maintenance_alert_list)
            {
                foreach (IMaintenanceAlertListener target in TargetMaintenanceAlertListeners)
                {
                    target.OnReceivedMessage(message);
                }
            }

            buf_maintenance_alert_list.Clear();
        }

        /// <summary>
        /// Uses the same buffering and delivery as ReceiveMaintenanceAlertMessage, for ticker
        /// strings.
        /// </summary>
        private void ReceiveTickerMessage(List<string> list)
        {
            if (list.Count > 0)
            {
                buf_ticker_list.AddRange(list);
            }
            if (buf_ticker_list.Count == 0)
            {
                return;
            }
            if (TargetTickerListeners.Count == 0)
            {
                return;
            }

            foreach (string message in buf_ticker_list)
            {
                foreach (ITickerListener target in TargetTickerListeners)
                {
                    target.OnReceivedMessage(message);
                }
            }

            buf_ticker_list.Clear();
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using Chopin.Player;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class SocialTests
    {
        static void Pump(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 10000) { UnityEngine.EngineHost.Frame(); Thread.Sleep(5); }
            Assert.True(done());
        }

        // The follow and black list limits come from the constant number table.
        static void Limits(int follow, int black)
        {
            var table = UnityEngine.ScriptableObject.CreateInstance<ConstantNumberTable>();
            table.AddData(new ConstantNumberTable.ConstantNumberData { constant_number_id_ = (int)ConstantNumberTablePeer.KEY.FOLLOW_USER_7, value_ = follow });
            table.AddData(new ConstantNumberTable.ConstantNumberData { constant_number_id_ = (int)ConstantNumberTablePeer.KEY.BLACK_USER_8, value_ = black });
            ConstantNumberTablePeer.Initialize(table);
        }

        // A new user as the game main makes it, with the job tables its character reads.
        static CpUserInfo NewUser()
        {
            var game_main = UnityEngine.Object.FindObjectOfType<CpGameMain>() ?? new UnityEngine.GameObject("GameMain").AddComponent<CpGameMain>();
            if (game_main.MasterData == null)
                typeof(CpGameMain).GetField("master_data_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(game_main, new CpMasterData());
            var master = MasterDataPeer.GetMasterData();
            master.JobTable = master.JobTable ?? new JobTable();
            master.JobStatusTypeTable = master.JobStatusTypeTable ?? new JobStatusTypeTable();
            master.JobStatusTypeDetailTable = master.JobStatusTypeDetailTable ?? new JobStatusTypeDetailTable();
            master.JobAbilityTable = master.JobAbilityTable ?? new JobAbilityTable();
            return new CpUserInfo();
        }

        // A user's detail as the server sends it (ten command and ten passive ability slots).
        static UserDetailUserList Detail(long id, string name, int condition)
        {
            var detail = new UserDetailUserList { user_id = id, user_name = name, condition_status = condition };
            for (int i = 0; i < 10; i++)
            {
                detail.abilityList.commandList.Add(new Map36_commandList());
                detail.abilityList.passiveList.Add(new Map37_passiveList());
            }
            return detail;
        }

        static FollowerInfo User(long id, int condition)
        {
            return new FollowerInfo().Import(Detail(id, "user" + id, condition));
        }

        // Friends: a follow is sent to the server as the favourite list's add, and on success the
        // user joins the follow list until the limit (default count plus the extended slots of the
        // user's data) is reached; unfollow sends the remove and takes the user out. The user's data
        // brings the invite code that the invitation screen hands on.
        [Fact]
        public void FollowIsSentAndKeptUpToTheFollowLimit()
        {
            Limits(1, 1);
            using (var api = new GameApi())
            {
                api.Connect();
                api.On<ChangeFollowerOrBlackUserRequest, ChangeFollowerOrBlackUserResponse>(r => new ChangeFollowerOrBlackUserResponse());
                var user_info = NewUser();
                user_info.ImportAutoPrimitive(new Dictionary<string, object> { { "fn", 1 }, { "ic", "K7Q2P9" } });
                user_info.RecalcMaxFollowCount();
                Assert.Equal(2, user_info.MaxFollowLimitCount);
                Assert.Equal("K7Q2P9", user_info.InviteCode);

                var client = new CpChangeFollowerOrBlackUser();
                foreach (var id in new long[] { 7, 8, 9 })
                {
                    ChangeFollowerOrBlackUserResponse res = null;
                    client.DoRequest(CpChangeFollowerOrBlackUser.PARAM_TYPE.FOLLOWER, id, CpChangeFollowerOrBlackUser.EDIT_TYPE.ADD, r => res = r);
                    Pump(() => res != null);
                    Assert.Equal(0, res.result);
                    user_info.AddFollow(User(id, 0));
                }
                var sent = (ChangeFollowerOrBlackUserRequest)api.Requests[2];
                Assert.Equal((1, 9L, 1), (sent.relationshipType, sent.personUserId, sent.editType));
                Assert.Equal(new long[] { 7, 8 }, user_info.FollowList.ConvertAll(f => f.UserId));
                Assert.False(user_info.CanAddFollow());

                ChangeFollowerOrBlackUserResponse removed = null;
                client.DoRequest(CpChangeFollowerOrBlackUser.PARAM_TYPE.FOLLOWER, 7, CpChangeFollowerOrBlackUser.EDIT_TYPE.REMOVE, r => removed = r);
                Pump(() => removed != null);
                Assert.Equal(2, ((ChangeFollowerOrBlackUserRequest)api.Requests[3]).editType);
                user_info.RemoveFollow(user_info.FollowList[0]);
                Assert.Equal(new long[] { 8 }, user_info.FollowList.ConvertAll(f => f.UserId));
                Assert.True(user_info.CanAddFollow());
            }
        }

        // Users: the mini detail asks for one user and reads the relation bits of condition_status;
        // a reply about another user is a failure.
        [Fact]
        public void UserDetailReadsTheRelationBitsOfTheAskedUser()
        {
            using (var api = new GameApi())
            {
                api.Connect();
                long answer_id = 42;
                api.On<UserDetailRequest, UserDetailResponse>(r => new UserDetailResponse { userList = { Detail(answer_id, "rin", 1 | 4 | 16) } });

                bool? ok = null; FollowerInfo info = null;
                CpUserDetailClient.DoRequest(42, (result, message, follower) => { ok = result; info = follower; });
                Pump(() => ok != null);
                Assert.True(ok);
                Assert.Equal(new List<long> { 42 }, ((UserDetailRequest)api.Requests[0]).userIdList);
                Assert.Equal("rin", info.UserName);
                Assert.True(info.IsOnline);
                Assert.False(info.IsFollow);
                Assert.True(info.IsFollower);
                Assert.True(info.IsBlacklistUser);

                answer_id = 43;
                ok = null;
                CpUserDetailClient.DoRequest(42, (result, message, follower) => { ok = result; });
                Pump(() => ok != null);
                Assert.False(ok);
            }
        }

        sealed class UserInfoListener : ICpSimpleUserInfoListener
        {
            public readonly List<long> Received = new List<long>();
            public int Failed;
            public void OnSuccessedReceiveSimpleUserInfo(FollowerInfo info) { Received.Add(info.UserId); }
            public void OnFailedReceiveSimpleUserInfo() { Failed++; }
        }

        // Users: while one queued user keeps failing (the server knows no such user), the other queued
        // users are still asked for and served.
        [Fact]
        public void SimpleUserInfoServesTheOtherQueuedUsersWhileOneKeepsFailing()
        {
            NewUser();
            using (var api = new GameApi())
            {
                api.Connect();
                api.On<UserDetailRequest, UserDetailResponse>(r => r.userIdList[0] == 5 ? new UserDetailResponse() : new UserDetailResponse { userList = { Detail(r.userIdList[0], "found", 0) } });
                var fsm = new UnityEngine.GameObject("SimpleUserInfo").AddComponent<CpSimpleUserInfoFsm>();
                var listener = new UserInfoListener();
                fsm.Request(5, listener, null);
                fsm.Request(7, listener, null);

                Pump(() => listener.Received.Contains(7));
                Assert.True(listener.Failed > 0);
                Assert.DoesNotContain(5L, listener.Received);
            }
        }

        // Users: the black list takes each user once and no more than its limit.
        [Fact]
        public void BlackListTakesEachUserOnceUpToItsLimit()
        {
            Limits(1, 2);
            var user_info = NewUser();
            var first = User(1, 0);
            user_info.AddBlackList(first);
            user_info.AddBlackList(User(1, 0));
            user_info.AddBlackList(User(2, 0));
            user_info.AddBlackList(User(3, 0));
            Assert.True(first.IsBlacklistUser);
            Assert.Equal(new long[] { 1, 2 }, user_info.BlackList.ConvertAll(f => f.UserId));
            user_info.RemoveBlackList(User(1, 0));
            Assert.Equal(new long[] { 2 }, user_info.BlackList.ConvertAll(f => f.UserId));
        }

        // Chat: the game main's chat client, once started, polls the server for the rooms and their
        // remarks (other users' among them) and takes each room in, then sends what its active room
        // queues, in that room's type.
        [Fact]
        public void ChatClientReceivesOthersRemarksAndSendsTheActiveRooms()
        {
            using (var api = new GameApi())
            {
                api.Connect();
                api.On<ChatReceiveMessageRequest, ChatReceiveMessageResponse>(r => new ChatReceiveMessageResponse { server_time = 1700000100, interval = 1,
                    chat_list = { new ChatRoomData { room_id = "guild-1", room_type = (int)CpChatRoom.Type.Guild, message_list = {
                        new ChatMessageData { chat_message_id = 5, user_id = 77, message_type = (int)CpChatMessage.CategoryType.Normal, message_text = "hello all", unixtime_stamp = 1700000090 } } } } });
                api.On<ChatSnedMessageRequest, ChatSnedMessageResponse>(r => new ChatSnedMessageResponse());
                // the game main the chat finds is this one
                foreach (var other in UnityEngine.Object.FindObjectsOfType<CpGameMain>()) UnityEngine.Object.DestroyImmediate(other.gameObject);
                var go = new UnityEngine.GameObject("chat main");
                go.AddComponent<CpServerTimeUpdater>().AdjustTheTime(1700000000);
                go.AddComponent<CpChatClientFsm>();
                var chat = go.AddComponent<CpGameMain>().ChatClient;
                try
                {
                    List<CpChatRoom> rooms = null;
                    chat.StartClient(list => rooms = list);
                    Pump(() => rooms != null);
                    // asks for the remarks from just before the start, by the server's clock
                    Assert.InRange(chat.StartedTime, 1700000000, 1700000001);
                    Assert.Equal((uint)chat.StartedTime - 1, ((ChatReceiveMessageRequest)api.Requests[0]).unixtime_stamp);
                    var room = Assert.Single(rooms);
                    Assert.True(room.IsGuild);
                    var remark = Assert.Single(room.GetMessageBuffer());
                    Assert.Equal(("hello all", 77L), (remark.Message, remark.RemarkUserId));

                    chat.ChangeActiveRoom(room);
                    room.SendMessage("hi", 0);
                    Pump(() => !room.IsCachingMessage());
                    var sent = (ChatSnedMessageRequest)api.Requests.Find(r => r is ChatSnedMessageRequest);
                    Assert.Equal(("hi", (int)CpChatRoom.Type.Guild), (sent.message_text, sent.chat_type));
                }
                finally
                {
                    UnityEngine.Object.DestroyImmediate(go);
                }
            }
        }

        // Chat: a room queues remarks and emotions in order until each is sent, and keeps the
        // remarks received for it until the view takes them.
        [Fact]
        public void ChatRoomQueuesSendsAndBuffersReceived()
        {
            var room = new CpChatRoom("room-1", (int)CpChatRoom.Type.Direct);
            Assert.True(room.IsDirect);
            Assert.False(room.IsCachingMessage());

            room.SendMessage("hello", 42);
            room.SendEmotion(7);
            Assert.Equal(CpChatMessage.CategoryType.Normal, room.SendMessageTop.Type);
            Assert.Equal("hello", room.SendMessageTop.Message);
            Assert.Equal(42, room.SendMessageTop.TargetUserId);
            room.PopCachingMessage();
            Assert.Equal(CpChatMessage.CategoryType.Emotion, room.SendMessageTop.Type);
            Assert.Equal("7", room.SendMessageTop.Message);
            room.PopCachingMessage();
            Assert.False(room.IsCachingMessage());

            var received = new CpChatMessage();
            received.Message = "hi";
            room.ParseRecieveMessage(received);
            Assert.Same(received, Assert.Single(room.GetMessageBuffer()));
            room.ClearBuffer();
            Assert.Empty(room.GetMessageBuffer());
        }

        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        // The game's WebAPI handler on the game main, as the start connects it over TCP to the server stand-in.
        static CpWebApiHandler ConnectTcp()
        {
            StartGame();
            var handler = UnityEngine.Object.FindObjectOfType<CpWebApiHandler>();
            Pump(() => handler.VenusClient.IsConnected);
            return handler;
        }

        static Dictionary<string, object> Ranked(long user_id, string name, int score, int rank)
        {
            return new Dictionary<string, object> { { "user_id", user_id }, { "nickname", name }, { "score", score }, { "rank", rank }, { "jobId", 1 } };
        }

        // Ranking: the world ranking asks the server over TCP for the segments (one's own total
        // segment among them), then for the ranking of one's own segment with the "myself" flag,
        // and gets the list around one's own place.
        [Fact]
        public void RankingListAroundOnesOwnPlaceComesOverTheTcpWebApi()
        {
            try
            {
                ConnectTcp();
                var server = GameStart.GameServer;
                var asked = new List<(byte Command, IDictionary<object, object> Param)>();
                server.Handler = (id, param) =>
                {
                    lock (asked) { asked.Add((id, param)); }
                    if (id == GetRankingSegmentRequest.CommandID)
                        return new Dictionary<string, object> { { "result", 0 }, { "myTotalRankingSegmentId", 3 }, { "myJobRankingSegmentId", 4 },
                            { "rankingSegmentList", new List<object> { new Dictionary<string, object> { { "ranking_segment_id", 5 }, { "description", "gold" } } } } };
                    return new Dictionary<string, object> { { "result", 0 }, { "description", "copper" }, { "before_start_ranking", 21 }, { "next_start_ranking", 31 },
                        { "rankingList", new List<object> { Ranked(8, "above", 900, 25), Ranked(7, "me", 880, 26) } } };
                };

                GetRankingSegmentResponse segments = null;
                new CpGetRankingSegmentClient().DoRequest(r => segments = r, 1);
                Pump(() => segments != null);
                Assert.Equal((3, 5), (segments.myTotalRankingSegmentId, Assert.Single(segments.rankingSegmentList).ranking_segment_id));

                GetRankingResponse ranking = null;
                new CpGetRankingClient().DoRequest(r => ranking = r, 1, segments.myTotalRankingSegmentId, 0, 1, 0, 0);
                Pump(() => ranking != null);
                var sent = asked[1].Param;
                Assert.Equal((GetRankingRequest.CommandID, 3, 1), (asked[1].Command, Convert.ToInt32(sent["ranking_segment_id"]), Convert.ToInt32(sent["myself_flg"])));
                Assert.Equal("copper", ranking.description);
                Assert.Equal(new[] { ("above", 25), ("me", 26) }, ranking.rankingList.ConvertAll(r => (r.nickname, r.rank)));
                Assert.Equal((21, 31), (ranking.before_start_ranking, ranking.next_start_ranking));
            }
            finally
            {
                StopGame();
            }
        }

        // Ranking: without a connection the client answers null at once and sends nothing.
        [Fact]
        public void RankingWithoutAConnectionAnswersNullAtOnce()
        {
            try
            {
                var handler = ConnectTcp();
                var server = GameStart.GameServer;
                handler.DisconnectVenus();
                Pump(() => handler.VenusClient.IsDisconnected);
                bool answered = false;
                GetRankingResponse ranking = new GetRankingResponse();
                new CpGetRankingClient().DoRequest(r => { answered = true; ranking = r; }, 1, 3, 0, 1, 0, 0);
                Assert.True(answered);
                Assert.Null(ranking);
                Assert.Empty(server.Requests);
            }
            finally
            {
                StopGame();
            }
        }

        // The game as the program starts it, once Boot has set up the common screens and handed
        // on to the splash (a test then starts its scene in place of it); the start's game API
        // stand-in answers it, in maintenance so that the splash's login holds.
        static CpGameMain StartGame()
        {
            UnityEngine.EngineHost.Reset();
            Chopin.Player.GameStart.Start();
            Chopin.Player.GameStart.GameApi.GameInit.result = 10;
            var main = CpGameMain.GetInstance();
            Pump(() => main.TopScene is CpSplashSceneFsm);
            Chopin.Player.GameStart.GameApi.Connect();
            return main;
        }


        static void StopGame()
        {
            Chopin.Player.GameStart.GameServer.Dispose();
            Chopin.Player.GameStart.GameApi.Dispose();
            UnityEngine.EngineHost.Reset();
        }

        // The user search screen's prefab parts that its Main state reads: a table background
        // for each tab and the three tab buttons.
        static void UserSearchPrefab()
        {
            var ui = UnityEngine.Resources.Load<UnityEngine.GameObject>("Scene/UserSearch").GetComponent<CpUserSearchSceneFsm>().FollowListUIBase;
            var backgrounds = (List<UnityEngine.RectTransform>)Field(ui, "table_background_list_");
            var tab = (CpTab)Field(ui, "follow_tab_");
            var buttons = new UnityEngine.UI.Button[3];
            for (int i = 0; i < 3; i++)
            {
                backgrounds.Add(new UnityEngine.GameObject("background" + i).AddComponent<UnityEngine.RectTransform>());
                var button = new UnityEngine.GameObject("tab" + i);
                button.AddComponent<UnityEngine.RectTransform>();
                buttons[i] = button.AddComponent<UnityEngine.UI.Button>();
            }
            tab.tab_buttons_ = buttons;
        }

        // Users: the user search screen opens on the recommended users (latest login first); on
        // the search tab, an id typed in is looked up with the user detail and the found user
        // is listed.
        [Fact]
        public void UserSearchListsRecommendedUsersAndFindsAUserById()
        {
            try
            {
                var main = StartGame();
                UserSearchPrefab();
                var api = Chopin.Player.GameStart.GameApi;
                api.On<ReccomendedUserListRequest, ReccomendedUserListResponse>(r => new ReccomendedUserListResponse { userList = {
                    new ResponseUsersList { user_id = 11, user_name = "early", last_login_date = 100 },
                    new ResponseUsersList { user_id = 12, user_name = "late", last_login_date = 200 } } });
                api.On<UserDetailRequest, UserDetailResponse>(r => new UserDetailResponse { userList = { Detail(r.userIdList[0], "found", 0) } });
                main.UserInfo.UserId = 5;
                main.FollowUpdateListFlg = true;
                main.StartScene("UserSearch");
                CpUserSearchSceneFsm scene = null;
                Pump(() => (scene = main.TopScene as CpUserSearchSceneFsm) != null && scene.ReccomendedList != null);
                Assert.Equal(new long[] { 12, 11 }, scene.ReccomendedList.ConvertAll(f => f.UserId));

                var ui = scene.FollowListUi;
                ((CpTab)Field(ui, "follow_tab_")).tab_buttons_[(int)CpUserSearch.FOLLOW_TAB_INDEX.SEARCH].onClick.Invoke();
                ((UnityEngine.UI.InputField)Field(ui, "input_field_")).text = "42";
                ((UnityEngine.UI.Button)Field(ui, "search_btn_var")).onClick.Invoke();
                Pump(() => Field(ui, "info_list_") is List<FollowerInfo> found && found.Count == 1 && found[0].UserId == 42);
                Assert.Equal(new List<long> { 42 }, ((UserDetailRequest)api.Requests.FindLast(r => r is UserDetailRequest)).userIdList);
                Assert.Equal("found", ((List<FollowerInfo>)Field(ui, "info_list_"))[0].UserName);
            }
            finally
            {
                StopGame();
            }
        }

        static void ConstantNumbers(params (ConstantNumberTablePeer.KEY Key, int Value)[] values)
        {
            var table = UnityEngine.ScriptableObject.CreateInstance<ConstantNumberTable>();
            foreach (var v in values)
                table.AddData(new ConstantNumberTable.ConstantNumberData { constant_number_id_ = (int)v.Key, value_ = v.Value });
            ConstantNumberTablePeer.Initialize(table);
        }

        static T Part<T>(UnityEngine.Component ui, string name) where T : UnityEngine.Component
        {
            return ui.transform.Find(name).GetComponent<T>();
        }

        // The guild screen opened by a player in no guild, who has seen its tutorial and may
        // create guilds, up to its entrance.
        static GuildScene OpenGuildEntrance(CpGameMain main)
        {
            ConstantNumbers((ConstantNumberTablePeer.KEY.CREATE_GUILD_RANK, 0), (ConstantNumberTablePeer.KEY.GUILD_116, 30),
                (ConstantNumberTablePeer.KEY.GUILD_MAX_RANK, 10), (ConstantNumberTablePeer.KEY.REQUEST_GUILD_LIST_PER_PAGE_COUNT, 20));
            var flags = UnityEngine.ScriptableObject.CreateInstance<EventFlagTable>();
            flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 1, search_key_ = "TUTORIAL_GUILD_000" });
            flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 2, search_key_ = "UNLOCK_CREATE_GUILD" });
            MasterDataPeer.GetMasterData().EventFlagTable = flags;
            MasterDataPeer.GetMasterData().GroupJoinTypeTable = UnityEngine.ScriptableObject.CreateInstance<GroupJoinTypeTable>();
            MasterDataPeer.GetMasterData().GuildMoodTypeTable = UnityEngine.ScriptableObject.CreateInstance<GuildMoodTypeTable>();
            CpGameEventFlagAccessor.SetFlag("TUTORIAL_GUILD_000", true);
            CpGameEventFlagAccessor.SetFlag("UNLOCK_CREATE_GUILD", true);
            main.StartScene("Guild");
            GuildScene scene = null;
            Pump(() => (scene = main.TopScene as GuildScene) != null && scene.GuildEntrance != null && scene.GuildEntrance.IsOpened);
            return scene;
        }

        // Guild: a player in no guild opens the guild screen from its entrance, fills in the
        // creation form and confirms; the guild is created on the server with the member limit
        // of the constant table and becomes the player's guild.
        [Fact]
        public void GuildIsCreatedFromTheEntranceAndBecomesThePlayersGuild()
        {
            try
            {
                var main = StartGame();
                var api = Chopin.Player.GameStart.GameApi;
                GroupCreateResponse created = null;
                api.On<GroupInfoRequest, GroupInfoResponse>(r => created == null ? new GroupInfoResponse()
                    : new GroupInfoResponse { guild_list = { new GroupInfo { user_group_id = created.user_group_id, name = created.name, authority_level = 2 } } });
                api.On<GroupCreateRequest, GroupCreateResponse>(r => created = new GroupCreateResponse { user_group_id = 31, name = r.name, authority_level = 2 });
                var scene = OpenGuildEntrance(main);
                Assert.False(main.UserInfo.JoinedGuild());
                Part<UnityEngine.UI.Button>(scene.GuildEntrance, "btn1_var").onClick.Invoke();
                Pump(() => scene.SetupGuild != null && scene.SetupGuild.IsOpened);
                Part<UnityEngine.UI.InputField>(scene.SetupGuild, "lsc_msg_btn_name_var").text = "Knights";
                // the mood toggles' group turns the first off as the third goes on
                Part<UnityEngine.UI.Toggle>(scene.SetupGuild, "mood_type_1").isOn = false;
                Part<UnityEngine.UI.Toggle>(scene.SetupGuild, "mood_type_3").isOn = true;
                Part<UnityEngine.UI.Button>(scene.SetupGuild, "btn_confirm").onClick.Invoke();
                UnityEngine.GameObject confirm = null;
                Pump(() => (confirm = UnityEngine.GameObject.Find("SimpleteShowCommonPopS2Btn")) != null);
                Part<UnityEngine.UI.Button>(confirm.transform, "btn_ok_var").onClick.Invoke();
                Pump(() => created != null);

                var sent = (GroupCreateRequest)api.Requests.Find(r => r is GroupCreateRequest);
                Assert.Equal(("Knights", (int)GuildScene.MoodType.HARD, (int)GuildScene.JoinType.OPEN, 30, 1), (sent.name, sent.mood, sent.join, sent.max_member_cnt, sent.group_type));
                Pump(() => main.UserInfo.JoinedGuild());
                Assert.Equal((31, "Knights"), (main.UserInfo.Guild.user_group_id, main.UserInfo.Guild.name));
            }
            finally
            {
                StopGame();
            }
        }

        // Guild: on the first visit the guild screen saves its tutorial flag, then shows the
        // tutorial; when the save fails once and the player confirms the error, the tutorial is
        // shown after the retried save succeeds.
        [Fact]
        public void GuildTutorialIsShownWhenItsFlagSaveSucceedsOnTheRetry()
        {
            try
            {
                var main = StartGame();
                var api = Chopin.Player.GameStart.GameApi;
                int saves = 0;
                api.On<GameEventFlgChangeRequest, GameEventFlgChangeResponse>(r => new GameEventFlgChangeResponse { result = ++saves == 1 ? 1 : 0 });
                api.On<GroupInfoRequest, GroupInfoResponse>(r => new GroupInfoResponse());
                ConstantNumbers((ConstantNumberTablePeer.KEY.CREATE_GUILD_RANK, 0), (ConstantNumberTablePeer.KEY.GUILD_MAX_RANK, 10));
                var flags = UnityEngine.ScriptableObject.CreateInstance<EventFlagTable>();
                flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 1, search_key_ = "TUTORIAL_GUILD_000" });
                flags.AddData(new EventFlagTable.EventFlagData { event_flag_id_ = 2, search_key_ = "UNLOCK_CREATE_GUILD" });
                MasterDataPeer.GetMasterData().EventFlagTable = flags;
                CpGameEventFlagAccessor.SetFlag("UNLOCK_CREATE_GUILD", true);
                Assert.False(CpGameEventFlagAccessor.GetFlag("TUTORIAL_GUILD_000"));
                main.StartScene("Guild");

                CpCommonPopS1Btn error = null;
                Pump(() => (error = UnityEngine.Object.FindObjectOfType<CpCommonPopS1Btn>()) != null && error.IsOpened);
                Assert.Equal(1, saves);
                ((UnityEngine.UI.Button)Field(error, "btn_ok_var")).onClick.Invoke();
                Pump(() => main.TopScene is CpTutorialPopupSceneFsm);
                Assert.Equal(2, saves);
            }
            finally
            {
                StopGame();
            }
        }

        // Friends: when the app is opened by an invitation link, the title's invite registration
        // on the game main sends the link's campaign and invitation code to the server once, then
        // forgets the link.
        [Fact]
        public void InvitationLinkRegistersItsInvitationCodeOnce()
        {
            try
            {
                var main = StartGame();
                var api = Chopin.Player.GameStart.GameApi;
                Valvador.UrlScheme.NpUrlScheme.Open("chopin://invite/?ct=1&id=2&cc=K7Q2P9&st=3&t=1700000000");
                var register = main.gameObject.AddComponent<CpInviteRegisterFsm>();
                register.StartRegister();
                Pump(() => !Valvador.UrlScheme.NpUrlScheme.IsUrlSchemeAction());
                var sent = (RegisterInviteRequest)Assert.Single(api.Requests, r => r is RegisterInviteRequest);
                Assert.Equal((1, 2, "K7Q2P9", 3, 1700000000L), (sent.ct, sent.id, sent.cc, sent.st, sent.t));
                register.StartRegister();
                UnityEngine.EngineHost.RunFrames(5);
                Assert.Single(api.Requests, r => r is RegisterInviteRequest);
            }
            finally
            {
                Valvador.UrlScheme.NpUrlScheme.Clear();
                StopGame();
            }
        }

        // Guild: from the entrance the player lists the guilds (first page, regular guilds),
        // taps one, and joins it from its detail; an open guild takes the player at once.
        [Fact]
        public void GuildIsListedAndJoinedFromItsDetail()
        {
            try
            {
                var main = StartGame();
                var api = Chopin.Player.GameStart.GameApi;
                api.On<GroupInfoRequest, GroupInfoResponse>(r => new GroupInfoResponse());
                api.On<GroupListRequest, GroupListResponse>(r => new GroupListResponse { hit_cnt = 1, list = { new GroupSummary { user_group_id = 77, name = "Knights" } } });
                api.On<GroupDetailRequest, GroupDetailResponse>(r => new GroupDetailResponse { user_group_id = r.user_group_id, name = "Knights", join = (int)GuildScene.JoinType.OPEN });
                api.On<GroupJoinRequest, GroupJoinResponse>(r => new GroupJoinResponse { status = 2 });
                var scene = OpenGuildEntrance(main);
                Part<UnityEngine.UI.Button>(scene.GuildEntrance, "btn2_var").onClick.Invoke();
                Pump(() => api.Requests.Exists(r => r is GroupListRequest));
                var listed = (GroupListRequest)api.Requests.Find(r => r is GroupListRequest);
                Assert.Equal((1, 20, 1), (listed.page, listed.cnt, listed.group_type));

                // the list's cell of the guild is tapped
                Pump(() => scene.GuildList != null && scene.GuildList.IsOpened);
                ((Action<GuildListPopup.EventId, int>)Field(scene.GuildList, "EventCallback"))(GuildListPopup.EventId.Select_Guild, 77);
                GuildDetailScene detail = null;
                Pump(() => (detail = main.TopScene as GuildDetailScene) != null && detail.GuildDetail != null && detail.GuildDetail.IsOpened);
                Part<UnityEngine.UI.Button>(detail.GuildDetail, "lsdp_btn_search").onClick.Invoke();
                Pump(() => main.UserInfo.JoinedGuild());
                var joined = (GroupJoinRequest)api.Requests.Find(r => r is GroupJoinRequest);
                Assert.Equal((77, 1), (joined.user_group_id, joined.group_type));
                Assert.Equal((77, "Knights"), (main.UserInfo.Guild.user_group_id, main.UserInfo.Guild.name));
            }
            finally
            {
                StopGame();
            }
        }

        // The leader (user 5) of guild 77 at the detail of the own guild, whose members are the leader and the given ones.
        static GuildDetailScene OpenOwnGuildManagement(params GroupMember[] members)
        {
            var main = StartGame();
            MasterDataPeer.GetMasterData().GroupJoinTypeTable = UnityEngine.ScriptableObject.CreateInstance<GroupJoinTypeTable>();
            MasterDataPeer.GetMasterData().GuildMoodTypeTable = UnityEngine.ScriptableObject.CreateInstance<GuildMoodTypeTable>();
            main.UserInfo.UserId = 5;
            main.UserInfo.Guild = new CpGroupInfo { user_group_id = 77, authority_level = 2 };
            var detail = new GroupDetailResponse { user_group_id = 77, name = "Knights", own_authority_level = 2, member_list = { new GroupMember { user_id = 5, user_name = "me", authority_level = 2 } } };
            detail.member_list.AddRange(members);
            Chopin.Player.GameStart.GameApi.On<GroupDetailRequest, GroupDetailResponse>(r => detail);
            main.StartScene("GuildDetail", new GuildDetailScene.SceneStartParameter { guild_id = 77, group_type = 1 });
            GuildDetailScene scene = null;
            Pump(() => (scene = main.TopScene as GuildDetailScene) != null && scene.GuildDetail != null && scene.GuildDetail.IsOpened);
            return scene;
        }

        // Guild: the leader opens the members' management from the detail of the own guild; the
        // popup lists the members of the guild's detail and the applicants of the member list
        // answer, and approving an applicant sends the applicant's id and moves it to the members.
        [Fact]
        public void GuildLeaderApprovesAnApplicantFromTheManagement()
        {
            try
            {
                var scene = OpenOwnGuildManagement(new GroupMember { user_id = 12, user_name = "rin" });
                var api = Chopin.Player.GameStart.GameApi;
                api.On<GroupMembersListRequest, GroupMembersListResponse>(r => new GroupMembersListResponse { user_group_id = 77, max_member_cnt = 30,
                    approval_list = { new GroupApplicant { user_id = 21, user_name = "newbie" } } });
                api.On<GroupJoinAllowRequest, GroupJoinAllowResponse>(r => new GroupJoinAllowResponse());
                Part<UnityEngine.UI.Button>(scene.GuildDetail, "lsdp_memberconf_btn").onClick.Invoke();
                Pump(() => scene.GuildManagement != null && Field(scene.GuildManagement, "EventCallback") != null);
                var popup = scene.GuildManagement;
                Assert.Equal(77, ((GroupMembersListRequest)api.Requests.Find(r => r is GroupMembersListRequest)).user_group_id);
                Assert.Equal((2, 1), (popup.GetMemberCount(GuildManagementPopup.Tab.MEMBER_LIST), popup.GetMemberCount(GuildManagementPopup.Tab.WAIT_CONFIRM_LIST)));
                Assert.Equal("rin", popup.GetMember(GuildManagementPopup.Tab.MEMBER_LIST, 12).user_name);

                // the applicants' tab, its cell of the applicant tapped, then the approve button
                ((UnityEngine.UI.Toggle)Field(Field(popup, "main_components_"), "lsmcp_btn_appuserlist")).isOn = true;
                var cell = new UnityEngine.GameObject("applicant").AddComponent<PlayerSummary>();
                cell.info_ = new FollowerInfo { UserId = 21, UserName = "newbie" };
                typeof(GuildManagementPopup).GetField("select_member_user_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(popup, cell);
                typeof(GuildManagementPopup).GetMethod("SetupConfirmUI", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(popup, null);
                ((UnityEngine.UI.Button)Field(Field(popup, "wait_confirm_components_"), "lsmcp_c2_action_btn_1")).onClick.Invoke();
                Pump(() => popup.GetMemberCount(GuildManagementPopup.Tab.WAIT_CONFIRM_LIST) == 0);
                var sent = (GroupJoinAllowRequest)api.Requests.Find(r => r is GroupJoinAllowRequest);
                Assert.Equal((77, 21L, 1), (sent.user_group_id, sent.user_id, sent.group_type));
                Assert.Equal("newbie", popup.GetMember(GuildManagementPopup.Tab.MEMBER_LIST, 21).user_name);
                Assert.Equal(3, popup.GetMemberCount(GuildManagementPopup.Tab.MEMBER_LIST));
            }
            finally
            {
                StopGame();
            }
        }

        // Guild: the leader taps a member in the management, then the list reuses that member's row
        // for another member; the kick button no longer acts, so the other member is not kicked.
        [Fact]
        public void GuildMemberRowReusedForAnotherMemberIsNoLongerSelected()
        {
            try
            {
                var scene = OpenOwnGuildManagement(new GroupMember { user_id = 12, user_name = "rin" }, new GroupMember { user_id = 13, user_name = "ken" });
                Chopin.Player.GameStart.GameApi.On<GroupMembersListRequest, GroupMembersListResponse>(r => new GroupMembersListResponse { user_group_id = 77, max_member_cnt = 30 });
                Part<UnityEngine.UI.Button>(scene.GuildDetail, "lsdp_memberconf_btn").onClick.Invoke();
                Pump(() => scene.GuildManagement != null && Field(scene.GuildManagement, "scroll_list_") != null);
                var popup = scene.GuildManagement;
                var list = (CpDynamicScrollRectRecycle)Field(popup, "scroll_list_");
                // the list gets rows of a member summary with its three guild rank icons, and the
                // popup's events are recorded
                var row_prefab = UnityEngine.Resources.Load<UnityEngine.GameObject>("UI/Common/PlayerSummary");
                foreach (var icon in new[] { "leader", "sub", "member" }) row_prefab.transform.Find("guild_icon_var/" + icon);
                typeof(CpDynamicScrollRectRecycle).GetField("cell_prefab_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(list, row_prefab);
                popup.RedrawList();
                var kicked = new List<long>();
                typeof(GuildManagementPopup).GetField("EventCallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(popup,
                    (Action<GuildManagementPopup.EventId, PlayerSummary, long>)((id, sum, value) => { if (id == GuildManagementPopup.EventId.Kick_Player) kicked.Add(sum.info_.UserId); }));

                // rin's row is tapped, which enables the kick button
                PlayerSummary row = null;
                list.TraverseCells(c => { var s = c.GetComponent<PlayerSummary>(); if (s.info_ != null && s.info_.UserId == 12) row = s; });
                row.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                var kick = (UnityEngine.UI.Button)Field(Field(popup, "member_components_"), "lsmcp_action_btn_3");
                Assert.True(kick.interactable);

                // the row is reused for ken, then the kick button is pressed
                row.GetComponent<CpScrollRectRecycleCellBase>().DataIndex = 2;
                list.RepaintAllCell();
                Assert.Equal(13, row.info_.UserId);
                kick.onClick.Invoke();
                Assert.Empty(kicked);
            }
            finally
            {
                StopGame();
            }
        }

        // Parties: the party list popup, given a callback for scrolling down, calls it when the player holds the
        // list pulled up past its last party (the caller's request for the next parties).
        [Fact]
        public void PartyListPulledPastItsLastPartyAsksForMore()
        {
            UnityEngine.EngineHost.Reset();
            // the popup's parts, and its list's viewport
            var ui = new UnityEngine.GameObject("PartyTop");
            foreach (string name in new[] { "btn_new", "btn_close", "btn_sort", "btn_updown", "btn_help" })
                new UnityEngine.GameObject(name).AddComponent<UnityEngine.UI.Button>().transform.SetParent(ui.transform, false);
            foreach (string name in new[] { "MyPartyCell", "tximg_label_up_var", "tximg_label_down_var" })
                new UnityEngine.GameObject(name).transform.SetParent(ui.transform, false);
            ui.transform.Find("MyPartyCell").gameObject.AddComponent<PartyListCell>();
            var table = new UnityEngine.GameObject("TableView").AddComponent<UnityEngine.RectTransform>();
            table.sizeDelta = new UnityEngine.Vector2(400f, 600f);
            table.SetParent(ui.transform, false);
            var popup = ui.AddComponent<PartyTopPopup>();
            // a party row as the party scene's prefab holds it
            var cell = UnityEngine.Resources.Load<UnityEngine.GameObject>("UI/Party/PartyListCell");
            cell.AddComponent<UnityEngine.RectTransform>().sizeDelta = new UnityEngine.Vector2(400f, 80f);
            cell.GetComponent<UnityEngine.UI.Button>();
            cell.GetComponent<PartyListCell>();
            int asked = 0;
            popup.SetList(new List<GroupSummary> { new GroupSummary { user_group_id = 3, name = "Wind" } }, cell, () => asked++, go => { });
            Pump(() => Field(popup, "scroll_list_") != null);
            popup.AddPartyCell(1);

            // the list dragged up past its end and held there
            var list = (CpDynamicScrollRectRecycle)Field(popup, "scroll_list_");
            list.ScrollRect.content.anchoredPosition = new UnityEngine.Vector2(0f, 100f);
            list.OnDrag(new UnityEngine.EventSystems.PointerEventData(null));
            UnityEngine.EngineHost.RunFrames(45);
            Assert.Equal(1, asked);
            UnityEngine.EngineHost.Reset();
        }

        // Parties: the leader (user 5) of party 33 opens its detail, hands the leadership to a member
        // and confirms; the server is asked to make that member the leader.
        [Fact]
        public void PartyLeaderHandsTheLeadershipToAMember()
        {
            try
            {
                var main = StartGame();
                var api = Chopin.Player.GameStart.GameApi;
                main.UserInfo.UserId = 5;
                main.UserInfo.Party = new CpGroupInfo { user_group_id = 33, authority_level = 2 };
                var member = new GroupMember { user_id = 12, user_name = "rin" };
                api.On<GroupInfoRequest, GroupInfoResponse>(r => new GroupInfoResponse { party_list = { new GroupInfo { user_group_id = 33, name = "Wind", authority_level = 2 } } });
                api.On<GroupDetailRequest, GroupDetailResponse>(r => new GroupDetailResponse { user_group_id = 33, name = "Wind", own_authority_level = 2,
                    leader = new Map155_leader { user_id = 5, name = "me" }, member_list = { new GroupMember { user_id = 5, user_name = "me" }, member } });
                api.On<GroupChangeAuthorityRequest, GroupChangeAuthorityResponse>(r => new GroupChangeAuthorityResponse());
                main.StartScene("Party", new PartyScene.SceneStartParameter { direct_open = true, open_group_id = 33 });
                PartyScene scene = null;
                Pump(() => (scene = main.TopScene as PartyScene) != null && scene.party_detail_popup_ != null && Field(scene.party_detail_popup_, "party_detail_info_") != null);

                // the popup's transfer button with rin selected, then OK on the confirmation
                scene.party_detail_popup_.OnTransferLeaderCallback(member);
                CpCommonPopS2Btn confirm = null;
                Pump(() => (confirm = Array.Find(UnityEngine.Object.FindObjectsOfType<CpCommonPopS2Btn>(), p => p.IsOpened)) != null);
                Array.Find(confirm.GetComponentsInChildren<UnityEngine.UI.Button>(true), b => b.name == "btn_ok_var").onClick.Invoke();
                Pump(() => api.Requests.Exists(r => r is GroupChangeAuthorityRequest));
                var sent = (GroupChangeAuthorityRequest)api.Requests.Find(r => r is GroupChangeAuthorityRequest);
                Assert.Equal((33, 12L, (int)PartyDefine.Authority.LEADER), (sent.user_group_id, sent.user_id, sent.authority_level));
            }
            finally
            {
                StopGame();
            }
        }

        // The guild search terms popup opened on earlier terms hands those terms on when search is
        // pressed without touching a toggle.
        [Fact]
        public void GuildSearchTermsKeepTheTermsTheyWereOpenedWith()
        {
            var popup = new UnityEngine.GameObject("terms").AddComponent<SearchGuildTermsPopup>();
            new UnityEngine.GameObject("lsl_search_btn").AddComponent<UnityEngine.UI.InputField>().transform.SetParent(popup.transform, false);
            foreach (string name in new[] { "join_type_0", "join_type_1", "join_type_2", "join_type_3", "mood_type_0", "mood_type_1", "mood_type_2", "mood_type_3" })
                new UnityEngine.GameObject(name).AddComponent<UnityEngine.UI.Toggle>().transform.SetParent(popup.transform, false);
            foreach (string name in new[] { "lsc_win_btn_yes", "lsc_win_btn_no" })
                new UnityEngine.GameObject(name).AddComponent<UnityEngine.UI.Button>().transform.SetParent(popup.transform, false);
            GuildScene.GuildInfo searched = null;

            popup.Setup(null, new GuildScene.GuildInfo { name = "union", mood = (int)GuildScene.MoodType.HARD, join = (int)GuildScene.JoinType.OPEN }, terms => searched = terms);
            ((UnityEngine.UI.Button)Field(Field(popup, "components_"), "lsc_win_btn_yes")).onClick.Invoke();

            Assert.Equal(("union", (int)GuildScene.MoodType.HARD, (int)GuildScene.JoinType.OPEN), (searched.name, searched.mood, searched.join));
            UnityEngine.Object.Destroy(popup.gameObject);
        }
    }
}

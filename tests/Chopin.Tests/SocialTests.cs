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
    }
}

/*
 * Tests the client network layer, the message pack codecs, and the components driven by the engine
 * loop. The CpVrmpTcpPeer tests talk to a local Chopin.GameServer over TCP. They pump Update until
 * a condition holds or five seconds pass. One test routes the traffic through a proxy that splits
 * each answer into pieces. The codec tests round-trip requests and dictionaries through
 * NpMessagePack, CpInazumaMsgPack and CpRabbitPack, including small, wider and negative integers.
 * NetworkEngineTests resets the engine host before each test and advances it with
 * EngineHost.Frame. That drives the decompresser, the Photon room flow, the WebAPI error popups,
 * saving and loading local data, and the web downloader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Network;
using Valvador.MessagePack;
using Xunit;

namespace Chopin.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Every GameServer built in this class is given this key.
        /// </summary>
        const string kHmacKey = "YOUR_HMAC_SECRET_KEY_PLACEHOLDER";

        /// <summary>
        /// Records each state change and each response in the order they are reported. Tests read
        /// the lists after Pump returns.
        /// </summary>
        sealed class PeerListener : ICpWebApiPeerListener
        {
            public readonly List<CpWebApiPeerState> States = new List<CpWebApiPeerState>();
            public readonly List<CpWebApiCommand> Responses = new List<CpWebApiCommand>();
            public void OnStateChanged(CpWebApiPeerState state) { States.Add(state); }
            public void OnWebApiResponse(CpWebApiCommand response) { Responses.Add(response); }
        }

        /// <summary>
        /// Calls Update about every 5 ms until done holds or 5000 ms pass. It returns done()
        /// checked once more, so a timeout gives false and the test's Assert.True fails instead of
        /// hanging.
        /// </summary>
        static bool Pump(CpVrmpTcpPeer peer, Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 5000) { peer.Update(); Thread.Sleep(5); }
            return done();
        }

        [Fact]
        public void TcpRequestGetsItsTypedResponseFromTheServer()
        {
            using (var server = new Chopin.GameServer.GameServer(kHmacKey))
            {
                // The handler ignores the command id and the parameters and returns the same
                // answer every time. Its keys must match the field names of
                // GetMaintenanceInfoResponse.
                server.Handler = (id, param) => new Dictionary<string, object> {
                    { "result", 0 }, { "description", "closed for maintenance" }, { "closeDateTime", 1700000000L } };
                var listener = new PeerListener();
                var peer = new CpVrmpTcpPeer(listener);
                // server.Url gives an address carrying the project id and the user. The login
                // assertion below checks that the server received both.
                peer.Connect(server.Url("app.chopin.main", "user1"));
                Assert.True(Pump(peer, () => peer.State == CpWebApiPeerState.Connected));

                // The returned sequence number must match the one the server logged for this
                // single request.
                uint sequence = peer.Request<GetMaintenanceInfoResponse>((byte)GetMaintenanceInfoRequest.CommandID, new GetMaintenanceInfoRequest());
                Assert.True(Pump(peer, () => listener.Responses.Count > 0));

                var command = listener.Responses[0];
                // If the assertion fails, its message shows the error code and text.
                Assert.True(command.ErrorCode == 0, command.ErrorCode + " " + command.ErrorMessage);
                Assert.Equal((byte)GetMaintenanceInfoRequest.CommandID, command.Id);
                // The answer dictionary must arrive as a typed GetMaintenanceInfoResponse, with
                // closeDateTime read as a long.
                var response = Assert.IsType<GetMaintenanceInfoResponse>(command.Parameter);
                Assert.Equal("closed for maintenance", response.description);
                Assert.Equal(1700000000L, response.closeDateTime);
                Assert.Equal(("app.chopin.main", "user1"), server.Logins[0]);
                // Exactly one request was logged: this command id with this sequence.
                Assert.Equal(new[] { ((byte)GetMaintenanceInfoRequest.CommandID, sequence) }, server.Requests);
                peer.Disconnect();
            }
        }

        [Fact]
        public void RefusedConnectionEndsDisconnectedWithTheSocketErrorCode()
        {
            // Binding to port 0 gets a free port from the OS. Stopping the listener at once leaves
            // nothing listening there, so the connection is refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var listener = new PeerListener();
            var peer = new CpVrmpTcpPeer(listener);
            peer.Connect(string.Format("tcp://127.0.0.1:{0}/?projectid=app&me=user1", port));
            Assert.True(Pump(peer, () => listener.States.Contains(CpWebApiPeerState.Disconnected)));
            // The exact list shows the peer went from Connecting straight to Disconnected and
            // never reported Connected.
            Assert.Equal(new[] { CpWebApiPeerState.Connecting, CpWebApiPeerState.Disconnected }, listener.States);
            Assert.Equal(CpWebApiErrorCode.ConnectSocketException, peer.DisConnectErrorCode);
        }

        // Stands between the client and the server. It passes the login answer whole, then hands
        // each later answer over in three pieces (part of the header, the rest of it, the body)
        // with a pause between them, as a slow network may.
        static int SplittingProxy(int server_port)
        {
            // Port 0 lets the OS choose the proxy's port, and the caller receives it.
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            new Thread(() =>
            {
                try
                {
                    // Only one client is accepted. The server connection opens only after that
                    // client arrives.
                    using (var client = proxy.AcceptTcpClient())
                    using (var server = new TcpClient("127.0.0.1", server_port))
                    {
                        // NoDelay sends each small write at once instead of letting Nagle's
                        // algorithm merge it with the next piece, so the client really sees the
                        // pieces apart.
                        client.NoDelay = true;
                        // to_server is the client's stream and from_server is the server's stream,
                        // whatever their names say.
                        var to_server = client.GetStream();
                        var from_server = server.GetStream();
                        // A background thread copies the client-to-server direction unchanged. Its
                        // exception when either socket closes is swallowed.
                        new Thread(() => { try { to_server.CopyTo(from_server); } catch (Exception) { } }) { IsBackground = true }.Start();
                        var buffer = new byte[65536];
                        bool login_answered = false;
                        int read;
                        // The loop ends when the server closes its side and Read returns 0.
                        while ((read = from_server.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            // The first read, and any read of 10 bytes or less, goes through
                            // whole. Larger reads are split.
                            if (!login_answered || read <= 10) { to_server.Write(buffer, 0, read); login_answered = true; continue; }
                            // A 30-byte read goes out as 4 bytes, then 6 bytes, then 20 bytes,
                            // with 150 ms pauses between them.
                            to_server.Write(buffer, 0, 4); Thread.Sleep(150);
                            to_server.Write(buffer, 4, 6); Thread.Sleep(150);
                            to_server.Write(buffer, 10, read - 10);
                        }
                    }
                }
                catch (Exception) { }
                finally { proxy.Stop(); }
            }) { IsBackground = true }.Start();
            // The port is returned while the thread is still waiting for the client.
            return ((IPEndPoint)proxy.LocalEndpoint).Port;
        }

        [Fact]
        public void TcpResponseArrivingInPiecesIsStillRead()
        {
            using (var server = new Chopin.GameServer.GameServer(kHmacKey))
            {
                server.Handler = (id, param) => new Dictionary<string, object> {
                    { "result", 0 }, { "description", "closed for maintenance" }, { "closeDateTime", 1700000000L } };
                var listener = new PeerListener();
                var peer = new CpVrmpTcpPeer(listener);
                // The peer connects to the proxy's port, and the proxy forwards to server.Port.
                peer.Connect(string.Format("tcp://127.0.0.1:{0}/?projectid=app.chopin.main&me=user1", SplittingProxy(server.Port)));
                Assert.True(Pump(peer, () => peer.State == CpWebApiPeerState.Connected));

                peer.Request<GetMaintenanceInfoResponse>((byte)GetMaintenanceInfoRequest.CommandID, new GetMaintenanceInfoRequest());
                // The two 150 ms pauses fit well within Pump's 5000 ms limit.
                Assert.True(Pump(peer, () => listener.Responses.Count > 0));

                var command = listener.Responses[0];
                Assert.True(command.ErrorCode == 0, command.ErrorCode + " " + command.ErrorMessage);
                var response = Assert.IsType<GetMaintenanceInfoResponse>(command.Parameter);
                Assert.Equal("closed for maintenance", response.description);
                peer.Disconnect();
            }
        }

        /// <summary>
        /// Built fresh on each call, so the expected value and the packed one are separate objects.
        /// 300 lies outside the one-byte positive fixint range (0 to 127), -7 is a negative fixint,
        /// and one list is empty.
        /// </summary>
        static GetPresentsRequest SampleRequest()
        {
            var request = new GetPresentsRequest();
            request.commandkey = "12345";
            request.UserPresentBoxIdList = new List<int> { 1, 300, -7 };
            request.clientContainerIdList = new List<int>();
            return request;
        }

        /// <summary>
        /// Assert.Equal compares the lists element by element, so both order and values must match.
        /// </summary>
        static void AssertSameRequest(GetPresentsRequest expected, GetPresentsRequest actual)
        {
            Assert.Equal(expected.commandkey, actual.commandkey);
            Assert.Equal(expected.UserPresentBoxIdList, actual.UserPresentBoxIdList);
            Assert.Equal(expected.clientContainerIdList, actual.clientContainerIdList);
        }

        [Fact]
        public void NpMessagePackPacksARequestAndUnpacksAnEqualOne()
        {
            var packer = new NpMessagePack();
            var stream = new MemoryStream();
            packer.Pack(SampleRequest(), stream);
            AssertSameRequest(SampleRequest(), packer.Unpack<GetPresentsRequest>(stream.ToArray()));
        }

        [Fact]
        public void NpMessagePackUnpacksADictionaryOfIntsHoldingSmallValues()
        {
            var packer = new NpMessagePack();
            // 1 packs as a fixint and 300 as a 16-bit integer. Both must unpack as int.
            var table = new Dictionary<string, int> { { "one", 1 }, { "many", 300 } };
            var stream = new MemoryStream();
            packer.Pack(table, stream);
            Assert.Equal(table, packer.Unpack<Dictionary<string, int>>(stream.ToArray()));
        }

        [Fact]
        public void NpMessagePackUnpacksShortStringsOfAStandardEncoder()
        {
            // {"a": "bc", "d": 1} as any encoder writes it: fixmap, fixstr keys and value, fixint.
            var bytes = new byte[] { 0x82, 0xa1, (byte)'a', 0xa2, (byte)'b', (byte)'c', 0xa1, (byte)'d', 0x01 };
            var table = new NpMessagePack().Unpack<Dictionary<string, object>>(bytes);
            Assert.Equal("bc", table["a"]);
            // Convert.ToInt32 accepts any integer type the unpacker chooses for the value 1.
            Assert.Equal(1, Convert.ToInt32(table["d"]));
        }

        [Fact]
        public void InazumaMsgPackAndRabbitPackPackARequestAndUnpackAnEqualOne()
        {
            var stream = new MemoryStream();
            CpInazumaMsgPack.Pack(SampleRequest(), stream);
            AssertSameRequest(SampleRequest(), CpInazumaMsgPack.Unpack<GetPresentsRequest>(stream.ToArray()));
            // CpRabbitPack is checked with its own Serialize, not through a stream.
            AssertSameRequest(SampleRequest(), CpRabbitPack.Deserialize<GetPresentsRequest>(CpRabbitPack.Serialize(SampleRequest())));
        }

        // Local data whose first sort setting is null, packed in the map mode the program packs with: the null record
        // is read as null and the fields after it keep their values.
        [Fact]
        public void InazumaMsgPackUnpacksTheFieldsAfterANullRecord()
        {
            var stream = new MemoryStream();
            // Every other field keeps the value a new CpLocalData starts with.
            CpInazumaMsgPack.Pack(new CpLocalData { SortSt1 = null, FieldAutoMode = true }, stream);
            var loaded = CpInazumaMsgPack.Unpack<CpLocalData>(stream.ToArray());

            Assert.Null(loaded.SortSt1);
            // SortSt2, which follows the null record, must still be read as an object.
            Assert.NotNull(loaded.SortSt2);
            Assert.True(loaded.FieldAutoMode);
        }

        [Fact]
        public void InazumaMsgPackUnpacksADictionaryOfIntsHoldingSmallAndNegativeValues()
        {
            // -1 is a negative fixint, so this covers a case the NpMessagePack test does not.
            var table = new Dictionary<string, int> { { "down", -1 }, { "one", 1 }, { "many", 300 } };
            var stream = new MemoryStream();
            CpInazumaMsgPack.Pack(table, stream);
            Assert.Equal(table, CpInazumaMsgPack.Unpack<Dictionary<string, int>>(stream.ToArray()));
        }
    }
}

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class NetworkEngineTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the engine host is reset before every
        /// test.
        /// </summary>
        public NetworkEngineTests()
        {
            UnityEngine.EngineHost.Reset();
        }

        /// <summary>
        /// Records the path or the error, plus the user data. Either callback sets UserData, so
        /// Download treats a non-null UserData as finished.
        /// </summary>
        sealed class DownloadListener : SELLEVIK.Chopin.Network.ICpWebDownloaderListener
        {
            public string CompletedPath;
            public System.Exception Error;
            public object UserData;
            public void OnWebDownloadComplete(string file_path, object user_data) { CompletedPath = file_path; UserData = user_data; }
            public void OnWebDownloadError(System.Exception error_exception, object user_data) { Error = error_exception; UserData = user_data; }
        }

        /// <summary>
        /// Download must accept the request (return true). Frames then run, with 5 ms sleeps, until
        /// a callback fires or 5000 ms pass. The user data must come back unchanged.
        /// </summary>
        static DownloadListener Download(SELLEVIK.Chopin.Network.CpWebDownloader downloader, string url, string path)
        {
            var listener = new DownloadListener();
            Assert.True(downloader.Download(url, path, "user data", listener));
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (listener.UserData == null && clock.ElapsedMilliseconds < 5000)
            {
                UnityEngine.EngineHost.Frame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.Equal("user data", listener.UserData);
            return listener;
        }

        /// <summary>
        /// Runs frames with no sleep until done holds or 5000 ms pass. It returns nothing, so
        /// callers assert the condition afterwards.
        /// </summary>
        static void RunFramesUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 5000) UnityEngine.EngineHost.Frame();
        }

        /// <summary>
        /// Writes a one-entry zip at dir/name and returns its path. The entry stream is disposed
        /// before the archive, so the content is written before the archive is finalized.
        /// </summary>
        static string Zip(string dir, string name, string entry, byte[] content)
        {
            string path = Path.Combine(dir, name);
            using (var zip = System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Create))
            using (var stream = zip.CreateEntry(entry).Open())
            {
                stream.Write(content, 0, content.Length);
            }
            return path;
        }

        // An archive whose file sits in a folder it holds no entry for ends in the error callback, and the
        // archive queued after it is still unpacked.
        [Fact]
        public void DecompresserReportsAnArchiveItCannotUnpackAndGoesOnWithTheNext()
        {
            // A unique folder under temp holds both archives and their output. The finally block
            // removes the folder recursively.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var decompresser = new UnityEngine.GameObject("decompresser").AddComponent<CpThreadedDecompresser>();
                decompresser.Initialize(null, dir, false);
                var results = new List<(List<string> files, CpThreadedDecompresser.CpErrorType error)>();
                // The entry sub/a.bin has no entry for sub/. The callbacks append in finishing
                // order, so results[0] belongs to a.zip.
                decompresser.StartDecompress(Zip(dir, "a.zip", "sub/a.bin", new byte[] { 1, 2 }), p => { }, (files, error, message) => results.Add((files, error)));
                decompresser.StartDecompress(Zip(dir, "b.zip", "b.bin", new byte[] { 3, 4, 5 }), p => { }, (files, error, message) => results.Add((files, error)));

                RunFramesUntil(() => results.Count == 2);

                Assert.Equal(2, results.Count);
                Assert.Null(results[0].files);
                Assert.Equal(CpThreadedDecompresser.CpErrorType.Error, results[0].error);
                Assert.Equal(CpThreadedDecompresser.CpErrorType.None, results[1].error);
                // The result paths are built from dir with a '/' separator, which shows the output
                // goes into dir.
                Assert.Equal(new[] { dir + "/b.bin" }, results[1].files);
                Assert.Equal(new byte[] { 3, 4, 5 }, File.ReadAllBytes(dir + "/b.bin"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // The field's connect (PhotonRxStream) creates the map's first room when there is none to
        // join; another player's event then reaches the field's event handler.
        [Fact]
        public void FieldJoinsARoomAndGetsTheEventAnotherPlayerSends()
        {
            PhotonServer.Reset();
            var host = new UnityEngine.GameObject("photon");
            var stream = host.AddComponent<PhotonRxStream>();
            var pun_events = host.AddComponent<CpFieldPunEvents>();
            // RegisterEvent runs before any event is raised, so the subject gets every event from
            // here on.
            pun_events.RegisterEvent();
            var received = new List<CpFieldPunEvents.EventCode>();
            UniRx.ObservableExtensions.Subscribe(pun_events.Subject, received.Add);

            bool joined = false;
            Exception error = null;
            // FromCoroutine wraps the connect coroutine. Completion sets joined and a failure
            // records the error, so the wait below ends either way.
            UniRx.ObservableExtensions.Subscribe(
                UniRx.Observable.FromCoroutine<string>(observer => stream.ConnectAndJoinCoroutine(observer, "map1", 4)),
                _ => { }, e => error = e, () => joined = true);
            RunFramesUntil(() => joined || error != null);
            Assert.Null(error);
            // A map with no room gets the name map1_1000 for its first room.
            Assert.Equal("map1_1000", PhotonNetwork.room.Name);

            var other = PhotonServer.JoinRemote("map1_1000", "20");
            var sent = new CpPhotonServerRequest.GenericEventResponse { PlayerId = other.ID, EventId = 3, EventNumber = 7, EventText = "hello" };
            // Event 15 is raised by the remote player with Receivers = Others. The remote player
            // does not receive it, and the local player does.
            PhotonServer.RaiseEvent(other, 15, CpPhotonServerRequest.ClassToPack(sent), new RaiseEventOptions { Receivers = ExitGames.Client.Photon.ReceiverGroup.Others });
            RunFramesUntil(() => received.Count > 0);

            var generic = Assert.IsType<CpPhotonServerRequest.GenericEventResponse>(Assert.Single(received).content_);
            // EventNumber is compared as 7L because its field is a long.
            Assert.Equal((other.ID, 3, 7L, "hello"), (generic.PlayerId, generic.EventId, generic.EventNumber, generic.EventText));
        }

        // The reconnection and teleport scenes' manager: a missing room ends in the server's error
        // code; after leaving a room as inactive and reconnecting, ReJoinRoom returns to it.
        [Fact]
        public void PhotonManagerReportsAMissingRoomAndRejoinsTheRoomItLeft()
        {
            PhotonServer.Reset();
            // Turning off the automatic lobby join makes each lobby join counted here come from
            // the manager itself.
            PhotonNetwork.autoJoinLobby = false;
            Chopin.Player.GameStart.Start();
            var manager = UnityEngine.Object.FindObjectOfType<CpPhotonNetworkManager>();
            int lobbies = 0;
            var failures = new List<int>();
            var completed = new List<int>();
            manager.OnJoinedLobyAction += () => lobbies++;
            manager.OnJoinedRoomFailedAction += failures.Add;
            manager.OnCompleteAction += completed.Add;

            manager.StartConectionMasterForTelepo("map1", "player");
            // The room list must be updated before StartJoinRoom, which joins the room named in
            // LastRoomName.
            RunFramesUntil(() => lobbies == 1 && manager.room_list_updateed_);
            Assert.Equal("map1", PhotonNetwork.lobby.Name);
            manager.LastRoomName = "map1_1000";
            manager.StartJoinRoom();
            RunFramesUntil(() => failures.Count > 0);
            // map1_1000 does not exist yet, so the join fails and 32758 is the only failure
            // reported.
            Assert.Equal(new[] { 32758 }, failures);

            // The room is created through PhotonRxStream. completed[0] then holds the value the
            // manager reports on joining.
            manager.gameObject.AddComponent<PhotonRxStream>().JoinOrCreateRoom("map1_1000", 4, 0);
            RunFramesUntil(() => completed.Count > 0);
            // A remote player joins the room before the manager leaves it.
            PhotonServer.JoinRemote("map1_1000", "20");
            manager.Exit(null, true);
            PhotonNetwork.Disconnect();
            // Reconnection is given the map, the room left, and the value from the first join.
            manager.Reconnection("map1", "map1_1000", completed[0]);
            RunFramesUntil(() => lobbies == 2);
            Assert.Null(PhotonNetwork.room);
            // After reconnecting, the client is in the lobby but in no room. BeforeRoomName keeps
            // the room it left.
            Assert.Equal("map1_1000", manager.BeforeRoomName);

            manager.ReJoinRoom();
            RunFramesUntil(() => completed.Count > 1);
            // The second completion reports the current player's ID.
            Assert.Equal(PhotonNetwork.player.ID, completed[1]);
            Assert.Equal("map1_1000", manager.JoinRoomName);
            // The server that GameStart created is disposed only when every assertion above
            // passes.
            Chopin.Player.GameStart.GameServer.Dispose();
        }

        // The start connects the game's WebAPI handler over TCP to the server stand-in: a game client's
        // request is answered; an error answer opens the WebAPI error popup for that error.
        [Fact]
        public void StartConnectsTheWebApiAndAnErrorAnswerOpensTheErrorPopup()
        {
            Chopin.Player.GameStart.Start();
            var server = Chopin.Player.GameStart.GameServer;
            try
            {
                var handler = UnityEngine.Object.FindObjectOfType<CpWebApiHandler>();
                // Requests are sent only after the Venus client reports ready.
                RunFramesUntil(() => handler.VenusClient.IsReady);
                // The handler copies the informationId parameter back as information_id, so the 7
                // below checks that the parameter reached the server.
                server.Handler = (id, param) => new Dictionary<string, object> { { "result", 0 }, { "informationDetail",
                    new Dictionary<string, object> { { "information_id", param["informationId"] }, { "information_detail", "Servers stop at 3:00." } } } };
                InfoDetailResponse detail = null;
                new CpInfoDetailClient().DoRequest(7, 0, r => detail = r);
                RunFramesUntil(() => detail != null);
                Assert.Equal((7, "Servers stop at 3:00."), (detail.informationDetail.information_id, detail.informationDetail.information_detail));

                // From here on, every answer carries only errorCode 250.
                server.Handler = (id, param) => new Dictionary<string, object> { { "errorCode", 250 } };
                new CpInfoDetailClient().DoRequest(7, 0, r => { });
                // The popup is looked up again on each call, because it appears only after the
                // error answer arrives.
                Func<CpCommonPopS1Btn> popup = () => Array.Find(UnityEngine.Object.FindObjectsOfType<CpCommonPopS1Btn>(), p => p.name.StartsWith("ErrorPopup_250"));
                RunFramesUntil(() => popup() != null && popup().IsOpened);
                Assert.True(popup().IsOpened);
                // Error 250 selects the REBOOT error type.
                Assert.Equal(CpWebApiErrorFsm.ERROR_TYPE.REBOOT, UnityEngine.Object.FindObjectOfType<CpWebApiErrorFsm>().ErrorType);
            }
            finally
            {
                // Disposing the server in finally frees it even when an assertion fails.
                server.Dispose();
            }
        }

        // Error code 200 (the Venus TCP connection error) enters the time-out state, which opens its
        // error popup at once.
        [Fact]
        public void AnErrorAnswerWithCode200OpensTheTimeOutErrorPopup()
        {
            Chopin.Player.GameStart.Start();
            var server = Chopin.Player.GameStart.GameServer;
            try
            {
                var handler = UnityEngine.Object.FindObjectOfType<CpWebApiHandler>();
                RunFramesUntil(() => handler.VenusClient.IsReady);
                server.Handler = (id, param) => new Dictionary<string, object> { { "errorCode", 200 } };
                new CpInfoDetailClient().DoRequest(7, 0, r => { });
                Func<CpCommonPopS1Btn> popup = () => Array.Find(UnityEngine.Object.FindObjectsOfType<CpCommonPopS1Btn>(), p => p.name.StartsWith("ErrorPopup_200"));
                RunFramesUntil(() => popup() != null && popup().IsOpened);
                Assert.True(popup() != null && popup().IsOpened);
                // Error 200 selects TCP_RECONNECT.
                Assert.Equal(CpWebApiErrorFsm.ERROR_TYPE.TCP_RECONNECT, UnityEngine.Object.FindObjectOfType<CpWebApiErrorFsm>().ErrorType);
            }
            finally
            {
                server.Dispose();
            }
        }

        // The game main saves its local data to ldata.bin with CpInazumaMsgPack and a later start loads
        // an equal one; a file it cannot unpack is not loaded and the game starts from fresh local data.
        [Fact]
        public void GameMainSavesTheLocalDataAndALaterStartLoadsIt()
        {
            string path = CpGameMain.GetLocalDataPath();
            // Deleting the file first means the new CpGameMain starts with no saved data.
            File.Delete(path);
            try
            {
                var game_main = new UnityEngine.GameObject("GameMain").AddComponent<CpGameMain>();
                var data = game_main.LocalData;
                // Already true for a new game main, before any save.
                Assert.True(game_main.IsSavedLocalData);
                data.SortEqList.SortType = CpSortAndFilterInfo.SORT_TYPE.LEVEL;
                data.SortAcMaterial.OrderType = CpSortAndFilterInfo.ORDER_TYPE.ASC;
                data.ChatTemplateMessage.Add("hello");
                data.FieldAutoMode = true;
                game_main.SaveLocalData();

                // After the reset, the new CpGameMain loads the saved file.
                UnityEngine.EngineHost.Reset();
                var loaded = new UnityEngine.GameObject("GameMain").AddComponent<CpGameMain>().LocalData;
                Assert.NotSame(data, loaded);
                Assert.Equal(CpSortAndFilterInfo.SORT_TYPE.LEVEL, loaded.SortEqList.SortType);
                Assert.Equal(CpSortAndFilterInfo.ORDER_TYPE.ASC, loaded.SortAcMaterial.OrderType);
                // SortAcBase was never changed, so its default must survive the round trip.
                Assert.Equal(data.SortAcBase.SortType, loaded.SortAcBase.SortType);
                Assert.Equal(new[] { "hello" }, loaded.ChatTemplateMessage);
                Assert.True(loaded.FieldAutoMode);

                var saved = File.ReadAllBytes(path);
                // Keeping only the first half of the saved bytes makes the file unreadable.
                File.WriteAllBytes(path, saved.AsSpan(0, saved.Length / 2).ToArray());
                UnityEngine.EngineHost.Reset();
                var restarted = new UnityEngine.GameObject("GameMain").AddComponent<CpGameMain>();
                // A failed load returns false and leaves fresh local data, as the next two asserts
                // show.
                Assert.False(restarted.LoadLocalData());
                Assert.False(restarted.LocalData.FieldAutoMode);
                Assert.Empty(restarted.LocalData.ChatTemplateMessage);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void WebDownloaderFetchesAFileAndReportsAMissingOneAsItsError()
        {
            // The probe reserves a free port number and closes it again, and the HTTP listener
            // then takes that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var content = new byte[] { 1, 2, 3, 250, 251 };
            var http = new System.Net.HttpListener();
            http.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            http.Start();
            var serve = new System.Threading.Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Serves one request at a time until the listener stops.
                        var context = http.GetContext();
                        // Only /asset.bin returns content, with its length set. Every other path
                        // gets 404.
                        if (context.Request.Url.AbsolutePath == "/asset.bin")
                        {
                            context.Response.ContentLength64 = content.Length;
                            context.Response.OutputStream.Write(content, 0, content.Length);
                        }
                        else
                        {
                            context.Response.StatusCode = 404;
                        }
                        context.Response.Close();
                    }
                }
                catch (System.Net.HttpListenerException) { }
                catch (System.ObjectDisposedException) { }
            }) { IsBackground = true };
            serve.Start();
            try
            {
                var downloader = new UnityEngine.GameObject("downloader").AddComponent<SELLEVIK.Chopin.Network.CpWebDownloader>();
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
                string url = string.Format("http://127.0.0.1:{0}/", port);

                // The downloader reports the path it was given and writes the served bytes to it.
                var found = Download(downloader, url + "asset.bin", path);
                Assert.Null(found.Error);
                Assert.Equal(path, found.CompletedPath);
                Assert.Equal(content, System.IO.File.ReadAllBytes(path));
                System.IO.File.Delete(path);

                var missing = Download(downloader, url + "missing.bin", path + ".missing");
                Assert.Null(missing.CompletedPath);
                var error = Assert.IsType<System.Net.WebException>(missing.Error);
                // The 404 reaches the error callback as a WebException whose Response carries the
                // status code.
                Assert.Equal(System.Net.HttpStatusCode.NotFound, ((System.Net.HttpWebResponse)error.Response).StatusCode);
                System.IO.File.Delete(path + ".missing");
            }
            finally
            {
                // Stopping the listener also ends the serving thread through the exception it then
                // throws.
                http.Stop();
            }
        }
    }
}

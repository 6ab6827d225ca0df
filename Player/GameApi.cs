// Stand-in for the game's HTTP game API (GenericClient -> CpWWWLoader -> GenericClientSettings.GameApiURL), typed:
// the transport of stubs/GameServer (GameApiServer) with the game's request and response classes. Not rebuilt: each
// request is read as the request class of its command; the answer is the one set for that command (On), else the
// command's response class with its defaults. Beside it, the endpoints the login reaches first: the game's init
// (/ctrldispatcher, which names this address as the game API, the asset server and the sign-in service), the sign-in
// service (/bridge/session: a session and a shared key, which this server then accepts) and the clock (/cgi-bin/json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using SELLEVIK.Chopin;
using Valvador.MessagePack;

namespace Chopin.Player
{
    public sealed class GameApi : IDisposable
    {
        // The client packs its request as {key, param}.
        class Envelope<T> { public string key; public T param; }

        // A few commands share an id (the link shell and group lists, ...): the request class of such an id is the
        // one its answer is set for, else the first by name.
        static Dictionary<int, Type> all_request_types_;
        readonly Dictionary<int, Type> request_types_;
        readonly Dictionary<int, Func<RequestBase, ResponseBase>> answers_ = new Dictionary<int, Func<RequestBase, ResponseBase>>();

        public Chopin.GameServer.GameApiServer Server { get; }

        /// <summary>Every request read, in order.</summary>
        public List<RequestBase> Requests { get; } = new List<RequestBase>();

        public string Url { get { return Server.Url; } }

        /// <summary>What the game's init answers (result 0: in service).</summary>
        public GameInitResponseDetail GameInit { get; }

        /// <param name="port">0 takes any free port</param>
        public GameApi(int port = 0)
        {
            if (all_request_types_ == null)
            {
                all_request_types_ = typeof(RequestBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(RequestBase)) && !t.IsAbstract)
                    .GroupBy(t => ((RequestBase)RuntimeHelpers.GetUninitializedObject(t)).GetCommandID())
                    .ToDictionary(g => g.Key, g => g.OrderBy(t => t.FullName).First());
            }
            request_types_ = new Dictionary<int, Type>(all_request_types_);
            Server = new Chopin.GameServer.GameApiServer(new[] { GenericClientSettings.kFixedSecurityKey }, port);
            Server.Handler = Answer;
            GameInit = new GameInitResponseDetail { asset_server_domain = Url, session_url = Url + "bridge/session", register_url = Url + "bridge/register",
                takeover_url = Url + "bridge/takeover", forum_url = Url + "forum", https_url = Url };
            Server.Routes["/ctrldispatcher"] = body => AnswerGameInit();
            Server.Routes["/bridge/session"] = body =>
            {
                string key = Guid.NewGuid().ToString("N");
                lock (Server.Keys) { Server.Keys.Add(key); }
                return Encoding.UTF8.GetBytes("{\"nativeSessionId\":\"" + Guid.NewGuid().ToString("N") + "\",\"sharedSecurityKey\":\"" + key + "\"}");
            };
            Server.Routes["/cgi-bin/json"] = body => Encoding.UTF8.GetBytes("{\"st\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}");
        }

        // Signed as the client checks it (CpGameInitClient's own hash of the detail).
        byte[] AnswerGameInit()
        {
            GameInit.server_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var client = new CpGameInitClient();
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var fields = typeof(CpGameInitClient).GetMethod("ConvertToStringDictionary", flags).Invoke(client, new object[] { GameInit });
            var key = (string)typeof(CpGameInitClient).GetMethod("CreateHash", flags).Invoke(client, new[] { fields });
            return SELLEVIK.Chopin.Core.CpRabbitPack.Serialize(new GameInitResponse { key = key, response = GameInit });
        }

        /// <summary>Sets the answer to the command of TReq.</summary>
        public void On<TReq, TRes>(Func<TReq, TRes> answer) where TReq : RequestBase, new() where TRes : ResponseBase
        {
            int command = new TReq().GetCommandID();
            lock (answers_)
            {
                request_types_[command] = typeof(TReq);
                answers_[command] = r => answer((TReq)r);
            }
        }

        byte[] Answer(int command, byte[] body)
        {
            Type type;
            lock (answers_) { type = request_types_[command]; }
            var envelope = new NpMessagePack().Unpack(body, typeof(Envelope<>).MakeGenericType(type));
            var request = (RequestBase)envelope.GetType().GetField("param").GetValue(envelope);
            lock (Requests) { Requests.Add(request); }
            Func<RequestBase, ResponseBase> answer;
            lock (answers_) { answers_.TryGetValue(command, out answer); }
            var response = answer != null ? answer(request)
                : (ResponseBase)Activator.CreateInstance(type.Assembly.GetType(type.FullName.Substring(0, type.FullName.Length - "Request".Length) + "Response"));
            var packed = new MemoryStream();
            new NpMessagePack().Pack(response, packed);
            return packed.ToArray();
        }

        /// <summary>Points GenericClient at this endpoint, with the loader and clock it finds in the scene (made when none is).</summary>
        public void Connect()
        {
            if (UnityEngine.Object.FindObjectOfType<CpWWWLoader>() == null) new UnityEngine.GameObject("www").AddComponent<CpWWWLoader>();
            if (UnityEngine.Object.FindObjectOfType<CpServerTimeUpdater>() == null) new UnityEngine.GameObject("time").AddComponent<CpServerTimeUpdater>();
            GenericClientSettings.Initialize();
            GenericClientSettings.GameApiURL = Url;
            GenericClientSettings.UserID = "1";
        }

        public void Dispose() { Server.Dispose(); }
    }
}

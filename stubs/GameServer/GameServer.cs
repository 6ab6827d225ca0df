// Stand-in for the game's server that the client reaches over TCP (CpVrmpTcpSocket, CpVrmpTcpProtocol).
// Not rebuilt: it listens on 127.0.0.1, accepts the "login" frame, answers pings, and answers each framed
// request with a response for the same command, signed the way the client checks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MessagePack;
using MessagePack.Resolvers;

namespace Chopin.GameServer
{
    public sealed class GameServer : IDisposable
    {
        const int kHeaderSize = 10;
        const byte kTypeMsgPack = 0x01, kTypePing = 0xFF, kTypePong = 0xFE;
        static readonly MessagePackSerializerOptions kOptions = ContractlessStandardResolver.Options;

        readonly TcpListener listener_;
        readonly byte[] key_;
        readonly List<TcpClient> clients_ = new List<TcpClient>();

        /// <summary>Answers a request: command id and the request's param map give the response's fields.</summary>
        public Func<byte, IDictionary<object, object>, IDictionary<string, object>> Handler { get; set; }

        /// <summary>Every request read, in order: command id and the sequence id the client sent.</summary>
        public List<(byte Command, uint Sequence)> Requests { get; } = new List<(byte, uint)>();

        /// <summary>The login contents read: project id, user id.</summary>
        public List<(string ProjectId, string UserId)> Logins { get; } = new List<(string, string)>();

        public int Port { get; }

        /// <param name="hmacKey">the key both ends sign their data with</param>
        /// <param name="port">0 takes any free port</param>
        public GameServer(string hmacKey, int port = 0)
        {
            key_ = Encoding.ASCII.GetBytes(hmacKey);
            Handler = (command, param) => new Dictionary<string, object> { { "result", 0 }, { "ts", DateTimeOffset.UtcNow.ToUnixTimeSeconds() } };
            listener_ = new TcpListener(IPAddress.Loopback, port);
            listener_.Start();
            Port = ((IPEndPoint)listener_.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" }.Start();
        }

        /// <summary>The address the client connects to.</summary>
        public string Url(string projectId, string userId)
        {
            return string.Format("tcp://127.0.0.1:{0}/?projectid={1}&me={2}", Port, projectId, userId);
        }

        void AcceptLoop()
        {
            try {
                while (true) {
                    var client = listener_.AcceptTcpClient();
                    lock (clients_) { clients_.Add(client); }
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer client" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { } // stopped (Dispose) between two accepts
        }

        void Serve(TcpClient client)
        {
            try {
                using (client) {
                    var stream = client.GetStream();
                    var header = new byte[kHeaderSize];
                    while (ReadExactly(stream, header)) {
                        int size = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0)) - kHeaderSize;
                        var body = new byte[Math.Max(size, 0)];
                        if (!ReadExactly(stream, body)) return;
                        if (header[4] == kTypePing) { Write(stream, kTypePong, new byte[0]); continue; }
                        if (header[4] != kTypeMsgPack) continue;
                        var message = (IDictionary<object, object>)MessagePackSerializer.Deserialize<object>(body, kOptions);
                        if (!Answer(stream, message)) return;
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { } // closed (Dispose) before GetStream
            catch (ArgumentNullException) { } // closed (Dispose) during GetStream
        }

        // Returns false when the client asked to quit.
        bool Answer(Stream stream, IDictionary<object, object> message)
        {
            object command;
            message.TryGetValue("command", out command);
            if ("quit".Equals(command)) return false;
            if ("login".Equals(command)) {
                var content = (object[])message["content"];
                lock (Logins) { Logins.Add(((string)content[0], (string)content[1])); }
                Write(stream, kTypeMsgPack, MessagePackSerializer.Serialize<object>(new Dictionary<string, object> { { "result", 0 } }, kOptions));
                return true;
            }

            // {command: {ctrl: id}, content: {param: {data: base64(packed content + hash + sequence)}, ...}}
            var id = Convert.ToByte(((IDictionary<object, object>)command)["ctrl"]);
            var param = (IDictionary<object, object>)((IDictionary<object, object>)message["content"])["param"];
            var data = Convert.FromBase64String((string)param["data"]);
            uint sequence = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, data.Length - 4));
            var packed = new byte[data.Length - 68];
            Array.Copy(data, packed, packed.Length);
            var request = MessagePackSerializer.Deserialize<object>(packed, kOptions) as IDictionary<object, object>;
            lock (Requests) { Requests.Add((id, sequence)); }

            object request_param = null;
            if (request != null) request.TryGetValue("param", out request_param);
            var answer = Handler(id, request_param as IDictionary<object, object>);
            object error_code; // an answer holding "errorCode" is sent as the server's error for the command
            answer.TryGetValue("errorCode", out error_code);
            var payload = MessagePackSerializer.Serialize<object>(answer, kOptions);
            byte[] signed;
            using (var hmac = new HMACSHA512(key_)) {
                var hash = hmac.ComputeHash(payload);
                signed = new byte[payload.Length + hash.Length];
                payload.CopyTo(signed, 0);
                hash.CopyTo(signed, payload.Length);
            }
            var response = new Dictionary<string, object> {
                { "body", new Dictionary<string, object> {
                    { "command", id }, { "errorCode", error_code ?? 0 },
                    { "response", new Dictionary<string, object> { { "data", Convert.ToBase64String(signed) } } } } } };
            Write(stream, kTypeMsgPack, MessagePackSerializer.Serialize<object>(response, kOptions));
            return true;
        }

        static void Write(Stream stream, byte type, byte[] body)
        {
            var frame = new byte[kHeaderSize + body.Length];
            BitConverter.GetBytes(IPAddress.HostToNetworkOrder(frame.Length)).CopyTo(frame, 0);
            frame[4] = type;
            body.CopyTo(frame, kHeaderSize);
            lock (stream) { stream.Write(frame, 0, frame.Length); }
        }

        static bool ReadExactly(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length) {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        public void Dispose()
        {
            listener_.Stop();
            lock (clients_) { foreach (var c in clients_) c.Close(); }
        }
    }
}

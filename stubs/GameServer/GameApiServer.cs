// Stand-in for the game's HTTP game API that the client posts to (GenericClient through CpWWWLoader, at
// GenericClientSettings.GameApiURL). Not rebuilt: it listens on 127.0.0.1, reads the signed request from the form
// field "message" ({"command":{"ctrl":id},"content":{"param":{"data":base64(packed + HMAC-SHA512 + sequence)}}}),
// checks its signature with the keys it knows, hands the command id and packed request to Handler, and answers
// {"content":[{"msg":{"errorCode":0,"response":{"data":base64(packed + HMAC-SHA512)}}}]}, signed with the
// request's key. The packing is the caller's. Other paths (the game's init endpoint, sign-in, clock) answer
// through Routes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Chopin.GameServer
{
    public sealed class GameApiServer : IDisposable
    {
        const int kHashSize = 64, kSequenceSize = 4;

        readonly HttpListener http_ = new HttpListener();

        /// <summary>The keys a request may be signed with (the client's fixed key, the shared keys handed out).</summary>
        public List<string> Keys { get; } = new List<string>();

        /// <summary>Answers a request: command id and the packed request give the packed response.</summary>
        public Func<int, byte[], byte[]> Handler { get; set; }

        /// <summary>Answers to other paths: the request body gives the reply body.</summary>
        public Dictionary<string, Func<byte[], byte[]>> Routes { get; } = new Dictionary<string, Func<byte[], byte[]>>();

        public int Port { get; }

        /// <summary>The address the client posts to.</summary>
        public string Url { get { return string.Format("http://127.0.0.1:{0}/", Port); } }

        /// <param name="port">0 takes any free port</param>
        public GameApiServer(IEnumerable<string> keys, int port = 0)
        {
            Keys.AddRange(keys);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            http_.Prefixes.Add(Url);
            http_.Start();
            new Thread(Serve) { IsBackground = true, Name = "GameApiServer" }.Start();
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    var context = http_.GetContext();
                    try { Answer(context); }
                    catch (Exception e) when (!(e is HttpListenerException))
                    {
                        Console.WriteLine("game api stand-in: " + e.Message);
                        context.Response.StatusCode = 500;
                    }
                    context.Response.Close();
                }
            }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
        }

        void Answer(HttpListenerContext context)
        {
            Func<byte[], byte[]> route;
            lock (Routes) { Routes.TryGetValue(context.Request.Url.AbsolutePath, out route); }
            if (route != null)
            {
                var input = new MemoryStream();
                context.Request.InputStream.CopyTo(input);
                var output = route(input.ToArray());
                context.Response.OutputStream.Write(output, 0, output.Length);
                return;
            }
            string form = new StreamReader(context.Request.InputStream).ReadToEnd();
            string message = form.Split('&').Select(p => p.Split('=')).Where(kv => kv[0] == "message").Select(kv => WebUtility.UrlDecode(kv[1])).First();
            int command;
            byte[] data;
            using (var json = JsonDocument.Parse(message))
            {
                command = json.RootElement.GetProperty("command").GetProperty("ctrl").GetInt32();
                data = Convert.FromBase64String(json.RootElement.GetProperty("content").GetProperty("param").GetProperty("data").GetString());
            }
            // The hash covers the packed request and the sequence that follows the hash.
            var body = data.Take(data.Length - kHashSize - kSequenceSize).ToArray();
            var hash = data.Skip(body.Length).Take(kHashSize).ToArray();
            var signed = body.Concat(data.Skip(body.Length + kHashSize)).ToArray();
            string key;
            lock (Keys) { key = Keys.FirstOrDefault(k => Sign(k, signed).SequenceEqual(hash)); }
            if (key == null)
            {
                context.Response.StatusCode = 403;
                return;
            }
            var packed = Handler(command, body);
            string reply = "{\"content\":[{\"msg\":{\"errorCode\":0,\"response\":{\"data\":\"" + Convert.ToBase64String(packed.Concat(Sign(key, packed)).ToArray()) + "\"}}}]}";
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        static byte[] Sign(string key, byte[] data)
        {
            using (var hmac = new HMACSHA512(Encoding.ASCII.GetBytes(key))) return hmac.ComputeHash(data);
        }

        public void Dispose() { http_.Close(); }
    }
}

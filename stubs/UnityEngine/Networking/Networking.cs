// Stands in for the Unity engine: WWW, WWWForm and UnityEngine.Networking.UnityWebRequest, doing the HTTP request with HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> m_Fields = new List<(string, byte[], string, string)>();
        readonly string m_Boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");
        bool m_Multipart;
        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add((fieldName, e.GetBytes(value ?? ""), null, null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { m_Multipart = true; m_Fields.Add((fieldName, contents, fileName, mimeType)); }
        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } };
            }
        }
        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!m_Multipart)
                {
                    var sb = new StringBuilder();
                    foreach (var f in m_Fields)
                    {
                        if (sb.Length > 0) sb.Append('&');
                        sb.Append(Uri.EscapeDataString(f.name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                foreach (var f in m_Fields)
                {
                    var head = "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime : "") + "\r\n\r\n";
                    var hb = Encoding.UTF8.GetBytes(head);
                    ms.Write(hb, 0, hb.Length);
                    ms.Write(f.data, 0, f.data.Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                var end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;
        public WWW(string url) { m_Request = UnityWebRequest.Get(url); m_Request.SendWebRequest(); }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>()) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Request = new UnityWebRequest(url, postData == null ? "GET" : "POST", new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            if (headers != null) foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
            m_Request.SendWebRequest();
        }
        public string url { get { return m_Request.url; } }
        public bool isDone { get { return m_Request.isDone; } }
        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return m_Request.downloadProgress; } }
        public float uploadProgress { get { return m_Request.uploadProgress; } }
        public int bytesDownloaded { get { return isDone ? bytes.Length : 0; } }
        public string error
        {
            get
            {
                if (!isDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                return m_Request.responseCode >= 400 ? m_Request.responseCode + " " + m_Request.error : null;
            }
        }
        public byte[] bytes { get { return isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public string text { get { return isDone ? m_Request.downloadHandler.text ?? "" : ""; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? m_Request.GetResponseHeaders() ?? new Dictionary<string, string>() : new Dictionary<string, string>(); } }
        public void Dispose() { m_Request.Dispose(); }
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e) { return UnityWebRequest.EscapeURL(s, e); }
        public static string UnEscapeURL(string s) { return UnityWebRequest.UnEscapeURL(s); }
        public static string UnEscapeURL(string s, Encoding e) { return UnityWebRequest.UnEscapeURL(s, e); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public bool isDone { get; internal set; }
        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
        public virtual void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler.text; }
    }
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        internal readonly string m_Path;
        public DownloadHandlerFile(string path) { m_Path = path; }
        /// <summary>
        /// Only stored; Abort here never deletes the file, while Unity removes it on abort when
        /// this is true.
        /// </summary>
        public bool removeFileOnAbort { get; set; }
    }
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE";
        static readonly HttpClient s_Client = new HttpClient();
        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> m_ResponseHeaders;
        Task m_Task;
        volatile bool m_Done;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }
        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
        public string method { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// chunkedTransfer, redirectLimit and useHttpContinue are only stored; Run never reads
        /// them, so redirects follow the shared HttpClient's own settings, unlike Unity, which
        /// applies all three.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public int redirectLimit { get; set; } = 32;
        public bool useHttpContinue { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get { return m_Done; } }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return m_Done && responseCode >= 400; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        /// <summary>
        /// Progress jumps from 0 to 1 when the request ends, with no values between, unlike Unity,
        /// which reports partial progress.
        /// </summary>
        public float downloadProgress { get { return m_Done ? 1f : 0f; } }
        public float uploadProgress { get { return m_Done ? 1f : 0f; } }
        public ulong downloadedBytes { get { return (ulong)(downloadHandler?.data?.Length ?? 0); } }
        public ulong uploadedBytes { get { return m_Done ? (ulong)(uploadHandler?.data?.Length ?? 0) : 0; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData)); }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(EscapeURL(postData ?? ""))) { contentType = "application/x-www-form-urlencoded" });
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var f = new WWWForm();
            foreach (var kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        /// <summary>
        /// The encoding argument is ignored: Uri.UnescapeDataString always decodes as UTF-8, after
        /// each plus has become a space.
        /// </summary>
        public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }

        public void SetRequestHeader(string name, string value) { m_RequestHeaders[name] = value; }
        public string GetRequestHeader(string name) { return m_RequestHeaders.TryGetValue(name, out var v) ? v : null; }
        public string GetResponseHeader(string name)
        {
            if (m_ResponseHeaders == null) return null;
            foreach (var kv in m_ResponseHeaders) if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value;
            return null;
        }
        public Dictionary<string, string> GetResponseHeaders() { return m_ResponseHeaders; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            // A second call starts no new request and returns another operation watching the
            // first; Unity throws when a request is sent twice.
            if (m_Task == null) m_Task = Task.Run(Run);
            op.DoneWhen(() => m_Done);
            return op;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        /// <summary>
        /// Only the flags change; the HTTP call keeps running and can still fill responseCode,
        /// headers and data when it returns, unlike Unity's Abort, which stops the transfer.
        /// </summary>
        public void Abort() { if (!m_Done) { error = "Request aborted"; isNetworkError = true; m_Done = true; } }

        /// <summary>
        /// Not Unity's: the base address (http://127.0.0.1:port) that requests to any other machine go to instead,
        /// path and query kept, as a hosts file would send them; set by the start, null sends them as addressed.
        /// </summary>
        public static string OffMachineRedirect { get; set; }

        /// <summary>
        /// Loopback URLs stay as they are; any other keeps only PathAndQuery, dropping scheme,
        /// host, port and fragment, and a trailing slash on the base is trimmed so the path's
        /// leading slash is not doubled.
        /// </summary>
        static string Address(string url)
        {
            var uri = new Uri(url);
            return OffMachineRedirect == null || uri.IsLoopback ? url : OffMachineRedirect.TrimEnd('/') + uri.PathAndQuery;
        }

        async Task Run()
        {
            try
            {
                using (var msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), Address(url)))
                {
                    if (uploadHandler?.data != null)
                    {
                        msg.Content = new ByteArrayContent(uploadHandler.data);
                        string ct = uploadHandler.contentType ?? GetRequestHeader("Content-Type") ?? "application/octet-stream";
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                    }
                    foreach (var h in m_RequestHeaders)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null && !h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    // With timeout 0 only the shared HttpClient's own limit, 100 seconds by
                    // default, applies, and its expiry also ends as "Request timeout"; in Unity 0
                    // means no limit.
                    using (var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : System.Threading.Timeout.InfiniteTimeSpan))
                    using (var resp = await s_Client.SendAsync(msg, cts.Token).ConfigureAwait(false))
                    {
                        var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var headers = new Dictionary<string, string>();
                        foreach (var h in resp.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        m_ResponseHeaders = headers;
                        responseCode = (long)resp.StatusCode;
                        if (!resp.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                        // The body is written to the file and also kept in data and text, which
                        // Unity's file handler does not give.
                        if (downloadHandler is DownloadHandlerFile f) File.WriteAllBytes(f.m_Path, body);
                        if (downloadHandler != null) { downloadHandler.m_Data = body; downloadHandler.isDone = true; }
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
            }
            m_Done = true;
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }
}

// Stands in for Unity's web classes: UnityEngine.WWW and UnityEngine.Networking (UnityWebRequest,
// its upload/download handlers and async operation). Requests run on a static HttpClient off the
// main thread; EngineLoop.AddPending hands the results to the frame loop (a request sent in frame N
// is done in frame N+1). Hosts named in UNITY_HOST_ALIASES (default
// "ads-config.example=127.0.0.1:8088") are answered on this machine; nothing but this machine is
// ever contacted (other hosts fail as "Cannot resolve destination host").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    /// <summary>The stand-in's transport (not Unity API).</summary>
    internal static class WebTransport
    {
        internal const string DefaultAliases = "ads-config.example=127.0.0.1:8088";
        internal const string UserAgent = "UnityPlayer/2019.4.40f1 (UnityWebRequest/1.0, libcurl/7.52.0-DEV)";

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            AllowAutoRedirect = true,
            AutomaticDecompression = DecompressionMethods.All,
            UseCookies = false,
        })
        { Timeout = Timeout.InfiniteTimeSpan };

        internal sealed class Result
        {
            public long code;
            public string error;
            public string reason;
            public byte[] data = new byte[0];
            public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        internal sealed class Job
        {
            public volatile float downloadProgress;
            public volatile float uploadProgress;
            public long downloaded;
            public volatile bool aborted;
            public readonly CancellationTokenSource cts = new CancellationTokenSource();
            public volatile Result result;
            public Task task;
        }

        /// <summary>The URL with its host (or host:port) replaced as UNITY_HOST_ALIASES says.</summary>
        internal static string Resolve(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.IsFile) return url;
            string spec = Environment.GetEnvironmentVariable("UNITY_HOST_ALIASES") ?? DefaultAliases;
            foreach (var entry in spec.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0) continue;
                string from = entry.Substring(0, eq).Trim();
                string to = entry.Substring(eq + 1).Trim();
                if (to.Length == 0) continue;
                bool match = string.Equals(from, uri.Host, StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(from, uri.Authority, StringComparison.OrdinalIgnoreCase);
                if (!match) continue;
                var b = new UriBuilder(uri);
                int colon = to.LastIndexOf(':');
                if (colon > 0 && int.TryParse(to.Substring(colon + 1), out int port))
                {
                    b.Host = to.Substring(0, colon);
                    b.Port = port;
                }
                else b.Host = to;
                return b.Uri.AbsoluteUri;
            }
            return url;
        }

        static bool IsThisMachine(Uri uri)
        {
            string host = uri.Host.Trim('[', ']');
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            return IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip);
        }

        internal static Job Start(string url, string method, byte[] body, string contentType,
                                  IEnumerable<KeyValuePair<string, string>> headers, int timeoutSeconds)
        {
            var job = new Job();
            var headerList = headers?.ToList() ?? new List<KeyValuePair<string, string>>();
            if (timeoutSeconds > 0) job.cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            job.task = Task.Run(async () =>
            {
                Result r;
                try { r = await Run(job, url, method, body, contentType, headerList); }
                catch (Exception e) { r = new Result { error = e.Message }; }
                job.downloadProgress = 1f;
                job.result = r;
            });
            return job;
        }

        static async Task<Result> Run(Job job, string url, string method, byte[] body, string contentType,
                                      List<KeyValuePair<string, string>> headers)
        {
            var r = new Result();
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(Resolve(url), UriKind.Absolute, out var uri))
            {
                r.error = "Malformed URL";
                return r;
            }
            if (uri.IsFile)
            {
                try
                {
                    r.data = File.ReadAllBytes(uri.LocalPath);
                    r.code = 200;
                }
                catch (Exception)
                {
                    r.error = "Cannot connect to destination host";
                }
                return r;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                r.error = "Unsupported Protocol";
                return r;
            }
            if (!IsThisMachine(uri))
            {
                Debug.Log("[web] " + url + ": not on this machine, not sent");
                r.error = "Cannot resolve destination host";
                return r;
            }

            try
            {
                using var req = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? "GET" : method), uri);
                if (body != null)
                {
                    req.Content = new ByteArrayContent(body);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
                }
                bool hasAgent = false;
                foreach (var h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                    if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) hasAgent = true;
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                if (!hasAgent) req.Headers.TryAddWithoutValidation("User-Agent", UserAgent);
                job.uploadProgress = 1f;

                using var resp = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, job.cts.Token);
                r.code = (long)resp.StatusCode;
                r.reason = string.IsNullOrEmpty(resp.ReasonPhrase) ? StatusText(r.code) : resp.ReasonPhrase;
                foreach (var h in resp.Headers) r.headers[h.Key] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) r.headers[h.Key] = string.Join(", ", h.Value);

                long? total = resp.Content.Headers.ContentLength;
                using (var stream = await resp.Content.ReadAsStreamAsync(job.cts.Token))
                using (var ms = new MemoryStream())
                {
                    var buffer = new byte[16384];
                    int n;
                    while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, job.cts.Token)) > 0)
                    {
                        ms.Write(buffer, 0, n);
                        Interlocked.Add(ref job.downloaded, n);
                        if (total.HasValue && total.Value > 0)
                            job.downloadProgress = Math.Min(0.99f, (float)ms.Length / total.Value);
                    }
                    r.data = ms.ToArray();
                }
                if (r.code >= 400) r.error = "HTTP/1.1 " + r.code + " " + r.reason;
            }
            catch (OperationCanceledException)
            {
                r = new Result { error = job.aborted ? "Request aborted" : "Request timeout" };
            }
            catch (HttpRequestException e)
            {
                r = new Result { error = TransportError(e) };
            }
            return r;
        }

        static string TransportError(HttpRequestException e)
        {
            for (Exception x = e; x != null; x = x.InnerException)
            {
                if (x is SocketException se)
                {
                    switch (se.SocketErrorCode)
                    {
                        case SocketError.HostNotFound:
                        case SocketError.TryAgain:
                        case SocketError.NoData:
                            return "Cannot resolve destination host";
                        case SocketError.TimedOut:
                            return "Request timeout";
                        default:
                            return "Cannot connect to destination host";
                    }
                }
                if (x is IOException) return "Failed to receive data";
            }
            return "Cannot connect to destination host";
        }

        internal static string StatusText(long code)
        {
            switch (code)
            {
                case 200: return "OK";
                case 201: return "Created";
                case 204: return "No Content";
                case 301: return "Moved Permanently";
                case 302: return "Found";
                case 304: return "Not Modified";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 408: return "Request Timeout";
                case 500: return "Internal Server Error";
                case 502: return "Bad Gateway";
                case 503: return "Service Unavailable";
                case 504: return "Gateway Timeout";
                default:
                    try { return ((HttpStatusCode)(int)code).ToString(); } catch { return ""; }
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public abstract class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] received;

        protected DownloadHandler() { }

        public bool isDone { get; internal set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => received;
        protected virtual string GetText() => received == null ? null : Encoding.UTF8.GetString(received);

        internal virtual void Receive(byte[] bytes)
        {
            received = bytes ?? new byte[0];
            isDone = true;
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }

    /// <summary>Keeps the image bytes; the texture carries the size from the PNG/JPEG header.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;

        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored in this stub. In Unity it decides whether the decoded
        /// texture's pixels stay readable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture
        {
            get
            {
                if (tex == null && received != null)
                {
                    tex = new Texture2D(8, 8);
                    if (!tex.LoadImage(received)) Debug.LogError("DownloadHandlerTexture: the data is not an image this stand-in reads (PNG, JPEG)");
                }
                return tex;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4,
        }

        readonly List<KeyValuePair<string, string>> requestHeaders = new List<KeyValuePair<string, string>>();
        Dictionary<string, string> responseHeaders;
        WebTransport.Job job;
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri?.AbsoluteUri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri { get => string.IsNullOrEmpty(url) ? null : new Uri(url); set => url = value?.AbsoluteUri; }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds; 0 means no limit of its own.</summary>
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;

        public float downloadProgress => isDone ? 1f : job == null ? -1f : job.downloadProgress;
        public float uploadProgress => isDone ? 1f : job == null ? -1f : job.uploadProgress;

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
            if (job != null) throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be altered");
            requestHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            requestHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public string GetRequestHeader(string name) =>
            requestHeaders.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

        public string GetResponseHeader(string name)
        {
            if (responseHeaders == null || name == null) return null;
            return responseHeaders.TryGetValue(name, out var v) ? v : null;
        }

        public Dictionary<string, string> GetResponseHeaders() =>
            responseHeaders == null ? null : new Dictionary<string, string>(responseHeaders, StringComparer.OrdinalIgnoreCase);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (job != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            string contentType = GetRequestHeader("Content-Type") ?? uploadHandler?.contentType;
            byte[] body = uploadHandler?.data;
            job = WebTransport.Start(url, method, body, contentType, requestHeaders, timeout);
            var j = job;
            EngineLoop.AddPending(j.task, () => Complete(j));
            return operation;
        }

        /// <summary>Sets the request done from its job's results (on the frame loop).</summary>
        void Complete(WebTransport.Job j)
        {
            if (isDone || j != job) return;
            var r = j.result;
            if (r == null)
            {
                // the frame loop stopped waiting: give up on it
                j.cts.Cancel();
                r = new WebTransport.Result { error = j.aborted ? "Request aborted" : "Request timeout" };
            }
            responseCode = r.code;
            responseHeaders = r.headers;
            error = r.error;
            if (error == null) result = Result.Success;
            else result = r.code >= 400 ? Result.ProtocolError : Result.ConnectionError;
            if (downloadHandler != null)
            {
                if (result != Result.ConnectionError) downloadHandler.Receive(r.data);
                else downloadHandler.isDone = true;
            }
            if (uploadHandler != null) uploadHandler.progress = 1f;
            isDone = true;
            if (operation != null) { operation.progress = 1f; operation.isDone = true; }
        }

        public void Abort()
        {
            if (job == null || isDone) return;
            job.aborted = true;
            job.cts.Cancel();
        }

        public void Dispose()
        {
            if (job != null && !isDone) Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);

        /// <summary>Posts postData URL-escaped as application/x-www-form-urlencoded, as Unity does.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            var req = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(postData))
            {
                string escaped = EscapeURL(postData);
                req.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(escaped)) { contentType = "application/x-www-form-urlencoded" };
            }
            return req;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var req = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formFields != null && formFields.Count > 0)
            {
                string body = string.Join("&", formFields.Select(kv => EscapeURL(kv.Key) + "=" + EscapeURL(kv.Value)));
                req.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body)) { contentType = "application/x-www-form-urlencoded" };
            }
            return req;
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));

        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));

        /// <summary>Escapes as Unity's WWW does: spaces as '+', others %XX (UTF-8).</summary>
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            return WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            if (s == null) return null;
            return WebUtility.UrlDecode(s);
        }
    }
}

namespace UnityEngine
{
    /// <summary>Unity's old WWW, over UnityWebRequest as in Unity 2017+; yield it to wait for it.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null);
            request.SendWebRequest();
        }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            string method = postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST;
            var upload = postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" };
            request = new UnityWebRequest(url, method, new DownloadHandlerBuffer(), upload);
            if (headers != null)
                foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }

        public override bool keepWaiting => !request.isDone;

        public string url => request.url;
        public bool isDone => request.isDone;
        public float progress => request.isDone ? 1f : Math.Max(0f, request.downloadProgress);
        public float uploadProgress => request.isDone ? 1f : Math.Max(0f, request.uploadProgress);

        /// <summary>null when fine; "404 Not Found" style for HTTP errors; the transport's text otherwise.</summary>
        public string error
        {
            get
            {
                if (!request.isDone) return null;
                if (request.isNetworkError) return request.error;
                if (request.responseCode >= 400) return request.responseCode + " " + WebTransport.StatusText(request.responseCode);
                return null;
            }
        }

        public string text => request.isDone ? request.downloadHandler.text ?? "" : "";

        public byte[] bytes => request.isDone ? request.downloadHandler.data ?? new byte[0] : new byte[0];

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                if (request.isDone) t.LoadImage(bytes);
                return t;
            }
        }

        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (!request.isDone) return new Dictionary<string, string>();
                var h = request.GetResponseHeaders() ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (request.responseCode > 0) h["STATUS"] = "HTTP/1.1 " + request.responseCode + " " + WebTransport.StatusText(request.responseCode);
                return h;
            }
        }

        public void Dispose() => request.Dispose();

        public static string EscapeURL(string s) => UnityWebRequest.EscapeURL(s);
        public static string UnEscapeURL(string s) => UnityWebRequest.UnEscapeURL(s);
    }
}

// Stand-in for the Unity engine's web requests: WWW, WWWForm and UnityEngine.Networking (UnityWebRequest and its handlers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>The transport under WWW and UnityWebRequest: local files, and HTTP through one shared HttpClient.</summary>
    internal static class WebTransport
    {
        /// <summary>Environment variable naming the stand-in web server, e.g. http://127.0.0.1:5080.</summary>
        internal const string ServerVariable = "WEB_SERVER";

        /// <summary>The WEB_SERVER value of a machine without network: nothing is sent, no host name resolves.</summary>
        internal const string NoNetwork = "offline";

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        internal enum Outcome
        {
            Success,
            ConnectionError,
            ProtocolError
        }

        internal sealed class Reply
        {
            public Outcome outcome;
            public long code;
            public byte[] body = new byte[0];
            public string error;
            public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>With WEB_SERVER set, an http/https URL gets its scheme, host and port; path and query are kept.</summary>
        internal static string Rewrite(string url)
        {
            string server = Environment.GetEnvironmentVariable(ServerVariable);
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(url))
            {
                return url;
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri original) || (original.Scheme != Uri.UriSchemeHttp && original.Scheme != Uri.UriSchemeHttps))
            {
                return url;
            }
            if (!Uri.TryCreate(server, UriKind.Absolute, out Uri target))
            {
                return url;
            }
            UriBuilder builder = new UriBuilder(original)
            {
                Scheme = target.Scheme,
                Host = target.Host,
                Port = target.Port
            };
            return builder.Uri.AbsoluteUri;
        }

        /// <summary>A file:// URL or a rooted local path: the path it names; else null.</summary>
        internal static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.LocalPath : url.Substring(5).TrimStart('/');
            }
            if (url.Contains("://"))
            {
                return null;
            }
            return url;
        }

        internal static Reply ReadFile(string path)
        {
            Reply reply = new Reply();
            try
            {
                reply.body = File.ReadAllBytes(path);
                reply.code = 0;
                reply.outcome = Outcome.Success;
            }
            catch (Exception e)
            {
                reply.outcome = Outcome.ConnectionError;
                reply.error = "Cannot read file: " + e.Message;
            }
            return reply;
        }

        internal static async Task<Reply> Send(string url, string method, Dictionary<string, string> headers, byte[] body, string contentType, int timeoutSeconds, CancellationToken abort)
        {
            string path = LocalPath(url);
            if (path != null)
            {
                return ReadFile(path);
            }
            Reply reply = new Reply();
            if (Environment.GetEnvironmentVariable(ServerVariable) == NoNetwork)
            {
                reply.outcome = Outcome.ConnectionError;
                reply.error = "Cannot resolve destination host";
                return reply;
            }
            using (CancellationTokenSource cancel = CancellationTokenSource.CreateLinkedTokenSource(abort))
            {
                if (timeoutSeconds > 0)
                {
                    cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                }
                try
                {
                    using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), Rewrite(url)))
                    {
                        if (body != null)
                        {
                            request.Content = new ByteArrayContent(body);
                            string type = contentType;
                            if (headers != null && headers.TryGetValue("Content-Type", out string headerType))
                            {
                                type = headerType;
                            }
                            if (!string.IsNullOrEmpty(type))
                            {
                                request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                            }
                        }
                        if (headers != null)
                        {
                            foreach (KeyValuePair<string, string> header in headers)
                            {
                                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                                {
                                    continue;
                                }
                                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                                {
                                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                                }
                            }
                        }
                        using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                        {
                            reply.code = (long)response.StatusCode;
                            reply.body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                            foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
                            {
                                reply.headers[header.Key] = string.Join(", ", header.Value);
                            }
                            if (reply.code >= 400)
                            {
                                reply.outcome = Outcome.ProtocolError;
                                reply.error = "HTTP/" + response.Version.ToString(2) + " " + reply.code + " " + response.ReasonPhrase;
                            }
                            else
                            {
                                reply.outcome = Outcome.Success;
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    reply.outcome = Outcome.ConnectionError;
                    reply.error = abort.IsCancellationRequested ? "Request aborted" : "Request timeout";
                }
                catch (HttpRequestException e)
                {
                    reply.outcome = Outcome.ConnectionError;
                    reply.error = e.InnerException is System.Net.Sockets.SocketException socket && socket.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound
                        ? "Cannot resolve destination host"
                        : "Cannot connect to destination host";
                }
                catch (Exception e)
                {
                    reply.outcome = Outcome.ConnectionError;
                    reply.error = e.Message;
                }
            }
            return reply;
        }
    }

    /// <summary>The old download object: local paths and file:// URLs are read at once; http(s) runs in the background.</summary>
    [Obsolete("Use UnityWebRequest, a fully featured replacement which is more efficient and has additional features")]
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private volatile bool done;
        private WebTransport.Reply reply;
        private readonly CancellationTokenSource abort = new CancellationTokenSource();

        public WWW(string url)
        {
            this.url = url;
            string path = WebTransport.LocalPath(url);
            if (path != null)
            {
                reply = WebTransport.ReadFile(path);
                done = true;
                return;
            }
            Task.Run(async () =>
            {
                reply = await WebTransport.Send(url, "GET", null, null, null, 0, abort.Token).ConfigureAwait(false);
                done = true;
            });
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        /// <summary>Null when the download went well.</summary>
        public string error
        {
            get { return done ? reply.error : null; }
        }

        /// <summary>Empty, with an error logged, while the download has not finished.</summary>
        public byte[] bytes
        {
            get
            {
                if (!done)
                {
                    Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.\nYou need to yield the download or wait until isDone returns true.");
                    return new byte[0];
                }
                return reply.outcome == WebTransport.Outcome.ConnectionError ? new byte[0] : reply.body;
            }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return done ? reply.headers : new Dictionary<string, string>(); }
        }

        public void Dispose()
        {
            if (!done)
            {
                abort.Cancel();
            }
        }
    }

    /// <summary>Form fields for a POST: multipart/form-data when it holds binary data, else application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        private readonly List<(string name, byte[] value, string fileName, string mimeType, bool binary)> fields =
            new List<(string, byte[], string, string, bool)>();
        private readonly string boundary = "stub" + Guid.NewGuid().ToString("N").Substring(0, 24);

        public void AddField(string fieldName, string value)
        {
            fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null, false));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            fields.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream", true));
        }

        private bool Multipart
        {
            get { return fields.Any(f => f.binary); }
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = Multipart
                    ? "multipart/form-data; boundary=" + boundary
                    : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                if (!Multipart)
                {
                    string body = string.Join("&", fields.Select(f =>
                        WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.value))));
                    return Encoding.UTF8.GetBytes(body);
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    foreach (var field in fields)
                    {
                        StringBuilder head = new StringBuilder();
                        head.Append("--").Append(boundary).Append("\r\n");
                        if (field.binary)
                        {
                            head.Append("Content-Disposition: form-data; name=\"").Append(field.name)
                                .Append("\"; filename=\"").Append(field.fileName).Append("\"\r\n");
                            head.Append("Content-Type: ").Append(field.mimeType).Append("\r\n\r\n");
                        }
                        else
                        {
                            head.Append("Content-Type: text/plain; charset=\"utf-8\"\r\n");
                            head.Append("Content-Disposition: form-data; name=\"").Append(field.name).Append("\"\r\n\r\n");
                        }
                        byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
                        stream.Write(headBytes, 0, headBytes.Length);
                        stream.Write(field.value, 0, field.value.Length);
                        stream.Write(new byte[] { (byte)'\r', (byte)'\n' }, 0, 2);
                    }
                    byte[] tail = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                    stream.Write(tail, 0, tail.Length);
                    return stream.ToArray();
                }
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        public bool isDone { get; private set; }

        public byte[] data
        {
            get { return received; }
        }

        public string text
        {
            get { return received == null ? null : Encoding.UTF8.GetString(received); }
        }

        internal void Receive(byte[] bytes)
        {
            received = bytes;
            isDone = true;
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }
    }

    /// <summary>An HTTP request run on a background task once sent; local paths and file:// URLs read the file.</summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly CancellationTokenSource abort = new CancellationTokenSource();
        private volatile bool done;
        private bool sent;
        private WebTransport.Reply reply;

        public UnityWebRequest() : this(null, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method) : this(url, method, null, null)
        {
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }

        /// <summary>Seconds before the request is given up; 0 waits without limit.</summary>
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public bool isDone
        {
            get { return done; }
        }

        public Result result
        {
            get
            {
                if (!done)
                {
                    return Result.InProgress;
                }
                switch (reply.outcome)
                {
                    case WebTransport.Outcome.Success:
                        return Result.Success;
                    case WebTransport.Outcome.ProtocolError:
                        return Result.ProtocolError;
                    default:
                        return Result.ConnectionError;
                }
            }
        }

        /// <summary>Null while running and after success.</summary>
        public string error
        {
            get { return done ? reply.error : null; }
        }

        /// <summary>The HTTP status code; 0 before a reply and for local files.</summary>
        public long responseCode
        {
            get { return done ? reply.code : 0; }
        }

        [Obsolete("UnityWebRequest.isNetworkError is deprecated. Use (UnityWebRequest.result == UnityWebRequest.Result.ConnectionError) instead.")]
        public bool isNetworkError
        {
            get { return result == Result.ConnectionError; }
        }

        [Obsolete("UnityWebRequest.isHttpError is deprecated. Use (UnityWebRequest.result == UnityWebRequest.Result.ProtocolError) instead.")]
        public bool isHttpError
        {
            get { return result == Result.ProtocolError; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UploadHandlerRaw upload = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        /// <summary>As the engine documents it, postData is escaped as a whole before it is sent as
        /// application/x-www-form-urlencoded; to send a ready body use the contentType overload, WWWForm or UploadHandlerRaw.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] body = Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""));
            UploadHandlerRaw upload = new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        /// <summary>Sends postData as it is, in UTF-8, with the given content type.</summary>
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public void SetRequestHeader(string name, string value)
        {
            if (sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            }
            requestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            return requestHeaders.TryGetValue(name, out string value) ? value : null;
        }

        public string GetResponseHeader(string name)
        {
            return done && reply.headers.TryGetValue(name, out string value) ? value : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return done ? new Dictionary<string, string>(reply.headers) : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent and its original settings cannot be reused.");
            }
            sent = true;
            string target = url;
            string verb = method ?? kHttpVerbGET;
            Dictionary<string, string> headers = new Dictionary<string, string>(requestHeaders, StringComparer.OrdinalIgnoreCase);
            byte[] body = uploadHandler != null ? uploadHandler.data ?? new byte[0] : null;
            string contentType = uploadHandler != null ? uploadHandler.contentType ?? "application/octet-stream" : null;
            int seconds = timeout;
            Task.Run(async () =>
            {
                WebTransport.Reply answer = await WebTransport.Send(target, verb, headers, body, contentType, seconds, abort.Token).ConfigureAwait(false);
                if (downloadHandler != null && answer.outcome != WebTransport.Outcome.ConnectionError)
                {
                    downloadHandler.Receive(answer.body);
                }
                reply = answer;
                done = true;
            });
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Abort()
        {
            if (!done)
            {
                abort.Cancel();
            }
        }

        public void Dispose()
        {
            Abort();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }
}

// Stand-in for the Unity engine's web requests: UnityEngine.Networking (UnityWebRequest and its handlers).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>The transport under UnityWebRequest: local files, and HTTP through one shared HttpClient.</summary>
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
        }

        /// <summary>With WEB_SERVER set, an http/https URL gets its scheme, host and port; path and query are kept.</summary>
        internal static string Rewrite(string url)
        {
            // Unlike Unity, which sends each request to the host in its URL, a set WEB_SERVER here
            // redirects every http and https request to that server. A URL that is not http or
            // https, or a WEB_SERVER value that is not an absolute URI, leaves the URL as it is.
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

        internal static async Task<Reply> Send(string url, string method, byte[] body, string contentType, int timeoutSeconds, CancellationToken abort)
        {
            string path = LocalPath(url);
            if (path != null)
            {
                return ReadFile(path);
            }
            Reply reply = new Reply();
            // A WEB_SERVER value of offline fails every request that is not for a file. It gives a
            // connection error before anything is sent, a case Unity's own request does not have.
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
                            if (!string.IsNullOrEmpty(contentType))
                            {
                                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                            }
                        }
                        using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                        {
                            reply.code = (long)response.StatusCode;
                            reply.body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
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
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] received;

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

        /// <summary>
        /// Unlike Unity's UnityWebRequest.Result, this has no DataProcessingError value, so a
        /// finished request here ends only as Success, ConnectionError or ProtocolError.
        /// </summary>
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        private readonly CancellationTokenSource abort = new CancellationTokenSource();
        private volatile bool done;
        private bool sent;
        private WebTransport.Reply reply;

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

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        /// <summary>Sends postData as it is, in UTF-8, with the given content type.</summary>
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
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
            byte[] body = uploadHandler != null ? uploadHandler.data ?? new byte[0] : null;
            string contentType = uploadHandler != null ? uploadHandler.contentType ?? "application/octet-stream" : null;
            int seconds = timeout;
            Task.Run(async () =>
            {
                WebTransport.Reply answer = await WebTransport.Send(target, verb, body, contentType, seconds, abort.Token).ConfigureAwait(false);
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

// Stand-in for Unity's UnityWebRequest: real HTTP through HttpClient, done synchronously inside SendWebRequest, so the
// request is finished within the frame that sends it. GAME_HOSTS (`name=127.0.0.1:port,...`) sends requests for those
// host names to this machine over plain HTTP; other hosts are asked as written, and a failure is reported, never thrown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's Result also has DataProcessingError, which this stub never reports.
        /// </summary>
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false });

        readonly List<KeyValuePair<string, string>> requestHeaders = new List<KeyValuePair<string, string>>();
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        byte[] body;
        bool aborted;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET");

        // postData is sent as it is, as an application/x-www-form-urlencoded body.
        public static UnityWebRequest Post(string url, string postData) => PostForm(url, Encoding.UTF8.GetBytes(postData ?? ""));

        static UnityWebRequest PostForm(string url, byte[] data)
        {
            var request = new UnityWebRequest(url, "POST") { body = data };
            request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return request;
        }

        public void SetRequestHeader(string name, string value) => requestHeaders.Add(new KeyValuePair<string, string>(name, value));

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns a new finished operation and sends nothing, whereas Unity
            // throws when a request that was already sent is sent again.
            if (!isDone)
                Perform();
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>
        /// This Dispose does nothing, whereas Unity's Dispose releases the request's internal
        /// objects.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        void Perform()
        {
            isDone = true;
            if (aborted)
            {
                Fail("Request aborted");
                return;
            }
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? "GET" : method), Redirect(url));
                if (body != null)
                    message.Content = new ByteArrayContent(body);
                foreach (var header in requestHeaders)
                {
                    if (message.Headers.TryAddWithoutValidation(header.Key, header.Value) || message.Content == null)
                        continue;
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using var cancel = new CancellationTokenSource();
                if (timeout > 0)
                    cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                using var response = client.Send(message, cancel.Token);
                var buffer = new MemoryStream();
                response.Content.ReadAsStream(cancel.Token).CopyTo(buffer);
                downloadHandler.data = buffer.ToArray();
                foreach (var header in response.Headers)
                    responseHeaders[header.Key] = string.Join(", ", header.Value);
                foreach (var header in response.Content.Headers)
                    responseHeaders[header.Key] = string.Join(", ", header.Value);
                responseCode = (long)response.StatusCode;
                result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
                if (result == Result.ProtocolError)
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (OperationCanceledException)
            {
                Fail("Request timeout");
            }
            catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                Fail("Cannot resolve destination host");
            }
            catch (Exception e)
            {
                Fail(e is HttpRequestException ? "Cannot connect to destination host" : e.Message);
            }
        }

        void Fail(string message)
        {
            result = Result.ConnectionError;
            error = message;
            responseCode = 0;
        }

        // The URL with a host that GAME_HOSTS names sent to its 127.x/localhost target over plain HTTP, same path and query.
        static string Redirect(string url)
        {
            string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");
            if (string.IsNullOrEmpty(hosts) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                return url;
            foreach (string entry in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0 || !string.Equals(entry.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    continue;
                string target = entry.Substring(eq + 1).Trim();
                int colon = target.LastIndexOf(':');
                string host = colon < 0 ? target : target.Substring(0, colon);
                int port = 80;
                if (colon >= 0 && (!int.TryParse(target.Substring(colon + 1), out port) || port <= 0 || port > 65535))
                    continue;
                bool loopback = host == "localhost" || host.StartsWith("127.") && IPAddress.TryParse(host, out _);
                if (loopback)
                    return new UriBuilder(uri) { Scheme = "http", Host = host, Port = port }.Uri.AbsoluteUri;
            }
            return url;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
            progress = 1;
            isDone = true;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        /// <summary>
        /// This stub always decodes as UTF-8, while Unity uses a charset named in the response's
        /// Content-Type and falls back to UTF-8.
        /// </summary>
        public string text => Encoding.UTF8.GetString(data);
    }
}

// Stand-in for Unity's UnityWebRequest (UnityEngine.UnityWebRequestModule): real HTTP through HttpClient, completed on the main loop; UNITY_WEB_REDIRECT rewrites URL prefixes.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data;
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient client = new HttpClient();
        private readonly string url;
        private readonly HttpRequestMessage request;
        private UnityWebRequestAsyncOperation operation;
        private Task<(int, byte[])> task;

        private UnityWebRequest(string url, HttpMethod method)
        {
            this.url = url;
            string redirect = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT") ?? "";
            foreach (string pair in redirect.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && url.StartsWith(pair.Substring(0, eq), StringComparison.Ordinal))
                {
                    // Unity does no such rewrite. Here the first pair whose prefix starts the URL
                    // has that prefix, eq characters long, swapped for the text after '='. For
                    // example, pair "old=new" turns "old/path" into "new/path" because
                    // url.Substring(3) is "/path". The field url keeps the unrewritten address.
                    url = pair.Substring(eq + 1) + url.Substring(eq);
                    break;
                }
            }
            request = new HttpRequestMessage(method, url);
        }

        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, HttpMethod.Get);

        public void SetRequestHeader(string name, string value) => request.Headers.TryAddWithoutValidation(name, value);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be retransmitted");
            operation = new UnityWebRequestAsyncOperation();
            task = Fetch();
            EngineLoop.BeforeUpdate += Poll;
            return operation;
        }

        private async Task<(int, byte[])> Fetch()
        {
            using HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
            return ((int)response.StatusCode, await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
        }

        private void Poll()
        {
            if (!task.IsCompleted) return;
            EngineLoop.BeforeUpdate -= Poll;
            if (task.IsCompletedSuccessfully)
            {
                (int code, byte[] body) = task.Result;
                downloadHandler.data = body;
                result = code >= 400 ? Result.ProtocolError : Result.Success;
                if (code >= 400) error = "HTTP/1.1 " + code + " " + ReasonPhrase(code);
            }
            else
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
                Debug.Log("UnityWebRequest " + url + ": " + task.Exception?.GetBaseException().Message);
            }
            operation.progress = 1f;
            operation.isDone = true;
        }

        private static string ReasonPhrase(int code) => new HttpResponseMessage((System.Net.HttpStatusCode)code).ReasonPhrase;

        public void Dispose() => request.Dispose();
    }
}

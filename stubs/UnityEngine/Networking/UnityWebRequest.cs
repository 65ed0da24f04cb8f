// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): sent with HttpClient, completing on a later frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Every request here times out after 5 seconds and is then reported as a network error with
    /// "Request timeout", whereas Unity's UnityWebRequest has no timeout unless its timeout
    /// property is set.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        private static readonly List<(UnityWebRequest request, UnityWebRequestAsyncOperation operation)> _pending =
            new List<(UnityWebRequest, UnityWebRequestAsyncOperation)>();

        private readonly string _url;
        private readonly string _method;
        private readonly byte[] _body;
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private Task _send;

        private UnityWebRequest(string url, string method, byte[] body)
        {
            _url = url;
            _method = method;
            _body = body;
        }

        public static UnityWebRequest Put(string uri, string bodyData) => new UnityWebRequest(uri, "PUT", Encoding.UTF8.GetBytes(bodyData));

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public void SetRequestHeader(string name, string value) => _headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            _send = SendAsync();
            _pending.Add((this, operation));
            return operation;
        }

        private async Task SendAsync()
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(_method), _url))
                {
                    message.Content = new ByteArrayContent(_body ?? new byte[0]);
                    foreach (KeyValuePair<string, string> header in _headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        {
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await Client.SendAsync(message).ConfigureAwait(false))
                    {
                        downloadHandler.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            isHttpError = true;
                            error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                // Other failures report the .NET exception's own message, not the error texts
                // Unity's UnityWebRequest produces.
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
        }

        /// <summary>Raises `completed` for the requests whose send finished before this frame's check.</summary>
        internal static void CompleteFinished()
        {
            foreach (var item in _pending.ToArray())
            {
                if (item.request._send.IsCompleted)
                {
                    _pending.Remove(item);
                    item.operation.Complete();
                }
            }
        }

        internal static void ClearPending() => _pending.Clear();

        /// <summary>Unity frees the native request here; the stand-in holds nothing to free.</summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }
}

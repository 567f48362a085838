using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;

namespace AlroZa
{
    /// <summary>
    /// One HTTP request. Start runs it on the calling thread (callers give it its own thread): a
    /// successful answer goes to the callback on that thread; a failure (no answer, time-out, an
    /// error status) goes to NetworkManager.ErrorCallBack on the main thread instead.
    /// </summary>
    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string url;
        readonly string method;
        readonly int timeout;
        readonly Action<HTTPResponse> callback;
        readonly UnityMainThreadDispatcher dispatcher;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        byte[] postBytes;

        public HTTPRequest(string url, string method, int timeout, Action<HTTPResponse> callback)
        {
            this.url = url;
            this.method = method;
            this.timeout = timeout;
            this.callback = callback;
            // 在主线程上先建好分发器，请求线程才能把结果交回主线程
            dispatcher = UnityMainThreadDispatcher.Instance();
        }

        public void AddHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void SetPostBytes(byte[] bytes)
        {
            postBytes = bytes;
        }

        public void Start()
        {
            HTTPResponse response;
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                if (postBytes != null)
                {
                    request.Content = new ByteArrayContent(postBytes);
                }
                using (CancellationTokenSource cts = new CancellationTokenSource(timeout))
                using (HttpResponseMessage answer = client.Send(request, cts.Token))
                {
                    response = new HTTPResponse(answer.Content.ReadAsByteArrayAsync(cts.Token).Result);
                    response.StatusCode = (int)answer.StatusCode;
                    if (!answer.IsSuccessStatusCode)
                    {
                        response.Error = "HTTP " + response.StatusCode + " " + answer.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                response = new HTTPResponse();
                response.Error = (e is OperationCanceledException) ? "timed out after " + timeout + " ms" : e.Message;
            }

            if (response.Error == null)
            {
                callback(response);
            }
            else
            {
                GameLog.Log("HTTPRequest " + url + " failed: " + response.Error, "HTTPRequest", null);
                dispatcher.Enqueue(NetworkManager.Instance.ErrorCallBack);
            }
        }
    }
}

/*
 * Wraps one HttpWebRequest. Headers and an optional body are collected first; then Start sends the
 * request synchronously, reads the whole answer into memory and routes the result. The dispatcher
 * is fetched in the constructor because Start runs on another thread, and failures must go back
 * through it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace AlroZa
{
    /// <summary>
    /// One HTTP request. Start runs it on the calling thread (callers give it its own thread): a
    /// successful answer goes to the callback on that thread; a failure (no answer, time-out, an
    /// error status) goes to NetworkManager.ErrorCallBack on the main thread instead.
    /// </summary>
    public class HTTPRequest
    {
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
            // Adding the same name twice keeps the later value.
            headers[name] = value;
        }

        public void SetPostBytes(byte[] bytes)
        {
            // Null, the default, sends no body. The array is written as it stands when Start runs.
            postBytes = bytes;
        }

        public void Start()
        {
            HTTPResponse response;
            try
            {
                // WebRequest 会用 NetworkManager.Init 在 ServicePointManager 上设的证书校验
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                // The same number of milliseconds applies to connecting and to reading and writing
                // the streams.
                request.Timeout = request.ReadWriteTimeout = timeout;
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
                if (postBytes != null)
                {
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(postBytes, 0, postBytes.Length);
                    }
                }
                using (HttpWebResponse answer = (HttpWebResponse)request.GetResponse())
                using (MemoryStream body = new MemoryStream())
                {
                    // The whole body is buffered before the callback runs, so a large answer sits
                    // fully in memory.
                    answer.GetResponseStream().CopyTo(body);
                    response = new HTTPResponse(body.ToArray());
                    // Error statuses never get here, because GetResponse throws a WebException for
                    // them and the catch below takes over.
                    response.StatusCode = (int)answer.StatusCode;
                }
            }
            catch (Exception e)
            {
                response = new HTTPResponse();
                // Only a time-out gets its own text; every other failure, including an HTTP error
                // status, carries the exception message.
                response.Error = (e is WebException && ((WebException)e).Status == WebExceptionStatus.Timeout) ? "timed out after " + timeout + " ms" : e.Message;
            }

            if (response.Error == null)
            {
                // Runs on the request thread, not on the main thread.
                callback(response);
            }
            else
            {
                GameLog.Log("HTTPRequest " + url + " failed: " + response.Error, "HTTPRequest", null);
                // The callback is never called on failure. The error handler runs later in the
                // dispatcher's Update, and the error text is only logged.
                dispatcher.Enqueue(NetworkManager.Instance.ErrorCallBack);
            }
        }
    }
}

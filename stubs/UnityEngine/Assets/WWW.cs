// Stand-in for Unity's engine (asset loading): WWW over plain file paths, file:// and http(s) (HttpClient on a background thread).
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        byte[] m_Bytes = new byte[0];
        string m_Error;
        volatile bool m_Done;
        float m_Progress;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Download(url, postData));
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (path.StartsWith("//"))
                path = path.Substring(1);
            // A local file is read inside the constructor, so isDone is already true when it
            // returns, unlike Unity, where loading finishes on a later frame.
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                m_Error = "Couldn't open file " + path;
            }
            m_Progress = 1f;
            m_Done = true;
        }

        async Task Download(string address, byte[] postData)
        {
            try
            {
                var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, address);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (var response = await s_Http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    long total = response.Content.Headers.ContentLength ?? -1;
                    var buffer = new MemoryStream();
                    var chunk = new byte[81920];
                    int n;
                    while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, m_Cancel.Token)) > 0)
                    {
                        buffer.Write(chunk, 0, n);
                        if (total > 0)
                            m_Progress = Math.Min(0.99f, (float)buffer.Length / total);
                    }
                    m_Bytes = buffer.ToArray();
                    if (!response.IsSuccessStatusCode)
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e is OperationCanceledException ? "Aborted" : e.Message;
            }
            m_Progress = 1f;
            m_Done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Progress; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? DecodeText(m_Bytes) : ""; } }

        static string DecodeText(byte[] data)
        {
            using (var reader = new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true))
                return reader.ReadToEnd();
        }

        // A texture the size of the downloaded PNG.
        public Texture2D texture
        {
            get
            {
                // When the data isn't PNG, this texture stays 2×2 and holds no pixels, unlike
                // Unity, which gives a small question-mark image.
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public override bool keepWaiting { get { return !m_Done; } }

        public void Dispose() { m_Cancel.Cancel(); }
    }
}

// Stand-in for Unity's WWW, WWWForm and UnityWebRequest: real requests over HttpClient for http,
// plain file reads for file:// (done at once, as a local read takes no frames), http finished in the
// background and awaited by coroutines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }
        /// <summary>Form-encoded, or multipart when it holds binary data.</summary>
        internal HttpContent Content()
        {
            if (m_Files.Count == 0) return new FormUrlEncodedContent(m_Fields);
            MultipartFormDataContent m = new MultipartFormDataContent();
            foreach (var f in m_Fields) m.Add(new StringContent(f.Value), f.Key);
            foreach (var f in m_Files)
            {
                ByteArrayContent c = new ByteArrayContent(f.Item2);
                c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                m.Add(c, f.Item1, f.Item3);
            }
            return m;
        }
    }

    public class WWW : IDisposable, IEngineAwaitable
    {
        /// <summary>
        /// Every request in this stub, WWW and UnityWebRequest alike, shares this client and so
        /// fails after 30 seconds. Unity's WWW has no timeout, and a UnityWebRequest waits without
        /// limit while its timeout stays at the default 0.
        /// </summary>
        internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static int s_Pending;
        public static int Pending { get { return s_Pending; } }
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        AssetBundle m_Bundle;
        public string url { get; private set; }

        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content()) { }
        public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData)) { }
        /// <summary>
        /// The headers are dropped here; Unity's WWW sends them with the post.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, new ByteArrayContent(postData)) { }
        WWW(string url, HttpContent post)
        {
            this.url = url;
            Interlocked.Increment(ref s_Pending);
            if (url.StartsWith("file://")) Fetch(post).Wait();
            else Task.Run(() => Fetch(post));
        }
        async Task Fetch(HttpContent post)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    string path = Uri.UnescapeDataString(url.Substring(7));
                    if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
                    else m_Error = "Couldn't open file " + path;
                    return;
                }
                using (HttpResponseMessage r = post == null ? await Http.GetAsync(url) : await Http.PostAsync(url, post))
                {
                    m_Bytes = await r.Content.ReadAsByteArrayAsync();
                    if ((int)r.StatusCode >= 400) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host"; }
            finally { m_Done = true; Interlocked.Decrement(ref s_Pending); }
        }

        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text { get { return m_Done ? System.Text.Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : string.Empty; } }
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (m_Done && m_Error == null) t.LoadImage(m_Bytes);
                return t;
            }
        }
        public AssetBundle assetBundle { get { return m_Bundle ?? (m_Bundle = m_Done && m_Error == null ? AssetBundle.LoadFromMemory(m_Bytes) : null); } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data = new byte[0];
        public byte[] data { get { return m_Data; } }
    }
    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest; }

    public class UnityWebRequest : IDisposable
    {
        public string url, method = "GET";
        public DownloadHandler downloadHandler = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return m_Op != null && m_Op.isDone; } }
        public float downloadProgress { get { return m_Total > 0 ? (float)Interlocked.Read(ref m_Received) / m_Total : (isDone ? 1 : 0); } }
        UnityWebRequestAsyncOperation m_Op;
        long m_Received, m_Total;
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();

        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url); }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this, m_Done = false };
            Interlocked.Increment(ref WWW.s_Pending);
            if (url.StartsWith("file://")) Fetch().Wait();
            else Task.Run(Fetch);
            return m_Op;
        }
        async Task Fetch()
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    string path = Uri.UnescapeDataString(url.Substring(7));
                    if (!File.Exists(path)) { error = "Cannot connect to destination host"; return; }
                    downloadHandler.m_Data = File.ReadAllBytes(path);
                    m_Total = m_Received = downloadHandler.m_Data.Length;
                    responseCode = 200;
                    return;
                }
                // Only POST is told apart from GET, so any other method goes out as GET, and no
                // request body is sent. Unity's UnityWebRequest sends the method it is given.
                HttpRequestMessage req = new HttpRequestMessage(method == "POST" ? HttpMethod.Post : HttpMethod.Get, url);
                using (HttpResponseMessage r = await WWW.Http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                {
                    responseCode = (int)r.StatusCode;
                    m_Total = r.Content.Headers.ContentLength ?? 0;
                    using (Stream s = await r.Content.ReadAsStreamAsync())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        byte[] buf = new byte[16384];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, m_Cancel.Token)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref m_Received, n); }
                        downloadHandler.m_Data = ms.ToArray();
                    }
                    if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + r.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { error = "Request aborted"; }
            catch (Exception) { error = "Cannot connect to destination host"; }
            finally { m_Op.m_Done = true; Interlocked.Decrement(ref WWW.s_Pending); }
        }
        public void Abort() { m_Cancel.Cancel(); }
        /// <summary>
        /// Dispose does nothing here, and an unfinished fetch keeps running; Unity's
        /// UnityWebRequest.Dispose releases the request.
        /// </summary>
        public void Dispose() { }
    }
}

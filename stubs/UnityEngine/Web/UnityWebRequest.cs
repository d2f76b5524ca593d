// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest; requests really run through HttpClient on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;
        public bool isDone { get; internal set; }
        public byte[] data => m_Data;
        /// <summary>
        /// Always UTF-8 here, and null when no body was stored, while Unity decodes with the
        /// Content-Type charset and gives an empty string when there is no data.
        /// </summary>
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) : base(() => request.isDone, () => request.downloadProgress) { webRequest = request; }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done, m_Aborted, m_TimedOut;
        long m_Sent, m_Read, m_Length = -1;
        UnityWebRequestAsyncOperation m_Op;

        /// <summary>
        /// These setters accept changes at any time here, while Unity's throw once the request has
        /// been sent.
        /// </summary>
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => m_Done;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        // Unity 5.x/2017.1 meaning: a system error (no connection, DNS, timeout, abort), not an HTTP error status.
        public bool isError => isNetworkError;
        public float uploadProgress => m_Done ? 1 : uploadHandler?.data == null || uploadHandler.data.Length == 0 ? 0 : (float)Interlocked.Read(ref m_Sent) / uploadHandler.data.Length;
        public float downloadProgress => m_Done ? 1 : m_Length > 0 ? Math.Min(1f, (float)Interlocked.Read(ref m_Read) / m_Length) : 0;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            r.uploadHandler.contentType = r.m_Headers["Content-Type"];
            return r;
        }

        /// <summary>
        /// No checks here, while Unity throws on a null or empty name or value, on an illegal
        /// header name, or once the request has been sent.
        /// </summary>
        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            m_Op = new UnityWebRequestAsyncOperation(this);
            if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            m_Cancel.Token.Register(() => m_TimedOut = !m_Aborted);
            Task.Run(Run);
            return m_Op;
        }

        async Task Run()
        {
            try
            {
                using var req = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.data != null) req.Content = new ProgressContent(uploadHandler.data, n => Interlocked.Exchange(ref m_Sent, n));
                UnityEngine.Http.AddHeaders(req, m_Headers);
                using var resp = await UnityEngine.Http.Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token);
                responseCode = (long)resp.StatusCode;
                m_Length = resp.Content.Headers.ContentLength ?? -1;
                var body = await UnityEngine.Http.ReadAll(await resp.Content.ReadAsStreamAsync(m_Cancel.Token), n => Interlocked.Add(ref m_Read, n), m_Cancel.Token);
                if (downloadHandler != null) downloadHandler.m_Data = body;
                if (!resp.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                var sock = e.InnerException as SocketException;
                error = m_Aborted ? "Request aborted"
                    : m_TimedOut ? "Request timeout"
                    : sock?.SocketErrorCode == SocketError.HostNotFound || sock?.SocketErrorCode == SocketError.TryAgain ? "Cannot resolve destination host"
                    : sock != null ? "Cannot connect to destination host"
                    : e.Message;
            }
            finally
            {
                if (downloadHandler != null) downloadHandler.isDone = true;
                m_Done = true;
            }
        }

        public void Abort() { m_Aborted = true; m_Cancel.Cancel(); }
        public void Dispose() => Abort();

        class ProgressContent : HttpContent
        {
            readonly byte[] m_Data;
            readonly Action<long> m_OnSent;
            public ProgressContent(byte[] data, Action<long> onSent) { m_Data = data; m_OnSent = onSent; }
            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                for (int o = 0; o < m_Data.Length; o += 65536)
                {
                    int n = Math.Min(65536, m_Data.Length - o);
                    await stream.WriteAsync(m_Data, o, n);
                    m_OnSent(o + n);
                }
            }
            protected override bool TryComputeLength(out long length) { length = m_Data.Length; return true; }
        }
    }
}

// Stand-in for the Unity engine: WWW and WWWForm. Requests really run: http(s) through HttpClient on a background task, file:// and plain paths from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;
        long m_Read, m_Length = -1;
        byte[] m_Bytes = new byte[0];

        public string url { get; }
        public bool isDone => m_Done;
        public float progress => m_Done ? 1 : m_Length > 0 ? Math.Min(1f, (float)Interlocked.Read(ref m_Read) / m_Length) : 0;
        public string error { get; private set; }
        public byte[] bytes => m_Bytes;
        /// <summary>
        /// Always UTF-8 here, while Unity decodes with the charset named in the response's
        /// Content-Type and uses UTF-8 when none is given.
        /// </summary>
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
        public override bool keepWaiting => !m_Done;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Fetch(postData, headers));
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (postData != null) req.Content = new ByteArrayContent(postData);
                    Http.AddHeaders(req, headers);
                    using var resp = await Http.Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token);
                    m_Length = resp.Content.Headers.ContentLength ?? -1;
                    m_Bytes = await Http.ReadAll(await resp.Content.ReadAsStreamAsync(m_Cancel.Token), n => Interlocked.Add(ref m_Read, n), m_Cancel.Token);
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                else
                {
                    m_Bytes = File.ReadAllBytes(FilePath(url));
                }
            }
            catch (Exception e)
            {
                error = e is OperationCanceledException ? "Request aborted" : e.Message;
            }
            finally
            {
                m_Done = true;
            }
        }

        static string FilePath(string url)
        {
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return url;
            string p = url.Substring(7).TrimStart('/');
            return Path.DirectorySeparatorChar == '\\' && p.Length > 1 && p[1] == ':' ? p : "/" + p;
        }

        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(m_Bytes);

        public void Dispose() => m_Cancel.Cancel();
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> m_Fields = new List<(string, byte[], string, string)>();
        readonly string m_Boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");
        bool m_HasFiles;

        public void AddField(string fieldName, string value) => m_Fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_HasFiles = true;
            // Fixed defaults here, while Unity names the file after the field with a .png or .dat
            // extension and picks image/png when the contents are PNG data.
            m_Fields.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        // As in Unity: url-encoded when the form holds only text fields, multipart/form-data once binary data is added.
        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = m_HasFiles ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!m_HasFiles)
                    return Encoding.ASCII.GetBytes(string.Join("&", m_Fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)))));
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in m_Fields)
                {
                    W("--" + m_Boundary + "\r\n");
                    if (f.fileName == null)
                        W("Content-Disposition: form-data; name=\"" + f.name + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    else
                        W("Content-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    static class Http
    {
        public static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public static void AddHeaders(HttpRequestMessage req, Dictionary<string, string> headers)
        {
            if (headers == null) return;
            foreach (var h in headers)
                if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                {
                    req.Content.Headers.Remove(h.Key);
                    req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
        }

        public static async Task<byte[]> ReadAll(Stream s, Action<int> onRead, CancellationToken ct)
        {
            var ms = new MemoryStream();
            var buf = new byte[65536];
            int n;
            while ((n = await s.ReadAsync(buf, 0, buf.Length, ct)) > 0) { ms.Write(buf, 0, n); onRead(n); }
            return ms.ToArray();
        }
    }
}

// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.WWW and WWWForm. A WWW makes
// a real HTTP request (GET, or POST with a form or bytes) in the background from its construction;
// file:// URLs read the file. A coroutine that yields a WWW resumes once isDone; WWW.s_Pending (read by
// the host as Engine.PendingRequests) counts requests in flight. Requests have no frame-based timeout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        internal static int s_Pending;
        static readonly object s_Lock = new object();
        static readonly List<WWW> s_InFlight = new List<WWW>();
        DateTime m_Started = DateTime.UtcNow;
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromMinutes(5) };

        readonly string m_Url;
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        AssetBundle m_Bundle;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, (Dictionary<string, string>)null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            lock (s_Lock)
            {
                s_Pending++;
                s_InFlight.Add(this);
            }
            Task.Run(() => Fetch(url, postData, headers));
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring(7));
                    if (File.Exists(path))
                        m_Bytes = File.ReadAllBytes(path);
                    else
                        m_Error = "Couldn't open file " + path;
                    return;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            contentType = h.Value;
                        else
                            req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false))
                {
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers)
                        m_ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers)
                        m_ResponseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!resp.IsSuccessStatusCode)
                        m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                m_Done = true;
                lock (s_Lock)
                {
                    s_Pending--;
                    s_InFlight.Remove(this);
                    Monitor.PulseAll(s_Lock);
                }
            }
        }

        // Blocks until every request in flight is done, waiting for each at most the given seconds (real
        // time) from its start; a request that takes longer is no longer waited for.
        internal static void WaitIdle(float seconds)
        {
            lock (s_Lock)
            {
                while (true)
                {
                    DateTime now = DateTime.UtcNow, next = DateTime.MaxValue;
                    foreach (WWW w in s_InFlight)
                    {
                        DateTime end = w.m_Started.AddSeconds(seconds);
                        if (end > now && end < next)
                            next = end;
                    }
                    if (next == DateTime.MaxValue)
                        return;
                    Monitor.Wait(s_Lock, next - now);
                }
            }
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        public float progress
        {
            get { return m_Done ? 1f : 0f; }
        }

        public string error
        {
            get { return m_Done ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return m_Done ? m_Bytes : new byte[0]; }
        }

        public int size
        {
            get { return bytes.Length; }
        }

        public string text
        {
            get { return m_Done ? TextAsset.Decode(m_Bytes) : ""; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Done && m_Error == null)
                    m_Bundle = AssetBundle.FromBytes(m_Bytes, Path.GetFileNameWithoutExtension(new Uri(m_Url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(m_Url).AbsolutePath : m_Url));
                return m_Bundle;
            }
        }

        // The image is not decoded (nothing is drawn); a blank texture of the PNG's size stands for it.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.name = m_Url;
                    if (m_Done)
                        m_Texture.LoadImage(m_Bytes);
                }
                return m_Texture;
            }
        }

        public void Dispose()
        {
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url);
        }
    }

    public sealed class WWWForm
    {
        List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();
        string m_Boundary = "----standin" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = m_Files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_Boundary + "\"";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (m_Files.Count == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (KeyValuePair<string, string> f in m_Fields)
                    {
                        if (sb.Length > 0)
                            sb.Append('&');
                        sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                MemoryStream ms = new MemoryStream();
                foreach (KeyValuePair<string, string> f in m_Fields)
                    Write(ms, "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (Tuple<string, byte[], string, string> f in m_Files)
                {
                    Write(ms, "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
                    ms.Write(f.Item2, 0, f.Item2.Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}

// Stand-in for the Unity engine: WWW downloads (file:// read at once, http to this machine on a background task, any
// other host answers a network error) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        internal HttpContent ToContent()
        {
            if (m_Files.Count == 0) return new FormUrlEncodedContent(m_Fields);
            var mp = new MultipartFormDataContent();
            foreach (var f in m_Fields) mp.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (var f in m_Files)
            {
                var bc = new ByteArrayContent(f.Item2);
                bc.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                mp.Add(bc, f.Item1, f.Item3);
            }
            return mp;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool m_Done;
        byte[] m_Bytes;
        string m_Error;
        Texture2D m_Texture;

        public string url { get; }

        public WWW(string url) : this(url, (HttpContent)null, false) { }
        public WWW(string url, WWWForm form) : this(url, form?.ToContent(), true)
        {
            lock (Posted) Posted.Add(url + " " + string.Join("&", (form?.m_Fields ?? new List<KeyValuePair<string, string>>()).Select(f => f.Key + "=" + f.Value)));
        }

        // Every form posted, as "url field=value&...", for tests.
        public static readonly List<string> Posted = new List<string>();

        WWW(string url, HttpContent body, bool post)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try { m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
                catch (Exception e) { m_Error = "Couldn't open file " + url.Substring(7) + ": " + e.Message; }
                m_Done = true;
                return;
            }
            Uri target;
            if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out target) || !target.IsLoopback)
            {
                m_Error = "Cannot resolve destination host";
                m_Done = true;
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = post ? await s_Client.PostAsync(url, body) : await s_Client.GetAsync(url))
                    {
                        m_Bytes = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { m_Error = e.GetBaseException().Message; m_Bytes = new byte[0]; }
                finally { body?.Dispose(); m_Done = true; }
            });
        }

        public override bool keepWaiting => !m_Done;
        public string error => m_Done ? m_Error : null;
        public byte[] bytes => m_Done ? m_Bytes ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        // The downloaded image (a blank one if the data is not a readable PNG).
        public Texture2D texture
        {
            get
            {
                if (!m_Done) return null;
                if (m_Texture == null) { m_Texture = new Texture2D(0, 0); m_Texture.LoadPng(m_Bytes); }
                return m_Texture;
            }
        }
        /// <summary>
        /// This does nothing, so a background download keeps running to its end, whereas Unity's
        /// Dispose stops the download and frees its data.
        /// </summary>
        public void Dispose() { }
    }
}

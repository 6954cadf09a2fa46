// Stand-in for the Unity engine (UnityEngine.WWW): real downloads. http(s) goes through HttpClient
// on a worker thread; file:// reads the file; jar:file://...!/assets/<path> (an Android package)
// reads <Application.streamingAssetsPath>/<path>. isDone flips when the transfer ends, so code that
// polls it or yields the WWW on the engine loop resumes then.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Http = new HttpClient();

        private readonly string m_Url;
        private volatile bool m_Done;
        private volatile float m_Progress;
        private byte[] m_Bytes;
        private string m_Error;
        private string m_Text;
        private AssetBundle m_AssetBundle;
        private readonly WWWForm m_Form;

        public WWW(string url)
        {
            m_Url = url;
            Task.Run(Fetch);
        }

        // A form makes the request a POST of the form's fields (application/x-www-form-urlencoded).
        public WWW(string url, WWWForm form)
        {
            m_Url = url;
            m_Form = form;
            Task.Run(Fetch);
        }

        /// <summary>
        /// Both overloads ignore the version and the crc and keep no cache, so every call downloads
        /// again; Unity caches bundles by version and checks the crc.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);

        private async Task Fetch()
        {
            try
            {
                string local = LocalPath(m_Url);
                if (local != null)
                {
                    if (File.Exists(local)) m_Bytes = File.ReadAllBytes(local);
                    else m_Error = "Couldn't open file " + local;
                    return;
                }
                using (HttpResponseMessage response = m_Form != null
                    ? await s_Http.PostAsync(m_Url, new FormUrlEncodedContent(m_Form.fields))
                    : await s_Http.GetAsync(m_Url, HttpCompletionOption.ResponseHeadersRead))
                {
                    long? total = response.Content.Headers.ContentLength;
                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    using (MemoryStream buffer = new MemoryStream())
                    {
                        byte[] chunk = new byte[81920];
                        int n;
                        while ((n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                        {
                            buffer.Write(chunk, 0, n);
                            if (total > 0) m_Progress = Math.Min(0.99f, (float)buffer.Length / total.Value);
                        }
                        m_Bytes = buffer.ToArray();
                    }
                    if (!response.IsSuccessStatusCode)
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException?.Message ?? e.Message;
            }
            finally
            {
                m_Done = true;
            }
        }

        private static string LocalPath(string url)
        {
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                int assets = url.IndexOf("!/assets/", StringComparison.Ordinal);
                if (assets >= 0) return Path.Combine(Application.streamingAssetsPath, url.Substring(assets + "!/assets/".Length));
                return url.Substring("jar:file://".Length);
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                // file:///C:/x on Windows
                if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
                return path;
            }
            return null;
        }

        public string url => m_Url;
        public bool isDone => m_Done;
        public float progress => m_Done ? 1f : m_Progress;
        public string error => m_Done ? m_Error : null;
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;

        public byte[] bytes => m_Done && m_Bytes != null ? m_Bytes : new byte[0];

        public string text
        {
            get
            {
                if (!m_Done || m_Bytes == null) return string.Empty;
                if (m_Text != null) return m_Text;
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        // The bundle downloaded (a placeholder bundle named after the file; see Placeholders.cs).
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done || m_Error != null) return null;
                return m_AssetBundle ?? (m_AssetBundle = AssetBundle.Create(new Uri(m_Url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(m_Url).AbsolutePath : m_Url));
            }
        }

        public override bool keepWaiting => !m_Done;

        /// <summary>
        /// Dispose does nothing in this stub, so a transfer still running carries on to the end;
        /// Unity aborts the download and frees it.
        /// </summary>
        public void Dispose() { }
    }

    // Stand-in for UnityEngine.WWWForm: the fields a WWW posts.
    public class WWWForm
    {
        internal readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> fields = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new System.Collections.Generic.KeyValuePair<string, string>(fieldName, value));
        }
    }
}

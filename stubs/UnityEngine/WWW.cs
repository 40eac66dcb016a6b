// Stand-in for Unity's WWW (the engine does not run here): a real HTTP GET (5 s timeout) run in
// the background; a coroutine yielding it resumes when it is done. On failure `error` holds the
// message; on success `texture` is a blank texture (the size read from a PNG's header).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        readonly Task task;
        byte[] data = new byte[0];
        string m_error;

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        if (!response.IsSuccessStatusCode)
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        data = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception ex)
                {
                    m_error = ex is TaskCanceledException ? "Request timeout" : ex.GetBaseException().Message;
                }
            });
        }

        public WWW(string url, WWWForm form) : this(url)
        {
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        public float progress => isDone ? 1 : 0;
        public string error => isDone ? m_error : null;
        public byte[] bytes => isDone ? data : new byte[0];
        public string text => isDone ? Encoding.UTF8.GetString(data) : "";
        public Dictionary<string, string> responseHeaders => new Dictionary<string, string>();

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                if (isDone && m_error == null)
                    t.LoadImage(data);
                return t;
            }
        }

        public override bool keepWaiting => !isDone;

        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);

        public static string EscapeURL(string s) => Uri.EscapeDataString(s);

        public void Dispose()
        {
        }
    }

    public class WWWForm
    {
        readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value) => fields[fieldName] = value;

        public void AddField(string fieldName, int i) => fields[fieldName] = i.ToString();
    }
}

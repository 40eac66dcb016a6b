// Stand-in for Unity's WWW (the engine does not run here): a real HTTP GET (5 s timeout) run in
// the background; a coroutine yielding it resumes when it is done. On failure `error` holds the
// message; on success `texture` is a blank texture (the size read from a PNG's header).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        readonly Task task;
        byte[] data = new byte[0];
        string m_error;

        public WWW(string url)
        {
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

        public bool isDone => task.IsCompleted;
        public string error => isDone ? m_error : null;
        public string text => isDone ? Encoding.UTF8.GetString(data) : "";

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
    }
}

// Stand-in for UnityEngine's WWW and WWWForm (and the UnityEngine.Networking namespace): real HTTP
// through .NET's HttpClient. The request is sent in the background as soon as the WWW is made; a
// coroutine that yields it resumes once the response has arrived. So that runs repeat exactly, that is
// always the next frame: a look at the WWW from then on (keepWaiting, isDone, text, error) waits for
// the response if it is not in yet.
// As in Unity, an HTTP error status or a failed connection sets error, and text holds what came back.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    /// <summary>One HTTP request in flight (shared by WWW).</summary>
    internal sealed class HttpCall
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task<Response> task;

        internal sealed class Response
        {
            public long code;
            public byte[] body = new byte[0];
            public string error;
        }

        internal HttpCall(string url, HttpContent content)
        {
            Debug.Log("[net] " + (content == null ? "GET " : "POST ") + url);
            task = Send(url, content);
        }

        static async Task<Response> Send(string url, HttpContent content)
        {
            Response r = new Response();
            try
            {
                using (HttpResponseMessage m = content == null ? await client.GetAsync(url).ConfigureAwait(false) : await client.PostAsync(url, content).ConfigureAwait(false))
                {
                    r.code = (long)m.StatusCode;
                    r.body = await m.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!m.IsSuccessStatusCode) r.error = r.code + " " + m.ReasonPhrase;
                }
            }
            catch (HttpRequestException) { r.error = "Cannot connect to destination host"; }
            catch (TaskCanceledException) { r.error = "Request timeout"; }
            catch (Exception e) { r.error = e.Message; }
            return r;
        }

        internal bool Arrived { get { return task.IsCompleted; } }
        internal Response Result { get { return task.GetAwaiter().GetResult(); } }
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpCall call;
        readonly int madeInFrame = Time.frameCount;

        public WWW(string url) { this.url = url; call = new HttpCall(url, null); }
        public WWW(string url, WWWForm form) { this.url = url; call = new HttpCall(url, form.Content()); }

        public string url { get; private set; }
        /// <summary>False in the frame the request was made, from the next frame on true once the response is in.</summary>
        public bool isDone { get { return Time.frameCount != madeInFrame && call.Result != null; } }
        public float progress { get { return call.Arrived ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return call.Result.error; } }
        public byte[] bytes { get { return call.Result.body; } }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
        public void Dispose() { }
    }

    /// <summary>Form fields, posted as application/x-www-form-urlencoded in UTF-8.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        internal HttpContent Content() { return new FormUrlEncodedContent(fields); }
    }
}

/*
 * Stand-in for Unity's WWW and WWWForm, making real HTTP requests with System.Net.Http: a WWW
 * starts its request when made (a GET, or a form POST), and a coroutine that yields it resumes once
 * the reply is in (text, or error for a failed request or a non-2xx status). The game's code names
 * its servers by host name; the setting GAME_SERVER (host:port, e.g. 127.0.0.1:5080) sends every
 * request to that address instead, keeping the path, so that they reach a server on this machine
 * such as the stage server stand-in (stubs/StageServer).
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient s_Client = new HttpClient();

        volatile bool m_Done;
        string m_Text = "", m_Error;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpContent content = form == null ? null : new FormUrlEncodedContent(form.m_Fields);
            Task.Run(() => Send(Address(url), content));
        }

        public string url { get; private set; }
        public bool isDone { get { return m_Done; } }
        public string text { get { return m_Done ? m_Text : ""; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public override bool keepWaiting { get { return !m_Done; } }

        /// <summary>The url with its scheme, host and port replaced by $GAME_SERVER when that is set.</summary>
        internal static string Address(string url)
        {
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) return url;
            var to = new Uri(server.Contains("://") ? server : "http://" + server);
            var b = new UriBuilder(url) { Scheme = to.Scheme, Host = to.Host, Port = to.Port };
            return b.Uri.ToString();
        }

        async Task Send(string address, HttpContent content)
        {
            try
            {
                using (var reply = content == null ? await s_Client.GetAsync(address) : await s_Client.PostAsync(address, content))
                {
                    m_Text = Encoding.UTF8.GetString(await reply.Content.ReadAsByteArrayAsync());
                    if (!reply.IsSuccessStatusCode) m_Error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            finally
            {
                m_Done = true;
            }
        }
    }
}

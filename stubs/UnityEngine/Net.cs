// Stand-in for Unity's engine: WWW, WWWForm and UnityWebRequest (real HTTP POSTs through System.Net.Http).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    // Outcome of one request.
    internal sealed class HttpResult
    {
        public string text = "";
        public string error;
        public bool networkError;
        public bool httpError;

        /// <summary>
        /// Every request times out after 10 seconds here, while UnityWebRequest's timeout defaults
        /// to 0, which means none.
        /// </summary>
        private static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        // Starts an x-www-form-urlencoded POST at once.
        public static Task<HttpResult> Post(string url, WWWForm form)
        {
            var fields = form != null ? form.m_fields.ToArray() : new KeyValuePair<string, string>[0];
            return Task.Run(async () =>
            {
                var r = new HttpResult();
                try
                {
                    using (HttpResponseMessage resp = await s_client.PostAsync(url, new FormUrlEncodedContent(fields)))
                    {
                        r.text = await resp.Content.ReadAsStringAsync();
                        if (!resp.IsSuccessStatusCode)
                        {
                            r.httpError = true;
                            r.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    r.networkError = true;
                    r.error = "Request timeout";
                }
                catch (Exception e)
                {
                    r.networkError = true;
                    r.error = e.Message;
                }
                return r;
            });
        }

        // Blocks until the request has finished.
        public static HttpResult Wait(Task<HttpResult> task)
        {
            if (!task.Wait(TimeSpan.FromSeconds(15)))
            {
                return new HttpResult { networkError = true, error = "Request timeout" };
            }
            return task.Result;
        }
    }

    public class WWW
    {
        private readonly Task<HttpResult> m_task;
        private HttpResult m_result;
        public WWW(string url, WWWForm form) => m_task = HttpResult.Post(url, form);
        public string text => Finish().text;
        public string error => Finish().error;

        internal HttpResult Finish()
        {
            if (m_result == null)
            {
                m_result = HttpResult.Wait(m_task);
            }
            return m_result;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal string m_text = "";
        public string text => m_text;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_request;
        internal override bool isDone => m_request.m_task.IsCompleted;
    }

    public class UnityWebRequest
    {
        private string m_url;
        private WWWForm m_form;
        internal Task<HttpResult> m_task;
        private HttpResult m_result;
        private readonly DownloadHandler m_handler = new DownloadHandler();

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { m_url = uri, m_form = formData };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_task = HttpResult.Post(m_url, m_form);
            return new UnityWebRequestAsyncOperation { m_request = this };
        }

        /// <summary>
        /// Reading any result property blocks for up to 15 seconds until the request ends, whereas
        /// Unity's properties return the current state without waiting. Before SendWebRequest, an
        /// empty result is given.
        /// </summary>
        internal HttpResult Finish()
        {
            if (m_result == null && m_task != null)
            {
                m_result = HttpResult.Wait(m_task);
                m_handler.m_text = m_result.text;
            }
            return m_result ?? new HttpResult();
        }

        public bool isNetworkError => Finish().networkError;
        public bool isHttpError => Finish().httpError;
        public string error => Finish().error;

        public DownloadHandler downloadHandler
        {
            get
            {
                Finish();
                return m_handler;
            }
        }
    }
}

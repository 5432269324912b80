// Stands in for Unity's engine: WWW and WWWForm, a real HTTP request that a coroutine can wait for.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW
    {
        static HttpClient client = new HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };
        Task task;

        public string error { get; private set; }
        public string text { get; private set; }

        /// <summary>POSTs the form to the url at once.</summary>
        public WWW(string url, WWWForm form)
        {
            task = Send(url, new FormUrlEncodedContent(form.fields));
        }

        async Task Send(string url, HttpContent content)
        {
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (System.Exception e)
            {
                error = e.Message;
                text = string.Empty;
            }
        }

        /// <summary>Blocks until the answer is in, so a frame waiting on it ends the same way every run.</summary>
        internal void Wait()
        {
            task.Wait();
        }
    }
}

// Stand-in for Unity's WWW and WWWForm (not Unity): real HTTP through HttpClient, which honours the http_proxy setting.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        internal HttpContent Content() { return new FormUrlEncodedContent(_fields); }
    }

    /// <summary>Sends at once; a coroutine that yields it resumes once the answer is in.</summary>
    public class WWW
    {
        static readonly HttpClient _client = new HttpClient();
        volatile bool _done;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url) { Send(new HttpRequestMessage(HttpMethod.Get, url)); }
        public WWW(string url, WWWForm form) { Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = form.Content() }); }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            // postData must not be null: ByteArrayContent throws, unlike Unity, which then sends a
            // GET.
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (var header in headers)
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            Send(request);
        }

        public bool isDone { get { return _done; } }
        public string error { get { return _error; } }
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return Encoding.UTF8.GetString(_bytes); } }

        // Art is not decoded here: a placeholder texture.
        public Texture2D texture { get { return new Texture2D(); } }

        async void Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await _client.SendAsync(request))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _done = true;
        }
    }
}

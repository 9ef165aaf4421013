// Stand-in for Unity's WWW and WWWForm: real HTTP requests through HttpClient, done when polled.
// $GAME_HTTP_HOSTS ("host=address:port,...") sends a request for a host to the address given (the
// game's fixed download host to the stand-in server on this machine), as a device's hosts file would.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// HttpClient gives up after 30 seconds, and the request then reports an error. Unity's WWW
        /// has no timeout of its own.
        /// </summary>
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<HttpResponseMessage> _request;
        string _text;
        byte[] _bytes;
        string _error;

        public WWW(string url)
        {
            _request = _client.GetAsync(MapHost(url));
        }

        public WWW(string url, WWWForm form)
        {
            _request = _client.PostAsync(MapHost(url), new FormUrlEncodedContent(form.Fields));
        }

        public WWW(string url, byte[] postData)
        {
            ByteArrayContent content = new ByteArrayContent(postData);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            _request = _client.PostAsync(MapHost(url), content);
        }

        /// <summary>The url with its host replaced by the address that $GAME_HTTP_HOSTS gives for it, if any.</summary>
        static string MapHost(string url)
        {
            string hosts = Environment.GetEnvironmentVariable("GAME_HTTP_HOSTS");
            if (string.IsNullOrEmpty(hosts)) return url;
            UriBuilder uri = new UriBuilder(url);
            foreach (string pair in hosts.Split(','))
            {
                string[] hostAddress = pair.Split('=');
                if (hostAddress.Length != 2 || !string.Equals(hostAddress[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                string[] address = hostAddress[1].Trim().Split(':');
                uri.Host = address[0];
                if (address.Length > 1) uri.Port = int.Parse(address[1]);
                return uri.Uri.AbsoluteUri;
            }
            return url;
        }

        public bool isDone { get { return _request.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }

        public string error
        {
            get
            {
                if (!isDone) return null;
                Finish();
                return _error;
            }
        }

        public string text
        {
            get
            {
                if (!isDone) return "";
                Finish();
                return _text ?? "";
            }
        }

        public byte[] bytes
        {
            get
            {
                if (!isDone) return new byte[0];
                Finish();
                return _bytes ?? new byte[0];
            }
        }

        void Finish()
        {
            if (_text != null || _error != null) return;
            if (_request.IsFaulted || _request.IsCanceled)
            {
                _error = _request.Exception != null ? _request.Exception.GetBaseException().Message : "Request timeout";
                return;
            }
            HttpResponseMessage response = _request.Result;
            _bytes = response.Content.ReadAsByteArrayAsync().Result;
            _text = System.Text.Encoding.UTF8.GetString(_bytes);
            if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
        }

        public void Dispose() { }
    }
}

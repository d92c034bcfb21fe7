// Replacement for the BestHTTP plug-in (HTTPRequest, HTTPResponse, HTTPMethods) over
// System.Net.Http. Send() makes the request; the callback comes on the next frame, on the game's
// thread, with the response, or with Exception set and no response. With STAND_IN_SERVER set the
// request goes there instead, keeping path and query.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public enum HTTPMethods { Get, Post }

    public sealed class HTTPResponse
    {
        internal HTTPResponse(string dataAsText)
        {
            DataAsText = dataAsText;
        }

        public string DataAsText { get; private set; }
    }

    public sealed class HTTPRequest
    {
        private readonly Uri _uri;
        private readonly HTTPMethods _method;
        private readonly OnRequestFinishedDelegate _callback;
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            _uri = uri;
            _method = method;
            _callback = callback;
        }

        public Exception Exception { get; private set; }

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddHeader(string name, string value)
        {
            _headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public HTTPRequest Send()
        {
            HTTPResponse response = null;
            try
            {
                var message = new HttpRequestMessage(_method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Engine.Redirect(_uri));
                foreach (var header in _headers)
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                if (_fields.Count > 0) message.Content = new FormUrlEncodedContent(_fields);
                // Unlike BestHTTP, which sends in the background, this blocks the game's thread
                // until the reply arrives or the ten-second timeout passes.
                using (var reply = Engine.http.Send(message))
                    response = new HTTPResponse(reply.Content.ReadAsStringAsync().Result);
            }
            catch (Exception e)
            {
                Exception = e;
            }
            Engine.EachFrame(() =>
            {
                _callback(this, response);
                return false;
            });
            return this;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using LorlaZa.Data.Stackmob.API;
using LorlaZa.Data.Stackmob.Callback;
using LorlaZa.Data.Stackmob.Exception;
using PelviVio.Enumeration;

namespace LorlaZa.Data.Stackmob.Request
{
    /// <summary>
    /// One HTTP call to StackMob.BaseUrl + Path, sent at once and answered on the caller's thread.
    /// Arguments go into the query string of a GET or DELETE; a body comes from GetRequestBody.
    /// Every request carries the app's API version (Accept) and key (X-StackMob-API-Key).
    /// </summary>
    public class StackMobRequest
    {
        protected readonly StackMobSession session;
        protected readonly string methodName;

        private readonly HttpRequestVerb _verb;
        private readonly Dictionary<string, string> _arguments;
        private readonly StackMobRawCallback _callback;
        private readonly IStackMobRedirectedCallback _redirectedCallback;

        public StackMobRequest(StackMobSession session, HttpRequestVerb verb, StackMobOptions options,
                               Dictionary<string, string> args, string methodName,
                               StackMobRawCallback callback, IStackMobRedirectedCallback redirectedCallback)
        {
            this.session = session;
            this.methodName = methodName;
            _verb = verb;
            _arguments = args;
            _callback = callback;
            _redirectedCallback = redirectedCallback;
        }

        protected virtual string Path
        {
            get { return "/" + methodName; }
        }

        protected virtual string ContentType
        {
            get { return "application/json"; }
        }

        /// <summary>
        /// Whether a refused access token may be renewed with the session's refresh token. Token
        /// requests say no; this client renews none by itself, so nothing asks yet.
        /// </summary>
        protected virtual bool TryRefreshToken
        {
            get { return true; }
        }

        /// <summary>
        /// Null: no body.
        /// </summary>
        protected virtual string GetRequestBody()
        {
            return null;
        }

        protected static string FormatQueryString(Dictionary<string, string> arguments)
        {
            return string.Join("&", arguments.Select(a => Uri.EscapeDataString(a.Key) + "=" +
                                                          Uri.EscapeDataString(a.Value)).ToArray());
        }

        public void SendRequest()
        {
            var query = (_verb == HttpRequestVerb.Get || _verb == HttpRequestVerb.Delete)
                                ? FormatQueryString(_arguments) : string.Empty;
            var url = API.StackMob.BaseUrl.TrimEnd('/') + Path + (query.Length > 0 ? "?" + query : string.Empty);
            var body = GetRequestBody();
            var requestHeaders = new Dictionary<string, string>
                                     {
                                             {"Accept", "application/vnd.stackmob+json; version=" + session.ApiVersion},
                                             {"X-StackMob-API-Key", session.Key},
                                     };

            HttpWebResponse response;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = GetStringValue(_verb);
                request.Accept = requestHeaders["Accept"];
                request.Headers["X-StackMob-API-Key"] = session.Key;
                if (body != null)
                {
                    requestHeaders["Content-Type"] = request.ContentType = ContentType;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    using (var stream = request.GetRequestStream())
                        stream.Write(bytes, 0, bytes.Length);
                }
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                // An error status still has a response; only a request that got none is unsent.
                response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    _callback.Unsent(new StackMobException(e.Message));
                    return;
                }
            }

            string responseBody;
            var responseHeaders = new Dictionary<string, string>();
            var status = (int)response.StatusCode;
            var responseUrl = response.ResponseUri.ToString();
            using (response)
            {
                foreach (var key in response.Headers.AllKeys)
                    responseHeaders[key] = response.Headers[key];
                using (var reader = new StreamReader(response.GetResponseStream()))
                    responseBody = reader.ReadToEnd();
            }

            // HttpWebRequest follows redirects itself; the redirected callback is told the new address.
            if (_redirectedCallback != null && responseUrl != url)
                _redirectedCallback.Redirected(url, responseHeaders, responseBody, responseUrl);

            _callback.SetDone(_verb, url, requestHeaders, body, status, responseHeaders, responseBody);
        }

        /// <summary>
        /// The wire text of an enum value, from its EnumStringValue attribute.
        /// </summary>
        private static string GetStringValue(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return ((EnumStringValue)Attribute.GetCustomAttribute(field, typeof(EnumStringValue))).Value;
        }
    }
}

using System.Collections.Generic;
using LorlaZa.Data.Stackmob.Exception;

namespace LorlaZa.Data.Stackmob.Callback
{
    /// <summary>
    /// Receives a request's whole exchange: Unsent when no response came back, otherwise Done with
    /// the request and the response as they went over the wire, whatever the status code.
    /// </summary>
    public abstract class StackMobRawCallback
    {
        public abstract void Unsent(StackMobException e);

        public abstract void TemporaryPasswordResetRequired(StackMobException e);

        public abstract void Done(HttpRequestVerb requestVerb, string requestURL,
                                  Dictionary<string, string> requestHeaders, string requestBody,
                                  int responseStatusCode, Dictionary<string, string> responseHeaders,
                                  string responseBody);

        /// <summary>
        /// The entry the request (or a wrapping callback) hands its result to.
        /// </summary>
        public void SetDone(HttpRequestVerb requestVerb, string requestURL,
                            Dictionary<string, string> requestHeaders, string requestBody,
                            int responseStatusCode, Dictionary<string, string> responseHeaders,
                            string responseBody)
        {
            Done(requestVerb, requestURL, requestHeaders, requestBody, responseStatusCode, responseHeaders,
                 responseBody);
        }
    }
}

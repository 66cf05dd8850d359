using System.Collections.Generic;
using LorlaZa.Data.Stackmob.Exception;

namespace LorlaZa.Data.Stackmob.Callback
{
    /// <summary>
    /// Splits the exchange in two: a 2xx status gives Success with the response body, anything else,
    /// and a request that was never answered, gives Failure.
    /// </summary>
    public abstract class StackMobCallback : StackMobRawCallback
    {
        public abstract void Success(string responseBody);

        public abstract void Failure(StackMobException e);

        public override void Unsent(StackMobException e)
        {
            Failure(e);
        }

        public override void TemporaryPasswordResetRequired(StackMobException e)
        {
            Failure(e);
        }

        public override void Done(HttpRequestVerb requestVerb, string requestURL,
                                  Dictionary<string, string> requestHeaders, string requestBody,
                                  int responseStatusCode, Dictionary<string, string> responseHeaders,
                                  string responseBody)
        {
            if (responseStatusCode >= 200 && responseStatusCode < 300)
                Success(responseBody);
            else
                Failure(new StackMobException(string.Format("{0}: {1}", responseStatusCode, responseBody)));
        }
    }
}

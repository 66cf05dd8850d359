using System.Collections.Generic;
using LorlaZa.Data.Stackmob.Callback;
using LorlaZa.Data.Stackmob.Request;

namespace LorlaZa.Data.Stackmob.API
{
    /// <summary>
    /// The app's schemas. Get reads every object of one schema: GET /schema, answered with a JSON array.
    /// </summary>
    public class StackMobDatastore
    {
        private readonly StackMobSession _session;

        internal StackMobDatastore(StackMobSession session)
        {
            _session = session;
        }

        public void Get(string schema, StackMobRawCallback callback)
        {
            new StackMobRequest(_session, HttpRequestVerb.Get, StackMobOptions.Https(false),
                    new Dictionary<string, string>(), schema, callback, null).SendRequest();
        }
    }
}

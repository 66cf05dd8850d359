using System;

namespace LorlaZa.Data.Stackmob.API
{
    /// <summary>
    /// The client's entry point: one app (API version and key) with its session and datastore.
    /// The instance built last is the one users log in through.
    /// </summary>
    public class StackMob
    {
        /// <summary>
        /// Where every request goes; the scheme is the one written here. Read from STACKMOB_URL.
        /// </summary>
        public static string BaseUrl { get; set; } =
                Environment.GetEnvironmentVariable("STACKMOB_URL") ?? "http://127.0.0.1:8089/";

        internal static StackMob Current { get; private set; }

        internal StackMobSession Session { get; private set; }

        public StackMobDatastore Datastore { get; private set; }

        public StackMob(int apiVersion, string apiKey)
        {
            Session = new StackMobSession(apiVersion, apiKey);
            Datastore = new StackMobDatastore(Session);
            Current = this;
        }
    }
}

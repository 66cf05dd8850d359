using System.Collections.Generic;
using LorlaZa.Data.Stackmob.Callback;
using LorlaZa.Data.Stackmob.Request;

namespace LorlaZa.Data.Stackmob.Model
{
    /// <summary>
    /// A user of the app's user schema. Login goes through the StackMob instance built last, whose
    /// session keeps the tokens the server hands back.
    /// </summary>
    public class StackMobUser : StackMobModel
    {
        private readonly string _username;
        private readonly string _password;

        public StackMobUser(string username, string password)
        {
            _username = username;
            _password = password;
        }

        /// <summary>
        /// Sends the access-token log-in; on success the callback gets the user object as its body.
        /// </summary>
        public void Login(StackMobCallback callback)
        {
            var arguments = new Dictionary<string, string>
                                {
                                        {"username", _username},
                                        {"password", _password},
                                };

            new StackMobAccessTokenRequest(API.StackMob.Current.Session, "accessToken",
                    API.StackMobOptions.Https(true), arguments, callback, null).SendRequest();
        }
    }
}

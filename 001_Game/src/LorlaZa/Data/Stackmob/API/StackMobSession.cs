using System;

namespace LorlaZa.Data.Stackmob.API
{
    /// <summary>
    /// The app's identity and the OAuth2 tokens of the user logged in last.
    /// </summary>
    public class StackMobSession
    {
        public StackMobSession(int apiVersion, string key)
        {
            ApiVersion = apiVersion;
            Key = key;
            UserObjectName = "user";
            UserIdName = "username";
        }

        public int ApiVersion { get; private set; }

        public string Key { get; private set; }

        /// <summary>
        /// The schema that holds the users; log-in requests go under it.
        /// </summary>
        public string UserObjectName { get; private set; }

        /// <summary>
        /// The field of a user object that names it.
        /// </summary>
        public string UserIdName { get; private set; }

        public string LastUserNameLogin { get; set; }

        public string AccessToken { get; private set; }

        public string MacKey { get; private set; }

        public string RefreshToken { get; private set; }

        public DateTime AccessTokenExpiration { get; private set; }

        public void SetTokensAndExpiration(string accessToken, string macKey, string refreshToken,
                                           int expiresInSeconds)
        {
            AccessToken = accessToken;
            MacKey = macKey;
            RefreshToken = refreshToken;
            AccessTokenExpiration = DateTime.UtcNow.AddSeconds(expiresInSeconds);
        }
    }
}

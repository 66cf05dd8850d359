/*
 * Builds the form-encoded POST that obtains or renews a MAC access token and intercepts its
 * response before the caller sees it. The constructor adds the MAC settings to the argument
 * dictionary, forces HTTPS and wraps the caller's callback in IntermediaryCallback. That wrapper
 * parses a JSON reply and stores the access token, MAC key, refresh token and expiry on the shared
 * session. It then records the login name and forwards only the embedded user object to the
 * original callback. NewRefreshTokenRequest is the shortcut for renewing with the session's stored
 * refresh token.
 */
using System.Collections.Generic;
using LorlaZa.Data.Stackmob.API;
using LorlaZa.Data.Stackmob.Callback;
using LorlaZa.Data.Stackmob.Exception;
using PelviVio.Data.Serialization;
using UnityEngine;

namespace LorlaZa.Data.Stackmob.Request
{
    public class StackMobAccessTokenRequest : StackMobRequest
    {
        /// <summary>
        /// Holds the same dictionary passed to the constructor, after AddAuthConfig has added the
        /// MAC entries, so the body carries the grant data and the token settings together.
        /// </summary>
        private readonly Dictionary<string, string> _bodyArguments;

        public StackMobAccessTokenRequest(StackMobSession session, string method,
                                          StackMobOptions options, Dictionary<string, string> arguments,
                                          StackMobRawCallback cb, IStackMobRedirectedCallback redirCb)
                : base(session, HttpRequestVerb.Post, options.WithHttps(true),
                        AddAuthConfig(arguments), method, new IntermediaryCallback(session, cb), redirCb)
        {
            _bodyArguments = arguments;
        }

        protected override string Path
        {
            // For example, a UserObjectName of user with the refreshToken method gives
            // /user/refreshToken.
            get { return "/" + session.UserObjectName + "/" + methodName; }
        }

        protected override string ContentType
        {
            get { return "application/x-www-form-urlencoded"; }
        }

        protected override bool TryRefreshToken
        {
            // Fixed at false for this request type, because this request itself produces the
            // tokens a refresh would need.
            get { return false; }
        }

        public static StackMobAccessTokenRequest NewRefreshTokenRequest(
                StackMobSession session, IStackMobRedirectedCallback redirectedCallback,
                StackMobRawCallback callback)
        {
            // Relies on the session already holding a refresh token from an earlier token
            // response.
            var arguments = new Dictionary<string, string>
                                {
                                        {"grant_type", "refresh_token"},
                                        {"refresh_token", session.RefreshToken},
                                };

            return new StackMobAccessTokenRequest(session, "refreshToken",
                    StackMobOptions.Https(true),
                    arguments, callback, redirectedCallback);
        }

        protected override string GetRequestBody()
        {
            return FormatQueryString(_bodyArguments);
        }

        /// <summary>
        /// Mutates the caller's dictionary. Add throws ArgumentException if token_type or
        /// mac_algorithm is already present, so a given dictionary can back only one request.
        /// </summary>
        private static Dictionary<string, string> AddAuthConfig(Dictionary<string, string> arguments)
        {
            arguments.Add("token_type", "mac");
            arguments.Add("mac_algorithm", "hmac-sha-1");
            return arguments;
        }

        private class IntermediaryCallback : StackMobRawCallback
        {
            private readonly StackMobSession _session;
            private readonly StackMobRawCallback _callback;

            public IntermediaryCallback(StackMobSession session, StackMobRawCallback callback)
            {
                _session = session;
                _callback = callback;
            }

            /// <summary>
            /// Failures before sending, and password-reset signals, pass straight to the wrapped
            /// callback without touching the session.
            /// </summary>
            public override void Unsent(StackMobException e)
            {
                _callback.Unsent(e);
            }

            public override void TemporaryPasswordResetRequired(StackMobException e)
            {
                _callback.TemporaryPasswordResetRequired(e);
            }

            public override void Done(HttpRequestVerb requestVerb, string requestURL, Dictionary
                <string, string> requestHeaders, string requestBody, int responseStatusCode,
                                      Dictionary<string, string> responseHeaders, string responseBody
                    )
            {
                string forwardedBody = responseBody;

                Debug.Log(string.Format("Value of responseStatusCode: {0}",responseStatusCode));

                // A 404 body is forwarded unparsed, and token handling is skipped entirely.
                if (responseStatusCode == 404)
                {
                    _callback.SetDone(requestVerb, requestURL, requestHeaders, requestBody,
                                      responseStatusCode, responseHeaders, forwardedBody);
                    return;
                }
 
                JsonElement root = Json.DeserializeToElement(responseBody);
                if (root.IsJsonObject)
                {
                    JsonObject rootObj = root.AsJsonObject();
                    JsonElement tokenElt, secretElt, expiresElt, refreshTokenElt;

                    // This is a bit convoluted, but really all we need to do is:
                    // - Set the tokens in the session
                    // - Extract the user object (if one was included in the response)
                    if (rootObj.TryGetValue("access_token", out tokenElt) && tokenElt.IsJsonPrimitive &&
                        tokenElt.AsJsonPrimitive().IsString &&
                        rootObj.TryGetValue("mac_key", out secretElt) && secretElt.IsJsonPrimitive &&
                        secretElt.AsJsonPrimitive().IsString &&
                        rootObj.TryGetValue("expires_in", out expiresElt) && expiresElt.IsJsonPrimitive &&
                        expiresElt.AsJsonPrimitive().IsNumber &&
                        rootObj.TryGetValue("refresh_token", out refreshTokenElt) && refreshTokenElt.IsJsonPrimitive &&
                        refreshTokenElt.AsJsonPrimitive().IsString)
                    {
                        // Reached only when all four fields are present with the expected JSON
                        // types. Otherwise the session is left unchanged and the raw response body
                        // is forwarded; expires_in is passed on as an int.
                        _session.SetTokensAndExpiration(tokenElt.AsString(), secretElt.AsString(),
                                                        refreshTokenElt.AsString(),
                                                        expiresElt.AsInt());

                        JsonElement stackmobElt = rootObj["stackmob"];
                        if (stackmobElt != null && stackmobElt.IsJsonObject)
                        {
                            JsonElement userElt = stackmobElt.AsJsonObject()["user"];
                            // The login name is read from the user object's field whose name is
                            // given by the session's UserIdName.
                            _session.LastUserNameLogin =
                                    userElt.AsJsonObject()[_session.UserIdName].AsString();
                            // Replaces the forwarded body so the caller receives only the user
                            // object rather than the whole token payload.
                            forwardedBody = Json.SerializeFromElement(userElt);
                        }
                        else
                        {
                            Debug.LogWarning("stackmobElt is null");
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Unable to set access token, elements are null");
                    }
                }

                // Reached for every non-404 response, whether or not tokens were set. A JSON root
                // that is not an object also falls through here with its original body.
                _callback.SetDone(requestVerb, requestURL, requestHeaders, requestBody,
                                  responseStatusCode, responseHeaders, forwardedBody);
            }
        }
    }
}

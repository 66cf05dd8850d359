using System;
using UnityEngine;
using Game.Data;
using Social;

namespace Game
{
    /// <summary>
    /// Facebook and Twitter log-in and posting. The share texts come from the server config: each
    /// serialized field holds the key of a config value, as LocationController and DataController
    /// read theirs. The "Processed" texts are those templates with the values filled in: {0} is the
    /// bit.ly link in the share texts, and in the win texts {0} is the prize name and {1} the link.
    /// </summary>
    public class SocialController : MonoBehaviour
    {
        [SerializeField] string m_FacebookAngelShareTextKey;
        [SerializeField] string m_FacebookDevilShareTextKey;
        [SerializeField] string m_TwitterAngelShareTextKey;
        [SerializeField] string m_TwitterDevilShareTextKey;
        [SerializeField] string m_FacebookWinTextKey;
        [SerializeField] string m_TwitterWinTextKey;
        [SerializeField] string m_FacebookBitlyLinkKey;
        [SerializeField] string m_FacebookBitlyLinkNameKey;

        static SocialController _Instance;

        public static bool IsLoggedIntoFacebook { get { return SocialNetwork.Facebook.IsLoggedIn; } }
        // The Facebook log-in asks for publishing, so a session always has the permission.
        public static bool HasFacebookPermissions { get { return SocialNetwork.Facebook.IsLoggedIn; } }
        public static bool IsLoggedIntoTwitter { get { return SocialNetwork.Twitter.IsLoggedIn; } }

        public static string FacebookBitlyLink { get { return Config(_Instance.m_FacebookBitlyLinkKey); } }
        public static string FacebookBitlyLinkName { get { return Config(_Instance.m_FacebookBitlyLinkNameKey); } }

        public static string ProcessedFacebookAngelShareText { get { return string.Format(Config(_Instance.m_FacebookAngelShareTextKey), FacebookBitlyLink); } }
        public static string ProcessedFacebookDevilShareText { get { return string.Format(Config(_Instance.m_FacebookDevilShareTextKey), FacebookBitlyLink); } }
        public static string ProcessedTwitterAngelShareText { get { return string.Format(Config(_Instance.m_TwitterAngelShareTextKey), FacebookBitlyLink); } }
        public static string ProcessedTwitterDevilShareText { get { return string.Format(Config(_Instance.m_TwitterDevilShareTextKey), FacebookBitlyLink); } }

        void Awake()
        {
            _Instance = this;
        }

        static string Config(string key)
        {
            return ConfigRecord.GetConfig(key).value;
        }

        public static string ProcessedFacebookWinText(PrizeInfoRecord prize)
        {
            return string.Format(Config(_Instance.m_FacebookWinTextKey), prize.name, FacebookBitlyLink);
        }

        public static string ProcessedTwitterWinText(PrizeInfoRecord prize)
        {
            return string.Format(Config(_Instance.m_TwitterWinTextKey), prize.name, FacebookBitlyLink);
        }

        public static void LoginFacebook(Action<bool> done)
        {
            SocialNetwork.Facebook.Login(done);
        }

        public static void LoginTwitter(Action<bool> done)
        {
            SocialNetwork.Twitter.Login(done);
        }

        /// <summary>
        /// Posts a message with a link and the link's name.
        /// </summary>
        public static void PostFacebook(string message, string link, string linkName, Action<bool> done)
        {
            SocialNetwork.Facebook.Post(message, link, linkName, null, done);
        }

        public static void PostFacebook(string message, string imagePath, Action<bool> done)
        {
            SocialNetwork.Facebook.Post(message, null, null, imagePath, done);
        }

        public static void PostTwitter(string status, Action<bool> done)
        {
            SocialNetwork.Twitter.Post(status, null, null, null, done);
        }

        public static void PostTwitter(string status, string imagePath, Action<bool> done)
        {
            SocialNetwork.Twitter.Post(status, null, null, imagePath, done);
        }
    }
}

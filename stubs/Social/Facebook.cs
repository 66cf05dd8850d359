// Stand-in for the Facebook service: log-in and posting with text, link and picture.
using System;

namespace Social
{
    public static class Facebook
    {
        internal static readonly SocialNetwork Network = new SocialNetwork("Facebook");

        public static bool IsLoggedIn
        {
            get { return Network.LoggedIn; }
        }

        public static void Login(Action<bool> done)
        {
            Network.Login(done);
        }

        public static void Logout()
        {
            Network.LoggedIn = false;
        }

        public static void Post(string text, string link, string imagePath, Action<bool> done)
        {
            Network.Post(text, link, imagePath, done);
        }
    }
}

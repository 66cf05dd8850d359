// Stand-in for the Facebook and Twitter services (sign-in and posting): the settings the player and
// tests give them and the record of what was posted.
using System;
using System.Collections.Generic;

namespace Social
{
    public class SocialPost
    {
        public string Network;
        public string Text;
        public string Link;
        public string ImagePath;
    }

    public static class SocialStandIn
    {
        // Log-ins are refused while true.
        public static bool RefuseLogin;
        // Posts fail while true.
        public static bool FailPosts;
        public static List<SocialPost> Posts = new List<SocialPost>();

        // No refusals, no failures, nothing posted, nobody logged in.
        public static void Reset()
        {
            RefuseLogin = false;
            FailPosts = false;
            Posts.Clear();
            Facebook.Network.LoggedIn = false;
            Twitter.Network.LoggedIn = false;
        }
    }

    // One network's account on this device.
    sealed class SocialNetwork
    {
        readonly string mName;
        public bool LoggedIn;

        public SocialNetwork(string name)
        {
            mName = name;
        }

        public void Login(Action<bool> done)
        {
            LoggedIn = !SocialStandIn.RefuseLogin;
            done?.Invoke(LoggedIn);
        }

        public void Post(string text, string link, string imagePath, Action<bool> done)
        {
            if (SocialStandIn.FailPosts)
            {
                Console.WriteLine(mName + " post failed: \"" + text + "\"");
                done?.Invoke(false);
                return;
            }
            SocialStandIn.Posts.Add(new SocialPost { Network = mName, Text = text, Link = link, ImagePath = imagePath });
            Console.WriteLine(mName + " post: \"" + text + "\" link=" + link + " image=" + imagePath);
            done?.Invoke(true);
        }
    }
}

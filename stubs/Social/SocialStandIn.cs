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
        public string LinkName;
        public string ImagePath;
    }

    public static class SocialStandIn
    {
        // Log-ins are refused while true.
        public static bool RefuseLogin;
        public static List<SocialPost> Posts = new List<SocialPost>();

        // No refusals, nothing posted, nobody logged in.
        public static void Reset()
        {
            RefuseLogin = false;
            Posts.Clear();
            SocialNetwork.Facebook.IsLoggedIn = false;
            SocialNetwork.Twitter.IsLoggedIn = false;
        }
    }

    // One network's account on this device: log-in and posting with text, link (and its name) and picture.
    public sealed class SocialNetwork
    {
        public static readonly SocialNetwork Facebook = new SocialNetwork("Facebook");
        public static readonly SocialNetwork Twitter = new SocialNetwork("Twitter");

        readonly string mName;
        public bool IsLoggedIn { get; internal set; }

        public SocialNetwork(string name)
        {
            mName = name;
        }

        public void Login(Action<bool> done)
        {
            IsLoggedIn = !SocialStandIn.RefuseLogin;
            done?.Invoke(IsLoggedIn);
        }

        public void Post(string text, string link, string linkName, string imagePath, Action<bool> done)
        {
            SocialStandIn.Posts.Add(new SocialPost { Network = mName, Text = text, Link = link, LinkName = linkName, ImagePath = imagePath });
            Console.WriteLine(mName + " post: \"" + text + "\" link=" + link + " name=\"" + linkName + "\" image=" + imagePath);
            done?.Invoke(true);
        }
    }
}

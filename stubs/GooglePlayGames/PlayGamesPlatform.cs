// Stand-in for the Google Play Games plug-in's PlayGamesPlatform (no games service here): the same
// local sign-in and in-memory store as the Social stand-in (LocalSocialPlatform).
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : LocalSocialPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut() => SignOutUser();
    }
}

// Stand-in for the Google Play Games plugin: activation only; sign-in goes through UnityEngine.Social.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Console.WriteLine("[Social] Play Games platform activated");
            return Instance;
        }
    }
}

// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local player
// who signs in at once; reported achievements and scores are kept and printed ("[Social]").
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser s_localUser = new LocalUser();
        private static readonly Dictionary<string, double> s_achievements = new();
        private static readonly List<(string LeaderboardId, long Score)> s_scores = new();

        public static ILocalUser localUser => s_localUser;

        /// <summary>Achievement id to percent completed, as last reported.</summary>
        public static IReadOnlyDictionary<string, double> Achievements => s_achievements;

        /// <summary>Every score reported, oldest first.</summary>
        public static IReadOnlyList<(string LeaderboardId, long Score)> Scores => s_scores;

        public static IAchievement CreateAchievement() => new Achievement();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (s_localUser.authenticated) s_scores.Add((board, score));
            Console.WriteLine("[Social] score " + score + " to " + board + (s_localUser.authenticated ? "" : " not reported: signed out"));
            callback?.Invoke(s_localUser.authenticated);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(s_achievements.Select(a => (IAchievement)new Achievement { id = a.Key, percentCompleted = a.Value }).ToArray());
        }

        /// <summary>
        /// This only prints a line, as ShowAchievementsUI does, while Unity opens the platform's
        /// leaderboard or achievement UI.
        /// </summary>
        public static void ShowLeaderboardUI() => Console.WriteLine("[Social] leaderboards shown (" + s_scores.Count + " scores)");

        public static void ShowAchievementsUI() => Console.WriteLine("[Social] achievements shown (" + s_achievements.Count + " reported)");

        /// <summary>Signed out, nothing kept (for tests).</summary>
        public static void Reset()
        {
            s_localUser.authenticated = false;
            s_achievements.Clear();
            s_scores.Clear();
        }

        private class LocalUser : ILocalUser
        {
            public string userName => "Local Player";
            public string id => "0";
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine("[Social] signed in as " + userName);
                callback?.Invoke(true);
            }
        }

        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;

            public void ReportProgress(Action<bool> callback)
            {
                if (s_localUser.authenticated) s_achievements[id] = percentCompleted;
                Console.WriteLine("[Social] achievement " + id + " at " + percentCompleted + "%" + (s_localUser.authenticated ? "" : " not reported: signed out"));
                callback?.Invoke(s_localUser.authenticated);
            }
        }
    }
}

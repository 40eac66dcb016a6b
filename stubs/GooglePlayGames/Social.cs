// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser (the platform's
// sign-in service is not available here): the local user signs in at once; achievement progress and
// scores are recorded in Social's static lists (achievement reports logged too), and the store's
// screens are counted as shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static readonly List<(string id, double progress)> ReportedProgress = new List<(string, double)>();
        public static readonly List<(string board, long score)> ReportedScores = new List<(string, long)>();
        public static int AchievementsUIShown;
        public static int LeaderboardUIShown;

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedProgress.Add((achievementID, progress));
            Debug.Log("Achievement reported: " + achievementID + " " + progress);
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportedScores.Add((board, score));
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            AchievementsUIShown++;
        }

        public static void ShowLeaderboardUI()
        {
            LeaderboardUIShown++;
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }
    }
}

// Stand-in for the engine's social platform API (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform is signed in, every report fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    class LocalUser : ILocalUser
    {
        public bool authenticated
        {
            get { return false; }
        }

        public string userName
        {
            get { return string.Empty; }
        }

        public string id
        {
            get { return "0"; }
        }

        public void Authenticate(Action<bool> callback)
        {
            // Always reports failure at once; the engine calls back with the real sign-in outcome.
            callback?.Invoke(false);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        /// <summary>
        /// Opens nothing here, unlike the engine.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
        }

        public static void ShowAchievementsUI()
        {
        }
    }
}

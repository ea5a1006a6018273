// Stand-in for Unity's UnityEngine.Social: the front of the active social platform. Until
// GooglePlayGames.PlayGamesPlatform.Activate() runs, the active one has no sign-in service.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        internal static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        // Progress reported per achievement id (read access for tests).
        public static IReadOnlyDictionary<string, double> Achievements => progress;

        public static ISocialPlatform Active { get; set; } = new LocalPlayerPlatform(false);

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }
    }
}

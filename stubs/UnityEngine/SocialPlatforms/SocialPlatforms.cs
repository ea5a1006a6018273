// Stand-in for Unity's UnityEngine.SocialPlatforms (ISocialPlatform, ILocalUser, IAchievement) and
// its Impl classes: a local player signs in with the id of env GAME_PLAYER_ID (default
// "local-player"); env GAME_SIGNIN=refuse makes the sign-in fail. Achievement progress is kept in memory.
using System;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
    }

    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        readonly bool _signInService;

        public LocalUser(bool signInService)
        {
            _signInService = signInService;
        }

        public string id { get; private set; } = "";
        /// <summary>
        /// userName only repeats id here, while Unity's LocalUser takes the name from the platform.
        /// </summary>
        public string userName => id;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = _signInService && Environment.GetEnvironmentVariable("GAME_SIGNIN") != "refuse";
            var playerId = Environment.GetEnvironmentVariable("GAME_PLAYER_ID");
            id = !authenticated ? "" : string.IsNullOrEmpty(playerId) ? "local-player" : playerId;
            Debug.Log(authenticated ? "Social: signed in as " + id
                : _signInService ? "Social: sign-in refused" : "Social: no sign-in platform active");
            if (callback != null)
                callback(authenticated);
        }
    }

    public class Achievement : IAchievement
    {
        public Achievement(string id, double percentCompleted)
        {
            this.id = id;
            this.percentCompleted = percentCompleted;
        }

        public string id { get; }
        public double percentCompleted { get; }
        public bool completed => percentCompleted >= 100.0;
    }

    // The platform of a device: signs in the local player when it has a sign-in service.
    public class LocalPlayerPlatform : ISocialPlatform
    {
        readonly LocalUser _user;

        public LocalPlayerPlatform(bool signInService)
        {
            _user = new LocalUser(signInService);
        }

        public ILocalUser localUser => _user;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var ok = _user.authenticated;
            if (ok)
            {
                double old;
                Social.progress[achievementID] = Social.progress.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
            }
            Debug.Log("Social: ReportProgress " + achievementID + " " + progress + (ok ? "" : " refused: not signed in"));
            if (callback != null)
                callback(ok);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = _user.authenticated
                ? Social.progress.Select(p => (IAchievement)new Achievement(p.Key, p.Value)).ToArray()
                : new IAchievement[0];
            if (callback != null)
                callback(list);
        }
    }
}

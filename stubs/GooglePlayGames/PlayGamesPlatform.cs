// Stand-in for the Google Play Games plugin's PlayGamesPlatform: once activated it is Social.Active,
// a social platform that signs in the local player (see UnityEngine.SocialPlatforms.Impl).
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// Instance is built lazily with a default configuration unless InitializeInstance came first,
    /// which later calls cannot replace; Activate makes that instance Social.Active.
    /// </summary>
    public class PlayGamesPlatform : LocalPlayerPlatform
    {
        static PlayGamesPlatform _instance;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration) : base(true)
        {
            Configuration = configuration;
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => _instance ??= new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());

        public PlayGamesClientConfiguration Configuration { get; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (_instance != null)
            {
                Debug.Log("PlayGamesPlatform: already initialized");
                return;
            }
            _instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Debug.Log("PlayGamesPlatform: activated as Social.Active");
            return Instance;
        }
    }
}

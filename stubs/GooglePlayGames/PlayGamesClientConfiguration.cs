// Stand-in for the Google Play Games plugin's PlayGamesClientConfiguration and its Builder: holds the options.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool IsRequestingIdToken { get; private set; }
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            readonly PlayGamesClientConfiguration _configuration = new PlayGamesClientConfiguration();

            public Builder RequestIdToken()
            {
                _configuration.IsRequestingIdToken = true;
                return this;
            }

            public Builder EnableSavedGames()
            {
                _configuration.EnableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                // This returns the builder's single shared object, unlike the plugin's Build,
                // which makes a new configuration on each call.
                return _configuration;
            }
        }
    }
}

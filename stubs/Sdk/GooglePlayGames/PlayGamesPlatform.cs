/*
 * Stands in for the Google Play Games plugin (GooglePlayGames): the service is not available here,
 * so authentication reports failure and no one is signed in.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestEmail()
            {
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public Builder RequestIdToken()
            {
                return this;
            }

            public Builder AddOauthScope(string scope)
            {
                return this;
            }

            /// <summary>
            /// Every option set on this builder is ignored and Build returns an empty
            /// configuration, whereas the plugin's builder carries the requested email, auth code,
            /// ID token and scopes into it.
            /// </summary>
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform s_instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return s_instance; }
        }

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return s_instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public string GetServerAuthCode()
        {
            return null;
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void SignOut()
        {
        }
    }
}

// Stand-in for the Google Play Games plugin (GooglePlayGames): the platform activates, but every
// sign-in is refused and no identity token is ever given.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => _instance ?? (_instance = new PlayGamesPlatform());

        public ILocalUser localUser => _localUser;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Sign-in is refused whether or not silent is set; the real plugin attempts a sign-in,
        /// without showing its interface when silent is set.
        /// </summary>
        public void Authenticate(Action<bool, string> callback, bool silent)
        {
            _localUser.Authenticate(callback);
        }

        public void SignOut()
        {
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public string userName => string.Empty;

        public string id => string.Empty;

        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void Authenticate(Action<bool, string> callback)
        {
            callback?.Invoke(false, "Sign-in refused");
        }

        public string GetIdToken()
        {
            return string.Empty;
        }

        public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
        {
            callback?.Invoke(CommonStatusCodes.SignInRequired, new PlayerStats());
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        Success = 0,
        SignInRequired = 4
    }

    public class PlayerStats
    {
        public int DaysSinceLastPlayed { get; } = -1;

        public bool HasDaysSinceLastPlayed() => DaysSinceLastPlayed >= 0;
    }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh) => this;

            public Builder RequestIdToken() => this;

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class TurnBasedMatch
    {
    }

    public class Invitation
    {
    }
}

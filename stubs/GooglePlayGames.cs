// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi), for sign-in. There are no Play services
// here: sign-in answers false unless a test sets PlayGamesPlatform.SignInAvailable, and then it signs in one local
// player (id derived from the device id) who has a server auth code. SignOut signs out (tests).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh) => this;
            public Builder RequestIdToken() => this;
            public Builder RequestEmail() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>Whether sign-in succeeds (tests set it).</summary>
        public static bool SignInAvailable;
        public static bool DebugLogEnabled;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        readonly PlayGamesLocalUser m_localUser = new PlayGamesLocalUser { id = "g" + SystemInfo.Hash("player:" + SystemInfo.deviceUniqueIdentifier), userName = "Local Player" };

        public ILocalUser localUser => m_localUser;

        public static void InitializeInstance(GooglePlayGames.BasicApi.PlayGamesClientConfiguration configuration) { }

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public bool IsAuthenticated() => m_localUser.authenticated;

        public string GetServerAuthCode() => IsAuthenticated() ? "4/" + SystemInfo.Hash("code:" + SystemInfo.deviceUniqueIdentifier) : null;

        public string GetUserDisplayName() => IsAuthenticated() ? m_localUser.userName : null;

        public void SignOut()
        {
            m_localUser.SignIn(false);
        }

        /// <summary>Only the signed-in local player is known here; other ids get no profile.</summary>
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            callback(userIDs.Where(id => IsAuthenticated() && id == m_localUser.id).Select(id => (IUserProfile)m_localUser).ToArray());
        }

        /// <summary>The player id that a server auth code stands for, or null (used by the server stand-in).</summary>
        internal static string PlayerOf(string code) => code != null && code == Instance.GetServerAuthCode() ? Instance.m_localUser.id : null;
    }

    class PlayGamesLocalUser : LocalUser
    {
        internal void SignIn(bool value)
        {
            authenticated = value;
            state = value ? UserState.Online : UserState.Offline;
            image = value ? new Texture2D(128, 128) : null;
        }

        public override void Authenticate(Action<bool> callback)
        {
            SignIn(PlayGamesPlatform.SignInAvailable);
            base.Authenticate(callback);
        }
    }
}

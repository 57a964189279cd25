// Stand-in for the GameSparks SDK (GameSparks.Core, GameSparks.Api.Requests, GameSparks.Api.Responses): the game's
// server, not rebuilt, kept in memory in-process. It holds players, their script data and leaderboard entries and
// answers each request synchronously in Send. Player ids are hashes of the device id or the linked account's id, so
// the same device or account gets the same UserId every run. Host hooks: GSServer.Start, Reset, ClockOffset.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;
using Newtonsoft.Json;

namespace GameSparks.Core
{
    public static class GS
    {
        public static bool Available { get; internal set; }
        public static Action<bool> GameSparksAvailable;
    }

    public class GSData
    {
        public GSData(Dictionary<string, object> data) { BaseData = data; }

        public Dictionary<string, object> BaseData { get; }
        public string JSON => JsonConvert.SerializeObject(BaseData);

        public string GetString(string name) => BaseData.TryGetValue(name, out object value) ? value as string : null;
        public long? GetLong(string name) => Get(name, Convert.ToInt64);
        public int? GetInt(string name) => Get(name, Convert.ToInt32);

        T? Get<T>(string name, Func<object, T> convert) where T : struct => BaseData.TryGetValue(name, out object value) && value != null ? convert(value) : null;
    }

    public static class GSServer
    {
        internal class Player
        {
            public string Id, DisplayName;
            public Dictionary<string, object> ScriptData = new Dictionary<string, object>();
            /// <summary>Linked accounts: "FB" (Facebook id), "GP" (Google Play player id).</summary>
            public Dictionary<string, object> ExternalIds = new Dictionary<string, object>();
        }

        internal class Entry
        {
            public Player Player;
            public long Score;
            public Dictionary<string, object> Data;
        }

        static readonly Dictionary<string, Player> s_players = new Dictionary<string, Player>();
        static readonly Dictionary<string, List<Entry>> s_leaderboards = new Dictionary<string, List<Entry>>();

        /// <summary>The last player that authenticated.</summary>
        internal static Player Current;

        /// <summary>Moves the server clock (tests).</summary>
        public static TimeSpan ClockOffset;

        internal static long NowMs => DateTimeOffset.UtcNow.Add(ClockOffset).ToUnixTimeMilliseconds();

        /// <summary>Makes the server available and raises GS.GameSparksAvailable(true).</summary>
        public static void Start()
        {
            GS.Available = true;
            GS.GameSparksAvailable?.Invoke(true);
        }

        /// <summary>Forgets every player, leaderboard and GameSparksAvailable handler and stops the server (tests).</summary>
        public static void Reset()
        {
            s_players.Clear();
            s_leaderboards.Clear();
            Current = null;
            ClockOffset = TimeSpan.Zero;
            GS.Available = false;
            GS.GameSparksAvailable = null;
        }

        internal static GSData Error(string key, string value) => new GSData(new Dictionary<string, object> { [key] = value });

        /// <summary>Finds the player made for this key, or makes one (whose first daily bonus is one interval away).</summary>
        internal static Player Get(string key, string displayName)
        {
            string id = UnityEngine.SystemInfo.Hash(key);
            if (!s_players.TryGetValue(id, out Player player))
            {
                s_players[id] = player = new Player { Id = id, DisplayName = displayName };
                player.ScriptData["lastDailyBonusClaim"] = NowMs;
            }
            return player;
        }

        internal static void SignIn(AuthenticationResponse response, Player player)
        {
            Current = player;
            response.UserId = player.Id;
        }

        /// <summary>
        /// Signs in through a linked account, as the game always asks (switch if possible, link to the current player):
        /// the player that has it; else the current player when it has no such account yet; else a new player.
        /// </summary>
        internal static void Connect(AuthenticationResponse response, string type, string externalId, string displayName)
        {
            Player player = s_players.Values.FirstOrDefault(p => (p.ExternalIds.GetValueOrDefault(type) as string) == externalId);
            if (player == null && Current != null && !Current.ExternalIds.ContainsKey(type))
            {
                player = Current;
            }
            if (player == null)
            {
                player = Get(type + ":" + externalId, displayName);
            }
            player.ExternalIds[type] = externalId;
            player.DisplayName = displayName;
            SignIn(response, player);
        }

        /// <summary>The server's own events; answers the error, or null when accepted.</summary>
        internal static GSData LogEvent(Player player, string eventKey, Dictionary<string, object> attributes)
        {
            switch (eventKey)
            {
                case "SAVE_INVENTORY":
                    player.ScriptData["inventory"] = attributes["DATA"];
                    return null;
                case "TOTALJUMP":
                    Post(player, "TOTALJUMP_ALLTIME", attributes, Convert.ToInt64(attributes["JUMPS"]));
                    return null;
                case "DAILY_BONUS":
                    long now = NowMs;
                    if (now - Convert.ToInt64(player.ScriptData["lastDailyBonusClaim"]) < Convert.ToInt64(attributes["DURATION"]))
                    {
                        return Error("DAILY_BONUS", "NOT_READY");
                    }
                    player.ScriptData["lastDailyBonusClaim"] = now;
                    return null;
            }
            return Error("eventKey", "INVALID");
        }

        /// <summary>Keeps each player's best score; an equal score keeps the earlier entry.</summary>
        static void Post(Player player, string shortCode, Dictionary<string, object> data, long score)
        {
            if (!s_leaderboards.TryGetValue(shortCode, out List<Entry> entries))
            {
                s_leaderboards[shortCode] = entries = new List<Entry>();
            }
            Entry best = entries.Find(e => e.Player == player);
            if (best != null && best.Score >= score)
            {
                return;
            }
            entries.Remove(best);
            entries.Add(new Entry { Player = player, Score = score, Data = new Dictionary<string, object>(data) });
        }

        /// <summary>Entries by score, best first; the list keeps posting order and the sort is stable, so ties go to who got the score first.</summary>
        internal static List<Entry> Ranked(string shortCode) =>
            s_leaderboards.GetValueOrDefault(shortCode, new List<Entry>()).OrderByDescending(e => e.Score).ToList();
    }
}

namespace GameSparks.Api.Responses
{
    using GameSparks.Core;

    public class GSResponse
    {
        public GSData Errors { get; internal set; }
        public GSData ScriptData { get; internal set; }
        public bool HasErrors => Errors != null;
        public string JSONString => JsonConvert.SerializeObject(new Dictionary<string, object> { ["@class"] = GetType().Name, ["error"] = Errors?.BaseData, ["scriptData"] = ScriptData?.BaseData });
    }

    public class AuthenticationResponse : GSResponse
    {
        public string UserId { get; internal set; }
    }

    public class LogEventResponse : GSResponse { }

    public class ChangeUserDetailsResponse : GSResponse { }

    public class AccountDetailsResponse : GSResponse
    {
        public GSData VirtualGoods { get; internal set; }
    }

    public class LeaderboardDataResponse : GSResponse
    {
        public List<_LeaderboardData> Data { get; } = new List<_LeaderboardData>();

        public class _LeaderboardData : GSData
        {
            internal _LeaderboardData(Dictionary<string, object> data) : base(data) { }

            public long? Rank => GetLong("rank");
            public string UserId => GetString("userId");
            public string UserName => GetString("userName");
            public GSData ExternalIds => new GSData((Dictionary<string, object>)BaseData["externalIds"]);
            public long? GetNumberValue(string name) => GetLong(name);
        }
    }

    public class AroundMeLeaderboardResponse : LeaderboardDataResponse { }
}

namespace GameSparks.Api.Requests
{
    using GameSparks.Core;
    using GameSparks.Api.Responses;
    using Player = GameSparks.Core.GSServer.Player;

    public abstract class GSRequest<T> where T : GSResponse, new()
    {
        /// <summary>Answers at once; an error when the server is not available, or no player signed in before a player's request.</summary>
        public void Send(Action<T> callback)
        {
            T response = new T();
            if (!GS.Available)
            {
                response.Errors = GSServer.Error("error", "timeout");
            }
            else if (GSServer.Current == null && typeof(T) != typeof(AuthenticationResponse))
            {
                response.Errors = GSServer.Error("authentication", "NOTAUTHORIZED");
            }
            else
            {
                Answer(response, GSServer.Current);
            }
            callback?.Invoke(response);
        }

        internal abstract void Answer(T response, Player player);
    }

    public class DeviceAuthenticationRequest : GSRequest<AuthenticationResponse>
    {
        string m_displayName;

        public DeviceAuthenticationRequest SetDisplayName(string displayName) { m_displayName = displayName; return this; }

        internal override void Answer(AuthenticationResponse response, Player player)
        {
            Player device = GSServer.Get("device:" + UnityEngine.SystemInfo.deviceUniqueIdentifier, m_displayName);
            GSServer.SignIn(response, device);
        }
    }

    public class FacebookConnectRequest : GSRequest<AuthenticationResponse>
    {
        string m_accessToken;

        /// <summary>The game always passes true; Connect acts on true.</summary>
        public FacebookConnectRequest SetSwitchIfPossible(bool value) => this;
        /// <summary>The game always passes true; Connect acts on true.</summary>
        public FacebookConnectRequest SetSyncDisplayName(bool value) => this;
        public FacebookConnectRequest SetAccessToken(string accessToken) { m_accessToken = accessToken; return this; }

        internal override void Answer(AuthenticationResponse response, Player player)
        {
            Facebook.Unity.AccessToken account = Facebook.Unity.FB.Account;
            if (m_accessToken != account.TokenString)
            {
                response.Errors = GSServer.Error("accessToken", "NOTAUTHENTICATED");
                return;
            }
            GSServer.Connect(response, "FB", account.UserId, Facebook.Unity.FB.AccountName);
        }
    }

    public class GooglePlayConnectRequest : GSRequest<AuthenticationResponse>
    {
        string m_code, m_displayName;

        public GooglePlayConnectRequest SetCode(string code) { m_code = code; return this; }
        /// <summary>The game always passes false; Connect acts on false.</summary>
        public GooglePlayConnectRequest SetDoNotLinkToCurrentPlayer(bool value) => this;
        /// <summary>The game always passes true; Connect acts on true.</summary>
        public GooglePlayConnectRequest SetSwitchIfPossible(bool value) => this;
        /// <summary>The OAuth redirect of the code exchange, which has no part here.</summary>
        public GooglePlayConnectRequest SetRedirectUri(string redirectUri) => this;
        public GooglePlayConnectRequest SetDisplayName(string displayName) { m_displayName = displayName; return this; }

        internal override void Answer(AuthenticationResponse response, Player player)
        {
            string playerId = GooglePlayGames.PlayGamesPlatform.PlayerOf(m_code);
            if (playerId == null)
            {
                response.Errors = GSServer.Error("code", "NOTAUTHENTICATED");
                return;
            }
            GSServer.Connect(response, "GP", playerId, m_displayName);
        }
    }

    public class AccountDetailsRequest : GSRequest<AccountDetailsResponse>
    {
        internal override void Answer(AccountDetailsResponse response, Player player)
        {
            response.ScriptData = new GSData(new Dictionary<string, object>(player.ScriptData) { ["time"] = GSServer.NowMs / 1000 });
            response.VirtualGoods = new GSData(new Dictionary<string, object>());
        }
    }

    public class ChangeUserDetailsRequest : GSRequest<ChangeUserDetailsResponse>
    {
        string m_displayName;

        public ChangeUserDetailsRequest SetDisplayName(string displayName) { m_displayName = displayName; return this; }

        internal override void Answer(ChangeUserDetailsResponse response, Player player)
        {
            player.DisplayName = m_displayName;
        }
    }

    public class LogEventRequest : GSRequest<LogEventResponse>
    {
        string m_eventKey;
        readonly Dictionary<string, object> m_attributes = new Dictionary<string, object>();

        public LogEventRequest SetEventKey(string eventKey) { m_eventKey = eventKey; return this; }
        public LogEventRequest SetEventAttribute(string key, string value) { m_attributes[key] = value; return this; }
        public LogEventRequest SetEventAttribute(string key, long value) { m_attributes[key] = value; return this; }

        internal override void Answer(LogEventResponse response, Player player)
        {
            response.Errors = GSServer.LogEvent(player, m_eventKey, m_attributes);
        }
    }

    /// <summary>The game's own server event: claims the daily bonus when the last claim is DURATION (ms) ago.</summary>
    public class LogEventRequest_DAILY_BONUS : LogEventRequest
    {
        public LogEventRequest_DAILY_BONUS() { SetEventKey("DAILY_BONUS"); }

        public LogEventRequest_DAILY_BONUS Set_CASH(long value) { SetEventAttribute("CASH", value); return this; }
        public LogEventRequest_DAILY_BONUS Set_DURATION(long value) { SetEventAttribute("DURATION", value); return this; }
    }

    public abstract class LeaderboardRequest<T> : GSRequest<T> where T : LeaderboardDataResponse, new()
    {
        string m_shortCode;
        int m_entryCount;

        public LeaderboardRequest<T> SetLeaderboardShortCode(string shortCode) { m_shortCode = shortCode; return this; }
        public LeaderboardRequest<T> SetEntryCount(long entryCount) { m_entryCount = (int)entryCount; return this; }

        /// <summary>Where the page starts in the ranked entries.</summary>
        internal virtual int First(List<GSServer.Entry> ranked, Player player, int entryCount) => 0;

        internal override void Answer(T response, Player player)
        {
            List<GSServer.Entry> ranked = GSServer.Ranked(m_shortCode);
            int first = First(ranked, player, m_entryCount);
            for (int i = first; i < Math.Min(ranked.Count, first + m_entryCount); i++)
            {
                GSServer.Entry entry = ranked[i];
                response.Data.Add(new LeaderboardDataResponse._LeaderboardData(new Dictionary<string, object>(entry.Data)
                {
                    ["rank"] = (long)(i + 1),
                    ["userId"] = entry.Player.Id,
                    ["userName"] = entry.Player.DisplayName,
                    ["externalIds"] = new Dictionary<string, object>(entry.Player.ExternalIds),
                }));
            }
        }
    }

    /// <summary>The top entries of a leaderboard.</summary>
    public class LeaderboardDataRequest : LeaderboardRequest<LeaderboardDataResponse> { }

    /// <summary>The entries around the player's own (none when the player has no entry).</summary>
    public class AroundMeLeaderboardRequest : LeaderboardRequest<AroundMeLeaderboardResponse>
    {
        internal override int First(List<GSServer.Entry> ranked, Player player, int entryCount)
        {
            int own = ranked.FindIndex(e => e.Player == player);
            return own < 0 ? ranked.Count : Math.Max(0, own - entryCount / 2);
        }
    }
}

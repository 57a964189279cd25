// Stand-in for the Facebook SDK (Facebook.Unity), for sign-in: FB.Init calls back; a login signs in one local
// account whose token and id are derived from the device id; "/me" answers that account's name and id; a
// "<id>/picture" query answers a blank 128x128 texture. FB.LogOut signs out (tests).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult => JsonConvert.SerializeObject(ResultDictionary);
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        /// <summary>The local account's name, as "/me" answers it.</summary>
        public static string AccountName = "Local Player";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>The one local account (the server stand-in checks tokens against it).</summary>
        internal static AccessToken Account => new AccessToken { TokenString = "EAA" + SystemInfo.Hash("token:" + SystemInfo.deviceUniqueIdentifier), UserId = SystemInfo.Hash("id:" + SystemInfo.deviceUniqueIdentifier) };

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = Account;
            callback(new Result { ResultDictionary = new Dictionary<string, object> { ["access_token"] = Account.TokenString, ["user_id"] = Account.UserId } });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result = new Result();
            if (query.Contains("/picture"))
            {
                result.Texture = new Texture2D(128, 128);
            }
            else if (query.StartsWith("/me") && IsLoggedIn)
            {
                result.ResultDictionary = new Dictionary<string, object> { ["name"] = AccountName, ["id"] = AccessToken.CurrentAccessToken.UserId };
            }
            else
            {
                result.Error = "Graph query not answered here (or not logged in): " + query;
            }
            callback(result);
        }
    }
}

// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): sign-in and app events.
// Init succeeds and the player stays logged out; a login answers cancelled unless a test sets
// FB.NextLoginSucceeds, which logs in with a made-up token and user id. App events go to the log.
// The Graph API answers /me with the made-up user's name and everything else with an error.
// Canvas payments always answer unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public interface IPayResult : IResult { }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        /// <summary>The logged-in player's token, or null when logged out.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }
    }

    public static class FB
    {
        /// <summary>Test switch: the next login succeeds. Only a test's own call sets it.</summary>
        public static bool NextLoginSucceeds { get; set; }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            Debug.Log("Facebook: initialised (stand-in, logged out)");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("Facebook: app activated");

        /// <summary>
        /// The permissions are not read here, and every login gives the same answer, whereas the
        /// SDK asks the player for the permissions in its login dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Result result;
            if (NextLoginSucceeds)
            {
                NextLoginSucceeds = false;
                AccessToken.CurrentAccessToken = new AccessToken("stand-in-token-" + Guid.NewGuid().ToString("N"), "100000000000001");
                result = new Result(null, false, new Dictionary<string, object>
                {
                    ["access_token"] = AccessToken.CurrentAccessToken.TokenString,
                    ["user_id"] = AccessToken.CurrentAccessToken.UserId,
                });
                Debug.Log("Facebook: logged in (stand-in user " + AccessToken.CurrentAccessToken.UserId + ")");
            }
            else
            {
                result = new Result(null, true, new Dictionary<string, object> { ["cancelled"] = true });
                Debug.Log("Facebook: login cancelled");
            }
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("Facebook: logged out");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            Result result;
            // Only a GET whose query starts with "/me?" is answered here, always with the same
            // three fields, whatever fields the query names; the Graph API also answers a bare
            // "/me" and returns the fields requested.
            if (!IsLoggedIn)
                result = new Result("Not logged in", false, null);
            else if (method == HttpMethod.GET && query.StartsWith("/me?"))
                result = new Result(null, false, new Dictionary<string, object>
                {
                    ["id"] = AccessToken.CurrentAccessToken.UserId,
                    ["first_name"] = "Test",
                    ["last_name"] = "Player",
                });
            else
                result = new Result("The stand-in Graph API has no answer for " + query, false, null);
            callback?.Invoke(result);
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Debug.Log("Facebook event: " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Describe(parameters));

        public static void LogPurchase(float amount, string currency = null, Dictionary<string, object> parameters = null) =>
            Debug.Log($"Facebook purchase: {amount} {currency}" + Describe(parameters));

        public static class Canvas
        {
            /// <summary>Payments are a billing stand-in: the answer is always unpaid (cancelled).</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                // Every argument but the product is ignored here, and no payment dialog opens,
                // unlike the SDK.
                Debug.Log("Facebook: payment for " + product + " not made (stand-in)");
                callback?.Invoke(new Result(null, true, new Dictionary<string, object> { ["cancelled"] = true }));
            }
        }

        private static string Describe(Dictionary<string, object> parameters) =>
            parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";

        private sealed class Result : ILoginResult, IGraphResult, IPayResult
        {
            public Result(string error, bool cancelled, IDictionary<string, object> dictionary)
            {
                Error = error;
                Cancelled = cancelled;
                ResultDictionary = dictionary;
                RawResult = dictionary != null ? Newtonsoft.Json.JsonConvert.SerializeObject(dictionary) : null;
            }

            public string Error { get; }
            public string RawResult { get; }
            public bool Cancelled { get; }
            public IDictionary<string, object> ResultDictionary { get; }
        }
    }

    public static class Utilities
    {
        /// <summary>The value under the key when it is there and of type T.</summary>
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary != null && dictionary.TryGetValue(key, out var found) && found is T typed)
            {
                value = typed;
                return true;
            }
            value = default;
            return false;
        }
    }
}

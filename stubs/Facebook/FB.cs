// Stand-in for the Facebook SDK for Unity, Facebook.Unity (FB, AccessToken, the result interfaces)
// (Facebook is not available here): Init calls back at once; login succeeds as one local user with a
// fixed access token; shares and Graph API calls are answered as successful (a share as cancelled while
// a test sets TestShareCancelled); app events are accepted.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string Rated = "fb_mobile_rate";
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }

        internal static void Set(AccessToken token)
        {
            CurrentAccessToken = token;
        }
    }

    public static class FB
    {
        private const string LocalUserId = "100000000000001";
        private const string LocalUserName = "Player";
        private const string LocalToken = "local-access-token-" + LocalUserId;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static string AppId { get; } = "000000000000000";

        /// <summary>
        /// Set by a test (false again at its end): the player closes the share dialog without sharing.
        /// </summary>
        public static bool TestShareCancelled;

        /// <summary>
        /// The onHideUnity callback is never called here, while the SDK calls it whenever its
        /// dialogs hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        /// <summary>
        /// No share dialog opens here, and the callback runs before ShareLink returns.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null)
            {
                callback(TestShareCancelled ? new Result("{\"cancelled\":true}", true) : new Result("{\"postId\":\"" + LocalUserId + "_1\"}"));
            }
        }

        /// <summary>
        /// "me" answers with the local user; any other query with an empty "data" list (no friends, no scores).
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback == null)
            {
                return;
            }
            if (query == "me" || query.StartsWith("me?"))
            {
                callback(new Result("{\"id\":\"" + LocalUserId + "\",\"name\":\"" + LocalUserName + "\"}"));
            }
            else
            {
                callback(new Result("{\"data\":[]}"));
            }
        }

        /// <summary>
        /// Events and purchases are dropped here, while the SDK sends them to Facebook's analytics.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
        }

        /// <summary>
        /// No login dialog is shown here, and every requested permission is granted, so a login
        /// cannot be refused as it can in the SDK. The new permissions are added to the ones
        /// already held without duplicates: holding a and b and asking for b and c gives a, b, c.
        /// </summary>
        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            List<string> granted = new List<string>();
            if (AccessToken.CurrentAccessToken != null)
            {
                granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
            }
            if (permissions != null)
            {
                granted.AddRange(permissions.Where(p => !granted.Contains(p)));
            }
            AccessToken.Set(new AccessToken(LocalToken, granted));
            if (callback != null)
            {
                callback(new Result("{\"access_token\":\"" + LocalToken + "\",\"user_id\":\"" + LocalUserId + "\",\"permissions\":\"" + string.Join(",", granted) + "\"}"));
            }
        }

        /// <summary>
        /// A successful (or cancelled) answer carrying its raw JSON.
        /// </summary>
        private class Result : ILoginResult, IShareResult, IGraphResult
        {
            public Result(string rawResult, bool cancelled = false)
            {
                RawResult = rawResult;
                Cancelled = cancelled;
            }

            /// <summary>
            /// Error is always null here, so no call ever fails, unlike the SDK, where a failed
            /// request carries its error text.
            /// </summary>
            public string Error
            {
                get { return null; }
            }

            public bool Cancelled { get; private set; }

            public string RawResult { get; private set; }
        }
    }
}

// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in service that is not rebuilt here: init,
// log in and out with a generated access token, the Graph API's "/me?fields=…" answered from a stand-in profile
// that settings give (FACEBOOK_FIRST_NAME, by default the user's name on this machine, as every profile has a first
// name; FACEBOOK_EMAIL, by default none), and FeedShare.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }

    internal class Result : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public enum HttpMethod { GET, POST, DELETE }

    public enum FacebookUnityPlatform { None, Gameroom }

    public static class Constants
    {
        /// <summary>
        /// Always Gameroom in this stub; the SDK reports the platform it actually runs on.
        /// </summary>
        public static FacebookUnityPlatform CurrentPlatform { get { return FacebookUnityPlatform.Gameroom; } }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            // Calls onInitComplete at once and ignores onHideUnity and authResponse, while the SDK
            // initializes asynchronously.
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Ignores the permissions and always succeeds with a new token, without the login
            // dialog the SDK shows.
            AccessToken.CurrentAccessToken = new AccessToken { TokenString = "fb-" + Guid.NewGuid().ToString("N") };
            callback?.Invoke(new Result());
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            var result = new Result { Error = IsLoggedIn ? null : "The user is not logged in." };
            if (result.Error == null)
            {
                // Only logs the link, where the SDK opens the feed dialog.
                UnityEngine.Debug.Log("Facebook feed share: " + link);
            }
            callback?.Invoke(result);
        }

        /// <summary>Answers "/me?fields=a,b" from the stand-in profile; a field the profile lacks is left out.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "An active access token must be used to query information about the current user.";
            }
            else
            {
                var profile = new Dictionary<string, string>
                {
                    { "first_name", Environment.GetEnvironmentVariable("FACEBOOK_FIRST_NAME") ?? Environment.UserName },
                    { "email", Environment.GetEnvironmentVariable("FACEBOOK_EMAIL") }
                };
                foreach (string field in query.Substring(query.IndexOf("fields=", StringComparison.Ordinal) + 7).Split(','))
                {
                    if (profile.TryGetValue(field, out string value) && !string.IsNullOrEmpty(value))
                    {
                        result.ResultDictionary[field] = value;
                    }
                }
            }
            callback?.Invoke(result);
        }
    }
}

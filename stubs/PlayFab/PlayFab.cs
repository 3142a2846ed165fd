// Stand-in for the PlayFab SDK's push notifications and client API, a server that is not rebuilt here: the
// Android plugin reports ready, GetToken hands a generated device token to the registration callback, a login
// by custom id gives a PlayFab id, and a push registration succeeds for a non-empty token, else reports a PlayFabError.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabGoogleCloudMessaging
    {
        public delegate void GCMRegisterReady(bool status);
        public delegate void GCMRegisterComplete(string id, string error);
        public delegate void GCMMessageReceived(string message);

        public static GCMRegisterReady _RegistrationReadyCallback;
        public static GCMRegisterComplete _RegistrationCallback;
        public static GCMMessageReceived _MessageCallback;

        public static void GetToken()
        {
            _RegistrationCallback?.Invoke("device-" + Guid.NewGuid().ToString("N"), null);
        }
    }

    public static class PlayFabAndroidPlugin
    {
        public static void Init(string senderId)
        {
            PlayFabGoogleCloudMessaging._RegistrationReadyCallback?.Invoke(!string.IsNullOrEmpty(senderId));
        }

        public static void UpdateRouting(bool routeToNotificationArea) { }
    }

    public enum PlayFabErrorCode { InvalidPushNotificationToken }

    public class PlayFabError
    {
        public PlayFabErrorCode Error { get; set; }
        public string ErrorMessage { get; set; }
    }

    public static class PlayFabClientAPI
    {
        private static readonly Dictionary<string, string> accounts = new Dictionary<string, string>();

        /// <summary>The device tokens registered for push notifications.</summary>
        public static readonly List<string> RegisteredDeviceTokens = new List<string>();

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!accounts.TryGetValue(request.CustomId, out string playFabId))
            {
                playFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
                accounts[request.CustomId] = playFabId;
            }
            resultCallback?.Invoke(new LoginResult { PlayFabId = playFabId });
        }

        public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (string.IsNullOrEmpty(request.DeviceToken))
            {
                errorCallback?.Invoke(new PlayFabError { Error = PlayFabErrorCode.InvalidPushNotificationToken, ErrorMessage = "DeviceToken is required." });
                return;
            }
            RegisteredDeviceTokens.Add(request.DeviceToken);
            resultCallback?.Invoke(new AndroidDevicePushNotificationRegistrationResult());
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest
    {
        public string CustomId { get; set; }
        public bool CreateAccount { get; set; }
    }

    public class LoginResult
    {
        public string PlayFabId { get; set; }
    }

    public class AndroidDevicePushNotificationRegistrationRequest
    {
        public string DeviceToken { get; set; }
    }

    public class AndroidDevicePushNotificationRegistrationResult { }

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName { get; set; }
        public object FunctionParameter { get; set; }
    }
}

namespace PlayFab.Json
{
    /// <summary>PlayFab's JSON helpers: the game imports the namespace and uses nothing from it.</summary>
    public static class PlayFabSimpleJson { }
}

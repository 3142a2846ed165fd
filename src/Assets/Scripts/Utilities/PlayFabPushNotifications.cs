using System;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Script to represent the object you wish to receive push notifications on.
/// Attach to multiple objects for different push notifications.
/// </summary>
public class PlayFabPushNotifications : MonoBehaviour
{
    // State of the object (not registered / registering in progress / registered for push notifications)
    private State state;

    // Push Notification data
    [SerializeField]
    string GoogleProjectId = "YOUR_GOOGLE_PROJECT_ID";

    // Used to temporarily store the push token for API call
    private string tokenToSendToServer = string.Empty;

    // Possible states of object
    enum State { NotRegistered, IsRegisteredForPush, RegisteringInProgress }; 

    public bool IsRegisteredForPushNotifications { get { return this.state == State.IsRegisteredForPush; } }

    public static bool IsPushNotificationsSystemEnabledOnCurrentPlatform()
    {
        // For example, in AmazonAndroidLight turn off push notifications and ignore all push settings for the application.
    #if UNITY_ANDROID && UNITY_AMAZON
        return false;
    #else
        return true;
    #endif
    }

    // Use this for initialization
    private void Start()
    {
        // Subscribe to listen for all GCM Events
        if (!string.IsNullOrEmpty(GoogleProjectId))
        {
            PlayFabGoogleCloudMessaging._RegistrationReadyCallback += OnGCMReady;
            PlayFabGoogleCloudMessaging._RegistrationCallback += OnGCMRegistration;
            PlayFabGoogleCloudMessaging._MessageCallback += OnPushReceived;
			PlayFabAndroidPlugin.Init(GoogleProjectId);
        }
        else
        {
            string msg = "No Google Project Id found. Please add parameter to ScreenOutput.cs";
            Debug.Log(msg);
        }

        // Make sure object is not destroyed from scene to scene
        DontDestroyOnLoad(this.gameObject);
    }

    private void OnDestroy()
    {
        PlayFabGoogleCloudMessaging._RegistrationReadyCallback -= OnGCMReady;
        PlayFabGoogleCloudMessaging._RegistrationCallback -= OnGCMRegistration;
        PlayFabGoogleCloudMessaging._MessageCallback -= OnPushReceived;
    }

    // Update is called once per frame
    private void Update()
    {
        // If user is logged in, hasn't registered for push notifications yet and the push token was retrieved
        if (!string.IsNullOrEmpty(PlayFabIntegration.PlayFabIntegrationInstance.PlayfabId)
            && this.state == State.NotRegistered
            && !string.IsNullOrEmpty(pushToken))
        {
            // Register For Push
            this.tokenToSendToServer = pushToken;

            RegisterForPush();
        }
    }

    #region callbacks

    // GCM Callbacks.  We must use static callbacks due to the way life-cycle events occur on android's unity activity
    public static void OnGCMReady(bool status)
    {
        if (status)
        {
            Debug.Log("GCM Plugin Ready!");
            PlayFabGoogleCloudMessaging.GetToken();
        }
        else
        {
            Debug.Log("An error occured and GCM is unavailable.");
        }
    }

    private static string pushToken = string.Empty;


    public static void OnGCMRegistration(string token, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Debug.Log(string.Format("GCM Error: {0}", error));
        }
        else if (token != null)
        {
            Debug.Log(string.Format("GCM Token Received: {0}", token));
            pushToken = token;
        }
    }

    public void OnPushReceived(string message)
    {
        if (!string.IsNullOrEmpty(message))
        {
            Debug.Log(string.Format("GCM Message: {0}", message));
            message = message.Trim();

            bool jsonPayload = message.StartsWith("{") && message.EndsWith("}");

            if(!jsonPayload)
            {
            Debug.Log(string.Format("Push Message: {0}\n", message));
            }
            }
    }
    #endregion

    // Call the API Request with the gathered Push Token
    public bool RegisterForPush()
    {
        bool success = false;
        if (this.state == State.NotRegistered
            && !string.IsNullOrEmpty(this.tokenToSendToServer)
            && IsPushNotificationsSystemEnabledOnCurrentPlatform())
        {
            Debug.Log("RegisterForPush called");
			PlayFabAndroidPlugin.UpdateRouting(true);
            UnityAction successCallback = () =>
            {
                state = State.IsRegisteredForPush;

                Debug.Log("PUSH ENABLED!");
            };
            success = true;
            RegisterForPushNotification(successCallback);
        }

        return success;
    }

    public bool UnregisterForPush()
    {
        bool success = false;
        if (this.state == State.IsRegisteredForPush
            && IsPushNotificationsSystemEnabledOnCurrentPlatform())
        {
            UnityAction successCallback = () =>
           {
               state = State.NotRegistered;

               Debug.Log("PUSH DISABLED!");
           };
            UnregisterForPushNotification(successCallback);
            success = true;
        }
        return success;
    }

    //
    // PlayFab API Calls
    //
    private void RegisterForPushNotification(UnityAction callback = null)
    {
        if (!string.IsNullOrEmpty(pushToken))
        {
            Debug.Log("GCM Init Success");
            var request = new AndroidDevicePushNotificationRegistrationRequest()
            {
                DeviceToken = pushToken
            };
            state = State.RegisteringInProgress;
            PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request
                , (result) => {
                    if (callback != null)
                        callback();
                }
                , OnPlayFabPushRegisterError);
        }
        else
        {
            Debug.Log("Push Token was null or empty: ");
        }
    }

    private void UnregisterForPushNotification(UnityAction callback = null)
    {
        // Future release - no support for multiple push sources on PlayFab
    }

    //
    // UI Callbacks - Not used for login flow
    //
    void RequestTestPushNotification()
    {
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "SendPushNote",
            FunctionParameter = new Dictionary<string, string> {
        { "pushMessage", "This is a test, this is only a test." },
        { "pushMessageTitle", "Testing Push" }
      }
        };
    }

    //
    // Error handling
    //
    private void OnPlayFabError(PlayFabError error)
    {
        this.state = State.NotRegistered;
        var errorMessage = string.Format("Error {0}: {1}", error.Error.ToString(), error.ErrorMessage);
        Debug.Log(errorMessage);
    }


    private void OnPlayFabPushRegisterError(PlayFabError error)
    {
        this.state = State.NotRegistered;
        OnPlayFabError(error);
    }
}

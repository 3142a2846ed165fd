/*
 * Lazily creates one shared instance that logs in to PlayFab with a custom id, creating the
 * account when none exists, and stores the returned PlayFab id. Failures are only logged and leave
 * the stored id unchanged.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The game's log-in to PlayFab, which gives the PlayFab id of the user.
/// </summary>
public class PlayFabIntegration
{
    private static PlayFabIntegration instance;

    public static PlayFabIntegration PlayFabIntegrationInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayFabIntegration();
            }

            return instance;
        }
    }

    private PlayFabIntegration()
    {
    }

    /// <summary>
    /// Empty until a login succeeds.
    /// </summary>
    public string PlayfabId { get; private set; } = string.Empty;

    public void Login(string customId)
    {
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = customId, CreateAccount = true }, result => PlayfabId = result.PlayFabId, error => Debug.Log("PlayFab login failed: " + error.ErrorMessage));
    }
}

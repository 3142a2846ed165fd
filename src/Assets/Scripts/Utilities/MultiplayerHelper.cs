using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's wrapper of the Photon client: log-in, rooms, chat and their events.
/// </summary>
public class MultiplayerHelper : MonoBehaviour
{
    private static MultiplayerHelper singletonInstance = null;

    public static MultiplayerHelper Instance
    {
        get
        {
            if (singletonInstance == null)
            {
                GameObject obj = new GameObject("Multiplayer Helper");
                singletonInstance = obj.AddComponent<MultiplayerHelper>();
                DontDestroyOnLoad(obj);
            }

            return singletonInstance;
        }
    }

    public static bool IsMultiplayerHelperInstanceActive
    {
        get
        {
            return singletonInstance != null;
        }
    }

    #region Events

    public delegate void OnJoinedHandler(object sender, string roomName, int playerInRoomCount);
    public event OnJoinedHandler OnJoined;

    public delegate void OnCreateOrJoinToRoomFailedHandler(object sender, string message);
    public event OnCreateOrJoinToRoomFailedHandler OnCreateOrJoinToRoomFailed;

    public delegate void OnUserLoginOperationResultRecivedHandler(object sender, bool success, string errorMessage);
    public event OnUserLoginOperationResultRecivedHandler OnUserLoginOperationResultRecived;

    public delegate void OnRoomChatMessageArrivedHandler(object sender, ChatMessageInfo messageInfo);
    public event OnRoomChatMessageArrivedHandler OnRoomChatMessageArrived;

    public delegate void OnGlobalChatMessagesArrivedHandler(object sender, ChatMessageInfo[] messagesInfo);
    public event OnGlobalChatMessagesArrivedHandler OnGlobalChatMessagesArrived;

    public delegate void OnGlobalChatHistoryArrivedHandler(object sender);
    public event OnGlobalChatHistoryArrivedHandler OnGlobalChatHistoryArrived;

    #endregion

    #region State

    public bool IsConnected { get; private set; }

    public bool IsConnectedAndInRoom { get; private set; }

    public bool IsLocalClientAbleToJoinRoom { get; private set; }

    public string DisplayName { get; private set; }

    #endregion

    #region Login, rooms and game

    public bool LoginToMultiplayer(string username, string password)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public bool LoginViaFacebook()
    {
        throw new System.NotImplementedException("issue 6");
    }

    public bool JoinToRoom(string roomId)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public bool CreateRoom(string roomName, int mapNumber, bool goodTokens, bool threeGamesSet, bool mountainsExpansion, float turnTimeLimit, string password)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public void TakePlayerColorForLocalPlayer(PlayerColor playerColor)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public void SetBackgroundService(bool enabled)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public string GetRemoteLog()
    {
        throw new System.NotImplementedException("issue 6");
    }

    public int GetLocalPlayerInGameId()
    {
        throw new System.NotImplementedException("issue 6");
    }

    public void SetInformAboutNewsForLocalUserOnServer(bool informAboutNews)
    {
        throw new System.NotImplementedException("issue 6");
    }

    #endregion

    #region Chat

    public bool SendRoomChatMessage(string message)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public bool SendMessageToGlobalChat(string message)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public bool GetRoomChatHistory(out List<ChatMessageInfo> messages)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public bool GetGlobalChatHistory(out List<ChatMessageInfo> messages)
    {
        throw new System.NotImplementedException("issue 6");
    }

    public long GetRoomChatLastSeenMessageByLocalPlayerTimestamp()
    {
        throw new System.NotImplementedException("issue 6");
    }

    public void SetRoomChatLastSeenMessageByLocalPlayerTimestamp(long timestamp)
    {
        throw new System.NotImplementedException("issue 6");
    }

    #endregion
}

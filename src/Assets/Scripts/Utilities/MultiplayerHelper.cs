/*
 * Wraps a Photon LoadBalancingClient and ChatClient in a single MonoBehaviour that Instance
 * creates on first use and keeps across scene loads. Update pumps both clients every frame, and
 * their responses arrive through the handlers subscribed in Awake. A successful Authenticate
 * response connects chat and subscribes to the global channel. A successful create or join
 * subscribes to a chat channel named after the room, and OnJoined fires only when that channel's
 * history arrives. chatHistories, keyed by channel name, is filled on subscription and extended as
 * messages come in. Room-bound calls do nothing or return empty results outside a room.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

/// <summary>
/// The game's wrapper of the Photon client: log-in, rooms, chat and their events.
/// </summary>
public class MultiplayerHelper : MonoBehaviour
{
    /// <summary>
    /// Set only by Instance; IsMultiplayerHelperInstanceActive reads it without creating one.
    /// </summary>
    private static MultiplayerHelper singletonInstance = null;

    /// <summary>
    /// Also the chatHistories key for global messages.
    /// </summary>
    private const string globalChatChannel = "global";
    /// <summary>
    /// A room custom property key, read by GetRemoteLog.
    /// </summary>
    private const string remoteLogKey = "log";
    /// <summary>
    /// A player custom property key; the colour is stored as its int value.
    /// </summary>
    private const string playerColorKey = "c";

    private readonly LoadBalancingClient client = new LoadBalancingClient();
    private readonly ChatClient chatClient = new ChatClient();
    /// <summary>
    /// Filled when a channel is subscribed and extended by new messages; room channels are keyed by
    /// room name.
    /// </summary>
    private readonly Dictionary<string, List<ChatMessageInfo>> chatHistories = new Dictionary<string, List<ChatMessageInfo>>();
    /// <summary>
    /// Kept only locally, keyed by room name.
    /// </summary>
    private readonly Dictionary<string, long> roomChatLastSeenTimestamps = new Dictionary<string, long>();

    public static MultiplayerHelper Instance
    {
        get
        {
            if (singletonInstance == null)
            {
                GameObject helperObject = new GameObject("Multiplayer Helper");
                singletonInstance = helperObject.AddComponent<MultiplayerHelper>();
                // Keeps the helper and its connections alive through scene loads.
                DontDestroyOnLoad(helperObject);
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

    public bool IsConnected
    {
        get
        {
            // Relies on the ClientState order: every state from ConnectedToMaster onward counts as
            // connected.
            return client.State >= ClientState.ConnectedToMaster;
        }
    }

    public bool IsConnectedAndInRoom
    {
        get
        {
            return client.State == ClientState.Joined;
        }
    }

    public bool IsLocalClientAbleToJoinRoom
    {
        get
        {
            // A join may start from the master server or from inside another room.
            return client.State == ClientState.ConnectedToMaster || IsConnectedAndInRoom;
        }
    }

    public string DisplayName { get; private set; }

    #endregion

    #region Mono

    void Awake()
    {
        // Awake runs inside AddComponent in Instance, so these handlers are in place before any
        // login call.
        client.OpResponseReceived += OnOperationResponse;
        chatClient.Subscribed += OnChatChannelSubscribed;
        chatClient.MessagesArrived += OnChatMessagesArrived;
    }

    void Update()
    {
        // Responses and chat messages are dispatched only here; without these calls no event would
        // be raised.
        client.Service();
        chatClient.Service();
    }

    void OnDestroy()
    {
        client.Disconnect();
        chatClient.Disconnect();
    }

    #endregion

    #region Login, rooms and game

    public bool LoginToMultiplayer(string username, string password)
    {
        client.NickName = username;
        // Returns whether the request was sent; the login result arrives later through
        // OnUserLoginOperationResultRecived.
        return client.Connect(new AuthenticationValues { AuthType = CustomAuthenticationType.Custom, UserId = username, Secret = password });
    }

    public bool LoginViaFacebook()
    {
        FacebookHelper facebook = FacebookHelper.FacebookHelperInstance;
        if (facebook.IsLoggedIn)
        {
            // With an existing token, connecting starts at once.
            return loginWithFacebookToken(facebook.AccesToken);
        }
        // Removing before adding keeps repeated calls from subscribing the handler twice.
        facebook.OnUserLoggedToFacebook -= OnUserLoggedToFacebook;
        facebook.OnUserLoggedToFacebook += OnUserLoggedToFacebook;
        return facebook.LogIn();
    }

    public bool JoinToRoom(string roomId)
    {
        return client.OpJoinRoom(roomId);
    }

    public bool CreateRoom(string roomName, int mapNumber, bool goodTokens, bool threeGamesSet, bool mountainsExpansion, float turnTimeLimit, string password)
    {
        // Room settings are stored under short keys, for example the map number under "m".
        Hashtable properties = new Hashtable { { "n", roomName }, { "m", mapNumber }, { "vgt", goodTokens }, { "vtgs", threeGamesSet }, { "vme", mountainsExpansion }, { "p", password }, { "stt", turnTimeLimit } };
        return client.OpCreateRoom(null, new RoomOptions { MaxPlayers = GlobalConsts.maxNoPlayers, CustomRoomProperties = properties });
    }

    public void TakePlayerColorForLocalPlayer(PlayerColor playerColor)
    {
        if (IsConnectedAndInRoom)
        {
            // Outside a room the colour is not sent.
            client.LocalPlayer.SetCustomProperties(new Hashtable { { playerColorKey, (int)playerColor } });
        }
    }

    public void SetBackgroundService(bool enabled)
    {
        //The stand-in server keeps a connection without keep-alive messages: nothing to do while a scene loads.
    }

    public string GetRemoteLog()
    {
        // Null outside a room, or when the property is missing or not a string.
        return IsConnectedAndInRoom ? client.CurrentRoom.CustomProperties[remoteLogKey] as string : null;
    }

    public int GetLocalPlayerInGameId()
    {
        // The index of the local actor number among the room's actor numbers sorted ascending.
        // With actors 3, 5 and 9 and local 5 it gives 1; outside a room it gives -1.
        return IsConnectedAndInRoom ? client.CurrentRoom.Players.Keys.OrderBy(actorNumber => actorNumber).ToList().IndexOf(client.LocalPlayer.ActorNumber) : -1;
    }

    public void SetInformAboutNewsForLocalUserOnServer(bool informAboutNews)
    {
        client.OpWebRpc("SetInformAboutNews", informAboutNews);
    }

    #endregion

    #region Chat

    public bool SendRoomChatMessage(string message)
    {
        // Outside a room this returns false without publishing.
        return IsConnectedAndInRoom && chatClient.PublishMessage(client.CurrentRoom.Name, message);
    }

    public bool SendMessageToGlobalChat(string message)
    {
        return chatClient.PublishMessage(globalChatChannel, message);
    }

    public bool GetRoomChatHistory(out List<ChatMessageInfo> messages)
    {
        messages = null;
        // messages is set before the && so that the out parameter is assigned on every path; it
        // stays null outside a room.
        return IsConnectedAndInRoom && chatHistories.TryGetValue(client.CurrentRoom.Name, out messages);
    }

    public bool GetGlobalChatHistory(out List<ChatMessageInfo> messages)
    {
        // Works whether or not the client is in a room, once the global channel is subscribed.
        return chatHistories.TryGetValue(globalChatChannel, out messages);
    }

    public long GetRoomChatLastSeenMessageByLocalPlayerTimestamp()
    {
        long timestamp = 0;
        if (IsConnectedAndInRoom)
        {
            // A room with no stored value leaves timestamp at 0.
            roomChatLastSeenTimestamps.TryGetValue(client.CurrentRoom.Name, out timestamp);
        }
        return timestamp;
    }

    public void SetRoomChatLastSeenMessageByLocalPlayerTimestamp(long timestamp)
    {
        if (IsConnectedAndInRoom)
        {
            roomChatLastSeenTimestamps[client.CurrentRoom.Name] = timestamp;
        }
    }

    #endregion

    #region Server answers

    private void OnUserLoggedToFacebook(object sender, bool success, string accesToken, string errorMessage)
    {
        // A one-shot handler: it removes itself, so a later login needs a new subscription.
        FacebookHelper.FacebookHelperInstance.OnUserLoggedToFacebook -= OnUserLoggedToFacebook;
        // On success nothing is raised here; the later Authenticate response reports the result. A
        // failed login or an unsent connect reports false with the error.
        if (!success || !loginWithFacebookToken(accesToken))
        {
            OnUserLoginOperationResultRecived?.Invoke(this, false, errorMessage);
        }
    }

    private bool loginWithFacebookToken(string accessToken)
    {
        // Falls back to a fixed name when no first name is known.
        client.NickName = FacebookHelper.FacebookHelperInstance.FirstName ?? "Facebook User";
        return client.Connect(new AuthenticationValues { AuthType = CustomAuthenticationType.Facebook, Secret = accessToken });
    }

    private void OnOperationResponse(OperationResponse response)
    {
        // A return code of 0 means success.
        bool success = response.ReturnCode == 0;
        if (response.OperationCode == OperationCode.Authenticate)
        {
            if (success)
            {
                // DisplayName is set before chat connects, because it is the chat user name.
                DisplayName = client.NickName;
                PlayFabIntegration.PlayFabIntegrationInstance.Login(client.UserId);
                chatClient.Connect(DisplayName);
                chatClient.Subscribe(globalChatChannel);
            }
            // Raised on both success and failure, with the server's debug message.
            OnUserLoginOperationResultRecived?.Invoke(this, success, response.DebugMessage);
        }
        else if (response.OperationCode == OperationCode.CreateGame || response.OperationCode == OperationCode.JoinGame)
        {
            if (success)
            {
                //OnJoined is raised when the room's chat history has arrived too
                chatClient.Subscribe(client.CurrentRoom.Name);
            }
            else
            {
                // The room failure reaches listeners only through this event.
                OnCreateOrJoinToRoomFailed?.Invoke(this, response.DebugMessage);
            }
        }
    }

    private void OnChatChannelSubscribed(string channel, ChatMessage[] history)
    {
        // Replaces any earlier history of the channel with the received one.
        chatHistories[channel] = history.Select(toChatMessageInfo).ToList();
        if (channel == globalChatChannel)
        {
            OnGlobalChatHistoryArrived?.Invoke(this);
        }
        else if (IsConnectedAndInRoom && channel == client.CurrentRoom.Name)
        {
            // Reports the room name and the player count at the moment the history arrives.
            OnJoined?.Invoke(this, channel, client.CurrentRoom.PlayerCount);
        }
    }

    private void OnChatMessagesArrived(string channel, ChatMessage[] messages)
    {
        ChatMessageInfo[] messagesInfo = messages.Select(toChatMessageInfo).ToArray();
        // Expects the channel's list that OnChatChannelSubscribed created.
        chatHistories[channel].AddRange(messagesInfo);
        if (channel == globalChatChannel)
        {
            OnGlobalChatMessagesArrived?.Invoke(this, messagesInfo);
        }
        else if (IsConnectedAndInRoom && channel == client.CurrentRoom.Name)
        {
            // Room messages raise one event each, while global messages arrive as one batch.
            foreach (ChatMessageInfo messageInfo in messagesInfo)
            {
                OnRoomChatMessageArrived?.Invoke(this, messageInfo);
            }
        }
    }

    private ChatMessageInfo toChatMessageInfo(ChatMessage message)
    {
        // A message counts as local when its sender equals the chat client's user id.
        return new ChatMessageInfo { Sender = message.Sender, Text = message.Text, Time = message.Time, IsSenderLocal = message.Sender == chatClient.UserId };
    }

    #endregion
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chat window with a room channel and a global channel. Each channel has its own message container
/// and its own list of views. The panel slides between three vertical positions: hidden, input
/// only, and full.
/// </summary>
public class ChatPanel : EdgePinedPanel
{
    #region Inner Types
    enum ChatChannel
    {
        Room,
        Global
    }

    enum ChatWindowState
    {
        Hidden,
        InputVisible,
        FullVisible
    }
    #endregion

    #region Serialized Members
    [SerializeField]
    private Image globalChatIcon;

    [SerializeField]
    private QuanovoInputField newMessageInput;

    [SerializeField]
    private RectTransform scrollViewContentContainerRectTransform;

    [SerializeField]
    private RectTransform chatPanelRectTransform;

    [SerializeField]
    private LayoutGroup roomMessagesContainer;

    [SerializeField]
    private LayoutGroup globalMessagesContainer;

    [SerializeField]
    private GameObject chatMessagePrefab;

    [SerializeField]
    private Button visibleToggleButton;

    [SerializeField]
    private Button visibleInputToggleButton;

    [SerializeField]
    private Button sendMessageButton;

    [SerializeField]
    private Button roomChannelTabButton;

    [SerializeField]
    private Button globalChannelTabButton;

    [SerializeField]
    private CanvasGroup unreadMessagesNotificationCanvasGroup;

    [SerializeField]
    private NewChatMessagePopUp newMessagePopUP;

    [SerializeField]
    private Sprite selectedTabSprite;

    [SerializeField]
    private Sprite normalTabSprite;
    #endregion

    #region Private Fields
    /// <summary>
    /// True whenever the local player is not in a room. While it is set, room messages are ignored
    /// and the room tab cannot be pressed.
    /// </summary>
    private bool globalChatOnly = false;
    private int unreadMessageCount = 0;
    /// <summary>
    /// Cleared in OnDisable so the refresh loop ends at its next check.
    /// </summary>
    private bool refreshSendsLoopRunning = false;
    private ChatWindowState chatWindowState = ChatWindowState.Hidden;
    private ChatChannel chatChannel = ChatChannel.Room;

    /// <summary>
    /// Views are kept in arrival order so they can be destroyed and their time labels refreshed
    /// without walking the container's children.
    /// </summary>
    private List<ChatMessageView> roomChatMessages = new List<ChatMessageView>();
    private List<ChatMessageView> globalChatMessages = new List<ChatMessageView>();
    #endregion

    #region Properties
    /// <summary>
    /// Only the full state counts as visible; the input-only state does not.
    /// </summary>
    public override bool IsVisbile
    {
        get { return (chatWindowState == ChatWindowState.FullVisible); }
    }
    #endregion

    #region Unity Methods
    /// <summary>
    /// Listeners are added once. The toggle and send buttons are optional in the scene; the tab
    /// buttons and the input field are not.
    /// </summary>
    void Awake()
    {
        newMessageInput.OnInputFieldSubmit += OnNewMessageInputFieldSubmit;
        newMessageInput.OnInputFieldCanceled += OnNewMessageInputFieldCanceledOrTouchKeyboardClosed;
        newMessageInput.OnTouchScreenKeyboardClosedByTouchOutiside += OnNewMessageInputFieldCanceledOrTouchKeyboardClosed;

        roomChannelTabButton.onClick.AddListener(() => OnSwitchToRoomChatClicked());
        globalChannelTabButton.onClick.AddListener(() => OnSwitchToGlobalChatClicked());

        if (visibleToggleButton != null)
        {
            visibleToggleButton.onClick.AddListener(() => OnVisibleToggleClicked());
        }
        if (visibleInputToggleButton != null)
        {
            visibleInputToggleButton.onClick.AddListener(() => OnVisibleInputToggleClicked());
        }

        if (sendMessageButton != null)
        {
            sendMessageButton.onClick.AddListener(() => OnSendMessageButtonClicked());
        }
    }

    void OnEnable()
    {
        unreadMessageCount = 0;

        //Deactivate the panel when the user is not connected, so a guest user cannot send chat messages
        gameObject.SetActive(MultiplayerHelper.IsMultiplayerHelperInstanceActive && MultiplayerHelper.Instance.IsConnected);
        // activeSelf is read right after SetActive, so it holds the result of the connection
        // check.
        if (gameObject.activeSelf)
        {
            MultiplayerHelper.Instance.OnRoomChatMessageArrived += OnRoomChatMessageArrived;
            MultiplayerHelper.Instance.OnGlobalChatMessagesArrived += OnGlobalChatMessagesArrived;
            MultiplayerHelper.Instance.OnGlobalChatHistoryArrived += OnGlobalChatHistoryArrived;
            MultiplayerHelper.Instance.OnJoined += OnJoinedToRoom;

            // Snaps to hidden without animating, so the panel always starts closed.
            Vector2 hiddenChatPanelAnchoredPosition = getLocalAnchoredPositionForState(ChatWindowState.Hidden);
            chatPanelRectTransform.anchoredPosition = hiddenChatPanelAnchoredPosition;
            chatWindowState = ChatWindowState.Hidden;

            // Must run before loadChatHistory, which reads globalChatOnly to decide which channels
            // to load.
            CheckChatChannelIsAvailable();

            loadChatHistory();

            // Time labels are refreshed every 20 seconds, the first time 20 seconds after
            // enabling.
            StartCoroutine(refreshSendsTimesLoop());
        }
    }

    void OnDisable()
    {
        refreshSendsLoopRunning = false;

        // Handlers are only removed while the helper instance is active.
        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive)
        {
            MultiplayerHelper.Instance.OnRoomChatMessageArrived -= OnRoomChatMessageArrived;
            MultiplayerHelper.Instance.OnGlobalChatMessagesArrived -= OnGlobalChatMessagesArrived;
            MultiplayerHelper.Instance.OnGlobalChatHistoryArrived -= OnGlobalChatHistoryArrived;
            MultiplayerHelper.Instance.OnJoined -= OnJoinedToRoom;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Outside a room, only global chat is offered and the room views are destroyed. Inside a room,
    /// room history is loaded only when no room views exist, so repeated calls do not duplicate
    /// messages.
    /// </summary>
    public void CheckChatChannelIsAvailable()
    {
        this.globalChatOnly = !MultiplayerHelper.Instance.IsConnectedAndInRoom;

        roomChannelTabButton.interactable = !globalChatOnly;

        if (this.globalChatOnly)
        {
            this.chatChannel = ChatChannel.Global;

            clearChatMessages(roomChatMessages);
        }
        else
        {
            if (roomChatMessages.Count == 0)
            {
                ChatMessageInfo roomChatlastMessageInfo = loadChatChannelHistory(ChatChannel.Room);
                // The popup is shown only when the newest room message differs from the stored
                // last seen timestamp. That timestamp is then stored, so the same message is not
                // announced twice.
                if (roomChatlastMessageInfo != null && roomChatlastMessageInfo.Time != MultiplayerHelper.Instance.GetRoomChatLastSeenMessageByLocalPlayerTimestamp())
                {
                    showNewMessagePopUpIfNotFullVisible(roomChatlastMessageInfo);
                    MultiplayerHelper.Instance.SetRoomChatLastSeenMessageByLocalPlayerTimestamp(roomChatlastMessageInfo.Time);
                }

                // The room tab is selected only when history was loaded here; otherwise the
                // current tab is kept.
                this.chatChannel = ChatChannel.Room;
            }
        }
        updateChannelsVisibility();
    }

    /// <summary>
    /// Opening the full window clears the unread badge. Each show or hide method does nothing if
    /// the panel is already in that state, so repeated clicks do not restart the 0.7 second slide.
    /// </summary>
    public void ShowFullChatWindow()
    {
        if (chatWindowState != ChatWindowState.FullVisible)
        {
            Vector3 fullVisibleChatPanelAnchoredPosition = getLocalAnchoredPositionForState(ChatWindowState.FullVisible);
            chatWindowState = ChatWindowState.FullVisible;
            unreadMessageCount = 0;
            updateUnreadMessagesNotificationState();
            startPanelVisibleAnimationToAnchoredPosition(fullVisibleChatPanelAnchoredPosition, 0.7f);
        }
    }

    public void HideChatWindow()
    {
        if (chatWindowState != ChatWindowState.Hidden)
        {
            Vector3 hiddenChatPanelAnchoredPosition = getLocalAnchoredPositionForState(ChatWindowState.Hidden);
            chatWindowState = ChatWindowState.Hidden;
            startPanelVisibleAnimationToAnchoredPosition(hiddenChatPanelAnchoredPosition, 0.7f);
        }
    }

    public void ShowOnlyInputOfChatWindow()
    {
        if (chatWindowState != ChatWindowState.InputVisible)
        {
            Vector3 inputChatPanelAnchoredPosition = getLocalAnchoredPositionForState(ChatWindowState.InputVisible);
            chatWindowState = ChatWindowState.InputVisible;
            startPanelVisibleAnimationToAnchoredPosition(inputChatPanelAnchoredPosition, 0.7f);
            // Focuses the input so the user can type at once.
            newMessageInput.Select();
        }
    }
    #endregion

    #region Events Handling

    /// <summary>
    /// Handles the visible toggle button click event. that event will hide or show the char panel in full mode
    /// according to the current state of the chat panel.
    /// </summary>
    private void OnVisibleToggleClicked()
    {
        // Both hidden and input-only go to full; only full goes back to hidden.
        if (chatWindowState != ChatWindowState.FullVisible)
        {
            ShowFullChatWindow();
        }
        else
        {
            HideChatWindow();
        }
    }

    /// <summary>
    /// Handles the visible input toggle button click event.
    /// </summary>
    private void OnVisibleInputToggleClicked()
    {
        if (chatWindowState != ChatWindowState.InputVisible)
        {
            ShowOnlyInputOfChatWindow();
        }
        else
        {
            HideChatWindow();
        }
    }

    /// <summary>
    /// Handles the global chat tab button click event.
    /// </summary>
    private void OnSwitchToGlobalChatClicked()
    {
        switchToChatChannel(ChatChannel.Global);
    }

    /// <summary>
    /// Handles the room chat tab button click event.
    /// </summary>
    private void OnSwitchToRoomChatClicked()
    {
        switchToChatChannel(ChatChannel.Room);
    }

    /// <summary>
    /// Handles the send message button click event.
    /// </summary>
    private void OnSendMessageButtonClicked()
    {
        sendMessage();
    }

    /// <summary>
    /// Handles the new message input field submit event. This event called when the user press return button while typing
    /// in the message input.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnNewMessageInputFieldSubmit(QuanovoInputField sender)
    {
        // Submitting always sends. The panel is hidden afterwards only in input-only mode, so the
        // full window stays open.
        sendMessage();
        if (chatWindowState == ChatWindowState.InputVisible)
        {
            HideChatWindow();
        }
    }

    /// <summary>
    /// Handles the event the new message input field canceled or touch keyboard closed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnNewMessageInputFieldCanceledOrTouchKeyboardClosed(QuanovoInputField sender)
    {
        // Hides only when nothing was typed, so a draft stays on screen.
        if (string.IsNullOrEmpty(newMessageInput.text) && chatWindowState == ChatWindowState.InputVisible)
        {
            HideChatWindow();
        }
    }

    /// <summary>
    /// Handles the room chat message arrived event.
    /// The room chat supports one message per time. That is, if the user send several messages fast, there are going to be arrived
    /// to the user in separate room chat messages events.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="messageInfo">Message info.</param>
    private void OnRoomChatMessageArrived(object sender, ChatMessageInfo messageInfo)
    {
        if (!globalChatOnly)
        {
            addNewChatMessage(messageInfo, ChatChannel.Room);
            // The user's own messages neither raise the popup nor move the last seen timestamp.
            if (!messageInfo.IsSenderLocal)
            {
                showNewMessagePopUpIfNotFullVisible(messageInfo);
                MultiplayerHelper.Instance.SetRoomChatLastSeenMessageByLocalPlayerTimestamp(messageInfo.Time);
            }
        }
    }

    /// <summary>
    /// Handles the global chat messages arrived event.
    /// The global chat supports the arraival of multiples messages at the same time.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="messagesInfo">Messages info.</param>
    private void OnGlobalChatMessagesArrived(object sender, ChatMessageInfo[] messagesInfo)
    {
        // Expects at least one message, and the last element is taken as the newest.
        for (int i = 0; i < messagesInfo.Length; i++)
        {
            addNewChatMessage(messagesInfo[i], ChatChannel.Global);
        }

        // The stored global timestamp advances only while the user is looking at the global tab in
        // the full window.
        if (chatWindowState == ChatWindowState.FullVisible && chatChannel == ChatChannel.Global)
        {
            GlobalPrefs.LastGlobalChatMessageTimestamp = messagesInfo[messagesInfo.Length - 1].Time;
        }
    }

    /// <summary>
    /// Handles the global chat history arrived event.
    /// Then the global chat history arrived from the server, reload the chat messages.
    /// </summary>
    /// <param name="sender">Sender.</param>
    private void OnGlobalChatHistoryArrived(object sender)
    {
        loadChatHistory();
    }

    /// <summary>
    /// Handles the joined to room event. New messages could be arrived while not connected to a room, so when we joined to a
    /// new room, we need to reload all messages to be sure that the chat window is in sync with chat messages.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="roomName">Room name.</param>
    /// <param name="amountOfPlayersInRoom">Amount of players in room.</param>
    private void OnJoinedToRoom(object sender, string roomName, int amountOfPlayersInRoom)
    {
        loadChatHistory();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Sends the message. Depending on the current chat channel selected, the message will be sent to room chat or global chat
    /// </summary>
    private void sendMessage()
    {
        // Empty input sends nothing. The text is cleared only after a successful send, so a
        // message that failed to send stays editable.
        if (!string.IsNullOrEmpty(newMessageInput.text))
        {
            bool messageWasSent = false;
            if (this.chatChannel == ChatChannel.Room)
            {
                messageWasSent = MultiplayerHelper.Instance.SendRoomChatMessage(newMessageInput.text);
            }
            else if (this.chatChannel == ChatChannel.Global)
            {
                messageWasSent = MultiplayerHelper.Instance.SendMessageToGlobalChat(newMessageInput.text);
            }

            if(messageWasSent)
            {
                newMessageInput.text = string.Empty;
                newMessageInput.Select();
            }
        }
    }

    /// <summary>
    /// Adds the new chat message to one of the chat channels, depending on the selected chat channel.
    /// </summary>
    /// <param name="chatMessageInfo">Chat message info.</param>
    /// <param name="chatChannelToAddMessage">Chat channel to add message.</param>
    private void addNewChatMessage(ChatMessageInfo chatMessageInfo, ChatChannel chatChannelToAddMessage)
    {
        // Unknown channel values fall back to the room container. Both switches must map channels
        // the same way so each view list matches its container.
        LayoutGroup containerForNewMessage = null;

        switch (chatChannelToAddMessage)
        {
            case ChatChannel.Room:
                containerForNewMessage = roomMessagesContainer;
                break;
            case ChatChannel.Global:
                containerForNewMessage = globalMessagesContainer;
                break;
            default:
                containerForNewMessage = roomMessagesContainer;
                break;
        }

        GameObject newChatMessageGO = Instantiate(chatMessagePrefab, containerForNewMessage.transform, false);

        ChatMessageView chatMessageView = newChatMessageGO.GetComponent<ChatMessageView>();
        chatMessageView.Setup(chatMessageInfo);

        // Runs for every message, including each one added while filling history.
        resetScrollPosition();

        // Counts only room messages from other players that arrive while the room tab is not shown
        // in the full window. For example, with the window input-only, three remote room messages
        // make the badge show 3. Global messages never count.
        if ((chatWindowState != ChatWindowState.FullVisible || chatChannel != ChatChannel.Room)
            && chatChannelToAddMessage == ChatChannel.Room && !chatMessageInfo.IsSenderLocal)
        {
            unreadMessageCount++;
        }
        updateUnreadMessagesNotificationState();

        switch (chatChannelToAddMessage)
        {
            case ChatChannel.Room:
                roomChatMessages.Add(chatMessageView);
                break;
            case ChatChannel.Global:
                globalChatMessages.Add(chatMessageView);
                break;
            default:
                roomChatMessages.Add(chatMessageView);
                break;
        }
    }

    /// <summary>
    /// Loads the chat message history from the ChatSupport and add the chat messages to the chat.
    /// </summary>
    /// <returns>The chat history.</returns>
    private ChatMessageInfo loadChatChannelHistory(ChatChannel chatChannel)
    {
        // Adds the channel's history without clearing it first, so callers clear beforehand.
        // Returns the last message in the list, or null when the request failed or the history is
        // empty.
        List<ChatMessageInfo> chatMessagesHistory = null;
        bool getHistorySucceed = false;
        ChatMessageInfo lastMessageInfo = null;
        switch (chatChannel)
        {
            case ChatChannel.Room:
                getHistorySucceed = MultiplayerHelper.Instance.GetRoomChatHistory(out chatMessagesHistory);
                break;
            case ChatChannel.Global:
                getHistorySucceed = MultiplayerHelper.Instance.GetGlobalChatHistory(out chatMessagesHistory);
                break;
        }

        // The list is only used when the getter reports success.
        if (getHistorySucceed && chatMessagesHistory.Count > 0)
        {
            fillChatChannelWithMessages(chatChannel, chatMessagesHistory);
            lastMessageInfo = chatMessagesHistory[chatMessagesHistory.Count - 1];
        }
        return lastMessageInfo;
    }
    #endregion

    #region Helpers methods
    /// <summary>
    /// Clears all the chat messages and re load the whole chat history with all chat channels.
    /// </summary>
    private void loadChatHistory()
    {
        // Rebuilds both channels from scratch. In a room, only the room's last message decides the
        // popup; global history is loaded but its last message is not used.
        clearChat();
        ChatMessageInfo lastMessageInfo = null;
        if (this.globalChatOnly)
        {
            lastMessageInfo = loadChatChannelHistory(ChatChannel.Global);
        }
        else
        {
            lastMessageInfo = loadChatChannelHistory(ChatChannel.Room);
            loadChatChannelHistory(ChatChannel.Global);
        }

        if (lastMessageInfo != null)
        {
            // In global-only mode the persisted GlobalPrefs timestamp is compared. In a room, the
            // helper's room timestamp is compared, and only while the room tab is selected.
            if (globalChatOnly && lastMessageInfo.Time != GlobalPrefs.LastGlobalChatMessageTimestamp)
            {
                showNewMessagePopUpIfNotFullVisible(lastMessageInfo);
                GlobalPrefs.LastGlobalChatMessageTimestamp = lastMessageInfo.Time;
            }
            else if (!globalChatOnly
                     && chatChannel == ChatChannel.Room
                     && lastMessageInfo.Time != MultiplayerHelper.Instance.GetRoomChatLastSeenMessageByLocalPlayerTimestamp())
            {
                showNewMessagePopUpIfNotFullVisible(lastMessageInfo);
                MultiplayerHelper.Instance.SetRoomChatLastSeenMessageByLocalPlayerTimestamp(lastMessageInfo.Time);
            }
        }

        // The rebuilt history is treated as read. The badge is reset here because
        // addNewChatMessage counted the room messages while filling.
        unreadMessageCount = 0;
        updateUnreadMessagesNotificationState();
    }

    /// <summary>
    /// Fills the chat channel messages with return messages.
    /// </summary>
    /// <param name="chatChannelToFill">Chat channel to fill.</param>
    /// <param name="messagesInfo">Messages info.</param>
    private void fillChatChannelWithMessages(ChatChannel chatChannelToFill, List<ChatMessageInfo> messagesInfo)
    {
        for (int i = 0; i < messagesInfo.Count; i++)
        {
            addNewChatMessage(messagesInfo[i], chatChannelToFill);
        }
    }

    /// <summary>
    /// Resets the scroll position. After new message arrived, we want to reset the scroll position to always see the
    /// latest messages
    /// </summary>
    private void resetScrollPosition()
    {
        Vector2 scrollViewContentAnchoredPosition = scrollViewContentContainerRectTransform.anchoredPosition;
        scrollViewContentAnchoredPosition.y = 0;
        scrollViewContentContainerRectTransform.anchoredPosition = scrollViewContentAnchoredPosition;
    }

    /// <summary>
    /// Return the chat window content anchored position depending on chat window state.
    /// </summary>
    /// <returns>The chat panel anchored position for state.</returns>
    /// <param name="state">State.</param>
    private Vector2 getLocalAnchoredPositionForState(ChatWindowState state)
    {
        // Keeps x from the current local position and sets only y: full is 0, hidden is the panel
        // height, and input-only is that height minus the input height. For example, a panel 600
        // high with an 80 high input gives hidden 600, input-only 520, full 0.
        Vector3 anchoredPosition = transform.localPosition;
        switch (state)
        {
            case ChatWindowState.FullVisible:
                anchoredPosition.y = 0;
                break;
            case ChatWindowState.Hidden:
                anchoredPosition.y = chatPanelRectTransform.rect.height;
                break;
            case ChatWindowState.InputVisible:
                anchoredPosition.y = chatPanelRectTransform.rect.height - newMessageInput.GetComponent<RectTransform>().rect.height;
                break;
        }
        return anchoredPosition;
    }

    /// <summary>
    /// The loop for refreshing the the send time of all chat messages.
    /// </summary>
    private IEnumerator refreshSendsTimesLoop()
    {
        yield return new WaitForSeconds(20);
        // The flag is set only after the first wait.
        refreshSendsLoopRunning = true;

        while (refreshSendsLoopRunning)
        {
            refreshSendsTimes();
            yield return new WaitForSeconds(20);
        }
    }

    /// <summary>
    /// Iterates through all the chat messages and refresh the send time.
    /// </summary>
    private void refreshSendsTimes()
    {
        for (int i = 0; i < roomChatMessages.Count; i++)
        {
            roomChatMessages[i].RefreshTimeLabel();
        }
        for (int i = 0; i < globalChatMessages.Count; i++)
        {
            globalChatMessages[i].RefreshTimeLabel();
        }
    }

    /// <summary>
    /// Shows the new message pop up if chat panel is not visible.
    /// </summary>
    /// <param name="messageInfo">Message info.</param>
    private void showNewMessagePopUpIfNotFullVisible(ChatMessageInfo messageInfo)
    {
        if (chatWindowState != ChatWindowState.FullVisible && !messageInfo.IsSenderLocal)
        {
            newMessagePopUP.ShowMessage(messageInfo);
        }
    }

    /// <summary>
    /// Updates the unread messages notification status depending on amount of unread messages.
    /// </summary>
    private void updateUnreadMessagesNotificationState()
    {
        // The badge is hidden through alpha only; the counter text is left unchanged.
        if (unreadMessageCount > 0)
        {
            unreadMessagesNotificationCanvasGroup.alpha = 1;
            unreadMessagesNotificationCanvasGroup.GetComponentInChildren<Text>().text = unreadMessageCount.ToString();
        }
        else
        {
            unreadMessagesNotificationCanvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Switchs to chat channel.
    /// </summary>
    /// <param name="chatChannelToSwitch">Chat channel to switch.</param>
    private void switchToChatChannel(ChatChannel chatChannelToSwitch)
    {
        // Pressing the tab that is already selected does nothing.
        if (chatChannel != chatChannelToSwitch)
        {
            chatChannel = chatChannelToSwitch;
            updateChannelsVisibility();
        }
    }

    /// <summary>
    /// Updates the chat channels visibles according with current chat channel.
    /// </summary>
    private void updateChannelsVisibility()
    {
        Color normalTabColor = Color.white;
        // Grey at 180/255, about 0.706 per channel.
        Color pressedTabColor = new Color(180 / 255.0f, 180 / 255.0f, 180 / 255.0f);

        ColorBlock roomButtonColors = roomChannelTabButton.colors;
        // Both blocks start from the room button's colors, so the two tabs differ only in
        // normalColor: the selected tab is white and the other is grey.
        ColorBlock globalButtonColors = roomChannelTabButton.colors;
        roomButtonColors.normalColor = normalTabColor;
        globalButtonColors.normalColor = pressedTabColor;

        // Everything is hidden first, then only the selected channel's container is shown. The
        // global chat icon stays hidden for both channels.
        globalChatIcon.gameObject.SetActive(false);
        roomMessagesContainer.gameObject.SetActive(false);
        globalMessagesContainer.gameObject.SetActive(false);

        switch (chatChannel)
        {
            case ChatChannel.Room:
                roomMessagesContainer.gameObject.SetActive(true);
                roomChannelTabButton.targetGraphic.GetComponent<Image>().sprite = selectedTabSprite;
                globalChannelTabButton.targetGraphic.GetComponent<Image>().sprite = normalTabSprite;

                roomChannelTabButton.colors = roomButtonColors;
                globalChannelTabButton.colors = globalButtonColors;
                break;
            case ChatChannel.Global:
                globalMessagesContainer.gameObject.SetActive(true);
                roomChannelTabButton.targetGraphic.GetComponent<Image>().sprite = normalTabSprite;
                globalChannelTabButton.targetGraphic.GetComponent<Image>().sprite = selectedTabSprite;
                roomChannelTabButton.colors = globalButtonColors;
                globalChannelTabButton.colors = roomButtonColors;
                break;
        }
    }

    /// <summary>
    /// Clears all the ChatMessageView objects in the given chatMessagesList.
    /// </summary>
    /// <param name="chatMessagesList">Chat messages list.</param>
    private void clearChatMessages(List<ChatMessageView> chatMessagesList)
    {
        for (int i = chatMessagesList.Count - 1; i >= 0; i--)
        {
            // Destroy takes effect at the end of the frame, while the list is emptied at once.
            Destroy(chatMessagesList[i].gameObject);
        }
        chatMessagesList.Clear();
    }

    /// <summary>
    /// Clears all the chat messages of the chat window.
    /// </summary>
    private void clearChat()
    {
        clearChatMessages(roomChatMessages);
        clearChatMessages(globalChatMessages);
        // Does not reset unreadMessageCount; the badge shows whatever the count currently is.
        updateUnreadMessagesNotificationState();
    }
    #endregion
}

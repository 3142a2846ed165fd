/*
 * Builds the chat panel into a given canvas and registers the builder of its message rows. Build
 * hangs the panel from a zero-size anchor at the top centre and adds tabs, two overlaid message
 * lists, the input row, toggles and an unread badge. It also places a hidden pop-up on the canvas
 * itself, then hands every part to the ChatPanel by field name. Build fetches the message prefab
 * from Driver by the same path that Register stores it under.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The chat panel (with its message prefab) in a scene's canvas, pinned to the top edge of the screen.</summary>
    public static class ChatPanelBuilder
    {
        private const string messagePrefabPath = "Chat/Chat Message";

        public static void Register()
        {
            Driver.RegisterPrefab(messagePrefabPath, BuildMessage);
        }

        public static ChatPanel Build(GameObject canvas)
        {
            // Pivot at the top: at 0 the panel hangs down from the top edge, at its height it is above the screen.
            GameObject anchor = Ui.Node(canvas, "Chat", 0f, 0f, 0f, Screen.height / 2f);
            GameObject go = Ui.Node(anchor, "Chat Panel", 600f, 500f);
            ((RectTransform)go.transform).pivot = new Vector2(0.5f, 1f);
            go.AddComponent<Image>();
            ChatPanel panel = go.AddComponent<ChatPanel>();

            Button roomTab = Ui.Button(go, "Room Tab", "Room", 150f, 40f, -220f, -25f);
            Button globalTab = Ui.Button(go, "Global Tab", "Global", 150f, 40f, -60f, -25f);
            Image globalIcon = Ui.Image(go, "Global Chat Icon", 30f, 30f, 60f, -25f, "ic_global_chat");
            GameObject scroll = Ui.Node(go, "Messages", 580f, 370f, 0f, -235f);
            GameObject content = Ui.Node(scroll, "Content", 580f, 370f);
            // The room and global lists share one content rect of the same size, so both fill the
            // same area of the scroll view.
            VerticalLayoutGroup roomMessages = Ui.Node(content, "Room Messages", 580f, 370f).AddComponent<VerticalLayoutGroup>();
            VerticalLayoutGroup globalMessages = Ui.Node(content, "Global Messages", 580f, 370f).AddComponent<VerticalLayoutGroup>();
            QuanovoInputField input = Ui.Input<QuanovoInputField>(go, "Message Input", "Write a message…", 460f, 50f, -60f, -470f);
            Button send = Ui.Button(go, "Send Button", "Send", 100f, 50f, 240f, -470f);
            // The panel runs 500 down from its pivot, and these toggles at -520 (40 high, spanning
            // -500 to -540) sit just below its bottom edge. If the panel is raised by its height,
            // they would still show just under the top of the screen.
            Button toggle = Ui.Button(go, "Chat Toggle", "Chat", 120f, 40f, -70f, -520f);
            Button inputToggle = Ui.Button(go, "Input Toggle", "Write", 120f, 40f, 70f, -520f);
            // Alpha 0 hides the badge and the count inside it at the start.
            CanvasGroup unread = Ui.Image(go, "Unread Badge", 30f, 30f, -150f, -520f).gameObject.AddComponent<CanvasGroup>();
            unread.alpha = 0f;
            Ui.Text(unread.gameObject, "Count", "0", 30f, 30f);
            // The pop-up is a child of the canvas rather than the panel and sits 100 below the top
            // edge, so it does not move with the panel. Alpha 0 and no raycasts keep it unseen and
            // unclickable.
            NewChatMessagePopUp popUp = Ui.Node(canvas, "New Chat Message PopUp", 400f, 60f, 0f, Screen.height / 2f - 100f).AddComponent<NewChatMessagePopUp>();
            CanvasGroup popUpGroup = popUp.gameObject.AddComponent<CanvasGroup>();
            popUpGroup.alpha = 0f;
            popUpGroup.blocksRaycasts = false;
            Ui.Set(popUp, "canvasGroup", popUpGroup);
            Ui.Set(popUp, "messageLabel", Ui.Text(popUp.gameObject, "Message", string.Empty, 400f, 60f));

            // The edge enum is non-public inside EdgePinedPanel, so reflection looks it up. If the
            // nested type were renamed, GetNestedType would return null and Enum.ToObject would
            // throw.
            Ui.Set(panel, "pinedEdge", Enum.ToObject(typeof(EdgePinedPanel).GetNestedType("PinedEdge", System.Reflection.BindingFlags.NonPublic), 0));
            Ui.Set(panel, "globalChatIcon", globalIcon);
            Ui.Set(panel, "newMessageInput", input);
            Ui.Set(panel, "scrollViewContentContainerRectTransform", content.transform);
            Ui.Set(panel, "chatPanelRectTransform", go.transform);
            Ui.Set(panel, "roomMessagesContainer", roomMessages);
            Ui.Set(panel, "globalMessagesContainer", globalMessages);
            Ui.Set(panel, "chatMessagePrefab", Driver.Prefab(messagePrefabPath));
            Ui.Set(panel, "visibleToggleButton", toggle);
            Ui.Set(panel, "visibleInputToggleButton", inputToggle);
            Ui.Set(panel, "sendMessageButton", send);
            Ui.Set(panel, "roomChannelTabButton", roomTab);
            Ui.Set(panel, "globalChannelTabButton", globalTab);
            Ui.Set(panel, "unreadMessagesNotificationCanvasGroup", unread);
            Ui.Set(panel, "newMessagePopUP", popUp);
            Ui.Set(panel, "selectedTabSprite", Ui.Placeholder("tab_selected"));
            Ui.Set(panel, "normalTabSprite", Ui.Placeholder("tab_normal"));
            return panel;
        }

        private static GameObject BuildMessage()
        {
            GameObject go = Ui.Node(null, "Chat Message", 580f, 50f);
            ChatMessageView view = go.AddComponent<ChatMessageView>();
            // The text at x -60, 460 wide, spans -290 to 170. The time at 230, 120 wide, spans 170
            // to 290, so together they fill the row's 580 width edge to edge.
            Ui.Set(view, "messageLabel", Ui.Text(go, "Text", string.Empty, 460f, 50f, -60f, 0f));
            Ui.Set(view, "timeLabel", Ui.Text(go, "Time", string.Empty, 120f, 50f, 230f, 0f));
            return go;
        }
    }
}

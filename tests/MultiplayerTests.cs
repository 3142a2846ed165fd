/*
 * Tests the multiplayer features end to end by driving the game's UI through a World, advancing
 * frames with Driver.RunSeconds, and checking the results on the shared MultiplayerHelper
 * singleton, the PhotonServer user data and the logs. The private helpers cover the usual setup.
 * They log in, create a room and report its name through OnJoined, and add separate Photon
 * load-balancing or chat clients that act as other players. A room can only be created after
 * logging in, and the other clients need the room name that CreateRoom returns. Each test opens
 * its own World in a using declaration, so the World is disposed when the test ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using ExitGames.Client.Photon.LoadBalancing;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MultiplayerTests
    {
        /// <summary>
        /// Scene-hierarchy prefixes that are joined with child names to find objects. Login,
        /// NewRoom and Chat end in a slash so a child name can be appended directly, while Message
        /// is already a complete path.
        /// </summary>
        private const string Login = "Canvas/Multiplayer Login Window/";
        private const string NewRoom = "Canvas/Multiplayer New Room Window/";
        private const string Message = "PopUps Canvas/Message PopUp/Window/Message";
        private const string Chat = "Canvas/Chat/Chat Panel/";

        /// <summary>
        /// Reads MultiplayerHelper.Instance again on every access rather than caching it.
        /// </summary>
        private static MultiplayerHelper Helper { get { return MultiplayerHelper.Instance; } }

        private static void LogIn(string user)
        {
            // The login call must report success, and the half-second run lets the frame loop work
            // before the next step relies on the connection.
            Assert.True(Helper.LoginToMultiplayer(user, "pw"));
            Driver.RunSeconds(0.5f);
        }

        // Creates a room through the helper and gives its name (what OnJoined hands on).
        private static string CreateRoom(float turnTime = 0f, string password = "")
        {
            string room = null;
            // The handler is attached before the create call so the join raised during RunSeconds
            // is caught. Each call adds one more handler.
            Helper.OnJoined += (sender, name, count) => room = name;
            // The positional settings match what RoomGameInfo reads back later: name "Den", map 2,
            // good tokens on, three-games set and mountains off.
            Assert.True(Helper.CreateRoom("Den", 2, true, false, false, turnTime, password));
            Driver.RunSeconds(0.5f);
            // Null if OnJoined did not fire within the half second.
            return room;
        }

        // The test's own client: another player in the room.
        private static LoadBalancingClient OtherPlayer(string user, string room)
        {
            var other = new LoadBalancingClient { NickName = user };
            // Uses the user name as both UserId and NickName, so assertions can find this player
            // by UserId.
            other.Connect(new AuthenticationValues { UserId = user, Secret = "pw" });
            // Service is called after Connect and again after OpJoinRoom so that each queued
            // operation is processed before the next step.
            other.Service();
            other.OpJoinRoom(room);
            other.Service();
            return other;
        }

        private static string[] Messages(string channel)
        {
            // For example, channel "Room" resolves to "Canvas/Chat/Chat
            // Panel/Messages/Content/Room Messages". Inactive views are included, and the texts
            // come back in hierarchy order.
            return Driver.Find(Chat + "Messages/Content/" + channel + " Messages").GetComponentsInChildren<ChatMessageView>(true).Select(v => v.transform.Find("Text").GetComponent<Text>().text).ToArray();
        }

        private static ChatClient OtherChat(string user, params string[] channels)
        {
            var chat = new ChatClient();
            chat.Connect(user);
            // Subscribes to each channel separately, then runs a single Service pass.
            Array.ForEach(channels, channel => chat.Subscribe(channel));
            chat.Service();
            return chat;
        }

        private static void ShowChat()
        {
            Camera.main.GetComponent<MainMenuNavigator>().SetChatVisible(true);
            // Gives the panel one second to open and load the history before anything is asserted.
            Driver.RunSeconds(1f);
        }

        [Fact]
        public void OnlineGameLogsInWithNameAndPasswordThenAutomatically()
        {
            using var world = new World();
            world.Click("Online Game Button");
            world.Key(KeyCode.Return);
            world.Click(Login + "Username Input");
            Assert.True(world.Get<InputField>(Login + "Username Input").isFocused);
            world.Type(Login + "Username Input", "alice");
            world.Key(KeyCode.Tab);
            Assert.True(world.Get<InputField>(Login + "Password Input").isFocused);
            world.Click(Login + "News Toggle");
            world.Click(Login + "Auto Login Toggle");
            world.Type(Login + "Password Input", "secret");
            world.Key(KeyCode.Return);
            Assert.True(world.Visible("Canvas/Multiplayer Rooms Window"));
            Assert.Equal("alice", Helper.DisplayName);
            // Ticking the news toggle is stored on the server as the user's "SetInformAboutNews"
            // entry.
            Assert.Equal(true, PhotonServer.UserData["alice"]["SetInformAboutNews"]);

            // After the server drops the session, going back and pressing Online Game again must
            // reconnect without the login window, because auto-login was ticked.
            PhotonServer.Disconnect("alice");
            world.Click("Multiplayer Rooms Window/Back Button");
            world.Click("Online Game Button");
            Assert.True(Helper.IsConnected);
            Assert.True(world.Visible("Canvas/Multiplayer Rooms Window"));

            // A later run after a Facebook log-in with both boxes ticked: its automatic log-in keeps them ticked.
            using var later = new World();
            // The preferences are set before the click so that the new World's automatic login
            // starts from a Facebook login with both boxes ticked.
            GlobalPrefs.AutoLogin = GlobalPrefs.FacebookLogin = GlobalPrefs.InformAboutNews = true;
            later.Click("Online Game Button");
            Assert.True(later.Visible("Canvas/Multiplayer Rooms Window"));
            Assert.True(GlobalPrefs.AutoLogin && GlobalPrefs.InformAboutNews);
            FacebookHelper.FacebookHelperInstance.LogOut();
        }

        [Fact]
        public void SessionIsRenewedAfterADisconnectionAndRejoinsTheLastRoom()
        {
            using var world = new World();
            Assert.True(SessionManager.Instance.StartSession("frank", "pw", false));
            Driver.RunSeconds(0.5f);
            string room = CreateRoom();
            LoadBalancingClient gina = OtherPlayer("gina", room);
            OtherPlayer("ida", room);
            // The player who creates the room has in-game id 0, and renewing the session must keep
            // that id.
            Assert.Equal(0, Helper.GetLocalPlayerInGameId());

            PhotonServer.Disconnect("frank");
            Assert.False(Helper.IsConnected);
            bool? renewed = null;
            // The event name is used exactly as it is declared.
            SessionManager.Instance.OnRenewSessionnResult += (sender, success, error) => renewed = success;
            Assert.True(SessionManager.Instance.RenewSession(true));
            Driver.RunSeconds(0.5f);
            Assert.True(renewed);
            Assert.Equal(0, Helper.GetLocalPlayerInGameId());
            // Sorting by key orders the players by actor number, so the user ids appear in join
            // order.
            Assert.Equal(new[] { "frank", "gina", "ida" }, gina.CurrentRoom.Players.OrderBy(p => p.Key).Select(p => p.Value.UserId));
        }

        [Fact]
        public void NewRoomWindowShowsTheSettingsAndCreatesTheRoom()
        {
            using var world = new World();
            LogIn("hank");
            // Set before the window opens so that the Good Tokens icon is visible and the
            // Mountains icon is not.
            NewGameData.Instance.GoodTokens = true;
            Camera.main.GetComponent<MainMenuNavigator>().SwitchFromMainMenuToWindow(world.Get<MultiplayerNewRoomSettingsWindow>(NewRoom));
            Driver.RunSeconds(1f);
            Assert.Equal(GlobalConsts.GetMapData(NewGameData.Instance.MapNumber).MapName, world.Get<Text>(NewRoom + "Title").text);
            Assert.NotNull(world.Get<Image>(NewRoom + "Map Icon").sprite);
            Assert.Equal((true, false), (world.Visible(NewRoom + "Good Tokens Icon"), world.Visible(NewRoom + "Mountains Icon")));
            Assert.Equal("hank's Room", world.Get<InputField>(NewRoom + "Room Name Input").text);
            Assert.Equal(2, world.Get<Dropdown>(NewRoom + "Time Limit Dropdown").options.Count);
            InputField password = world.Get<InputField>(NewRoom + "Password Input");
            // The password field stays non-interactable until the password toggle is clicked.
            Assert.False(password.IsInteractable());
            world.Click(NewRoom + "Password Toggle");
            Assert.True(password.IsInteractable());

            Image icon = world.Get<Image>(NewRoom + "Player Color Button/Player Icon");
            var seen = new HashSet<string>();
            // Six samples of the icon, with a click between each, give five distinct sprite names,
            // so at least one colour repeats within six clicks.
            for (int i = 0; i < 6; i++)
            {
                seen.Add(icon.sprite.name);
                world.Click(NewRoom + "Player Color Button");
            }
            Assert.Equal(5, seen.Count);

            world.Type(NewRoom + "Room Name Input", "");
            world.Click(NewRoom + "Create Button");
            // An empty room name stops creation and shows the localized error in the message
            // pop-up.
            Assert.Equal(Localization.Get("EmptyRoomNameFieldKey"), world.Get<Text>(Message).text);
            world.Click("Message PopUp/Window/Confirm Button");
            // Joining an unknown room surfaces the server's error text in the same pop-up.
            Helper.JoinToRoom("no such room");
            Driver.RunSeconds(0.5f);
            Assert.Equal("Game does not exist.", world.Get<Text>(Message).text);
            world.Click("Message PopUp/Window/Confirm Button");

            string room = null;
            // The Create button below triggers OnJoined, which is how room gets its name.
            Helper.OnJoined += (sender, name, count) => room = name;
            world.Type(NewRoom + "Room Name Input", "Hank's den");
            world.Click(NewRoom + "Create Button");
            Assert.True(world.Visible("Canvas/Multiplayer Room Window"));
            Room seenByOther = OtherPlayer("ivan", room).CurrentRoom;
            // The room's custom property "n" holds the display name typed by the creator.
            Assert.Equal("Hank's den", seenByOther.CustomProperties["n"]);
            Player hank = seenByOther.Players.Values.First(p => p.UserId == "hank");
            // Property "c" stores the player colour as an int, and mapping it back must give the
            // sprite the colour button last showed.
            Assert.Equal(icon.sprite.name, GlobalConsts.GetPlayerIconSpriteFromPlayerColor((PlayerColor)(int)hank.CustomProperties["c"]).name);
        }

        [Theory]
        [InlineData(180f, 180)]
        public void RoomGameInfoReadsTheRoomsPropertiesAndAWebResponse(float turnTime, int webTurnTime)
        {
            using var world = new World();
            LogIn("liam");
            string room = CreateRoom(turnTime, "pass");
            Room seen = OtherPlayer("mia", room).CurrentRoom;
            var info = new RoomGameInfo();
            info.SetupFromPhotonRoomInfo(seen, true);
            // With the data row turnTime 180, SynchronousGame is true. PlayersCount is 2 because
            // the creator and mia are in the room, and MaxPlayers is 5.
            Assert.Equal(("Den", 2, true, false, false, "pass", turnTime > 0, 2, 5),
                (info.DisplayRoomName, info.MapNumber, info.GoodTokens, info.ThreeGamesSet, info.MountainsExpansion, info.Password, info.SynchronousGame, info.PlayersCount, info.MaxPlayers));

            // The web response is built from the room's own properties, with "stt" replaced and
            // "ActorNr" added. "ActorNr" 1 is what MyPlayerId is expected to read back.
            Dictionary<string, object> web = seen.CustomProperties.ToDictionary(p => (string)p.Key, p => p.Value);
            web["stt"] = webTurnTime;
            web["ActorNr"] = 1;
            var fromWeb = new RoomGameInfo();
            fromWeb.SetupFromKeyValuePairWebResponse(new KeyValuePair<string, object>(room, web));
            Assert.Equal((room, 1, "Den", 2, "pass", turnTime > 0), (fromWeb.RoomName, fromWeb.MyPlayerId, fromWeb.DisplayRoomName, fromWeb.MapNumber, fromWeb.Password, fromWeb.SynchronousGame));
        }

        [Fact]
        public void ChatPanelLoadsSendsShowsAndSwitchesChannels()
        {
            using var world = new World();
            LogIn("olga");
            string room = CreateRoom();
            ChatClient pete = OtherChat("pete", room, "global");
            pete.PublishMessage(room, "hello before");
            pete.PublishMessage("global", "hi all");
            Driver.RunSeconds(0.5f);
            ShowChat();
            // Messages published before the panel opened are loaded into the channel history when
            // it is shown.
            Assert.Equal(new[] { "pete: hello before" }, Messages("Room"));
            // Only the last global line is checked, since the global channel may hold earlier
            // messages.
            Assert.Equal("pete: hi all", Messages("Global").Last());

            world.Click(Chat + "Chat Toggle");
            Assert.Equal(0f, world.Get<RectTransform>(Chat).anchoredPosition.y);
            world.Type(Chat + "Message Input", "hi pete");
            world.Key(KeyCode.Return);
            world.Type(Chat + "Message Input", "are you there?");
            world.Key(KeyCode.Return);
            world.Click(Chat + "Chat Toggle");
            pete.PublishMessage(room, "hello?");
            Driver.RunSeconds(0.5f);
            // Olga's two messages, sent with Return, come between Pete's earlier and later
            // messages in the room history.
            Assert.Equal(new[] { "pete: hello before", "olga: hi pete", "olga: are you there?", "pete: hello?" }, Messages("Room"));
            // While the panel is closed, a new message from another player appears in the pop-up.
            Assert.Equal("pete: hello?", world.Get<Text>("New Chat Message PopUp/Message").text);

            world.Click(Chat + "Chat Toggle");
            world.Click(Chat + "Global Tab");
            // Switching to the Global tab hides the room message list.
            Assert.False(world.Visible(Chat + "Messages/Content/Room Messages"));
            world.Type(Chat + "Message Input", "hello world");
            // The Send button posts the message just as Return does.
            world.Click(Chat + "Send Button");
            Assert.Equal("olga: hello world", Messages("Global").Last());
            world.Click(Chat + "Chat Toggle");
            world.Click(Chat + "Input Toggle");
            Assert.Equal(450f, world.Get<RectTransform>(Chat).anchoredPosition.y);
        }

        [Fact]
        public void RoomChatIsOnlyInsideARoomAndOnlyOthersRoomMessagesCountAsUnread()
        {
            using var world = new World();
            LogIn("ruth");
            ShowChat();
            // Outside a room the Room tab is disabled, and sending to room chat returns false.
            Assert.False(world.Get<Button>(Chat + "Room Tab").IsInteractable());
            Assert.False(Helper.SendRoomChatMessage("nobody hears"));

            string room = CreateRoom();
            ShowChat();
            Assert.True(world.Get<Button>(Chat + "Room Tab").IsInteractable());
            Assert.True(Helper.SendRoomChatMessage("mine"));
            ChatClient sam = OtherChat("sam", room, "global");
            sam.PublishMessage("global", "not counted");
            Driver.RunSeconds(0.5f);
            // A global message does not raise the badge, and neither does the player's own room
            // message, so alpha stays 0.
            Assert.Equal(0f, world.Get<CanvasGroup>(Chat + "Unread Badge").alpha);
            sam.PublishMessage(room, "counted");
            sam.PublishMessage(room, "counted too");
            Driver.RunSeconds(0.5f);
            // Two room messages from another player make the count "2", and opening the panel
            // resets the badge.
            Assert.Equal("2", world.Get<Text>(Chat + "Unread Badge/Count").text);
            world.Click(Chat + "Chat Toggle");
            Assert.Equal(0f, world.Get<CanvasGroup>(Chat + "Unread Badge").alpha);
        }

        [Theory]
        [InlineData("Carol", "carol@example.com")]
        [InlineData("Dave", null)]
        public void FacebookLogsInReadsTheProfileSharesAndLogsOut(string firstName, string email)
        {
            // These variables supply the Facebook profile. A null email clears the variable, which
            // gives the case where the user has no email.
            Environment.SetEnvironmentVariable("FACEBOOK_FIRST_NAME", firstName);
            Environment.SetEnvironmentVariable("FACEBOOK_EMAIL", email);
            using var world = new World();
            FacebookHelper facebook = FacebookHelper.FacebookHelperInstance;
            var events = new List<string>();
            facebook.OnUserLoggedToFacebook += (sender, success, token, error) => events.Add("logged " + success);
            facebook.OnUserFirstNameRecived += (sender, name) => events.Add(name);
            facebook.OnUserEmailRecived += (sender, mail) => events.Add(mail);
            world.Click("Online Game Button");
            world.Click(Login + "Facebook Button");
            // The events arrive in the order first name, email, then login result, and a null
            // email adds no event.
            Assert.Equal(new[] { firstName, email, "logged True" }.Where(e => e != null), events);
            Assert.Equal((firstName, email), (facebook.FirstName, facebook.Email));
            // The missing-email log line is written exactly when the email is null.
            Assert.Equal(email == null, world.Logs.Contains("User has no email, or not grant email premission to this app."));
            Assert.True(world.Visible("Canvas/Multiplayer Rooms Window"));

            Assert.True(facebook.Share("Territory", "Play", "A game", "http://game.example/", "http://game.example/i.png"));
            Assert.Contains("Share success.", world.Logs);
            facebook.LogOut();
            Assert.False(facebook.IsLoggedIn);
        }

        [Fact]
        public void PushNotificationsRegisterOnceLoggedInLogMessagesAndUnregisterAsTheCodeSays()
        {
            using var world = new World();
            PlayFabPushNotifications push = UnityEngine.Object.FindObjectOfType<PlayFabPushNotifications>();
            LogIn("tina");
            Assert.True(push.IsRegisteredForPushNotifications);
            // Substring(20) drops the 20-character "GCM Token Received: " prefix, leaving the
            // token that must have been registered with PlayFab.
            Assert.Contains(world.Logs.Last(l => l.StartsWith("GCM Token Received: ")).Substring(20), PlayFabClientAPI.RegisteredDeviceTokens);

            PlayFabGoogleCloudMessaging._MessageCallback("Your turn in Den");
            PlayFabGoogleCloudMessaging._MessageCallback("{\"room\":\"Den\"}");
            // Only the plain-text message produces a distinct "Push Message" line, which ends with
            // a newline.
            Assert.Equal(new[] { "Push Message: Your turn in Den\n" }, world.Logs.Where(l => l.StartsWith("Push Message")).Distinct());
            Assert.True(push.UnregisterForPush());
            // UnregisterForPush reports success, yet the registration flag stays true.
            Assert.True(push.IsRegisteredForPushNotifications);
        }
    
        [Fact]
        public void LoadMultiplayerGameLoadsTheRoomsRemoteLogOnlyWhenInARoom()
        {
            using var world = new World();
            LogIn("uma");
            SceneLoader.Instance.LoadMultiplayerGame();
            Driver.RunSeconds(2f);
            // Without a room, loading the multiplayer game leaves the MainMenu scene active.
            Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            string room = CreateRoom();
            var players = new[] { "uma", "vera" }.Select(name => new PlayerSetupData { Name = name, PlayerColor = name == "uma" ? PlayerColor.Red : PlayerColor.Green }).ToList();
            var game = new GameState(players, Board.CreateBoard(new List<int> { 2 }), true, 1, false, true);
            // The existing Board is destroyed so that the NotNull check at the end proves the load
            // built a new one.
            UnityEngine.Object.Destroy(GameObject.Find("Board"));
            // Another player stores the serialized game under the room property "log", and
            // LoadMultiplayerGame reads it from there.
            OtherPlayer("vera", room).CurrentRoom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "log", GameDataManager.SaveGameToFormatedString(new ComplexGameInfo(game)) } });
            SceneLoader.Instance.LoadMultiplayerGame();
            Driver.RunSeconds(3f);
            Assert.Equal("GamePlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // The loaded state is a new instance rebuilt from the log, with the same player names
            // and flags as the saved game.
            Assert.NotSame(game, GameState.GameStateInstance);
            Assert.Equal(new[] { "uma", "vera" }, GameState.GameStateInstance.Players.Select(p => p.Name));
            Assert.True(GameState.GameStateInstance.MultiplayerGame && GameState.GameStateInstance.GoodsTokenGame);
            Assert.NotNull(GameObject.Find("Board"));
        }
    }
}

/*
 * Exercises the MainMenu scene through the Driver and World helpers: clicks, keys and typing go
 * in, and visibility, texts, player prefs and logs are read back. OpenMaps finds the map list rows
 * once, and each row's parts are reached under its Content object. The news test runs a small
 * local HTTP server on a background thread. The server serves an RSS feed built from a string it
 * reads on every request, and the menu is pointed at it through the NEWS_BLOG_URL environment
 * variable, which is cleared afterwards. Pop-up windows are reached through a single Instance, and
 * a second Show replaces the pending request together with its callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's jobs, run through the host's MainMenu scene as a person would.</summary>
    public class MainMenuTests
    {
        private static void Click(GameObject go)
        {
            // The assertion fails when Driver.Click reports that the click did not land. The
            // second that follows lets window transitions finish.
            Assert.True(Driver.Click(go), "cannot click " + go.name);
            Driver.RunSeconds(1f);
        }

        private static GameObject Part(MapListElement map, string path)
        {
            return map.transform.Find("Content/" + path).gameObject;
        }

        private static MapListElement[] OpenMaps(World world)
        {
            world.Click("Canvas/Main Menu/New Game Button");
            // Rows come back in hierarchy order, so index i is the i-th map listed, and its map
            // number is i + 1.
            return world.Find("Maps List").GetComponentsInChildren<MapListElement>();
        }

        [Theory]
        [InlineData(RuntimePlatform.LinuxPlayer)]
        [InlineData(RuntimePlatform.Android)]
        public void StartShowsTheMenuButtonsContinueOnlyWithAnUnfinishedGameAndExitOnlyOnDesktop(RuntimePlatform platform)
        {
            using var world = new World(null);
            // The platform is set before the scene loads, so the menu's start-up code sees it when
            // it decides which buttons to show.
            Application.platform = platform;
            Driver.LoadScene("MainMenu");
            Driver.RunSeconds(1f);

            foreach (string button in new[] { "New Game", "Online Game", "Help", "Achievements", "Credits", "News", "Settings" })
            {
                Assert.True(world.Visible("Canvas/Main Menu/" + button + " Button"), button);
            }
            // No saved game exists in a fresh world, so Continue stays hidden. Exit is shown on
            // the desktop player only.
            Assert.False(world.Visible("Canvas/Main Menu/Continue Button"));
            Assert.Equal(platform == RuntimePlatform.LinuxPlayer, world.Visible("Canvas/Main Menu/Exit Button"));
            Assert.Equal(0f, world.Get<CanvasGroup>("Canvas/Main Menu/News Badge").alpha);
            Assert.False(world.Visible("Canvas/Maps Window"));
        }

        [Fact]
        public void NavigationGoesToEachWindowAndBackAndExitQuitsOnlyOnYes()
        {
            using var world = new World();
            foreach (string window in new[] { "Help", "Credits", "Achievements" })
            {
                world.Click("Canvas/Main Menu/" + window + " Button");
                Assert.True(world.Visible("Canvas/" + window + " Window"), window);
                Assert.False(world.Visible("Canvas/Main Menu"));
                // Help is left with Escape and the other windows with their Back button, so both
                // ways back are covered.
                if (window == "Help")
                {
                    world.Key(KeyCode.Escape);
                }
                else
                {
                    world.Click("Canvas/" + window + " Window/Back Button");
                }
                Assert.True(world.Visible("Canvas/Main Menu"), window);
                Assert.False(world.Visible("Canvas/" + window + " Window"));
            }

            world.Click("Canvas/Main Menu/New Game Button");
            world.Click("Canvas/Maps Window/Settings Button");
            Assert.True(world.Visible("Canvas/Settings Window"));
            world.Click("Canvas/Settings Window/Back Button");
            Assert.True(world.Visible("Canvas/Maps Window"));
            // Return acts as confirm in the maps window and opens the players window.
            world.Key(KeyCode.Return);
            Assert.True(world.Visible("Canvas/Players Window"));
            world.Click("Canvas/Players Window/Back Button");
            world.Click("Canvas/Maps Window/Back Button");
            Assert.True(world.Visible("Canvas/Main Menu"));

            world.Click("Canvas/Main Menu/Exit Button");
            Assert.Equal("Do you really want to exit the game?", world.Get<Text>("Message PopUp/Window/Message").text);
            Assert.Equal("Exit", world.Get<Text>("Message PopUp/Window/Title").text);
            // Cancel closes the exit prompt without asking to quit; only Confirm sets
            // QuitRequested.
            world.Click("Message PopUp/Window/Cancel Button");
            Assert.False(Driver.QuitRequested);
            Assert.False(PopUpWindowWithMessage.Instance.IsVisbile);
            world.Click("Canvas/Main Menu/Exit Button");
            world.Click("Message PopUp/Window/Confirm Button");
            Assert.True(Driver.QuitRequested);
        }

        [Fact]
        public void MapsOfferSevenMapsTwoFreeAndTheChosenOneLeadsToThePlayers()
        {
            using var world = new World();
            MapListElement[] maps = OpenMaps(world);
            Button confirm = world.Get<Button>("Canvas/Maps Window/Confirm Button");

            Assert.Equal(new[] { "The Old Kingdoms", "Twin Shores", "The Archipelago", "The High Mountains", "The Great Desert", "The Frozen North", "The Inner Sea" },
                maps.Select(m => m.transform.Find("Content/Name").GetComponent<Text>().text));
            Assert.Equal(Vector2.zero, ((RectTransform)maps[0].transform).anchoredPosition);
            Assert.True(confirm.IsInteractable());
            for (int i = 0; i < 7; i++)
            {
                // The first two maps are free, so only rows 2 to 6 show the lock and buy buttons.
                Assert.Equal(i >= 2, Part(maps[i], "Lock Button").activeInHierarchy);
                Assert.Equal(i >= 2, Part(maps[i], "Buy Button").activeInHierarchy);
            }

            Click(Part(maps[1], "Map Button"));
            // Selecting a locked map moves its row to the zero position and turns confirm off, but
            // keeps the maps window open.
            Click(Part(maps[2], "Map Button"));
            Assert.Equal(Vector2.zero, ((RectTransform)maps[2].transform).anchoredPosition);
            Assert.False(confirm.IsInteractable());
            Assert.True(world.Visible("Canvas/Maps Window"));

            // No paid purchase is arranged here, so buying fails with a message. The mountains
            // expansion toggle stays off and the map stays locked.
            Click(Part(maps[2], "Buy Button"));
            Assert.True(PopUpWindowWithMessage.Instance.IsVisbile);
            Assert.StartsWith("Purchase Failed", world.Get<Text>("Message PopUp/Window/Message").text);
            world.Click("Message PopUp/Window/Confirm Button");
            world.Click("Mountains Lock Button");
            Assert.StartsWith("Purchase Failed", world.Get<Text>("Message PopUp/Window/Message").text);
            world.Click("Message PopUp/Window/Confirm Button");
            Assert.False(world.Get<Toggle>("Mountains Expansion Toggle").IsInteractable());
            Assert.True(Part(maps[2], "Lock Button").activeInHierarchy);

            Click(Part(maps[1], "Map Button"));
            // A second click on the already selected free map opens the players window. Row 1
            // stores map number 2.
            Click(Part(maps[1], "Map Button"));
            Assert.True(world.Visible("Canvas/Players Window"));
            Assert.False(world.Visible("Canvas/Maps Window"));
            Assert.Equal(2, NewGameData.Instance.MapNumber);
        }

        [Fact]
        public void PopUpsShowTheirContentReturnTheAnswerAndClose()
        {
            using var world = new World();
            var answers = new List<string>();
            // This first request is replaced by the next Show, so its callback never runs and
            // "stale" never reaches the answers.
            InputPopUpWindow.Instance.Show(InputField.ContentType.Standard, "Room name", (ok, text) => answers.Add("stale"));
            InputPopUpWindow.Instance.Show(InputField.ContentType.Standard, "Room password", (ok, text) => answers.Add(ok + " " + text));
            Driver.RunFrame();
            Assert.Equal("Room password", world.Get<Text>("Input PopUp/Window/Input/Placeholder").text);
            world.Type("Input PopUp/Window/Input", "secret");
            // Return confirms with the typed text, giving "True secret"; Cancel below gives "False
            // typo".
            world.Key(KeyCode.Return);
            Assert.False(InputPopUpWindow.Instance.IsVisbile);
            InputPopUpWindow.Instance.Show(InputField.ContentType.Standard, "Room password", (ok, text) => answers.Add(ok + " " + text));
            world.Type("Input PopUp/Window/Input", "typo");
            world.Click("Input PopUp/Window/Cancel Button");
            Assert.Equal(new[] { "True secret", "False typo" }, answers);
            // The callback opens the window again, and it stays visible afterwards, which shows
            // that the window closes before it calls back.
            InputPopUpWindow.Instance.Show(InputField.ContentType.Standard, "Room password", (ok, text) => InputPopUpWindow.Instance.Show(InputField.ContentType.Standard, "Again"));
            world.Click("Input PopUp/Window/Confirm Button");
            Assert.True(InputPopUpWindow.Instance.IsVisbile);
            InputPopUpWindow.Instance.Close();

            // The second flag is false, so the Red button is disabled and clicking it adds no
            // answer.
            ColorSelectionPopUp.Instance.Show(new List<bool> { true, false, true, true, true }, (ok, color) => answers.Add(ok + " " + color));
            Driver.RunFrame();
            Assert.False(world.Get<Button>("Color Selection Panel/Red").IsInteractable());
            world.Click("Color Selection Panel/Red");
            Assert.Equal(2, answers.Count);
            world.Click("Color Selection Panel/Green");
            Assert.Equal("True Green", answers.Last());
            Assert.False(ColorSelectionPopUp.Instance.IsVisbile);

            // This question is replaced by the next Show and never answers. The second question's
            // callback opens a new message, which must survive the closing of its caller.
            PopUpWindowWithMessage.Instance.Show("Join the room?", null, ok => answers.Add("join " + ok));
            PopUpWindowWithMessage.Instance.Show("Create the room?", null, ok => PopUpWindowWithMessage.Instance.Show("Room exists"));
            world.Click("Message PopUp/Window/Confirm Button");
            Assert.True(PopUpWindowWithMessage.Instance.IsVisbile);
            Assert.Equal("Room exists", world.Get<Text>("Message PopUp/Window/Message").text);
            world.Click("Message PopUp/Window/Confirm Button");
            // The three answers are True secret, False typo and True Green; the message boxes
            // added none.
            Assert.Equal(3, answers.Count);

            LoadingPopUpWindow.Instance.Show();
            Driver.RunFrame();
            Assert.Equal("Loading...", world.Get<Text>("Loading PopUp/Window/Title").text);
            // While the loading window is shown, clicks do not reach the menu behind it.
            Assert.False(Driver.Click(world.Find("Canvas/Main Menu/Help Button")));
            LoadingPopUpWindow.Instance.Close();
            world.Click("Canvas/Main Menu/Help Button");
            Assert.True(world.Visible("Canvas/Help Window"));
        }

        [Fact]
        public void NewsCountsPostsSinceTheLastReadAndTheBadgeFollows()
        {
            // Two posts dated one and two days back.
            string feed = Post(DateTime.UtcNow.AddDays(-2)) + Post(DateTime.UtcNow.AddDays(-1));
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // so that HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add("http://localhost:" + port + "/blog/");
            server.Start();
            // The background thread answers each request with the feed as it stands at that
            // moment, so posts appended later are served. Once the server stops, GetContext throws
            // and the empty catch ends the thread.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = server.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes("<rss><channel>" + feed + "</channel></rss>");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            // The environment variable is cleared in finally, so later tests do not read this
            // server's address.
            try
            {
                // The first launch, without news, hides the badge; it is recorded all the same, so the second shows it.
                using var world = new World(null);
                Assert.Equal("0", LoadMenuAndReadBadge(world, "0"));
                Driver.Reset();
                Environment.SetEnvironmentVariable("NEWS_BLOG_URL", "http://localhost:" + port + "/blog/");
                // With the feed served, both posts count as unread and the badge becomes fully
                // opaque.
                Assert.Equal("2", LoadMenuAndReadBadge(world, "2"));
                Assert.Equal(1f, world.Get<CanvasGroup>("Canvas/Main Menu/News Badge").alpha);

                // Opening the news logs the blog's address and hides the badge.
                world.Click("Canvas/Main Menu/News Button");
                Assert.Contains("Open URL: http://news.example/blog/", world.Logs);
                Assert.Equal(0f, world.Get<CanvasGroup>("Canvas/Main Menu/News Badge").alpha);
                // The loop waits up to 2 s for a 1 and must end still reading 0, so no count
                // reappears after the news was read.
                Assert.Equal("0", LoadMenuAndReadBadge(world, "1"));

                // A post five minutes ahead of now is newer than the last reading and counts as
                // one.
                feed += Post(DateTime.UtcNow.AddMinutes(5));
                Assert.Equal("1", LoadMenuAndReadBadge(world, "1"));
                // With the server stopped, the count falls back to 0.
                server.Stop();
                Assert.Equal("0", LoadMenuAndReadBadge(world, "0"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NEWS_BLOG_URL", null);
            }
        }

        private static string Post(DateTime date)
        {
            // The "r" format writes the date in RFC 1123 form, as RSS pubDate uses.
            return "<item><pubDate>" + date.ToString("r") + "</pubDate></item>";
        }

        // Loads the menu and runs frames (the blog answers in real time) until the badge reads the expected count or 2 s pass.
        private static string LoadMenuAndReadBadge(World world, string expected)
        {
            Driver.LoadScene("MainMenu");
            Text label = world.Get<Text>("Canvas/Main Menu/News Badge/Count");
            var started = DateTime.UtcNow;
            do
            {
                // The sleep gives the server thread time to answer between frames, because the
                // request runs in real time rather than in driven time.
                Thread.Sleep(20);
                Driver.RunFrame();
            }
            while (label.text != expected && DateTime.UtcNow - started < TimeSpan.FromSeconds(2));
            // A further second lets the badge's fade finish before the label is read.
            Driver.RunSeconds(1f);
            return label.text;
        }

        [Theory]
        [InlineData(true)]
        public void OnlyAPaidPurchaseUnlocksAndOnlyWhatWasBought(bool paid)
        {
            using var world = new World();
            MapListElement[] maps = OpenMaps(world);
            if (paid)
            {
                // Arranges for the next purchase to be paid; without this, buying fails as in the
                // maps test.
                BillingStandIn.PayNextPurchase();
            }
            // Row 3 is map number 4.
            Click(Part(maps[3], "Lock Button"));

            // A failed purchase shows a message and a paid one does not; either way, the loading
            // window ends up closed.
            Assert.Equal(!paid, PopUpWindowWithMessage.Instance.IsVisbile);
            Assert.False(LoadingPopUpWindow.Instance.IsVisbile);
            Assert.Equal(paid, GlobalConsts.IsMapBought(4));
            Assert.Equal(!paid, Part(maps[3], "Lock Button").activeInHierarchy);
            // Only the bought map changes: map 3 stays locked, and map 5 and the mountains
            // expansion stay unbought.
            Assert.True(Part(maps[2], "Lock Button").activeInHierarchy);
            Assert.False(GlobalConsts.IsMapBought(5));
            Assert.False(GlobalConsts.IsBought(GlobalConsts.GetMountainsExpansionInAppID()));
        }

        [Fact]
        public void EscapeClosesThePopUpFirstThenLeavesTheInputFieldThenGoesBack()
        {
            using var world = new World();
            world.Click("Canvas/Main Menu/Online Game Button");
            world.Type("Canvas/Multiplayer Login Window/Username Input", "Ann");
            // A pop-up opens over the login window while the username field still holds focus.
            PopUpWindowWithMessage.Instance.Show("A notice");
            Driver.RunFrame();

            // The first Escape closes only the pop-up and keeps the field selected.
            world.Key(KeyCode.Escape);
            Assert.False(PopUpWindowWithMessage.Instance.IsVisbile);
            Assert.Equal(world.Find("Canvas/Multiplayer Login Window/Username Input"), UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            world.Key(KeyCode.Escape);
            // The second Escape leaves the field; only the third takes the login window back to
            // the main menu.
            Assert.Null(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            Assert.True(world.Visible("Canvas/Multiplayer Login Window"));
            world.Key(KeyCode.Escape);
            Assert.False(world.Visible("Canvas/Multiplayer Login Window"));
            Assert.True(world.Visible("Canvas/Main Menu"));
        }
    }
}

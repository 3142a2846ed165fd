/*
 * Tests for the host's utility code and its UI behaviour, each run inside a fresh World. The
 * StringZipper and Triangulator tests check pure functions against independent measures: the
 * standard GZip decoder and a shoelace-area sum. The UI tests step simulated time through Driver
 * and then read alpha, rectangle and visibility state. Static state such as Screen.width is
 * restored in finally blocks, so later tests start from the same screen. The private helpers at
 * the end turn scene paths into world-space rectangles and compute signed polygon areas.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        [Theory]
        [InlineData("")]
        [InlineData(null)]
        public void StringZipperRoundTripsTextAsGzip(string text)
        {
            // A null case is replaced by 5000 lines containing non-ASCII characters, so the round
            // trip also covers long multi-byte UTF-8 input; the empty string is tested as given.
            text = text ?? string.Concat(Enumerable.Range(0, 5000).Select(i => "line " + i + " – ü\n"));
            byte[] zipped = StringZipper.Zip(text);

            Assert.Equal(text, StringZipper.Unzip(zipped));
            // Reading the bytes back with GZipStream proves Zip emits standard gzip that other
            // tools can read, not just a format that Unzip alone understands.
            using (var reader = new StreamReader(new GZipStream(new MemoryStream(zipped), CompressionMode.Decompress)))
            {
                Assert.Equal(text, reader.ReadToEnd());
            }
        }

        /// <summary>
        /// The first two cases are the same L-shaped hexagon in opposite vertex order, with area
        /// 4·1 + 1·3 = 7; the third has only two points and must yield no triangles.
        /// </summary>
        [Theory]
        [InlineData(0f, 0f, 4f, 0f, 4f, 1f, 1f, 1f, 1f, 4f, 0f, 4f)]
        [InlineData(0f, 4f, 1f, 4f, 1f, 1f, 4f, 1f, 4f, 0f, 0f, 0f)]
        [InlineData(0f, 0f, 4f, 0f)]
        public void TriangulatorCoversPolygonOfEitherWindingWithClockwiseTriangles(params float[] xy)
        {
            Vector2[] points = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
            int[] indices = new Triangulator(points).Triangulate();

            // A simple polygon with n vertices splits into n − 2 triangles, so the L shape needs 4
            // triangles (12 indices) and the two-point case needs 0.
            Assert.Equal(3 * Math.Max(0, points.Length - 2), indices.Length);
            float covered = 0f;
            for (int i = 0; i < indices.Length; i += 3)
            {
                float area = Area(points[indices[i]], points[indices[i + 1]], points[indices[i + 2]]);
                // Area is positive for counterclockwise order, so a negative value means the
                // triangle is clockwise whichever way the input was wound.
                Assert.True(area < 0f, "a triangle is not clockwise");
                covered -= area;
            }
            // Summing the triangle areas must give the polygon's unsigned area, 7 for the L, to
            // three decimals; a missing or extra triangle would change the total.
            Assert.Equal(Math.Abs(Area(points)), covered, 3);
        }

        [Fact]
        public void HoveringATriggerShowsItsTextPinnedInsideTheCanvasFollowingItTillLeftOrClicked()
        {
            using (var world = new World())
            {
                world.Click("New Game Button");
                CanvasGroup tip = world.Get<CanvasGroup>("Canvas/Tooltip");
                Driver.Hover(world.Find("Good Tokens Toggle"));
                // After 0.8 s the tooltip is still invisible, and by 1.4 s it is fully shown, so
                // the show delay plus the fade ends somewhere between those times.
                Driver.RunSeconds(0.8f);
                Assert.Equal(0f, tip.alpha);
                Driver.RunSeconds(0.6f);
                Assert.Equal(1f, tip.alpha);
                Assert.Equal(Localization.Get("Tooltip_GoodTokens"), world.Get<Text>("Canvas/Tooltip/Label").text);
                Rect toggle = WorldRect("Good Tokens Toggle");
                // The tooltip's bottom-left corner lies 160 units left of the toggle's top-centre,
                // so the tooltip sits directly above the trigger.
                Assert.Equal(new Vector2(toggle.center.x, toggle.max.y), WorldRect("Canvas/Tooltip").min + new Vector2(160f, 0f));

                world.Find("Game Settings Panel").transform.position += new Vector3(0f, 50f, 0f);
                Driver.RunFrame();
                // Moving the panel that holds the trigger must move the tooltip within a single
                // frame, which shows it follows the trigger rather than keeping its first
                // position.
                Assert.Equal(toggle.max.y + 50f, WorldRect("Canvas/Tooltip").min.y, 3);

                Driver.Hover(world.Find("Maps Window/Confirm Button"));
                Driver.RunSeconds(0.5f);
                Assert.Equal(0f, tip.alpha);

                Driver.Hover(world.Find("Mountains Lock Button"));
                Driver.RunSeconds(1.4f);
                // This trigger lies near the right edge, so the tooltip is pushed back until its
                // right side meets the screen edge instead of running past it.
                Assert.Equal(Screen.width, WorldRect("Canvas/Tooltip").max.x, 3);
                Driver.Click(world.Find("Mountains Lock Button"));
                Driver.RunSeconds(0.5f);
                Assert.Equal(0f, tip.alpha);
            }
        }

        [Fact]
        public void TooltipLeftWhileWaitingNeverShowsAndHoveredWhileFadingOutReturnsWithoutTheDelay()
        {
            using (var world = new World())
            {
                world.Click("New Game Button");
                CanvasGroup tip = world.Get<CanvasGroup>("Canvas/Tooltip");
                GameObject toggle = world.Find("Good Tokens Toggle"), away = world.Find("Maps Window/Confirm Button");
                Driver.Hover(toggle);
                Driver.RunSeconds(0.5f);
                // Leaving after 0.5 s, before the show delay ends, must cancel the pending show
                // completely, even after a further 1.5 s.
                Driver.Hover(away);
                Driver.RunSeconds(1.5f);
                Assert.Equal(0f, tip.alpha);

                Driver.Hover(toggle);
                Driver.RunSeconds(1.4f);
                Driver.Hover(away);
                Driver.RunSeconds(0.2f);
                // At 0.2 s into the fade-out the alpha is part-way down, which confirms the hide
                // is a fade and not an instant cut.
                Assert.InRange(tip.alpha, 0.1f, 0.9f);
                Driver.Hover(toggle);
                Driver.RunSeconds(0.4f);
                // Returning during the fade reaches full alpha within 0.4 s, well under the 0.8 s
                // or more an initial show takes, so the delay is skipped.
                Assert.Equal(1f, tip.alpha);
            }
        }

        [Fact]
        public void CreditsScrollTillTheUserScrollsHelpThatFitsStaysClampedBackgroundCoversTheResizedCanvas()
        {
            int width = Screen.width;
            using (var world = new World())
            {
                try
                {
                    world.Click("Credits Button");
                    RectTransform credits = world.Get<ScrollRect>("Credits Window/Scroll View").content;
                    float y = credits.anchoredPosition.y;
                    Driver.RunSeconds(1f);
                    Assert.True(credits.anchoredPosition.y > y);
                    Driver.Scroll(-1f);
                    y = credits.anchoredPosition.y;
                    Driver.RunSeconds(1f);
                    // A single user scroll stops the automatic credits scroll for good, and the
                    // position stays unchanged for a whole second.
                    Assert.Equal(y, credits.anchoredPosition.y);

                    world.Click("Credits Window/Back Button");
                    world.Click("Help Button");
                    RectTransform help = world.Get<ScrollRect>("Help Window/Scroll View").content;
                    help.anchoredPosition = new Vector2(0f, 120f);
                    Driver.RunFrame();
                    // When the help content fits its view, an offset of 120 is clamped back to
                    // zero on the next frame.
                    Assert.Equal(Vector2.zero, help.anchoredPosition);
                    help.sizeDelta = new Vector2(1000f, 600f);
                    help.anchoredPosition = new Vector2(0f, 120f);
                    Driver.RunFrame();
                    // Once the content is enlarged to 1000×600, the same offset is within range
                    // and is kept.
                    Assert.Equal(new Vector2(0f, 120f), help.anchoredPosition);

                    Assert.True(Covers(WorldRect("Canvas/Background"), WorldRect("Canvas")));
                    // Screen.width is static and shared, so the finally block below puts it back
                    // for the tests that follow.
                    Screen.width = 1600;
                    Driver.RunFrame();
                    Assert.Equal(1600f, WorldRect("Canvas").width);
                    Assert.True(Covers(WorldRect("Canvas/Background"), WorldRect("Canvas")));
                }
                finally
                {
                    Screen.width = width;
                }
            }
        }

        [Fact]
        public void PopUpBackgroundTakingAClickClosesThePopUpAndAButtonsDetectorRaisesOnClick()
        {
            using (var world = new World())
            {
                world.Key(KeyCode.Escape);
                Assert.True(world.Get<PopUpWindow>("Message PopUp").IsVisbile);
                // Click returns false because the pop-up background takes the click, so the Exit
                // button underneath is never pressed and no quit is requested.
                Assert.False(Driver.Click(world.Find("Exit Button")));
                Assert.False(world.Get<PopUpWindow>("Message PopUp").IsVisbile);
                Assert.False(Driver.QuitRequested);

                GameObject clicked = null;
                world.Find("Help Button").AddComponent<UIOnClickEventDetector>().OnClick += go => clicked = go;
                world.Click("Help Button");
                Assert.Equal(world.Find("Help Button"), clicked);
            }
        }

        [Theory]
        [InlineData("Message PopUp")]
        [InlineData("PopUps Canvas")]
        public void PopUpBackgroundIgnoresClicksUnderANonInteractableCanvasGroup(string groupHolder)
        {
            using (var world = new World())
            {
                world.Key(KeyCode.Escape);
                GameObject holder = world.Find(groupHolder);
                // The holder may already have a CanvasGroup; otherwise one is added so that
                // interactable can be switched.
                CanvasGroup group = holder.GetComponent<CanvasGroup>() ?? holder.AddComponent<CanvasGroup>();
                group.interactable = false;
                Driver.Click(world.Find("Exit Button"));
                Assert.True(world.Get<PopUpWindow>("Message PopUp").IsVisbile);
                group.interactable = true;
                Driver.Click(world.Find("Exit Button"));
                Assert.False(world.Get<PopUpWindow>("Message PopUp").IsVisbile);
            }
        }

        [Fact]
        public void ClickingTheScreenshotObjectWritesAPngNamedAfterIt()
        {
            using (var world = new World())
            {
                world.Click("Screenshot");
                byte[] png = File.ReadAllBytes(Path.Combine(world.DataDir, "Screenshot.png"));
                // Every PNG file starts with the byte 0x89 followed by "PNG", so these four bytes
                // show that a real PNG was written.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            }
        }

        private static Rect WorldRect(string path)
        {
            var corners = new Vector3[4];
            ((RectTransform)Commands.Resolve(path).transform).GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so corners 0 and 2 give the minimum point and the size.
            return new Rect(corners[0], corners[2] - corners[0]);
        }

        private static bool Covers(Rect outer, Rect inner)
        {
            // Edges are compared inclusively, so a background exactly the size of the canvas still
            // counts as covering it.
            return outer.min.x <= inner.min.x && outer.min.y <= inner.min.y && outer.max.x >= inner.max.x && outer.max.y >= inner.max.y;
        }

        private static float Area(params Vector2[] p)
        {
            // Shoelace formula over the closed vertex loop: positive for counterclockwise points
            // with y up, negative for clockwise.
            return Enumerable.Range(0, p.Length).Sum(i => p[i].x * p[(i + 1) % p.Length].y - p[(i + 1) % p.Length].x * p[i].y) / 2f;
        }
    }
}

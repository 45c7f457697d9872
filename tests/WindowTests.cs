/*
 * Drives ClientPreviewWin through its schedule: which panel is built and when, how the panel's
 * layout is scaled to the window, emergency and preview sizing, stopping on Escape or a
 * right-click, keeping mute and the download flag across a panel change, and hiding the pointer
 * when idle. Most tests use two 1280x720 panels, a and b, each holding one video, and tell them
 * apart by the PlayFs of the panel that was built. Timing tests start the schedule clock a second
 * or so before a boundary and give Until a few seconds to see the switch.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClientLib.signlefile;
using ClientLib.wins;
using Xunit;

namespace ClientLib.Tests
{
    /// <summary>Jobs of the player window: schedule, sizes, closing, mute, download flag, cursor.</summary>
    public class WindowTests
    {
        /// <summary>
        /// a's video sits at (20, 40) with size 400x300 and b's at Player.Video's default place and
        /// size; bfFs defaults as in Player.Schedule.
        /// </summary>
        static string TwoPanels(string schedule, string bfFs = "循环")
        {
            return Player.Schedule(schedule, bfFs)
                + Player.Panel("a", 1280, 720, "va") + Player.Video("va", "a.mp4", 20, 40, 400, 300)
                + Player.Panel("b", 1280, 720, "vb") + Player.Video("vb", "b.mp4");
        }

        static string Shown(ClientPreviewWin win)
        {
            MyClientPanel panel = Player.PanelOf(win);
            // Null when no panel is built, e.g. after a schedule that does not repeat has ended.
            return panel == null ? null : panel.PlayFs;
        }

        static MyClientVideo VideoOf(ClientPreviewWin win)
        {
            return Player.PanelOf(win).Controls.OfType<MyClientVideo>().Single();
        }

        [Fact]
        public void PanelDueNowIsBuiltScaledToTheWindow()
        {
            // A 1280x720 layout in a 640x360 window is halved: (20, 40, 400, 300) becomes (10, 20,
            // 200, 150) with ScaleF 0.5 each way. At 09:30:00 only a is due.
            var win = Player.Start(TwoPanels("a,09:00:00,10:00:00;b,10:00:00,11:00:00"), "09:30:00", 640, 360);
            try
            {
                Assert.Equal("a", Shown(win));
                MyClientVideo video = VideoOf(win);
                Assert.Equal(new Rectangle(10, 20, 200, 150), video.Bounds);
                Assert.Equal(new SizeF(0.5f, 0.5f), video.ScaleF);
                // The player's URL ends with the file name resolved under the Files folder.
                Assert.True(Player.Until(() => video.MySPlayer.URL.EndsWith("/Files/a.mp4")));
            }
            finally
            {
                Player.Close(win);
            }
        }

        [Fact]
        public void EmergencyModeUsesThePanelSizeCentredOnTheScreen()
        {
            string objects = Player.Schedule("a,00:00:00,23:59:59") + Player.Panel("a", 800, 400, "va") + Player.Video("va", "a.mp4");
            // With -9999 for width and height the window takes the panel's 800x400 size centred on
            // the primary screen, not the given position of 5, 5; e.g. on a 1920x1080 screen it
            // sits at (560, 340).
            var win = Player.Start(objects, "09:30:00", -9999, -9999, 5, 5);
            try
            {
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                Assert.Equal(new Rectangle((screen.Width - 800) / 2, (screen.Height - 400) / 2, 800, 400), win.Bounds);
                Assert.True(VideoOf(win).isEmerg);
            }
            finally
            {
                Player.Close(win);
            }
        }

        [Fact]
        public void PreviewOpensAtTheOriginWithTheGivenSize()
        {
            var win = new ClientPreviewWin();
            win.Show();
            // ShowCtrols takes no position, so the window is expected at 0, 0 with the given
            // 500x300 size.
            win.ShowCtrols(Player.Config(TwoPanels("a,09:00:00,10:00:00")), "09:30:00", 500, 300);
            try
            {
                Assert.Equal(new Rectangle(0, 0, 500, 300), win.Bounds);
                Assert.Equal("a", Shown(win));
            }
            finally
            {
                Player.Close(win);
            }
        }

        [Fact]
        public void NextPanelIsBuiltAtTheEndAndABlankPanelWaitsBeforeAStart()
        {
            // At 10:00:00 nothing is due until a starts at 10:00:01, so the window first shows a
            // blank panel with no PlayFs and no controls.
            var win = Player.Start(TwoPanels("a,10:00:01,10:00:03;b,10:00:03,10:00:05"), "10:00:00");
            try
            {
                Assert.Null(Shown(win));
                Assert.Empty(Player.PanelOf(win).Controls);
                Assert.True(Player.Until(() => Shown(win) == "a", 4000));
                // a's video is kept to check it is disposed once b's panel is built at 10:00:03.
                MyClientVideo a = VideoOf(win);
                Assert.True(Player.Until(() => Shown(win) == "b", 3000));
                Assert.True(a.IsDisposed);
            }
            finally
            {
                Player.Close(win);
            }
        }

        [Fact]
        public void PastTheLastEndRepeatStartsOverAndContinuousModeStops()
        {
            // Started early in a second, b's switch timer fires while the whole-second clock
            // still reads just before b's end.
            Player.Until(() => DateTime.Now.Millisecond < 100, 1500);
            // Starting at 10:00:03 puts b on with one second left; with the default bfFs the
            // schedule then goes back to a.
            var win = Player.Start(TwoPanels("a,10:00:00,10:00:02;b,10:00:02,10:00:04"), "10:00:03");
            try
            {
                Assert.Equal("b", Shown(win));
                Assert.True(Player.Until(() => Shown(win) == "a", 3000));
            }
            finally
            {
                Player.Close(win);
            }
            // With the 24小时连续 bfFs value b is on at 10:00:02 and ends at 10:00:03, after which no
            // panel remains.
            win = Player.Start(TwoPanels("a,10:00:00,10:00:01;b,10:00:01,10:00:03", "24小时连续"), "10:00:02");
            try
            {
                Assert.Equal("b", Shown(win));
                Assert.True(Player.Until(() => Player.PanelOf(win) == null, 3000));
                // Until returning false means no panel came back during the whole 2 s.
                Assert.False(Player.Until(() => Player.PanelOf(win) != null, 2000));
            }
            finally
            {
                Player.Close(win);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EscapeOrARightClickOnTheLayoutClosesTheWindowAndStopsEveryControl(bool rightClick)
        {
            // Two videos on one panel, the second moved to x = 300.
            string objects = Player.Schedule("a,00:00:00,23:59:59") + Player.Panel("a", 1280, 720, "v1", "v2")
                + Player.Video("v1", "one.mp4") + Player.Video("v2", "two.mp4", 300);
            var win = Player.Start(objects, "09:30:00");
            var videos = Player.PanelOf(win).Controls.OfType<MyClientVideo>().ToList();
            var players = videos.Select(v => v.MySPlayer).ToList();
            // Waits until both players have a URL, so the stop can be seen as the URLs being
            // emptied.
            Assert.True(Player.Until(() => players.All(p => p.URL != "")));
            if (rightClick)
            {
                // OnMouseDown and OnKeyDown are protected, so they are called by reflection to
                // raise the events without real input; the right-click lands at (1000, 600) on the
                // panel.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Player.PanelOf(win), new object[] { new MouseEventArgs(MouseButtons.Right, 1, 1000, 600, 0) });
            }
            else
            {
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(win, new object[] { new KeyEventArgs(Keys.Escape) });
            }
            Assert.True(Player.Until(() => win.IsDisposed, 2000));
            // Every player's URL is emptied and every video disposed, so closing stops the
            // controls and does not just hide them.
            Assert.All(players, p => Assert.Equal("", p.URL));
            Assert.All(videos, v => Assert.True(v.IsDisposed));
        }

        [Fact]
        public void MuteAndDownloadFlagAreKeptAcrossARebuild()
        {
            // Starts in a with a second left, so the rebuild to b happens during the test.
            var win = Player.Start(TwoPanels("a,10:00:00,10:00:02;b,10:00:02,10:00:09"), "10:00:01");
            try
            {
                // The download flag is the window's only direct PictureBox.
                PictureBox flag = win.Controls.OfType<PictureBox>().Single();
                win.ChangeVoinum(true);
                win.ShowDownLoadFlag(null);
                // Mute is applied to the current video within the default 5 s.
                Assert.True(Player.Until(() => VideoOf(win).MySPlayer.settings.mute));
                Assert.True(flag.Visible);
                Assert.True(Player.Until(() => Shown(win) == "b", 3000));
                // The video built for b must be muted as well, since the mute state belongs to the
                // window.
                Assert.True(Player.Until(() => VideoOf(win).MySPlayer.settings.mute));
                Assert.True(flag.Visible);
                win.OpenVoinum(null);
                win.HideDownLoadFlag(null);
                // Unmuting and hiding the flag are checked at once, with no wait.
                Assert.False(VideoOf(win).MySPlayer.settings.mute);
                Assert.False(flag.Visible);
            }
            finally
            {
                Player.Close(win);
            }
        }

        /// <summary>Windows' display counter, read by a show that is taken back at once.</summary>
        static int CursorCounter()
        {
            // ShowCursor returns the counter after the change; a show adds one, so subtracting one
            // gives the value before it, and the hide that follows puts the counter back. A
            // negative value means the pointer is hidden.
            int counter = ClientPreviewWin.ShowCursor(true) - 1;
            ClientPreviewWin.ShowCursor(false);
            return counter;
        }

        [Fact]
        public void PointerIsHiddenAfterThreeIdleSecondsAndShownAgainOnInput()
        {
            var win = Player.Start(TwoPanels("a,00:00:00,23:59:59"), "09:30:00");
            try
            {
                // Up to 4 s covers the three idle seconds with margin.
                Assert.True(Player.Until(() => CursorCounter() < 0, 4000));
                // Moves the real pointer by 5, 5 and waits for the tool to exit, so the input has
                // been sent before polling starts.
                System.Diagnostics.Process.Start("xdotool", "mousemove_relative 5 5").WaitForExit();
                Assert.True(Player.Until(() => CursorCounter() >= 0, 4000));
            }
            finally
            {
                Player.Close(win);
            }
        }
    }
}

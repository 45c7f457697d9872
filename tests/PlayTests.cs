/*
 * Plays each kind of ClientLib control inside the player and checks what reaches the media, flash
 * and browser controls it drives. Most tests build an objects configuration of one panel holding
 * one control from Single, File, Url, Group and Entry; Run then starts the player at 09:30:00,
 * hands the test that panel's first control and closes the window afterwards. Waiting is done by
 * polling Player.Until with a timeout, and Spans turns such polling into how long each file stayed
 * loaded. Several tests change static settings such as PassLength, Frames, VolumPer and
 * IsUseVisible and set fixed values back in finally, since later tests read the same statics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxSHDocVw;
using AxShockwaveFlashObjects;
using AxWMPLib;
using ClientLib.groupmedia;
using ClientLib.objs;
using ClientLib.signlefile;
using ClientLib.urls;
using ClientLib.wins;
using Xunit;

namespace ClientLib.Tests
{
    /// <summary>Each control of the first commit playing in the player.</summary>
    public class PlayTests
    {
        /// <summary>
        /// Every item from File, Url and Group gets this all-day schedule, so it is due at the
        /// 09:30:00 start that Run uses.
        /// </summary>
        const string AllDay = "<property name=\"StartTime\" value=\"00:00:00\"/><property name=\"EndTime\" value=\"23:59:59\"/>";

        /// <summary>
        /// One panel "a" holding only the control "c", whose type is named relative to the
        /// ClientLib namespace (for example "signlefile.MyClientImage"), sized 300 by 200, with
        /// props as the items of its FList.
        /// </summary>
        static string Single(string type, string props)
        {
            return Player.Schedule("a,00:00:00,23:59:59") + Player.Panel("a", 640, 360, "c")
                + "<object id=\"c\" type=\"ClientLib." + type + ", ClientLib\"><property name=\"Size\" value=\"300, 200\"/><property name=\"FList\"><list>"
                + props + "</list></property></object>";
        }

        static string File(string path, string more = "")
        {
            return "<object type=\"ClientLib.signlefile.ClientSignleFiles, ClientLib\"><property name=\"FilePath\" value=\"" + path + "\"/>" + more + AllDay + "</object>";
        }

        static string Url(string url, string more = "")
        {
            return "<object type=\"ClientLib.urls.ClientSignleUrl, ClientLib\"><property name=\"Url\" value=\"" + url + "\"/>" + more + AllDay + "</object>";
        }

        /// <summary>
        /// sj goes into IsSj as given; the tests pass "" or "1", and only the "1" case expects an
        /// entry to be repeated back to back.
        /// </summary>
        static string Group(string sj, params string[] entries)
        {
            return "<object type=\"ClientLib.groupmedia.ClientGroupMediaSwf, ClientLib\"><property name=\"IsSj\" value=\"" + sj + "\"/>" + AllDay
                + "<property name=\"GList\"><list>" + string.Concat(entries) + "</list></property></object>";
        }

        /// <summary>
        /// count goes to PlayCount and playTime to PlayTime; the tests use "0" for entries played
        /// to their end and a number such as "0.4" for timed passes, and imgFiles is a comma list
        /// expected back through StartEvent.
        /// </summary>
        static string Entry(string file, int count, string playTime = "0", string imgFiles = "")
        {
            return "<object type=\"ClientLib.groupmedia.ClientListGroupMediaSwf, ClientLib\"><property name=\"FilePath\" value=\"" + file + "\"/>"
                + "<property name=\"PlayCount\" value=\"" + count + "\"/><property name=\"PlayTime\" value=\"" + playTime + "\"/>"
                + "<property name=\"ImgFiles\" value=\"" + imgFiles + "\"/><property name=\"Volumn\" value=\"60\"/></object>";
        }

        /// <summary>
        /// play's result is passed back out, and the window is closed in finally, so a failed
        /// assertion inside play still closes it.
        /// </summary>
        static T Run<T>(string objects, Func<Control, T> play)
        {
            var win = Player.Start(objects, "09:30:00");
            try
            {
                return play(Player.PanelOf(win).Controls[0]);
            }
            finally
            {
                Player.Close(win);
            }
        }

        /// <summary>
        /// Single throws unless there is exactly one child of type T, so this also checks that only
        /// one such player was created.
        /// </summary>
        static T Inner<T>(Control c) where T : Control
        {
            return c.Controls.OfType<T>().Single();
        }

        /// <summary>Milliseconds each file stays loaded, in the order the files come.</summary>
        static List<KeyValuePair<string, double>> Spans(Func<string> current, int count)
        {
            var spans = new List<KeyValuePair<string, double>>();
            // The first span is timed from this call, not from when that file loaded, so it is
            // shorter than a full play; the tests assert only on later spans.
            string file = current();
            DateTime since = DateTime.Now;
            // Each change of current() closes the span of the file before it; for example a, a, b,
            // b, a with count 2 gives a then b and stops. The result of Until is ignored, so after
            // 10000 ms without enough changes fewer spans come back.
            Player.Until(() =>
            {
                string now = current();
                if (now != file)
                {
                    spans.Add(new KeyValuePair<string, double>(file, (DateTime.Now - since).TotalMilliseconds));
                    file = now;
                    since = DateTime.Now;
                }
                return spans.Count >= count;
            }, 10000);
            return spans;
        }

        [Fact]
        public void ImageEffectEndsOnTheFullImage()
        {
            string red = Player.Image("effect-red.png", Color.Red);
            // Whatever steps the 随机显示 effect goes through, the image left in the box must end up
            // as the solid red file within 3000 ms.
            Run(Single("signlefile.MyClientImage", File(red, "<property name=\"Option\" value=\"随机显示\"/>")), c =>
            {
                PictureBox box = Inner<PictureBox>(c);
                Assert.True(Player.Until(() => Player.ColorOf(box.Image).ToArgb() == Color.Red.ToArgb(), 3000));
                return 0;
            });
        }

        /// <summary>
        /// Names the strongest channel, with ties going to Red, then Lime: (200, 200, 0) gives Red
        /// and Color.Lime (0, 255, 0) gives Lime.
        /// </summary>
        static string Tone(Color c)
        {
            return c.R >= c.G && c.R >= c.B ? "Red" : c.G >= c.B ? "Lime" : "Blue";
        }

        /// <summary>
        /// The first step of an effect is drawn at once over the image shown before: the part of
        /// the new image (red above blue) that enters from the effect's side.
        /// </summary>
        [Theory]
        [InlineData(false, "上", 500, 75, "Blue")]
        [InlineData(false, "左上", 80, 50, "Blue")]
        [InlineData(false, "右上", 916, 50, "Blue")]
        [InlineData(false, "左下", 80, 550, "Red")]
        [InlineData(false, "右下", 916, 550, "Red")]
        [InlineData(true, "上", 500, 4, "Blue")]
        [InlineData(true, "左上", 500, 7, "Lime")]
        public void EffectSlidesInFromItsSideOverThePreviousImage(bool set, string effect, int x, int y, string tone)
        {
            // Red in rows 0–7 and blue in rows 8–15, so stretched over the 1000 by 600 box red
            // fills y 0–299 and blue y 300–599.
            using (var bmp = new Bitmap(16, 16))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Red);
                    g.FillRectangle(Brushes.Blue, 0, 8, 16, 8);
                }
                bmp.Save(ClientGlobalValues.GetRealPath("effect-redblue.png", false), System.Drawing.Imaging.ImageFormat.Png);
            }
            string lime = Player.Image("effect-lime.png", Color.Lime);
            var form = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Location = Point.Empty, Size = new Size(1000, 600) };
            var box = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.StretchImage };
            form.Controls.Add(box);
            form.Show();
            try
            {
                Func<string, PictureBox, string, PictureBox> show = set
                    ? (Func<string, PictureBox, string, PictureBox>)new ImageOptionsx().ShowImageByAny
                    : new ImageOptions(ClientGlobalValues.GetRealPath("", false)).ShowImageByAny;
                // The lime image is shown at once and awaited, so the box holds a known earlier
                // image for the effect to draw over.
                show(lime, box, "直接显示");
                Assert.True(Player.Until(() => box.Image != null && Tone(Player.ColorOf(box.Image)) == "Lime"));
                show("effect-redblue.png", box, effect);
                // The screen is copied right after ShowImageByAny returns, with no wait, so only
                // the first step shows. For "上" at (500, 75) the blue lower half enters from the
                // top; for "左下" at (80, 550) the red top part enters at the lower left; with
                // ImageOptionsx, "左上" must not yet reach (500, 7).
                var shot = new Bitmap(box.Width, box.Height);
                using (var g = Graphics.FromImage(shot))
                {
                    g.CopyFromScreen(box.PointToScreen(Point.Empty), Point.Empty, box.Size);
                }
                Assert.Equal(tone, Tone(shot.GetPixel(x, y)));
                // The image shown before stays whole until the last step replaces it.
                Assert.Equal("Lime", Tone(Player.ColorOf(box.Image)));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void VideoVolumeIsScaledAndMutedInAnEmergencyItIsNotPartOf()
        {
            // Expected volume: the item's 80 scaled by VolumPer 50 gives 40, and with an emergency
            // running that this control is not part of, it is muted too. Both statics are put back
            // in finally.
            ClientGlobalValues.VolumPer = 50;
            ClientGlobalValues.isHasEmerg = true;
            try
            {
                Run(Single("signlefile.MyClientVideo", File("clip.mp4", "<property name=\"Volumn\" value=\"80\"/>")), c =>
                {
                    AxWindowsMediaPlayer player = ((MyClientVideo)c).MySPlayer;
                    Assert.True(Player.Until(() => player.URL.EndsWith("/Files/clip.mp4")));
                    Assert.Equal(40, player.settings.volume);
                    Assert.True(player.settings.mute);
                    return 0;
                });
            }
            finally
            {
                ClientGlobalValues.VolumPer = 100;
                ClientGlobalValues.isHasEmerg = false;
            }
        }

        [Fact]
        public void DocumentIsNavigatedToInTheBrowser()
        {
            Run(Single("signlefile.MyClientPpt", File("notice.html")), c =>
            {
                AxWebBrowser web = Inner<AxWebBrowser>(c);
                Assert.True(Player.Until(() => web.LocationURL != null));
                Assert.Equal(ClientGlobalValues.GetRealPath("notice.html", false), web.LocationURL);
                Assert.True(web.Visible);
                return 0;
            });
        }

        [Fact]
        public void FlvPlaysThroughTheFlvPlayerWithItsFileInFlashVars()
        {
            // An .flv is not loaded as the movie itself: flvplayer.swf from the same Swf folder
            // is, given the file name alone through FlashVars, and a frame above 0 shows it
            // started.
            Run(Single("signlefile.MyClientSwf", File("Swf/intro.flv")), c =>
            {
                AxShockwaveFlash swf = Inner<AxShockwaveFlash>(c);
                Assert.True(Player.Until(() => !string.IsNullOrEmpty(swf.Movie)));
                Assert.Equal(ClientGlobalValues.GetRealPath("Swf/flvplayer.swf", false), swf.Movie);
                Assert.Equal("file=intro.flv", swf.FlashVars);
                Assert.True(Player.Until(() => swf.CurrentFrame() > 0));
                return 0;
            });
        }

        [Fact]
        public void FlashPlaylistPlaysEachEntryItsPassesTimedOrToTheEndThenStartsOver()
        {
            AxShockwaveFlash.Frames = 5;
            AxShockwaveFlash.FrameLength = 50;
            try
            {
                // Entry a plays two passes to its end, b three passes timed at 0.4 s, so b should
                // last about 3 × 0.4 = 1.2 s, inside the 1000–2000 ms checked on spans[1].
                var spans = Run(Single("groupmedia.MyClientGroupSwf", Group("", Entry("GroupSwf/a.swf", 2), Entry("GroupSwf/b.swf", 3, "0.4"))), c =>
                {
                    AxShockwaveFlash swf = Inner<AxShockwaveFlash>(c);
                    Assert.True(Player.Until(() => !string.IsNullOrEmpty(swf.Movie)));
                    string last = null;
                    int lastFrame = 0;
                    bool replayed = false;
                    var passes = Spans(() =>
                    {
                        string movie = Path.GetFileName(swf.Movie);
                        // A restart is seen as a.swf staying loaded while its frame number drops
                        // below the last one read.
                        replayed |= movie == "a.swf" && last == movie && swf.CurrentFrame() < lastFrame;
                        last = movie;
                        lastFrame = swf.CurrentFrame();
                        return movie;
                    }, 3);
                    // The entry played to its end runs again for its second pass.
                    Assert.True(replayed);
                    // The movie loaded when the timed entry ended plays on.
                    Assert.True(Player.Until(() => swf.CurrentFrame() > 0, 1000));
                    return passes;
                });
                // The three spans are a (partial, from when Spans began), b, then a in full; that
                // full a, both passes to the end, must fall within 300–1500 ms.
                Assert.Equal(new[] { "a.swf", "b.swf", "a.swf" }, spans.Select(s => s.Key));
                Assert.InRange(spans[1].Value, 1000, 2000);
                Assert.InRange(spans[2].Value, 300, 1500);
            }
            finally
            {
                AxShockwaveFlash.Frames = 20;
                AxShockwaveFlash.FrameLength = 100;
            }
        }

        [Fact]
        public void FlashPlaylistStoppedWithAPassTickStillQueuedStaysStopped()
        {
            // Entry a has one pass timed at 0.3 s, so b would load about 300 ms after a.
            Run(Single("groupmedia.MyClientGroupSwf", Group("", Entry("GroupSwf/a.swf", 1, "0.3"), Entry("GroupSwf/b.swf", 1))), c =>
            {
                AxShockwaveFlash swf = Inner<AxShockwaveFlash>(c);
                Assert.True(Player.Until(() => (swf.Movie ?? "").EndsWith("a.swf")));
                // The pass ends while this thread is busy, so its tick waits in the queue.
                System.Threading.Thread.Sleep(500);
                ((ClientBaseControl)c).StopPlay("");
                // The condition is never true, so this waits the whole 300 ms, giving the queued
                // tick time to run; a.swf still loaded afterwards means the tick did not move on
                // to b.
                Player.Until(() => false, 300);
                Assert.EndsWith("a.swf", swf.Movie);
                return 0;
            });
        }

        [Fact]
        public void EmptyVideoPlaylistPlaysNothing()
        {
            // A group with no entries; half a second later URL still gives "", as
            // AxWindowsMediaPlayer does while no URL was ever set.
            Run(Single("groupmedia.MyClientGroupVideo", Group("")), c =>
            {
                Player.Until(() => false, 500);
                Assert.Equal("", Inner<AxWindowsMediaPlayer>(c).URL);
                return 0;
            });
        }

        [Fact]
        public void VideoPlaylistPlaysEachEntryItsPassesTimedOrToTheEndThenStartsOver()
        {
            // Each pass lasts 300 ms. v1 plays two passes to its end, 2 × 300 = 600 ms; v2 three
            // timed passes of 0.2 s, also 600 ms; both are checked against 450–1200 ms.
            AxWindowsMediaPlayer.PassLength = 300;
            try
            {
                var spans = Run(Single("groupmedia.MyClientGroupVideo", Group("", Entry("v1.mp4", 2), Entry("v2.mp4", 3, "0.2"))), c =>
                {
                    AxWindowsMediaPlayer player = Inner<AxWindowsMediaPlayer>(c);
                    // The first span ends when v1 loads and is left out of the checks, so four are
                    // collected for the three compared.
                    return Spans(() => Path.GetFileName(player.URL), 4);
                });
                Assert.Equal(new[] { "v1.mp4", "v2.mp4", "v1.mp4" }, spans.Skip(1).Select(s => s.Key));
                Assert.InRange(spans[2].Value, 450, 1200);
                Assert.InRange(spans[3].Value, 450, 1200);
            }
            finally
            {
                AxWindowsMediaPlayer.PassLength = 2000;
            }
        }

        [Fact]
        public void ShuffledVideoPlaylistCanRepeatAnEntryAndLinkedEntriesNameTheirImages()
        {
            AxWindowsMediaPlayer.PassLength = 100;
            try
            {
                var loaded = new List<string>();
                var named = new List<string>();
                Run(Single("groupmedia.MyClientGroupVideo", Group("1", Entry("v1.mp4", 1, "0", "x.png,y.png"), Entry("v2.mp4", 1))), c =>
                {
                    AxWindowsMediaPlayer player = Inner<AxWindowsMediaPlayer>(c);
                    ((GroupMediaSwfControl)c).StartEvent += (s, e) => named.Add(e.imgFiles);
                    // These handlers are attached only after the control has started, so early
                    // loads may be missed; state 10 is raised each time a non-empty URL is set,
                    // even the same one again, so a repeated entry still counts as a new load.
                    player.PlayStateChange += (s, e) => { if (e.newState == 10) loaded.Add(player.URL); };
                    Player.Until(() => loaded.Count >= 30, 8000);
                    return 0;
                });
                // Pairs each load with the next one; at least one pair must name the same file
                // twice in a row.
                Assert.Contains(loaded.Zip(loaded.Skip(1), (a, b) => a == b), same => same);
                Assert.Contains("x.png,y.png", named);
            }
            finally
            {
                AxWindowsMediaPlayer.PassLength = 2000;
            }
        }

        [Fact]
        public void StreamUrlIsDecodedAndAClickOpensTmWin()
        {
            Run(Single("urls.MyClientSVideo", Url("http%3A%2F%2Flocalhost%2Flive%3Fid%3D1", "<property name=\"Volumn\" value=\"50\"/>")), c =>
            {
                AxWindowsMediaPlayer player = Inner<AxWindowsMediaPlayer>(c);
                Assert.True(Player.Until(() => player.URL != ""));
                Assert.Equal("http://localhost/live?id=1", player.URL);
                bool opened = false;
                // The test relies on the click not returning while TmWin is open: this timer,
                // started before the click, runs in that window's message loop and closes it.
                // ToList copies the open forms first, because closing one changes
                // Application.OpenForms.
                var closer = new Timer { Interval = 300 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.OfType<TmWin>().ToList())
                    {
                        opened = true;
                        f.Close();
                    }
                };
                closer.Start();
                // OnMouseDown is protected, so it is called by reflection; in AxWindowsMediaPlayer
                // it raises MouseDownEvent, which the control answers.
                typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(player, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                closer.Stop();
                Assert.True(opened);
                return 0;
            });
        }

        [Fact]
        public void WebPageShowsBackAndForwardWithIsUseTools()
        {
            Run(Single("urls.MyClientWeb", Url("notice.html", "<property name=\"IsUseTools\" value=\"true\"/>")), c =>
            {
                Assert.True(Player.Until(() => c.Controls.OfType<Button>().Count(b => b.Visible) == 2));
                return 0;
            });
        }

        /// <summary>With IsUseVisible, a stop releases the player and leaves nothing that uses it.</summary>
        [Theory]
        [InlineData("signlefile.MyClientVideo", "clip.mp4")]
        [InlineData("signlefile.MyClientSwf", "Swf/movie.swf")]
        [InlineData("urls.MyClientWeb", null)]
        public void StopWithIsUseVisibleReleasesThePlayer(string type, string file)
        {
            ClientBaseControl.IsUseVisible = true;
            try
            {
                Run(Single(type, file == null ? Url("notice.html", "<property name=\"IsUseTools\" value=\"true\"/>") : File(file)), c =>
                {
                    // The player is the only child that is not a Button; for MyClientWeb the
                    // Buttons are the tool buttons IsUseTools shows.
                    Control player = c.Controls.OfType<Control>().Single(p => !(p is Button));
                    Assert.True(Player.Until(() => player.Visible && c.Visible));
                    ((ClientBaseControl)c).StopPlay("");
                    Assert.True(player.IsDisposed);
                    Assert.DoesNotContain(c.Controls.OfType<Button>(), b => b.Visible);
                    // Raising DocumentCompleted on the disposed browser runs the control's
                    // handlers for a load that ends after the stop; the test fails only if one of
                    // them throws.
                    if (player is WebBrowser)
                    {
                        // A page that finishes loading only now.
                        typeof(WebBrowser).GetMethod("OnDocumentCompleted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(player, new object[] { new WebBrowserDocumentCompletedEventArgs(new Uri("about:blank")) });
                    }
                    return 0;
                });
            }
            finally
            {
                ClientBaseControl.IsUseVisible = false;
            }
        }

        /// <summary>A volume change before anything has played leaves the players as they are.</summary>
        [Theory]
        [InlineData(typeof(MyClientVideo))]
        [InlineData(typeof(MyClientSVideo))]
        [InlineData(typeof(MyClientGroupVideo))]
        [InlineData(typeof(ClientLib.muti.MyMediaPlayer))]
        public void VolumeIsReappliedOnlyOnceSomethingPlays(Type type)
        {
            // Nothing is asserted: the control is created by reflection and never started, and the
            // test passes as long as OpenVoilum(50) and Dispose do not throw.
            using (var c = (ClientBaseControl)Activator.CreateInstance(type))
            {
                c.OpenVoilum(50);
            }
        }
    }
}

/*
 * Checks that the items in a control's list play only inside their StartTime–EndTime windows on a
 * schedule clock started at 10:00:00. Each test puts one all-day panel on screen whose list holds
 * an item already past, one running 09:59:00–10:00:04 and one running 10:00:06–10:00:07, then
 * polls for 9.5 s recording every change of what is shown. The expected history is now, a blank
 * while next is not yet due, next, then a blank once every window has closed. The first test
 * checks this for MyClientVideo, the second for four other list-driven control types, and then
 * rewinds the clock and restarts them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxWMPLib;
using ClientLib.groupimg;
using ClientLib.groupmedia;
using ClientLib.muti;
using ClientLib.signlefile;
using ClientLib.urls;
using Xunit;

namespace ClientLib.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// One list entry for a single file with its own time window.
        /// </summary>
        static string Item(string file, string start, string end)
        {
            return "<object type=\"ClientLib.signlefile.ClientSignleFiles, ClientLib\"><property name=\"FilePath\" value=\"" + file + "\"/>"
                + "<property name=\"StartTime\" value=\"" + start + "\"/><property name=\"EndTime\" value=\"" + end + "\"/></object>";
        }

        [Fact]
        public void ItemPlaysInsideItsWindowWaitsBeforeItIsSkippedAfterItAndTheControlStops()
        {
            // The list is given in the order next, past, now, not in time order.
            string objects = Player.Schedule("p,00:00:00,23:59:59") + Player.Panel("p", 640, 360, "video")
                + "<object id=\"video\" type=\"ClientLib.signlefile.MyClientVideo, ClientLib\"><property name=\"FList\"><list>"
                + Item("next.mp4", "10:00:06", "10:00:07") + Item("past.mp4", "09:00:00", "09:59:00") + Item("now.mp4", "09:59:00", "10:00:04")
                + "</list></property></object>";
            // At 10:00:00 now.mp4 has 4 s left, next.mp4 starts 2 s after it ends and runs until
            // 10:00:07.
            var win = Player.Start(objects, "10:00:00");
            try
            {
                var video = Player.PanelOf(win).Controls.OfType<MyClientVideo>().Single();
                var seen = new List<string>();
                // The condition is always false, so this runs the full 9500 ms, past next.mp4's
                // end at about 7 s, adding the file name only when it differs from the last one
                // seen.
                Player.Until(() =>
                {
                    // An empty URL gives an empty name, which is how a stopped player is recorded.
                    string url = Path.GetFileName(video.MySPlayer.URL);
                    if (seen.Count == 0 || seen[seen.Count - 1] != url)
                    {
                        seen.Add(url);
                    }
                    return false;
                }, 9500);
                // Blanks before the first item appears are dropped; past.mp4 must never show, and
                // after next.mp4 the player must stop rather than repeat.
                Assert.Equal(new[] { "now.mp4", "", "next.mp4", "" }, seen.SkipWhile(u => u == "").ToArray());
            }
            finally
            {
                Player.Close(win);
            }
        }
    
        /// <summary>
        /// The object id is the type name under ClientLib, so the panel can ref it by that name.
        /// itemOf is a format string where {0} is the file or URL, {1} the start and {2} the end;
        /// it is filled for now, past and next, in that order.
        /// </summary>
        static string Window(string type, string itemOf, string now, string next)
        {
            return "<object id=\"" + type + "\" type=\"ClientLib." + type + ", ClientLib\"><property name=\"FList\"><list>"
                + string.Format(itemOf, now, "09:59:00", "10:00:04") + string.Format(itemOf, "past", "09:00:00", "09:59:00")
                + string.Format(itemOf, next, "10:00:06", "10:00:07") + "</list></property></object>";
        }

        [Fact]
        public void EveryScheduleBaseKeepsTheSameTimeWindows()
        {
            // The shared StartTime/EndTime part of every item format.
            string times = "<property name=\"StartTime\" value=\"{1}\"/><property name=\"EndTime\" value=\"{2}\"/>";
            // The image set tells its items apart by colour: red stands for now and blue for next.
            string red = Player.Image("window-red.png", Color.Red), blue = Player.Image("window-blue.png", Color.Blue);
            string objects = Player.Schedule("p,00:00:00,23:59:59")
                + Player.Panel("p", 640, 360, "urls.MyClientSVideo", "groupmedia.MyClientGroupVideo", "groupimg.MyClientGroupImage", "muti.MyClientGroupMuti")
                + Window("urls.MyClientSVideo", "<object type=\"ClientLib.urls.ClientSignleUrl, ClientLib\"><property name=\"Url\" value=\"{0}\"/>" + times + "</object>", "now", "next")
                + Window("groupmedia.MyClientGroupVideo", "<object type=\"ClientLib.groupmedia.ClientGroupMediaSwf, ClientLib\">" + times
                    + "<property name=\"GList\"><list><object type=\"ClientLib.groupmedia.ClientListGroupMediaSwf, ClientLib\"><property name=\"FilePath\" value=\"{0}\"/></object></list></property></object>", "now", "next")
                + Window("groupimg.MyClientGroupImage", "<object type=\"ClientLib.groupimg.ClientGroupImageFile, ClientLib\">" + times
                    + "<property name=\"ImgList\"><list><object type=\"ClientLib.groupimg.ClientListGroupImage, ClientLib\"><property name=\"FilePath\" value=\"{0}\"/><property name=\"Option\" value=\"直接显示\"/></object></list></property></object>", red, blue)
                + Window("muti.MyClientGroupMuti", "<object type=\"ClientLib.muti.ClientGroupMuti, ClientLib\">" + times
                    + "<property name=\"GList\"><list><object type=\"ClientLib.muti.ClientListGroupMuti, ClientLib\"><property name=\"FileType\" value=\"视频\"/><property name=\"FilePath\" value=\"{0}\"/></object></list></property></object>", "now", "next");
            // Every control sees the same schedule clock, so all four should change at the same
            // moments.
            var win = Player.Start(objects, "10:00:00");
            try
            {
                var panel = Player.PanelOf(win);
                // Reads the name of the file in the one AxWindowsMediaPlayer a control holds.
                Func<Control, string> url = c => Path.GetFileName(c.Controls.OfType<AxWindowsMediaPlayer>().Single().URL);
                // The picture box and the media player are fetched once before polling, so the
                // checks follow these same instances throughout.
                PictureBox box = panel.Controls.OfType<MyClientGroupImage>().Single().Controls.OfType<PictureBox>().Single();
                MyMediaPlayer media = panel.Controls.OfType<MyClientGroupMuti>().Single().Controls.OfType<MyMediaPlayer>().Single();
                // Each entry maps what one control shows to "now", "next" or ""; for the image
                // set, a red centre pixel (255, 255, 0, 0) means now, any other image means next,
                // and no image is blank.
                var shows = new List<Func<string>>
                {
                    () => url(panel.Controls.OfType<MyClientSVideo>().Single()),
                    () => url(panel.Controls.OfType<MyClientGroupVideo>().Single()),
                    () => box.Image == null ? "" : Player.ColorOf(box.Image) == Color.FromArgb(255, 255, 0, 0) ? "now" : "next",
                    () => url(media),
                };
                // One change history per control, in the order of shows.
                var seen = shows.Select(_ => new List<string>()).ToList();
                Player.Until(() =>
                {
                    for (int i = 0; i < shows.Count; i++)
                    {
                        string shown = shows[i]();
                        // An empty history skips blanks, so waiting before the first item is not
                        // recorded; after that only changes are added.
                        if (seen[i].Count == 0 ? shown != "" : seen[i][seen[i].Count - 1] != shown)
                        {
                            seen[i].Add(shown);
                        }
                    }
                    return false;
                }, 9500);
                // GetFileNameWithoutExtension turns a name like now.mp4 into now; the bare words
                // from the image set pass through unchanged.
                Assert.All(seen, s => Assert.Equal(new[] { "now", "", "next", "" }, s.Select(Path.GetFileNameWithoutExtension)));
                // Started again, each plays its list from the first item.
                ClientLib.objs.ClientGlobalValues.sec -= (ClientLib.objs.ClientGlobalValues.GetCurTime() - new DateTime(1970, 1, 1, 10, 0, 1)).TotalSeconds;
                // The line above moves the schedule clock back to 10:00:01, inside the now items'
                // windows, by lowering sec by how far the clock has run past that time, e.g. by
                // 8.5 s when it reads 10:00:09.5. Each child of the panel is cast to
                // ClientBaseControl and restarted with an empty last argument.
                foreach (ClientLib.objs.ClientBaseControl c in panel.Controls)
                {
                    c.StartPlay(win, panel, "");
                }
                // Within 2 s all four must show their first item again, rather than staying at the
                // end of their lists.
                Assert.True(Player.Until(() => shows.All(show => show() == "now"), 2000));
            }
            finally
            {
                Player.Close(win);
            }
        }
    }
}

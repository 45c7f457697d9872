using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientLib.signlefile;
using Xunit;

namespace ClientLib.Tests
{
    public class ScheduleTests
    {
        static string Item(string file, string start, string end)
        {
            return "<object type=\"ClientLib.signlefile.ClientSignleFiles, ClientLib\"><property name=\"FilePath\" value=\"" + file + "\"/>"
                + "<property name=\"StartTime\" value=\"" + start + "\"/><property name=\"EndTime\" value=\"" + end + "\"/></object>";
        }

        [Fact]
        public void ItemPlaysInsideItsWindowWaitsBeforeItIsSkippedAfterItAndTheControlStops()
        {
            string objects = Player.Schedule("p,00:00:00,23:59:59") + Player.Panel("p", 640, 360, "video")
                + "<object id=\"video\" type=\"ClientLib.signlefile.MyClientVideo, ClientLib\"><property name=\"FList\"><list>"
                + Item("next.mp4", "10:00:04", "10:00:05") + Item("past.mp4", "09:00:00", "09:59:00") + Item("now.mp4", "09:59:00", "10:00:03")
                + "</list></property></object>";
            var win = Player.Start(objects, "10:00:00");
            try
            {
                var video = Player.PanelOf(win).Controls.OfType<MyClientVideo>().Single();
                var seen = new List<string>();
                Player.Until(() =>
                {
                    string url = Path.GetFileName(video.MySPlayer.URL);
                    if (seen.Count == 0 || seen[seen.Count - 1] != url)
                    {
                        seen.Add(url);
                    }
                    return false;
                }, 7000);
                Assert.Equal(new[] { "now.mp4", "", "next.mp4", "" }, seen.SkipWhile(u => u == "").ToArray());
            }
            finally
            {
                Player.Close(win);
            }
        }
    }
}

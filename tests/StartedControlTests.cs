/*
 * Tests the text, image-set, mixed-group and background-image controls by reading back what their
 * picture boxes and players show while the schedule clock runs. The text tests locate the red text
 * by scanning a snapshot of the box for its leftmost red column, and compare that column over time
 * to see the direction of scrolling. The image tests judge the picture shown by its centre colour
 * through Player.ColorOf. Tests that wait on videos set the static AxWindowsMediaPlayer.PassLength
 * to 600 and put it back to 2000 in finally, so the shorter value does not carry into later tests.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AxWMPLib;
using ClientLib.groupimg;
using ClientLib.muti;
using ClientLib.text;
using Xunit;

namespace ClientLib.Tests
{
    /// <summary>The controls written to host the parts nothing started: text, image set, mixed group, background.</summary>
    public class StartedControlTests
    {
        /// <summary>
        /// A time window covering the whole day, so an item is due at any start time.
        /// </summary>
        const string AllDay = "<property name=\"StartTime\" value=\"00:00:00\"/><property name=\"EndTime\" value=\"23:59:59\"/>";

        /// <summary>
        /// Scans columns from the left and returns the first x holding a strongly red pixel (R over
        /// 200, G and B under 80), or -1 when none does; red on the black background used here
        /// counts, black does not.
        /// </summary>
        static int Red(Bitmap bmp)
        {
            int left = -1;
            for (int x = 0; x < bmp.Width && left < 0; x++)
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    Color c = bmp.GetPixel(x, y);
                    if (c.R > 200 && c.G < 80 && c.B < 80)
                    {
                        left = x;
                        // The break leaves only the inner loop; the outer loop then stops because
                        // left is no longer negative.
                        break;
                    }
                }
            }
            return left;
        }

        [Fact]
        public void TextIsDrawnAndScrolls()
        {
            // Two identical scrolling items with a one-second gap: the first ends at 09:30:01 and
            // the second starts at 09:30:02, so from 09:30:00 the box should hide and then show
            // again.
            string objects = Player.Schedule("a,00:00:00,23:59:59") + Player.Panel("a", 640, 360, "text")
                + "<object id=\"text\" type=\"ClientLib.text.MyClientText, ClientLib\"><property name=\"Size\" value=\"600, 80\"/><property name=\"FList\"><list>"
                + "<object type=\"ClientLib.text.ClientSignleText, ClientLib\"><property name=\"Option\" value=\"从右到左\"/>"
                + "<property name=\"TextColor\" value=\"Red\"/><property name=\"TextBackColor\" value=\"Black\"/><property name=\"TextFont\" value=\"DejaVu Sans, 20pt\"/>"
                + "<property name=\"textList\"><list><value>IIIIIIII</value></list></property>"
                + "<property name=\"StartTime\" value=\"09:29:00\"/><property name=\"EndTime\" value=\"09:30:01\"/></object>"
                + "<object type=\"ClientLib.text.ClientSignleText, ClientLib\"><property name=\"Option\" value=\"从右到左\"/>"
                + "<property name=\"TextColor\" value=\"Red\"/><property name=\"TextBackColor\" value=\"Black\"/><property name=\"TextFont\" value=\"DejaVu Sans, 20pt\"/>"
                + "<property name=\"textList\"><list><value>IIIIIIII</value></list></property>"
                + "<property name=\"StartTime\" value=\"09:30:02\"/><property name=\"EndTime\" value=\"23:59:59\"/></object></list></property></object>";
            // Starts the clock one second before the first item ends.
            var win = Player.Start(objects, "09:30:00");
            try
            {
                PictureBox box = Player.PanelOf(win).Controls.OfType<MyClientText>().Single().Controls.OfType<PictureBox>().Single();
                // A snapshot buffer the size of the box, reused for each capture.
                var shot = new Bitmap(box.Width, box.Height);
                int first = -1;
                // The second item, after a pause, scrolls as the first did.
                Assert.True(Player.Until(() => !box.Visible, 3000));
                Assert.True(Player.Until(() => box.Visible, 3000));
                // Captures until some red appears and keeps its leftmost column in first.
                Assert.True(Player.Until(() => { box.DrawToBitmap(shot, box.ClientRectangle); first = Red(shot); return first >= 0; }));
                // Every paint moves the text one step; the scroll thread makes many in this time.
                Player.Until(() => false, 600);
                box.DrawToBitmap(shot, box.ClientRectangle);
                // Right-to-left text moves left, so its leftmost red column must drop by 20 to 600
                // pixels within the 600 ms pumped above.
                Assert.InRange(first - Red(shot), 20, 600);
            }
            finally
            {
                Player.Close(win);
            }
        }

        /// <summary>
        /// Gives a back-and-forth item and then a left-to-right item to the same ScrollTextX on one
        /// box; the second item must not carry on the first one's reversing.
        /// </summary>
        [Fact]
        public void OneWayTextAfterABackAndForthOneKeepsItsDirection()
        {
            var form = new Form();
            // A 200x60 box is narrow enough that the text can cross it several times within 1.5 s.
            var box = new PictureBox { Size = new Size(200, 60) };
            form.Controls.Add(box);
            form.Show();
            var scroll = new ScrollTextX();
            try
            {
                foreach (string option in new[] { "左右来回", "从左到右" })
                {
                    // Both items use Speed 10, red "II" on black, and a 1:1 scale.
                    scroll.DrawString(new ClientSignleText { Option = option, Speed = 10, TextColor = Color.Red, TextBackColor = Color.Black,
                        TextFont = new Font("DejaVu Sans", 20), textList = new System.Collections.Generic.List<string> { "II" } }, box, new SizeF(1, 1));
                }
                var shot = new Bitmap(box.Width, box.Height);
                int last = -1;
                // Set once any snapshot shows the text further left than the previous one.
                bool back = false;
                // Left to right the text only moves right, and starts again at the left edge.
                Player.Until(() =>
                {
                    box.DrawToBitmap(shot, box.ClientRectangle);
                    int now = Red(shot);
                    // A step back counts only when both snapshots show red and the drop is under
                    // 100 px, so the jump back to the left edge after the text leaves the right
                    // side is not taken as reversing.
                    back |= now >= 0 && last >= 0 && now < last && now > last - 100;
                    last = now;
                    return false;
                }, 1500);
                // Left-to-right text must never have moved back in 1.5 s of snapshots.
                Assert.False(back);
            }
            finally
            {
                // The scrolling is stopped before the form that holds the box is closed.
                scroll.StopAny();
                form.Close();
            }
        }

        [Fact]
        public void ImageSetShowsTheImagesALinkedVideoNamesThenResumesItsSchedule()
        {
            AxWindowsMediaPlayer.PassLength = 600;
            // Red and blue images written to the player's Files folder.
            string red = Player.Image("set-red.png", Color.Red), blue = Player.Image("set-blue.png", Color.Blue);
            // The set shows red then blue all day and is linked through MediaCtrl to the group
            // video, which plays v1, v2 and v3; only v2 names an image, the blue one, in ImgFiles.
            string objects = Player.Schedule("a,00:00:00,23:59:59") + Player.Panel("a", 640, 360, "set", "video")
                + "<object id=\"set\" type=\"ClientLib.groupimg.MyClientGroupImage, ClientLib\"><property name=\"MediaCtrl\" ref=\"video\"/><property name=\"FList\"><list>"
                + "<object type=\"ClientLib.groupimg.ClientGroupImageFile, ClientLib\">" + AllDay + "<property name=\"ImgList\"><list>"
                + "<object type=\"ClientLib.groupimg.ClientListGroupImage, ClientLib\"><property name=\"FilePath\" value=\"" + red + "\"/><property name=\"Option\" value=\"直接显示\"/></object>"
                + "<object type=\"ClientLib.groupimg.ClientListGroupImage, ClientLib\"><property name=\"FilePath\" value=\"" + blue + "\"/><property name=\"Option\" value=\"直接显示\"/></object>"
                + "</list></property></object></list></property></object>"
                + "<object id=\"video\" type=\"ClientLib.groupmedia.MyClientGroupVideo, ClientLib\"><property name=\"FList\"><list>"
                + "<object type=\"ClientLib.groupmedia.ClientGroupMediaSwf, ClientLib\">" + AllDay + "<property name=\"GList\"><list>"
                + "<object type=\"ClientLib.groupmedia.ClientListGroupMediaSwf, ClientLib\"><property name=\"FilePath\" value=\"v1.mp4\"/></object>"
                + "<object type=\"ClientLib.groupmedia.ClientListGroupMediaSwf, ClientLib\"><property name=\"FilePath\" value=\"v2.mp4\"/><property name=\"ImgFiles\" value=\"" + blue + "\"/></object>"
                + "<object type=\"ClientLib.groupmedia.ClientListGroupMediaSwf, ClientLib\"><property name=\"FilePath\" value=\"v3.mp4\"/></object>"
                + "</list></property></object></list></property></object>";
            var win = Player.Start(objects, "09:30:00");
            try
            {
                PictureBox box = Player.PanelOf(win).Controls.OfType<MyClientGroupImage>().Single().Controls.OfType<PictureBox>().Single();
                // Red, blue, then red again: the set first runs its own list, shows blue while the
                // linked video names it, then resumes its schedule from red; each step may take up
                // to 5 s.
                Assert.True(Player.Until(() => Player.ColorOf(box.Image).ToArgb() == Color.Red.ToArgb()));
                Assert.True(Player.Until(() => Player.ColorOf(box.Image).ToArgb() == Color.Blue.ToArgb()));
                Assert.True(Player.Until(() => Player.ColorOf(box.Image).ToArgb() == Color.Red.ToArgb()));
            }
            finally
            {
                Player.Close(win);
                AxWindowsMediaPlayer.PassLength = 2000;
            }
        }

        [Fact]
        public void MixedGroupShowsTheImageForItsTimeThenTheVideoUntilItStops()
        {
            AxWindowsMediaPlayer.PassLength = 600;
            string red = Player.Image("muti-red.png", Color.Red);
            // The group shows the red image for a PlayTime of 1 and then plays m.mp4.
            string objects = Player.Schedule("a,00:00:00,23:59:59") + Player.Panel("a", 640, 360, "muti")
                + "<object id=\"muti\" type=\"ClientLib.muti.MyClientGroupMuti, ClientLib\"><property name=\"FList\"><list>"
                + "<object type=\"ClientLib.muti.ClientGroupMuti, ClientLib\">" + AllDay + "<property name=\"GList\"><list>"
                + "<object type=\"ClientLib.muti.ClientListGroupMuti, ClientLib\"><property name=\"FileType\" value=\"图片\"/><property name=\"FilePath\" value=\"" + red + "\"/><property name=\"PlayTime\" value=\"1\"/><property name=\"Option\" value=\"直接显示\"/></object>"
                + "<object type=\"ClientLib.muti.ClientListGroupMuti, ClientLib\"><property name=\"FileType\" value=\"视频\"/><property name=\"FilePath\" value=\"m.mp4\"/></object>"
                + "</list></property></object></list></property></object>";
            var win = Player.Start(objects, "09:30:00");
            try
            {
                var muti = Player.PanelOf(win).Controls.OfType<MyClientGroupMuti>().Single();
                // The group holds one image player and one media player, each with a single inner
                // control, and both are fetched once.
                PictureBox box = muti.Controls.OfType<MyImagePlayer>().Single().Controls.OfType<PictureBox>().Single();
                AxWindowsMediaPlayer player = muti.Controls.OfType<MyMediaPlayer>().Single().Controls.OfType<AxWindowsMediaPlayer>().Single();
                // At first only the image shows and the media player has no URL.
                Assert.True(Player.Until(() => Player.ColorOf(box.Image).ToArgb() == Color.Red.ToArgb() && player.URL == ""));
                // Within 2 s the video plays and the image is cleared, so only one of the two
                // shows at a time.
                Assert.True(Player.Until(() => player.URL.EndsWith("m.mp4") && box.Image == null, 2000));
                // After the video stops the group goes back to the image, with the player's URL
                // cleared again.
                Assert.True(Player.Until(() => Player.ColorOf(box.Image).ToArgb() == Color.Red.ToArgb() && player.URL == "", 2000));
            }
            finally
            {
                Player.Close(win);
                AxWindowsMediaPlayer.PassLength = 2000;
            }
        }

        [Fact]
        public void BackgroundImageIsThePanelsUntilThePanelStops()
        {
            string red = Player.Image("back-red.png", Color.Red);
            // a runs 10:00:00–10:00:02 and holds only the background object, and b follows with
            // nothing in it. Started at 10:00:01, a has one second left.
            string objects = Player.Schedule("a,10:00:00,10:00:02;b,10:00:02,10:00:09") + Player.Panel("a", 640, 360, "back") + Player.Panel("b", 640, 360)
                + "<object id=\"back\" type=\"ClientLib.objs.MyBackImg, ClientLib\"><property name=\"FilePath\" value=\"" + red + "\"/></object>";
            var win = Player.Start(objects, "10:00:01");
            try
            {
                var panel = Player.PanelOf(win);
                // The background object becomes the panel's BackgroundImage rather than a child
                // control, which is why the next line expects no controls.
                Assert.Equal(Color.Red.ToArgb(), Player.ColorOf(panel.BackgroundImage).ToArgb());
                Assert.Empty(panel.Controls);
                // Waits up to 3 s for b's panel to replace a's, then expects a's background to
                // have been cleared when a stopped.
                Assert.True(Player.Until(() => Player.PanelOf(win) != panel, 3000));
                Assert.Null(panel.BackgroundImage);
            }
            finally
            {
                Player.Close(win);
            }
        }
    }
}

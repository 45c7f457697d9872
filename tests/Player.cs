/*
 * Builds Spring.NET object XML for a player config, starts a ClientPreviewWin on it, and gives the
 * tests ways to wait for and look at what the player shows. Panel, Schedule and Video return XML
 * fragments that a test concatenates and hands to Start, which writes them to a file through
 * Config and calls showAnyControls with a start time and the window geometry. Until pumps the
 * WinForms message queue on the test thread, so the window's timers and queued work run while a
 * test polls. Tests call Close in a finally, and parallel runs are turned off for the assembly
 * because the tests share the player's static clock and Files folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ClientLib.wins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClientLib.Tests
{
    /// <summary>
    /// Starts the player as Program.Main does, on a config written for the test, and pumps its
    /// messages while a test waits.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// Wraps the fragments in an objects root and writes them to a new temp file named with a
        /// fresh GUID, so no two tests share a config.
        /// </summary>
        public static string Config(string objects)
        {
            string path = Path.Combine(Path.GetTempPath(), "clientlib-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<objects xmlns=\"http://www.springframework.net\">" + objects + "</objects>");
            return path;
        }

        /// <summary>A schedule object and one panel of the given design size holding the given refs.</summary>
        public static string Panel(string id, int w, int h, params string[] refs)
        {
            // Both PWidth/PHeight and RWidth/RHeight get the given size, and PlayFs gets the
            // panel's own id, which WindowTests reads back to tell which panel is on screen. Each
            // ref becomes a list entry naming another object id: Panel("a", 640, 360, "va") lists
            // the object va.
            return "<object id=\"" + id + "\" type=\"ClientLib.wins.MyClientPanel, ClientLib\">"
                + "<property name=\"PWidth\" value=\"" + w + "\"/><property name=\"PHeight\" value=\"" + h + "\"/>"
                + "<property name=\"RWidth\" value=\"" + w + "\"/><property name=\"RHeight\" value=\"" + h + "\"/>"
                + "<property name=\"PlayFs\" value=\"" + id + "\"/><property name=\"CtrlList\"><list>"
                + string.Concat(refs.Select(r => "<ref object=\"" + r + "\"/>")) + "</list></property></object>";
        }

        /// <summary>
        /// The entries string goes into allPanelConfig as it is; the tests write id,start,end
        /// triples joined by semicolons, e.g. "a,09:00:00,10:00:00;b,10:00:00,11:00:00".
        /// </summary>
        public static string Schedule(string entries, string bfFs = "循环")
        {
            return "<object id=\"AllMyPanelFormConfig\" type=\"ClientLib.objs.AllMyPanelForm, ClientLib\">"
                + "<property name=\"bfFs\" value=\"" + bfFs + "\"/><property name=\"allPanelConfig\" value=\"" + entries + "\"/></object>";
        }

        /// <summary>A MyClientVideo at the given place that plays the file all day.</summary>
        public static string Video(string id, string file, int x = 0, int y = 0, int w = 200, int h = 100)
        {
            // Location and Size are written as "x, y" and "w, h" strings; the single file runs
            // from 00:00:00 to 23:59:59 at volume 80, so it is due at any start time a test picks.
            return "<object id=\"" + id + "\" type=\"ClientLib.signlefile.MyClientVideo, ClientLib\">"
                + "<property name=\"Location\" value=\"" + x + ", " + y + "\"/><property name=\"Size\" value=\"" + w + ", " + h + "\"/>"
                + "<property name=\"FList\"><list><object type=\"ClientLib.signlefile.ClientSignleFiles, ClientLib\">"
                + "<property name=\"FilePath\" value=\"" + file + "\"/><property name=\"Volumn\" value=\"80\"/>"
                + "<property name=\"StartTime\" value=\"00:00:00\"/><property name=\"EndTime\" value=\"23:59:59\"/></object></list></property></object>";
        }

        /// <summary>
        /// The window is shown first, then showAnyControls gets the config path, the start time for
        /// the schedule clock, and the window's size and position.
        /// </summary>
        public static ClientPreviewWin Start(string objects, string start, int w = 640, int h = 360, int x = 0, int y = 0)
        {
            ClientPreviewWin win = new ClientPreviewWin();
            win.Show();
            win.showAnyControls(Config(objects), start, w, h, x, y);
            return win;
        }

        public static MyClientPanel PanelOf(ClientPreviewWin win)
        {
            // Returns the first panel among the window's direct controls, or null when none is
            // built, e.g. after a schedule that does not repeat has ended.
            return win.Controls.OfType<MyClientPanel>().FirstOrDefault();
        }

        /// <summary>Pumps messages until the condition holds or the time is up.</summary>
        public static bool Until(Func<bool> condition, int ms = 5000)
        {
            // Each pass pumps pending messages, checks, then sleeps 10 ms, so the default 5000 ms
            // allows about 500 checks. The last check after the deadline still counts a condition
            // that came true during the final sleep; a condition that is always false just pumps
            // messages for the whole time.
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return condition();
        }

        public static void Close(ClientPreviewWin win)
        {
            // A window that is already disposed is not closed again.
            if (!win.IsDisposed)
            {
                win.Close();
            }
            // Pumps 200 ms of messages after closing so the close and the stop work it queues run
            // before the next test starts.
            Until(() => false, 200);
        }

        /// <summary>A one-colour PNG in the player's Files/ folder.</summary>
        public static string Image(string name, System.Drawing.Color color)
        {
            using (var bmp = new System.Drawing.Bitmap(16, 16))
            {
                using (var g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.Clear(color);
                }
                // GetRealPath maps the bare name to the file the player will read; the folder is
                // created first, since a fresh run may not have one yet.
                string path = ClientLib.objs.ClientGlobalValues.GetRealPath(name, false);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            // The bare name is returned, because configs refer to files by that name.
            return name;
        }

        /// <summary>The colour in the middle of what an image shows, or Empty for none.</summary>
        public static System.Drawing.Color ColorOf(System.Drawing.Image image)
        {
            if (image == null)
            {
                return System.Drawing.Color.Empty;
            }
            var bmp = new System.Drawing.Bitmap(image);
            // For the 16x16 test images this reads pixel (8, 8) of a copy, which is the one colour
            // the image was cleared to.
            return bmp.GetPixel(bmp.Width / 2, bmp.Height / 2);
        }

        /// <summary>The schedule clock's time of day, offset by the given seconds.</summary>
        public static string At(int seconds)
        {
            // 24-hour HH:mm:ss is the form the schedules use, e.g. At(5) at 09:30:00 gives
            // "09:30:05".
            return DateTime.Now.AddSeconds(seconds).ToString("HH:mm:ss");
        }
    }
}

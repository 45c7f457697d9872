using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace ClientLib.objs
{
    /// <summary>
    /// Player-wide values: the schedule clock, the volume percentage, the emergency flag, the
    /// player's file folders, and the log.
    /// </summary>
    public static class ClientGlobalValues
    {
        //计划时钟相对于系统时钟的秒数
        public static double sec;
        //音量百分比
        public static double VolumPer = 100;
        //是否正在紧急插播
        public static bool isHasEmerg;

        private static readonly object logLock = new object();

        /// <summary>
        /// The schedule clock: the time of day on 1970-01-01, shifted by sec.
        /// </summary>
        public static DateTime GetCurTime()
        {
            return DateTime.Parse("1970-01-01 " + DateTime.Now.ToString("HH:mm:ss")).AddSeconds(sec);
        }

        /// <summary>
        /// PlayTime text ("HH:mm:ss", or whole seconds) in milliseconds; 0 or less means the file
        /// plays to its natural end.
        /// </summary>
        public static double GetTimesFromStr(string str)
        {
            double seconds;
            TimeSpan ts;
            if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                return seconds * 1000;
            }
            if (TimeSpan.TryParse(str, CultureInfo.InvariantCulture, out ts))
            {
                return ts.TotalMilliseconds;
            }
            return 0;
        }

        /// <summary>
        /// A file of the player's Files/ folder; emergency content lies in EmergFiles/.
        /// </summary>
        public static string GetRealPath(string path, bool isEmerg)
        {
            return Application.StartupPath + (isEmerg ? "/EmergFiles/" : "/Files/") + path;
        }

        /// <summary>
        /// Loads an image without keeping its file open.
        /// </summary>
        public static Image GetImageFromFile(string path)
        {
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
        }

        public static Bitmap GetBitmapFromFile(string path)
        {
            return new Bitmap(GetImageFromFile(path));
        }

        /// <summary>
        /// Shows Files/waitback.jpg behind a control that waits for its start time.
        /// </summary>
        public static void SetWaitBackImage(Control c)
        {
            SetBackImage(c, "waitback.jpg");
        }

        /// <summary>
        /// Shows Files/stopback.jpg behind a control that has stopped.
        /// </summary>
        public static void SetStopBackImage(Control c)
        {
            SetBackImage(c, "stopback.jpg");
        }

        private static void SetBackImage(Control c, string name)
        {
            try
            {
                c.BackgroundImageLayout = ImageLayout.Stretch;
                c.BackgroundImage = GetImageFromFile(GetRealPath(name, false));
            }
            catch (Exception ex)
            {
                AddLog("加载背景图" + name + "时出错:" + ex.Message, "warn");
            }
        }

        /// <summary>
        /// The stored URL is percent-encoded; a plain URL comes back unchanged.
        /// </summary>
        public static string DecodeString(string str)
        {
            return Uri.UnescapeDataString(str);
        }

        /// <summary>
        /// Appends a line to ClientLib.log beside the player.
        /// </summary>
        public static void AddLog(string msg, string level)
        {
            lock (logLock)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "ClientLib.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] " + msg + Environment.NewLine);
            }
        }

        /// <summary>
        /// The player runs unattended, so an error goes to the log rather than to a dialog.
        /// </summary>
        public static void ShowErrorMsg(string msg)
        {
            AddLog(msg, "error");
        }
    }
}

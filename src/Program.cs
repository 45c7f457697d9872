using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ClientLib.wins;

namespace ClientLib
{
    /// <summary>
    /// Starts the player: ClientLib config.xml [HH:mm:ss [width height [x y]]] [--preview].
    /// The start time defaults to now and the size to the primary screen; a width and height of
    /// -9999 -9999 start emergency mode, and --preview opens the preview at 0,0.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] argv)
        {
            List<string> args = new List<string>(argv);
            bool preview = args.Remove("--preview");
            if (args.Count == 0)
            {
                Console.Error.WriteLine("usage: ClientLib config.xml [HH:mm:ss [width height [x y]]] [--preview]");
                Environment.Exit(2);
            }
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            string config = System.IO.Path.GetFullPath(args[0]);
            string start = args.Count > 1 ? args[1] : DateTime.Now.ToString("HH:mm:ss");
            int width = args.Count > 3 ? int.Parse(args[2]) : screen.Width;
            int height = args.Count > 3 ? int.Parse(args[3]) : screen.Height;
            int x = args.Count > 5 ? int.Parse(args[4]) : 0;
            int y = args.Count > 5 ? int.Parse(args[5]) : 0;

            ClientPreviewWin win = new ClientPreviewWin();
            // Shown first, so the controls get their handles here and the threads that start them
            // can marshal onto this one.
            win.Show();
            if (preview)
            {
                win.ShowCtrols(config, start, width, height);
            }
            else
            {
                Console.WriteLine(win.showAnyControls(config, start, width, height, x, y));
            }
            Application.Run(win);
        }
    }
}

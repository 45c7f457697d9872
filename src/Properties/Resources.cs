using System.Drawing;

namespace ClientLib.Properties
{
    /// <summary>
    /// The art the controls name: the download flag and the browser's back and forward buttons.
    /// None of it ships, so each is a blank placeholder of the size its control shows.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap _006
        {
            get { return new Bitmap(47, 43); }
        }

        internal static Bitmap back
        {
            get { return new Bitmap(34, 34); }
        }

        internal static Bitmap forward
        {
            get { return new Bitmap(34, 34); }
        }
    }
}

/*
 * Event arguments carrying one string of image files, and the handler delegate that receives them
 * with a sender.
 */
using System;

namespace ClientLib.groupmedia
{
    public delegate void GroupImageMediaEventsHandler(object s, GroupImageMediaEventArgs imgargs);
    public class GroupImageMediaEventArgs : EventArgs
    {
        public string imgFiles;
        public GroupImageMediaEventArgs(string imgFiles)
        {
            this.imgFiles = imgFiles;
        }
    }
}

/*
 * Plays one media file at a time for a group item through an embedded Windows Media Player
 * control, and every player call runs on the UI thread. PlayDet moves itself to that thread,
 * stores the item in cex, sets looping from useLoop and stops the current file. It then starts a
 * background thread whose PlayAnyFile moves back to the UI thread to set the URL and volume.
 * StopDet and PauseDet abort that thread and stop the player, and the end of a file reaches the
 * owner through the playStoped callback. Once StopDet releases the player, MyPlayer is null and
 * every later public method here does nothing.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;
using AxWMPLib;
using ClientLib.objs;
using System.Threading;

namespace ClientLib.muti
{
    public partial class MyMediaPlayer : GroupMutiControl
    {
        /// <summary>
        /// Called with an empty string from MyPlayer_PlayStateChange each time the player reports
        /// the end of a file; it is null when the parameterless constructor was used.
        /// </summary>
        private PlayStoped playStoped;
        /// <summary>
        /// Item being played. PlayDet casts its argument to this type, so any other object throws
        /// InvalidCastException there.
        /// </summary>
        private ClientListGroupMuti cex;
        /// <summary>
        /// Read only when PlayDet runs, so changing it affects the next file, not the one already
        /// playing.
        /// </summary>
        public bool useLoop;

        /// <summary>
        /// Thread started by the last PlayDet and aborted by the next PlayDet, StopDet or PauseDet.
        /// Before the first PlayDet it is null, and the empty catch around Abort absorbs that.
        /// </summary>
        private Thread thp;

        public MyMediaPlayer()
        {
            InitializeComponent();
            Padding = new Padding(0);
            Dock = DockStyle.Fill;
            MyPlayer.uiMode = "none";
            MyPlayer.Dock = DockStyle.Fill;
            MyPlayer.UseWaitCursor = true;
            MyPlayer.settings.enableErrorDialogs = true;
            MyPlayer.enableContextMenu = false;
            MyPlayer.Padding = new Padding(0);
            MyPlayer.stretchToFit = true;
            Enabled = false;
            // Looping starts off, and PlayDet sets it again for every file.
            MyPlayer.settings.setMode("loop", false);
            MyPlayer.PlayStateChange += MyPlayer_PlayStateChange;
            MyPlayer.MouseDownEvent += MySPlayer_MouseDownEvent;
        }
        public MyMediaPlayer(int width, int height, PlayStoped playStoped)
            : this()
        {
            Width = width;
            Height = height;
            this.playStoped = playStoped;

        }
        public void PlayDet(object obj)
        {
            if (MyPlayer != null)
            {
                if (MyPlayer.InvokeRequired)
                {
                    // Re-enters PlayDet on the UI thread with the same argument and returns, so
                    // the code below always runs on that thread.
                    MyPlayer.Invoke(new InvokeAnyMethod(PlayDet), new[] { obj });
                    return;
                }
                try
                {
                    thp.Abort();
                }
                catch (Exception) { }

                cex = (ClientListGroupMuti)obj;
                Visible = true;
                MyPlayer.Dock = DockStyle.Fill;
                MyPlayer.Visible = true;
                BringToFront();
                if (useLoop)
                {
                    MyPlayer.settings.setMode("loop", true);
                }
                else
                {
                    MyPlayer.settings.setMode("loop", false);
                    // Without looping the file plays once, so state 8 fires at its end and
                    // playStoped is called.
                    MyPlayer.settings.playCount = 1;
                }

                try
                {
                    // Stops the previous file before the thread sets a new URL; failures here are
                    // ignored.
                    MyPlayer.Ctlcontrols.stop();
                }
                catch (Exception) { }
                thp = new Thread(PlayAnyFile);
                thp.IsBackground = true;
                thp.Start();
            }
        }
        public void PlayAnyFile()
        {
            if (MyPlayer.InvokeRequired)
            {
                MyPlayer.Invoke(new InvokeAnyMethodNopr(PlayAnyFile));
                return;
            }
            // Setting URL loads the file, and with the player's autoStart setting left on it also
            // starts playing.
            MyPlayer.URL = ClientGlobalValues.GetRealPath(cex.FilePath, isEmerg);
            // The volume is the item's volume scaled by a global percentage: Volumn 80 with
            // VolumPer 50 gives (int)(80 * 0.5) = 40.
            MyPlayer.settings.volume = (int)(cex.Volumn * (ClientGlobalValues.VolumPer * .01));
            // While an emergency is active, controls not flagged isEmerg are muted. Mute is not
            // cleared here, only by OpenVoilum(null).
            if (ClientGlobalValues.isHasEmerg && !isEmerg)
            {
                MyPlayer.settings.mute = true;
            }
        }


        public void StopDet(object obj)
        {
            if (MyPlayer != null)
            {
                if (InvokeRequired)
                {
                    Invoke(new InvokeAnyMethod(StopDet), new[] { obj });
                    return;
                }
                try
                {
                    thp.Abort();
                }
                catch (Exception) { }
                MyPlayer.Ctlcontrols.stop();
                MyPlayer.URL = null;
                // Once the player is disposed and set to null it cannot be used again, and later
                // calls return at the null check.
                if (IsUseVisible)
                {
                    Controls.Remove(MyPlayer);
                    MyPlayer.Dispose();
                    MyPlayer = null;
                }
                if (IsUseStopBack)
                {
                    Visible = false;
                }
            }
        }

        public void PauseDet(object obj)
        {
            if (MyPlayer != null)
            {
                if (InvokeRequired)
                {
                    Invoke(new InvokeAnyMethod(PauseDet), new[] { obj });
                    return;
                }
                try
                {
                    thp.Abort();
                }
                catch (Exception) { }
                MyPlayer.Ctlcontrols.stop();
                MyPlayer.URL = null;
                // The player is kept here, unlike in StopDet, so a later PlayDet can reuse it.
                if (IsUseVisible || IsUseStopBack)
                {
                    Visible = false;
                }
            }
        }

        private void MyPlayer_PlayStateChange(object s, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            switch (e.newState)
            {
                // 8 is the WMP media-ended play state; the other listed states do nothing.
                case 8:
                    if (playStoped != null)
                    {
                        playStoped("");
                    }
                    break;
                case 3:
                    break;
                case 7:

                    break;
                case 9://状态改变

                    break;
                case 10:

                    break;
            }
        }

        private void MySPlayer_MouseDownEvent(object s, AxWMPLib._WMPOCXEvents_MouseDownEvent e)
        {

        }
        #region 声音的操作

        /// <summary>
        /// 关闭声音
        /// </summary>
        /// <param name="s"></param>
        public override void CloseVoilum(object s)
        {
            if (MyPlayer != null)
            {
                if (InvokeRequired)
                {
                    Invoke(new InvokeAnyMethod(CloseVoilum), new[] { s });
                    return;
                }
                // Only mute changes and the volume stays, so OpenVoilum(null) brings back the
                // previous level.
                MyPlayer.settings.mute = true;
            }
        }
        /// <summary>
        /// 打开声音
        /// </summary>
        /// <param name="s"></param>
        public override void OpenVoilum(object s)
        {
            if (MyPlayer != null)
            {
                if (InvokeRequired)
                {
                    Invoke(new InvokeAnyMethod(OpenVoilum), new[] { s });
                    return;
                }
                if (s == null)
                {
                    MyPlayer.settings.mute = false;
                    return;
                }
                // cex is null until PlayDet has run.
                if (cex != null)
                {
                    MyPlayer.settings.volume = (int)(cex.Volumn * (ClientGlobalValues.VolumPer * .01));
                }
            }
        }

        #endregion
    }
}

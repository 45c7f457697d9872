/*
 * Plays a single file in an embedded Windows Media Player control set to loop, and each public
 * method first moves itself to the UI thread. Play stores the item in cex and sets the URL, loop
 * mode and volume. Pause and StopPlay stop playback and clear the URL, and the inherited IsUse
 * flags decide whether the control is hidden, gets a stop-background image or loses its player.
 * The volume methods mute the player or rescale its volume from cex.
 */
using System.Drawing;
using System.Windows.Forms;
using ClientLib.objs;

namespace ClientLib.signlefile
{
    public partial class MyClientVideo : ClientSignleControls
    {
        /// <summary>
        /// Set by Play and read by OpenVoilum. Play casts its argument, so it must be a
        /// ClientSignleFiles.
        /// </summary>
        private ClientSignleFiles cex;

        public MyClientVideo()
        {
            InitializeComponent();

            MySPlayer.uiMode = "none";
            MySPlayer.Dock = DockStyle.Fill;
            MySPlayer.PlayStateChange += MySPlayer_PlayStateChange;
            MySPlayer.UseWaitCursor = true;
            // Player errors show no dialog boxes.
            MySPlayer.settings.enableErrorDialogs = false;
            MySPlayer.enableContextMenu = false;
            MySPlayer.Padding = new Padding(0);
            MySPlayer.stretchToFit = true;
            this.Enabled = false;
            MySPlayer.MouseDownEvent += MySPlayer_MouseDownEvent;
            // The first look follows the inherited flags: with IsUseVisible a wait background is
            // drawn, or else the control starts hidden when IsUseCtrlVisible is set.
            if (IsUseVisible)
            {
                if (IsUseWaitBack)
                {
                    ClientGlobalValues.SetWaitBackImage(this);
                }
                else if (IsUseCtrlVisible)
                {
                    Visible = false;
                }
            }
        }

        public override void StopPlay(object obj)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    Invoke(new InvokeAnyMethod(StopPlay), new[] { obj });
                    return;
                }
                // Black shows behind the player while it is stopped, and Play sets bgColor back.
                BackColor = Color.Black;
                MySPlayer.Ctlcontrols.stop();
                // t_time is only stopped here; nothing in this class starts it.
                t_time.Stop();
                MySPlayer.URL = null;
                if (IsUseVisible)
                {
                    // With IsUseVisible the player is removed and released, so every later call on
                    // this control skips its body through the null checks and the control cannot
                    // play again.
                    Controls.Remove(MySPlayer);
                    MySPlayer.Dispose();
                    MySPlayer = null;
                }
                if (IsUseStopBack)
                {
                    ClientGlobalValues.SetStopBackImage(this);
                }
                else if (IsUseCtrlVisible)
                {
                    Visible = false;
                }
            }
        }

        public override void Pause(object obj)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    Invoke(new InvokeAnyMethod(Pause), new[] { obj });
                    return;
                }
                BackColor = Color.Black;
                MySPlayer.Ctlcontrols.stop();
                // Clearing the URL means a later Play loads the file again from the start.
                MySPlayer.URL = null;
                if (IsUseVisible)
                {
                    if (IsUseStopBack)
                    {
                        ClientGlobalValues.SetStopBackImage(this);
                    }
                    else
                    {
                        BackgroundImage = null;
                        if (IsUseCtrlVisible)
                        {
                            Visible = false;
                        }
                    }
                    // The player stays in Controls and is only hidden. The ready state (10) in
                    // MySPlayer_PlayStateChange shows it again after the next Play.
                    MySPlayer.Visible = false;
                }
            }
        }

        public override void Play(object obj)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    Invoke(new InvokeAnyMethod(Play), new[] { obj });
                    return;
                }
                BackColor = bgColor;
                cex = (ClientSignleFiles)obj;
                Visible = true;
                MySPlayer.Dock = DockStyle.Fill;
                MySPlayer.fullScreen = false;
                MySPlayer.stretchToFit = true;
                // isEmerg decides how the path resolves. The URL is set before loop mode and
                // volume, which then apply to this file.
                MySPlayer.URL = ClientGlobalValues.GetRealPath(cex.FilePath, isEmerg);
                MySPlayer.stretchToFit = true;
                MySPlayer.fullScreen = false;
                // Loop mode is set on every Play, so files repeat until Pause or StopPlay.
                MySPlayer.settings.setMode("loop", true);
                // Volumn 80 with VolumPer 50 gives (int)(80 * 0.5) = 40.
                MySPlayer.settings.volume = (int)(cex.Volumn * (ClientGlobalValues.VolumPer * .01));
                // While an emergency is active, controls not flagged isEmerg start muted and stay
                // so until OpenVoilum(null).
                if (ClientGlobalValues.isHasEmerg && !isEmerg)
                {
                    MySPlayer.settings.mute = true;
                }
            }
        }

        private void MySPlayer_PlayStateChange(object s, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            switch (e.newState)
            {
                // 10 is the WMP ready state. Showing the player here undoes the hiding done by
                // Pause, and states 1 and 7 do nothing.
                case 10:
                    MySPlayer.Dock = DockStyle.Fill;
                    MySPlayer.Visible = true;
                    break;
                case 1://停止播放
                    break;
                case 7:
                    break;
            }
        }

        private void MySPlayer_MouseDownEvent(object s, AxWMPLib._WMPOCXEvents_MouseDownEvent e)
        {

        }

        public override void CloseVoilum(object s)
        {
            if (MySPlayer != null)
            {
                if (MySPlayer.InvokeRequired)
                {
                    MySPlayer.Invoke(new InvokeAnyMethod(CloseVoilum), new[] { s });
                    return;
                }
                // The volume stays as it was, so OpenVoilum(null) returns to the same level.
                MySPlayer.settings.mute = true;
            }
        }

        public override void OpenVoilum(object s)
        {
            if (MySPlayer != null)
            {
                if (MySPlayer.InvokeRequired)
                {
                    MySPlayer.Invoke(new InvokeAnyMethod(OpenVoilum), new[] { s });
                    return;
                }
                // A null argument only unmutes and keeps the current volume; any other argument
                // recomputes the volume from cex, once Play has set it, and leaves mute unchanged.
                if (s == null)
                {
                    MySPlayer.settings.mute = false;
                    return;
                }
                if (cex != null)
                {
                    MySPlayer.settings.volume = (int)(cex.Volumn * (ClientGlobalValues.VolumPer * .01));
                }
            }
        }
    }
}

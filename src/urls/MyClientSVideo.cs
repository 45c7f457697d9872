/*
 * Shows one URL-based stream in an embedded Windows Media Player. Play casts its argument to
 * ClientSignleUrl, decodes the URL and sets it along with the scaled volume. StopPlay and Pause
 * clear the URL, and the mute methods adjust the sound. Each public method first marshals to the
 * UI thread and returns without effect once the player has been disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxWMPLib;
using ClientLib.objs;
using ClientLib.wins;

namespace ClientLib.urls
{
    public class MyClientSVideo : ClientUrlsControl
    {
        private IContainer components;
        private AxWindowsMediaPlayer MySPlayer;
        private ClientSignleUrl cex;
        /// <summary>
        /// The control is not disabled here, and a mouse-down on the player opens the TmWin dialog.
        /// </summary>
        public MyClientSVideo( )
        {
            InitializeComponent();

            MySPlayer.uiMode = "none";


            MySPlayer.Dock = DockStyle.Fill;

            MySPlayer.PlayStateChange   += MySPlayer_PlayStateChange;
            MySPlayer.UseWaitCursor      = true;
            MySPlayer.settings.enableErrorDialogs = false;
            MySPlayer.settings.enableErrorDialogs = false;
            MySPlayer.enableContextMenu = false;
            MySPlayer.Padding           = new Padding(0);
            MySPlayer.stretchToFit      = true;
            MySPlayer.MouseDownEvent    += MySPlayer_MouseDownEvent;

            if (IsUseVisible)
            {

                if (IsUseWaitBack)
                {
                    ClientGlobalValues.SetWaitBackImage(this);
                }
                else if (IsUseCtrlVisible)
                    Visible = false;
            }
        }

        /// <summary>
        /// With IsUseVisible set, the player is removed, disposed and nulled, so later calls, Play
        /// included, do nothing; otherwise Play can reuse it.
        /// </summary>
        public override void StopPlay(object obj)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    var d = new InvokeAnyMethod(StopPlay);
                    Invoke(d, new object[] {obj});
                    return;
                }
                
               

                BackColor = Color.Black;
                t_time.Stop();
                MySPlayer.Ctlcontrols.stop();
                MySPlayer.URL = null;

                if (IsUseVisible)
                {
                    Controls.Remove(MySPlayer);
                    MySPlayer.Dispose();
                    MySPlayer = null;
                }

                if (IsUseStopBack)
                {
                    ClientGlobalValues.SetStopBackImage(this);
                }
                else if (IsUseCtrlVisible)
                    Visible = false;
            }
        }

        /// <summary>
        /// Keeps the player but stops it, clears its URL and hides it; a later Play sets the URL
        /// again.
        /// </summary>
        public override void Pause(object obj)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    var d = new InvokeAnyMethod(Pause);
                    Invoke(d, new object[] {obj});
                    return;
                }
                
                BackColor = Color.Black;
                MySPlayer.Ctlcontrols.stop();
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
                            Visible = false;
                    }
                    MySPlayer.Visible = false;
                }
            }
        }

        /// <summary>
        /// Casts obj to ClientSignleUrl without a check; the stored cex is what OpenVoilum later
        /// uses to reapply the volume.
        /// </summary>
        public override void Play(object obj)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    var d = new InvokeAnyMethod(Play);
                    Invoke(d, new object[] {obj});
                    return;
                }
                
                BackColor = bgColor;

                cex       = ( ClientSignleUrl ) obj;

                Visible = true;
                MySPlayer.Dock    = DockStyle.Fill;
                MySPlayer.Visible = true;
                // The stored URL goes through DecodeString before it is handed to the player.
                MySPlayer.URL = ClientGlobalValues.DecodeString(cex.Url);
                // The volume is cex.Volumn scaled by VolumPer percent and truncated; for example,
                // 60 at 50 percent gives 30.
                MySPlayer.settings.volume = (int)(cex.Volumn * (ClientGlobalValues.VolumPer * 0.01));
                // During an emergency, a non-emergency stream is muted; only OpenVoilum(null)
                // clears mute again.
                if (ClientGlobalValues.isHasEmerg)
                    if (!isEmerg)
                        MySPlayer.settings.mute = true;
            }
        }

        /// <summary>
        /// Only the ready state 10 is acted on, re-docking and showing the player; state 7 is
        /// listed but ignored.
        /// </summary>
        private void MySPlayer_PlayStateChange(object s,
                                               AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            switch (e.newState)
            {
                case 10:
                    MySPlayer.Dock = DockStyle.Fill;
                    MySPlayer.Visible = true;
                    break;

                case 7:
                    break;
            }
        }

       /// <summary>
       /// Each mouse-down opens a modal TmWin dialog, blocking the UI thread until it closes, and
       /// disposes it afterwards.
       /// </summary>
       private void MySPlayer_MouseDownEvent(object s,
                                             AxWMPLib._WMPOCXEvents_MouseDownEvent e)
        {
            using (var tmw = new TmWin())
            {
                tmw.ShowDialog();
            }
        }

       public override void CloseVoilum(object s)
       {
           if (MySPlayer != null)
           {
               if (InvokeRequired)
               {
                   var d = new InvokeAnyMethod(CloseVoilum);
                   Invoke(d, new object[] { s });
               }
               else
                   MySPlayer.settings.mute = true;
           }
       }
       /// <summary>
       /// A null argument unmutes. Any other value keeps the mute state and reapplies the volume of
       /// the last stream given to Play.
       /// </summary>
       public override void OpenVoilum(Object s)
       {
           if (MySPlayer != null)
           {
               if (InvokeRequired)
               {
                   var d = new InvokeAnyMethod(OpenVoilum);
                   Invoke(d, new object[] { s });
               }
               else
               {
                   if (s == null)
                   {
                       MySPlayer.settings.mute = false;
                   }
                   else if (cex != null)
                   {
                       MySPlayer.settings.volume = (int)(cex.Volumn *
                                                         (ClientGlobalValues.VolumPer * 0.01));

                   }
               }
           }
       }

        /// <summary>
        /// Only the components container is disposed here; the player, as a child control, is
        /// handled by base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: the player is created from its stored ActiveX state, enabled and docked
        /// to fill the control.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MyClientSVideo));
            this.MySPlayer = new AxWindowsMediaPlayer();
            ((ISupportInitialize) (this.MySPlayer)).BeginInit();
            this.SuspendLayout();
            // 
            // MySPlayer
            // 
            this.MySPlayer.Dock = DockStyle.Fill;
            this.MySPlayer.Enabled = true;
            this.MySPlayer.Location = new Point(0, 0);
            this.MySPlayer.Name = "MySPlayer";
            this.MySPlayer.OcxState = ((AxHost.State) (resources.GetObject("MySPlayer.OcxState")));
            this.MySPlayer.Size = new Size(150, 150);
            this.MySPlayer.TabIndex = 2;
            // 
            // MyClientSVideo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.MySPlayer);
            this.Name = "MyClientSVideo";
            ((ISupportInitialize) (this.MySPlayer)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

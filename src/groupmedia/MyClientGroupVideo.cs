/*
 * Plays a list of media items in turn in an embedded Windows Media Player, giving each item a set
 * number of passes. Play takes the list and resets the counters. PlayList then picks the next item
 * and starts one of two runs: an untimed run, where the player loops natively and the media-ended
 * event moves on, or a timed run, where the one-shot g_timer restarts the clip each pass.
 * PlayList, PlayStoped and DetTheTimeOut share cur_cs, all_cs, list_index and detFile, and all of
 * them marshal to the UI thread before touching the player.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using ClientLib.objs;
using ClientLib.urls;
using Timer = System.Timers.Timer;

namespace ClientLib.groupmedia
{
    public class MyClientGroupVideo : GroupMediaSwfControl
    {
        /// <summary>
        /// all_cs is the pass count of the current item and cur_cs the passes done; PlayList
        /// advances only when the two are equal.
        /// </summary>
        private int all_cs = 1;
        private Timer g_timer;
        private List<ClientListGroupMediaSwf> gList;
        private ClientListGroupMediaSwf detFile;
        private int cur_cs;
        private int list_index;
        /// <summary>
        /// isUseStop decides what the media-ended event does: true (untimed run) advances the list,
        /// false (timed run) replays the clip to fill its slot.
        /// </summary>
        private bool isUseStop;
        /// <summary>
        /// playSt is the slot for one pass, used as the timer interval in milliseconds; zero or
        /// less selects the untimed run.
        /// </summary>
        private double playSt;
        /// <summary>
        /// thp only carries the call into PlayAnyFile or PlayAnyFileT, which marshal straight back
        /// to the UI thread. It is aborted before each item and on stop or pause.
        /// </summary>
        private Thread thp;
        private IContainer components;
        private AxWMPLib.AxWindowsMediaPlayer MySPlayer;

        public MyClientGroupVideo()
        {
            InitializeComponent();

            MySPlayer.uiMode = "none";

            MySPlayer.Dock = DockStyle.Fill;
            MySPlayer.PlayStateChange += MySPlayer_PlayStateChange;
            MySPlayer.UseWaitCursor = true;
            MySPlayer.settings.enableErrorDialogs = false;
            MySPlayer.enableContextMenu = false;
            MySPlayer.Padding = new Padding(0);
            MySPlayer.stretchToFit = true;
            Enabled = false;
            MySPlayer.MouseDownEvent += MySPlayer_MouseDownEvent;

            // AutoReset false makes each Start fire Elapsed once, so every pass re-arms the timer.
            // Elapsed is raised on a pool thread, hence the Invoke in DetTheTimeOut.
            g_timer = new Timer();
            g_timer.Elapsed += DetTheTimeOut;
            g_timer.AutoReset = false;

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
        /// With IsUseVisible set this is final: the player is removed, disposed and nulled, after
        /// which StopPlay, Pause, Play and the volume methods see a null player and do nothing.
        /// Without IsUseVisible, Play can start again.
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

                try
                {
                    StopExcutePlayImage();
                }
                catch (Exception)
                {
                }
                try
                {
                    thp.Abort();
                }
                catch (Exception)
                {
                }
                BackColor = Color.Black;
                g_timer.Stop();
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
        /// Unlike StopPlay, the player is kept and only hidden, and t_time is not stopped. The
        /// counters need no saving, since the next Play restarts the list at index 0.
        /// </summary>
        public override void Pause(object obj)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    var d = new InvokeAnyMethod(Pause);
                    Invoke(d, new object[] { obj });
                    return;
                }

                try
                {
                    StopExcutePlayImage();
                }
                catch (Exception)
                {
                }
                try
                {
                    thp.Abort();
                }
                catch (Exception)
                {
                }
                BackColor = Color.Black;
                g_timer.Stop();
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

        public override void Play(object obj)
        {
            if (MySPlayer != null)
            {
                if (MySPlayer.InvokeRequired)
                {
                    var d = new InvokeAnyMethod(Play);
                    MySPlayer.Invoke(d, new object[] {obj});
                    return;
                }
                BackColor = bgColor;
                g_timer.Stop();

                // An obj of another type throws InvalidCastException; a null obj throws
                // NullReferenceException at cg.GList.
                var cg = (ClientGroupMediaSwf) obj;
                gList = cg.GList;

                // cur_cs 0 and all_cs 1 are unequal, so the first PlayList call does not advance
                // and plays the item at index 0.
                cur_cs = 0;
                all_cs = 1;
                list_index = 0;
                Visible = true;
                MySPlayer.Dock = DockStyle.Fill;
                MySPlayer.Visible = true;
                PlayList("");
            }
        }

        private void PlayList(Object obj)
        {
            if (MySPlayer.InvokeRequired)
            {
                var d = new InvokeAnyMethod(PlayList);
                MySPlayer.Invoke(d, new object[] {obj});
                return;
            }

            try
            {
                thp.Abort();
            }
            catch (Exception)
            {
            }
            // The index moves on only after all passes are done. For example, when an untimed item
            // ends, PlayStoped sets cur_cs to all_cs, so the index steps from 2 to 3.
            if (all_cs.Equals(cur_cs))
                list_index++;
            if (gList != null)
            {
                if (list_index >= gList.Count)
                {
                    cur_cs = 0;
                    all_cs = 1;
                    list_index = 0;
                    g_timer.Stop();
                }
                // Random mode replaces the index with one in [0, Count), so an item can repeat
                // back to back; on an empty list Next(0, 0) gives 0.
                if (isSj)
                {
                    var d = new Random();
                    list_index = d.Next(0, gList.Count);
                }

                if (list_index < gList.Count)
                {
                    cur_cs = 0;
                    detFile = gList[list_index];
                    try
                    {
                        // PlayCount is handed to the player as its native loop count in the
                        // untimed branch; a count below one plays once.
                        all_cs = Math.Max(detFile.PlayCount, 1);
                    }
                    catch (Exception)
                    {
                        all_cs = 1;
                    }
                    // A parsed slot of zero or less selects the untimed branch; anything above it
                    // selects the timed one.
                    playSt = ClientGlobalValues.GetTimesFromStr(detFile.PlayTime);
                    if (playSt <= 0)
                    {
                        isUseStop = false;
                        try
                        {
                            // Any exception from excutePlayImage is swallowed so the clip still
                            // starts.
                            excutePlayImage(detFile.ImgFiles);
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            MySPlayer.settings.playCount = all_cs;
                            thp = new Thread(PlayAnyFile);
                            thp.IsBackground = true;
                            thp.Start();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        isUseStop = false;
                        try
                        {
                            try
                            {
                                excutePlayImage(detFile.ImgFiles);
                            }
                            catch (Exception)
                            {
                            }
                            // The player plays once per pass and g_timer drives the passes, so an
                            // item lasts all_cs times playSt. For example, PlayCount 3 with a 5000
                            // ms slot shows it for 15 seconds.
                            MySPlayer.settings.playCount = 1;
                            thp = new Thread(PlayAnyFileT);
                            thp.IsBackground = true;
                            thp.Start();
                        }
                        catch (Exception)
                        {
                            Console.WriteLine(@"");
                        }
                    }
                }
                else
                {
                    // This runs only on an empty list (index 0 is not less than Count 0), which
                    // then plays nothing.
                    cur_cs = 0;
                    all_cs = 1;
                    list_index = 0;
                    isUseStop = false;
                    g_timer.Stop();
                    if (gList.Count > 0)
                    {
                        PlayList("x");
                    }
                }
            }
        }

        /// <summary>
        /// Untimed start: isUseStop true makes the media-ended event advance the list, and the
        /// player repeats the clip settings.playCount times by itself.
        /// </summary>
        public void PlayAnyFile()
        {
            if (MySPlayer.InvokeRequired)
            {
                var d = new InvokeAnyMethodNopr(PlayAnyFile);
                MySPlayer.Invoke(d, null);
                return;
            }

            isUseStop = true;
            // The item volume is scaled by the global percentage and truncated: Volumn 80 with
            // VolumPer 50 gives 80 * 0.5 = 40.
            MySPlayer.settings.volume = (int)(detFile.Volumn *
                                              (ClientGlobalValues.VolumPer*0.01));
            MySPlayer.URL = ClientGlobalValues.GetRealPath(detFile.FilePath, isEmerg);
            MySPlayer.Ctlcontrols.play();

            // While an emergency is active, a control not playing emergency content is muted; in
            // this class only OpenVoilum(null) unmutes it.
            if (ClientGlobalValues.isHasEmerg)
                if (!isEmerg)
                    MySPlayer.settings.mute = true;
        }

        /// <summary>
        /// Timed start: isUseStop false makes a media end replay the clip instead of advancing, and
        /// g_timer is armed for the first pass.
        /// </summary>
        public void PlayAnyFileT()
        {
            if (MySPlayer.InvokeRequired)
            {
                var d = new InvokeAnyMethodNopr(PlayAnyFileT);
                MySPlayer.Invoke(d, null);
                return;
            }

            isUseStop = false;
            MySPlayer.settings.volume = (int)(detFile.Volumn *
                                              (ClientGlobalValues.VolumPer*0.01));
            MySPlayer.URL = ClientGlobalValues.GetRealPath(detFile.FilePath, isEmerg);

            if (ClientGlobalValues.isHasEmerg)
                if (!isEmerg)
                    MySPlayer.settings.mute = true;


            g_timer.Interval = playSt;
            g_timer.AutoReset = false;
            g_timer.Start();
        }

        /// <summary>
        /// Called on media ended. An untimed item is marked finished and the list advances; a timed
        /// item is replayed until its timer fires.
        /// </summary>
        private void PlayStoped()
        {
            if (MySPlayer.InvokeRequired)
            {
                var d = new InvokeAnyMethodNopr(PlayStoped);
                MySPlayer.Invoke(d, null);
                return;
            }
    
            if (isUseStop)
            {
                cur_cs = all_cs;
                PlayList("");
            }
            else
                MySPlayer.Ctlcontrols.play();
        }
        /// <summary>
        /// Each tick is one finished pass. With all_cs 3, ticks one and two raise cur_cs to 1 and 2
        /// and restart the clip and timer; tick three makes cur_cs equal to all_cs and advances the
        /// list.
        /// </summary>
        private void DetTheTimeOut(Object s, ElapsedEventArgs e)
        {
            if (MySPlayer.InvokeRequired)
            {
                var d = new InvokeAnyMethodHaset(DetTheTimeOut);
                MySPlayer.Invoke(d, new object[] {s,e});
                return;
            }
            cur_cs++;
            if (all_cs.Equals(cur_cs))
            {
                PlayList("");
            }
            else
            {
                MySPlayer.Ctlcontrols.stop();
                MySPlayer.Ctlcontrols.play();
                g_timer.Interval = playSt;
                g_timer.AutoReset = false;
                g_timer.Start();
            }
        }
        /// <summary>
        /// newState follows the Windows Media Player playState values: 8 (media ended) drives
        /// PlayStoped, 10 (ready) docks and shows the player, and 3, 7 and 9 do nothing.
        /// </summary>
        private void MySPlayer_PlayStateChange(object s,
                                               AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            switch (e.newState)
            {
                case 3:
                    break;
                case 8:
                    PlayStoped();
                    break;

                case 10:

                    MySPlayer.Dock = DockStyle.Fill;
                    MySPlayer.Visible = true;

                    break;
                case 7:

                    break;

                case 9:

                    break;
            }
        }

        private void MySPlayer_MouseDownEvent(object s,
                                              AxWMPLib._WMPOCXEvents_MouseDownEvent e)
        {
        }
        public override void CloseVoilum(object s)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    var d = new InvokeAnyMethod(CloseVoilum);
                    Invoke(d, new object[] {s});
                }
                else
                    MySPlayer.settings.mute = true;
            }
        }
        /// <summary>
        /// A null argument clears mute. Any other value leaves mute alone and reapplies the current
        /// item's scaled volume, doing nothing before an item has been chosen.
        /// </summary>
        public override void OpenVoilum(Object s)
        {
            if (MySPlayer != null)
            {
                if (InvokeRequired)
                {
                    var d = new InvokeAnyMethod(OpenVoilum);
                    Invoke(d, new object[] {s});
                }
                else
                {
                    if (s == null)
                    {
                        MySPlayer.settings.mute = false;
                    }
                    else if (detFile != null)
                    {
                        {
                            MySPlayer.settings.volume = (int) (detFile.Volumn*
                                                               (ClientGlobalValues.VolumPer*0.01));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// g_timer is disposed only on an explicit dispose; the player, as a child in Controls, is
        /// disposed by base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                g_timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MyClientGroupVideo));
            this.MySPlayer = new AxWMPLib.AxWindowsMediaPlayer();
            ((ISupportInitialize) (this.t_time)).BeginInit();
            ((ISupportInitialize) (this.MySPlayer)).BeginInit();
            this.SuspendLayout();
            // 
            // MySPlayer
            // 
            this.MySPlayer.Dock = DockStyle.Fill;
            this.MySPlayer.Enabled = false;
            this.MySPlayer.Location = new Point(0, 0);
            this.MySPlayer.Name = "MySPlayer";
            this.MySPlayer.OcxState = ((AxHost.State) (resources.GetObject("MySPlayer.OcxState")));
            this.MySPlayer.Size = new Size(150, 150);
            this.MySPlayer.TabIndex = 2;
            // 
            // MyClientGroupVideo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.MySPlayer);
            this.Name = "MyClientGroupVideo";
            ((ISupportInitialize) (this.t_time)).EndInit();
            ((ISupportInitialize) (this.MySPlayer)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

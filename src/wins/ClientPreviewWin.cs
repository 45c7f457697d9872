/*
 * Runs a borderless, topmost window that plays a schedule of panels loaded from a Spring.NET XML
 * file, switching panels by time of day. showAnyControls (playback, optionally centred in
 * emergency mode) and ShowCtrols (preview) load the context, read the schedule, fix a clock offset
 * and build the panel for the current time. A one-shot System.Timers.Timer calls ResetMyPanelName
 * at each slot boundary; that call only raises isPlay, and a 500 ms UI timer sees the flag and
 * rebuilds on the UI thread. RemoveAllCtrls stops and disposes the panel before each rebuild and
 * on closing, and a third timer hides the cursor while input is idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ClientLib.objs;
using ClientLib.signlefile;
using Spring.Objects.Factory;
using Spring.Context;
using Spring.Context.Support;
using System.Timers;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace ClientLib.wins
{
    public class ClientPreviewWin : Form
    {
        /// <summary>
        /// Win32 LASTINPUTINFO layout for GetLastInputInfo; dwTime receives the tick count of the
        /// last keyboard or mouse input.
        /// </summary>
        public struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]

            public int cbSize;

            [MarshalAs(UnmanagedType.U4)]
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        public static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// ShowCursor returns the new display counter, and the cursor is visible only while that
        /// counter is zero or more.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int ShowCursor(bool bShow);

        /// <summary>
        /// The panel on screen now; RemoveAllCtrls sets it to null, and it stays null until the
        /// next build.
        /// </summary>
        private MyClientPanel myPanel;
        /// <summary>
        /// Background-image controls of the current panel. They are started directly and never
        /// added to myPanel.Controls, so RemoveAllCtrls has to stop them from this list.
        /// </summary>
        IList<MyBackImg> backImgList;
        private Thread th;
        /// <summary>
        /// //线程
        /// </summary>
        List<StartCtrlBase> thrList = new List<StartCtrlBase>();

        /// <summary>
        /// Schedule entry picked by the last ResetMyPanelName.
        /// </summary>
        private AllMyPanelForm curPf;
        /// <summary>
        /// Entries read from allPanelConfig, sorted by start time.
        /// </summary>
        private List<AllMyPanelForm> mypList;
        /// <summary>
        /// Index of curPf in mypList; -1 means no entry has been taken yet, or the schedule has
        /// just wrapped.
        /// </summary>
        private int cur_index = -1;
        /// <summary>
        /// Set to false only when the config's bfFs is the literal 24小时连续. The schedule then plays
        /// once instead of starting over after MaxTime.
        /// </summary>
        private bool isRepeat = true;
        /// <summary>
        /// Window size of the last build, passed again by playtimer_Tick when it rebuilds.
        /// </summary>
        private int nwidth;
        private int newheight;

        /// <summary>
        /// Milliseconds without input before timer_Tick hides the cursor.
        /// </summary>
        public int hidetime = 3000;

        private int x;
        private int y;
        /// <summary>
        /// Seconds added to Addsec after a wrap, so the schedule clock restarts at MinTime; 0 when
        /// the schedule does not repeat.
        /// </summary>
        private double repeat_Tm;

        /// <summary>
        /// Chooses which build method playtimer_Tick calls again.
        /// </summary>
        private bool isPreview;
        /// <summary>
        /// Mute and download-icon states kept across rebuilds; ChangeSilentOrDownload applies them
        /// to each new panel.
        /// </summary>
        private bool isSilent;
        private bool isDownLoad;
        /// <summary>
        /// Spring context read from the XML file; setting it to null makes the next build read the
        /// file again.
        /// </summary>
        private IApplicationContext context;


        /// <summary>
        /// Context object name of the panel to show; an empty value makes the build show a blank
        /// panel instead.
        /// </summary>
        private string myPanelName;
        /// <summary>
        /// One-shot timer for the next slot change. Its Elapsed event runs on a pool thread, not on
        /// the UI thread.
        /// </summary>
        private System.Timers.Timer qhTimer;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Timer playtimer;

        /// <summary>
        /// End time of the entry that starts last; reaching it means the schedule has run out.
        /// </summary>
        private DateTime MaxTime;
        /// <summary>
        /// Start of the earliest entry, where a repeating schedule begins again.
        /// </summary>
        private DateTime MinTime;

        private string xmlStr;

        private double SubSec;
        /// <summary>
        /// Raised by ResetMyPanelName when a rebuild is due; playtimer_Tick clears it and rebuilds.
        /// </summary>
        public bool isPlay;
        /// <summary>
        /// While true, reloading the context keeps ClientGlobalValues.sec as it is instead of
        /// recomputing it from startTime.
        /// </summary>
        public bool isResetTm;//是否需要重置秒数
        /// <summary>
        /// Offset in seconds from the local clock to the schedule clock, set from startTime.
        /// </summary>
        private double Addsec = 0;//开机开始的总秒数

        /// <summary>
        /// Wrapper of the last child built by showAnyControls; RemoveAllCtrls also stops it on its
        /// own.
        /// </summary>
        private StartCtrlBase BASE;

        private IContainer components;
        private PictureBox pictureBox1;
        private BackgroundWorker backgroundWorker1;

        
        public ClientPreviewWin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the current panel for playback at (x, y), sized nwidth by newheight, and returns
        /// the panel's PlayFs. playtimer_Tick calls it again, with the schedule time, at each slot
        /// change.
        /// </summary>
        public string showAnyControls(string xmlPath, string startTime, int nwidth, int newheight, int x, int y)
        {
            this.newheight = newheight;
            this.nwidth = nwidth;
            this.x = x;
            this.y = y;
            xmlStr = xmlPath;
            isPreview = false;

            int iw = 0;
            int ih = 0;

            BackColor = Color.Black;
            DoubleBuffered = true;
            KeyPreview = true;

            this.KeyDown += new KeyEventHandler(PreviewWin_KeyDown);
            MouseDown += new MouseEventHandler(PreviewWin_MouseDown);
            // The context is null on the first call, and again after ResetMyPanelName wraps the
            // schedule, so the XML file is read again at those points.
            if (context == null)
            {
                context = new XmlApplicationContext("file://" + xmlPath);
                InitAllPanelsFromContext();

                // After a wrap isResetTm is set, and the offset ResetMyPanelName has already
                // chosen is kept.
                if (!isResetTm)
                {

                    // startTime is a time of day parsed onto today's date, so tms is how far the
                    // schedule clock runs ahead of the local clock. Example: startTime 08:00:00 at
                    // local 10:30:00 gives -9000 s, and GetCurTime then reads 08:00:00 plus the
                    // time since.
                    DateTime st = DateTime.Parse(startTime);
                    DateTime now = DateTime.Now;
                    TimeSpan tms = st.Subtract(now);

                    Addsec = tms.TotalSeconds;
                    ClientGlobalValues.sec = tms.TotalSeconds;

                    // Picks the entry for the schedule time and arms qhTimer; it passes false
                    // because this build shows the result itself.
                    ResetMyPanelName(false);
                }
            }



            // No entry is active, or a non-repeating schedule has run out: show an empty panel of
            // the window's size.
            if (string.IsNullOrEmpty(myPanelName))
            {
                myPanel = new MyClientPanel();

                myPanel.Width = myPanel.RWidth = nwidth;
                myPanel.Height = myPanel.RHeight = newheight;


                myPanel.PWidth = nwidth.ToString();
                myPanel.PHeight = newheight.ToString();
                myPanel.CtrlList = new List<ClientBaseControl>();

            }
            else
            {
                // Otherwise the panel and its control list come from the context object with that
                // name.
                myPanel = (MyClientPanel)context.GetObject(myPanelName);
            }

            myPanel.pw = this;
            // The panel covers the window, so a right-click on it closes the window too.
            myPanel.MouseDown += new MouseEventHandler(PreviewWin_MouseDown);

            bool isEmerg = false;
            // Both sizes set to -9999 select emergency mode. The window then takes the panel's
            // RWidth by RHeight and is centred on the primary screen. Example: a 1280x720 panel on
            // a 1920x1080 screen gets x = 320 and y = 180; a panel larger than the screen sits at
            // 0.
            if (nwidth == -9999 && newheight == -9999)
            {
                isEmerg = true;
                nwidth = myPanel.RWidth;
                newheight = myPanel.RHeight;

                iw = Screen.PrimaryScreen.Bounds.Width;
                ih = Screen.PrimaryScreen.Bounds.Height;

                if (iw > nwidth)
                {
                    x = (iw - nwidth) / 2;
                }
                else
                {
                    x = 0;
                }

                if (ih > newheight)
                {
                    y = (ih - newheight) / 2;
                }
                else
                {
                    y = 0;
                }


            }

            Size = new Size(nwidth, newheight);
            if (!isEmerg)
            {
                Location = new Point(x, y);
                Left = x;
                Top = y;
            }
            else
            {
                Location = new Point(x, y);

                Left = x;
                Top = y;

            }

            IList<ClientBaseControl> cbl = myPanel.CtrlList;

            // The panel takes its configured size before the loop below adds any children. Its
            // SizeChanged handler therefore records that size as the baseline.
            myPanel.Size = new Size(int.Parse(myPanel.PWidth), int.Parse(myPanel.PHeight));

            // Ratio of window size to configured size, handed to each child as ScaleF. Example: a
            // 1920x1080 panel in a 960x540 window gives 0.5 by 0.5.
            float w = (float)nwidth / myPanel.Size.Width;
            float h = (float)newheight / myPanel.Size.Height;
            SizeF sizeF = new SizeF(w, h);
            backImgList = new List<MyBackImg>();
            foreach (ClientBaseControl cbc in cbl)
            {
                cbc.isEmerg = isEmerg;
                // Background images start playing at once and are kept out of the panel's
                // children.
                if (cbc is MyBackImg)
                {
                    backImgList.Add((MyBackImg)cbc);
                    cbc.StartPlay(this, myPanel, "");
                }
                else
                {
                    myPanel.Controls.Add(cbc);
                    cbc.BackColor = Color.Black;
                    cbc.ScaleF = sizeF;
                    cbc.isEmerg = isEmerg;
                    // Zindex becomes the child's place in the z-order, where index 0 is drawn on
                    // top.
                    myPanel.Controls.SetChildIndex(cbc, cbc.Zindex);
                }
            }

            Controls.Add(myPanel);
            // This resize fires the panel's SizeChanged handler, which scales every added child by
            // window size over configured size.
            myPanel.Size = new Size(nwidth, newheight);

            thrList = new List<StartCtrlBase>();

            // Makes one StartCtrlBase per child; BASE is left holding the last one.
            foreach (Control c in myPanel.Controls)
            {
                if (c is ClientBaseControl)
                {
                    BASE = new StartCtrlBase((ClientBaseControl)c, this, myPanel, "");
                    thrList.Add(BASE);

                }
            }
            // Polls every 3 seconds to hide or show the cursor depending on how long the input has
            // been idle; the timer of the previous build is released.
            if (timer != null)
            {
                timer.Dispose();
            }
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 3000;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Enabled = true;


            // Applies the kept mute and download-icon states to the controls of the new panel.
            ChangeSilentOrDownload();
            return myPanel.PlayFs;
        }

        /// <summary>
        /// Preview version of showAnyControls. It handles the schedule and builds the panel the
        /// same way, but the window sits at 0,0. It has no emergency mode and starts no cursor
        /// timer, and it does not reapply the mute or download states.
        /// </summary>
        public void ShowCtrols(string xmlPath, string startTime, int nwidth, int newheight)
        {

            this.newheight = newheight;
            this.nwidth = nwidth;
            isPreview = true;
            xmlStr = xmlPath;
            KeyPreview = true;
            FormClosed += new FormClosedEventHandler(ClientPreviewWin_FormClosed);
            Size = new Size(nwidth, newheight);
            this.KeyDown += new KeyEventHandler(PreviewWin_KeyDown);
            MouseDown += new MouseEventHandler(PreviewWin_MouseDown);
            if (context == null)
            {
                context = new XmlApplicationContext("file://" + xmlPath);
                InitAllPanelsFromContext();


                if (!isResetTm)
                {
                    DateTime st = DateTime.Parse(startTime);
                    DateTime now = DateTime.Now;
                    TimeSpan tms = st.Subtract(now);

                    Addsec = tms.TotalSeconds;
                    ClientGlobalValues.sec = tms.TotalSeconds;

                    ResetMyPanelName(false);
                }
            }




            if (string.IsNullOrEmpty(myPanelName))
            {
                myPanel = new MyClientPanel();

                myPanel.Width = myPanel.RWidth = nwidth;
                myPanel.Height = myPanel.RHeight = newheight;
                myPanel.PWidth = nwidth.ToString();
                myPanel.PHeight = newheight.ToString();
                myPanel.CtrlList = new List<ClientBaseControl>();

            }
            else
            {
                myPanel = (MyClientPanel)context.GetObject(myPanelName);
            }
            myPanel.pw = this;
            // The panel covers the window, so a right-click on it closes the window too.
            myPanel.MouseDown += new MouseEventHandler(PreviewWin_MouseDown);


            IList<ClientBaseControl> cbl = myPanel.CtrlList;

            myPanel.Size = new Size(int.Parse(myPanel.PWidth), int.Parse(myPanel.PHeight));

            float w = (float)nwidth / myPanel.Size.Width;
            float h = (float)newheight / myPanel.Size.Height;
            SizeF sizeF = new SizeF(w, h);
            backImgList = new List<MyBackImg>();
            foreach (ClientBaseControl cbc in cbl)
            {

                if (cbc is MyBackImg)
                {
                    backImgList.Add((MyBackImg)cbc);
                    cbc.StartPlay(this, myPanel, "");
                }
                else
                {
                    myPanel.Controls.Add(cbc);
                    cbc.BackColor = Color.Black;
                    cbc.ScaleF = sizeF;
                    myPanel.Controls.SetChildIndex(cbc, cbc.Zindex);
                }

            }

            Controls.Add(myPanel);
            Location = new Point(0, 0);

            myPanel.Size = new Size(nwidth, newheight);


            thrList = new List<StartCtrlBase>();

            foreach (Control c in myPanel.Controls)
            {
                if (c is ClientBaseControl)
                {
                    StartCtrlBase bs = new StartCtrlBase((ClientBaseControl)c, this, myPanel, "");
                    thrList.Add(bs);

                }
            }


        }

        /// <summary>
        /// Reads the schedule from the context object AllMyPanelFormConfig and starts the 500 ms
        /// rebuild timer once. allPanelConfig holds entries separated by ';', each written as
        /// panelId,start,end with times of day. An entry with fewer than three fields is skipped.
        /// Example: p1,08:00:00,12:00:00;p2,12:00:00,18:00:00 gives two entries.
        /// </summary>
        private void InitAllPanelsFromContext()
        {
            if (playtimer == null)
            {
                playtimer = new System.Windows.Forms.Timer();
                playtimer.Interval = 500;
                playtimer.Tick += new EventHandler(playtimer_Tick);
                playtimer.Start();
            }
            mypList = new List<AllMyPanelForm>();
            // Any exception is swallowed, such as a bad time or the index on an empty list below.
            // Entries added so far stay, and MaxTime and MinTime keep their earlier values.
            try
            {

                AllMyPanelForm amp = (AllMyPanelForm)context.GetObject("AllMyPanelFormConfig");
                if ("24小时连续".Equals(amp.bfFs))
                {
                    isRepeat = false;
                }
                else
                {
                    isRepeat = true;
                }

                string[] mpList = amp.allPanelConfig.Split(';');

                foreach (string item in mpList)
                {
                    string[] strList = item.Split(',');
                    if (strList.Length > 2)
                    {
                        AllMyPanelForm ap = new AllMyPanelForm();
                        ap.panelId = strList[0];
                        // Every time is put on 1970-01-01, so later comparisons use the time of
                        // day only.
                        ap.stime = DateTime.Parse("1970-01-01 " + strList[1]);
                        ap.etime = DateTime.Parse("1970-01-01 " + strList[2]);

                        mypList.Add(ap);
                    }
                }

                SortList();

                MaxTime = mypList[mypList.Count - 1].etime;

                MinTime = mypList[0].stime;

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 对对象数组排序 插入排序
        /// </summary>
        public void SortList()
        {
            // Stable insertion sort by stime. Only a strictly later start is moved, so entries
            // with the same start keep their config order.
            for (int i = 1; i < mypList.Count; i++)
            {
                InsertSort(i);
            }

        }

        //插入排序
        private void InsertSort(int i)
        {
            AllMyPanelForm tmp = mypList[i];
            int j;
            // Shifts each earlier entry with a later start one place right. Example: starts 12:00
            // and 08:00 at i = 1 move the 12:00 entry to index 1 and put the 08:00 entry at 0.
            for (j = i; j > 0 && tmp.stime < mypList[j - 1].stime; j--)
            {
                mypList[j] = mypList[j - 1];
            }
            mypList[j] = tmp;
        }
        /// <summary>
        /// Runs on a pool thread at a slot boundary. Passing true lets ResetMyPanelName raise
        /// isPlay, so the rebuild itself happens on the UI thread.
        /// </summary>
        private void qhTimer_Elapsed(object s, ElapsedEventArgs e)
        {

            ResetMyPanelName(true);
        }

        /// <summary>
        /// This WinForms timer runs on the UI thread. The flag is cleared before the rebuild. The
        /// rebuild passes the current schedule time as startTime, so a reload that recomputes the
        /// offset gets the same offset back.
        /// </summary>
        private void playtimer_Tick(object s, EventArgs e)
        {
            if (isPlay)
            {
                isPlay = false;
                if (isPreview)
                {
                    ShowCtrols(xmlStr, GetCurTime().ToString("HH:mm:ss"), nwidth, newheight);
                }
                else
                {
                    showAnyControls(xmlStr, GetCurTime().ToString("HH:mm:ss"), nwidth, newheight, x, y);
                }
            }
        }

        /// <summary>
        /// 重新配置进入panel组，包括设置标示
        /// </summary>
        private void ResetMyPanelName(bool isExcute)
        {

            // An empty schedule shows the context object named MyNewPanel and arms no timer.
            if (mypList == null || mypList.Count == 0)
            {
                myPanelName = "MyNewPanel";
                return;
            }
            try
            {
                // The shown panel is torn down before the next entry is chosen; the build that
                // follows makes the new one.
                RemoveAllCtrls(null);
            }
            catch (Exception)
            {
            }
            // Created once and set to fire once; the second overload arms it again for each
            // boundary.
            if (qhTimer == null)
            {
                qhTimer = new System.Timers.Timer();
                qhTimer.Elapsed += new ElapsedEventHandler(qhTimer_Elapsed);
                qhTimer.AutoReset = false;
            }
            qhTimer.Stop();

            // All entries are used up. With repeat, the context is dropped so the next build
            // reloads it, and the index starts over. Without repeat, the panel is cleared and
            // nothing more is scheduled.
            if (cur_index + 1 >= mypList.Count)
            {
                if (isRepeat)
                {
                    context = null;
                    cur_index = -1;
                }
                else
                {
                    try
                    {
                        RemoveAllCtrls(null);
                    }
                    catch (Exception)
                    {

                    }
                    return;
                }


            }

            DateTime dt = GetPreViewCurTime();

            // Past the last end time, or wrapped above at the end of the last entry while the
            // whole-second clock still reads a fraction before it. Without repeat, nothing plays.
            // With repeat, the clock offset is reset so that the schedule starts again from MinTime.
            if (dt >= MaxTime || cur_index == -1 && context == null)
            {
                if (!isRepeat)
                {
                    myPanelName = "";
                    RemoveAllCtrls(null);
                    if (isExcute)
                    {
                        isPlay = true;
                    }
                    return;
                }
                else
                {

                    
                    // At -1 the context is either already null, or it is the one the current build
                    // has just loaded, which must stay.
                    if (cur_index >= 0)
                    {
                        context = null;
                    }
                    cur_index = -1;
                    // Tells the second overload to move the clock offset so the schedule restarts
                    // at MinTime.
                    isResetTm = true;
                   
                    ResetMyPanelName(isExcute, dt);
                }

            }
            else
            {
                // Inside the schedule, the current offset stays.
                isResetTm = false;
                ResetMyPanelName(isExcute, dt);
            }

        }
        /// <summary>
        /// Takes the next entry and arms qhTimer for the next boundary. If the schedule clock is
        /// inside the entry, its panel is chosen and the timer runs to the entry's end. If the
        /// clock is before it, a blank panel is chosen and the timer runs to its start. If it has
        /// ended, the one-argument overload tries the next entry. Example: at 09:00 an entry
        /// 08:00–12:00 plays with the timer set to 3 h; an entry 10:00–12:00 waits 1 h.
        /// </summary>
        private void ResetMyPanelName(bool isExcute, DateTime dt)
        {
            // Sets repeat_Tm so that the schedule clock lands on MinTime now. Example: Addsec
            // -9000 at local 20:00:00 gives 17:30:00; with MinTime 08:00:00 the difference is
            // 34200 s, repeat_Tm becomes -34200, and GetCurTime reads 08:00:00.
            if (cur_index == -1 && isRepeat && isResetTm)
            {
                string hh = "1970-01-01 ";
                DateTime dt2 = DateTime.Now;
                DateTime d3 = DateTime.Parse(hh + dt2.ToString("HH:mm:ss"));
                TimeSpan ms = d3.AddSeconds(Addsec).Subtract(MinTime);
                repeat_Tm = (-ms.TotalSeconds);



            }
            else if (!isRepeat)
            {
                repeat_Tm = 0;
            }
            // A repeating schedule that did not just wrap keeps the repeat_Tm of its last wrap.
            ClientGlobalValues.sec = Addsec + repeat_Tm;
            cur_index++;
            curPf = mypList[cur_index];

            DateTime dtime = GetCurTime();
            TimeSpan toMs = dtime.Subtract(curPf.stime);
            TimeSpan nextMs = curPf.etime.Subtract(dtime);

            // toMs of 0 or more means the entry has started; nextMs above 0 means it has not
            // ended.
            if (toMs.TotalMilliseconds >= 0 && nextMs.TotalMilliseconds > 0)
            {
                myPanelName = curPf.panelId;
                if (isExcute)
                {
                    isPlay = true;
                }
                qhTimer.Interval = (int)nextMs.TotalMilliseconds;
                qhTimer.Start();
                return;


            }
            else if (toMs.TotalMilliseconds < 0 && nextMs.TotalMilliseconds > 0)
            {
                // The index steps back so the same entry is taken again when the timer fires at
                // its start.
                cur_index--;
                
                myPanelName = "";
                qhTimer.Interval = (int)Math.Abs(toMs.TotalMilliseconds);
                qhTimer.Start();
                return;

            }
            else
            {
                // The entry has already ended; the one-argument overload moves on to the next
                // entry, or handles running past the last one.
                ResetMyPanelName(isExcute);
            }


        }

        /// <summary>
        /// 获取当前的实际时间
        /// </summary>
        /// <returns></returns>
        private DateTime GetCurTime()
        {
            //计算启动总秒数
            return DateTime.Parse("1970-01-01 " + DateTime.Now.ToString("HH:mm:ss")).AddSeconds(ClientGlobalValues.sec);


        }

        /// <summary>
        /// Computes the same value as GetCurTime: local time of day, cut to whole seconds, on
        /// 1970-01-01, plus ClientGlobalValues.sec. A sum that crosses midnight lands on 1970-01-02
        /// or 1969-12-31, so it compares after or before every entry.
        /// </summary>
        private DateTime GetPreViewCurTime()
        {
            //计算启动总秒数
            return DateTime.Parse("1970-01-01 " + DateTime.Now.ToString("HH:mm:ss")).AddSeconds(ClientGlobalValues.sec);


        }




        #region 事件处理方法
        /// <summary>
        /// Escape closes and disposes the window, which runs the FormClosing and FormClosed
        /// cleanup.
        /// </summary>
        private void PreviewWin_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Escape))
            {

                Close();
                this.Dispose();
            }

        }
        /// <summary>
        /// A right-click closes and disposes the window the same way.
        /// </summary>
        private void PreviewWin_MouseDown(object s, MouseEventArgs e)
        {
            if (e.Button.Equals(MouseButtons.Right))
            {

                Close();
                this.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Escape also closes the window during dialog-key processing; the key is then passed on to
        /// the base handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Escape:
                    Close();
                    this.Dispose();
                    break;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Each step has its own try, so a timer that was never created, which throws here, does
        /// not stop the later steps.
        /// </summary>
        private void ClientPreviewWin_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                playtimer.Stop();
                qhTimer.Stop();
            }
            catch (Exception)
            {
            }
            try
            {
                timer.Stop();
                ShowCursor(true);
            }
            catch (Exception)
            {
            }
            try
            {
                RemoveAllCtrls(null);
            }
            catch (Exception)
            {
            }


        }
        /// <summary>
        /// Tears down the current panel: it stops and disposes the children, stops background
        /// images and StartCtrlBase wrappers, then removes and disposes the panel and sets myPanel
        /// to null. It is also called from qhTimer's pool thread, so it first moves itself onto the
        /// panel's UI thread. A later call returns at the null check.
        /// </summary>
        private void RemoveAllCtrls(object s)
        {
            if (myPanel == null)
            {
                return;
            }
            if (myPanel.InvokeRequired)
            {
                myPanel.Invoke(new InvokeAnyMethod(this.RemoveAllCtrls), new object[] { s });
                return;
            }


            // Every child is cast to ClientBaseControl; a child of any other type would throw the
            // cast exception out of this loop. It runs over a copy, as Dispose takes each child
            // out of myPanel.Controls.
            foreach (ClientBaseControl cb in new System.Collections.ArrayList(myPanel.Controls))
            {
                try
                {
                    cb.StopPlay("");
                    cb.Dispose();
                }
                catch (Exception e)
                {
                    ClientGlobalValues.ShowErrorMsg(e.Message);
                    try
                    {
                        cb.Dispose();
                    }
                    catch (Exception e1)
                    {
                        ClientGlobalValues.ShowErrorMsg(e1.Message);
                    }
                }


            }

            // Background images were never children of the panel, so they are stopped from their
            // own list.
            foreach (MyBackImg mi in backImgList)
            {
                try
                {
                    mi.StopPlay("");
                }
                catch
                {

                }
            }
            // Each wrapper's control is taken out of the panel if it is still there, and then the
            // wrapper is stopped.
            foreach (StartCtrlBase item in thrList)
            {
                try
                {
                    myPanel.Controls.Remove(item.baseCtrl);
                }
                catch (Exception e)
                {
                    ClientGlobalValues.ShowErrorMsg(e.Message);
                }
                try
                {
                    item.Stop();
                }
                catch
                {

                }
            }
            // Only showAnyControls sets BASE, so after a preview build it can still be the wrapper
            // of an earlier build.
            try
            {
                myPanel.Controls.Remove(BASE.baseCtrl);
            }
            catch (Exception e)
            {
                ClientGlobalValues.ShowErrorMsg(e.Message);
            }
            try
            {
                BASE.Stop();
            }
            catch
            {

            }
            try
            {
                Controls.Remove(myPanel);
                myPanel.Dispose();
            }
            catch (Exception e)
            {
                ClientGlobalValues.ShowErrorMsg(e.Message);
            }
            try
            {
                try
                {
                    myPanel.Dispose();
                }
                catch (Exception e)
                {
                    ClientGlobalValues.ShowErrorMsg(e.Message);
                }


                GC.Collect();
            }
            catch (Exception e)
            {
                ClientGlobalValues.ShowErrorMsg(e.Message);
            }
            // Null tells the next call that there is nothing left to tear down.
            myPanel = null;

        }
        /// <summary>
        /// Mutes (true) or unmutes every ClientBaseControl child and records the choice in isSilent
        /// for later rebuilds. On a panel with no such child, isSilent is left unchanged. An error
        /// from one child is swallowed, so the other children still change.
        /// </summary>
        public void ChangeVoinum(bool isClose)
        {
            foreach (Control cb in myPanel.Controls)
            {
                try
                {
                    if (cb is ClientBaseControl && isClose)
                    {
                        isSilent = true;
                        ((ClientBaseControl)cb).CloseVoilum(null);
                    }
                    else if (cb is ClientBaseControl && !isClose)
                    {
                        isSilent = false;
                        ((ClientBaseControl)cb).OpenVoilum(null);
                    }
                }
                catch (Exception)
                {

                }

            }

        }

        /// <summary>
        /// Unmutes each child without touching isSilent, so the next rebuild applies the stored
        /// state again. A child that is not a ClientBaseControl fails the cast and is skipped.
        /// </summary>
        public void OpenVoinum(object s)
        {
         
            foreach (Control cb in myPanel.Controls)
            {
                try
                {
                   
                    ((ClientBaseControl)cb).OpenVoilum(s);
                }
                catch (Exception)
                {

                }

            }


        }

        /// <summary>
        /// Last display counter returned by ShowCursor; it starts at 0, the visible state.
        /// </summary>
        int iCount;
        /// <summary>
        /// After more than hidetime ms idle, ShowCursor(false) is called until the counter drops
        /// below 0, so the cursor is hidden. Otherwise ShowCursor(true) is called until the counter
        /// reaches 0 or more. The loops reach that point whatever the counter was before. Example:
        /// 5000 ms idle against 3000 hides the cursor.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {

            long k = getIdleTick();

            if (k > hidetime)
            {
                while (iCount >= 0)
                {
                    iCount = ShowCursor(false);
                }
            }
            else
            {
                while (iCount < 0)
                {
                    iCount = ShowCursor(true);
                }
            }
        }

        /// <summary>
        /// Milliseconds since the last input; 0 when the call fails, which keeps the cursor shown.
        /// </summary>
        public long getIdleTick()
        {
            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            // GetLastInputInfo fails unless cbSize holds the size of the struct.
            vLastInputInfo.cbSize = Marshal.SizeOf(vLastInputInfo);
            if (!GetLastInputInfo(ref vLastInputInfo))
                return 0;
            else
                // Both clocks wrap after about 49.7 days, so the difference is taken unsigned.
                return (uint)Environment.TickCount - vLastInputInfo.dwTime;
        }

        /// <summary>
        /// Same cleanup as ClientPreviewWin_FormClosed, run first while the window closes. The
        /// later pass then finds myPanel null and returns from RemoveAllCtrls at once.
        /// </summary>
        private void ClientPreviewWin_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                playtimer.Stop();
                qhTimer.Stop();
            }
            catch (Exception)
            {
            }
            try
            {
                timer.Stop();
                ShowCursor(true);
            }
            catch (Exception)
            {
            }

            try
            {
                RemoveAllCtrls(null);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// 弹出的时候显示下载的标示
        /// </summary>
        /// <param name="s"></param>
        public void ShowDownLoadFlag(object s)
        {
            // The flag is recorded before the thread check, so the state is kept even when the
            // call comes from another thread and is marshalled.
            isDownLoad = true;
            if (pictureBox1.InvokeRequired)
            {
                pictureBox1.Invoke(new InvokeAnyMethod(this.ShowDownLoadFlag), new object[] { s });
                return;
            }
            pictureBox1.Visible = true;
            // Puts the icon above the panel, which is added to the form after the icon.
            pictureBox1.BringToFront();

        }
        public void HideDownLoadFlag(object s)
        {
            isDownLoad = false;
            if (pictureBox1.InvokeRequired)
            {
                pictureBox1.Invoke(new InvokeAnyMethod(this.HideDownLoadFlag), new object[] { s });
                return;
            }
            pictureBox1.Visible = false;
        }
        /// <summary>
        /// Applies the stored mute and download states again. Each step has its own try, so a
        /// failure while muting still lets the icon be set.
        /// </summary>
        public void ChangeSilentOrDownload()
        {

            try
            {
                if (isSilent)
                {
                    ChangeVoinum(true);


                }
                else
                {
                    ChangeVoinum(false);

                }
            }
            catch (Exception)
            {


            }
            try
            {
                if (isDownLoad)
                {
                    ShowDownLoadFlag(null);


                }
                else
                {
                    HideDownLoadFlag(null);

                }
            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// Any exception thrown while disposing is swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Designer layout: a borderless, topmost form kept out of the taskbar, with the download
        /// icon hidden at the top-left and both closing events wired to the cleanup.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.backgroundWorker1 = new BackgroundWorker();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources._006;
            this.pictureBox1.Location = new Point(-1, -1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(47, 43);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // ClientPreviewWin
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(612, 371);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "ClientPreviewWin";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PreviewWin";
            this.TopMost = true;
            this.FormClosed += new FormClosedEventHandler(this.ClientPreviewWin_FormClosed);
            this.FormClosing += new FormClosingEventHandler(this.ClientPreviewWin_FormClosing);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }

}

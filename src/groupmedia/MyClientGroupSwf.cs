/*
 * Plays group media entries in an embedded Flash ActiveX control, on top of the schedule in
 * GroupMediaSwfControl. Each scheduled entry carries a list of files. Play resets the counters,
 * and PlayList plays each file a set number of passes. A pass is timed by a fixed duration on
 * g_timer, or, when PlayTime gives zero or less, by polling the movie's frames on js_timer every
 * 100 ms. After the last file the list starts over from its first file, and stopTime lets both
 * tick handlers ignore ticks raised before the last stop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using ClientLib.objs;
using ClientLib.wins;
using System.Text.RegularExpressions;
using ClientLib.groupimg;

namespace ClientLib.groupmedia
{
    public class MyClientGroupSwf : GroupMediaSwfControl
    {
        private IContainer components = null;
        private int all_cs = 1;//总的播放次数 
        private AxShockwaveFlashObjects.AxShockwaveFlash MySwf;
        private System.Timers.Timer g_timer;
        private System.Timers.Timer js_timer;
        private List<ClientListGroupMediaSwf> gList;
        private string cur_path = "";
        private int cur_cs = 0;//当前播放的次数
        /// <summary>
        /// Position in gList; this is separate from the base class's own private schedule index.
        /// </summary>
        private int list_index = 0;
        private bool isUseStop = false;//是否使用停止动作来判断播放
        /// <summary>
        /// Length of one pass, used as milliseconds, taken from the file's PlayTime; zero or less
        /// selects frame polling.
        /// </summary>
        private double playSt = 0;
        //使用js判断播放次数时要使用的当前帧数
        private int cur_frame = 0;
        /// <summary>
        /// When the timers were last stopped; a tick raised before then and still queued for this
        /// thread is dropped.
        /// </summary>
        private DateTime stopTime;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// t_time is created by the base constructor, which runs before this one, so it already
        /// exists when BeginInit and EndInit are called on it here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyClientGroupSwf));
            this.MySwf = new AxShockwaveFlashObjects.AxShockwaveFlash();
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MySwf)).BeginInit();
            this.SuspendLayout();
            // 
            // MySwf
            // 
            this.MySwf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MySwf.Enabled = true;
            this.MySwf.Location = new System.Drawing.Point(0, 0);
            this.MySwf.Name = "MySwf";
            this.MySwf.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("MySwf.OcxState")));
            this.MySwf.Size = new System.Drawing.Size(150, 150);
            this.MySwf.TabIndex = 1;
            this.MySwf.UseWaitCursor = true;
            // 
            // MyClientGroupSwf
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MySwf);
            this.Name = "MyClientGroupSwf";
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MySwf)).EndInit();
            this.ResumeLayout(false);

        }

        public MyClientGroupSwf()
        {
            InitializeComponent();
            MySwf.Dock = DockStyle.Fill;
            MySwf.UseWaitCursor = true;
            //g_timer
            g_timer = new System.Timers.Timer();
            // g_timer is one-shot, so each fixed-length pass restarts it explicitly; js_timer
            // repeats until it is stopped.
            g_timer.Elapsed += new System.Timers.ElapsedEventHandler(this.DetTheTimeOut);
            g_timer.AutoReset = false;
            //js_timer
            js_timer = new System.Timers.Timer();
            js_timer.Elapsed += new System.Timers.ElapsedEventHandler(this.JsTheTimeOut);
            js_timer.AutoReset = true;
            // Both timers tick on this control's thread, where the Flash control lives.
            g_timer.SynchronizingObject = this;
            js_timer.SynchronizingObject = this;
            // The base class's settings decide how the idle control looks: a waiting background
            // image, or a hidden control.
            if (IsUseVisible)
            {
                if (IsUseWaitBack)
                {
                    ClientGlobalValues.SetWaitBackImage(this);
                }
                else if (IsUseCtrlVisible)
                {
                    this.Visible = false;
                }
            }
        }

        public override void StopPlay(object obj)
        {
            if (MySwf != null)
            {
                // Calls from another thread, such as a base t_time tick, are re-sent through
                // Invoke so the Flash control is touched only on its own thread.
                if (MySwf.InvokeRequired)
                {
                    MySwf.Invoke(new InvokeAnyMethod(this.StopPlay), new object[] { obj });
                }
                else
                {
                    this.BackColor = System.Drawing.Color.Black;
                    g_timer.Stop();
                    js_timer.Stop();
                    t_time.Stop();
                    // Recorded after the timers are stopped, so ticks already queued for this
                    // thread are ignored by DetTheTimeOut and JsTheTimeOut.
                    stopTime = DateTime.Now;
                    MySwf.Stop();
                    // With IsUseVisible the Flash control is removed and disposed. MySwf is then
                    // null, so later Play, Pause and StopPlay calls on this instance do nothing.
                    if (IsUseVisible)
                    {
                        this.Controls.Remove(MySwf);
                        MySwf.Dispose();
                        MySwf = null;
                    }
                    if (IsUseStopBack)
                    {
                        ClientGlobalValues.SetStopBackImage(this);
                    }
                    else if (IsUseCtrlVisible)
                    {
                        this.Visible = false;
                    }
                }
            }
        }

        public override void Pause(object obj)
        {
            if (MySwf != null)
            {
                if (MySwf.InvokeRequired)
                {
                    MySwf.Invoke(new InvokeAnyMethod(this.Pause), new object[] { obj });
                }
                else
                {
                    this.BackColor = System.Drawing.Color.Black;
                    // Without IsUseVisible only the background colour changes; the movie and its
                    // timers keep running through the wait.
                    if (IsUseVisible)
                    {
                        if (IsUseStopBack)
                        {
                            ClientGlobalValues.SetStopBackImage(this);
                        }
                        else
                        {
                            this.BackgroundImage = null;
                            if (IsUseCtrlVisible)
                            {
                                this.Visible = false;
                            }
                        }
                        MySwf.Visible = false;
                        g_timer.Stop();
                        js_timer.Stop();
                        stopTime = DateTime.Now;
                        MySwf.Stop();
                    }
                }
            }
        }

        public override void Play(object obj)
        {
            if (MySwf != null)
            {
                if (MySwf.InvokeRequired)
                {
                    MySwf.Invoke(new InvokeAnyMethod(this.Play), new object[] { obj });
                }
                else
                {
                    this.BackColor = bgColor;
                    // The timers from the previous entry are stopped and stopTime is moved
                    // forward, so a tick left over from that entry cannot advance the new one.
                    g_timer.Stop();
                    js_timer.Stop();
                    stopTime = DateTime.Now;
                    ClientGroupMediaSwf cgs = (ClientGroupMediaSwf)obj;
                    gList = cgs.GList;
                    //采用这种方式实现播放
                    cur_cs = 0;
                    // With cur_cs at 0 and all_cs at 1 the two differ, so PlayList starts at index
                    // 0 instead of advancing. The same reset is used when the list wraps.
                    all_cs = 1;
                    list_index = 0;
                    this.Visible = true;
                    MySwf.Base = ClientGlobalValues.GetRealPath("GroupSwf/", isEmerg);
                    MySwf.Dock = DockStyle.Fill;
                    MySwf.Visible = true;
                    this.PlayList("");
                }
            }
        }

        /// <summary>
        /// A file counts as finished only when cur_cs has reached all_cs, and only then does the
        /// index advance. Play and the two tick handlers call this.
        /// </summary>
        private void PlayList(object obj)
        {
            //判断
            if (all_cs.Equals(cur_cs))
            {
                //播放下一个
                list_index++;
            }
            //开始下一个播放
            if (gList != null)
            {
                if (list_index < gList.Count)
                {
                    cur_cs = 0;
                    ClientListGroupMediaSwf cgms = gList[list_index];
                    try
                    {
                        // A count that fails to read, or is below one, falls back to one pass.
                        all_cs = Math.Max(cgms.PlayCount, 1);
                    }
                    catch (Exception)
                    {
                        all_cs = 1;
                    }
                    playSt = ClientGlobalValues.GetTimesFromStr(cgms.PlayTime);
                    if (cgms.FilePath.EndsWith(".flv", StringComparison.OrdinalIgnoreCase))
                    {
                        // An .flv file is played through flvplayer.swf, with its path, minus a
                        // leading GroupSwf/, passed as the file parameter. For example,
                        // GroupSwf/a.flv becomes GroupSwf/flvplayer.swf?file=a.flv. The extension
                        // test ignores case, and any other extension leaves the movie path empty.
                        cur_path = ClientGlobalValues.GetRealPath("GroupSwf/flvplayer.swf?file=" + Regex.Replace(cgms.FilePath, "^GroupSwf/", ""), isEmerg);
                    }
                    else if (cgms.FilePath.EndsWith(".swf", StringComparison.OrdinalIgnoreCase))
                    {
                        cur_path = ClientGlobalValues.GetRealPath(cgms.FilePath, isEmerg);
                    }
                    else
                    {
                        cur_path = "";
                    }
                    //播放时间等于0，表示播放一次，或播放完成一次
                    if (playSt <= 0)
                    {
                        // Looping is off so the movie halts at its end; JsTheTimeOut then counts
                        // the pass and rewinds the movie when more passes remain.
                        MySwf.Loop = false;
                        MySwf.Movie = cur_path;
                        isUseStop = true;
                        //开始判断是否结束
                        cur_frame = -1;//表示从0开始
                        js_timer.Interval = 100;//100毫秒判断一次
                        js_timer.AutoReset = true;
                        js_timer.Start();
                    }
                    else
                    {
                        isUseStop = false;
                        //开始播放
                        try
                        {
                            MySwf.Movie = cur_path;
                            // playSt is above zero in this branch, as Timer.Interval requires.
                            // Example: PlayCount 3 with a 5000 ms PlayTime gives ticks at 5, 10
                            // and 15 seconds, and the last tick moves to the next file.
                            g_timer.Interval = playSt;
                            g_timer.AutoReset = false;
                            g_timer.Start();
                        }
                        catch (Exception)
                        {
                            Console.WriteLine("");
                        }
                    }
                }
                else
                {
                    //列表播放完毕，从第一个文件重新开始播放
                    cur_cs = 0;
                    // All files have played: the counters are reset as in Play, then the list
                    // restarts from its first file. An empty list stops here with nothing playing.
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

        //播放结束事件
        private void PlayStoped()
        {
            if (isUseStop)
            {
                //当前播放次数增加
                cur_cs++;
                if (cur_cs.Equals(all_cs))
                {
                    js_timer.Stop();
                    isUseStop = false;
                    //播放下一个
                    PlayList("");
                }
            }
        }

        private void DetTheTimeOut(object s, System.Timers.ElapsedEventArgs e)
        {
            if (e.SignalTime < stopTime)
            {
                return;
            }
            // Each tick completes one pass. Until all_cs passes are done, the movie is rewound to
            // frame 0 and timed again.
            cur_cs++;
            if (all_cs.Equals(cur_cs))
            {
                //播放下一个
                PlayList("");
            }
            else
            {
                //重新开始播放，跳到第1帧     
                MySwf.GotoFrame(0);
                MySwf.Play();
                //按固定时间来判断当前播放次数
                g_timer.Interval = playSt;
                g_timer.AutoReset = false;
                g_timer.Start();
            }
        }

        private void JsTheTimeOut(object s, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // A pass is counted when the movie reaches its last frame or when the frame number
                // goes backwards, meaning the movie looped. The movie does not loop by itself, so
                // it is rewound for the next pass.
                if (e.SignalTime < stopTime)
                {
                    return;
                }
                // cur_frame holds the frame seen on the previous tick and starts at -1, so the
                // first tick only records it. Because the test is less-or-equal, a frame equal to
                // the previous one also counts as a pass.
                if (MySwf.CurrentFrame().Equals(MySwf.TotalFrames)
                    || MySwf.CurrentFrame() <= cur_frame)
                {
                    //播放计数
                    cur_cs++;
                    //从0开始
                    cur_frame = -1;
                    if (cur_cs.Equals(all_cs))
                    {
                        js_timer.Stop();
                        //播放下一个
                        PlayList("");
                    }
                    else
                    {
                        MySwf.GotoFrame(0);
                        MySwf.Play();
                    }
                }
                else
                {
                    //记录当前位置
                    cur_frame = MySwf.CurrentFrame();
                }
            }
            catch (Exception ex)
            {
                // A failed tick is only logged; the repeating timer polls again 100 ms later.
                ClientGlobalValues.AddLog("使用shockwav播放Flash时使用方法JsTheTimeOut出现异常:" + ex.Message, "warn");
            }
        }
    }
}

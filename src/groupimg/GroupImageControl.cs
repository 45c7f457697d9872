/*
 * Plays a list of group image entries on a time schedule, and gives way to a linked media control
 * while that control shows related images. StartPlay sorts the entries by StartTime, and
 * ExcutePlay steps through them with a one-shot timer: an entry inside its window goes to Play
 * until its EndTime, a future entry is waited for through Pause, and an ended one is skipped. The
 * media control's start event passes the matching images to PlayAnotherExcute, and its stop event
 * restarts the schedule.
 */
using System;
using System.Collections.Generic;
using ClientLib.wins;
using ClientLib.objs;
using System.Threading;
using ClientLib.groupmedia;

namespace ClientLib.groupimg
{
    public class GroupImageControl : ClientBaseControl
    {
        //对应的群MediaSwf控件,在其开始播放时开始，结束播放时结束
        private GroupMediaSwfControl _mediaCtrl;
        /// <summary>
        /// Assigning a control also subscribes to its start and stop events, so the value must not
        /// be null.
        /// </summary>
        public GroupMediaSwfControl MediaCtrl
        {
            get { return _mediaCtrl; }
            set { _mediaCtrl = value;
            _mediaCtrl.StartEvent += new GroupImageMediaEventsHandler(_mediaCtrl_startEvent);
            _mediaCtrl.StopEvent += new GroupImageMediaEventsHandler(_mediaCtrl_stopEvent);
            }
        }
        //媒体文件集合
        private List<ClientGroupImageFile> _flist;
        //时间响应组件
        protected System.Timers.Timer t_time;
        //对应的文件集合
        public List<ClientGroupImageFile> FList
        {
            get { return _flist; }
            set { _flist = value; }
        }
        //排序
        public void SortList()
        {
            // Sorts FList in place by ascending StartTime; entries with equal start times keep
            // their order because the shift test is strictly less-than.
            for (int i = 1; i < _flist.Count; i++)
            {
                InsertSort(i);
            }
        }
        //插入排序算法
        private void InsertSort(int i)
        {
            ClientGroupImageFile ctemp = _flist[i];
            int j;
            for (j = i; j > 0 && ctemp.StartTime < _flist[j - 1].StartTime; j--)
            {
                _flist[j] = _flist[j - 1];
            }
            _flist[j] = ctemp;
        }

        //指定了当前播放的文件
        private int list_index = -1;
        //是否可以播放:用于外部筛选参数：如指挥的话，是否播放这个
        public bool isCanPlay = true;
        public GroupImageControl()
        {
            t_time = new System.Timers.Timer();
            t_time.Elapsed += new System.Timers.ElapsedEventHandler(this.TheTimeOut);
            t_time.AutoReset = false;
        }


        public override void StartPlay(object pw, object myp, object obj)
        {
            // myp and obj are kept so that StopPlayAnotherExcute can restart the schedule with the
            // same arguments.
            this.pw = (ClientPreviewWin)pw;
            //存储起来
            x_cp = myp;
            x_par = obj;
            list_index = -1;
            if (FList.Count > 0)
            {
                SortList();
                ExcutePlay();
            }
        }

        //用于执行某一个播放内容
        private void PlayAnyExe(ClientGroupImageFile cexe, double sec)
        {
            Play(cexe);
            t_time.Interval = sec;
            t_time.Start();
        }

        //定时响应事件
        private void TheTimeOut(object s, System.Timers.ElapsedEventArgs e)
        {
            ExcutePlay();
        }
        //执行播放
        public void ExcutePlay()
        {
            //首先播放第0个
            list_index++;
            if (list_index < FList.Count)
            {
                ClientGroupImageFile ctemp = FList[list_index];
                DateTime dt = ClientGlobalValues.GetCurTime();
                // ts turns positive once StartTime has passed, and tss stays positive until
                // EndTime. Example: start 10:00, end 10:05, now 9:58 gives ts of -120000 ms and
                // tss of 420000 ms, so the second branch waits 120000 ms; at 10:00 the first
                // branch plays for 300000 ms.
                TimeSpan ts = dt.Subtract(ctemp.StartTime);
                TimeSpan tss = ctemp.EndTime.Subtract(ClientGlobalValues.GetCurTime());
                if (ts.TotalMilliseconds >= 0 && tss.TotalMilliseconds > 0)
                {
                    //说明在时间范围之内
                    PlayAnyExe(ctemp, tss.TotalMilliseconds);
                }
                else if (ts.TotalMilliseconds < 0 && tss.TotalMilliseconds > 0)
                {
                    //说明还没到时间范围之内，待播放
                    list_index--;
                    // The index was stepped back so the next tick re-checks this same entry. The
                    // wait is the distance to StartTime, which is always above zero in this
                    // branch.
                    PausePlay((Math.Abs(ts.TotalMilliseconds)));
                }
                else
                {
                    //说明超出时间范围之外,不要播放了
                    ExcutePlay();
                }
            }
            else
            {
                //播放完毕，停止播放
                try
                {
                    // Reached after the last entry. An exception from the subclass's StopPlay is
                    // shown as a message instead of reaching the timer.
                    StopPlay("");
                }
                catch (Exception exp) { ClientGlobalValues.ShowErrorMsg("停止群图片播放文件时出现异常:" + exp.Message); }
            }
        }

        //暂停播放
        public void PausePlay(double sec)
        {
            Pause(sec);
            t_time.Interval = sec;
            t_time.Start();

        }

        public virtual void Pause(object obj) { }
        public virtual void Play(object obj) { }
        public override void StopPlay(object obj) { }

        //接受事件------------------
        public void _mediaCtrl_startEvent(object s, GroupImageMediaEventArgs args)
        {
            PlayAnotherExcute(args.imgFiles);
        }
        public void _mediaCtrl_stopEvent(object s, GroupImageMediaEventArgs args)
        {
            StopPlayAnotherExcute();
        }


        //播放另一个别的东西
        //传送的参数为文件集，以逗号隔开
        public void PlayAnotherExcute(string imgFilesx)
        {
            //获取 FList数组中对应的imglists中元素
            //存储到list
            List<ClientListGroupImage> tlist = new List<ClientListGroupImage>();
            // imgFilesx is a comma-separated list of paths, each compared with an exact,
            // case-sensitive match against ImgList FilePath. For example, "a.jpg,b.jpg" selects at
            // most those two entries; a path found again in a later group is not taken twice.
            string[] strx = imgFilesx.Split(',');
            // Matches are collected in schedule order, not in the order the paths were given.
            foreach (ClientGroupImageFile cgif in FList)
            {
                foreach (ClientListGroupImage clgi in cgif.ImgList)
                {
                    //存储到list
                    foreach (string strz in strx)
                    {
                        if (strz.Equals(clgi.FilePath) && !tlist.Exists(t => strz.Equals(t.FilePath)))
                        {
                            tlist.Add(clgi);
                            // The search stops early once one entry per requested path is found.
                            // The List argument binds to the virtual object overload, not back to
                            // this string one.
                            if (tlist.Count == strx.Length)
                            {
                                PlayAnotherExcute(tlist);
                                return;
                            }
                        }
                    }
                }
            }
            // Paths with no match are dropped; if nothing matched at all, nothing is played.
            if (tlist.Count > 0)
            {
                PlayAnotherExcute(tlist);
            }
        }
        //停止另一个
        public void StopPlayAnotherExcute()
        {
            //调用子类重写的StopPlayAnotherExcuteD
            StopPlayAnotherExcuteD();
            //停止
            list_index = -1;
            //重新开始播放
            StartPlay(pw, x_cp, x_par);
        }
        //播放另一个--用于子类重写
        public virtual void PlayAnotherExcute(object obj) { }
        //停止播放另一个--用于子类重写
        public virtual void StopPlayAnotherExcuteD() { }
    }
}

/*
 * Plays a list of mixed-media group entries on a time schedule and leaves the display to
 * subclasses. StartPlay sorts the entries by StartTime, and ExcutePlay steps through them with a
 * one-shot timer. An entry inside its window goes to Play until its EndTime, a future entry is
 * waited for through Pause, and an ended one is skipped. StopPlay is called after the last entry.
 */
using System;
using System.Collections.Generic;
using ClientLib.wins;
using ClientLib.objs;

namespace ClientLib.muti
{
    public class GroupMutiControl : ClientBaseControl
    {
        //媒体文件集合
        private List<ClientGroupMuti> _flist;
        //时间响应组件
        protected System.Timers.Timer t_time;
        //对应的文件集合
        public List<ClientGroupMuti> FList
        {
            get { return _flist; }
            set { _flist = value; }
        }
        //排序
        public void SortList()
        {
            // Stable insertion sort in place: entries with equal StartTime values keep their list
            // order.
            for (int i = 1; i < _flist.Count; i++)
            {
                InsertSort(i);
            }
        }
        //插入排序算法
        private void InsertSort(int i)
        {
            ClientGroupMuti ctemp = _flist[i];
            int j;
            for (j = i; j > 0 && ctemp.StartTime < _flist[j - 1].StartTime; j--)
            {
                _flist[j] = _flist[j - 1];
            }
            _flist[j] = ctemp;
        }

        //指定了当前播放的文件
        private int list_index = -1;
        public GroupMutiControl()
        {
            t_time = new System.Timers.Timer();
            t_time.Elapsed += new System.Timers.ElapsedEventHandler(this.TheTimeOut);
            t_time.AutoReset = false;
        }

        public override void StartPlay(object pw, object myp, object obj)
        {
            this.pw = (ClientPreviewWin)pw;
            // Every start plays the list from its first item. FList must already be set, or this
            // throws. An empty list never starts the timer and never calls StopPlay.
            list_index = -1;
            if (FList.Count > 0)
            {
                SortList();
                ExcutePlay();
            }
        }

        //用于执行某一个播放内容
        private void PlayAnyExe(ClientGroupMuti cexe, double sec)
        {
            Play(cexe);
            // The interval is the milliseconds left until EndTime, so the timer fires as the
            // entry's window closes.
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
            list_index++;
            if (list_index < FList.Count)
            {
                ClientGroupMuti ctemp = FList[list_index];
                DateTime dt = ClientGlobalValues.GetCurTime();
                TimeSpan ts = dt.Subtract(ctemp.StartTime);
                TimeSpan tss = ctemp.EndTime.Subtract(ClientGlobalValues.GetCurTime());
                // Example: an entry from 8:00 to 8:30 checked at 8:10 plays with a 1200000 ms
                // timer; checked at 7:50 it waits 600000 ms; checked at 8:30 or later tss is not
                // positive, so the entry is skipped.
                if (ts.TotalMilliseconds >= 0 && tss.TotalMilliseconds > 0)
                {
                    //说明在时间范围之内
                    PlayAnyExe(ctemp, tss.TotalMilliseconds);
                }
                else if (ts.TotalMilliseconds < 0 && tss.TotalMilliseconds > 0)
                {
                    //说明还没到时间范围之内，待播放
                    list_index--;
                    // The index was stepped back so the next tick re-checks this entry once its
                    // start time arrives.
                    PausePlay(Math.Abs(ts.TotalMilliseconds));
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
                    // An exception from the subclass's StopPlay is shown as an error message
                    // rather than escaping the timer callback.
                    StopPlay("");
                }
                catch (Exception exp) { ClientGlobalValues.ShowErrorMsg("停止Muti文件时出现异常:" + exp.Message); }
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
    }
}

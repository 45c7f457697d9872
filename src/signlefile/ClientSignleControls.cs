/*
 * Items are sorted by StartTime and walked with list_index. The single one-shot t_time re-enters
 * ExcutePlay either at the end of the current item's window or at the start of a pending one.
 * Subclasses supply Play and Pause. The timer has no synchronizing object, so those overrides and
 * StopPlay run on a thread-pool thread and must marshal to the UI thread themselves.
 */
using System;
using System.Collections.Generic;
using ClientLib.objs;
using ClientLib.wins;

namespace ClientLib.signlefile
{
    /// <summary>
    /// Base of the single-file controls: plays each ClientSignleFiles item inside its StartTime ..
    /// EndTime window, waits before it, skips it after it, and stops after the last.
    /// </summary>
    public class ClientSignleControls : ClientBaseControl
    {
        //媒体文件集合
        private List<ClientSignleFiles> _flist;
        //时间响应组件
        protected System.Timers.Timer t_time;
        //对应的文件集合
        public List<ClientSignleFiles> FList
        {
            get { return _flist; }
            set { _flist = value; }
        }
        //排序
        public void SortList()
        {
            // An insertion sort is stable, so items with equal start times keep their configured
            // order.
            for (int i = 1; i < _flist.Count; i++)
            {
                InsertSort(i);
            }
        }
        //插入排序算法
        private void InsertSort(int i)
        {
            ClientSignleFiles ctemp = _flist[i];
            int j;
            // Example: start times 10:00 and then 09:00 give j = 1 and one shift, leaving 09:00
            // first.
            for (j = i; j > 0 && ctemp.StartTime < _flist[j - 1].StartTime; j--)
            {
                _flist[j] = _flist[j - 1];
            }
            _flist[j] = ctemp;
        }

        //指定了当前播放的文件
        private int list_index = -1;
        public ClientSignleControls()
        {
            t_time = new System.Timers.Timer();
            t_time.Elapsed += new System.Timers.ElapsedEventHandler(this.TheTimeOut);
            t_time.AutoReset = false;
        }

        public override void StartPlay(object pw, object myp, object obj)
        {
            this.pw = (ClientPreviewWin)pw;
            // Reset so that a restart begins again from the first item.
            list_index = -1;
            if (FList.Count > 0)
            {
                SortList();
                ExcutePlay();
            }
        }

        //用于执行某一个播放内容
        private void PlayAnyExe(ClientSignleFiles cexe, double sec)
        {
            Play(cexe);
            // The interval is the time left until EndTime, so the timer ends the item when its
            // window closes.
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
                ClientSignleFiles ctemp = FList[list_index];
                // Example: at 10:00:30 with a window of 10:00:00–10:05:00, ts is 30000 and tss is
                // 270000, so the item plays for 270 s. At 09:59:00, ts is −60000, so the code
                // waits 60 s and then checks the same item again. Any other case, including a
                // window that is already over, skips the item at once by recursing, with no timer.
                TimeSpan ts = ClientGlobalValues.GetCurTime().Subtract(ctemp.StartTime);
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
                    // ts is negative here, so its absolute value is the wait until StartTime.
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
                    // An exception is logged here because it would otherwise surface on the
                    // timer's thread.
                    StopPlay("");
                }
                catch (Exception exp) { ClientGlobalValues.ShowErrorMsg("停止单个文件时出现异常:" + exp.Message); }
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
    }
}

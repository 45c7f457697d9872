/*
 * Plays a list of group media entries on the same start and end schedule as the group image
 * control, and tells listeners when related images should start or stop. StartPlay sorts the
 * entries by StartTime, and ExcutePlay uses a one-shot timer to play, wait for or skip each entry,
 * recording a played entry's IsSj flag first. excutePlayImage and StopExcutePlayImage raise
 * StartEvent and StopEvent, which a GroupImageControl subscribes to through its MediaCtrl
 * property.
 */
using System;
using System.Collections.Generic;
using ClientLib.wins;
using ClientLib.objs;

namespace ClientLib.groupmedia
{
    public class GroupMediaSwfControl : ClientBaseControl
    {
        //开始播放关联图片的事件
        public event GroupImageMediaEventsHandler StartEvent;
        //停止播放关联图片的事件
        public event GroupImageMediaEventsHandler StopEvent;
        //是否正在播放关联图片
        private bool isExcute;
        /// <summary>
        /// Set just before each Play call: true only when the entry's IsSj value is the string "1",
        /// false for anything else, including null.
        /// </summary>
        public bool isSj;
        //媒体文件集合
        private List<ClientGroupMediaSwf> _flist;
        //时间响应组件
        protected System.Timers.Timer t_time;
        //对应的文件集合
        public List<ClientGroupMediaSwf> FList
        {
            get { return _flist; }
            set { _flist = value; }
        }
        //排序
        public void SortList()
        {
            // Stable insertion sort of FList in place by StartTime.
            for (int i = 1; i < _flist.Count; i++)
            {
                InsertSort(i);
            }
        }
        //插入排序算法
        private void InsertSort(int i)
        {
            ClientGroupMediaSwf ctemp = _flist[i];
            int j;
            for (j = i; j > 0 && ctemp.StartTime < _flist[j - 1].StartTime; j--)
            {
                _flist[j] = _flist[j - 1];
            }
            _flist[j] = ctemp;
        }

        //指定了当前播放的文件
        private int list_index = -1;
        public GroupMediaSwfControl()
        {
            t_time = new System.Timers.Timer();
            t_time.Elapsed += new System.Timers.ElapsedEventHandler(this.TheTimeOut);
            t_time.AutoReset = false;
        }

        public override void StartPlay(object pw, object myp, object obj)
        {
            this.pw = (ClientPreviewWin)pw;
            // myp and obj are not used here. FList must be set before this call, and an empty list
            // does nothing.
            list_index = -1;
            if (FList.Count > 0)
            {
                SortList();
                ExcutePlay();
            }
        }

        //用于执行某一个播放内容
        private void PlayAnyExe(ClientGroupMediaSwf cexe, double sec)
        {
            if ("1".Equals(cexe.IsSj))
            {
                isSj = true;
            }
            else
            {
                isSj = false;
            }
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
            list_index++;
            if (list_index < FList.Count)
            {
                ClientGroupMediaSwf ctemp = FList[list_index];
                DateTime dt = ClientGlobalValues.GetCurTime();
                TimeSpan ts = dt.Subtract(ctemp.StartTime);
                TimeSpan tss = ctemp.EndTime.Subtract(ClientGlobalValues.GetCurTime());
                // Example: an entry from 14:00 to 14:10 checked at 14:04 plays with a 360000 ms
                // timer; checked at 13:59 it waits 60000 ms; checked at 14:12 it is skipped and
                // the next entry is tried at once.
                if (ts.TotalMilliseconds >= 0 && tss.TotalMilliseconds > 0)
                {
                    //说明在时间范围之内
                    PlayAnyExe(ctemp, tss.TotalMilliseconds);
                }
                else if (ts.TotalMilliseconds < 0 && tss.TotalMilliseconds > 0)
                {
                    //说明还没到时间范围之内，待播放
                    list_index--;
                    // The index was stepped back so the timer re-checks this entry when its start
                    // time arrives.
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
                    StopPlay("");
                }
                catch (Exception exp) { ClientGlobalValues.ShowErrorMsg("停止群MediaSwf文件时出现异常:" + exp.Message); }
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

        //通知关联的图片开始播放，文件为空时通知停止
        public void excutePlayImage(string ImgFiles)
        {
            // A non-empty list raises StartEvent only when someone listens, and marks that images
            // were started. An empty or null list raises StopEvent only if images were started, so
            // repeated empty calls send a single stop. With no StartEvent listener the flag stays
            // false and no stop follows.
            if (!string.IsNullOrEmpty(ImgFiles))
            {
                if (StartEvent != null)
                {
                    isExcute = true;
                    GroupImageMediaEventArgs args = new GroupImageMediaEventArgs(ImgFiles);
                    StartEvent(this, args);
                }
            }
            else if (isExcute)
            {
                isExcute = false;
                StopExcutePlayImage();
            }
        }

        //通知关联的图片停止播放
        public void StopExcutePlayImage()
        {
            // Unlike excutePlayImage, this raises StopEvent whenever someone listens, whatever
            // isExcute holds.
            if (StopEvent != null)
            {
                GroupImageMediaEventArgs args = new GroupImageMediaEventArgs("");
                StopEvent(this, args);
            }
        }
    }
}

/*
 * Base class for players that step through a schedule of URL entries, each with a start and an end
 * time. StartPlay sorts FList by start time and calls ExcutePlay. ExcutePlay shows the current
 * entry until its end, waits out the gap before a future entry, skips expired ones, and calls
 * StopPlay after the last. One one-shot System.Timers.Timer drives the sequence: each play or
 * pause arms it, and its Elapsed handler calls ExcutePlay again. Subclasses supply Play, Pause and
 * StopPlay, and Elapsed runs on a thread-pool thread, so those overrides are called off the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Windows.Forms;

using Timer = System.Timers.Timer;

using ClientLib.objs;
using ClientLib.wins;

namespace ClientLib.urls
{
    /// <summary>
    /// web页面播放器
    /// </summary>
    public class ClientUrlsControl : ClientBaseControl
    {
        #region 参数定义部分

        /// <summary>
        /// The schedule being played. StartPlay reads its Count, so it must be set before
        /// StartPlay.
        /// </summary>
        private List<ClientSignleUrl> _flist = null;
        //执行程序
        protected Timer t_time;

        #endregion

        #region 属性定义部分
        /// <summary>
        /// 获取或设置当前节目完整的文件路径列表
        /// </summary>
        public List<ClientSignleUrl> FList
        {
            get
            {
                return _flist;
            }
            set
            {
                _flist = value;
            }
        }
        #endregion

        #region 事件定义部分

        #endregion
        /// <summary>
        /// 排序列表
        /// </summary>
        public void SortList()
        {
            // Insertion sort by StartTime. The strict less-than keeps entries with equal start
            // times in their given order, so starts 9:00, 8:00, 9:00 become 8:00, 9:00, 9:00, with
            // the two 9:00 entries in their first order.
            for (int p = 1; p < _flist.Count; p++)
                InsertSort(p);
        }

        private void InsertSort(int i)
        {
            ClientSignleUrl tmp1 = _flist[i];
            int j = i;
            for (; j > 0 && tmp1.StartTime < _flist[j - 1].StartTime; j--)
                _flist[j] = _flist[j - 1];
            _flist[j] = tmp1;
        }

        /// <summary>
        /// Index of the entry in play. -1 means none yet, and ExcutePlay increments it before use.
        /// </summary>
        private int list_index = -1;
        public ClientUrlsControl()
        {
            t_time = new Timer();
            t_time.Elapsed += new ElapsedEventHandler(TheTimeOut);
            // One-shot timer: each Start fires Elapsed once, so every step sets a new interval
            // before starting it.
            t_time.AutoReset = false;

           
        }

        public override void StartPlay(object pw, object myp, object obj)
        {
            this.pw = (ClientPreviewWin)pw;
            list_index = -1;
            // An empty list plays nothing and does not call StopPlay.
            if (FList.Count > 0)
            {
                SortList();
                ExcutePlay();
            }
        }

        private void PlayAnyExe(ClientSignleUrl cexe, double sec)
        {
            Play(cexe);
            t_time.Interval = sec;
            t_time.Start();
        }

        private void TheTimeOut(object s, ElapsedEventArgs e)
        {
            ExcutePlay();
        }

        /// <summary>
        /// 执行播放程序
        /// </summary>
        public void ExcutePlay()
        {
            //播放下一个
            list_index++;
            if (list_index < FList.Count)
            {

                ClientSignleUrl cExe = FList[list_index];

                //计算差
                TimeSpan stsp = ClientGlobalValues.GetCurTime().Subtract(cExe.StartTime);
                TimeSpan edsp = cExe.EndTime.Subtract(ClientGlobalValues.GetCurTime());

                // Example at 10:00: an entry from 9:50 to 10:30 plays for 1,800,000 ms, one from
                // 10:05 to 10:30 is waited for 300,000 ms, and one that ended at 9:55 is skipped.
                if (stsp.TotalMilliseconds >= 0 && edsp.TotalMilliseconds > 0)
                {
                    PlayAnyExe(cExe, edsp.TotalMilliseconds);
                }
                else if (stsp.TotalMilliseconds < 0 && edsp.TotalMilliseconds > 0)
                {
                    // Stepping back makes the next timeout retry this same entry, which by then
                    // has started.
                    list_index--;
                    PausePlay(Math.Abs(stsp.TotalMilliseconds));
                }
                else
                {
                    // Expired entries are skipped by recursion, one call for each entry.
                    ExcutePlay();
                }
            }
            else
            {
                try
                {
                    // Past the last entry the sequence ends. A failing StopPlay is reported
                    // instead of being thrown on the timer thread.
                    StopPlay("");
                }
                catch (Exception ex)
                {
                    ClientGlobalValues.ShowErrorMsg("停止Urls文件时出现异常:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 暂停指定时长后继续播放
        /// </summary>
        public void PausePlay(double sec)
        {
            // sec is passed to Pause as its argument, and the override in MyClientWeb ignores it.
            Pause(sec);
            t_time.Interval = sec;
            t_time.Start();
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        /// <param name="obj"></param>
        public virtual void Pause(object obj)
        {
        }
        /// <summary>
        /// 播放指定的媒体
        /// </summary>
        /// <param name="obj"></param>
        public virtual void Play(object obj) { }


        /// <summary>
        /// 停止播放
        /// </summary>
        /// <param name="obj"></param>
        public override void StopPlay(object obj)
        {        }

    }
}

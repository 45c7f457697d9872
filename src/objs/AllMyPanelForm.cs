using System;

namespace ClientLib.objs
{
    /// <summary>
    /// The schedule: allPanelConfig holds "panelId,HH:mm:ss,HH:mm:ss" entries separated by ';',
    /// bfFs the play mode; each parsed entry is one of these with panelId, stime and etime.
    /// </summary>
    public class AllMyPanelForm
    {
        public string panelId;
        public DateTime stime;
        public DateTime etime;
        //播放方式，"24小时连续"时不循环
        public string bfFs;
        public string allPanelConfig;
    }
}

using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using ClientLib.wins;

namespace ClientLib.objs
{
    /// <summary>
    /// Base of every player control: the window and panel it plays in, its stacking order, the
    /// scale from the design size, and the player-wide display flags read from appSettings.
    /// </summary>
    public class ClientBaseControl : UserControl
    {
        //是否在不播放时隐藏或换背景
        public static bool IsUseVisible = ReadFlag("IsUseVisible");
        //等待播放时显示等待背景图
        public static bool IsUseWaitBack = ReadFlag("IsUseWaitBack");
        //不播放时隐藏控件
        public static bool IsUseCtrlVisible = ReadFlag("IsUseCtrlVisible");
        //停止后显示停止背景图
        public static bool IsUseStopBack = ReadFlag("IsUseStopBack");

        public ClientPreviewWin pw;
        //启动时的panel和参数
        public object x_cp;
        public object x_par;
        //是否紧急插播
        public bool isEmerg;
        //从设计尺寸到窗口尺寸的比例
        public SizeF ScaleF = new SizeF(1, 1);

        private int _zindex;
        public int Zindex
        {
            get { return _zindex; }
            set { _zindex = value; }
        }

        private Color _bgColor = Color.Black;
        public Color bgColor
        {
            get { return _bgColor; }
            set { _bgColor = value; }
        }

        private static bool ReadFlag(string name)
        {
            bool flag;
            return bool.TryParse(ConfigurationManager.AppSettings[name], out flag) && flag;
        }

        public virtual void StartPlay(object pw, object myp, object obj) { }
        public virtual void StopPlay(object obj) { }
        public virtual void CloseVoilum(object s) { }
        public virtual void OpenVoilum(object s) { }
    }
}

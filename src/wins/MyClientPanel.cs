/*
 * Panel that holds the controls of one scheduled screen and rescales them whenever its own size
 * changes. The constructor stores the starting size in Tag as width,height and hooks SizeChanged.
 * Each change scales every child by the new size over the stored size, then stores the new size.
 * It also keeps the configured size as text, the real size, the control list and PlayFs for
 * ClientPreviewWin, and closes that window on Escape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ClientLib.objs;
using ClientLib.signlefile;
using Spring.Objects.Factory;
using Spring.Context;
using Spring.Context.Support;

namespace ClientLib.wins
{
    public class MyClientPanel:Panel
    {
        private IContainer components;

        /// <summary>
        /// Owning window, set by ClientPreviewWin once it has the panel; ProcessDialogKey needs it.
        /// </summary>
        public ClientPreviewWin pw;
        /// <summary>
        /// 配置文件中的背景宽度
        /// </summary>
        private string _width;
        /// <summary>
        /// 配置文件中的背景高度
        /// </summary>
        private string _height;
        /// <summary>
        /// 真正的panel宽度
        /// </summary>
        private int _rwidth;
        /// <summary>
        /// 真正的panel高度
        /// </summary>
        private int _rheight;
        /// <summary>
        /// 真正的panel中所用到的具体控件
        /// </summary>
        private IList<ClientBaseControl> _clist;

        /// <summary>
        /// Returned to the caller of showAnyControls; nothing in this class reads it.
        /// </summary>
        private string _playFs;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MyClientPanel
            // 
            this.Name = "MyClientPanel";
            this.Size = new System.Drawing.Size(317, 239);
            this.ResumeLayout(false);
        }

        public MyClientPanel()
        {
            InitializeComponent();
            DoubleBuffered = true;
            // Runs after InitializeComponent, so the first baseline is the designer size of 317 by
            // 239.
            AutoScale(this);
        }

        public string PlayFs
        {
            get { return _playFs; }
            set { _playFs = value; }
        }
        public IList<ClientBaseControl> CtrlList
        {
            get { return _clist; }
            set { _clist = value; }
        }

        public string PWidth
        {
            get { return _width; }
            set { _width = value; }
        }
        public string PHeight
        {
            get { return _height; }
            set { _height = value; }
        }
        public int RWidth
        {
            get { return _rwidth; }
            set { _rwidth = value; }
        }
        public int RHeight
        {
            get { return _rheight; }
            set { _rheight = value; }
        }
        #region 根据应用程序的设置自动适用分辨率窗体上的控件

        /// <summary>
        /// 自动适用分辨率窗体上的控件
        /// </summary>
        /// <param name="frm"></param>
        public void AutoScale(Panel frm)
        {
            //保存Form自己的高度和宽度到Tag里面去


            frm.Tag = frm.Width.ToString() + "," + frm.Height.ToString();





            //绑定窗体Form的SizeChanged事件，当窗体的大小发生改变的时候，所有控件也要改变

            frm.SizeChanged += new EventHandler(frmScreen_SizeChanged);
        }

        /// <summary>
        /// Scales relative to the last size. Example: Tag 1920,1080 and a new size of 960 by 540
        /// give 0.5 by 0.5, and the Tag becomes 960,540, so the next resize is measured from there.
        /// </summary>
        void frmScreen_SizeChanged(object sender, EventArgs e)
        {
            string[] oldSize;





            //拿到窗体的Sender对象，也可以直接写FormResize（参数可以为空），然后直接拿就可以了，这里可以得到当前窗体的宽度和高度

            Control _pTemp = (Control)sender;





            //这样方便在每次缩放的时候，都用窗体的初始宽度和高度去进行比例计算

            oldSize = _pTemp.Tag.ToString().Split(',');









            //计算比例出来，主要是新窗体与老窗体的宽度之比，和高度之比

            float _fRatioX = _pTemp.Width / float.Parse(oldSize[0]);

            float _fRatioY = _pTemp.Height / float.Parse(oldSize[1]);





            // A zero width or height would make the stored baseline zero and later ratios divide
            // by it, so the resize is ignored and the old baseline kept.
            if (_fRatioX == 0 || _fRatioY == 0)
            {
                return;
            }


            _pTemp.Tag = _pTemp.Width.ToString() + "," + _pTemp.Height;







            //遍历窗体中的控件，重新设置控件的宽度和高度

            foreach (Control _pControl in _pTemp.Controls)
            {
                // Scale moves and resizes the child by the ratio, starting from its current
                // bounds.
                _pControl.Scale(new System.Drawing.SizeF(_fRatioX, _fRatioY));//控件的Scale方法

            }





        }
        #endregion
        /// <summary>
        /// Escape on the panel closes and disposes the owning window, so pw must already be set.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Escape:
                    pw.Close();
                    pw.Dispose();
                    break;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}

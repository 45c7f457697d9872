using System.Windows.Forms;

namespace ClientLib.signlefile
{
    partial class MyClientVideo
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AxWMPLib.AxWindowsMediaPlayer MySPlayer;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyClientVideo));
            MySPlayer = new AxWMPLib.AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(MySPlayer)).BeginInit();
            this.SuspendLayout();
            //
            // t_time
            //
            this.t_time.Enabled = false;
            // 
            // MySPlayer
            // 
            this.MySPlayer.Dock = DockStyle.Fill;
            this.MySPlayer.Enabled = true;
            this.MySPlayer.Location = new System.Drawing.Point(0, 0);
            this.MySPlayer.Margin = new Padding(0, 0, 0, 0);
            this.MySPlayer.Name = "MySPlayer";
            this.MySPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("MySPlayer.OcxState")));
            this.MySPlayer.Size = new System.Drawing.Size(150, 150);
            this.MySPlayer.TabIndex = 1;
            // 
            // MyClientVideo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(MySPlayer);
            DoubleBuffered = true;
            this.Margin = new Padding(0);
            this.Name = "MyClientVideo";
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(MySPlayer)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

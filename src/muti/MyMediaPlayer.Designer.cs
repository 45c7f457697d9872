using System.Windows.Forms;
namespace ClientLib.muti
{
    partial class MyMediaPlayer
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private AxWMPLib.AxWindowsMediaPlayer MyPlayer;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyMediaPlayer));
            this.MyPlayer = new AxWMPLib.AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MyPlayer)).BeginInit();
            this.SuspendLayout();

            // 
            // MyPlayer
            // 
            this.MyPlayer.Dock = DockStyle.Fill;
            this.MyPlayer.Enabled = true;
            this.MyPlayer.Location = new System.Drawing.Point(0, 0);
            this.MyPlayer.Name = "MyPlayer";
            this.MyPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("MyPlayer.OcxState")));
            this.MyPlayer.Size = new System.Drawing.Size(261, 185);
            this.MyPlayer.TabIndex = 0;
            // 
            // MyMediaPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(MyPlayer);
            this.Name = "MyMediaPlayer";
            this.Size = new System.Drawing.Size(261, 185);
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MyPlayer)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

    }
}

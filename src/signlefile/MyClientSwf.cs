/*
 * Plays Flash movies and FLV videos in an embedded Shockwave Flash ActiveX control as one of the
 * client's single-file players. Play chooses the movie by file extension. An .swf file is loaded
 * directly, while an .flv file is handed to Swf/flvplayer.swf through FlashVars. Pause and
 * StopPlay both stop the movie and clear it, and StopPlay can also remove and dispose the control.
 * Each public method checks MySwf for null and, when called from another thread, runs itself again
 * on the UI thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using ClientLib.objs;

namespace ClientLib.signlefile
{
    /// <summary>
    /// MyClientSwf flash播放器
    /// </summary>
    public class MyClientSwf : ClientSignleControls  
    {

        #region 对象定义部分
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// StopPlay sets this to null when IsUseVisible is on. From then on, Play, Pause and
        /// StopPlay return at their null checks.
        /// </summary>
        private AxShockwaveFlashObjects.AxShockwaveFlash MySwf;
        #endregion

        #region 控件布局代码

        public MyClientSwf()
        {
            InitializeComponent();
            this.MySwf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MySwf.UseWaitCursor = true;
            // Loop restarts the movie when it reaches its end, and Menu set to false reduces the
            // player's right-click menu.
            this.MySwf.Loop = true;
            this.MySwf.Menu = false;
            this.MySwf.Padding = new System.Windows.Forms.Padding(0);

            this.MySwf.AllowScriptAccess = "always";
            this.MySwf.Menu = false;

            // The startup look applies only with IsUseVisible on. A wait image comes first;
            // otherwise the control is hidden if IsUseCtrlVisible is on.
            if (IsUseVisible)
            {
                if (IsUseWaitBack)
                {
                    ClientGlobalValues.SetWaitBackImage(this);
                }
                else if (IsUseCtrlVisible)
                {
                    this.Visible = false;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyClientSwf));
            this.MySwf = new AxShockwaveFlashObjects.AxShockwaveFlash();
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MySwf)).BeginInit();
            this.SuspendLayout();

            this.t_time.Enabled = false;

            this.MySwf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MySwf.Enabled = true;
            this.MySwf.Location = new System.Drawing.Point(0, 0);
            this.MySwf.Name = "MySwf";
            this.MySwf.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("MySwf.OcxState")));
            this.MySwf.Size = new System.Drawing.Size(356, 195);
            this.MySwf.TabIndex = 0;
            this.MySwf.UseWaitCursor = true;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.MySwf);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MyClientSwf";
            this.Size = new System.Drawing.Size(356, 195);
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MySwf)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        #region 非图形操作相关方法
        /// <summary>
        /// 停止播放
        /// </summary>
        /// <param name="obj"></param>
        public override void StopPlay(object obj)
        {

            if (this.MySwf != null)
            {
                if (this.MySwf.InvokeRequired)
                {
                    this.MySwf.Invoke(new InvokeAnyMethod(StopPlay), obj);
                }
                else
                {
                    // The black background shows once the movie is gone.
                    this.BackColor = System.Drawing.Color.Black;
                    // Any exception from these three calls is swallowed, and a throw skips the
                    // calls that follow it.
                    try
                    {
                        this.MySwf.Stop();
                        t_time.Stop();
                        this.MySwf.Movie = null;
                    }
                    catch (Exception)
                    {
                    }

                    // Removing and disposing the control ends playback for this instance. MySwf is
                    // cleared so the null checks see it.
                    if (IsUseVisible)
                    {
                        this.Controls.Remove(MySwf);
                        MySwf.Dispose();
                        MySwf = null;
                    }


                    if (IsUseStopBack)
                    {
                        ClientGlobalValues.SetStopBackImage(this);
                    }
                    else if (IsUseCtrlVisible)
                    {
                        this.Visible = false;
                    }
                }
            }
        }


        /// <summary>
        /// 暂停播放,清除画面数据
        /// </summary>
        /// <param name="obj"></param>
        public override void Pause(object obj)
        {

            if (this.MySwf != null)
            {
                if (this.MySwf.InvokeRequired)
                {
                    this.MySwf.Invoke(new InvokeAnyMethod(Pause), obj);
                }
                else
                {
                    // Unlike in StopPlay, these calls are not wrapped in try, so an exception from
                    // the control reaches the caller of Pause or of Invoke.
                    this.BackColor = System.Drawing.Color.Black;
                    this.MySwf.Stop();
                    this.MySwf.Movie = null;

                    // The movie is unloaded in every case. Only the changes to the look below
                    // depend on IsUseVisible.
                    if (IsUseVisible)
                    {
                        if (IsUseStopBack)
                        {
                            ClientGlobalValues.SetStopBackImage(this);
                        }
                        else
                        {
                            this.BackgroundImage = null;
                            if (IsUseCtrlVisible)
                            {
                                this.Visible = false;
                            }
                        }

                        this.MySwf.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// 播放指定的媒体,并对画面进行显示
        /// </summary>
        /// <param name="obj"></param>
        public override void Play(object obj)
        {
            if (this.MySwf!=null)
            {
                if (this.MySwf.InvokeRequired)
                {
                    this.MySwf.Invoke(new InvokeAnyMethod(Play), obj);
                }
                else
                {
                    // bgColor comes from the base class and replaces the black left by Pause or
                    // StopPlay.
                    this.BackColor = bgColor;

                    // obj must be a ClientSignleFiles, or the cast throws.
                    ClientSignleFiles cSignleFiles = (ClientSignleFiles)obj;

                    this.Visible = true;
                    this.MySwf.Visible = true;
                    // Base makes relative URLs inside the movie resolve against the resolved Swf
                    // folder.
                    this.MySwf.Base =ClientGlobalValues.GetRealPath("Swf/",isEmerg);
                    this.MySwf.Dock = System.Windows.Forms.DockStyle.Fill;

                    string fpath = "";
                    // The extension check ignores case, so a name ending in .FLV plays too.
                    if (cSignleFiles.FilePath.EndsWith(".flv", StringComparison.OrdinalIgnoreCase))
                    {
                        
                        // Example: FilePath "Swf/clip.flv" loads the resolved Swf/flvplayer.swf
                        // with FlashVars "file=clip.flv". The regex removes only a leading "Swf/".
                        fpath = ClientGlobalValues.GetRealPath("Swf/flvplayer.swf",isEmerg);
                        this.MySwf.FlashVars = "file=" + System.Text.RegularExpressions.Regex.Replace(cSignleFiles.FilePath, "^Swf/", "");
                    }
                    else if (cSignleFiles.FilePath.EndsWith(".swf", StringComparison.OrdinalIgnoreCase))
                    {
                        fpath = ClientGlobalValues.GetRealPath(cSignleFiles.FilePath,isEmerg);
                        // A movie gets none of the variables an earlier video passed to the player.
                        this.MySwf.FlashVars = "";
                    }
                    else
                    {
                        // Any other extension sets Movie to an empty string, so nothing is loaded
                        // while the control stays visible.
                        fpath = "";
                    }

                    // FlashVars is set above, before Movie, so the new movie starts with the
                    // variables meant for this file.
                    this.MySwf.Movie = fpath;

                }
            }
        }


        #endregion
    }
}

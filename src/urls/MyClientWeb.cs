/*
 * Shows scheduled web pages in a WinForms WebBrowser, as the concrete player that
 * ClientUrlsControl's timer drives. Play casts its argument to ClientSignleUrl, can show back and
 * forward buttons over the page, decodes the URL, and loads it either as is or through
 * GetRealPath. Pause loads about:blank and may hide the browser. StopPlay also stops the timer
 * and, with IsUseVisible on, disposes the browser. Pages are kept inside this control: new windows
 * are cancelled, and each loaded page has its links and forms retargeted to _self.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClientLib.objs;

namespace ClientLib.urls
{
    /// <summary>
    /// MyClientWeb 控件播放器
    /// </summary>
    public class MyClientWeb : ClientUrlsControl
    {
       
        #region 对象定义部分
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser MyWeb;
        /// <summary>
        /// Back button over the top-left corner of the page, shown only for entries with IsUseTools
        /// set.
        /// </summary>
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// Forward button, placed just to the right of button1.
        /// </summary>
        private System.Windows.Forms.Button button2;
        #endregion

        #region 事件定义部分
       
        #endregion

        #region 控件布局代码

        public MyClientWeb()
        {
            InitializeComponent();
            this.MyWeb.ScrollBarsEnabled = true;
            // Script errors are left for the browser to report, and DocumentCompleted sets the
            // same value again.
            this.MyWeb.ScriptErrorsSuppressed = false;
            // Drag-and-drop, shortcuts and the context menu are turned off, so a viewer cannot
            // navigate by dropping files, pressing keys or right-clicking.
            this.MyWeb.AllowWebBrowserDrop = false;
            this.MyWeb.WebBrowserShortcutsEnabled = false;
            this.MyWeb.IsWebBrowserContextMenuEnabled = false;

            this.MyWeb.Padding = new System.Windows.Forms.Padding(0);
            // DocumentCompleted keeps links inside this browser, and NewWindow blocks any new
            // window that still opens.
            this.MyWeb.DocumentCompleted +=new WebBrowserDocumentCompletedEventHandler(MyWeb_DocumentCompleted);
            this.MyWeb.NewWindow += new System.ComponentModel.CancelEventHandler(MyWeb_NewWindow);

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

        /// <summary>
        /// button2 and button1 are added before MyWeb, so they sit in front of the docked browser
        /// and overlay its top-left corner.
        /// </summary>
        private void InitializeComponent()
        {
            this.MyWeb = new System.Windows.Forms.WebBrowser();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.MyWeb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MyWeb.Location = new System.Drawing.Point(0, 0);
            this.MyWeb.MinimumSize = new System.Drawing.Size(20, 20);
            this.MyWeb.Name = "MyWeb";
            this.MyWeb.Size = new System.Drawing.Size(307, 154);
            this.MyWeb.TabIndex = 0;
            this.MyWeb.WebBrowserShortcutsEnabled = false;

            this.button1.AutoSize = true;
            this.button1.Image = ClientLib.Properties.Resources.back;
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(34, 34);
            this.button1.TabIndex = 1;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);

            this.button2.AutoSize = true;
            this.button2.Image = ClientLib.Properties.Resources.forward;
            this.button2.Location = new System.Drawing.Point(34, 0);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(34, 34);
            this.button2.TabIndex = 2;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Visible = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.MyWeb);
            this.Name = "MyClientWeb";
            this.Size = new System.Drawing.Size(307, 154);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #region 非图形操作相关方法

        /// <summary>
        /// 停止播放
        /// </summary>
        /// <param name="obj"></param>
        public override void StopPlay(object obj)
        {

            if (this.MyWeb != null)
            {
                if (this.MyWeb.InvokeRequired)
                {
                    this.MyWeb.Invoke(new InvokeAnyMethod(StopPlay), obj);
                }
                else
                {
                    // Stopping the timer ends the schedule, so no later Elapsed starts another
                    // entry.
                    t_time.Stop();
                    // Loading about:blank clears the page before the browser may be released.
                    this.MyWeb.Url = new Uri("about:blank");

                    if (IsUseVisible)
                    {
                        this.Controls.Remove(MyWeb);
                        // After MyWeb is released and set to null, Play and Pause do nothing until
                        // the control is created again, and its back and forward buttons go.
                        MyWeb.Dispose();
                        MyWeb = null;
                        this.button1.Visible = false;
                        this.button2.Visible = false;
                    }

                    // A stop image takes precedence. Without one, the control is hidden only if
                    // IsUseCtrlVisible is on.
                    if (IsUseStopBack)
                    {
                        ClientGlobalValues.SetStopBackImage(this);
                    }
                    else
                    {
                        if (IsUseCtrlVisible)
                        {
                            this.Visible = false;
                        }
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

            if (this.MyWeb != null)
            {
                if (this.MyWeb.InvokeRequired)
                {
                    this.MyWeb.Invoke(new InvokeAnyMethod(Pause), obj);
                }
                else
                {
                    // The page is replaced by a blank one. The timer is not stopped here, because
                    // ClientUrlsControl armed it to resume the schedule.
                    this.MyWeb.Url = new Uri("about:blank");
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

                        this.MyWeb.Visible = false;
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
            if (this.MyWeb != null)
            {
                if (this.MyWeb.InvokeRequired)
                {
                    this.MyWeb.Invoke(new InvokeAnyMethod(Play), obj);
                }
                else
                {
                    // obj must be a ClientSignleUrl, or the cast throws.
                    ClientSignleUrl cSignleUrl = (ClientSignleUrl)obj;

                    try
                    {

                        // IsUseTools decides whether the back and forward buttons overlay the
                        // page. Any error while setting them is swallowed, so the page still
                        // loads.
                        if (cSignleUrl.IsUseTools)
                        {
                            SetButtonSize();
                           
                            this.button1.Visible = true;
                            this.button2.Visible = true;

                        }
                        else
                        {
                            this.button1.Visible = false;
                            this.button2.Visible = false;
                        }

                    }
                    catch (Exception)
                    {
                    }
                    this.MyWeb.ScriptErrorsSuppressed = false;
                    this.Visible = true;
                    
                    this.MyWeb.Dock = System.Windows.Forms.DockStyle.Fill;
                    this.MyWeb.Visible = true;

            
                    string url = ClientGlobalValues.DecodeString(cSignleUrl.Url);
                    if (url.StartsWith("http://"))
                    {
                        this.MyWeb.Url = new Uri(url);
                    }
                    else
                    {
                        this.MyWeb.Url = new Uri(ClientGlobalValues.GetRealPath(url, isEmerg));
                    }
                }


            }
        }


        /// <summary>
        /// Puts both buttons back to 34 by 34, with button2 right next to button1.
        /// </summary>
        private void SetButtonSize()
        {
            try
            {
                this.button1.Size = new System.Drawing.Size(34, 34);
                this.button2.Size = new System.Drawing.Size(34, 34);
                this.button2.Location = new System.Drawing.Point(34, 0);
            }
            catch (Exception)
            {

            }
       }

        private void MyWeb_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // A page that finishes loading after StopPlay released the browser is ignored.
            if (this.MyWeb == null)
            {
                return;
            }
            try
            {
                this.MyWeb.ScriptErrorsSuppressed = false;
            }
            catch (Exception ex)
            {
                ex = null;
            }
            // Retargeting every link and form to _self makes clicks and submits load in this
            // browser instead of a new window.
            foreach(HtmlElement xxxxx in this.MyWeb.Document.Links) {
	            xxxxx.SetAttribute("target", "_self");
            }
            foreach (HtmlElement xxxxx in this.MyWeb.Document.Forms)
            {
                xxxxx.SetAttribute("target", "_self");
            }
           
        }

        private void MyWeb_NewWindow(object sender, CancelEventArgs e)
        {
            // Cancelling stops the browser from opening any separate window, such as a pop-up or a
            // target that the retargeting did not reach.
            e.Cancel = true;
        }

        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            // Back and forward act on the WebBrowser's own history. StopPlay hides them when it
            // releases MyWeb.
            this.MyWeb.GoBack();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // GoForward has no effect when there is no forward history.
            this.MyWeb.GoForward();
        }

    }
}

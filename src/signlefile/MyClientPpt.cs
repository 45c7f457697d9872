/*
 * Shows a document in an embedded Internet Explorer ActiveX browser as one of the client's
 * single-file players. Play casts its argument to ClientSignleFiles, re-adds and sizes the browser
 * through InitMyWeb, and navigates to the path that ClientGlobalValues.GetRealPath resolves. Pause
 * hides the browser, and StopPlay can remove and dispose it. Each of the three public methods
 * first checks MyWeb for null and, when called off the UI thread, runs itself again through Invoke
 * with the same argument. NavigateComplete2 stores the loaded document in oDocument by late
 * binding, and Play and StopPlay clear it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Reflection;

using ClientLib.objs;

namespace ClientLib.signlefile
{
    /// <summary>
    /// MyClientPpt IE媒体播放器
    /// </summary>
    public class MyClientPpt : ClientSignleControls  
    {

        #region 对象定义部分
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Browser that renders the file. StopPlay sets it to null when IsUseVisible is on, and
        /// from then on every public method returns at its null check.
        /// </summary>
        private AxSHDocVw.AxWebBrowser MyWeb;

        /// <summary>
        /// Document of the last finished navigation, read by reflection in
        /// axWebBrowser_NavigateComplete. Play and StopPlay reset it to null.
        /// </summary>
        private object oDocument;
        #endregion

        #region Native methods

        /// <summary>
        /// Registers a message by name and returns its id, or 0 on failure. Every process that
        /// registers the same name gets the same id.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern Int32 RegisterWindowMessage(ref String lpString);

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        private static extern IntPtr SendMessage(IntPtr hwnd, Int32 wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Turns the LRESULT answered for that message into a COM object of the interface that riid
        /// names.
        /// </summary>
        [DllImport("OLEACC.dll")]
        public static extern int ObjectFromLresult(IntPtr lResult, ref Guid riid, IntPtr wParam, ref Object ppvObject);

        #endregion

        #region 控件布局代码
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 终端界面初始 关联信息
        /// </summary>
        private void InitializeComponent()
        {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyClientPpt));
          
            this.MyWeb = new AxSHDocVw.AxWebBrowser();

            ((System.ComponentModel.ISupportInitialize)(this.t_time)).BeginInit();

            ((System.ComponentModel.ISupportInitialize)(this.MyWeb)).BeginInit();
            this.SuspendLayout();

            this.t_time.Enabled = false;

            this.MyWeb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MyWeb.Enabled = true;
            this.MyWeb.Location = new System.Drawing.Point(0, 0);
            this.MyWeb.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("MyWeb.OcxState")));
            this.MyWeb.Size = new System.Drawing.Size(150, 150);
            this.MyWeb.TabIndex = 0;


            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MyWeb);
            this.Name = "MyClientPpt";

            ((System.ComponentModel.ISupportInitialize)(this.t_time)).EndInit();

            ((System.ComponentModel.ISupportInitialize)(this.MyWeb)).EndInit();

            this.ResumeLayout(false);

        }
        #endregion
        
        #region 非图形操作相关方法
        /// <summary>
        /// 设置媒体播放器参数
        /// </summary>
        public MyClientPpt()
        {
            // The browser must exist before the handlers and properties below are set on it.
            InitializeComponent();

            this.MyWeb.Padding = new System.Windows.Forms.Padding(0);

            this.MyWeb.DownloadComplete += new EventHandler(MyWeb_DownloadComplete);
            this.MyWeb.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(axWebBrowser_NavigateComplete);

            // Silent keeps the browser from showing its own dialog boxes, such as script error
            // prompts.
            this.MyWeb.Silent = true;
            this.MyWeb.RegisterAsBrowser = true;

            // Unlike the other players, this choice does not depend on IsUseVisible. A wait image
            // wins; otherwise IsUseCtrlVisible hides the control.
            if (IsUseWaitBack)
            {
                ClientGlobalValues.SetWaitBackImage(this);
            }
            else if (IsUseCtrlVisible)
            {
                this.Visible = false;
            }

        }
        private void MyWeb_DownloadComplete(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 停止播放,清除画面数据
        /// </summary>
        /// <param name="obj"></param>
        public override void StopPlay(object obj)
        {
            if (this.MyWeb != null)
            {

                // Invoke blocks until the UI thread has run StopPlay with the same argument, so
                // the caller returns only after the stop is done.
                if (this.MyWeb.InvokeRequired)
                {
                    this.MyWeb.Invoke(new InvokeAnyMethod(StopPlay), obj);
                }
                else
                {
                    t_time.Stop();
                    oDocument = null;

                    // With IsUseVisible on, the browser is removed and disposed. Errors from
                    // Dispose are swallowed, so the field is still cleared.
                    if (IsUseVisible)
                    {
                        this.Controls.Remove(MyWeb);

                        try
                        {
                            this.MyWeb.Dispose();
                        }
                        catch (Exception)
                        {
                        }
                        MyWeb = null;
                    }


                    // A stop image takes precedence. Without one, the control is hidden only if
                    // IsUseCtrlVisible is on.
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

            if (this.MyWeb != null)
            {
                if (this.MyWeb.InvokeRequired)
                {
                    this.MyWeb.Invoke(new InvokeAnyMethod(Pause), obj);
                }
                else
                {
                    // Pause does not navigate away, so the page stays loaded in the hidden
                    // browser. With IsUseVisible off, Pause changes nothing at all.
                    if (IsUseVisible)
                    {
                        if (IsUseStopBack)
                        {
                            ClientGlobalValues.SetStopBackImage(this);
                        }
                        else
                        {
                            // Without a stop image, any background image is cleared before the
                            // control may be hidden.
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
                    // obj must be a ClientSignleFiles; any other type throws InvalidCastException
                    // here, on the UI thread.
                    ClientSignleFiles cSignleFiles = (ClientSignleFiles)obj;
                    // InitMyWeb adds the browser to Controls again, sizes it to this control and
                    // brings it to the front.
                    InitMyWeb();
                    try
                    {
                        // Detaching is wrapped in try, so a failure here cannot stop the
                        // navigation below.
                        this.MyWeb.DocumentComplete -= new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(MyWeb_DocumentComplete);
                    }
                    catch (Exception)
                    {
                    }
                    this.Visible = true;



                    this.MyWeb.Dock = DockStyle.Fill;
                    this.MyWeb.Visible = true;

                    // Missing.Value fills each optional COM argument of Navigate: flags, target
                    // frame, post data and headers.
                    Object nothing = System.Reflection.Missing.Value;


                    // Cleared so that no document from the previous file is kept until
                    // NavigateComplete2 sets it again.
                    oDocument = null;

                    this.MyWeb.Silent = true;
                    // The file path is resolved through GetRealPath together with isEmerg before
                    // navigating.
                    this.MyWeb.Navigate(ClientGlobalValues.GetRealPath(cSignleFiles.FilePath, isEmerg), ref nothing, ref nothing, ref nothing, ref nothing);
                }
            }
        }

        /// <summary>
        /// Hides the page's scroll bars by setting the body's overflow to hidden, then moves focus
        /// to pw.
        /// </summary>
        private void MyWeb_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
        {
            mshtml.IHTMLDocument2 dom = (mshtml.IHTMLDocument2)this.MyWeb.Document;

            dom.body.style.overflow = "hidden";
            this.pw.Select();
        }

        public void axWebBrowser_NavigateComplete(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
        {
            object o = e.pDisp;
            // pDisp is the browser object whose navigation finished. Its Document property is read
            // by late binding through IDispatch.
            oDocument = o.GetType().InvokeMember("Document",
                System.Reflection.BindingFlags.GetProperty, null, o, null);

            object oApplication = o.GetType().InvokeMember("Application",
                System.Reflection.BindingFlags.GetProperty, null, oDocument, null);

            o.GetType().InvokeMember("Name",
                System.Reflection.BindingFlags.GetProperty, null, oApplication, null);
        }
        /// <summary>
        /// 设置IE播放器参数
        /// </summary>
        private void InitMyWeb()
        {
            // Applies the designer settings again each time Play runs, including the saved
            // OcxState.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyClientPpt));
            this.MyWeb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MyWeb.Enabled = true;
            this.MyWeb.Location = new System.Drawing.Point(0, 0);
            this.MyWeb.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("MyWeb.OcxState")));
            // Sizes the browser to this control's current size instead of the designer's 150 by
            // 150. Dock Fill then keeps it filling the control.
            this.MyWeb.Size = new System.Drawing.Size(this.Width, this.Height);
            this.MyWeb.TabIndex = 0;

            this.Controls.Add(this.MyWeb);
            // BringToFront places the browser above any other child of this control.
            this.MyWeb.BringToFront();
        }

        /// <summary>
        /// Gets a reference to the HTML document object model.
        /// </summary>
        /// <param name="hwnd">The window handle that we're going to use to query the
        /// object model from.</param>
        /// <returns></returns>
        private mshtml.IHTMLDocument2 GetDomFromHwnd(IntPtr hwnd)
        {
            // ptr receives the COM object that ObjectFromLresult builds.
            Object ptr = new Object();

            // IID for the HTMLDocument, from MSHTML.dll == {332C4425-26CB-11D0-B483-00C04FD90119}
            Guid iid = new Guid("332C4425-26CB-11D0-B483-00C04FD90119");
            string wm_HtmlGetobject = "WM_Html_GETOBJECT ";
            // The window that owns hwnd recognizes the request by this shared message id.
            Int32 msgid = RegisterWindowMessage(ref wm_HtmlGetobject);

            if (msgid == 0)
            {
                throw new Exception("Unable to register windows message in getDOMFromHwnd() ");
            }

            // SendMessage blocks until the target window answers. ObjectFromLresult then converts
            // that answer.
            IntPtr lngres = SendMessage(hwnd, msgid, (System.IntPtr)0, (System.IntPtr)0);
            ObjectFromLresult(lngres, ref iid, (IntPtr)0, ref ptr);
            // The cast throws if ptr does not implement IHTMLDocument2.
            return (mshtml.IHTMLDocument2)ptr;

        }
        #endregion

    }
}

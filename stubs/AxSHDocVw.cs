// Stand-in for the Internet Explorer ActiveX control (AxSHDocVw) and the mshtml types its caller
// names: a renderer that cannot be had here. Navigate records and paints the location, then raises
// NavigateComplete2 with the browser as pDisp; Document and Application lead back to the browser.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);

    public class DWebBrowserEvents2_NavigateComplete2Event
    {
        public object pDisp;
        public object uRL;
        public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL)
        {
            this.pDisp = pDisp;
            this.uRL = uRL;
        }
    }

    public class DWebBrowserEvents2_DocumentCompleteEvent
    {
        public object pDisp;
        public object uRL;
        public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp, object uRL)
        {
            this.pDisp = pDisp;
            this.uRL = uRL;
        }
    }

    public class AxWebBrowser : Control, ISupportInitialize
    {
        public bool Silent;
        public bool RegisterAsBrowser;
        public AxHost.State OcxState;
        public string LocationURL { get; private set; }

        public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
#pragma warning disable 67 // named by the caller, never raised here
        public event EventHandler DownloadComplete;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
#pragma warning restore 67

        public AxWebBrowser()
        {
            BackColor = Color.White;
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>
        /// The real control returns the page's HTML document here. This stub returns the control
        /// itself, which implements none of the mshtml interfaces.
        /// </summary>
        public object Document
        {
            get { return this; }
        }

        public object Application
        {
            get { return this; }
        }

        /// <summary>
        /// The real control starts loading and raises NavigateComplete2 later. This stub raises it
        /// before returning and ignores the flags, target frame, post data and headers.
        /// </summary>
        public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
        {
            LocationURL = url;
            Invalidate();
            if (NavigateComplete2 != null)
            {
                NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event(this, url));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(LocationURL ?? "", Font, Brushes.Black, 4, 4);
        }
    }
}

namespace mshtml
{
    public interface IHTMLStyle
    {
        string overflow { get; set; }
    }

    public interface IHTMLElement
    {
        IHTMLStyle style { get; }
    }

    public interface IHTMLDocument2
    {
        IHTMLElement body { get; }
    }
}

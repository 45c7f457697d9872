// Stand-in for the Windows Media Player ActiveX control (AxWMPLib), a device and renderer that
// cannot be had here: a plain control with the members the player calls. It plays nothing; it
// paints the current file name and raises the play states the callers switch on.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxWMPLib
{
    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);
    public delegate void _WMPOCXEvents_MouseDownEventHandler(object sender, _WMPOCXEvents_MouseDownEvent e);

    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;
        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public class _WMPOCXEvents_MouseDownEvent
    {
        public short nButton;
        public int fX;
        public int fY;
        public _WMPOCXEvents_MouseDownEvent(short nButton, int fX, int fY)
        {
            this.nButton = nButton;
            this.fX = fX;
            this.fY = fY;
        }
    }

    public class WMPSettings
    {
        public bool enableErrorDialogs;
        public int volume = 50;
        public bool mute;
        public int playCount = 1;
        public bool loop;

        /// <summary>
        /// Only "loop" is kept here; the real settings.setMode also takes other modes, such as
        /// "shuffle" and "autoRewind", which this stub ignores.
        /// </summary>
        public void setMode(string mode, bool value)
        {
            if (mode == "loop")
            {
                loop = value;
            }
        }
    }

    public class WMPControls
    {
        private readonly AxWindowsMediaPlayer player;
        public WMPControls(AxWindowsMediaPlayer player)
        {
            this.player = player;
        }
        public void play()
        {
            player.Start();
        }
        public void stop()
        {
            player.Halt();
        }
    }

    /// <summary>
    /// Every file plays for PassLength milliseconds. State 10 when a URL is ready, 3 while playing,
    /// 8 when the last of playCount passes ends (never while loop is on), then 1.
    /// </summary>
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        public static int PassLength = 2000;

        private readonly Timer passTimer = new Timer();
        private string url;
        private int pass;

        public string uiMode;
        public bool enableContextMenu;
        public bool stretchToFit;
        public bool fullScreen;
        public AxHost.State OcxState;
        public readonly WMPSettings settings = new WMPSettings();
        public readonly WMPControls Ctlcontrols;
        /// <summary>The last play state raised.</summary>
        public int playState;

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_MouseDownEventHandler MouseDownEvent;

        public AxWindowsMediaPlayer()
        {
            Ctlcontrols = new WMPControls(this);
            passTimer.Tick += PassEnded;
            BackColor = Color.Black;
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Setting a URL loads it and starts playing, as autoStart does.</summary>
        public string URL
        {
            get { return url ?? ""; }
            set
            {
                Halt();
                url = value;
                Invalidate();
                if (!string.IsNullOrEmpty(value))
                {
                    Raise(10);
                    Start();
                }
            }
        }

        internal void Start()
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            pass = 0;
            passTimer.Interval = PassLength;
            passTimer.Start();
            Raise(3);
        }

        internal void Halt()
        {
            if (passTimer.Enabled)
            {
                passTimer.Stop();
                Raise(1);
            }
        }

        private void PassEnded(object sender, EventArgs e)
        {
            pass++;
            if (settings.loop || pass < settings.playCount)
            {
                return;
            }
            passTimer.Stop();
            Raise(8);
            Raise(1);
        }

        /// <summary>
        /// This stub raises only 10, 3, 8 and 1, while the real control also passes through states
        /// such as 9 (transitioning) and 6 (buffering).
        /// </summary>
        private void Raise(int state)
        {
            playState = state;
            if (PlayStateChange != null)
            {
                PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent(state));
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (MouseDownEvent != null)
            {
                // nButton is the MouseButtons value cast to short, whereas the real control passes
                // 1, 2 or 4 for the left, right or middle button.
                MouseDownEvent(this, new _WMPOCXEvents_MouseDownEvent((short)e.Button, e.X, e.Y));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = System.IO.Path.GetFileName(URL) + (settings.mute ? " (muted)" : " volume " + settings.volume);
            e.Graphics.DrawString(text, Font, Brushes.White, 4, 4);
        }
    }
}

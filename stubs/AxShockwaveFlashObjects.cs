// Stand-in for the Flash ActiveX control (AxShockwaveFlashObjects), a renderer that cannot be had
// here: a movie is TotalFrames frames advancing at a fixed rate; the control paints the movie name
// and the current frame.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        /// <summary>Frames of every movie, and milliseconds a frame.</summary>
        public static int Frames = 20;
        public static int FrameLength = 100;

        private readonly Timer frameTimer = new Timer();
        private string movie;
        private int frame;

        public bool Loop;
        public bool Menu;
        public string AllowScriptAccess;
        public string Base;
        public string FlashVars;
        public AxHost.State OcxState;

        public AxShockwaveFlash()
        {
            frameTimer.Interval = FrameLength;
            frameTimer.Tick += NextFrame;
            BackColor = Color.Black;
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Setting a movie loads it at frame 0 and plays it.</summary>
        public string Movie
        {
            get { return movie; }
            set
            {
                movie = value;
                frame = 0;
                if (string.IsNullOrEmpty(value))
                {
                    frameTimer.Stop();
                }
                else
                {
                    frameTimer.Start();
                }
                Invalidate();
            }
        }

        public int TotalFrames
        {
            get { return string.IsNullOrEmpty(movie) ? 0 : Frames; }
        }

        public int CurrentFrame()
        {
            return frame;
        }

        public void GotoFrame(int frameNum)
        {
            frame = frameNum;
            Invalidate();
        }

        public void Play()
        {
            if (!string.IsNullOrEmpty(movie))
            {
                frameTimer.Start();
            }
        }

        public void Stop()
        {
            frameTimer.Stop();
        }

        /// <summary>The last frame is TotalFrames - 1; a looping movie goes back to 0 after it.</summary>
        private void NextFrame(object sender, EventArgs e)
        {
            if (frame < TotalFrames - 1)
            {
                frame++;
            }
            else if (Loop)
            {
                frame = 0;
            }
            else
            {
                frameTimer.Stop();
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!string.IsNullOrEmpty(movie))
            {
                string text = System.IO.Path.GetFileName(movie) + " " + FlashVars + " frame " + frame + "/" + TotalFrames;
                e.Graphics.DrawString(text, Font, Brushes.White, 4, 4);
            }
        }
    }
}

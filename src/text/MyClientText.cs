/*
 * All three overrides marshal to the UI thread, because the base class's timer calls them from a
 * pool thread. Play shows the control and hands the item and ScaleF to ScrollTextX. Pause stops
 * the scrolling and hides the picture box, then either shows the stop background or hides the
 * control, depending on the appSettings flags. StopPlay also stops t_time, so the schedule starts
 * no further item.
 */
using System.Drawing;
using System.Windows.Forms;
using ClientLib.objs;
using ClientLib.signlefile;

namespace ClientLib.text
{
    /// <summary>
    /// Scrolling text control: plays each ClientSignleText item on its schedule through
    /// ScrollTextX in a docked PictureBox, scaled like the panel.
    /// </summary>
    public class MyClientText : ClientSignleControls
    {
        private PictureBox MyPicbox;
        private ScrollTextX scroll;

        public MyClientText()
        {
            MyPicbox = new PictureBox();
            MyPicbox.Dock = DockStyle.Fill;
            MyPicbox.Name = "MyPicbox";
            this.Controls.Add(MyPicbox);
            this.DoubleBuffered = true;
            scroll = new ScrollTextX();
            // Before its first item the control shows either the wait background or nothing. If
            // IsUseVisible is false, it stays visible and blank.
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

        public override void StopPlay(object obj)
        {
            if (MyPicbox.InvokeRequired)
            {
                MyPicbox.Invoke(new InvokeAnyMethod(this.StopPlay), new object[] { obj });
                return;
            }
            // Stopped first, so a pending tick cannot start another item after the stop.
            t_time.Stop();
            Pause(obj);
        }

        public override void Pause(object obj)
        {
            if (MyPicbox.InvokeRequired)
            {
                MyPicbox.Invoke(new InvokeAnyMethod(this.Pause), new object[] { obj });
                return;
            }
            scroll.StopAny();
            MyPicbox.Visible = false;
            // The base class also calls Pause while waiting for a later item, so the stop
            // background appears between items as well.
            if (IsUseStopBack)
            {
                ClientGlobalValues.SetStopBackImage(this);
            }
            else if (IsUseCtrlVisible)
            {
                this.Visible = false;
            }
        }

        public override void Play(object obj)
        {
            if (MyPicbox.InvokeRequired)
            {
                MyPicbox.Invoke(new InvokeAnyMethod(this.Play), new object[] { obj });
                return;
            }
            // Undoes any hiding done by the constructor or by Pause.
            this.Visible = true;
            MyPicbox.Visible = true;
            scroll.DrawString((ClientSignleText)obj, MyPicbox, ScaleF);
        }
    }
}

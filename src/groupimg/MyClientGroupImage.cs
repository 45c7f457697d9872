using System.Collections.Generic;
using System.Windows.Forms;
using ClientLib.objs;

namespace ClientLib.groupimg
{
    /// <summary>
    /// Image set: shows the ImgList entries of the item due now in turn, each for its PlayTime with
    /// its Option through ImageOptionsx; while a linked media control asks, the images it names
    /// instead, and its own schedule again when that stops.
    /// </summary>
    public class MyClientGroupImage : GroupImageControl
    {
        private PictureBox MyPicbox;
        private ImageOptionsx ios;
        //切换图片的定时器
        private System.Timers.Timer img_timer;
        private List<ClientListGroupImage> imgList;
        private int img_index;

        public MyClientGroupImage()
        {
            MyPicbox = new PictureBox();
            MyPicbox.Dock = DockStyle.Fill;
            MyPicbox.SizeMode = PictureBoxSizeMode.StretchImage;
            MyPicbox.Name = "MyPicbox";
            this.Controls.Add(MyPicbox);
            this.DoubleBuffered = true;
            ios = new ImageOptionsx();
            img_timer = new System.Timers.Timer();
            img_timer.AutoReset = false;
            img_timer.Elapsed += (s, e) => NextImage(null);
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

        public override void Play(object obj)
        {
            ShowList(((ClientGroupImageFile)obj).ImgList);
        }

        /// <summary>
        /// The linked media control's images replace the schedule until it stops.
        /// </summary>
        public override void PlayAnotherExcute(object obj)
        {
            t_time.Stop();
            ShowList((List<ClientListGroupImage>)obj);
        }

        public override void StopPlayAnotherExcuteD()
        {
            img_timer.Stop();
        }

        public override void Pause(object obj)
        {
            img_timer.Stop();
            imgList = null;
            NextImage(null);
        }

        public override void StopPlay(object obj)
        {
            t_time.Stop();
            Pause(obj);
            if (IsUseStopBack)
            {
                ClientGlobalValues.SetStopBackImage(this);
            }
        }

        private void ShowList(List<ClientListGroupImage> list)
        {
            img_timer.Stop();
            imgList = list;
            img_index = -1;
            NextImage(null);
        }

        /// <summary>
        /// Shows the next entry of imgList, or clears the picture when there is none.
        /// </summary>
        private void NextImage(object obj)
        {
            if (MyPicbox.InvokeRequired)
            {
                MyPicbox.Invoke(new InvokeAnyMethod(this.NextImage), new object[] { obj });
                return;
            }
            if (imgList == null || imgList.Count == 0)
            {
                MyPicbox.Image = null;
                return;
            }
            img_index = (img_index + 1) % imgList.Count;
            ClientListGroupImage img = imgList[img_index];
            ios.ShowImageByAny(img.FilePath, MyPicbox, img.Option);
            double ms = ClientGlobalValues.GetTimesFromStr(img.PlayTime);
            if (ms > 0)
            {
                img_timer.Interval = ms;
                img_timer.Start();
            }
        }
    }
}

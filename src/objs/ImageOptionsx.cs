/*
 * Shows an image in a PictureBox with a transition effect chosen by a direction string.
 * ShowImageByAny loads the image, scales it to the box into other_show_bitmap, works out a frame
 * count wspeed and a per-frame step from the box size, draws the first frame and starts a one-shot
 * timer. Each tick draws the next frame straight onto the box surface through gx until fors_i
 * reaches wspeed. Then ShowImage sets the image as the box's Image, so it stays after repaints.
 * The two blinds types instead build the picture pixel by pixel inside ShowImageByAny, and a new
 * ShowImageByAny call resets fors_i and every field a running transition reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Threading;
using System.Timers;
using System.Drawing.Drawing2D;

namespace ClientLib.objs
{
    public class ImageOptionsx
    {
        /// <summary>
        /// Together with BaseBlance this sets the frame count: GetSpeedScale returns 40 * 1000 /
        /// size.
        /// </summary>
        private const double BaseSpeed = 40;
        private const double BaseBlance = 1000;
        /// <summary>
        /// Number of strips in the blinds effects.
        /// </summary>
        private const int BaseTs = 20;
        /// <summary>
        /// Pause after every copied pixel in the blinds effects; with 0 the thread only gives up
        /// the rest of its time slice.
        /// </summary>
        private const int SleepTime = 0;
        /// <summary>
        /// Timer interval in milliseconds between frames. ShowRightIn and ShowLeftTopIn also sleep
        /// this long inside a frame.
        /// </summary>
        private const int refresh_time = 10;
        /// <summary>
        /// Current frame, from 1 up to wspeed; the frame methods hide (wspeed - fors_i) steps of
        /// the image.
        /// </summary>
        private int fors_i = 1;
        /// <summary>
        /// Image loaded from disk by ShowImageByAny. It becomes the box's Image at the end, and the
        /// diagonal and expand effects draw it directly.
        /// </summary>
        private Image show_img;
        /// <summary>
        /// Bitmap loaded by the blinds methods.
        /// </summary>
        private Bitmap by_show_img;
        /// <summary>
        /// show_img scaled to the box size, so crops taken from it match box coordinates.
        /// </summary>
        private Bitmap other_show_bitmap;
        private string filePath;
        /// <summary>
        /// Graphics of the box itself. What it draws is lost when the box repaints, until ShowImage
        /// sets the Image.
        /// </summary>
        private Graphics gx;
        /// <summary>
        /// Frame count for the current transition.
        /// </summary>
        private int wspeed;
        /// <summary>
        /// Together with height, the step per frame in pixels: the box side divided by wspeed.
        /// </summary>
        private double width;
        private double height;
        /// <summary>
        /// Effect name passed to ShowImageByAny and read by StartShowImage on each tick.
        /// </summary>
        private string type;
        private PictureBox picb;
        private System.Timers.Timer refreshTimer = null;
        public ImageOptionsx()
        {
            // File names are appended to this directly, so a path given to the other constructor
            // needs its trailing separator.
            filePath = Application.StartupPath + "/Files/";
            refreshTimer = new System.Timers.Timer(refresh_time);
            // One-shot timer. Each tick restarts it only after drawing, so frames never overlap.
            refreshTimer.AutoReset = false;
            refreshTimer.Elapsed += refreshTimer_Elapsed;
        }
        public ImageOptionsx(string filePath)
            : this()
        {
            this.filePath = filePath;
        }
        /// <summary>
        /// 获取刷新变化的速度
        /// </summary>
        /// <param name="widht">控件总长</param>
        /// <returns>返回一个刷新的速度</returns>
        private int GetSpeedScale(int widht){
            // Frame count for one side length: 40 * 1000 / 800 = 50 frames for an 800-pixel box
            // and 100 for 400 pixels. At 10 ms a frame the smaller box takes longer, about 1 s
            // against 0.5 s.
            return (int)(BaseSpeed * BaseBlance / (widht));
        }
        void refreshTimer_Elapsed(object s,System.Timers.ElapsedEventArgs e)
        {
            // Ticks advance fors_i until it equals wspeed. The tick that finds them equal shows
            // the full image through ShowImage and does not restart the timer.
            if (fors_i < wspeed)
            {
                fors_i++;
                StartShowImage();
                refreshTimer.Start();
                return;
            }
            ShowImage("", picb);
        }
        /// <summary>
        /// 所有需的图片播放方法
        /// </summary>
        /// <param name="picb">要加载图片的控件</param>
        /// <param name="filename">加载的文件所有</param>
        /// <param name="type">加载的类型</param>
        public PictureBox ShowImageByAny(string filename, PictureBox picb, string type)
        {
            // The image the PictureBox still shows stays until ShowImage replaces it.
            if (show_img != null && show_img != picb.Image)
            {
                show_img.Dispose();
            }
            // Read from filePath + filename; the box keeps its old Image until the transition
            // ends.
            show_img = ClientGlobalValues.GetImageFromFile(filePath + filename);
            if (other_show_bitmap != null)
            {
                other_show_bitmap.Dispose();
            }
            // Every frame crops this copy, so its size equals the box even when the file's size
            // differs.
            other_show_bitmap = new System.Drawing.Bitmap(show_img, picb.Width, picb.Height);
            if (gx != null)
            {
                gx.Dispose();
            }
            gx = picb.CreateGraphics();
            this.picb = picb;
            // Frames tick on the PictureBox's thread: X11 under Mono is not thread-safe.
            refreshTimer.SynchronizingObject = picb;
            this.type = type;
            // Strings are matched exactly, and any other value shows the image at once through
            // ShowImage.
            switch (type)
            {
                //上
                case "上":
                    wspeed = GetSpeedScale(picb.Height);
                    height = picb.Height * (1d / (wspeed));
                    break;
                //左
                case "左":
                    // For an 800-pixel-wide box wspeed is 50, and width is 800 / 50 = 16 pixels
                    // revealed per frame.
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1d / (wspeed));
                    break;
                //下
                case "下":
                    wspeed = GetSpeedScale(picb.Height);
                    height = picb.Height * (1d / (wspeed));
                    break;
                //右
                case "右":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1d / (wspeed));
                    break;
                //左上
                case "左上":
                    // The corner and expand cases take the frame count from the width alone and
                    // split both sides into that many steps: 800x600 gives 50 frames of 16 by 12
                    // pixels.
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1d / (wspeed));
                    height = picb.Height * (1d / (wspeed));
                    break;
                //左下
                case "左下":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1d / (wspeed));
                    height = picb.Height * (1d / (wspeed));
                    break;
                //右上
                case "右上":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1d / (wspeed));
                    height = picb.Height * (1d / (wspeed));
                    break;
                //右下
                case "右下":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1d / (wspeed));
                    height = picb.Height * (1d / (wspeed));
                    break;
                //中心展开
                case "中心展开":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1d / (wspeed));
                    height = picb.Height * (1d / (wspeed));
                    break;
                //横百叶
                case "横百叶窗":
                    // The blinds run to the end inside this call. After that the same
                    // StartShowImage and timer path runs, where this type falls to ShowImage on
                    // each tick, and wspeed keeps whatever value the last directional call left.
                    picb = ShowHtByc(filename, picb);
                    break;
                //竖百叶
                case "竖百叶窗":
                    picb = ShowStByc(filename, picb);
                    break;
                default:
                    picb = ShowImage(filename, picb);
                    break;
            }
            // Frame counting restarts at 1, so the first frame hides wspeed - 1 steps.
            fors_i = 1;
            StartShowImage();
            refreshTimer.Start();
            return picb;
        }
        /// <summary>
        /// 开始执行图片显示
        /// </summary>
        private void StartShowImage()
        {
            // Called once from ShowImageByAny and then once per tick, so type and all frame fields
            // must be set before it.
            switch (type)
            {
                case "上":
                    picb = ShowTopIn();
                    break;
                case "左":
                    picb = ShowLeftIn();
                    break;
                case "下":
                    picb = ShowBottomIn();
                    break;
                case "右":
                    picb = ShowRightIn();
                    break;
                case "左上":
                    picb = ShowLeftTopIn();
                    break;
                case "左下":
                    picb = ShowLeftBottomIn();
                    break;
                case "右上":
                    picb = ShowRightTopIn();
                    break;
                case "右下":
                    picb = ShowRightBottomIn();
                    break;
                case "中心展开":
                    picb = ShowExpandIn();
                    break;
                default:
                    // ShowImage returns its argument, so the stored picb is passed to keep it.
                    picb = ShowImage("", picb);
                    break;
            }
        }
        /// <summary>
        /// 直接根据路径加载图片
        /// </summary>
        /// <param name="filename">图片的名称</param>
        /// <param name="picb">要显示图片的缓存</param>
        private PictureBox ShowImage(string filename, PictureBox picb)
        {
            try
            {
                // Sets this.picb, not the picb argument, so it shows the image loaded by the last
                // ShowImageByAny; the image shown before is released.
                Image old = this.picb.Image;
                this.picb.Image = show_img;
                if (old != null && old != show_img)
                {
                    old.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not thrown, so the timer path goes on.
                ClientGlobalValues.AddLog("使用PictureBox加载图片时出错:" + ex.Message,"error");
            }
            // Returns the argument, not this.picb.
            return picb;
        }
        /// <summary>
        /// 根据所有方法实现横向百叶窗的加载图片方式
        /// </summary>
        /// <param name="filename">文件所有</param>
        /// <param name="picb">用来显示图片的控件</param>
        /// <returns>显示好图片的控件</returns>
        public PictureBox ShowHtByc(string filename, PictureBox picb)
        {
            try
            {
                // Off the UI thread the call runs itself again there and returns the box at once.
                if (picb.InvokeRequired)
                {
                    picb.Invoke(new InvokeOptionMethod(ShowHtByc), new object[] { filename, picb });
                    return picb;
                }
                by_show_img = ClientGlobalValues.GetBitmapFromFile(filePath + filename);
                int height = by_show_img.Height;
                // Strip width: an 800-pixel image gives 40-pixel strips. Columns past 20 times the
                // strip width are never copied; for 810 pixels that is the last 10.
                int width = by_show_img.Width / BaseTs;
                Point[] pointr = new Point[BaseTs];
                for (int i = 0; i < pointr.Length; i++)
                {
                    pointr[i].Y = 0;
                    pointr[i].X = width * i;
                }
                Bitmap myBitmap = new Bitmap(by_show_img.Width, by_show_img.Height);
                // Each outer pass copies one column in every strip and then shows the partial
                // bitmap, so all 20 strips fill from left to right together over strip-width
                // passes.
                for (int w = 0; w < width; w++)
                {
                    for (int wp = 0; wp < BaseTs; wp++)
                    {
                        for (int h = 0; h < height; h++)
                        {
                            myBitmap.SetPixel(pointr[wp].X + w, pointr[wp].Y + h, by_show_img.GetPixel(pointr[wp].X + w, pointr[wp].Y + h));
                            Thread.Sleep(SleepTime);
                        }
                    }
                    picb.Refresh();
                    // The same myBitmap is assigned on every pass. The later ShowImage call
                    // disposes it when it replaces it with show_img.
                    picb.Image = myBitmap;
                }
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用横向百叶窗方法加载图片时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 根据所有方法实现竖向百叶窗的加载图片方式
        /// </summary>
        /// <param name="filename">文件所有</param>
        /// <param name="picb">用来显示图片的控件</param>
        /// <returns>显示好图片的控件</returns>
        public PictureBox ShowStByc(string filename, PictureBox picb)
        {
            try
            {
                if (picb.InvokeRequired)
                {
                    picb.Invoke(new InvokeOptionMethod(ShowStByc), new object[] { filename, picb });
                    return picb;
                }
                by_show_img = ClientGlobalValues.GetBitmapFromFile(filePath + filename);
                // The same scheme turned sideways: the strips are rows of height / 20 pixels,
                // filled from top to bottom together, one row per strip per pass.
                int height = by_show_img.Height / BaseTs;
                int width = by_show_img.Width;
                Point[] pointr = new Point[BaseTs];
                for (int i = 0; i < pointr.Length; i++)
                {
                    pointr[i].X = 0;
                    pointr[i].Y = height * i;
                }
                Bitmap myBitmap = new Bitmap(by_show_img.Width, by_show_img.Height);
                for (int h = 0; h < height; h++)
                {
                    for (int wp = 0; wp < BaseTs; wp++)
                    {
                        for (int w = 0; w < width; w++)
                        {
                            myBitmap.SetPixel(pointr[wp].X + w, pointr[wp].Y + h, by_show_img.GetPixel(pointr[wp].X + w, pointr[wp].Y + h));
                            Thread.Sleep(SleepTime);
                        }
                    }
                    picb.Refresh();
                    picb.Image = myBitmap;
                }
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用竖向百叶窗方法加载图片时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 左进右出特效,使用图片控件的效果
        /// </summary>
        /// <returns>完成后的图片控件</returns>
        public PictureBox ShowLeftIn()
        {
            try
            {
                // Hidden width in pixels. With wspeed 50 and width 16, frame 1 gives 49 * 16 =
                // 784, so the right 16 pixels of the image are drawn at the box's left edge; frame
                // 50 gives 0 and the whole image.
                int i = (int)((wspeed - fors_i) * width);
                System.Drawing.Bitmap bt = other_show_bitmap.Clone(new Rectangle(i, 0, picb.Width - i, picb.Height), other_show_bitmap.PixelFormat);
                gx.DrawImage(bt, 0, 0);
                bt.Dispose();
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用左进右出时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 右进左出特效,使用图片控件的效果
        /// </summary>
        /// <returns>完成后的图片控件</returns>
        public PictureBox ShowRightIn()
        {
            try
            {
                int i = (int)((wspeed - fors_i) * width);
                // Keeps the left part of the image and draws it from x = i, so it enters from the
                // right edge as i shrinks to 0.
                System.Drawing.Bitmap bt = other_show_bitmap.Clone(new Rectangle(0, 0, picb.Width - i, picb.Height), other_show_bitmap.PixelFormat);
                gx.DrawImage(bt, i, 0);
                // Runs inside the tick on the box's thread, adding 10 ms to each frame.
                Thread.Sleep(refresh_time);
                bt.Dispose();
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用图片控件的右进效果时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 上进下出特效,使用图片控件的效果
        /// </summary>
        /// <returns>完成后的图片控件</returns>
        public PictureBox ShowTopIn()
        {
            try
            {
                int i = (int)((wspeed - fors_i) * height);
                // Crops from row i and draws it at the top, so the image slides in from above.
                System.Drawing.Bitmap bt = other_show_bitmap.Clone(new Rectangle(0, i, picb.Width, picb.Height - i), other_show_bitmap.PixelFormat);
                gx.DrawImage(bt, 0, 0);
                bt.Dispose();
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用图片控件的上进效果时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 下进上出特效,使用图片控件的效果
        /// </summary>
        /// <returns>完成后的图片控件</returns>
        public PictureBox ShowBottomIn()
        {
            try
            {
                int i = (int)((wspeed - fors_i) * height);
                // Keeps the top rows and draws them from y = i, so the image rises from the
                // bottom.
                System.Drawing.Bitmap bt = other_show_bitmap.Clone(new Rectangle(0, 0, picb.Width, picb.Height - i), other_show_bitmap.PixelFormat);
                gx.DrawImage(bt, 0, i);
                bt.Dispose();
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用图片控件的下进效果时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 左上进右下出特效
        /// </summary>
        public PictureBox ShowLeftTopIn()
        {
            try
            {
                // e is the hidden width and p the hidden height; at fors_i == wspeed both are 0
                // and the whole image is shown.
                int e = (int)((wspeed - fors_i) * width);
                int p = (int)((wspeed - fors_i) * height);
                System.Drawing.Bitmap bt = other_show_bitmap.Clone(new Rectangle(e, p, picb.Width - e, picb.Height - p), other_show_bitmap.PixelFormat);
                gx.DrawImage(bt, 0, 0);
                Thread.Sleep(refresh_time);
                bt.Dispose();
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用左上进时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 右上进左下出特效
        /// </summary>
        public PictureBox ShowRightTopIn()
        {
            // Draws nothing, so for this type the box keeps its old picture until the last tick's
            // ShowImage.
            return picb;
        }
        /// <summary>
        /// 左下进右上出特效
        /// </summary>
        public PictureBox ShowLeftBottomIn()
        {
            try
            {
                // Draws the full image at box size, moved left by (wspeed - fors_i) * width and
                // down by (wspeed - fors_i) * height. Both offsets shrink to 0 at the last frame.
                gx.DrawImage(show_img, (float)((fors_i - wspeed) * width), (float)((wspeed - fors_i) * height), picb.Width, picb.Height);
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用左下进时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 右下进左上出特效
        /// </summary>
        public PictureBox ShowRightBottomIn()
        {
            try
            {
                // Same as ShowLeftBottomIn but with both offsets positive, so the image starts to
                // the right and below and moves to 0, 0.
                gx.DrawImage(show_img, (float)((wspeed - fors_i) * width), (float)((wspeed - fors_i) * height), picb.Width, picb.Height);
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用右下进时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 中心展开
        /// </summary>
        public PictureBox ShowExpandIn()
        {
            try
            {
                int width = picb.Width;
                int height = picb.Height;
                // Keeps the image centred while it grows by one step per frame. With 800x600,
                // wspeed 50 and steps of 16 by 12, frame 1 draws 16x12 at 392, 294 and frame 50
                // draws 800x600 at 0, 0. The locals width and height hold the box size, while
                // this.width and this.height hold the steps.
                gx.DrawImage(show_img, (float)((double)(wspeed - fors_i) / (2 * wspeed) * width), (float)((double)(wspeed - fors_i) / (2 * wspeed) * height), (float)(fors_i * this.width), (float)(fors_i * this.height));
            }
            catch (Exception ex)
            {
                ClientGlobalValues.AddLog("使用中心展开效果时出错:" + ex.Message, "error");
            }
            return picb;
        }


    }
}

/*
 * Plays a transition effect when putting an image into a PictureBox. ShowImageByAny loads the
 * file, makes a copy scaled to the box, picks an effect from the type string and sets a step count
 * and per-step size, then draws step one and starts a one-shot 30 ms timer. Each tick draws the
 * next step straight to the screen through a Graphics made from the box and restarts the timer.
 * After the last step, ShowImage assigns the full image to PictureBox.Image so it survives
 * repaints. The timer handler and the step methods share all state through instance fields.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using System.Threading;

namespace ClientLib.objs
{
    /// <summary>
    /// 显示图片效果
    /// </summary>
    public class ImageOptions
    {
        //刷新时间为ms
        private const int refresh_time = 30;
        //显示的图片
        private Image show_img;
        //克隆的图片
        private Bitmap other_show_bitmap;
        /// <summary>
        /// Folder prefix put before each file name in ShowImageByAny; the default constructor
        /// points it at a Files folder under the startup path.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Made by CreateGraphics, so step drawings go straight to the screen and are not kept in
        /// PictureBox.Image; a repaint of the box shows only its Image again until ShowImage runs.
        /// </summary>
        private Graphics gx;
        //除数
        private int wspeed;
        //每次变化的宽度
        private double width;
        //每次变化的高度
        private double height;
        /// <summary>
        /// type keeps the effect name the caller passed; ntype is the one actually drawn, and
        /// differs only when a random effect was picked.
        /// </summary>
        private string type;
        private string ntype;
        /// <summary>
        /// Current step, from 1 up to wspeed; the step methods scale width and height by it.
        /// </summary>
        private int fors_i = 1;
        /// <summary>
        /// StartShowImage and ShowImage return at once while this is null, that is before the first
        /// ShowImageByAny call.
        /// </summary>
        PictureBox picb = null;
        /// <summary>
        /// One-shot timer (AutoReset is false) that the Elapsed handler restarts by hand, so the
        /// next tick is only scheduled after the current step has been drawn.
        /// </summary>
        private System.Timers.Timer refreshTimer;
            
        /// <summary>
        /// Names the random choice draws from; "中心放大" is handled by both switches but is not in
        /// this list.
        /// </summary>
        string[] types;

        public ImageOptions()
        {
            filePath = Application.StartupPath + "/Files/";
            //初始化更新时间
            refreshTimer = new System.Timers.Timer(refresh_time);
            refreshTimer.AutoReset = false;   //使timer只执行一次
            refreshTimer.Elapsed += new ElapsedEventHandler(refreshTimer_Elapsed); 
            types = new string[] { "上", "下", "左", "右", "左上", "左下", "右上", "右下", "左右展开",
                                   "上下展开", "中心展开", "直接显示"
            };
        }
        /// <summary>
        /// Sets up the timer and types as the default constructor does, with another path.
        /// </summary>
        public ImageOptions(string filePath)
            : this()
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Gives one step per 150 pixels of the side, at least 2. For 800 pixels, 800 / 150 = 5
        /// steps; for 200 pixels, 1 is raised to 2.
        /// </summary>
        private int GetSpeedScale(int widht)
        {
            int ws = widht / 150;
            return ws < 2 ? 2 : ws;
        }

        /// <summary>
        /// Runs on the PictureBox's thread. It advances one step and reschedules until the last
        /// step, then sets the full image on the PictureBox.
        /// </summary>
        void refreshTimer_Elapsed(object s, ElapsedEventArgs e)
        {
            // With wspeed 5, ShowImageByAny draws step 1 and ticks draw steps 2 to 5; the tick
            // after step 5 falls through to ShowImage, so the effect takes wspeed + 1 timer
            // periods plus drawing time.
            if (fors_i < wspeed)
            {
                fors_i++;
                StartShowImage("");
                refreshTimer.Start();
            }
            else
            {
                ShowImage("");
            }
        }
        
        /// <summary>
        /// 根据不同的类型显示图片
        /// </summary>
        /// <param name="type"></param>
        public PictureBox ShowImageByAny(string filename, PictureBox picb, string type)
        {
            // Disposing the previous image is best effort; any exception here is swallowed and
            // loading goes on.
            try
            {
                // The image the PictureBox still shows stays until the final step replaces it.
                if (show_img != null && show_img != picb.Image)
                {
                    show_img.Dispose();
                }
            }
            catch (Exception)
            {
            }
            // Kept in show_img so that ShowImage can assign it at the end and the next call can
            // dispose it.
            show_img = ClientGlobalValues.GetImageFromFile(filePath + filename);
            if (other_show_bitmap != null)
            {
                other_show_bitmap.Dispose();
            }
            // The copy is resized to the box, so the step methods clone sub-rectangles in box
            // coordinates without scaling.
            other_show_bitmap = new Bitmap(show_img, picb.Width, picb.Height);

            if (gx != null)
            {
                gx.Dispose();
            }
            gx = picb.CreateGraphics();
            //参数初始化
            
            this.picb = picb;
            // Steps tick on the PictureBox's thread: X11 under Mono is not thread-safe.
            refreshTimer.SynchronizingObject = picb;
            this.type = type;

            ntype = type;
            if ("随机显示".Equals(type))
            {
                Random rand = new Random();
                // Next(types.Length - 1) returns 0 to 10, so the pick ranges over the first eleven
                // of the twelve names.
                int rnum = rand.Next(types.Length - 1);
                ntype = types[rnum];
            }
            
            // Each case sets wspeed, the number of steps, and the per-step size as the box side
            // divided by wspeed. For an 800 by 600 box with "左", wspeed is 5 and width is 160. A
            // case that sets only width or only height leaves the other at its value from an
            // earlier call, and its step method reads only the one it set.
            switch (ntype) 
            {
                case "上":
                    wspeed = GetSpeedScale(picb.Height);
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                case "左":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1 / (double)(wspeed));
                    break;
                case "下": 
                    wspeed = GetSpeedScale(picb.Height);
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                case "右":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1 / (double)(wspeed));
                    break;
                // The corner effects take the step count from the width alone and use it for
                // height too, so both offsets reach zero on the same step.
                case "左上":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1 / (double)(wspeed));
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                case "左下":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1 / (double)(wspeed));
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                case "右上": 
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1 / (double)(wspeed));
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                case "右下":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1 / (double)(wspeed));
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                // Both sides use the larger step count, so they grow in the same number of steps
                // and keep the box's proportions; 800 by 600 gives counts 5 and 4, so wspeed 5,
                // width 160 and height 120.
                case "中心展开": 
                    int Swidth=GetSpeedScale(picb.Width);
                    int Sheight = GetSpeedScale(picb.Height);
                    wspeed = Math.Max(Swidth, Sheight);
                    width = picb.Width * (1 / (double)(wspeed));
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                case "中心放大":
                    int Swidth2 = GetSpeedScale(picb.Width);
                    int Sheight2 = GetSpeedScale(picb.Height);
                    wspeed = Math.Max(Swidth2,Sheight2);
                    width = picb.Width * (1 / (double)(wspeed));
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                case "左右展开":
                    wspeed = GetSpeedScale(picb.Width);
                    width = picb.Width * (1 / (double)(wspeed));
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                case "上下展开":
                    wspeed = GetSpeedScale(picb.Height);
                    width = picb.Width * (1 / (double)(wspeed));
                    height = picb.Height * (1 / (double)(wspeed));
                    break;
                // Unknown names and "直接显示" show the full image at once; the step that follows and
                // every tick also fall to ShowImage, so they only set the same image again.
                default:
                    
                    ShowImage("");
                    break;
            }
            // fors_i is reset after the switch and before the first draw, so step 1 is drawn here
            // and the timer draws the rest.
            fors_i = 1;
            StartShowImage("");
            refreshTimer.Start();
            return picb;
        }
        /// <summary>
        /// 开始显示图片
        /// </summary>
        /// <param name="o"></param>
        private void StartShowImage(object o)
        {
                // Marshals itself onto the UI thread when called from another thread.
                if (picb == null)
                {
                    return;
                }
                if (picb.InvokeRequired)
                {
                    // Invoke blocks until the call has run on the box's thread; with the timer's
                    // SynchronizingObject set to the box, ticks already arrive on that thread.
                    picb.Invoke(new InvokeAnyMethod(StartShowImage), new object[] { o });
                }
                else
                {
                    // The slide and zoom methods return the same box they read, so assigning picb
                    // leaves it unchanged; the three expand methods return nothing.
                    switch (ntype)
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
                        case "中心放大":
                            picb = ShowExpandIn();
                            break;
                        case "中心展开":
                            ShowMidExapnd();
                            break;
                        case "左右展开":
                            ShowLrExpand();
                            break;
                        case "上下展开":
                            ShowTbExpand();
                            break;
                        default:
                            ShowImage("");
                            break;
                    }
                }
        }

        /// <summary>
        /// Ends the effect by putting the full image into PictureBox.Image, which, unlike the step
        /// drawings, stays through repaints.
        /// </summary>
        private void ShowImage(object o)
        {
            if (picb == null)
            {
                return;
            }
            if (picb.InvokeRequired)
            {
                picb.Invoke(new InvokeAnyMethod(ShowImage), new object[] { o });
            }
            else
            {
                try
                {
                    // The old image is disposed only after the box has moved on to show_img, and
                    // only when it is a different object, so the box is not left holding the
                    // disposed image.
                    Image old = picb.Image;
                    picb.Image = show_img;
                    if (old != null && old != show_img)
                    {
                        old.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    picb.Image = null;
                    ClientGlobalValues.AddLog("使用PictureBox加载图片时出错:" + ex.Message, "error");
                }
            }
        }

        /// <summary>
        /// 左右展开
        /// </summary>
        public PictureBox ShowLrExpand()
        {
            try
            {
                // The centred strip grows by one step a call and is capped at the box width. For
                // 800 pixels in 5 steps, step 2 is 320 wide, from x = 240 to 560.
                int wst = (int)(fors_i * width);
                wst = wst > picb.Width ? picb.Width : wst;
                int x = (picb.Width - wst) / 2;
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(x, 0, wst, picb.Height), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, x, 0);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                // On a failure the box image is cleared and the error logged; the tick still
                // restarts the timer, so later steps go on.
                picb.Image = null;
                ClientGlobalValues.AddLog("使用左右展开方法加载图片时出错:" + ex.Message, "error");
            }
            return picb;
        }
        /// <summary>
        /// 上下展开
        /// </summary>
        public PictureBox ShowTbExpand()
        {
            try
            {
                // Same as ShowLrExpand on the other axis: a centred band of hvalue rows, capped at
                // the box height.
                int hvalue = (int)(fors_i * height);
                hvalue = hvalue > picb.Height ? picb.Height : hvalue;
                int y = (picb.Height - hvalue) / 2;
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(0, y, picb.Width, hvalue), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, 0, y);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用上下展开方法加载图片时出错:" + ex.Message, "error");
            }
            return picb;
        }

        /// <summary>
        /// 中心展开
        /// </summary>
        public void ShowMidExapnd()
        {
            
            try
            {
                // Both sides grow around the centre. For an 800 by 600 box in 5 steps, step 2
                // shows 320 by 240 at (240, 180).
                int hvalue = (int)(fors_i * height);
                hvalue = hvalue > picb.Height ? picb.Height : hvalue;
                int y = (picb.Height - hvalue) / 2;

                int wst = (int)(fors_i * width);
                wst = wst > picb.Width ? picb.Width : wst;
                int x = (picb.Width - wst) / 2;
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(x, y, wst, hvalue), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, x, y);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用中心展开方法加载图片时出错:" + ex.Message, "error");
            }
        }

        /// <summary>
        /// 左进右出
        /// </summary>
        public PictureBox ShowLeftIn()
        {
            try
            {
                // x counts down from (wspeed - 1) * width to 0. The part of the image from x
                // rightward is drawn at the left edge, so the picture enters from the left; with
                // wspeed 5 and width 160, step 1 shows the last 160 columns.
                int x = (int)((wspeed - fors_i) * width);
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(x, 0, picb.Width - x, picb.Height), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, 0, 0);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用左进右出时出错:" + ex.Message, "error");
            }
            return picb;
        }

        /// <summary>
        /// 右进左出
        /// </summary>
        public PictureBox ShowRightIn()
        {
            try
            {
                // The left Width - x columns are drawn starting at x, so the picture enters from
                // the right edge and reaches x = 0 on the last step.
                int x = (int)((wspeed - fors_i) * width);
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(0, 0, picb.Width - x, picb.Height), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, x, 0);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用图片控件的右进效果时出错:" + ex.Message, "error");
            }
            return picb;
        }

        /// <summary>
        /// 上进下出
        /// </summary>
        public PictureBox ShowTopIn()
        {
            try
            {
                int y = (int)((wspeed - fors_i) * height);
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(0, y, picb.Width, picb.Height - y), other_show_bitmap.PixelFormat))
                {
                    // The part from y down is drawn at the top, so it slides in from above.
                    gx.DrawImageUnscaled(ScaledBitmap, 0, 0);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用图片控件的上进效果时出错:" + ex.Message, "error");
            }
            return picb;
        }

        /// <summary>
        /// 下进上出
        /// </summary>
        public PictureBox ShowBottomIn()
        {
            try
            {
                // The top Height - y rows are drawn starting at y, so the picture rises in from
                // the bottom edge.
                int y = (int)((wspeed - fors_i) * height);
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(0, 0, picb.Width, picb.Height - y), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, 0, y);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用图片控件的下进效果时出错:" + ex.Message, "error");
            }
            return picb;
        }
        
        /// <summary>
        /// 左上进右下出
        /// </summary>
        public PictureBox ShowLeftTopIn()
        {
            try
            {
                // Both offsets shrink together; the bottom-right part of the image is drawn at the
                // top-left corner, so the picture enters from that corner.
                int x = (int)((wspeed - fors_i) * width);
                int y = (int)((wspeed - fors_i) * height);

                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(x, y, picb.Width - x, picb.Height - y), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImage(ScaledBitmap, 0, 0);
                    // This sleep runs on the box's thread and holds it 10 ms on each step of this
                    // effect.
                    System.Threading.Thread.Sleep(10);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用左上进时出错:" + ex.Message, "error");
            }
            return picb;
        }

        /// <summary>
        /// 右上进左下出
        /// </summary>
        public PictureBox ShowRightTopIn()
        {
            try
            {
                // The bottom-left part of the image is drawn at (wst, 0), so the picture enters
                // from the top-right corner.
                int wst = (int)((wspeed - fors_i) * width);
                int hvalue =  (int)((wspeed - fors_i) * height);
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(0, hvalue, picb.Width - wst, picb.Height - hvalue), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, wst, 0);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用右上进时出错:" + ex.Message, "error");
            }
            return picb;
        }

        /// <summary>
        /// 左下进右上出
        /// </summary>
        public PictureBox ShowLeftBottomIn()
        {
            try
            {
                // The top-right part of the image is drawn at (0, hvalue), so the picture enters
                // from the bottom-left corner.
                int wst = (int)((wspeed - fors_i) * width);
                int hvalue =  (int)((wspeed - fors_i) * height);
                
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(wst, 0, picb.Width-wst, picb.Height-hvalue), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, 0, hvalue);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用左下进时出错:" + ex.Message, "error");
            }
            return picb;
        }

        /// <summary>
        /// 右下进左上出
        /// </summary>
        public PictureBox ShowRightBottomIn()
        {
            try
            {
                // The top-left part of the image is drawn at (wst, hvalue), so the picture enters
                // from the bottom-right corner.
                int wst = (int)((wspeed - fors_i) * width);
                int hvalue = (int)((wspeed - fors_i) * height);
                using (Bitmap ScaledBitmap = other_show_bitmap.Clone(new Rectangle(0, 0, picb.Width - wst, picb.Height - hvalue), other_show_bitmap.PixelFormat))
                {
                    gx.DrawImageUnscaled(ScaledBitmap, wst, hvalue);
                    ScaledBitmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用右下进时出错:" + ex.Message, "error");
            }
            return picb;
        }

        /// <summary>
        /// 使用图片大小控件动态放大图片
        /// </summary>
        /// <returns></returns>
        public PictureBox ShowExpandIn()
        {
            try
            {
                //开始的位置
                int startx = picb.Width;
                int starty = picb.Height;
                // Scales the original image, not the resized copy, into a rectangle fors_i /
                // wspeed of the box size, offset by half the remaining space so it stays centred.
                // For 800 wide in 5 steps, step 2 is 320 wide at x = 3/10 of 800 = 240.
                gx.DrawImage(show_img, 
                    (float)(((double)(wspeed-fors_i)/(2*wspeed))*startx),
                    (float)(((double)(wspeed - fors_i) / (2 * wspeed)) * starty),
                    (float)(fors_i * width),
                    (float)(fors_i * height));
            }
            catch (Exception ex)
            {
                picb.Image = null;
                ClientGlobalValues.AddLog("使用中心展开效果时出错:" + ex.Message, "error");
            }
            return picb;
        }
    }

    /// <summary>
    /// Delegate signatures: one returning a PictureBox for a file name and a box, one matching a
    /// timer Elapsed handler, and one taking a message string.
    /// </summary>
    public delegate PictureBox InvokeOptionMethod(string filename, PictureBox picb);
    public delegate void InvokeAnyMethodHaset(object s, ElapsedEventArgs e);
    public delegate void ShowClientPlayError(string s);
}

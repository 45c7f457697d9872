/*
 * Scrolls a list of text strings across a PictureBox one string at a time, in a direction chosen
 * by cst.Option. DrawString prepares the font, brush, frame buffer and start position and starts a
 * background thread. Every time_speed milliseconds that thread forces a synchronous repaint on the
 * control's thread, and the Paint handler moves the text by move_speed and draws it. When a string
 * leaves the area, the next entry of cst.textList is loaded and measured, and the back-and-forth
 * modes turn around each time the list wraps. StopAny ends the thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using System.Threading;

namespace ClientLib.text
{
    /// <summary>
    /// 单个文字滚动效果
    /// </summary>
    public class ScrollTextX
    {
        /// <summary>
        /// Current item: its textList, Option, Speed, colours and font drive every frame, and its
        /// Text is overwritten with the list entry being shown.
        /// </summary>
        ClientSignleText cst = null;
        //工作区的宽度
        private float WorkWidth;
        //工作区的高度
        private float WorkHeight;
        //字符串的宽度
        private float StrWidth;
        //字符串的高度
        private float StrHeight;
        //画图控件
        private PictureBox ctrl = null;
        //文本字体
        private Font font = null;
        //文本画刷
        private Brush textbr = null;
        //X、Y偏移
        private float xpos, ypos;
        //是否往返
        private bool isQh;
        /// <summary>
        /// Loop flag for the timing thread; StopAny sets it and DrawString clears it before
        /// starting a new thread.
        /// </summary>
        private bool isStop;
        /// <summary>
        /// Off-screen frame the size of the control; each scroll step draws the text into it, then
        /// copies it onto the screen with one DrawImage.
        /// </summary>
        private Bitmap strMap = null;

        /// <summary>
        /// Thread running InitXYPos, or null when none has been started since the last StopAny.
        /// </summary>
        private Thread thd = null;

        /// <summary>
        /// Index of the next textList entry ResetScrollText loads; it is not reset when DrawString
        /// gets a new item.
        /// </summary>
        private int listIndex = 0;

        /// <summary>
        /// 画文字
        /// </summary>
        /// <param name="cst"></param>
        /// <param name="ctrl"></param>
        /// <param name="textSizeF">文字大小</param>
        public void DrawString(ClientSignleText cst, PictureBox ctrl, SizeF textSizeF)
        {
            // The Paint handler is moved only when the control changes, so calling DrawString
            // again on the same PictureBox does not add a second handler, and the work area size
            // is only read then.
            if (this.ctrl == null || (!this.ctrl.Equals(ctrl)))
            {
                if (this.ctrl != null)
                {
                    this.ctrl.Paint -= new PaintEventHandler(ctrl_Paint);
                }
                this.ctrl = ctrl;
                ctrl.Paint += new PaintEventHandler(ctrl_Paint);
                WorkHeight = ctrl.Height;
                WorkWidth = ctrl.Width;
            }
            // IsTm equal to "是" gives a transparent background; any other value, null included,
            // uses TextBackColor.
            if ("是".Equals(cst.IsTm))
            {
                ctrl.BackColor = Color.Transparent;
            }
            else
            {
                ctrl.BackColor = cst.TextBackColor;
            }

            this.cst = cst;
            // The brush, font and frame buffer of the previous item are released.
            if (textbr != null)
            {
                textbr.Dispose();
                font.Dispose();
                strMap.Dispose();
            }
            //设置文字画刷
            textbr = new SolidBrush(cst.TextColor);
            //设置字体大小
            float fontSize = cst.TextFont.Size;
            // The item's font size is scaled by the smaller factor: size 12 with factors 1.5 and
            // 2.0 gives 18.
            fontSize = fontSize * Math.Min(textSizeF.Width, textSizeF.Height);
            font = new Font(cst.TextFont.FontFamily, fontSize, cst.TextFont.Style, cst.TextFont.Unit, cst.TextFont.GdiCharSet);
            // Speed is both the sleep between frames in milliseconds and the divisor of the step
            // size in SetMoveSpeed.
            time_speed = cst.Speed;
            strMap = new Bitmap(this.ctrl.Width, this.ctrl.Height);
            move_speed = 2.0f;
            // ResetScrollText has to run after the font is made, because it measures the loaded
            // text with it, and before SetMoveSpeed, which places the text by that size.
            ResetScrollText();
            SetMoveSpeed();
            // Only one timing thread runs per instance; later calls to DrawString reuse it, and
            // after StopAny the next call starts a new one.
            if (thd == null)
            {
                isStop = false;
                thd = new Thread(InitXYPos);
                thd.IsBackground = true;
                thd.Start();
            }
        }

        public bool ResetScrollText()
        {
            // Loads textList[listIndex] into cst.Text and measures it; a measuring failure is
            // swallowed and the previous size is kept.
            if (listIndex < cst.textList.Count)
            {
                try
                {
                    cst.Text = cst.textList[listIndex];
                    using (Graphics g = ctrl.CreateGraphics())
                    {
                        SizeF fs = g.MeasureString(cst.Text, font);
                        StrWidth = fs.Width;
                        StrHeight = fs.Height;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Returns true when the index wraps past the end, that is after the last entry has
            // been loaded. With an empty list no text is loaded and every call returns true.
            listIndex++;
            if (listIndex >= cst.textList.Count)
            {
                listIndex = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置文字滚动速度
        /// </summary>
        private void SetMoveSpeed()
        {
            //第一次画水平、垂直居中
            xpos = Math.Max(WorkWidth - StrWidth, 0) / 2;
            ypos = Math.Max(WorkHeight - StrHeight, 0) / 2;
            // Only the back-and-forth options turn around at the list wrap.
            isQh = false;
            // Each option starts the text one pixel beyond the edge it enters from; an unknown
            // option keeps the centred position and the previous TheType.
            switch (cst.Option)
            {
                case "从左到右":
                    xpos = -StrWidth - 1;
                    TheType = ScrollType.LeftToRight;
                    break;
                case "从右到左":
                    xpos = WorkWidth + 1;
                    TheType = ScrollType.RightToLeft;
                    break;
                case "从下到上":
                    ypos = WorkHeight + 1;
                    TheType = ScrollType.BottomToTop;
                    break;
                case "从上到下":
                    ypos = -1 - StrHeight;
                    TheType = ScrollType.TopToBottom;
                    break;
                case "左右来回":
                    xpos = -1 - StrWidth;
                    isQh = true;
                    TheType = ScrollType.LeftRightQh;
                    break;
                case "上下来回":
                    ypos = -1 - StrHeight;
                    isQh = true;
                    TheType = ScrollType.TopBottomQh;
                    break;
                case "不滚动":
                    TheType = ScrollType.NoScroll;
                    break;
            }
            // Step is 2 * base_speed / Speed pixels per frame: Speed 50 gives 2 px every 50 ms and
            // Speed 25 gives 4 px every 25 ms, so a lower Speed is faster on both counts.
            move_speed = (move_speed * base_speed) / cst.Speed;
        }
        
        public void StopAny()
        {
            try
            {
                // isStop is set before the abort, so the loop also ends at its next check if Abort
                // throws.
                isStop = true;
                try
                {
                    thd.Abort();
                    thd = null;
                }
                catch (Exception)
                {
                    thd = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forces one repaint; it has the signature of a timer Elapsed handler.
        /// </summary>
        void s_time_Elapsed(Object s, ElapsedEventArgs e)
        {
            startUpdate();
        }

        /// <summary>
        /// 初始化x、y偏移
        /// </summary>
        void InitXYPos()
        {
            //S:方向
            switch (cst.Option)
            {
                case "从左到右":
                    xpos = -StrWidth - 1;
                    TheType = ScrollType.LeftToRight;
                    break;
                case "从右到左":
                    xpos = WorkWidth + 1;
                    TheType = ScrollType.RightToLeft;
                    break;
                case "从下到上":
                    ypos = WorkHeight + 1;
                    TheType = ScrollType.BottomToTop;
                    break;
                case "从上到下":
                    ypos = -1 - StrHeight;
                    TheType = ScrollType.TopToBottom;
                    break;
                case "左右来回":
                    xpos = -1 - StrWidth;
                    isQh = true;
                    TheType = ScrollType.LeftRightQh;
                    break;
                case "上下来回":
                    ypos = -1 - StrHeight;
                    isQh = true;
                    TheType = ScrollType.TopBottomQh;
                    break;
                case "不滚动":
                    TheType = ScrollType.NoScroll;
                    break;
                // Unlike SetMoveSpeed, an unrecognised option here starts a left-to-right scroll
                // at x = -1; this switch runs once, when the thread starts.
                default:
                    xpos = -1.0f;
                    TheType = ScrollType.LeftToRight;
                    break;
            }
            // Each pass forces one repaint and then sleeps time_speed ms; the text is moved inside
            // the Paint handler, not here.
            while (!isStop)
            {
                startUpdate();
                //加入时间间隔
                Thread.Sleep(int.Parse(time_speed.ToString()));
            }
        }

        void startUpdate()
        {
            // Invoke blocks the worker thread until the repaint has run on the control's thread.
            if (ctrl.InvokeRequired)
            {
                ctrl.Invoke(new ExcuteCtrlUpdate(startUpdate));
            }
            else
            {
                // Invalidate followed by Update runs the Paint handler at once instead of when the
                // message queue reaches it.
                ctrl.Invalidate();
                ctrl.Update();
            }
        }

        /// <summary>
        /// Each Paint call moves the text one step, so repaints from other causes, such as the
        /// control being uncovered, also advance it. Exceptions are swallowed, so a failed frame
        /// leaves the loop running.
        /// </summary>
        void ctrl_Paint(object s, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            try
            {
                switch (TheType)
                {
                    case ScrollType.LeftToRight:
                        ScrollTextLeftToRight(e.Graphics);
                        break;
                    case ScrollType.RightToLeft:
                        ScrollTextRightToLeft(e.Graphics);
                        break;
                    case ScrollType.BottomToTop:
                        ScrollTextBottomToTop(e.Graphics);
                        break;
                    case ScrollType.TopToBottom:
                        ScrollTextTopToBottom(e.Graphics);
                        break;
                    // The back-and-forth modes start with the one-way methods, which switch
                    // TheType when the list wraps.
                    case ScrollType.LeftRightQh:
                        ScrollTextLeftToRight(e.Graphics);
                        break;
                    case ScrollType.TopBottomQh:
                        ScrollTextTopToBottom(e.Graphics);
                        break;
                    case ScrollType.NoScroll:
                        DrawStaticString(e.Graphics);
                        break;
                    default:
                        DrawStaticString(e.Graphics);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 重画字符串
        /// </summary>
        void ReDrawString()
        {
            // Draws one frame straight onto the control after clearing it to the background
            // colour; like the Paint handler, it also moves the text a step.
            Graphics g = ctrl.CreateGraphics();
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.Clear(ctrl.BackColor);
            switch (TheType)
            {
                case ScrollType.LeftToRight:
                    ScrollTextLeftToRight(g);
                    break;
                case ScrollType.RightToLeft:
                    ScrollTextRightToLeft(g);
                    break;
                case ScrollType.BottomToTop:
                    ScrollTextBottomToTop(g);
                    break;
                case ScrollType.TopToBottom:
                    ScrollTextTopToBottom(g);
                    break;
                case ScrollType.LeftRightQh:
                    ScrollTextLeftToRight(g);
                    break;
                case ScrollType.TopBottomQh:
                    ScrollTextTopToBottom(g);
                    break;
                case ScrollType.NoScroll:
                    DrawStaticString(g);
                    break;
                default:
                    DrawStaticString(g);
                    break;
            }
        }
        /// <summary>
        /// 绘制静态文字
        /// </summary>
        /// <param name="g"></param>
        void DrawStaticString(Graphics g)
        {
            // No movement and no text change: the text stays where SetMoveSpeed put it, centred
            // for "不滚动".
            g.DrawString(cst.Text, font, textbr, xpos, ypos);
        }
        /// <summary>
        /// Selects drawing through strMap; the other branch clears and draws directly on the given
        /// Graphics.
        /// </summary>
        bool isUseImg = true;
        /// <summary>
        /// 从左到右
        /// </summary>
        /// <param name="g"></param>
        void ScrollTextLeftToRight(Graphics g)
        {
            xpos += move_speed;
            if (isUseImg)
            {
                if (strMap == null)
                {
                    strMap = new Bitmap(ctrl.Width, ctrl.Height);
                }
                // The frame is cleared and drawn off-screen, then copied in one call, so the
                // control does not show the cleared state by itself.
                using (Graphics gp = Graphics.FromImage(strMap))
                {
                    gp.Clear(ctrl.BackColor);
                    gp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    gp.DrawString(cst.Text, font, textbr, xpos, ypos);
                    g.DrawImage(strMap, 0, 0);
                    gp.Dispose();
                }
            }
            else
            {
                g.Clear(ctrl.BackColor);
                g.DrawString(cst.Text, font, textbr, xpos, ypos);
            }

            // The text has fully left the right side; the next entry is loaded and measured before
            // the new start is set, so StrWidth below is the new text's width.
            if (xpos >= WorkWidth)
            {
                if (ResetScrollText())
                {
                    // Direction changes only at a list wrap. With entries A and B under "左右来回", A
                    // goes right, B comes back left, A goes left, B goes right, and so on, since
                    // DrawString already used the first index.
                    if (isQh)
                    {
                        xpos = WorkWidth + 1;
                        TheType = ScrollType.RightToLeft;
                    }
                    else
                    {
                        // This restart leaves one pixel of the new text visible, while the first
                        // start placed it one pixel outside.
                        xpos = -StrWidth + 1;
                    }
                }
                else
                {
                    xpos = -StrWidth + 1;
                }
            }
        }
        
        /// <summary>
        /// 从右到左
        /// </summary>
        /// <param name="g"></param>
        void ScrollTextRightToLeft(Graphics g)
        {
            //往前位移，即x=x-move_num
            xpos -= move_speed;

            if (isUseImg)
            {
                if (strMap == null)
                {
                    strMap = new Bitmap(ctrl.Width, ctrl.Height);
                }
                using (Graphics gp = Graphics.FromImage(strMap))
                {
                    gp.Clear(ctrl.BackColor);
                    gp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    gp.DrawString(cst.Text, font, textbr, xpos, ypos);
                    g.DrawImage(strMap, 0, 0);
                    gp.Dispose();
                }
            }
            else
            {
                g.Clear(ctrl.BackColor);
                g.DrawString(cst.Text, font, textbr, xpos, ypos);
            }
            // The test uses the width of the text that is leaving; ResetScrollText changes
            // StrWidth only after it.
            if (xpos <= -StrWidth)
            {
                //left、右边界、-StrWidth
                if (ResetScrollText())
                {
                    if (isQh)
                    {
                        xpos = -1 - StrWidth;
                        TheType = ScrollType.LeftToRight;
                    }
                    else
                    {
                        xpos = WorkWidth + 1;
                    }
                }
                else
                {
                    xpos = WorkWidth + 1;
                }
            }
        }
        
        /// <summary>
        /// 从下往上
        /// </summary>
        /// <param name="g"></param>
        void ScrollTextBottomToTop(Graphics g)
        {
            ypos -= move_speed;
            
            if (isUseImg)
            {
                if (strMap == null)
                {
                    strMap = new Bitmap(ctrl.Width, ctrl.Height);
                }
                using (Graphics gp = Graphics.FromImage(strMap))
                {
                    gp.Clear(ctrl.BackColor);
                    gp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    gp.DrawString(cst.Text, font, textbr, xpos, ypos);
                    g.DrawImage(strMap, 0, 0);
                    gp.Dispose();
                }
            }
            else
            {
                g.Clear(ctrl.BackColor);
                g.DrawString(cst.Text, font, textbr, xpos, ypos);
            }

            // Same wrap rules as the horizontal methods, on the vertical axis: the next entry
            // enters from below, or at a back-and-forth wrap it turns downward from above.
            if (ypos <= -StrHeight)
            {
                if (ResetScrollText())
                {
                    if (isQh)
                    {
                        ypos = -1 - StrHeight;
                        TheType = ScrollType.TopToBottom;
                    }
                    else
                    {
                        ypos = WorkHeight + 1;
                    }
                }
                else
                {
                    ypos = WorkHeight + 1;
                }
            }
        }
        
        /// <summary>
        /// 从上往下
        /// </summary>
        /// <param name="g"></param>
        void ScrollTextTopToBottom(Graphics g)
        {
            ypos += move_speed;

            if (isUseImg)
            {
                if (strMap == null)
                {
                    strMap = new Bitmap(ctrl.Width, ctrl.Height);
                }

                using (Graphics gp = Graphics.FromImage(strMap))
                {
                    gp.Clear(ctrl.BackColor);
                    gp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    gp.DrawString(cst.Text, font, textbr, xpos, ypos);
                    g.DrawImage(strMap, 0, 0);
                    gp.Dispose();
                }
            }
            else
            {
                g.Clear(ctrl.BackColor);
                g.DrawString(cst.Text, font, textbr, xpos, ypos);
            }

            // Leaving at the bottom loads the next entry; at a list wrap, a back-and-forth scroll
            // turns upward from below the area.
            if (ypos >= WorkHeight)
            {
                if (ResetScrollText())
                {
                    if (isQh)
                    {
                        ypos = WorkHeight + 1;
                        TheType = ScrollType.BottomToTop;
                    }
                    else
                    {
                        ypos = -1 - StrHeight;
                    }
                }
                else
                {
                    ypos = -1 - StrHeight;
                }
            }
        }
        
        /// <summary>
        /// Current drawing mode; SetMoveSpeed and InitXYPos set it at start, and the back-and-forth
        /// wraps change it during painting.
        /// </summary>
        ScrollType TheType = ScrollType.RightToLeft;

        //更新内容的时间间隔
        private float time_speed = 30;
        private float move_speed = 2f;
        /// <summary>
        /// Reference speed: a Speed equal to it keeps the step at 2 pixels.
        /// </summary>
        private float base_speed = 50f;
    }

    /// <summary>
    /// Drawing modes chosen from cst.Option; LeftRightQh and TopBottomQh are drawn by the one-way
    /// methods, which switch to the opposite mode at each list wrap.
    /// </summary>
    public enum ScrollType
    {
        LeftToRight = 1,
        RightToLeft = 2,
        LeftRightQh = 3,
        BottomToTop = 4,
        TopToBottom = 5,
        TopBottomQh = 6,
        NoScroll = 7
    }
    /// <summary>
    /// Parameterless signature that startUpdate uses to call itself on the control's thread.
    /// </summary>
    public delegate void ExcuteCtrlUpdate();
}

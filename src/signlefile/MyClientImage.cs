/*
 * Shows one image file in a stretched PictureBox for the single-file player base class. Play takes
 * a ClientSignleFiles, shows the control and hands the file's path and option to ImageOptions.
 * Pause blanks the image, and StopPlay stops t_time and, with IsUseVisible, disposes the box. Each
 * of them re-runs itself through Invoke when called off the control's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClientLib.muti;
using ClientLib.objs;
using ClientLib.wins;

namespace ClientLib.signlefile
{
    public class MyClientImage : ClientSignleControls
    {
        private IContainer components = null;
        private PictureBox MyPicbox;
        private ImageOptions ios;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MyPicbox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MyPicbox)).BeginInit();
            this.SuspendLayout();
            // 
            // t_time
            // 
            this.t_time.Enabled = false;
            // 
            // MyPicbox
            // 
            this.MyPicbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MyPicbox.ErrorImage = null;
            this.MyPicbox.InitialImage = null;
            this.MyPicbox.Location = new System.Drawing.Point(0, 0);
            this.MyPicbox.Name = "MyPicbox";
            this.MyPicbox.Size = new System.Drawing.Size(150, 150);
            this.MyPicbox.TabIndex = 0;
            this.MyPicbox.TabStop = false;
            // 
            // MyClientImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MyPicbox);
            this.Name = "MyClientImage";
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MyPicbox)).EndInit();
            this.ResumeLayout(false);

        }

        public MyClientImage()
        {
            InitializeComponent();
            ios = new ImageOptions();
            MyPicbox.Dock = DockStyle.Fill;
            MyPicbox.Padding = new Padding(0);
            this.DoubleBuffered = true;
            MyPicbox.SizeMode = PictureBoxSizeMode.StretchImage;
            MyPicbox.BackgroundImageLayout = ImageLayout.Center;
            // The base settings decide how the idle control looks: a waiting background image, or
            // a hidden control.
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
            if (MyPicbox != null)
            {
                if (MyPicbox.InvokeRequired)
                {
                    MyPicbox.Invoke(new InvokeAnyMethod(this.StopPlay), new object[] { obj });
                }
                else
                {
                    this.BackColor = Color.Black;
                    // With IsUseVisible the PictureBox is removed and disposed. MyPicbox is then
                    // null, so later Play, Pause and StopPlay calls on this instance do nothing.
                    if (IsUseVisible)
                    {
                        this.Controls.Remove(MyPicbox);
                        try { MyPicbox.Dispose(); }
                        catch (Exception) { }
                        MyPicbox = null;
                    }
                    t_time.Stop();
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

        public override void Pause(object obj)
        {
            if (MyPicbox != null)
            {
                if (MyPicbox.InvokeRequired)
                {
                    MyPicbox.Invoke(new InvokeAnyMethod(this.Pause), new object[] { obj });
                }
                else
                {
                    this.BackColor = Color.Black;
                    // The image is cleared even when the control stays visible, which leaves the
                    // black background showing.
                    MyPicbox.Image = null;

                    // With IsUseVisible the box is hidden, and then either the stop background
                    // image is shown or, failing that, the control itself may be hidden.
                    if (IsUseVisible)
                    {
                        MyPicbox.Visible = false;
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
                    }
                }
            }
        }

        public override void Play(object obj)
        {
            if (MyPicbox != null)
            {
                if (MyPicbox.InvokeRequired)
                {
                    MyPicbox.Invoke(new InvokeAnyMethod(this.Play), new object[] { obj });
                }
                else
                {
                    // bgColor replaces the black set by Pause and StopPlay.
                    this.BackColor = bgColor;
                    ClientSignleFiles cif = (ClientSignleFiles)obj;
                    this.Visible = true;
                    MyPicbox.Dock = DockStyle.Fill;
                    MyPicbox.Visible = true;
                    // How the image is placed depends on ImageOptions and on the file's Option
                    // value.
                    ios.ShowImageByAny(cif.FilePath, MyPicbox, cif.Option);
                }
            }
        }
    }
}

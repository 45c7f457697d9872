/*
 * Shows the images of mixed-media group entries in a stretched PictureBox, on top of
 * GroupMutiControl's schedule. PlayDet displays one list item through ImageOptions, PauseDet
 * clears and hides it, and StopDet tears the box down. Each of them re-runs itself through Invoke
 * when called off the control's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using ClientLib.objs;
using ClientLib.wins;

namespace ClientLib.muti
{
    public class MyImagePlayer : GroupMutiControl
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

        /// <summary>
        /// t_time is created by the base constructor, which runs before this one, so it exists when
        /// BeginInit is called on it here.
        /// </summary>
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
            // MyImagePlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MyPicbox);
            this.Name = "MyImagePlayer";
            ((System.ComponentModel.ISupportInitialize)(this.t_time)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MyPicbox)).EndInit();
            this.ResumeLayout(false);

        }



        /// <summary>
        /// Fills the parent and stretches each image to the size of the box.
        /// </summary>
        public MyImagePlayer()
        {
            InitializeComponent();
            ios = new ImageOptions();
            Padding = new Padding(0);
            this.Dock = DockStyle.Fill;
            MyPicbox.Dock = DockStyle.Fill;
            MyPicbox.Padding = new Padding(0);
            this.DoubleBuffered = true;
            MyPicbox.SizeMode = PictureBoxSizeMode.StretchImage;
            MyPicbox.BackgroundImageLayout = ImageLayout.Center;
        }

        /// <summary>
        /// Runs the default setup first, then applies the given size.
        /// </summary>
        public MyImagePlayer(int width, int height)
            : this()
        {
            this.Width = width;
            this.Height = height;
        }

        public void StopDet(object obj)
        {
            if (MyPicbox != null)
            {
                if (MyPicbox.InvokeRequired)
                {
                    MyPicbox.Invoke(new InvokeAnyMethod(this.StopDet), new object[] { obj });
                }
                else
                {
                    // With IsUseVisible the PictureBox is disposed and set to null, after which
                    // every Det method on this instance returns at once.
                    if (IsUseVisible)
                    {
                        this.Controls.Remove(MyPicbox);
                        try { MyPicbox.Dispose(); }
                        catch (Exception) { }
                        MyPicbox = null;
                    }
                    if (IsUseStopBack)
                    {
                        this.Visible = false;
                    }
                }
            }
        }

        public void PauseDet(object obj)
        {
            if (MyPicbox != null)
            {
                if (MyPicbox.InvokeRequired)
                {
                    MyPicbox.Invoke(new InvokeAnyMethod(this.PauseDet), new object[] { obj });
                }
                else
                {
                    MyPicbox.Image = null;
                    // The control is hidden when either display setting is on.
                    if (IsUseVisible || IsUseStopBack)
                    {
                        this.Visible = false;
                    }
                }
            }
        }

        public void PlayDet(object obj)
        {
            if (MyPicbox != null)
            {
                if (MyPicbox.InvokeRequired)
                {
                    MyPicbox.Invoke(new InvokeAnyMethod(this.PlayDet), new object[] { obj });
                }
                else
                {
                    ClientListGroupMuti cimp = (ClientListGroupMuti)obj;
                    this.Visible = true;
                    MyPicbox.Dock = DockStyle.Fill;
                    MyPicbox.Visible = true;
                    // Raised above sibling controls so the image is not covered.
                    this.BringToFront();
                    ios.ShowImageByAny(cimp.FilePath, MyPicbox, cimp.Option);
                }
            }
        }
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RoundedContainerLib
{
    /// <summary>
    /// A panel that fills a rounded rectangle inside its Padding in FrontColor, with corner radius
    /// vBorderRadius; BackColor shows in the corners.
    /// </summary>
    public class RoundedContainerCtl : Panel
    {
        private System.ComponentModel.IContainer components;
        private Color vFrontColor = Color.White;
        private int vBorderRadius = 8;

        public RoundedContainerCtl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The fill is a cross of two rectangles plus four quarter circles at the corners. Example:
        /// width 193, radius 8, no padding gives a vertical bar at x 8 with width 177, and right
        /// pies starting at 193 - 16 - 1 = 176.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Brush br = new System.Drawing.SolidBrush(vFrontColor);
            // Create two rectangles in background where there no rounded regions are.
            // The 1st rectangle is vertical. It is the height of the panel and the width of the panel - (border radius * 2).
            g.FillRectangle(br, this.Padding.Left + vBorderRadius, this.Padding.Top, this.ClientRectangle.Width - this.Padding.Left - vBorderRadius * 2 - this.Padding.Right, this.ClientRectangle.Height - this.Padding.Top - this.Padding.Bottom);
            // The 2nd rectangle is horizontal. It is the height of the panel - (border radius * 2) and the width of the panel.
            g.FillRectangle(br, this.Padding.Left, this.Padding.Top + vBorderRadius, this.ClientRectangle.Width - this.Padding.Left - this.Padding.Right, this.ClientRectangle.Height - this.Padding.Top - this.Padding.Bottom - vBorderRadius * 2);
            // Create rounded corners
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Pie bounds take the diameter, not the radius.
            int FullRad = vBorderRadius * 2;
            g.FillPie(br, this.Padding.Left, this.Padding.Top, FullRad, FullRad, 180, 90);
            // The -1 keeps the right and bottom arcs inside the last pixel column and row.
            g.FillPie(br, this.ClientRectangle.Width - this.Padding.Right - FullRad - 1, this.Padding.Top, FullRad, FullRad, 270, 90);
            g.FillPie(br, this.ClientRectangle.Width - this.Padding.Right - FullRad - 1, this.ClientRectangle.Height - this.Padding.Bottom - FullRad - 1, FullRad, FullRad, 0, 90);
            g.FillPie(br, this.Padding.Left, this.ClientRectangle.Height - this.Padding.Bottom - FullRad - 1, FullRad, FullRad, 90, 90);
            // Reset Smoothing mode
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;

            // Dispose of Brush
            br.Dispose();

            //Call base paint to paint any child controls
            base.OnPaint(e);
        }
        public Color FrontColor
        {
            set
            {
                vFrontColor = value;
                this.Invalidate();
                // Update repaints at once instead of waiting for the next paint cycle.
                this.Update();
            }
            get
            {
                return vFrontColor;
            }
        }
        public int BorderRadius
        {
            set
            {
                vBorderRadius = value;
                this.Invalidate();
                this.Update();
            }
            get
            {
                return vBorderRadius;
            }

        }
        /// <summary>
        /// The shape depends on the size, so every resize must repaint the whole panel.
        /// </summary>
        private void RoundedContainerCtl_Resize(object sender, EventArgs e)
        {
            RedrawBitmap();
        }
        private void RedrawBitmap()
        {
            this.Invalidate();
        }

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
            this.SuspendLayout();
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Size = new System.Drawing.Size(193, 59);
            this.Resize += new System.EventHandler(this.RoundedContainerCtl_Resize);
            this.ResumeLayout(false);
        }
    }
}

namespace test_software
{
    partial class frmCIE1976
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCIE1976));
            this.mnuCIEOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCIE_Export = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuCIE_ZoomOut = new System.Windows.Forms.ToolStripMenuItem();
            this.cie1976chartCtl1 = new CIE1976chartLib.CIE1976chartCtl();
            this.mnuCIEOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuCIEOptions
            // 
            this.mnuCIEOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCIE_Export,
            this.toolStripMenuItem1,
            this.mnuCIE_ZoomOut});
            this.mnuCIEOptions.Name = "mnuCIEOptions";
            this.mnuCIEOptions.Size = new System.Drawing.Size(228, 76);
            this.mnuCIEOptions.Opening += new System.ComponentModel.CancelEventHandler(this.mnuCIEOptions_Opening);
            // 
            // mnuCIE_Export
            // 
            this.mnuCIE_Export.Name = "mnuCIE_Export";
            this.mnuCIE_Export.Size = new System.Drawing.Size(227, 22);
            this.mnuCIE_Export.Text = "Export diagram picture as file";
            this.mnuCIE_Export.Click += new System.EventHandler(this.mnuCIE_Export_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(224, 6);
            // 
            // mnuCIE_ZoomOut
            // 
            this.mnuCIE_ZoomOut.Name = "mnuCIE_ZoomOut";
            this.mnuCIE_ZoomOut.Size = new System.Drawing.Size(227, 22);
            this.mnuCIE_ZoomOut.Text = "Zoom out";
            this.mnuCIE_ZoomOut.Click += new System.EventHandler(this.mnuCIE_ZoomOut_Click);
            // 
            // cie1976chartCtl1
            // 
            this.cie1976chartCtl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cie1976chartCtl1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cie1976chartCtl1.BackgroundImage")));
            this.cie1976chartCtl1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.cie1976chartCtl1.ContextMenuStrip = this.mnuCIEOptions;
            this.cie1976chartCtl1.ControlKeyPressed = false;
            this.cie1976chartCtl1.Cursor = System.Windows.Forms.Cursors.Cross;
            this.cie1976chartCtl1.GamutEnabled = false;
            this.cie1976chartCtl1.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(190)))));
            this.cie1976chartCtl1.LimitCoordinates = true;
            this.cie1976chartCtl1.Location = new System.Drawing.Point(16, 15);
            this.cie1976chartCtl1.Name = "cie1976chartCtl1";
            this.cie1976chartCtl1.PlanckianLocusColor = System.Drawing.Color.Gray;
            this.cie1976chartCtl1.ShowEdges = false;
            this.cie1976chartCtl1.ShowGrid = true;
            this.cie1976chartCtl1.ShowPlanckianLocus = true;
            this.cie1976chartCtl1.ShowReferenceLines = true;
            this.cie1976chartCtl1.ShowVectors = false;
            this.cie1976chartCtl1.ShowWavelengths = false;
            this.cie1976chartCtl1.Size = new System.Drawing.Size(320, 300);
            this.cie1976chartCtl1.TabIndex = 0;
            this.cie1976chartCtl1.TextFont = new System.Drawing.Font("Arial", 8F);
            // 
            // frmCIE1976
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(339, 328);
            this.Controls.Add(this.cie1976chartCtl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "frmCIE1976";
            this.ShowInTaskbar = false;
            this.Text = "CIE 1976";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCIE1976_FormClosing);
            this.Load += new System.EventHandler(this.frmCIE1976_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmCIE1976_KeyUp);
            this.mnuCIEOptions.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private CIE1976chartLib.CIE1976chartCtl cie1976chartCtl1;
        private System.Windows.Forms.ContextMenuStrip mnuCIEOptions;
        private System.Windows.Forms.ToolStripMenuItem mnuCIE_Export;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuCIE_ZoomOut;
    }
}

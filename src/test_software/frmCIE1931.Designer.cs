namespace test_software
{
    partial class frmCIE1931 : global::System.Windows.Forms.Form
    {
        //Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCIE1931));
            this.mnuCIEOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCIE_Export = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuCIE_ZoomOut = new System.Windows.Forms.ToolStripMenuItem();
            this.ciechartCtrl1 = new CIEchartLib.CIEchartCtrl();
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
            this.mnuCIEOptions.Size = new System.Drawing.Size(228, 54);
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
            // ciechartCtrl1
            // 
            this.ciechartCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ciechartCtrl1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ciechartCtrl1.BackgroundImage")));
            this.ciechartCtrl1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ciechartCtrl1.ContextMenuStrip = this.mnuCIEOptions;
            this.ciechartCtrl1.ControlKeyPressed = false;
            this.ciechartCtrl1.Cursor = System.Windows.Forms.Cursors.Cross;
            this.ciechartCtrl1.GamutEnabled = false;
            this.ciechartCtrl1.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(190)))));
            this.ciechartCtrl1.LimitCoordinates = true;
            this.ciechartCtrl1.Location = new System.Drawing.Point(16, 15);
            this.ciechartCtrl1.Name = "ciechartCtrl1";
            this.ciechartCtrl1.PlanckianLocusColor = System.Drawing.Color.Gray;
            this.ciechartCtrl1.ShowEdges = false;
            this.ciechartCtrl1.ShowGrid = true;
            this.ciechartCtrl1.ShowPlanckianLocus = true;
            this.ciechartCtrl1.ShowReferenceLines = true;
            this.ciechartCtrl1.ShowVectors = false;
            this.ciechartCtrl1.ShowWavelengths = false;
            this.ciechartCtrl1.Size = new System.Drawing.Size(320, 300);
            this.ciechartCtrl1.TabIndex = 0;
            this.ciechartCtrl1.TextFont = new System.Drawing.Font("Arial", 8F);
            // 
            // frmCIE1931
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(339, 328);
            this.Controls.Add(this.ciechartCtrl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Name = "frmCIE1931";
            this.ShowInTaskbar = false;
            this.Text = "CIE 1931";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCIE1931_FormClosing);
            this.Load += new System.EventHandler(this.frmCIE1931_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmCIE1931_KeyUp);
            this.mnuCIEOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        internal CIEchartLib.CIEchartCtrl ciechartCtrl1;
        internal System.Windows.Forms.ContextMenuStrip mnuCIEOptions;
        internal System.Windows.Forms.ToolStripMenuItem mnuCIE_Export;
        internal System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        internal System.Windows.Forms.ToolStripMenuItem mnuCIE_ZoomOut;
    }

}

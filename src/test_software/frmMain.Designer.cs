namespace test_software
{
    partial class frmMain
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
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuProject = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuClose = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTestMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTest = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLimits = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuImportCSV = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSetCells = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPrinterPort = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDarkCal = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLogging = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLoggingMode = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLoggingFormat = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLoggingPath = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLoggingTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCharts = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCIE1931 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCIE1976 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolMain = new System.Windows.Forms.ToolStrip();
            this.btnTest = new System.Windows.Forms.ToolStripButton();
            this.grdLimits = new System.Windows.Forms.DataGridView();
            this.statusMain = new System.Windows.Forms.StatusStrip();
            this.lblResult = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblCounters = new System.Windows.Forms.ToolStripStatusLabel();
            this.mnuMain.SuspendLayout();
            this.toolMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdLimits)).BeginInit();
            this.statusMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuProject,
            this.mnuTestMenu,
            this.mnuLimits,
            this.mnuLogging,
            this.mnuView,
            this.mnuCharts});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(884, 24);
            this.mnuMain.TabIndex = 0;
            // 
            // mnuProject
            // 
            this.mnuProject.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSetup,
            this.mnuSave,
            this.mnuClose});
            this.mnuProject.Name = "mnuProject";
            this.mnuProject.Text = "Project";
            // 
            // mnuSetup
            // 
            this.mnuSetup.Name = "mnuSetup";
            this.mnuSetup.Text = "Setup devices...";
            this.mnuSetup.Click += new System.EventHandler(this.mnuSetup_Click);
            // 
            // mnuSave
            // 
            this.mnuSave.Name = "mnuSave";
            this.mnuSave.ShortcutKeys = System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S;
            this.mnuSave.Text = "Save";
            this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // mnuClose
            // 
            this.mnuClose.Name = "mnuClose";
            this.mnuClose.Text = "Close";
            this.mnuClose.Click += new System.EventHandler(this.mnuClose_Click);
            // 
            // mnuTestMenu
            // 
            this.mnuTestMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTest});
            this.mnuTestMenu.Name = "mnuTestMenu";
            this.mnuTestMenu.Text = "Test";
            // 
            // mnuTest
            // 
            this.mnuTest.Name = "mnuTest";
            this.mnuTest.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.mnuTest.Text = "Run test";
            this.mnuTest.Click += new System.EventHandler(this.mnuTest_Click);
            // 
            // mnuLimits
            // 
            this.mnuLimits.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuImportCSV,
            this.mnuSetCells,
            this.mnuPrinterPort,
            this.mnuDarkCal});
            this.mnuLimits.Name = "mnuLimits";
            this.mnuLimits.Text = "Limits";
            // 
            // mnuImportCSV
            // 
            this.mnuImportCSV.Name = "mnuImportCSV";
            this.mnuImportCSV.Text = "Import limits from CSV...";
            this.mnuImportCSV.Click += new System.EventHandler(this.mnuImportCSV_Click);
            // 
            // mnuSetCells
            // 
            this.mnuSetCells.Name = "mnuSetCells";
            this.mnuSetCells.Text = "Set selected cells...";
            this.mnuSetCells.Click += new System.EventHandler(this.mnuSetCells_Click);
            // 
            // mnuPrinterPort
            // 
            this.mnuPrinterPort.Name = "mnuPrinterPort";
            this.mnuPrinterPort.Text = "Printer serial port...";
            this.mnuPrinterPort.Click += new System.EventHandler(this.mnuPrinterPort_Click);
            // 
            // mnuDarkCal
            // 
            this.mnuDarkCal.Name = "mnuDarkCal";
            this.mnuDarkCal.Text = "Dark calibration...";
            this.mnuDarkCal.Click += new System.EventHandler(this.mnuDarkCal_Click);
            // 
            // mnuLogging
            // 
            this.mnuLogging.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuLoggingMode,
            this.mnuLoggingFormat,
            this.mnuLoggingPath,
            this.mnuLoggingTemplate});
            this.mnuLogging.Name = "mnuLogging";
            this.mnuLogging.Text = "Logging";
            // 
            // mnuLoggingMode
            // 
            this.mnuLoggingMode.Name = "mnuLoggingMode";
            this.mnuLoggingMode.Text = "Mode";
            // 
            // mnuLoggingFormat
            // 
            this.mnuLoggingFormat.Name = "mnuLoggingFormat";
            this.mnuLoggingFormat.Text = "Format";
            // 
            // mnuLoggingPath
            // 
            this.mnuLoggingPath.Name = "mnuLoggingPath";
            this.mnuLoggingPath.Text = "Destination...";
            this.mnuLoggingPath.Click += new System.EventHandler(this.mnuLoggingPath_Click);
            // 
            // mnuLoggingTemplate
            // 
            this.mnuLoggingTemplate.Name = "mnuLoggingTemplate";
            this.mnuLoggingTemplate.Text = "Row template...";
            this.mnuLoggingTemplate.Click += new System.EventHandler(this.mnuLoggingTemplate_Click);
            // 
            // mnuView
            // 
            this.mnuView.Name = "mnuView";
            this.mnuView.Text = "View";
            // 
            // mnuCharts
            // 
            this.mnuCharts.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCIE1931,
            this.mnuCIE1976});
            this.mnuCharts.Name = "mnuCharts";
            this.mnuCharts.Text = "Charts";
            // 
            // mnuCIE1931
            // 
            this.mnuCIE1931.Name = "mnuCIE1931";
            this.mnuCIE1931.Text = "CIE 1931";
            this.mnuCIE1931.Click += new System.EventHandler(this.mnuCIE1931_Click);
            // 
            // mnuCIE1976
            // 
            this.mnuCIE1976.Name = "mnuCIE1976";
            this.mnuCIE1976.Text = "CIE 1976";
            this.mnuCIE1976.Click += new System.EventHandler(this.mnuCIE1976_Click);
            // 
            // toolMain
            // 
            this.toolMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnTest});
            this.toolMain.Location = new System.Drawing.Point(0, 24);
            this.toolMain.Name = "toolMain";
            this.toolMain.Size = new System.Drawing.Size(884, 25);
            this.toolMain.TabIndex = 1;
            // 
            // btnTest
            // 
            this.btnTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnTest.Name = "btnTest";
            this.btnTest.Text = "Test";
            this.btnTest.Click += new System.EventHandler(this.mnuTest_Click);
            // 
            // grdLimits
            // 
            this.grdLimits.AllowUserToAddRows = false;
            this.grdLimits.AllowUserToDeleteRows = false;
            this.grdLimits.AllowUserToResizeRows = false;
            this.grdLimits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdLimits.Location = new System.Drawing.Point(0, 49);
            this.grdLimits.Name = "grdLimits";
            this.grdLimits.RowHeadersVisible = false;
            this.grdLimits.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdLimits.Size = new System.Drawing.Size(884, 490);
            this.grdLimits.TabIndex = 2;
            this.grdLimits.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdLimits_CellValueChanged);
            this.grdLimits.CurrentCellDirtyStateChanged += new System.EventHandler(this.grdLimits_CurrentCellDirtyStateChanged);
            this.grdLimits.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.grdLimits_DataError);
            // 
            // statusMain
            // 
            this.statusMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblResult,
            this.lblCounters});
            this.statusMain.Location = new System.Drawing.Point(0, 539);
            this.statusMain.Name = "statusMain";
            this.statusMain.Size = new System.Drawing.Size(884, 22);
            this.statusMain.TabIndex = 3;
            // 
            // lblResult
            // 
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(40, 17);
            // 
            // lblCounters
            // 
            this.lblCounters.Name = "lblCounters";
            this.lblCounters.Size = new System.Drawing.Size(300, 17);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 561);
            this.Controls.Add(this.grdLimits);
            this.Controls.Add(this.statusMain);
            this.Controls.Add(this.toolMain);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.toolMain.ResumeLayout(false);
            this.toolMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdLimits)).EndInit();
            this.statusMain.ResumeLayout(false);
            this.statusMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuProject;
        private System.Windows.Forms.ToolStripMenuItem mnuSetup;
        private System.Windows.Forms.ToolStripMenuItem mnuSave;
        private System.Windows.Forms.ToolStripMenuItem mnuClose;
        private System.Windows.Forms.ToolStripMenuItem mnuTestMenu;
        private System.Windows.Forms.ToolStripMenuItem mnuTest;
        private System.Windows.Forms.ToolStripMenuItem mnuLimits;
        private System.Windows.Forms.ToolStripMenuItem mnuImportCSV;
        private System.Windows.Forms.ToolStripMenuItem mnuSetCells;
        private System.Windows.Forms.ToolStripMenuItem mnuPrinterPort;
        private System.Windows.Forms.ToolStripMenuItem mnuDarkCal;
        private System.Windows.Forms.ToolStripMenuItem mnuLogging;
        private System.Windows.Forms.ToolStripMenuItem mnuLoggingMode;
        private System.Windows.Forms.ToolStripMenuItem mnuLoggingFormat;
        private System.Windows.Forms.ToolStripMenuItem mnuLoggingPath;
        private System.Windows.Forms.ToolStripMenuItem mnuLoggingTemplate;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuCharts;
        private System.Windows.Forms.ToolStripMenuItem mnuCIE1931;
        private System.Windows.Forms.ToolStripMenuItem mnuCIE1976;
        private System.Windows.Forms.ToolStrip toolMain;
        private System.Windows.Forms.ToolStripButton btnTest;
        private System.Windows.Forms.DataGridView grdLimits;
        private System.Windows.Forms.StatusStrip statusMain;
        private System.Windows.Forms.ToolStripStatusLabel lblResult;
        private System.Windows.Forms.ToolStripStatusLabel lblCounters;
    }
}

using System;

namespace test_software
{
    partial class frmImportCSV
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupDivider;
        private System.Windows.Forms.RadioButton optDivider_Tab;
        private System.Windows.Forms.RadioButton optDivider_Space;
        private System.Windows.Forms.RadioButton optDivider_Semicolon;
        private System.Windows.Forms.GroupBox groupColumns;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox lstRowStart;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.RadioButton optDivider_Comma;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox lstRowInterval;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel groupColumns_ScrollPanel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmImportCSV));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.groupDivider = new System.Windows.Forms.GroupBox();
			this.optDivider_Comma = new System.Windows.Forms.RadioButton();
			this.optDivider_Tab = new System.Windows.Forms.RadioButton();
			this.optDivider_Space = new System.Windows.Forms.RadioButton();
			this.optDivider_Semicolon = new System.Windows.Forms.RadioButton();
			this.groupColumns = new System.Windows.Forms.GroupBox();
			this.groupColumns_ScrollPanel = new System.Windows.Forms.Panel();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lstRowInterval = new System.Windows.Forms.ComboBox();
			this.lstRowStart = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupDivider.SuspendLayout();
			this.groupColumns.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupDivider
			// 
			this.groupDivider.Controls.Add(this.optDivider_Comma);
			this.groupDivider.Controls.Add(this.optDivider_Tab);
			this.groupDivider.Controls.Add(this.optDivider_Space);
			this.groupDivider.Controls.Add(this.optDivider_Semicolon);
			this.groupDivider.Location = new System.Drawing.Point(13, 12);
			this.groupDivider.Name = "groupDivider";
			this.groupDivider.Size = new System.Drawing.Size(128, 271);
			this.groupDivider.TabIndex = 0;
			this.groupDivider.TabStop = false;
			this.groupDivider.Text = "Divider character";
			// 
			// optDivider_Comma
			// 
			this.optDivider_Comma.AutoSize = true;
			this.optDivider_Comma.Location = new System.Drawing.Point(13, 98);
			this.optDivider_Comma.Name = "optDivider_Comma";
			this.optDivider_Comma.Size = new System.Drawing.Size(78, 17);
			this.optDivider_Comma.TabIndex = 4;
			this.optDivider_Comma.Text = "Comma ( , )";
			this.optDivider_Comma.UseVisualStyleBackColor = true;
			this.optDivider_Comma.Click += new System.EventHandler(this.optDivider_Comma_Click);
			// 
			// optDivider_Tab
			// 
			this.optDivider_Tab.AutoSize = true;
			this.optDivider_Tab.Location = new System.Drawing.Point(13, 75);
			this.optDivider_Tab.Name = "optDivider_Tab";
			this.optDivider_Tab.Size = new System.Drawing.Size(71, 17);
			this.optDivider_Tab.TabIndex = 3;
			this.optDivider_Tab.Text = "Tab (      )";
			this.optDivider_Tab.UseVisualStyleBackColor = true;
			this.optDivider_Tab.Click += new System.EventHandler(this.optDivider_Tab_Click);
			// 
			// optDivider_Space
			// 
			this.optDivider_Space.AutoSize = true;
			this.optDivider_Space.Location = new System.Drawing.Point(13, 52);
			this.optDivider_Space.Name = "optDivider_Space";
			this.optDivider_Space.Size = new System.Drawing.Size(71, 17);
			this.optDivider_Space.TabIndex = 2;
			this.optDivider_Space.Text = "Space (  )";
			this.optDivider_Space.UseVisualStyleBackColor = true;
			this.optDivider_Space.Click += new System.EventHandler(this.optDivider_Space_Click);
			// 
			// optDivider_Semicolon
			// 
			this.optDivider_Semicolon.AutoSize = true;
			this.optDivider_Semicolon.Checked = true;
			this.optDivider_Semicolon.Location = new System.Drawing.Point(13, 30);
			this.optDivider_Semicolon.Name = "optDivider_Semicolon";
			this.optDivider_Semicolon.Size = new System.Drawing.Size(92, 17);
			this.optDivider_Semicolon.TabIndex = 1;
			this.optDivider_Semicolon.TabStop = true;
			this.optDivider_Semicolon.Text = "Semicolon ( ; )";
			this.optDivider_Semicolon.UseVisualStyleBackColor = true;
			this.optDivider_Semicolon.Click += new System.EventHandler(this.optDivider_Semicolon_Click);
			// 
			// groupColumns
			// 
			this.groupColumns.Controls.Add(this.groupColumns_ScrollPanel);
			this.groupColumns.Location = new System.Drawing.Point(147, 12);
			this.groupColumns.Name = "groupColumns";
			this.groupColumns.Size = new System.Drawing.Size(252, 271);
			this.groupColumns.TabIndex = 1;
			this.groupColumns.TabStop = false;
			this.groupColumns.Text = "Columns";
			// 
			// groupColumns_ScrollPanel
			// 
			this.groupColumns_ScrollPanel.AutoScroll = true;
			this.groupColumns_ScrollPanel.Location = new System.Drawing.Point(6, 18);
			this.groupColumns_ScrollPanel.Name = "groupColumns_ScrollPanel";
			this.groupColumns_ScrollPanel.Size = new System.Drawing.Size(240, 239);
			this.groupColumns_ScrollPanel.TabIndex = 7;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.lstRowInterval);
			this.groupBox3.Controls.Add(this.lstRowStart);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Location = new System.Drawing.Point(405, 12);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(214, 82);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Rows";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 46);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(87, 26);
			this.label2.TabIndex = 50;
			this.label2.Text = "Interval:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lstRowInterval
			// 
			this.lstRowInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstRowInterval.FormattingEnabled = true;
			this.lstRowInterval.Location = new System.Drawing.Point(109, 48);
			this.lstRowInterval.Name = "lstRowInterval";
			this.lstRowInterval.Size = new System.Drawing.Size(90, 21);
			this.lstRowInterval.TabIndex = 5;
			this.lstRowInterval.SelectedIndexChanged += new System.EventHandler(this.lstRowInterval_SelectedIndexChanged);
			// 
			// lstRowStart
			// 
			this.lstRowStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.lstRowStart.FormattingEnabled = true;
			this.lstRowStart.Location = new System.Drawing.Point(109, 18);
			this.lstRowStart.Name = "lstRowStart";
			this.lstRowStart.Size = new System.Drawing.Size(90, 21);
			this.lstRowStart.TabIndex = 4;
			this.lstRowStart.SelectedIndexChanged += new System.EventHandler(this.lstRowStart_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 18);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(87, 26);
			this.label4.TabIndex = 2;
			this.label4.Text = "Data of interest starts on Row:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
			this.btnClose.Location = new System.Drawing.Point(532, 289);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(87, 28);
			this.btnClose.TabIndex = 47;
			this.btnClose.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Image")));
			this.btnOK.Location = new System.Drawing.Point(439, 289);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(87, 28);
			this.btnOK.TabIndex = 46;
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeColumns = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.ColumnHeadersVisible = false;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.dataGridView1.Location = new System.Drawing.Point(15, 22);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.dataGridView1.Size = new System.Drawing.Size(179, 110);
			this.dataGridView1.TabIndex = 48;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.dataGridView1);
			this.groupBox1.Location = new System.Drawing.Point(405, 97);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(214, 186);
			this.groupBox1.TabIndex = 49;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Preview";
			// 
			// frmImportCSV
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(631, 325);
			this.ControlBox = false;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupColumns);
			this.Controls.Add(this.groupDivider);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.Name = "frmImportCSV";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import data from CSV file";
			this.Load += new System.EventHandler(this.frmImportCSV_Load);
			this.Shown += new System.EventHandler(this.frmImportCSV_Shown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmImportCSV_KeyUp);
			this.groupDivider.ResumeLayout(false);
			this.groupDivider.PerformLayout();
			this.groupColumns.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion
    }
}

/*
 * A modal dialog for editing serial link settings. The constructor takes the current values, fills
 * each drop-down with its fixed choices and selects the entry that matches each input. The Get
 * methods then read the selections back. Baud rate, data bits and stop bits are passed as values
 * and matched against the list items, with a default entry kept when nothing matches. Parity, flow
 * control and line limit are passed and returned as plain list indices. OK, Cancel and Escape
 * close the form by setting DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;

namespace test_software
{
    public class frmSerialPortSettings : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button btnOk;
        private Button btnCancel;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private ComboBox lstBaudRate;
        private ComboBox lstDataBits;
        private ComboBox lstParity;
        private ComboBox lstStopBits;
        private ComboBox lstFlowControl;
        private Label label6;
        private ComboBox lstLines;
        private Label label7;

        /// <summary>
        /// Parity, FlowControl and LinesLimit are used directly as SelectedIndex, so they must lie
        /// in 0..2, 0..2 and 0..100; a larger index makes the ComboBox throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public frmSerialPortSettings(int BaudRate, int DataBits, int Parity, float StopBits, int FlowControl, int LinesLimit)
        {
            int j;

            InitializeComponent();
            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(240, 240, 240);
                Global.ColorizeControls(this.Controls);
            }

            //Baud rate
            lstBaudRate.Items.Clear();
            lstBaudRate.Items.Add(1200);
            lstBaudRate.Items.Add(2400);
            lstBaudRate.Items.Add(4800);
            lstBaudRate.Items.Add(9600);
            lstBaudRate.Items.Add(19200);
            lstBaudRate.Items.Add(38400);
            lstBaudRate.Items.Add(57600);
            lstBaudRate.Items.Add(115200);
            lstBaudRate.Items.Add(230400);
            lstBaudRate.Items.Add(460800);
            lstBaudRate.Items.Add(921600);
            // Index 3 is 9600, which stays selected when BaudRate matches no list entry, e.g.
            // 14400.
            lstBaudRate.SelectedIndex = 3;
            for (j = 0; j < lstBaudRate.Items.Count; j++)
            {
                // Items were added as boxed int, so the unboxing cast to int is valid for every
                // entry here.
                if ((int)lstBaudRate.Items[j] == BaudRate)
                {
                    lstBaudRate.SelectedIndex = j;
                    break;
                }
            }

            //Data bits
            lstDataBits.Items.Clear();
            lstDataBits.Items.Add(5);
            lstDataBits.Items.Add(6);
            lstDataBits.Items.Add(7);
            lstDataBits.Items.Add(8);
            // Index 3 is 8 data bits, kept when DataBits is outside 5..8.
            lstDataBits.SelectedIndex = 3;
            for (j = 0; j < lstDataBits.Items.Count; j++)
            {
                if ((int)lstDataBits.Items[j] == DataBits)
                {
                    lstDataBits.SelectedIndex = j;
                    break;
                }
            }

            //Parities
            lstParity.Items.Clear();
            lstParity.Items.Add("None");
            lstParity.Items.Add("Odd");
            lstParity.Items.Add("Even");
            // Index 0 is None, 1 Odd, 2 Even; GetParity returns the same index, so the caller's
            // numbering must follow this order.
            lstParity.SelectedIndex = Parity;

            //Stop bits
            lstStopBits.Items.Clear();
            lstStopBits.Items.Add(1);
            lstStopBits.Items.Add(1.5);
            lstStopBits.Items.Add(2);
            // 1 stop bit (index 0) stays selected when StopBits is not in the list.
            lstStopBits.SelectedIndex = 0;
            for (j = 0; j < lstStopBits.Items.Count; j++)
            {
                // The float StopBits is widened to double; 1, 1.5 and 2 are exact in both types,
                // so equality matches them.
                if (Convert.ToDouble(lstStopBits.Items[j]) == StopBits)
                {
                    lstStopBits.SelectedIndex = j;
                    break;
                }
            }

            //Flow Control
            lstFlowControl.Items.Clear();
            lstFlowControl.Items.Add("None");
            lstFlowControl.Items.Add("Software");
            lstFlowControl.Items.Add("Hardware");
            lstFlowControl.SelectedIndex = FlowControl;

            //Lines Limit
            lstLines.Items.Clear();
            // Index 0 means no limit and index n means n lines, so the selected index is itself
            // the count that GetLinesLimit returns.
            lstLines.Items.Add("No limit");
            for (j = 1; j <= 100; j++)
            {
                lstLines.Items.Add(j.ToString());
            }
            lstLines.SelectedIndex = LinesLimit;
        }

        /// <summary>
        /// Repeats the recolouring from the constructor once the form has loaded.
        /// </summary>
        private void frmSerialPortSettings_Load(object sender, EventArgs e)
        {
            if (!Global.isWindows)
            {
                Global.ColorizeControls(this.Controls);
            }
        }

        private void frmSerialPortSettings_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches the form even while a
            // drop-down has focus.
            if (!this.Enabled || !this.KeyPreview)
            {
                return;
            }

            if (e.KeyCode == Keys.Escape)
            {
                // Setting DialogResult on a modal form closes it, the same result btnCancel
                // produces as the form's CancelButton.
                this.DialogResult = DialogResult.Cancel;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Every drop-down is a DropDownList holding one of its fixed items, so no free text
            // needs checking.
            this.DialogResult = DialogResult.OK;
        }

        public int GetBaudrate()
        {
            // Reading Items at SelectedIndex throws if nothing is selected, i.e. index -1.
            return Convert.ToInt32(lstBaudRate.Items[lstBaudRate.SelectedIndex]);
        }
        public int GetDataBits()
        {
            return Convert.ToInt32(lstDataBits.Items[lstDataBits.SelectedIndex]);
        }
        public int GetParity()
        {
            return lstParity.SelectedIndex;
        }
        public float GetStopBits()
        {
            return (float)Convert.ToDouble(lstStopBits.Items[lstStopBits.SelectedIndex]);
        }
        public int GetFlowControl()
        {
            return lstFlowControl.SelectedIndex;
        }
        public int GetLinesLimit()
        {
            return lstLines.SelectedIndex;
        }

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, then lets Form release its
        /// own resources.
        /// </summary>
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
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lstBaudRate = new System.Windows.Forms.ComboBox();
            this.lstDataBits = new System.Windows.Forms.ComboBox();
            this.lstParity = new System.Windows.Forms.ComboBox();
            this.lstStopBits = new System.Windows.Forms.ComboBox();
            this.lstFlowControl = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.lstLines = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Image = test_software.Properties.Resources.ico_ok;
            this.btnOk.Location = new System.Drawing.Point(39, 195);
            this.btnOk.Margin = new System.Windows.Forms.Padding(0);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 28);
            this.btnOk.TabIndex = 51;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = test_software.Properties.Resources.ico_cancel;
            this.btnCancel.Location = new System.Drawing.Point(129, 195);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 50;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(37, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 52;
            this.label1.Text = "Baud rate:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(57, 78);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 53;
            this.label2.Text = "Parity:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(41, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 54;
            this.label3.Text = "Data bits:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(25, 132);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 13);
            this.label4.TabIndex = 55;
            this.label4.Text = "Flow Control:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(42, 105);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(51, 13);
            this.label5.TabIndex = 56;
            this.label5.Text = "Stop bits:";
            // 
            // lstBaudRate
            // 
            this.lstBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstBaudRate.FormattingEnabled = true;
            this.lstBaudRate.Location = new System.Drawing.Point(99, 21);
            this.lstBaudRate.Name = "lstBaudRate";
            this.lstBaudRate.Size = new System.Drawing.Size(110, 21);
            this.lstBaudRate.TabIndex = 57;
            // 
            // lstDataBits
            // 
            this.lstDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstDataBits.FormattingEnabled = true;
            this.lstDataBits.Location = new System.Drawing.Point(99, 48);
            this.lstDataBits.Name = "lstDataBits";
            this.lstDataBits.Size = new System.Drawing.Size(110, 21);
            this.lstDataBits.TabIndex = 58;
            // 
            // lstParity
            // 
            this.lstParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstParity.FormattingEnabled = true;
            this.lstParity.Location = new System.Drawing.Point(99, 75);
            this.lstParity.Name = "lstParity";
            this.lstParity.Size = new System.Drawing.Size(110, 21);
            this.lstParity.TabIndex = 59;
            // 
            // lstStopBits
            // 
            this.lstStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstStopBits.FormattingEnabled = true;
            this.lstStopBits.Location = new System.Drawing.Point(99, 102);
            this.lstStopBits.Name = "lstStopBits";
            this.lstStopBits.Size = new System.Drawing.Size(110, 21);
            this.lstStopBits.TabIndex = 60;
            // 
            // lstFlowControl
            // 
            this.lstFlowControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstFlowControl.FormattingEnabled = true;
            this.lstFlowControl.Location = new System.Drawing.Point(99, 129);
            this.lstFlowControl.Name = "lstFlowControl";
            this.lstFlowControl.Size = new System.Drawing.Size(110, 21);
            this.lstFlowControl.TabIndex = 61;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(13, 159);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 13);
            this.label6.TabIndex = 62;
            this.label6.Text = "Limit printing to:";
            // 
            // lstLines
            // 
            this.lstLines.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstLines.FormattingEnabled = true;
            this.lstLines.Location = new System.Drawing.Point(99, 156);
            this.lstLines.Name = "lstLines";
            this.lstLines.Size = new System.Drawing.Size(72, 21);
            this.lstLines.TabIndex = 63;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(178, 159);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(28, 13);
            this.label7.TabIndex = 64;
            this.label7.Text = "lines";
            // 
            // frmSerialPortSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 235);
            this.ControlBox = false;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lstLines);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.lstFlowControl);
            this.Controls.Add(this.lstStopBits);
            this.Controls.Add(this.lstParity);
            this.Controls.Add(this.lstDataBits);
            this.Controls.Add(this.lstBaudRate);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.KeyPreview = true;
            this.Name = "frmSerialPortSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Serial Port Settings";
            this.Load += new System.EventHandler(this.frmSerialPortSettings_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmSerialPortSettings_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

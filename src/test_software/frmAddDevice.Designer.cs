namespace test_software
{
    partial class frmAddDevice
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelDevices = new System.Windows.Forms.Panel();
            this.lstDevices = new FlatListLib.FlatListCtl();
            this.label1 = new System.Windows.Forms.Label();
            this.panelDevices.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = global::test_software.Properties.Resources.ico_cancel;
            this.btnCancel.Location = new System.Drawing.Point(183, 215);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(98, 28);
            this.btnCancel.TabIndex = 49;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // panelDevices
            // 
            this.panelDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDevices.AutoScroll = true;
            this.panelDevices.BackColor = System.Drawing.Color.White;
            this.panelDevices.Controls.Add(this.lstDevices);
            this.panelDevices.Location = new System.Drawing.Point(13, 45);
            this.panelDevices.Name = "panelDevices";
            this.panelDevices.Size = new System.Drawing.Size(268, 161);
            this.panelDevices.TabIndex = 50;
            // 
            // lstDevices
            // 
            this.lstDevices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstDevices.Location = new System.Drawing.Point(3, 3);
            this.lstDevices.Name = "lstDevices";
            this.lstDevices.OptionsBackgroundColor = System.Drawing.Color.White;
            this.lstDevices.OptionsBackgroundColorOver = System.Drawing.Color.Blue;
            this.lstDevices.OptionsBackgroundColorSelected = System.Drawing.Color.BlueViolet;
            this.lstDevices.OptionsCursor = System.Windows.Forms.Cursors.Hand;
            this.lstDevices.OptionsFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lstDevices.OptionsHeight = 24;
            this.lstDevices.OptionsTextColor = System.Drawing.SystemColors.ControlText;
            this.lstDevices.OptionsTextOver = System.Drawing.Color.White;
            this.lstDevices.OptionsTextSelected = System.Drawing.Color.White;
            this.lstDevices.SelectedIndex = -1;
            this.lstDevices.SelectedText = "";
            this.lstDevices.Size = new System.Drawing.Size(262, 43);
            this.lstDevices.TabIndex = 0;
            this.lstDevices.Click += new System.EventHandler(this.lstDevices_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(15, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(266, 35);
            this.label1.TabIndex = 51;
            this.label1.Text = "Here are listed the devices not included in the project yet. Click on a device to add it to the project:";
            // 
            // frmAddDevice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(293, 256);
            this.ControlBox = false;
            this.Controls.Add(this.panelDevices);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "frmAddDevice";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Device";
            this.Load += new System.EventHandler(this.frmAddDevice_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmAddDevice_KeyUp);
            this.panelDevices.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelDevices;
        private FlatListLib.FlatListCtl lstDevices;
        private System.Windows.Forms.Label label1;
    }
}

/*
 * A modal dialog that collects one numeric value per column. The caller calls AddDataColumn once
 * per column before showing the form. Each call appends a captioned group box holding a text box
 * to the right of the previous one, records the column's type and limits in parallel lists and
 * resizes the form. Key filters limit typing to characters usable in an int or a floating value.
 * On OK each box is parsed by its column's type and checked against its inclusive limits. The
 * first failure shows a message and refocuses that box; otherwise SelectedValues gets the values
 * in column order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace test_software
{
    public class frmSetCells : Form
    {
        /// <summary>
        /// Set only by btnOk_Click once all values pass; it holds a boxed int for int columns and a
        /// boxed double for every other type, in the order the columns were added.
        /// </summary>
        public object[] SelectedValues;
        private System.ComponentModel.IContainer components = null;
        private Button btnOk;
        private Button btnCancel;
        /// <summary>
        /// lstGroups, ValsMin, ValsMax and ValsType are parallel: index i in each belongs to the
        /// column whose text box is named "Value"+i.
        /// </summary>
        List<GroupBox> lstGroups = new List<GroupBox>();
        List<double> ValsMin = new List<double>();
        List<double> ValsMax = new List<double>();
        List<Type> ValsType = new List<Type>();

        public frmSetCells()
        {
            this.InitializeComponent();
            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(240, 240, 240);
                Global.ColorizeControls(this.Controls);
            }
        }

        private void frmSetCells_Load(object sender, EventArgs e)
        {
            // Controls.Find searches nested controls, which is needed because each box sits inside
            // its group; with no column added, matches is empty and matches[0] throws
            // IndexOutOfRangeException.
            Control[] matches = this.Controls.Find("Value0", true);
            matches[0].Focus();

            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(240, 240, 240);
                Global.ColorizeControls(this.Controls);
            }
        }

        private void frmSetCells_KeyUp(object sender, KeyEventArgs e)
        {
            if (!this.Enabled || !this.KeyPreview)
            {
                return;
            }

            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Any type other than int gets double parsing and key filtering; Minimum and Maximum are
        /// inclusive bounds checked only when OK is clicked.
        /// </summary>
        public void AddDataColumn(string name, Type datatype, double Minimum, double Maximum)
        {
            GroupBox group = new GroupBox();
            int left = 12, top = 12;

            if (lstGroups.Count > 0)
            {
                // Each new group sits 10 px right of the last on the same row, e.g. the second at
                // 12+100+10 = 122 and the third at 232.
                left = lstGroups[lstGroups.Count - 1].Location.X + lstGroups[lstGroups.Count - 1].Width + 10;
                top = lstGroups[lstGroups.Count - 1].Location.Y; 
            }

            group.Location = new Point(left, top);
            group.Name = "Group" + lstGroups.Count;
            group.Text = name;
            group.Size = new Size(100, 60);
            group.Visible = true;
            group.Enabled = true;

            TextBox valueBox = new TextBox();
            valueBox.Name = "Value" + lstGroups.Count;
            valueBox.Location = new Point(10, 22);
            valueBox.Size = new Size(78, 22);
            valueBox.Text = "";
            valueBox.Visible = true;
            valueBox.Enabled = true;
            if (datatype == typeof(int))
            {
                valueBox.KeyPress += new KeyPressEventHandler(ValueBoxInt_OnKeyPress);
            }
            else
            {
                valueBox.KeyPress += new KeyPressEventHandler(ValueBoxDouble_OnKeyPress);
            }
            // The name "Value"+index is what Load and btnOk_Click search for, so it must stay in
            // step with the list index.
            valueBox.Tag = lstGroups.Count;
            valueBox.TabIndex = lstGroups.Count;

            group.Controls.Add(valueBox);
            this.Controls.Add(group);
            lstGroups.Add(group);
            ValsType.Add(datatype);
            ValsMin.Add(Minimum);
            ValsMax.Add(Maximum);

            // Width is the wider of the rightmost group plus a 12 px margin and the two buttons
            // side by side, plus 15; with three columns, max(332+12, 2*97+36) + 15 = 359.
            base.Width = System.Math.Max(lstGroups[lstGroups.Count-1].Left + lstGroups[lstGroups.Count - 1].Width + 12, btnOk.Width*2 + 36) + 15;
            // Only the first group is used because all groups share one row: 12+60+15+28+12+25 =
            // 152.
            base.Height = lstGroups[0].Top + lstGroups[0].Height + 15 + btnOk.Height + 12 + 25;
        }

        private void ValueBoxInt_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Characters below 32 are control keys such as Backspace, so they pass unfiltered.
            if (e.KeyChar >= 32)
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    // Signs are accepted at any position, so text such as "1-2" can be typed;
                    // int.TryParse in btnOk_Click then rejects it.
                    if (e.KeyChar != '-' && e.KeyChar != '+')
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void ValueBoxDouble_OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // 46 is '.' and 44 is ','; Global.DecimalFormatDot picks which separator may be typed.
            int DOT = Global.DecimalFormatDot ? 46 : 44;

            if (e.KeyChar >= 32)
            {
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    // 'e' and 'E' allow exponent forms such as 1.5e3.
                    if (e.KeyChar != '+' && e.KeyChar != '-' && e.KeyChar != 'e' && e.KeyChar != 'E' && e.KeyChar != DOT)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void ValueBox_OnLostFocus(object sender, EventArgs e)
        {
            TextBox box = (TextBox)sender;
            int indx = (int)box.Tag;
            if (ValsType[indx] == typeof(int))
            {
                int temp = 0;
                if (!int.TryParse(box.Text, out temp))
                {
                    MessageBox.Show(this, "Wrong value entered!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    box.Focus();
                    return;
                }
            }
            else
            {
                double temp = 0;
                if (!double.TryParse(box.Text, out temp))
                {
                    MessageBox.Show(this, "Wrong value entered!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    box.Focus();
                    return;
                }
            }
        }

        private Control GetControlByName(string Name)
        {
            foreach (Control c in this.Controls)
            {
                if (c.Name == Name)
                {
                    return c;
                }
            }
            return null;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            int intval;
            double doubleval;
            List<object> vals = new List<object>();

            for (int i = 0; i < lstGroups.Count; i++)
            {
                // The box is found by name because it is a child of its group, not of the form.
                var matches = this.Controls.Find("Value" + i.ToString(), true);
                TextBox box = (TextBox)matches[0];

                if (ValsType[i] == typeof(int))
                {
                    if (!int.TryParse(box.Text, out intval))
                    {
                        MessageBox.Show(this, "Wrong value entered!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        box.Focus();
                        return;
                    }
                    // The int is widened to double for the comparison, and both limits are
                    // inclusive.
                    if (intval < ValsMin[i] || intval > ValsMax[i])
                    {
                        // The message shows the limits, e.g. "[0,255]".
                        MessageBox.Show(this, "Value out of limits! [" + ValsMin[i] + "," + ValsMax[i] + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        box.Focus();
                        return;
                    }
                    vals.Add(intval);
                }
                else
                {
                    // double.TryParse uses the current culture's number format.
                    if (!double.TryParse(box.Text, out doubleval))
                    {
                        MessageBox.Show(this, "Wrong value entered!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        box.Focus();
                        return;
                    }
                    if (doubleval < ValsMin[i] || doubleval > ValsMax[i])
                    {
                        MessageBox.Show(this, "Value out of limits! [" + ValsMin[i] + "," + ValsMax[i] + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        box.Focus();
                        return;
                    }
                    vals.Add(doubleval);
                }
            }

            //Return OK
            SelectedValues = vals.ToArray();
            // Reached only after every column passes, so any failure leaves the form open and
            // SelectedValues unchanged.
            this.DialogResult = DialogResult.OK;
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

        /// <summary>
        /// Both buttons are anchored bottom-right, so they move with the size changes made in
        /// AddDataColumn.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSetCells));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Image")));
            this.btnOk.Location = new System.Drawing.Point(131, 117);
            this.btnOk.Margin = new System.Windows.Forms.Padding(0);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(97, 28);
            this.btnOk.TabIndex = 50;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = test_software.Properties.Resources.ico_cancel;
            this.btnCancel.Location = new System.Drawing.Point(237, 117);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(98, 28);
            this.btnCancel.TabIndex = 51;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSetCells
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 154);
            this.ControlBox = false;
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.Name = "frmSetCells";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set cells to values...";
            this.Load += new System.EventHandler(this.frmSetCells_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmSetCells_KeyUp);
            this.ResumeLayout(false);
        }
    }
}

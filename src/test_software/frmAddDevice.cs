/*
 * Shows a dialog listing detected devices whose serial numbers are not in the caller's in-use
 * list, and hands back the port name of the one clicked. On load, ReloadPortsList asks Global to
 * enumerate devices, skips serials found in DevicesInUse, and appends one row to lstDevices and
 * one sLAdata entry to ListedPorts for each remaining device. Because both are appended in the
 * same order, a row index doubles as an index into ListedPorts. A click stores that entry's
 * PortName in SelectedPortName and closes with OK; Escape or Cancel closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace test_software
{
    public partial class frmAddDevice : Form
    {
        /// <summary>
        /// Per-device values captured while filling the list; only PortName is read back in this
        /// form.
        /// </summary>
        private struct sLAdata
        {
            public string PortName;
            public string SerialNumber;
            public int nFibers;
            public int Baudrate;
            public string ResponseFormat;
        }

        /// <summary>
        /// Parallel to the rows of lstDevices: entry i describes row i.
        /// </summary>
        private List<sLAdata> ListedPorts = new List<sLAdata>();
        /// <summary>
        /// The caller's list of serial numbers already in the project; this form only reads it.
        /// </summary>
        private List<string> DevicesInUse;
        /// <summary>
        /// Read by the caller after an OK result; stays empty when the dialog is cancelled.
        /// </summary>
        public string SelectedPortName = "";

        public frmAddDevice(ref List<string> DevicesInUse)
        {
            InitializeComponent();
            this.DevicesInUse = DevicesInUse;
            // Off Windows, the panel and Cancel button are pinned top-left and the form height is
            // set to 35 pixels below the button, e.g. 215 + 28 + 35 = 278 with the designer
            // values.
            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(240, 240, 240);
                test_software.Global.ColorizeControls(this.Controls);
                lstDevices.BackColor = Color.FromArgb(240, 240, 240);
                panelDevices.BackColor = Color.FromArgb(240, 240, 240);
                panelDevices.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.Height = btnCancel.Top + btnCancel.Height + 35;
            }
        }

        private void frmAddDevice_Load(object sender, EventArgs e)
        {
            this.ReloadPortsList();
            // With nothing to offer, the result is set to Cancel so a modal caller gets Cancel
            // back.
            if (ListedPorts.Count == 0)
            {
                MessageBox.Show(this, "No devices left to add", "No devices left", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.DialogResult = DialogResult.Cancel;
            }
            // Leaves a 14-pixel margin right of and below Cancel: with designer values the client
            // area becomes 295 by 257.
            this.ClientSize = new Size(btnCancel.Left + btnCancel.Width + 14, btnCancel.Top + btnCancel.Height + 14);
        }

        private void frmAddDevice_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is on from the designer, so Escape reaches the form even while the list
            // has focus.
            if (!this.KeyPreview) return;
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        private void lstDevices_Click(object sender, EventArgs e)
        {
            this.SelectedPortName = ListedPorts[lstDevices.SelectedIndex].PortName;
            this.DialogResult = DialogResult.OK;
        }

        private void ReloadPortsList()
        {
            sLAdata sla;

            this.lstDevices.ClearOptions();
            // Refreshes Global.AvailableDevices, which the loop below walks.
            test_software.Global.ListAvailableDevices();

            for (int fi=0; fi<test_software.Global.AvailableDevices.Count; fi++)
            {
                if (this.DevicesInUse.IndexOf(test_software.Global.AvailableDevices[fi].SN) != -1) continue;   // Already in use
                sla.SerialNumber = test_software.Global.AvailableDevices[fi].SN;
                sla.nFibers = test_software.Global.AvailableDevices[fi].nFib;
                sla.ResponseFormat = test_software.Global.AvailableDevices[fi].EORF;
                sla.Baudrate = test_software.Global.AvailableDevices[fi].BaudRate;
                sla.PortName = test_software.Global.AvailableDevices[fi].PortName;
                test_software.Global.eDeviceType devtype = Global.GetDeviceType(test_software.Global.AvailableDevices[fi].HwDescriptor);
                // Unknown channel count is stored as 20 and left out of the row text, which
                // otherwise shows it as "(Nch)".
                if (sla.nFibers == -1) // Detect nFibers
                {
                    sla.nFibers = 20;
                    this.lstDevices.AddOption(Global.GetDeviceName(devtype) + " " + sla.SerialNumber + ", in port " + sla.PortName);
                }
                else
                {
                    this.lstDevices.AddOption(Global.GetDeviceName(devtype) + " " + sla.SerialNumber + " (" + sla.nFibers + "ch), in port " + sla.PortName);
                }
                this.ListedPorts.Add(sla);
            }
        }
    }
}

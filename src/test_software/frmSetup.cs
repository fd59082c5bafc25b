/*
 * Lets the user edit Global.ProjectDevices, a list of primary devices each holding its own list of
 * bus devices. RefreshDevicesList rebuilds lstDevices and ListedSN together, so the serial at the
 * selected index names the selected line. Each handler resolves that serial to a primary index and
 * a bus index through Global.GetDeviceIndexBySN, changes the global list in place and then
 * rebuilds the list. No copy is kept, so Cancel leaves earlier changes in place. OK closes the
 * dialog only when Global.UpdatePorts returns true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace test_software
{
    public partial class frmSetup : Form
    {
        /// <summary>
        /// Serial number of each line of lstDevices, at the same index.
        /// </summary>
        private List<string> ListedSN = new List<string>();

        public frmSetup()
        {
            InitializeComponent();
            // InitializeComponent must run first, so that Controls holds every control that
            // ColorizeControls goes through.
            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(240, 240, 240);
                Global.ColorizeControls(this.Controls);
            }
        }

        private void frmSetup_Load(object sender, EventArgs e)
        {
            RefreshDevicesList();
        }

        private void frmSetup_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in the designer, so the form sees the key before the focused
            // control does. Setting DialogResult closes the modal dialog as the Cancel button
            // would.
            if (!this.Enabled || !this.KeyPreview) return;
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Lists each primary device followed by the devices on its bus.
        /// </summary>
        private void RefreshDevicesList()
        {
            // Both lists are cleared and filled in the same order, one serial per line, so their
            // indexes stay aligned.
            lstDevices.Items.Clear();
            ListedSN.Clear();
            for (int i = 0; i < Global.ProjectDevices.Count; i++)
            {
                Global.sDevice Dev = Global.ProjectDevices[i];
                // A primary's line reads, for example, "<name> B10F01 (10ch), in port
                // /dev/ttyUSB1", and each of its bus devices follows it.
                lstDevices.Items.Add(Global.GetDeviceName(Dev.Type) + " " + Dev.SN + " (" + Dev.nFib + "ch), in port " + Dev.PortName);
                ListedSN.Add(Dev.SN);
                for (int j = 0; j < Dev.BusDevices.Count; j++)
                {
                    lstDevices.Items.Add("  |-- " + Dev.BusDevices[j].SN);
                    ListedSN.Add(Dev.BusDevices[j].SN);
                }
            }
            // Called directly so that the button states are worked out again for the rebuilt list.
            lstDevices_SelectedIndexChanged(lstDevices, EventArgs.Empty);
        }

        /// <summary>
        /// A device as it joins the project: exposure and averaging 1, no bus devices and the
        /// initial limits of each fibre.
        /// </summary>
        private static Global.sDevice NewDevice(Global.sDevice Dev, Global.eDeviceRole Role)
        {
            Dev.Role = Role;
            Dev.Exposure = 1;
            Dev.AveragingFactor = 1;
            Dev.FwVersion = "";
            Dev.OpticalAdapterSN = "";
            Dev.BusDevices = new List<Global.sDevice>();
            Dev.Limits = new List<Global.sLimit>();
            // Creates the limits for nFib fibres, so nFib must be set before this call; a 10-fibre
            // device gets 10 limits.
            Global.InitializeLimits(ref Dev.Limits, true, Dev.nFib);
            return Dev;
        }

        private void lstDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Child stays -1 for a primary line, and also when the serial is not found.
            int Parent = -1, Child = -1;
            bool Selected = (lstDevices.SelectedIndex != -1);
            if (Selected)
            {
                Global.GetDeviceIndexBySN(ListedSN[lstDevices.SelectedIndex], ref Parent, ref Child);
            }
            btnRemove.Enabled = Selected;
            btnSettings.Enabled = Selected;
            // Only a primary can have bus devices added to it.
            btnAddBusDevices.Enabled = Selected && (Child == -1);
        }

        private void btnAddDevice_Click(object sender, EventArgs e)
        {
            // Hands the dialog a copy of the serials already listed, so the project's list itself
            // is not passed by ref.
            List<string> InUse = new List<string>(ListedSN);
            using (frmAddDevice frmA = new frmAddDevice(ref InUse))
            {
                if (frmA.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // Takes the first detected device on the chosen port. If none matches, nothing is
                // added.
                foreach (Global.sDevice Available in Global.AvailableDevices)
                {
                    if (Available.PortName != frmA.SelectedPortName)
                    {
                        continue;
                    }
                    Global.sDevice Dev = Available;
                    // An nFib of -1 is replaced with 20 before NewDevice sizes the limits from it.
                    if (Dev.nFib == -1)
                    {
                        Dev.nFib = 20;
                    }
                    Global.ProjectDevices.Add(NewDevice(Dev, Global.eDeviceRole.PRIMARY));
                    break;
                }
            }
            RefreshDevicesList();
        }

        /// <summary>
        /// Asks for the serials of the devices on the selected primary's bus and adds those that
        /// answer on its port.
        /// </summary>
        private void btnAddBusDevices_Click(object sender, EventArgs e)
        {
            int Parent = -1, Child = -1;
            // Repeats the enabled rule, so the handler does nothing for an empty selection, an
            // unknown serial or a bus device.
            if (lstDevices.SelectedIndex == -1 || !Global.GetDeviceIndexBySN(ListedSN[lstDevices.SelectedIndex], ref Parent, ref Child) || Child != -1)
            {
                return;
            }
            List<string> InUse = new List<string>(ListedSN);
            string[] Serials;
            using (frmAddDeviceDC frmDC = new frmAddDeviceDC(ref InUse))
            {
                if (frmDC.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // Read before the using block disposes the dialog.
                Serials = frmDC.SelectedDecives;
            }

            Global.sDevice Primary = Global.ProjectDevices[Parent];
            // One connection on the primary's port and baud rate serves every serial in the loop.
            clsComm Comm = new clsComm();
            Cursor = Cursors.WaitCursor;
            if (!Comm.OpenPort(Primary.PortName, Primary.BaudRate))
            {
                Cursor = Cursors.Default;
                MessageBox.Show(this, "Unable to open port for device with SN:" + Primary.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            List<string> NotFound = new List<string>();
            foreach (string SN in Serials)
            {
                string Response = "";
                Global.sDevice Dev = new Global.sDevice();
                // BUSGET with the serial addresses that device. Only if it answers are the
                // hardware descriptor and fibre count read through the same connection.
                if (Global.SendCommand(ref Comm, "BUSGET" + SN, ref Response, "\r\n", 250, true))
                {
                    Dev.HwDescriptor = Global.GetHardwareType(ref Comm);
                    Dev.EORF = Dev.HwDescriptor.Contains("\r\n\u0004") ? "\r\n\u0004" : "\r\n";
                    Dev.HwDescriptor = Dev.HwDescriptor.Replace(Dev.EORF, "");
                    Dev.nFib = Global.GetNumFibers(ref Comm, Dev.EORF);
                }
                // BUSFREE is sent after every serial, whether or not BUSGET succeeded.
                Global.SendCommand(ref Comm, "BUSFREE", ref Response, "\r\n", 80, true);
                // A device that did not answer keeps the empty or null descriptor of a new
                // sDevice, so it lands here. So does one that reports fewer than 1 fibre.
                if (string.IsNullOrEmpty(Dev.HwDescriptor) || Dev.nFib < 1)
                {
                    NotFound.Add(SN);
                    continue;
                }
                Dev.SN = SN;
                Dev.PortName = Primary.PortName;
                Dev.BaudRate = Primary.BaudRate;
                Dev.Type = Global.GetDeviceType(Dev.HwDescriptor);
                // BusDevices is a List, so this adds to the list held by the project's primary
                // entry.
                Primary.BusDevices.Add(NewDevice(Dev, Global.eDeviceRole.DAISY_CHAINED));
            }
            // The port is closed before the list is rebuilt and any warning is shown.
            Comm.ClosePort();
            Cursor = Cursors.Default;
            RefreshDevicesList();
            if (NotFound.Count > 0)
            {
                MessageBox.Show(this, "The following devices have not answered on the bus of the device with SN " + Primary.SN + ": " + string.Join(", ", NotFound.ToArray()), "Devices not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            int Parent = -1, Child = -1;
            if (lstDevices.SelectedIndex == -1 || !Global.GetDeviceIndexBySN(ListedSN[lstDevices.SelectedIndex], ref Parent, ref Child))
            {
                return;
            }
            // Removing a primary also removes its bus devices, since they live in its BusDevices
            // list.
            if (Child == -1)
            {
                Global.ProjectDevices.RemoveAt(Parent);
            }
            else
            {
                Global.ProjectDevices[Parent].BusDevices.RemoveAt(Child);
            }
            RefreshDevicesList();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            if (lstDevices.SelectedIndex == -1)
            {
                return;
            }
            // The serial, not the index, identifies the device across the settings dialog.
            string SN = ListedSN[lstDevices.SelectedIndex];
            using (frmDeviceSettings frmD = new frmDeviceSettings(Global.GetDeviceBySN(SN)))
            {
                if (frmD.ShowDialog(this) == DialogResult.OK)
                {
                    // The device is read again after the dialog. Only exposure and averaging
                    // factor are replaced, then it is written back by serial.
                    Global.sDevice Dev = Global.GetDeviceBySN(SN);
                    Dev.Exposure = frmD.GetExposure();
                    Dev.AveragingFactor = frmD.GetAveragingFactor();
                    Global.SetDeviceBySN(SN, Dev);
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            // UpdatePorts can change the devices, for example emptying the port of one that was
            // not found, so on failure the list is rebuilt and the dialog stays open.
            bool Found = Global.UpdatePorts(this, ref Global.ProjectDevices);
            Cursor = Cursors.Default;
            if (Found)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                RefreshDevicesList();
            }
        }
    }
}

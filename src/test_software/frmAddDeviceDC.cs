/*
 * Collects serial numbers of daisy-chained bus devices, typed one at a time or imported from a
 * text file, and returns them in SelectedDecives. Typed input is filtered to letters and digits,
 * Enter acts as a click on btnAdd, and btnAdd_Click validates and upper-cases each serial before
 * listing it; Delete removes the selected row. btnOk_Click checks every listed serial against the
 * caller's DevicesInUse before copying them out and closing with OK. Serials are kept upper-case
 * throughout so the exact-match lookups in the list and in DevicesInUse line up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace test_software
{
    public partial class frmAddDeviceDC : Form
    {
        /// <summary>
        /// Stays empty unless OK succeeds; then holds the listed serials in list order.
        /// </summary>
        public string[] SelectedDecives = new string[0];
        private List<string> DevicesInUse;

        public frmAddDeviceDC(ref List<string> DevicesInUse)
        {
            InitializeComponent();
            this.DevicesInUse = DevicesInUse;
            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(240, 240, 240);
                test_software.Global.ColorizeControls(this.Controls);
                lstDevices.BackColor = SystemColors.Window;
            }
        }

        private void frmAddDeviceDC_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape is ignored while the form is disabled.
            if (!this.Enabled || !this.KeyPreview) return;
            if (e.KeyCode == Keys.Escape) this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Digits and letters pass through; control characters below space other than CR and LF,
        /// such as backspace, are left alone so editing still works; every other printable
        /// character is swallowed by setting Handled.
        /// </summary>
        private void txtSN_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                if (e.KeyChar < 'A' || e.KeyChar > 'Z')
                {
                    if (e.KeyChar < 'a' || e.KeyChar > 'z')
                    {
                        if (e.KeyChar >= ' ' || e.KeyChar == '\r' || e.KeyChar == '\n')
                        {
                            if (e.KeyChar == '\r' || e.KeyChar == '\n')
                            {
                                e.Handled = true;
                                // Enter adds the typed serial instead of being inserted into the
                                // box.
                                this.btnAdd.PerformClick();
                                return;
                            }
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            List<string> selections = new List<string>();
            if (lstDevices.Items.Count == 0)
            {
                MessageBox.Show(this, "Please, include the serial numbers of the devices attached to the bus", "Invalid SN", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string names = "";
            // Gathers every conflicting serial so a single message names them all, e.g. "A123,
            // B456".
            for (int fi=0; fi<lstDevices.Items.Count; fi++)
            {
                if (this.DevicesInUse.IndexOf(lstDevices.Items[fi].ToString()) != -1)
                {
                    // Already included in existing objects
                    if (names.Length > 0) names += ", ";
                    names +=lstDevices.Items[fi].ToString();
                }
                else
                {
                    // Add to global list 
                    selections.Add(lstDevices.Items[fi].ToString());
                }
            }
            // Any conflict blocks the whole result: SelectedDecives is left unchanged and the
            // dialog stays open.
            if (names.Length > 0)
            {
                MessageBox.Show(this, "The following devices are already being used in the project: " + names, "Already in use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtSN.Focus();
                return;
            }
            this.SelectedDecives = selections.ToArray();
            this.DialogResult = DialogResult.OK;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Trimming and upper-casing make "ab12 " and "AB12" the same entry; with MaxLength 6
            // an accepted serial has 4 to 6 characters.
            string SN = txtSN.Text.Trim().ToUpper();
            if (SN.Length < 4)
            {
                MessageBox.Show(this, "Please, enter a valid SN for the device", "Invalid SN", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtSN.Focus();
                return;
            }
            // ListBox item lookup compares exact strings, which is why SN was upper-cased first.
            if (this.lstDevices.Items.IndexOf(SN) != -1)
            {
                MessageBox.Show(this, "The device has already been added to the list", "Already in the list", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtSN.Focus();
                return;
            }
            // Rejects here so the user hears of a conflict before pressing OK.
            if (this.DevicesInUse.IndexOf(SN) != -1)
            {
                MessageBox.Show(this, "The device is already being used in the project", "Already in the project", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtSN.Focus();
                return;
            }
            this.lstDevices.Items.Add(txtSN.Text.Trim().ToUpper());
            this.txtSN.Clear();
        }

        private void lstDevices_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete removes the selected row only; with nothing selected it does nothing.
            if (e.KeyCode == Keys.Delete)
            {
                if (lstDevices.SelectedIndex != -1)
                {
                    lstDevices.Items.RemoveAt(lstDevices.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Reads one serial per non-blank line, taking the first comma-separated field when
        /// present, so "ab12, spare" yields "AB12". Serials already listed are skipped, but no
        /// length or DevicesInUse check is made here; btnOk_Click's check covers the latter. On a
        /// read error a warning appears and the serials read before it stay listed.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpenFile = new OpenFileDialog();
            dlgOpenFile.InitialDirectory = Global.GetLatestUsedDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            dlgOpenFile.Title = "Import Serials from file";
            dlgOpenFile.Filter = "Text files (*.txt)|*.txt|Data files (*.dat)|*.dat";
            if (dlgOpenFile.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }
            // Remembers the folder so the next file dialog opens there via GetLatestUsedDirectory.
            Global.LastPathUsed = System.IO.Path.GetDirectoryName(dlgOpenFile.FileName);
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(dlgOpenFile.FileName))
                {
                    while (!sr.EndOfStream)
                    {
                        string sLine = sr.ReadLine().Trim();
                        if (sLine.Length == 0) continue;
                        string sn="";
                        if (sLine.IndexOf(",") != -1)
                        {
                            sn = sLine.Split(',')[0].Trim().ToUpper();
                        }
                        else
                        {
                            sn = sLine.Trim().ToUpper();
                        }
                        if (sn.Length == 0) continue;
                        if (this.lstDevices.Items.IndexOf(sn) != -1) continue;
                        this.lstDevices.Items.Add(sn);
                    }
                    sr.Close();
                }
            }
            catch
            {
                MessageBox.Show(this, "An error was found while trying to read the file <" + dlgOpenFile.FileName + ">", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}

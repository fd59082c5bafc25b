/*
 * Hosts a CIE 1976 chart control on which callers plot named points. AddPoint moves the marker
 * that already has the given name, or adds a new one, so repeated calls for the same name update
 * one point rather than stacking markers. A context menu exports the chart as a picture and zooms
 * out, the latter enabled only while the chart reports being zoomed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CIE1976chartLib;

namespace test_software
{
    public partial class frmCIE1976 : Form
    {
        public frmCIE1976()
        {
            InitializeComponent();
            // Off Windows, the form and the chart get the same fixed light-gray background.
            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(0xF0, 0xF0, 0xF0);
                cie1976chartCtl1.BackColor = Color.FromArgb(0xF0, 0xF0, 0xF0);
            }
        }

        private void frmCIE1976_Load(object sender, EventArgs e)
        {
        }

        private void frmCIE1976_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void frmCIE1976_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        public void AddPoint(float x, float y, string name)
        {
            int fi;
            int marker2edit = -1;
            // The loop does not stop at the first match, so if several markers share a name the
            // last one is edited.
            for (fi = 0; fi < this.cie1976chartCtl1.MarkersCount; fi++)
            {
                if (this.cie1976chartCtl1.GetMarker(fi).Name == name)
                {
                    marker2edit = fi;
                }
            }
            if (marker2edit >= 0)
            {
                // Edit existing marker 
                this.cie1976chartCtl1.EditMarker(marker2edit, x, y);
                return;
            }
            // Create new marker 
            this.cie1976chartCtl1.AddMarker(x, y, name, true);
        }

        /// <summary>
        /// Removes every marker; later AddPoint calls then create new ones.
        /// </summary>
        public void ClearPoints()
        {
            this.cie1976chartCtl1.ClearMarkers();
        }

        private void mnuCIE_Export_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlgSave = new SaveFileDialog();

            dlgSave.InitialDirectory = Global.GetLatestUsedDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            dlgSave.Title = "Save diagram as BMP picture...";
            dlgSave.Filter = "Bitmap picture (*.bmp)|*.bmp|PNG (Portable Network Graphics) picture|*.png|JPEG picture (*.jpg)|*.jpg";
            // A cancelled dialog is released and nothing is saved.
            if (dlgSave.ShowDialog(this) == System.Windows.Forms.DialogResult.Cancel)
            {
                dlgSave.Dispose();
                return;
            }
            // Remembers the folder for the next file dialog.
            Global.LastPathUsed = System.IO.Path.GetDirectoryName(dlgSave.FileName);

            try
            {
                // Any exception while saving ends in a warning rather than propagating.
                this.cie1976chartCtl1.SavePictureAs(dlgSave.FileName);
            }
            catch
            {
                MessageBox.Show(this, "Unable to save bitmap!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            dlgSave.Dispose();
        }

        private void mnuCIE_ZoomOut_Click(object sender, EventArgs e)
        {
            this.cie1976chartCtl1.ZoomOut();
        }

        private void mnuCIEOptions_Opening(object sender, CancelEventArgs e)
        {
            // Checked each time the menu opens, so the item tracks the current zoom state.
            this.mnuCIE_ZoomOut.Enabled = this.cie1976chartCtl1.IsZoomed();
        }
    }
}

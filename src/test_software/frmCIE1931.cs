using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using System.IO;
using CIEchartLib;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;

namespace test_software
{
    public partial class frmCIE1931
    {
        public frmCIE1931()
        {
            InitializeComponent();
            // Off Windows the background colour is set by hand on both the form and the chart.
            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(240, 240, 240);
                ciechartCtrl1.BackColor = Color.FromArgb(240, 240, 240);
            }
        }

        private void frmCIE1931_Load(object sender, EventArgs e)
        {

        }

        private void frmCIE1931_FormClosing(object sender, FormClosingEventArgs e)
        {
            
        }

        private void frmCIE1931_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Close without saving anything
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Adds a point into the plot
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <param name="name">Name of the point</param>
        public void AddPoint(float x, float y, string name)
        {
            // Search for a marker with the same name than the new one added ...
            int oldIndex = -1;
            // When names repeat, the last matching marker is the one edited.
            for (int i = 0; i < ciechartCtrl1.MarkersCount; i++)
                if (ciechartCtrl1.GetMarker(i).Name == name)
                    oldIndex = i;

            // Reusing a marker by name means a point added again moves on the chart and is not
            // drawn twice.
            if (oldIndex >= 0)
            {
                // Edit it
                ciechartCtrl1.EditMarker(oldIndex, x, y);
            }
            else
            {
                // Put the new one
                ciechartCtrl1.AddMarker(x, y, name, true);
            }
        }
        /// <summary>
        /// Clears the points that are currently shown in the plot
        /// </summary>
        public void ClearPoints()
        {
            ciechartCtrl1.ClearMarkers();
        }

        private void mnuCIE_Export_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = Global.GetLatestUsedDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            saveFileDialog.Title = "Save diagram as BMP picture...";
            // The dialog title says BMP, but the filter also offers PNG and JPEG; the chosen file
            // name is passed to SavePictureAs unchanged.
            saveFileDialog.Filter = "Bitmap picture (*.bmp)|*.bmp|PNG (Portable Network Graphics) picture|*.png|JPEG picture (*.jpg)|*.jpg";

            // Show save file dialog box
            DialogResult result = saveFileDialog.ShowDialog(this);

            // Process save file dialog box results
            if (result == DialogResult.Cancel)
            {
                // Save option not chosen
                saveFileDialog.Dispose();
                return;
            }
            // The folder is stored before saving, so it is remembered even when the save fails.
            Global.LastPathUsed = Path.GetDirectoryName(saveFileDialog.FileName);
            try
            {
                ciechartCtrl1.SavePictureAs(saveFileDialog.FileName);
            }
            catch
            {
                MessageBox.Show(this, "Unable to save bitmap!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            saveFileDialog.Dispose();
        }

        private void mnuCIE_ZoomOut_Click(object sender, EventArgs e)
        {
            ciechartCtrl1.ZoomOut();
        }

        private void mnuCIEOptions_Opening(object sender, CancelEventArgs e)
        {
            // Zoom out is enabled only while the chart is zoomed; the state is read each time the
            // menu opens.
            mnuCIE_ZoomOut.Enabled = ciechartCtrl1.IsZoomed();
        }
    }
}

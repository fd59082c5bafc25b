/*
 * Runs a modal dialog that reads a device's exposure and averaging factors over its serial port
 * when it loads, and writes the chosen values back when OK is pressed. For a device flagged
 * isLegend, it lists satellites from GETPORTDETAILS and keeps one exposure per satellite in
 * ExposuresList. The lstSatellites selection decides which entry the exposure trackbar edits, and
 * averaging stays disabled in that mode. For other devices it reads and writes a single exposure
 * and averaging pair, and a daisy-chained device is wrapped in BUSGET and BUSFREE around those
 * commands. Load and btnOk_Click each open their own port, and most failed commands show a
 * message, close the port and set DialogResult to Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace test_software
{
	public class frmDeviceSettings : Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// These entries match lstSatellites by index, in the order of the GETFACTOR reply lines.
		/// -1 marks a satellite whose exposure could not be parsed, or lies outside the trackbar's
		/// range, and disables its trackbar.
		/// </summary>
		private List<int> ExposuresList = new List<int>();
		/// <summary>
		/// Runs parallel to ExposuresList. Load fills every entry with -1, so in Legend mode the
		/// averaging trackbar is always disabled and no SETAVERAGES is sent.
		/// </summary>
		private List<int> AveragesList = new List<int>();
		/// <summary>
		/// Index of the satellite whose exposure the trackbar shows. It stays -1 until the first
		/// selection, which lets SelectedIndexChanged skip saving on that first call.
		/// </summary>
		private int SatelliteIndex = -1;

		/// <summary>
		/// On non-Windows systems the constructor sets a light grey background and passes every
		/// control to Global.ColorizeControls.
		/// </summary>
		internal frmDeviceSettings(Global.sDevice Device)
		{
			InitializeComponent();

			this.gDevice = Device;

			if (!Global.isWindows)
			{
				BackColor = Color.FromArgb(240, 240, 240);
				Global.ColorizeControls(this.Controls);
			}
		}

		private void frmDeviceSettings_Load(object sender, EventArgs e)
		{
			clsComm comm = new clsComm();
			string sResult = "";
			int iExp = 0;

			// Ends the client area 14 pixels past btnCancel's right and bottom edges. With the
			// designer layout that gives 123+98+14 = 235 by 181+28+14 = 223.
			ClientSize = new Size((btnCancel.Left + btnCancel.Width) + 14, btnCancel.Top + btnCancel.Height + 14);

			lstSatellites.Enabled = gDevice.isLegend;

			if (!comm.OpenPort(gDevice.PortName, gDevice.BaudRate))
			{
				MessageBox.Show(this, "Unable to open port for device with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				DialogResult = DialogResult.Cancel;
				return;
			}

			if (gDevice.isLegend)
			{
				//populate the list of detected satellites
				if (!Global.SendCommand(ref comm, "GETPORTDETAILS", ref sResult, gDevice.EORF, 300, true))
				{
					MessageBox.Show(this, "Unable to retrieve the list of Satellites", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					comm.ClosePort();
					DialogResult = DialogResult.Cancel;
					return;
				}

				string[] SatellitesList = sResult.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

				for (var x = 0; x <= SatellitesList.Length - 1; x++)
				{
					if (SatellitesList[x].Trim().Length >= 2)
					{
						string[] SatellitesData = SatellitesList[x].Split(' ');

						// Each entry joins field 0 and field 2 of the reply line, and shows "????"
						// as NOT CONNECTED.
						lstSatellites.Items.Add(SatellitesData[0] + " -> " + SatellitesData[2].Replace("????", "NOT CONNECTED"));
					}
				}

				//populate the list of current Exposures
				if (!Global.SendCommand(ref comm, "GETFACTOR", ref sResult, gDevice.EORF, 300, false))
				{
					MessageBox.Show(this, "Unable to get the Exposure factor of Legend with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					comm.ClosePort();
					DialogResult = DialogResult.Cancel;
					return;
				}

				SatellitesList = sResult.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

				for (var x = 0; x <= SatellitesList.Length - 1; x++)
				{
					if (SatellitesList[x].Trim().Length >= 2)
					{
						string[] SatellitesData = SatellitesList[x].Split(' ');

						// Field 1 holds the exposure. A value that does not parse, or that the
						// trackbar cannot show, becomes -1.
						if (!Int32.TryParse(SatellitesData.ElementAtOrDefault(1), out iExp) || iExp < trackExposure.Minimum || iExp > trackExposure.Maximum)
						{
							iExp = -1;
						}

						ExposuresList.Add(iExp);
						// Legend replies carry no averaging value, so every satellite gets -1 and
						// its averaging trackbar is disabled.
						AveragesList.Add(-1);
					}
				}

				//check if we have any satellite detected - close the form and return
				if (lstSatellites.Items.Count == 0)
				{
					MessageBox.Show(this, "No Satellites detected!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					comm.ClosePort();
					DialogResult = DialogResult.Cancel;
					return;
				}

				//select the first satellite from the list
				lstSatellites.SelectedIndex = 0;
			}
			else
			{
				//if we are a daisy chained device, get the Bus address
				if (
                    gDevice.Role == Global.eDeviceRole.DAISY_CHAINED &&
                    !Global.SendCommand(ref comm, "BUSGET" + gDevice.SN, ref sResult, gDevice.EORF, 100, true)
                )
                {
					MessageBox.Show(this, "Unable to get the BUS for device with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					comm.ClosePort();
					DialogResult = DialogResult.Cancel;
					return;
				}

				if (!Global.SendCommand(ref comm, "GETFACTOR", ref sResult, gDevice.EORF, 100, true))
				{
					MessageBox.Show(this, "Unable to get the Exposure factor of device with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					if (gDevice.Role == Global.eDeviceRole.DAISY_CHAINED) Global.SendCommand(ref comm, "BUSFREE", ref sResult, gDevice.EORF, 100, true);
					comm.ClosePort();
					DialogResult = DialogResult.Cancel;
					return;
				}

				// trackExposure accepts only 1 to 15; a reply that is not a number in that range
				// leaves 1.
				if (!Int32.TryParse(sResult, out iExp) || iExp < trackExposure.Minimum || iExp > trackExposure.Maximum)
					iExp = 1;
				// For example, a reply of "20" fails the range check, so the trackbar shows 1 and
				// the label shows "01".
				trackExposure.Value = iExp;
				lblExposure.Text = iExp.ToString("00");

				// A failed GETAVERAGE does not cancel the dialog. It disables trackAverages, and
				// that later makes btnOk_Click skip SETAVERAGES.
				if (!Global.SendCommand(ref comm, "GETAVERAGE", ref sResult, gDevice.EORF, 100, true))
				{
					trackAverages.Enabled = false;
					lblAverages.Text = "--";
				}
				else
				{

					trackAverages.Enabled = true;
					// trackAverages accepts only 1 to 20; a reply that is not a number in that
					// range leaves 1.
					if (!Int32.TryParse(sResult, out iExp) || iExp < trackAverages.Minimum || iExp > trackAverages.Maximum)
						iExp = 1;
					trackAverages.Value = iExp;
					lblAverages.Text = iExp.ToString("00");

				}


				if (gDevice.Role == Global.eDeviceRole.DAISY_CHAINED)
				{
					// In this branch, BUSFREE follows every successful BUSGET, including on the
					// GETFACTOR failure path.
					Global.SendCommand(ref comm, "BUSFREE", ref sResult, gDevice.EORF, 100, true);
				}
			}
			comm.ClosePort();
		}

		/// <summary>
		/// Escape cancels only while KeyPreview is true. btnOk_Click clears KeyPreview, so Escape
		/// is ignored once sending starts.
		/// </summary>
		private void frmDeviceSettings_KeyUp(object sender, KeyEventArgs e)
		{
			if (!KeyPreview)
			{
				return;
			}

			if (e.KeyCode == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Returns gDevice.Exposure. btnOk_Click changes it only after the SETFACTOR commands
		/// succeed; otherwise this form leaves it unchanged.
		/// </summary>
		public int GetExposure()
		{
			return gDevice.Exposure;
		}

		/// <summary>
		/// gDevice.AveragingFactor changes only when trackAverages was enabled and SETAVERAGES
		/// succeeded.
		/// </summary>
		public int GetAveragingFactor()
		{
			return gDevice.AveragingFactor;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			clsComm comm = new clsComm();
			string sResult = "";

			// Blocks clicks and the Escape handler while commands are sent.
			Enabled = false;
			Cursor = Cursors.WaitCursor;
			KeyPreview = false;

			if (!comm.OpenPort(gDevice.PortName, gDevice.BaudRate))
			{
				MessageBox.Show(this, "Unable to open port for device with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				DialogResult = DialogResult.Cancel;
				return;
			}

			if (gDevice.isLegend)
			{
				// Saves the trackbar into the current satellite's slot, because
				// SelectedIndexChanged saves only when the selection moves. A slot holding -1
				// stays -1 and is skipped below.
				if (ExposuresList[SatelliteIndex] > 0)
				{
					ExposuresList[SatelliteIndex] = trackExposure.Value;
				}
				for (var x = 0; x <= ExposuresList.Count() - 1; x++)
				{
					if (ExposuresList[x] > 0)
					{

						// The command is SETFACTOR plus the 1-based satellite number and the
						// exposure, both as two digits. A satellite at index 2 with exposure 7
						// sends "SETFACTOR0307".
						if (!Global.SendCommand(ref comm, "SETFACTOR" + (x + 1).ToString("00") + ExposuresList[x].ToString("00"), ref sResult, gDevice.EORF, 500, true))
						{
							MessageBox.Show(this, "Unable to set the Exposure factor of device with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							comm.ClosePort();
							DialogResult = DialogResult.Cancel;
							return;
						}

						// Pauses 100 ms after each successful set before the next command.
						Thread.Sleep(100);
					}
				}

				// Records the largest per-satellite exposure. If every entry is -1, the result is
				// -1.
				gDevice.Exposure = ExposuresList.Max();
			}
			else
			{
				//if we are a daisy chained device, get the Bus address
				if (gDevice.Role == Global.eDeviceRole.DAISY_CHAINED && !Global.SendCommand(ref comm, "BUSGET" + gDevice.SN, ref sResult, gDevice.EORF, 100, true))
				{
					MessageBox.Show(this, "Unable to get the BUS for device with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					comm.ClosePort();
					DialogResult = DialogResult.Cancel;
					return;
				}

				// For a single device only the exposure is sent, so exposure 7 sends
				// "SETFACTOR07".
				if (!Global.SendCommand(ref comm, "SETFACTOR" + trackExposure.Value.ToString("00"), ref sResult, gDevice.EORF, 500, true))
				{
					MessageBox.Show(this, "Unable to set the Exposure factor of device with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					if (gDevice.Role == Global.eDeviceRole.DAISY_CHAINED) Global.SendCommand(ref comm, "BUSFREE", ref sResult, gDevice.EORF, 100, true);
					comm.ClosePort();
					DialogResult = DialogResult.Cancel;
					return;
				}

				gDevice.Exposure = trackExposure.Value;

				// trackAverages is enabled here only if GETAVERAGE succeeded in Load.
				if (trackAverages.Enabled)
				{
					if (!Global.SendCommand(ref comm, "SETAVERAGES" + trackAverages.Value.ToString("00"), ref sResult, gDevice.EORF, 500, true))
					{
						MessageBox.Show(this, "Unable to set the Averaging factor of device with SN:" + gDevice.SN, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						if (gDevice.Role == Global.eDeviceRole.DAISY_CHAINED) Global.SendCommand(ref comm, "BUSFREE", ref sResult, gDevice.EORF, 100, true);
						comm.ClosePort();
						DialogResult = DialogResult.Cancel;
						return;
					}

					gDevice.AveragingFactor = trackAverages.Value;
				}

				if (gDevice.Role == Global.eDeviceRole.DAISY_CHAINED)
				{
					Global.SendCommand(ref comm, "BUSFREE", ref sResult, gDevice.EORF, 100, true);
				}
			}

			comm.ClosePort();
			// Setting DialogResult closes the modal form. It reaches OK only after every checked
			// command in the chosen branch succeeded.
			DialogResult = DialogResult.OK;
		}

		private void trackExposure_Scroll(object sender, EventArgs e)
		{
			lblExposure.Text = trackExposure.Value.ToString("00");
		}

		private void trackAverages_Scroll(object sender, EventArgs e)
		{
			lblAverages.Text = trackAverages.Value.ToString("00");
		}

		private void lstSatellites_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstSatellites.SelectedIndex != -1)
			{
				// Saves the trackbar into the satellite being left, unless that slot is -1 or
				// nothing was selected before. For example, leaving satellite 0 with the trackbar
				// moved from 5 to 9 stores 9 at index 0 before index 1 is loaded.
				if (SatelliteIndex != -1 && ExposuresList[SatelliteIndex] > 0)
				{
					//save current device's exposure
					ExposuresList[SatelliteIndex] = trackExposure.Value;
				}

				int index = lstSatellites.SelectedIndex;

				if (ExposuresList[index] == -1)
				{
					trackExposure.Enabled = false;
					lblExposure.Text = "--";
				}
				else
				{
					trackExposure.Enabled = true;
					trackExposure.Value = ExposuresList[index];
					lblExposure.Text = ExposuresList[index].ToString("00");
				}

				if (AveragesList[index] == -1)
				{
					trackAverages.Enabled = false;
					lblAverages.Text = "--";
				}
				else
				{
					trackAverages.Enabled = true;
					trackAverages.Value = AveragesList[index];
					lblAverages.Text = AveragesList[index].ToString("00");
				}

				SatelliteIndex = index;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls. It sets trackExposure to the range 1 to 15, trackAverages to 1 to
		/// 20, KeyPreview to true and btnCancel as the CancelButton. The range checks in Load and
		/// the Escape handling in KeyUp depend on these settings.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmDeviceSettings));
			this.trackExposure = new TrackBar();
			this.label1 = new Label();
			this.label2 = new Label();
			this.trackAverages = new TrackBar();
			this.lblExposure = new Label();
			this.lblAverages = new Label();
			this.btnCancel = new Button();
			this.btnOk = new Button();
			this.lblDevice = new Label();
			this.lstSatellites = new ComboBox();
			((ISupportInitialize)this.trackExposure).BeginInit();
			((ISupportInitialize)this.trackAverages).BeginInit();
			SuspendLayout();
			//
			//trackExposure
			//
			this.trackExposure.Location = new Point(29, 75);
			this.trackExposure.Maximum = 15;
			this.trackExposure.Minimum = 1;
			this.trackExposure.Name = "trackExposure";
			this.trackExposure.Size = new System.Drawing.Size(156, 45);
			this.trackExposure.TabIndex = 52;
			this.trackExposure.Value = 1;
			this.trackExposure.Scroll += new EventHandler(this.trackExposure_Scroll);
			//
			//label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new Point(16, 59);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(84, 13);
			this.label1.TabIndex = 53;
			this.label1.Text = "Exposure factor:";
			//
			//label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new Point(16, 116);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 13);
			this.label2.TabIndex = 55;
			this.label2.Text = "Averaging factor:";
			//
			//trackAverages
			//
			this.trackAverages.Location = new Point(29, 135);
			this.trackAverages.Maximum = 20;
			this.trackAverages.Minimum = 1;
			this.trackAverages.Name = "trackAverages";
			this.trackAverages.Size = new System.Drawing.Size(156, 45);
			this.trackAverages.TabIndex = 54;
			this.trackAverages.Value = 1;
			this.trackAverages.Scroll += new EventHandler(this.trackAverages_Scroll);
			//
			//lblExposure
			//
			this.lblExposure.BackColor = Color.WhiteSmoke;
			this.lblExposure.BorderStyle = BorderStyle.FixedSingle;
			this.lblExposure.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point,  ((byte)(0)));
			this.lblExposure.Location = new Point(191, 75);
			this.lblExposure.Name = "lblExposure";
			this.lblExposure.Size = new System.Drawing.Size(30, 26);
			this.lblExposure.TabIndex = 56;
			this.lblExposure.Text = "00";
			this.lblExposure.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//lblAverages
			//
			this.lblAverages.BackColor = Color.WhiteSmoke;
			this.lblAverages.BorderStyle = BorderStyle.FixedSingle;
			this.lblAverages.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point,  ((byte)(0)));
			this.lblAverages.Location = new Point(191, 135);
			this.lblAverages.Name = "lblAverages";
			this.lblAverages.Size = new System.Drawing.Size(30, 26);
			this.lblAverages.TabIndex = 57;
			this.lblAverages.Text = "00";
			this.lblAverages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//btnCancel
			//
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Image = Properties.Resources.ico_cancel;
			this.btnCancel.Location = new Point(123, 181);
			this.btnCancel.Margin = new Padding(0);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(98, 28);
			this.btnCancel.TabIndex = 50;
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			//btnOk
			//
			this.btnOk.Image = (Image)resources.GetObject("btnOk.Image");
			this.btnOk.Location = new Point(17, 181);
			this.btnOk.Margin = new Padding(0);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(97, 28);
			this.btnOk.TabIndex = 51;
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			//
			//lblDevice
			//
			this.lblDevice.AutoSize = true;
			this.lblDevice.Location = new Point(16, 9);
			this.lblDevice.Name = "lblDevice";
			this.lblDevice.Size = new System.Drawing.Size(63, 13);
			this.lblDevice.TabIndex = 58;
			this.lblDevice.Text = "Bus device:";
			//
			//lstSatellites
			//
			this.lstSatellites.DropDownStyle = ComboBoxStyle.DropDownList;
			this.lstSatellites.FormattingEnabled = true;
			this.lstSatellites.Location = new Point(29, 27);
			this.lstSatellites.Name = "lstSatellites";
			this.lstSatellites.Size = new System.Drawing.Size(191, 21);
			this.lstSatellites.TabIndex = 59;
			this.lstSatellites.SelectedIndexChanged += new EventHandler(this.lstSatellites_SelectedIndexChanged);
			//
			//frmDeviceSettings
			//
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			ClientSize = new Size(233, 218);
			this.ControlBox = false;
			this.Controls.Add(this.lstSatellites);
			this.Controls.Add(this.lblDevice);
			this.Controls.Add(this.lblAverages);
			this.Controls.Add(this.lblExposure);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.trackAverages);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.trackExposure);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.Name = "frmDeviceSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Device Settings";
			this.Load += new EventHandler(this.frmDeviceSettings_Load);
			this.KeyUp += new KeyEventHandler(this.frmDeviceSettings_KeyUp);
			((ISupportInitialize)this.trackExposure).EndInit();
			((ISupportInitialize)this.trackAverages).EndInit();
			ResumeLayout(false);
			PerformLayout();

		}

		/// <summary>
		/// The device passed to the constructor. It supplies the port, baud rate, SN, role and EORF
		/// for every command, and it receives the saved factors.
		/// </summary>
		private Global.sDevice gDevice;
		#region Controls
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TrackBar trackExposure;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private TrackBar trackAverages;
		private Label lblExposure;
		private Label lblAverages;
		private Label lblDevice;
		private ComboBox lstSatellites;
		#endregion
	}
}

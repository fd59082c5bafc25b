/*
 * Lists every project device and its bus devices in a checked list; on OK it starts one
 * dark-capture thread per top-level device, waits for all of them, then either shows the collected
 * errors or closes with OK. Each thread opens its own port, starts the captures in bus or
 * standalone mode, polls every selected serial until its capture is done or time runs out, and
 * closes the port. The threads only read the shared serial list, while all of them write to one
 * error list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using System.Threading;
using System.Linq;
using VBStrings = Microsoft.VisualBasic.Strings;

namespace test_software
{
    public partial class frmDarkCal
    {
        public frmDarkCal()
        {
            InitializeComponent();
            if (!Global.isWindows) {
                this.BackColor = Color.FromArgb(240, 240, 240);
                Global.ColorizeControls(this.Controls);
            }
        }

        private void frmDarkCal_Load(object sender, EventArgs e)
        {
            // Each top-level serial is followed by its bus serials with a "  |-- " prefix, so
            // device A with bus device B gives "A" then "  |-- B"; btnOk_Click strips that prefix
            // to recover the serial.
            for (int i = 0; i <= Global.ProjectDevices.Count() -1; i++) {
                lstDevices.Items.Add(Global.ProjectDevices[i].SN);
                for (int j = 0; j <= Global.ProjectDevices[i].BusDevices.Count() -1; j++) {
                    lstDevices.Items.Add("  |-- " + Global.ProjectDevices[i].BusDevices[j].SN);
                }
            }
        }

        private void frmDarkCal_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape is ignored while the form is disabled or key preview is off.
            if (!Enabled || !KeyPreview)
                return;
            if (e.KeyCode == Keys.Escape) {
                // Close without saving anything
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Runs one top-level device and its bus chain on a port of its own. Every failure is added
        /// to ErrorList and never thrown. ErrorList is the same list for all threads, so each
        /// addition locks it.
        /// </summary>
        private void DarkCalibration_Thread(Global.sDevice Device, List<string> SerialsToTest, ref List<string> ErrorList)
        {
            string strResponse = "";
            // Each thread creates its own clsComm, so no port object is shared between threads.
            clsComm commPort = new clsComm();

            try {
                // Open the corresponding Comm port
                if (commPort.OpenPort(Device.PortName, Device.BaudRate)) {
                    clsComm.sCommResponse CommResponse;

                    // Device has devices connected to the bus
                    if (Device.BusDevices.Count() > 0) {
                        List<string> busDevicesSNlist = new List<string>();
                        int delayTime = 0;

                        for (int i = 0; i <= Device.BusDevices.Count - 1; i++) {
                            if (SerialsToTest.Contains(Device.BusDevices[i].SN)) {
                                // Estimated capture time in ms: 240 per averaging unit when
                                // exposure is 0, otherwise 0.03 × averaging × exposure, e.g.
                                // averaging 4 and exposure 10000 give 1200; delayTime keeps the
                                // largest value among the selected devices.
                                int t = Device.BusDevices[i].Exposure == 0 ? Convert.ToInt32(240 * Convert.ToSingle(Device.BusDevices[i].AveragingFactor)) : Convert.ToInt32(0.03f * Convert.ToSingle(Device.BusDevices[i].AveragingFactor) * Convert.ToSingle(Device.BusDevices[i].Exposure));
                                delayTime = Math.Max(delayTime, t);
                                busDevicesSNlist.Add(Device.BusDevices[i].SN);
                            }
                        }
                        // The master serial is added after its bus devices.
                        if (SerialsToTest.Contains(Device.SN)) {
                            int t = Device.Exposure == 0 ? Convert.ToInt32(240 * Convert.ToSingle(Device.AveragingFactor)) : Convert.ToInt32(0.03f * Convert.ToSingle(Device.AveragingFactor) * Convert.ToSingle(Device.Exposure));
                            delayTime = Math.Max(delayTime, t);
                            busDevicesSNlist.Add(Device.SN);
                        }
                        // Bus mode is used only when the master and every bus device are all
                        // checked, so the count equals BusDevices.Count + 1; otherwise each
                        // checked device is started on its own.
                        if (busDevicesSNlist.Count == (Device.BusDevices.Count + 1)) {
                            // We are in BUS mode

                            // All BUS are masters and slaves
                            string command = "BUSCAPTUREDARK";
                            // Exposure is appended as five zero-padded digits, e.g. 250 gives
                            // "BUSCAPTUREDARK00250"; with no positive exposure the bare command is
                            // sent.
                            if (Device.Exposure > 0)
                                command += Device.Exposure.ToString("00000");

                            // Waits up to 3000 ms for "OK" followed by the master's EORF.
                            if (!Global.SendCommand(ref commPort, command, ref strResponse, "OK" + Device.EORF, 3000, true)) {
                                lock (ErrorList) ErrorList.Add("Timeout detected while expecting response from the Spectrometer with SN: " + Device.SN);
                                commPort.ClosePort();
                                return;
                            }

                        } else {
                            // We are in standalone mode

                            // Only the Master is on
                            if (SerialsToTest.Contains(Device.SN)) {
                                string command = "CAPTUREDARK";
                                if (Device.Exposure > 0)
                                    command += Device.Exposure.ToString("00000");

                                // The reply terminator is the last character of the EORF looked up
                                // for this serial.
                                if (!Global.SendCommand(ref commPort, command, ref strResponse, VBStrings.Right(Global.GetEORFBySN(Device.SN), 1), 1500, true)) {
                                    lock (ErrorList) ErrorList.Add("Unable to start the Dark Calibration on device with SN: " + Device.SN);
                                    commPort.ClosePort();
                                    return;
                                }
                            }

                            // Put the active bus node in the selected device
                            for (int i = 0; i <= Device.BusDevices.Count - 1; i++) {
                                if (SerialsToTest.Contains(Device.BusDevices[i].SN)) {
                                    string command = "CAPTUREDARK";
                                    if (Device.BusDevices[i].Exposure > 0)
                                        command += Device.BusDevices[i].Exposure.ToString("00000");


                                    // BUSGET with the serial precedes the capture and BUSFREE
                                    // follows it; neither reply is checked, only the capture reply
                                    // can stop the thread.
                                    Global.SendCommand(ref commPort, "BUSGET" + Device.BusDevices[i].SN, ref strResponse, Device.BusDevices[i].EORF, 300, false);
                                    if (!Global.SendCommand(ref commPort, command, ref strResponse, VBStrings.Right(Global.GetEORFBySN(Device.BusDevices[i].SN), 1), 1500, true)) {
                                        lock (ErrorList) ErrorList.Add("Unable to start the Dark Calibration on device with SN: " + Device.BusDevices[i].SN);
                                        commPort.ClosePort();
                                        return;
                                    }
                                    Global.SendCommand(ref commPort, "BUSFREE", ref strResponse, Device.BusDevices[i].EORF, 300, false);
                                }
                            }

                            // Only standalone mode sleeps for the longest estimated capture before
                            // polling; bus mode starts polling at once.
                            Thread.Sleep(delayTime);
                        }

                        // Sabemos cúal es el tiempo máximo de espera para la captura será para el Slave
                        DateTime startTime = DateTime.Now;
                        TimeSpan timeElapsed = DateTime.Now - startTime;

                        // BAJO LA BANDERA DE QUE ESTE TIEMPO DEBERÍA SER SUFICIENTE PARA PODER CAPTURAR TODOS
                        List<string> Pending = new List<string>(busDevicesSNlist);
                        // Polling budget is delayTime plus 15 ms per pending device, e.g. 1200 + 3
                        // × 15 = 1245 ms, counted from after the standalone sleep.
                        int cmdTimeout = delayTime + Pending.Count() * 15;
                        while (Pending.Count > 0 && timeElapsed.TotalMilliseconds < cmdTimeout) {

                            // Loop to check each pending device
                            for (int i = Pending.Count - 1; i >= 0; i += -1) {

                                // Checkstatus
                                if (Global.SendCommand(ref commPort, "BUSCDE" + Pending[i], ref strResponse, "\r\n", 20, true)) {
                                    // A reply containing the character 1 anywhere marks the
                                    // capture as done.
                                    if (strResponse.ToUpper().Contains("1")) {
                                        // Capture for this device is done
                                        Pending.RemoveAt(i);
                                    }
                                }
                            }

                            // Elapsed time is refreshed only here, after a 200 ms pause, so the
                            // loop ends once every device is done or the budget is exceeded.
                            if (Pending.Count > 0) {
                                Thread.Sleep(200);
                                timeElapsed = DateTime.Now - startTime;
                            }
                        }
                        // Hubo error, pasó el tiempo de timeout
                        if (Pending.Count > 0) {
                            // Reports all still-pending serials in one comma-separated message.
                            lock (ErrorList) ErrorList.Add("Timeout detected in Bus Capture: " + string.Join(",", (from x in Pending
                                            select x.ToString()).ToArray()));
                            commPort.ClosePort();
                            return;
                        }
                    } else if (SerialsToTest.Contains(Device.SN)) {
                        // DISPOSITIVO SENCILLO, sin enlaces

                        string command = "CAPTUREDARK";
                        if (Device.Exposure > 0)
                            command += Device.Exposure.ToString("00000");

                        // Envía comando de captura dark
                        if (commPort.SendCommand(command)) {
                            // First waits up to 1500 ms for the acknowledgement; reaching that
                            // time or a syntax error counts as a failed start.
                            CommResponse = commPort.ReceiveData(1500, 0, VBStrings.Right(Global.GetEORFBySN(Device.SN), 1), true);
                            if (CommResponse.Elapsed >= 1500 | CommResponse.SyntaxError) {
                                lock (ErrorList) ErrorList.Add("Unable to start the Dark Calibration on device with SN: " + Device.SN);
                            } else {
                                // Comando recibido correctamente
                                if (!CommResponse.Response.Contains("OK")) {
                                    // If the acknowledgement lacked "OK", waits up to 120000 ms
                                    // for "OK\r\n" followed by the ASCII EOT control character.
                                    CommResponse = commPort.ReceiveData(120000, 0, "OK\r\n\u0004", true);
                                    if (CommResponse.Elapsed >= 120000 | CommResponse.SyntaxError) {
                                        lock (ErrorList) ErrorList.Add("Timeout detected while expecting response from the Spectrometer with SN: " + Device.SN);
                                    }
                                }
                            }
                        } else {
                            lock (ErrorList) ErrorList.Add("Unable to start the Dark Calibration on device with SN: " + Device.SN);
                        }
                    }

                    commPort.ClosePort();
                } else {
                    // The port could not be opened.
                    lock (ErrorList) ErrorList.Add("Unable to start the Dark Calibration on device with SN: " + Device.SN);
                }
            } catch {
                // Any exception inside the thread becomes an error entry and the port is closed.
                lock (ErrorList) ErrorList.Add("Unable to start the Dark Calibration on device with SN: " + Device.SN);
                commPort.ClosePort();
            }
        }


        private void btnOk_Click(object sender, EventArgs e)
        {

            //Verifica que los dispositivos que el usuario ha pedido validar son correctos
            //y que han respondido a los comandos de captura y lectura correctamente
            List<string> SerialsToTest = new List<string>();
            // This single list is passed by reference to every thread.
            List<string> ErrorsList = new List<string>();

            // Advert the user
            if (MessageBox.Show(this, "Please, ensure that the Input Port of the Optical Adapter is covered to prevent any light from entering the device.", "Cover input", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
                return;

            for (int i = 0; i <= lstDevices.CheckedItems.Count - 1; i++) {
                // Turns "  |-- B" back into "B" by removing "|--" and trimming.
                SerialsToTest.Add(lstDevices.CheckedItems[i].ToString().Replace("|--", "").Trim());
            }

            // Every top-level device gets a thread and opens its port, whether or not any of its
            // serials were checked.
            Thread[] devicesThreads = new Thread[Global.ProjectDevices.Count()];
            for (int i = 0; i <= (Global.ProjectDevices.Count() -1); i++) {
                // Copies the index so each lambda captures its own value instead of the shared
                // loop variable.
                int DevIndex = i;
                devicesThreads[i] = new Thread(() => DarkCalibration_Thread(Global.ProjectDevices[DevIndex], SerialsToTest, ref ErrorsList));
                devicesThreads[i].Start();
            }
            // Join blocks the UI thread until every device thread has finished, so the form does
            // not respond meanwhile.
            for (int i = 0; i <= Global.ProjectDevices.Count() -1; i++) {
                devicesThreads[i].Join();
            }

            if (ErrorsList.Count > 0) {
                // Mostramos los dispositivos que han dado fallo
                string ErrorText = "";
                // Errors appear in the order the threads added them, which depends on timing.
                for (int i = 0; i <= ErrorsList.Count - 1; i++) {
                    ErrorText += ErrorsList[i] + Environment.NewLine;
                }
                MessageBox.Show(this, "Errors detected:" + Environment.NewLine + ErrorText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            } else {
                MessageBox.Show(this, "Dark adjustment done succesfully!", "Done!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The form closes with OK only when no device reported an error; otherwise it
                // stays open after the message.
                this.DialogResult = DialogResult.OK;

            }
        }
    }
}

/*
 * Exercises the frmMain tools: CSV import of limits with its row and column mapping, the set-cells
 * dialog with its range check, printer port settings kept in the project, and dark calibration
 * over several devices. It also covers clsComm's receive timeout. Each dialog is driven through
 * Helpers.WithDialogs, which takes one handler per dialog in the order the dialogs open. The list
 * it returns is then checked for the texts that were shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace test_software.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void CsvLimitsAreImportedAfterTheirTitlesRow()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "RGB", "xy" }, Helpers.Device("A20F01", "Altelix 20-F", 2)))
            {
                // File_ is named this way so it does not hide System.IO.File, which is used on the
                // next line.
                string File_ = Path.Combine(Global.AppData, "limits.csv");
                File.WriteAllLines(File_, new[] {
                    "Exported limits,2026",
                    "Designator,Red low,Red high,Green low,Green high,Blue low,Blue high,y low,y high",
                    "D1,10,200,0,255,0,255,0.31,0.41",
                    "D2,20,210,5,250,0,255,0.33,0.43" });
                Global.sLimit Before = Global.ProjectDevices[0].Limits[0];
                int RowStart = -1;
                // The file lacks Board and the x limits: those stay unassigned and keep their values
                Helpers.WithDialogs(() => Helpers.Call(Main, "ImportCSV", File_), F =>
                {
                    RowStart = Helpers.Field<ComboBox>(F, "lstRowStart").SelectedIndex;
                    Helpers.Click(F, "btnOK_Click");
                }, Helpers.Answer(DialogResult.Yes));
                Assert.Equal(2, RowStart);
                // The divider is taken from the file, so a comma is expected here.
                Assert.Equal(',', Global.CSV_Data_Divider);
                Global.sLimit First = Global.ProjectDevices[0].Limits[0], Second = Global.ProjectDevices[0].Limits[1];
                // The file has no Board or x columns, so those fields keep the values saved in
                // Before.
                Assert.Equal(new object[] { "D1", Before.Board, 10, 200, Before.x.Low, Before.x.High, 0.31, 0.41 }, new object[] { First.Name, First.Board, First.Red.Low, First.Red.High, First.x.Low, First.x.High, First.y.Low, First.y.High });
                Assert.Equal(new object[] { "D2", 5, 0.43 }, new object[] { Second.Name, Second.Green.Low, Second.y.High });
                Assert.Equal("D2", Helpers.Field<DataGridView>(Main, "grdLimits")["colFiber", 1].Value);
                Main.Close();
            }
        }

        [Fact]
        public void CsvTitlesAfterACaptionGoToTheirOwnColumns()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "Int", "xy", "XYZ" }, Helpers.Device("A20F01", "Altelix 20-F", 1)))
            {
                string File_ = Path.Combine(Global.AppData, "cie.csv");
                // Only the fields asserted below are checked: "CIE x low" goes to x, "CIE Z high"
                // to Z and "Intensity low" to Intensity. The u' and v' titles go elsewhere, so
                // they must not land in these fields.
                File.WriteAllLines(File_, new[] { "Limits of board A", "Designator,u' low,v' low,CIE x low,CIE y low,CIE Z high,Intensity low", "07,0.3,0.4,0.1,0.2,50,7" });
                Helpers.WithDialogs(() => Helpers.Call(Main, "ImportCSV", File_), F => Helpers.Click(F, "btnOK_Click"), Helpers.Answer(DialogResult.Yes));
                Global.sLimit Limit = Global.ProjectDevices[0].Limits[0];
                Assert.Equal(new object[] { "07", 0.1, 0.2, 50.0, 7 }, new object[] { Limit.Name, Limit.x.Low, Limit.y.Low, Limit.Z.High, Limit.Intensity.Low });
                Main.Close();
            }
        }

        [Fact]
        public void SetCellsWritesEachSelectedColumnAndRefusesAValueOutOfRange()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "RGB" }, Helpers.Device("A20F01", "Altelix 20-F", 3)))
            {
                DataGridView Grid = Helpers.Field<DataGridView>(Main, "grdLimits");
                Grid.ClearSelection();
                for (int Row = 0; Row < 3; Row++)
                {
                    // Both Red columns are selected in all three rows. The dialog shows one group
                    // per column, and Red low comes first.
                    Grid["colRedLimitHigh", Row].Selected = true;
                    Grid["colRedLimitLow", Row].Selected = true;
                }
                var Messages = Helpers.WithDialogs(() => Helpers.Click(Main, "mnuSetCells_Click"), F =>
                {
                    Assert.Equal("Red low", F.Controls.Find("Group0", true)[0].Text);
                    F.Controls.Find("Value0", true)[0].Text = "5";
                    // 256 is outside [0,255], so the first OK is refused and the dialog stays
                    // open. The second entry of the returned list is the refusal message.
                    F.Controls.Find("Value1", true)[0].Text = "256";
                    Helpers.Click(F, "btnOk_Click");
                    Assert.NotEqual(DialogResult.OK, F.DialogResult);
                    F.Controls.Find("Value1", true)[0].Text = "250";
                    Helpers.Click(F, "btnOk_Click");
                }, Helpers.Answer(DialogResult.OK));
                Assert.Contains("[0,255]", Messages[1]);
                // Each selected column's value is written to every limit of the device.
                Assert.All(Global.ProjectDevices[0].Limits, L => Assert.Equal(new[] { 5, 250 }, new[] { L.Red.Low, L.Red.High }));
                Assert.Equal(250, Grid["colRedLimitHigh", 2].Value);
                Main.Close();
            }
        }

        [Fact]
        public void PrinterPortSettingsAreKeptWithTheProject()
        {
            using (frmMain Main = Helpers.OpenMain(new string[0], Helpers.Device("A20F01", "Altelix 20-F", 1)))
            {
                // A stop-bits value that did not load leaves the dialog at 1 stop bit
                Global.Settings_Printing_PortStopBits = 0;
                // Confirming the dialog without changes writes back the 1 stop bit it fell back
                // to.
                Helpers.WithDialogs(() => Helpers.Click(Main, "mnuPrinterPort_Click"), F => Helpers.Click(F, "btnOk_Click"));
                Assert.Equal(1f, Global.Settings_Printing_PortStopBits);
                Helpers.WithDialogs(() => Helpers.Click(Main, "mnuPrinterPort_Click"), F =>
                {
                    Helpers.Field<ComboBox>(F, "lstBaudRate").SelectedItem = 19200;
                    // Parity index 2 is expected to load as EVEN, and stop bits index 2 as 2.
                    Helpers.Field<ComboBox>(F, "lstParity").SelectedIndex = 2;
                    Helpers.Field<ComboBox>(F, "lstStopBits").SelectedIndex = 2;
                    Helpers.Field<ComboBox>(F, "lstLines").SelectedIndex = 12;
                    Helpers.Click(F, "btnOk_Click");
                });
                Main.Close();
            }
            // The project is re-initialised and its devices cleared before loading, so the
            // asserted values must come from the saved project.
            Global.Project_Initialize();
            Global.ProjectDevices.Clear();
            Assert.True(Global.Project_Load(null));
            Assert.Equal(19200, Global.Settings_Printing_PortBaudrate);
            Assert.Equal(Global.eSerialParity.EVEN, Global.Settings_Printing_PortParity);
            Assert.Equal(2f, Global.Settings_Printing_PortStopBits);
            Assert.Equal(12, Global.Settings_Printing_SerialLinesLimit);
        }

        [Fact]
        public void DarkCalibrationOfSpectrometerAndBusChainAndOfAMissingDevice()
        {
            // One spectrometer and the three-device bus chain make the dark calibration menu
            // available.
            using (frmMain Main = Helpers.OpenMain(new string[0], Helpers.Device("S201A", "Altelix 01-S2", 1), RunTests.BusChain()))
            {
                Assert.True(Helpers.Field<ToolStripMenuItem>(Main, "mnuDarkCal").Enabled);
                foreach (bool WithMissing in new[] { false, true })
                {
                    if (WithMissing)
                    {
                        // Nothing is found on /dev/ttyUSB9, so only this device can fail.
                        Global.ProjectDevices.Add(Helpers.Device("GONE01", "Altelix 01-S2", 1, "/dev/ttyUSB9"));
                    }
                    var Messages = Helpers.WithDialogs(() => Helpers.Click(Main, "mnuDarkCal_Click"), F =>
                    {
                        CheckedListBox List = Helpers.Field<CheckedListBox>(F, "lstDevices");
                        for (int i = 0; i < List.Items.Count; i++)
                        {
                            List.SetItemChecked(i, true);
                        }
                        Helpers.Click(F, "btnOk_Click");
                        F.DialogResult = DialogResult.Cancel;
                    }, Helpers.Answer(DialogResult.OK), Helpers.Answer(DialogResult.OK));
                    // Each pass returns three entries: the device selection dialog and two
                    // messages answered OK. The last message reports the outcome.
                    Assert.Equal(3, Messages.Count);
                    if (WithMissing)
                    {
                        Assert.Contains("GONE01", Messages[2]);
                        // The failure message names only the missing device, not the ones that
                        // calibrated.
                        Assert.DoesNotContain("S201A", Messages[2]);
                        Assert.DoesNotContain("BUS0", Messages[2]);
                    }
                    else
                    {
                        Assert.Contains("succesfully", Messages[2]);
                    }
                }
                Main.Close();
            }
        }

        [Fact]
        public void ReceiveDataCountsWaitsOfAMinuteAndMore()
        {
            // The silent stand-in port answers nothing, so the wait runs to its timeout
            using (SerialPort Port = new SerialPort("/dev/ttyUSB4", 57600))
            {
                Port.Open();
                clsComm Comm = new clsComm();
                // ComPort is a private field. It is set by reflection, so clsComm uses the port
                // that was opened here.
                typeof(clsComm).GetField("ComPort", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Comm, Port);
                Assert.True(Comm.SendCommand("GETHW"));
                clsComm.sCommResponse Response = Comm.ReceiveData(61000, 0, "\r\n", false);
                // The timeout is 61000 ms, and Elapsed must lie between it and 63000. A wait over
                // a minute therefore has to be measured in full.
                Assert.InRange(Response.Elapsed, 61000, 63000);
                Assert.Equal("", Response.Response);
            }
        }
    }
}

/*
 * Runs frmMain's private RunTest against devices on the serial paths given to Helpers.Device. It
 * checks the measured values in grdLimits, the pass and fail counters, the colouring of failing
 * cells, the rows of a bus chain, CSV and URL logging, a device that does not answer, and the CIE
 * chart windows. Each test opens frmMain through Helpers.OpenMain with the columns to show and the
 * devices to use. It closes the form before leaving so that state is saved. BusChain is also used
 * by ToolsTests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace test_software.Tests
{
    /// <summary>
    /// Test runs of frmMain on the stand-in devices of stubs/devices.conf.
    /// </summary>
    public class RunTests
    {
        /// <summary>
        /// Each device is given 10 limits, so a run over this chain fills 30 grid rows: the
        /// primary's rows first, then BUS001's, then BUS002's.
        /// </summary>
        internal static Global.sDevice BusChain()
        {
            Global.sDevice Primary = Helpers.Device("B10F01", "Altelix 10-F", 10);
            foreach (string SN in new[] { "BUS001", "BUS002" })
            {
                Global.sDevice BusDev = Helpers.Device(SN, "Altelix 10-F", 10);
                BusDev.Role = Global.eDeviceRole.DAISY_CHAINED;
                Primary.BusDevices.Add(BusDev);
            }
            return Primary;
        }

        private static bool Run(frmMain Main)
        {
            // RunTest is private and is invoked by reflection. The tests read a false result as a
            // limit failure or a failed read.
            return (bool)Helpers.Call(Main, "RunTest");
        }

        [Fact]
        public void RunChecksEachFibreAgainstItsLimits()
        {
            Global.sDevice Dev = Helpers.Device("A20F01", "Altelix 20-F", 20);
            Global.sLimit Limit = Dev.Limits[1];
            // Fibre 02 reads x 0.2105, so a 0.2 high limit makes it fail on x alone.
            Limit.x.High = 0.2;
            Dev.Limits[1] = Limit;
            using (frmMain Main = Helpers.OpenMain(new[] { "xy", "HS" }, Dev))
            {
                DataGridView Grid = Helpers.Field<DataGridView>(Main, "grdLimits");
                Assert.False(Run(Main));
                Assert.Equal(0.6512, Grid["colx", 0].Value);
                Assert.Equal(12.5, Grid["colHue", 0].Value);
                Assert.Equal(0.2105, Grid["colx", 1].Value);
                // Only failing cells get a back colour. The passing y cell of the failing fibre
                // stays at Color.Empty.
                Assert.Equal(Color.Empty, Grid["colx", 0].Style.BackColor);
                Assert.NotEqual(Color.Empty, Grid["colx", 1].Style.BackColor);
                Assert.Equal(Color.Empty, Grid["coly", 1].Style.BackColor);
                // Only the xy and HS columns were requested, so the intensity cell stays unfilled.
                Assert.Null(Grid["colInt", 0].Value);
                // One failed run counts no passes, one fail and one iteration.
                Assert.Equal(new[] { 0, 1, 1 }, new[] { Global.Settings_Test_ResultPass, Global.Settings_Test_ResultFail, Global.Test_Current_Iteration });
                Assert.Equal("FAIL", Helpers.Field<ToolStripStatusLabel>(Main, "lblResult").Text);

                // The same fibre within a widened limit passes
                Grid["colxLimitHigh", 1].Value = 0.3;
                Assert.True(Run(Main));
                Assert.Equal(50f, Global.Settings_Test_ResultYield);
                Main.Close();
            }
            Global.ProjectDevices.Clear();
            // The pass count from the second run is saved when the window closes, so the reloaded
            // project has 1.
            Assert.True(Global.Project_Load(null));
            Assert.Equal(1, Global.Settings_Test_ResultPass);
        }

        [Fact]
        public void BusDevicesAreReadOnTheirOwnAddress()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "xy" }, BusChain()))
            {
                DataGridView Grid = Helpers.Field<DataGridView>(Main, "grdLimits");
                Assert.True(Run(Main));
                Assert.Equal(30, Grid.Rows.Count);
                // Row 9 is the primary's last fibre and row 10 is BUS001's first. Row 29 is
                // BUS002's last. Their x values differ, so each bus device is read at its own
                // address.
                Assert.Equal(0.295, Grid["colx", 9].Value);
                Assert.Equal("BUS001", Grid["colSN", 10].Value);
                Assert.Equal(0.69, Grid["colx", 10].Value);
                Assert.Equal(0.15, Grid["colx", 29].Value);
                Main.Close();
            }
        }

        [Fact]
        public void SpectrometerAbsoluteIntensityComesFromItsHead()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "AbsInt" }, Helpers.Device("S201A", "Altelix 01-S2", 1)))
            {
                Assert.True(Run(Main));
                Assert.Equal(1500.0, Helpers.Field<DataGridView>(Main, "grdLimits")["colAbsInt", 0].Value);

                // A head whose serial was not read (setup left without OK) fails the read, not the window
                Global.sDevice Dev = Global.ProjectDevices[0];
                // An empty head serial stands for setup that was left without OK.
                Dev.OpticalAdapterSN = "";
                Global.ProjectDevices[0] = Dev;
                Assert.False(Run(Main));
                // The form is still enabled afterwards, so a failed read must not leave the window
                // disabled.
                Assert.True(Main.Enabled);
                Main.Close();
            }
        }

        [Fact]
        public void FailModeLogsOnlyTheFailedValuesAsCsv()
        {
            Global.sDevice Dev = Helpers.Device("A20F01", "Altelix 20-F", 20);
            Global.sLimit Limit = Dev.Limits[1];
            Limit.y.Low = 0.75;
            Dev.Limits[1] = Limit;
            using (frmMain Main = Helpers.OpenMain(new[] { "xy" }, Dev))
            {
                // Fail mode with CSV output writes to log.csv in AppData.
                Global.Settings_Logging_Mode = Global.eLoggingMode.FAIL;
                Global.Settings_Logging_OuputFormat = Global.eLoggingFormat.CSV;
                Global.Settings_Logging_Path = Path.Combine(Global.AppData, "log.csv");
                Assert.False(Run(Main));
                string Line = Assert.Single(File.ReadAllLines(Global.Settings_Logging_Path));
                // The single line ends with the serial, fibre, result and parameter in quotes,
                // then the measured y (0.7003) with its low (0.75) and high (0.9) limits.
                Assert.EndsWith("\"A20F01\",\"02\",\"FAIL\",\"y\",0.7003,0.75,0.9", Line);

                // In Pass mode the failed value is not logged, the passing ones are
                File.Delete(Global.Settings_Logging_Path);
                Global.Settings_Logging_Mode = Global.eLoggingMode.PASS;
                Run(Main);
                string[] Lines = File.ReadAllLines(Global.Settings_Logging_Path);
                // There are 20 fibres with x and y each, 40 values in all. Without the one failed
                // y, 39 lines are logged.
                Assert.Equal(39, Lines.Length);
                Assert.All(Lines, L => Assert.Contains("\"PASS\"", L));
                Main.Close();
            }
        }

        [Fact]
        public void UrlLoggingCallsOneAddressPerValue()
        {
            // Binding to port 0 takes a free port from the system. The port is released and then
            // given to the HttpListener.
            TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
            Free.Start();
            int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
            Free.Stop();
            List<string> Calls = new List<string>();
            using (HttpListener Server = new HttpListener())
            {
                Server.Prefixes.Add("http://localhost:" + Port + "/");
                Server.Start();
                // A background thread records each request's query string and answers "OK".
                // GetContext throws once the listener is disposed, and the empty catch ends the
                // thread quietly.
                new System.Threading.Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext Call = Server.GetContext();
                            // The server thread adds to Calls while the test thread is running, so
                            // each add is made under a lock.
                            lock (Calls) Calls.Add(Call.Request.Url.Query);
                            byte[] Body = Encoding.ASCII.GetBytes("OK");
                            Call.Response.OutputStream.Write(Body, 0, Body.Length);
                            Call.Response.Close();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }) { IsBackground = true }.Start();
                using (frmMain Main = Helpers.OpenMain(new[] { "xy" }, Helpers.Device("A20F01", "Altelix 20-F", 2)))
                {
                    Global.Settings_Logging_Mode = Global.eLoggingMode.ALL;
                    Global.Settings_Logging_OuputFormat = Global.eLoggingFormat.URL;
                    // [FIBER] and [VALUE] are filled in for each measured value. Two fibres with x
                    // and y give the four calls asserted below, in that order.
                    Global.Settings_Logging_RowTemplate = "http://localhost:" + Port + "/log?fibre=[FIBER]&value=[VALUE]";
                    // Each call's connection is released, so more calls than the connection limit all go through
                    Assert.Empty(Helpers.WithDialogs(() => Run(Main), Helpers.Answer(DialogResult.OK)));
                    Assert.Equal(new[] { "?fibre=01&value=0.6512", "?fibre=01&value=0.3301", "?fibre=02&value=0.2105", "?fibre=02&value=0.7003" }, Calls);
                    Main.Close();
                }
            }
        }

        [Fact]
        public void DeviceThatDoesNotAnswerStopsTheRun()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "xy" }, Helpers.Device("A20F01", "Altelix 20-F", 20)))
            {
                // Nothing answers on /dev/ttyUSB4. The device is put first so the run reaches it
                // before the working device.
                Global.sDevice Mute = Helpers.Device("MUTE01", "Altelix 20-F", 20, "/dev/ttyUSB4");
                Global.ProjectDevices.Insert(0, Mute);
                bool Result = true;
                var Messages = Helpers.WithDialogs(() => Result = Run(Main), Helpers.Answer(DialogResult.OK));
                Assert.False(Result);
                Assert.Contains("MUTE01", Assert.Single(Messages));
                // Every counter stays at zero, so the run stopped before any result was counted.
                Assert.Equal(new[] { 0, 0, 0 }, new[] { Global.Settings_Test_ResultPass, Global.Settings_Test_ResultFail, Global.Test_Current_Iteration });
                Main.Close();
            }
        }

        [Fact]
        public void ChartsHoldOneMarkerPerFibreAfterTwoRuns()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "xy", "upvp" }, Helpers.Device("A20F01", "Altelix 20-F", 20)))
            {
                // Only the CIE 1931 window is opened, so when the form closes its shown flag is
                // saved as true and the CIE 1976 flag as false.
                Helpers.Click(Main, "mnuCIE1931_Click");
                Assert.True(Helpers.Field<frmCIE1931>(Main, "CIE1931").Visible);
                Run(Main);
                // Markers are named by serial and fibre, as "A20F01 02". The second run moves
                // them, and each chart stays at 20 markers.
                Run(Main);
                CIEchartLib.CIEchartCtrl Chart1931 = Helpers.Field<frmCIE1931>(Main, "CIE1931").ciechartCtrl1;
                CIEchartLib.CIEchartCtrl Chart1976 = Helpers.Field<CIE1976chartLib.CIE1976chartCtl>(Helpers.Field<frmCIE1976>(Main, "CIE1976"), "cie1976chartCtl1");
                Assert.Equal(20, Chart1931.MarkersCount);
                Assert.Equal(20, Chart1976.MarkersCount);
                Assert.Equal("A20F01 02", Chart1931.GetMarker(1).Name);
                Assert.Equal(0.5496f, Chart1976.GetMarker(1).Y);
                // The window is moved before closing so the next frmMain can be checked for
                // putting it back in this place.
                Helpers.Field<frmCIE1931>(Main, "CIE1931").Location = new Point(123, 87);
                Main.Close();
            }
            Assert.True(Global.Environment_CIE1931Win_Shown);
            Assert.False(Global.Environment_CIE1976Win_Shown);
            // Opened again as frmMenu opens it, the window is back at its place and takes input
            using (frmMain Again = new frmMain())
            {
                frmCIE1931 Chart = Helpers.Field<frmCIE1931>(Again, "CIE1931");
                bool[] Shown = null;
                Point Place = Point.Empty;
                // The timer fires inside ShowDialog's modal loop once the form is up. It stops
                // itself, reads the chart window's state and closes the form, which lets
                // ShowDialog return.
                Timer Watch = new Timer { Interval = 500 };
                Watch.Tick += (s, e) =>
                {
                    Watch.Stop();
                    // Mono's own record of whether the window takes input
                    Shown = new[] { Chart.Visible, (bool)Type.GetType("System.Windows.Forms.XplatUI, System.Windows.Forms").GetMethod("IsEnabled", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { Chart.Handle }) };
                    Place = Chart.Location;
                    Again.Close();
                };
                Watch.Start();
                Again.ShowDialog();
                Assert.Equal(new[] { true, true }, Shown);
                Assert.Equal(new Point(123, 87), Place);
            }
        }
    }
}

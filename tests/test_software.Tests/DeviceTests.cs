/*
 * Tests device detection, Global.UpdatePorts and the frmSetup dialog against the devices described
 * in stubs/devices.conf. Each test first calls Helpers.NewAppData, which resets the static project
 * state that all tests share. Dialogs opened during a step are handed, in order, to the actions
 * given to Helpers.WithDialogs, which returns their texts.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace test_software.Tests
{
    /// <summary>
    /// Runs against the stand-in devices of stubs/devices.conf.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public void StandInDevicesAreDetected()
        {
            Helpers.NewAppData();
            Global.ListAvailableDevices();
            // Single fails if the serial is missing or listed more than once.
            Global.sDevice Eot = Global.AvailableDevices.Single(D => D.SN == "A20F01");
            Assert.Equal("/dev/ttyUSB0", Eot.PortName);
            Assert.Equal("Altelix 20-F", Eot.HwDescriptor);
            Assert.Equal(20, Eot.nFib);
            Assert.Equal("\r\n\u0004", Eot.EORF);
            Global.sDevice Plain = Global.AvailableDevices.Single(D => D.SN == "B10F01");
            Assert.Equal(10, Plain.nFib);
            Assert.Equal("\r\n", Plain.EORF);
            Assert.True(Global.AvailableDevices.Single(D => D.SN == "HUB001").isLegend);
            Assert.Equal(Global.eDeviceType.SPECTROMETER, Global.AvailableDevices.Single(D => D.SN == "S201A").Type);
            // Neither the silent port nor the machine's own serial ports are listed
            Assert.Equal(4, Global.AvailableDevices.Count);
        }

        [Fact]
        public void ProjectDevicesAreFoundAgainAndAMissingOneIsReported()
        {
            Helpers.NewAppData();
            Global.sDevice Plain = Helpers.Device("B10F01", "Altelix 10-F", 10);
            Global.sDevice BusDev = Helpers.Device("BUS002", "Altelix 10-F", 10);
            BusDev.Role = Global.eDeviceRole.DAISY_CHAINED;
            Plain.BusDevices.Add(BusDev);
            Global.ProjectDevices.Add(Plain);
            Global.ProjectDevices.Add(Helpers.Device("S201A", "Altelix 01-S2", 1));
            // GONE01 is given /dev/ttyUSB0, where no device with that serial answers, so
            // UpdatePorts must report it.
            Global.ProjectDevices.Add(Helpers.Device("GONE01", "Altelix 20-F", 20, "/dev/ttyUSB0"));

            bool Found = true;
            // Exactly one message is expected, and it is answered with OK.
            var Messages = Helpers.WithDialogs(() => Found = Global.UpdatePorts(null, ref Global.ProjectDevices), Helpers.Answer(DialogResult.OK));
            Assert.False(Found);
            Assert.Contains("GONE01", Assert.Single(Messages));
            // Helpers.Device created these devices with exposure 1 and an empty port, so these
            // values show that UpdatePorts read the port and settings back from each device, bus
            // devices included.
            Assert.Equal("/dev/ttyUSB1", Global.ProjectDevices[0].PortName);
            Assert.Equal(3, Global.ProjectDevices[0].Exposure);
            Assert.Equal("/dev/ttyUSB1", Global.ProjectDevices[0].BusDevices[0].PortName);
            Assert.Equal(4, Global.ProjectDevices[0].BusDevices[0].Exposure);
            Assert.Equal("LU1234", Global.ProjectDevices[1].OpticalAdapterSN);
            Assert.Equal(4, Global.ProjectDevices[1].AveragingFactor);
            // A device that was not found is left with an empty port name.
            Assert.Equal("", Global.ProjectDevices[2].PortName);
        }

        [Fact]
        public void SetupAddsADetectedDeviceItsBusDevicesAndTheirSettings()
        {
            Helpers.NewAppData();
            using (frmSetup Setup = new frmSetup())
            {
                Setup.Show();
                // In the add dialog, selects the line for B10F01 and calls its list click handler
                // to accept it.
                Helpers.WithDialogs(() => Helpers.Click(Setup, "btnAddDevice_Click"), F =>
                {
                    FlatListLib.FlatListCtl List = Helpers.Field<FlatListLib.FlatListCtl>(F, "lstDevices");
                    List.SelectedIndex = Enumerable.Range(0, List.OptionsCount).Single(i => List.GetOptionText(i).Contains("B10F01"));
                    Helpers.Click(F, "lstDevices_Click");
                });
                Global.sDevice Primary = Assert.Single(Global.ProjectDevices);
                Assert.Equal("B10F01", Primary.SN);
                // NewDevice sized the limits from the device's 10 fibres.
                Assert.Equal(10, Primary.Limits.Count);
                ListBox Listed = Helpers.Field<ListBox>(Setup, "lstDevices");
                Assert.Equal(Global.GetDeviceName(Global.eDeviceType.FUNCTIONAL) + " B10F01 (10ch), in port /dev/ttyUSB1", Listed.Items[0]);

                Listed.SelectedIndex = 0;
                // Two dialogs are expected: the serial entry dialog, then the warning about
                // serials that did not answer.
                var Messages = Helpers.WithDialogs(() => Helpers.Click(Setup, "btnAddBusDevices_Click"), F =>
                {
                    TextBox SN = Helpers.Field<TextBox>(F, "txtSN");
                    foreach (string Serial in new[] { "BUS001", "BUS002", "NOBUS1" })
                    {
                        SN.Text = Serial;
                        Helpers.Click(F, "btnAdd_Click");
                    }
                    Helpers.Click(F, "btnOk_Click");
                }, Helpers.Answer(DialogResult.OK));
                // Messages[1] is the warning, and only NOBUS1 did not answer.
                Assert.Contains("NOBUS1", Messages[1]);
                Assert.Equal(new[] { "BUS001", "BUS002" }, Global.ProjectDevices[0].BusDevices.Select(D => D.SN));
                Assert.All(Global.ProjectDevices[0].BusDevices, D => Assert.Equal(Global.eDeviceRole.DAISY_CHAINED, D.Role));
                Assert.Equal(10, Global.ProjectDevices[0].BusDevices[1].Limits.Count);
                Assert.Equal("  |-- BUS002", Listed.Items[2]);

                Listed.SelectedIndex = 2;
                Helpers.WithDialogs(() => Helpers.Click(Setup, "btnSettings_Click"), F =>
                {
                    // The exposure set in the settings dialog is 9, and OK then stores it through
                    // SetDeviceBySN.
                    Helpers.Field<TrackBar>(F, "trackExposure").Value = 9;
                    Helpers.Click(F, "btnOk_Click");
                });
                Assert.Equal(9, Global.GetDeviceBySN("BUS002").Exposure);

                Helpers.Click(Setup, "btnOk_Click");
                Assert.Equal(DialogResult.OK, Setup.DialogResult);
                // OK reads the devices again: the exposure comes back from the stand-in
                Assert.Equal(9, Global.GetDeviceBySN("BUS002").Exposure);
                // The primary's exposure is 3 after OK, not the 1 that NewDevice gave it.
                Assert.Equal(3, Global.GetDeviceBySN("B10F01").Exposure);
            }
        }
    }
}

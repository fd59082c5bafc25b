/*
 * Drives frmMain and frmCIE1931 through their controls and checks the effects on Global state, the
 * settings file and a saved picture. The grid test edits cells and then reads the limits held in
 * Global.ProjectDevices. The window test closes the form, then reloads the environment settings to
 * find its bounds. The chart test adds markers by name and saves the chart as a PNG image.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace test_software.Tests
{
    public class MainTests
    {
        [Fact]
        public void GridEditReachesTheLimitAndABadNumberIsReverted()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "xy" }, Helpers.Device("A20F01", "Altelix 20-F", 2)))
            {
                // grdLimits is a private field reached through Helpers.Field, so renaming it
                // breaks the test when it runs, not when it compiles.
                DataGridView Grid = Helpers.Field<DataGridView>(Main, "grdLimits");
                Assert.Equal(2, Grid.Rows.Count);
                Assert.Equal("A20F01", Grid["colSN", 1].Value);
                Assert.True(Grid.Columns["colxLimitLow"].Visible);

                // Setting a cell's value is expected to reach the device's limit at once, with no
                // separate end-edit step.
                Grid["colRedLimitHigh", 1].Value = "200";
                Grid["colFiber", 1].Value = "LED2";
                Assert.Equal(200, Global.ProjectDevices[0].Limits[1].Red.High);
                Assert.Equal("LED2", Global.ProjectDevices[0].Limits[1].Name);

                // "0,6abc" is not a number, so the stored x high limit and the cell both keep the
                // 0.8 they held before.
                Grid["colxLimitHigh", 0].Value = "0,6abc";
                Assert.Equal(0.8, Global.ProjectDevices[0].Limits[0].x.High);
                Assert.Equal(0.8, Grid["colxLimitHigh", 0].Value);
                Main.Close();
            }
        }

        [Fact]
        public void ClosingKeepsTheWindowPlaceInTheSettings()
        {
            using (frmMain Main = Helpers.OpenMain(new[] { "xy" }, Helpers.Device("A20F01", "Altelix 20-F", 2)))
            {
                Main.SetBounds(40, 50, 700, 400);
                Main.Close();
            }
            // Two of the four fields are zeroed first, so the rectangle must come from the
            // settings file written on Close and not from values still in memory.
            Global.Environment_MainWindow_x = Global.Environment_MainWindow_Width = 0;
            Assert.True(Global.EnvironmentSettings_Load());
            Assert.Equal(new Rectangle(40, 50, 700, 400), new Rectangle(Global.Environment_MainWindow_x, Global.Environment_MainWindow_y, Global.Environment_MainWindow_Width, Global.Environment_MainWindow_Height));
            Assert.True(File.Exists(Path.Combine(Global.ProjectPath, "project.dat")));
        }

        [Fact]
        public void Chart1931MovesPointsByNameAndSavesAPicture()
        {
            Helpers.NewAppData();
            using (frmCIE1931 Chart = new frmCIE1931())
            {
                Chart.AddPoint(0.3f, 0.3f, "A");
                Chart.AddPoint(0.6f, 0.3f, "B");
                // A second point named "A" moves the existing marker instead of adding one, so the
                // count stays 2 and marker 0 now has Y 0.5.
                Chart.AddPoint(0.4f, 0.5f, "A");
                Assert.Equal(2, Chart.ciechartCtrl1.MarkersCount);
                Assert.Equal("A", Chart.ciechartCtrl1.GetMarker(0).Name);
                Assert.Equal(0.5f, Chart.ciechartCtrl1.GetMarker(0).Y);

                string Picture = Path.Combine(Global.AppData, "cie.png");
                Chart.ciechartCtrl1.SavePictureAs(Picture);
                using (Bitmap Saved = new Bitmap(Picture))
                {
                    Assert.Equal(Chart.ciechartCtrl1.Size, Saved.Size);
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, Saved.RawFormat);
                }
                Chart.ClearPoints();
                Assert.Equal(0, Chart.ciechartCtrl1.MarkersCount);
            }
        }
    }
}

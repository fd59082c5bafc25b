/*
 * Checks how projects are kept: the Project_Save and Project_Load round trip, the frmMenu open and
 * new-project flows, reading the older multi-file layout and converting it on save, and ZIP export
 * and import. Most tests start from SaveLineA, which builds one device with a chained bus device
 * and an edited limit in Global and saves it. The menus and loads that follow therefore have a
 * known project to find. Every test begins from a fresh AppData, directly or through SaveLineA,
 * because Global is static state shared between tests.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace test_software.Tests
{
    public class ProjectTests
    {
        /// <summary>
        /// Saves the "Line A" project into a new AppData. Callers assert the exact values set here:
        /// the name, the two-line description, the fields of limit 1, the chained device and a pass
        /// count of 7.
        /// </summary>
        private static void SaveLineA()
        {
            Helpers.NewAppData();
            Global.ProjectPath = Path.Combine(Global.AppData, "projects", "LineA");
            Global.Project_Name = "Line A";
            // The description contains a line break, so saving must keep multi-line text. The menu
            // test matches only its first part.
            Global.Project_Description = "Front panel" + Environment.NewLine + "LEDs";
            // The end-of-response string holds control characters, and the load test expects them
            // back byte for byte.
            Global.sDevice Dev = Helpers.Device("A20F01", "Altelix 20-F", 20, "/dev/ttyUSB0", "\r\n\u0004");
            Global.sDevice BusDev = Helpers.Device("BUS001", "Altelix 10-F", 10);
            BusDev.Role = Global.eDeviceRole.DAISY_CHAINED;
            Dev.BusDevices.Add(BusDev);
            Global.sLimit Limit = Dev.Limits[1];
            // The name mixes quotes, a semicolon and non-ASCII letters, which a text format could
            // treat as delimiters or encode wrongly. The load test expects the name back
            // unchanged.
            Limit.Name = "LED \"2\"; 5€ ł";
            Limit.Red.High = 200;
            Limit.x.Low = 0.25;
            Limit.Enabled = false;
            Limit.Bin = "B2";
            Dev.Limits[1] = Limit;
            Global.ProjectDevices.Add(Dev);
            // The pass count is not zero, so the test can show that test statistics are saved with
            // the project.
            Global.Settings_Test_ResultPass = 7;
            Assert.True(Global.Project_Save(null));
        }

        [Fact]
        public void SavedProjectIsListedByTheMenuAndLoadsBack()
        {
            SaveLineA();
            using (frmMenu Menu = new frmMenu())
            {
                // Menu handlers are called by name through Helpers.Click, in place of real mouse
                // clicks.
                Helpers.Click(Menu, "lblOption_Open_Click");
                FlatListLib.FlatListCtl List = Helpers.Field<FlatListLib.FlatListCtl>(Menu, "lstProjects");
                Assert.Equal(1, List.OptionsCount);
                Assert.Equal("Line A", List.GetOptionText(0));
                // Selecting the listed project fills lblProjectInfo with that project's
                // description.
                Helpers.Click(Menu, "lstProjects_Click");
                Assert.StartsWith("Front panel", Helpers.Field<System.Windows.Forms.Label>(Menu, "lblProjectInfo").Text);
            }

            // The devices are cleared and the project is re-initialised before loading, so each
            // value asserted below has to come from the saved files and not from what SaveLineA
            // left in memory.
            Global.ProjectDevices.Clear();
            Global.Project_Initialize();
            Assert.True(Global.Project_Load(null));
            Assert.Equal("Line A", Global.Project_Name);
            Assert.Equal(7, Global.Settings_Test_ResultPass);
            Global.sDevice Dev = Assert.Single(Global.ProjectDevices);
            Assert.Equal("A20F01", Dev.SN);
            Assert.Equal("\r\n\u0004", Dev.EORF);
            Assert.Equal(20, Dev.Limits.Count);
            Assert.Equal("LED \"2\"; 5€ ł", Dev.Limits[1].Name);
            Assert.Equal(200, Dev.Limits[1].Red.High);
            Assert.Equal(0.25, Dev.Limits[1].x.Low);
            Assert.False(Dev.Limits[1].Enabled);
            Assert.Equal("B2", Dev.Limits[1].Bin);
            // The bus device is saved inside its primary device and comes back as that device's
            // only bus entry.
            Assert.Equal("BUS001", Assert.Single(Dev.BusDevices).SN);
        }

        [Fact]
        public void MenuListKeepsItsFontAndClicksOnceAndItsFrameDrawsToABitmap()
        {
            SaveLineA();
            Font Shared = new Font(FontFamily.GenericSansSerif, 14f);
            int Clicks = 0;
            using (frmMenu Menu = new frmMenu())
            {
                FlatListLib.FlatListCtl List = Helpers.Field<FlatListLib.FlatListCtl>(Menu, "lstProjects");
                List.OptionsFont = Shared;
                List.Click += (s, e) => Clicks++;
                Helpers.Click(Menu, "lblOption_Open_Click");
                Label Option = (Label)List.GetActiveControl();
                // Option labels are created when the list opens, and they take the font given
                // through OptionsFont.
                Assert.Equal(Shared, Option.Font);
                // The counter is reset after the list opens so that only the click below is
                // counted. One click on an option must raise the list's Click exactly once.
                Clicks = 0;
                // OnClick is protected on Control, so reflection raises the label's click the way
                // the framework would.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Option, new object[] { EventArgs.Empty });
                Assert.Equal(1, Clicks);

                RoundedContainerLib.RoundedContainerCtl Frame = Helpers.Field<RoundedContainerLib.RoundedContainerCtl>(Menu, "frameOpenProject");
                using (Bitmap Picture = new Bitmap(Frame.Width, Frame.Height))
                {
                    Frame.DrawToBitmap(Picture, new Rectangle(Point.Empty, Frame.Size));
                    // A pixel 3 in from the left edge at half height must have the FrontColor,
                    // which shows that the frame paints its body when drawn to a bitmap.
                    Assert.Equal(Frame.FrontColor.ToArgb(), Picture.GetPixel(3, Frame.Height / 2).ToArgb());
                }
            }
            // The caller's font outlives the list
            Assert.True(Shared.GetHeight() > 0);
        }

        [Fact]
        public void NewProjectIsCreatedWhenTheTemplateBoxIsTickedWithNoProjectToCopy()
        {
            Helpers.NewAppData();
            using (frmMenu Menu = new frmMenu())
            {
                Helpers.Click(Menu, "lblOption_New_Click");
                Helpers.Field<TextBox>(Menu, "txtNewProjectName").Text = "Line B";
                Helpers.Field<TextBox>(Menu, "txtNewProjectDescription").Text = "Back panel";
                // With no project in AppData, ticking the template box still has to create a new
                // project.
                Helpers.Field<CheckBox>(Menu, "chkTemplate").Checked = true;
                // Device setup, then the main window
                var Dialogs = Helpers.WithDialogs(() => Helpers.Click(Menu, "btnNewProjectOk_Click"), Helpers.Answer(DialogResult.Cancel), F => F.Close());
                // The second entry, with trailing spaces and colons removed, is the new project's
                // name as shown by the main window.
                Assert.Equal("Line B", Dialogs[1].TrimEnd(' ', ':'));
            }
            string Name = "", Description = "";
            // The new project's folder is the name with its space removed, "Line B" becoming
            // LineB, and its description can be read without a full load.
            Assert.True(Global.Project_GetNameAndDescription(null, Path.Combine(Global.AppData, "projects", "LineB"), ref Name, ref Description));
            Assert.Equal("Back panel", Description);
        }

        [Fact]
        public void LegacyProjectOpens()
        {
            Helpers.NewAppData();
            Directory.CreateDirectory(Global.ProjectPath);
            // Writes the older project.dat: plain key=value lines for name, description and a
            // date.
            File.WriteAllText(Path.Combine(Global.ProjectPath, "project.dat"), "prjname=Old line\r\nprjdesc=Legacy bundle\r\nprjdate=2019/05/01\r\n");
            // Writes the older config: key=value settings plus [LIST] to [END] blocks, each with a
            // name and a params count. LAlist holds one device line that should load as serial
            // L00001 on COM3, and titrows holds two fibre titles. The config is written encrypted,
            // the form the loader reads config.dat in.
            string Config = "measuremode=1\r\ntitRGB=1,0\r\n[LIST]\r\nname=LAlist\r\nparams=1\r\n2,3,L00001,V2.10\r\n[END]\r\n[LIST]\r\nname=titrows\r\nparams=2\r\nD1\r\nD2\r\n[END]\r\n";
            new Encryption.BELTALOREncryption().EncryptFile(ref Config, Path.Combine(Global.ProjectPath, "config.dat"));
            // Each fibre line has sixteen tab-separated limit values, then a 1 or 0 that sets
            // Enabled. The asserts below take Red low from the first value, Hue low from the ninth
            // and y high from the last.
            string Values = "10\t250\t0\t255\t0\t255\t5\t900\t1.5\t359\t0\t100\t0.1\t0.7\t0.2\t0.8";
            File.WriteAllText(Path.Combine(Global.ProjectPath, "limits.dat"), Values + "\t1\r\n" + Values + "\t0\r\n");
            // Nine comma-separated tolerances. The sixth (7) is read as
            // Settings_Limits_Tolerance_uvp and the ninth (11) as
            // Settings_Limits_Tolerance_AbsInt.
            File.WriteAllText(Path.Combine(Global.ProjectPath, "toler.dat"), "4,2,6,8,3,7,40,9,11\r\n");

            string Name = "", Description = "";
            Assert.True(Global.Project_GetNameAndDescription(null, Global.ProjectPath, ref Name, ref Description));
            Assert.Equal("Old line", Name);
            Assert.True(Global.Project_Load(null));
            Assert.Equal("Legacy bundle", Global.Project_Description);
            // Both flags are expected to be turned on by the settings keys of the older config.
            Assert.True(Global.Settings_Test_CheckLimits);
            Assert.True(Global.Settings_Test_ShowRGB);
            Global.sDevice Dev = Assert.Single(Global.ProjectDevices);
            Assert.Equal("L00001", Dev.SN);
            Assert.Equal("COM3", Dev.PortName);
            Assert.Equal(new[] { "D1", "D2" }, Dev.Limits.Select(L => L.Name));
            Assert.Equal(10, Dev.Limits[0].Red.Low);
            Assert.Equal(1.5, Dev.Limits[1].Hue.Low);
            Assert.Equal(0.8, Dev.Limits[1].y.High);
            Assert.True(Dev.Limits[0].Enabled);
            Assert.False(Dev.Limits[1].Enabled);
            Assert.Equal(7, Global.Settings_Limits_Tolerance_uvp);
            Assert.Equal(11, Global.Settings_Limits_Tolerance_AbsInt);

            // Saving writes the current format and drops the legacy files
            Assert.True(Global.Project_Save(null));
            // After the save only the current format is left, so the reload below must read the
            // converted files.
            Assert.False(File.Exists(Path.Combine(Global.ProjectPath, "config.dat")));
            Global.ProjectDevices.Clear();
            Assert.True(Global.Project_Load(null));
            Assert.Equal("D2", Global.ProjectDevices[0].Limits[1].Name);

            // The titles count at top level, fewer titles than fibres, a device line of five fields
            Config = "titrows=1\r\nD1\r\n[LIST]\r\nname=LAlist\r\nparams=1\r\n2,3,L00002,V2.10,1\r\n[END]\r\n";
            new Encryption.BELTALOREncryption().EncryptFile(ref Config, Path.Combine(Global.ProjectPath, "config.dat"));
            // The project.dat here has a name line and nothing else.
            File.WriteAllText(Path.Combine(Global.ProjectPath, "project.dat"), "prjname=Old line\r\n");
            Global.ProjectDevices.Clear();
            bool Loaded = false;
            // Loading shows one dialog, answered OK, and still succeeds. The fibre with no title
            // is named "02" after its position.
            Helpers.WithDialogs(() => Loaded = Global.Project_Load(null), Helpers.Answer(DialogResult.OK));
            Assert.True(Loaded);
            Assert.Equal(new[] { "D1", "02" }, Assert.Single(Global.ProjectDevices).Limits.Select(L => L.Name));
        }

        [Fact]
        public void ProjectExportsToZipAndImportsBack()
        {
            SaveLineA();
            string Zip = Path.Combine(Global.AppData, "LineA.zip");
            // Every file in the project folder goes into the archive. The folder is then deleted,
            // so the import has to create it again.
            Assert.True(Global.ZIP_Create(Zip, Directory.EnumerateFiles(Global.ProjectPath).ToArray()));
            Directory.Delete(Global.ProjectPath, true);

            string Imported = Path.Combine(Global.AppData, "projects", "LineA");
            Assert.True(Global.ZIP_Uncompress(Zip, Imported));
            string Name = "", Description = "";
            Assert.True(Global.Project_GetNameAndDescription(null, Imported, ref Name, ref Description));
            Assert.Equal("Line A", Name);
            Global.ProjectDevices.Clear();
            Assert.True(Global.Project_Load(null));
            Assert.Equal(200, Global.ProjectDevices[0].Limits[1].Red.High);

            // Imported again over a longer file of the same name
            byte[] Saved = File.ReadAllBytes(Path.Combine(Imported, "project.dat"));
            // The file is replaced by zeros 100 bytes longer than the saved one. Extracting must
            // then truncate it, not leave the old tail behind.
            File.WriteAllBytes(Path.Combine(Imported, "project.dat"), new byte[Saved.Length + 100]);
            Assert.True(Global.ZIP_Uncompress(Zip, Imported));
            Assert.Equal(Saved, File.ReadAllBytes(Path.Combine(Imported, "project.dat")));
        }
    }
}

/*
 * Starts the application by filling shared values in Global: whether the platform counts as
 * Windows, whether the current culture uses a dot as decimal separator, and the application data
 * path. It then makes sure the projects folder exists, loads the environment settings, and runs
 * the menu form.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace test_software
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            PlatformID Platform = Environment.OSVersion.Platform;
            // Every platform other than Unix and MacOSX is treated as Windows.
            Global.isWindows = (Platform != PlatformID.Unix) && (Platform != PlatformID.MacOSX);
            Global.DecimalFormatDot = (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".");
            // Projects and settings live in the user's application data folder
            Global.AppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Global.AppDataFolder);
            // CreateDirectory also creates the parent folder and does nothing if the folder
            // already exists.
            Directory.CreateDirectory(Path.Combine(Global.AppData, "projects"));
            Global.EnvironmentSettings_Load();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMenu());
        }
    }
}

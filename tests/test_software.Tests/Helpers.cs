using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The program keeps its state in static fields, so tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace test_software.Tests
{
    static class Helpers
    {
        /// <summary>
        /// Points the program at a new temporary application data folder and an empty project.
        /// </summary>
        public static string NewAppData()
        {
            Global.AppData = Path.Combine(Path.GetTempPath(), "test_software_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Global.AppData, "projects"));
            Global.isWindows = false;
            // As a new settings.ini: no chart window is shown with the main window
            Global.Environment_CIE1931Win_Shown = Global.Environment_CIE1976Win_Shown = false;
            Global.DecimalFormatDot = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".";
            Global.ProjectPath = Path.Combine(Global.AppData, "projects", "Test");
            Global.ProjectDevices.Clear();
            Global.Project_Initialize();
            Global.Project_Name = "Test";
            Global.Project_Description = "Test project";
            return Global.AppData;
        }

        /// <summary>
        /// A project device as device setup makes it, with its initial limits.
        /// </summary>
        public static Global.sDevice Device(string SN, string Hw, int nFib, string Port = "", string EORF = "\r\n")
        {
            Global.sDevice Dev = new Global.sDevice { SN = SN, HwDescriptor = Hw, Type = Global.GetDeviceType(Hw), nFib = nFib, PortName = Port, BaudRate = 0, EORF = EORF,
                Exposure = 1, AveragingFactor = 1, FwVersion = "", OpticalAdapterSN = "", BusDevices = new List<Global.sDevice>(), Limits = new List<Global.sLimit>() };
            Global.InitializeLimits(ref Dev.Limits, true, nFib);
            return Dev;
        }

        /// <summary>
        /// Opens frmMain on a project of the given devices, found on their ports as opening a
        /// project does, checking limits and showing only the families named by flag.
        /// </summary>
        public static frmMain OpenMain(string[] Flags, params Global.sDevice[] Devices)
        {
            NewAppData();
            Global.ProjectDevices.AddRange(Devices);
            Assert.True(Global.UpdatePorts(null, ref Global.ProjectDevices));
            Global.Settings_Test_CheckLimits = true;
            foreach (string Group in new[] { "RGB", "HS", "Int", "xy", "XYZ", "upvp", "CCT", "WL", "WLPeak", "AbsInt" })
            {
                typeof(Global).GetField("Settings_Test_Show" + Group).SetValue(null, Flags.Contains(Group));
            }
            frmMain Main = new frmMain();
            Main.Show();
            return Main;
        }

        public static object Call(object Obj, string Name, params object[] Args)
        {
            return Obj.GetType().GetMethod(Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Obj, Args);
        }

        public static T Field<T>(object Obj, string Name)
        {
            return (T)Obj.GetType().GetField(Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Obj);
        }

        /// <summary>
        /// Calls a control event handler of a form, such as btnOk_Click.
        /// </summary>
        public static void Click(object Obj, string Handler)
        {
            Call(Obj, Handler, Obj, EventArgs.Empty);
        }

        /// <summary>
        /// Runs Body; each dialog or message box it opens is handed, in order, to the next of
        /// Acts, which must close it. Returns the text of every dialog handled.
        /// </summary>
        public static List<string> WithDialogs(Action Body, params Action<Form>[] Acts)
        {
            List<Form> Known = Application.OpenForms.Cast<Form>().ToList();
            List<string> Texts = new List<string>();
            Exception Failure = null;
            Timer Watch = new Timer { Interval = 100 };
            Watch.Tick += (s, e) =>
            {
                Form Dialog = Application.OpenForms.Cast<Form>().LastOrDefault(F => F.Visible && !Known.Contains(F));
                if (Dialog == null || Texts.Count >= Acts.Length)
                {
                    return;
                }
                Known.Add(Dialog);
                FieldInfo Message = Dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Texts.Add(Dialog.Text + ": " + (Message == null ? "" : Message.GetValue(Dialog)));
                Action<Form> Act = Acts[Texts.Count - 1];
                // Acted on from the dialog's own loop, so that a dialog it opens is seen too
                Dialog.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        Act(Dialog);
                    }
                    catch (Exception Ex)
                    {
                        Failure = Failure ?? Ex;
                        Dialog.DialogResult = DialogResult.Cancel;
                    }
                }));
            };
            Watch.Start();
            try
            {
                Body();
            }
            finally
            {
                Watch.Stop();
                Watch.Dispose();
            }
            if (Failure != null)
            {
                throw new Exception("A dialog's check failed", Failure);
            }
            return Texts;
        }

        /// <summary>
        /// Closes a dialog or message box with the given result.
        /// </summary>
        public static Action<Form> Answer(DialogResult Result)
        {
            return F => F.DialogResult = Result;
        }
    }
}

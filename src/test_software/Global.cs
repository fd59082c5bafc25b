/*
 * Holds the application's shared state in static fields (settings, project metadata, and a tree of
 * project devices with per-fiber limits) plus the routines that fill, persist and use it.
 * Project_Load reads project.dat either as legacy plain text with config.dat, limits.dat and
 * toler.dat, or as a decrypted sectioned file, which Project_Save writes back; settings.ini holds
 * window placement. Device discovery probes each serial port on its own thread through clsComm,
 * and UpdatePorts matches responders to project devices by serial and descriptor. Capture,
 * timeout, logging and parsing helpers read the same fields, and the file routines do no file work
 * unless AppData is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using RoundedContainerLib;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;

namespace test_software
{
    /// <summary>
    /// All members are static and shared across the application; the only lock taken here guards
    /// the not-found list that UpdatePorts' worker threads share.
    /// </summary>
    static class Global
    {

        // -----------------------------------------------
        // Constants
        // -----------------------------------------------
        public const string AppDataFolder = "TestSoftware";

        // -----------------------------------------------
        // Types
        // -----------------------------------------------
        public enum eLoggingFormat
        {
            /// <summary>
            /// Where log rows go: CSV, TXT and CUSTOM rows are appended to the file at
            /// Settings_Logging_Path, EXE rows become arguments to the program at that path, and
            /// URL rows become web requests (see LogToBuffer_Process). The value is saved by member
            /// name and read back with Enum.TryParse, which yields the zero member on an unknown
            /// name, so renaming a member makes old projects load as CSV.
            /// </summary>
            CSV = 0,
            TXT = 1,
            CUSTOM = 2,
            URL = 3,
            EXE = 4
        }
        /// <summary>
        /// When test printouts happen. Legacy config.dat only stores a 0/1 flag, which
        /// Project_Legacy_LoadConfig maps to FAIL or DISABLED; the current format stores the member
        /// name.
        /// </summary>
        public enum ePrintingMode
        {
            DISABLED = 0,
            PASS = 1,
            FAIL = 2,
            ALWAYS = 3
        }
        /// <summary>
        /// Which results LogToBuffer records: FAIL rows only for errors, PASS rows only for passes,
        /// ALL both. Legacy config casts its stored integer straight to this type, so the numeric
        /// values must stay as they are.
        /// </summary>
        public enum eLoggingMode
        {
            DISABLED = 0,
            PASS = 1,
            FAIL = 2,
            ALL = 3
        }
        /// <summary>
        /// Printer selection, saved by name; an unknown name loads as SYSTEM because that is the
        /// zero member.
        /// </summary>
        public enum ePrinterType
        {
            SYSTEM = 0,
            ASCII_SERIAL = 1
        }
        /// <summary>
        /// Parity and flow control for the serial printer port, saved and loaded by member name
        /// like the other printing settings, so an unknown name loads as NONE.
        /// </summary>
        public enum eSerialParity
        {
            NONE = 0,
            ODD = 1,
            EVEN = 2
        }
        public enum eSerialFlowControl
        {
            NONE = 0,
            SOFTWARE = 1,
            HARDWARE = 2
        }
        /// <summary>
        /// Read by ParseNumericDecimal and ParseNumericStrWithUnits; with either member both keep
        /// the same character set, so parsing results are the same.
        /// </summary>
        public enum eDataFormat
        {
            ENGINEERING = 0,
            SCIENTIFIC = 1
        }
        /// <summary>
        /// A DAISY_CHAINED device is reached through its primary device on the same port; when a
        /// current-format project loads, each non-primary device is attached to the most recently
        /// added primary device.
        /// </summary>
        public enum eDeviceRole
        {
            PRIMARY = 0,
            DAISY_CHAINED = 1
        }
        /// <summary>
        /// Device family derived from the hardware descriptor by GetDeviceType; HasFeature,
        /// GetCaptureTimeout and detection all branch on it. UNKNOWN is the zero member, so a
        /// default sDevice carries it, and unmatched descriptors map to it.
        /// </summary>
        public enum eDeviceType
        {
            UNKNOWN = 0,
            FUNCTIONAL = 1,
            ICT = 2,
            LOWLIGHT = 3,
            IR = 4,
            LEGEND = 5,
            DISPLAY_TESTER = 6,
            SPECTROMETER = 7,
            RGB = 8
        }
        /// <summary>
        /// One device in a project or in the detection list. This is a struct, so reading it from a
        /// List yields a copy: code here changes the copy and writes it back by index. The Limits
        /// and BusDevices lists are references, so adding to them through a copy does reach the
        /// stored device.
        /// </summary>
        public struct sDevice
        {
            public string PortName;
            public int BaudRate;
            /// <summary>
            /// Number of fibers; legacy limits are numbered across devices by summing this value,
            /// and legacy config creates this many default limits.
            /// </summary>
            public int nFib;
            /// <summary>
            /// Serial number; the key used by every lookup helper (GetDeviceBySN, SetDeviceBySN,
            /// isDeviceInProject) and by UpdatePorts to match a physical device to the project.
            /// </summary>
            public string SN;
            public eDeviceType Type;
            public string HwDescriptor;
            public string FwVersion;
            public int Exposure;
            public int AveragingFactor;
            public bool isLegend;
            public string OpticalAdapterSN;
            public eDeviceRole Role;
            /// <summary>
            /// Response terminator passed to clsComm.ReceiveData for this device, either CR LF or
            /// CR LF followed by an end-of-transmission character; project files store it with
            /// [CR], [LF] and [EOT] tokens.
            /// </summary>
            public string EORF;
            /// <summary>
            /// One limit set per fiber, in fiber order; the nth entry belongs to fiber n.
            /// </summary>
            public List<sLimit> Limits;
            /// <summary>
            /// Devices chained behind this primary device; loaders create an empty list for every
            /// device and only fill it for primary ones.
            /// </summary>
            public List<sDevice> BusDevices;
        }
        /// <summary>
        /// Pass/fail window for one fiber. InitializeLimits sets the defaults and isLimitSet treats
        /// any compared field that differs from them as user-set, so the two must change together.
        /// </summary>
        public struct sLimit
        {
            public string Name;
            public int Board;
            public int Exposure;
            public sLimitValInt Red;
            public sLimitValInt Green;
            public sLimitValInt Blue;
            public sLimitValInt Intensity;
            public sLimitDouble Hue;
            public sLimitValInt Saturation;
            public sLimitDouble x;
            public sLimitDouble y;
            public sLimitDouble X;
            public sLimitDouble Y;
            public sLimitDouble Z;
            public sLimitDouble up;
            public sLimitDouble vp;
            public sLimitValInt CCT;
            public sLimitDouble CCTduv;
            public sLimitDouble Wavelength;
            public sLimitDouble WavelengthPeak;
            public sLimitDouble AbsInt;
            /// <summary>
            /// Free text saved after 'Bin=' and read back as-is; a ';' inside it would end the
            /// value when the project line is parsed.
            /// </summary>
            public string Bin;
            public bool isPWM;
            /// <summary>
            /// Capture range and PWM frame count feed GetCaptureCommand and GetCaptureTimeout; 0
            /// leaves the value out of the command, and a PWM frame count of 0 is timed as 7
            /// frames.
            /// </summary>
            public int Capture_Range;
            public int Capture_PWMframes;
            public bool Enabled;
            /// <summary>
            /// Bit mask of eDataType flags; saved as its integer value under the EnableMask key.
            /// </summary>
            public eDataType Enabled_Mask;
        }
        /// <summary>
        /// Integer limit window with its own enable flag, separate from the limit set's overall
        /// Enabled flag.
        /// </summary>
        public struct sLimitValInt
        {
            public int Low;
            public int High;
            public bool Enabled;
        }
        public struct sLimitDouble
        {
            public double Low;
            public double High;
            public bool Enabled;
        }
        /// <summary>
        /// Capabilities checked by HasFeature against a device type and firmware string.
        /// </summary>
        public enum eFeature
        {
            PWM = 0,
            INTENSITY_MODE = 1,
            C6 = 2,
            AVERAGING_FACTOR = 3,
            RGBI = 4,
            HSI = 5,
            ABSINT = 6,
            xy = 7,
            XYZ = 8,
            upvp = 9,
            WAVELENGTH = 10,
            PEAK_WAVELENGTH = 11,
            CCT = 12,
            INTENSITY = 13,
            RANGES = 14,
            SIGNAL_LEVEL = 15,
            CUSTOM_CAPTURE = 16,
            BIN = 17
        }
        /// <summary>
        /// Single-bit flags combined into sLimit.Enabled_Mask; ALL sets the lower 24 bits, so it
        /// covers every listed flag and is also the default mask that isLimitSet treats as
        /// unchanged.
        /// </summary>
        public enum eDataType
        {
            HUE = 0x0001,
            SAT = 0x0002,
            INT = 0x0004,
            xy = 0x0008,
            WAVELENGTH = 0x0010,
            CCT = 0x0020,
            ALL = 0x00FFFFFF
        }

        // -----------------------------------------------
        // CSV
        // -----------------------------------------------
        public struct sCSVdata
        {
            public string Title;
            public float Data1;
            public float Data2;
            public int RowIndex;
            public string PlainData;
        }

        // -----------------------------------------------
        // Variables
        // -----------------------------------------------
        public static string AppData = "";
        /// <summary>
        /// Folder of the open project; project.dat and the legacy .dat files are resolved against
        /// it.
        /// </summary>
        public static string ProjectPath = "";
        /// <summary>
        /// Folder remembered in the project file and returned by GetLatestUsedDirectory while it
        /// still exists.
        /// </summary>
        public static string LastPathUsed = "";
        public static string Project_Name = "";
        public static string Project_Description = "";
        public static string Project_Date = "";
        public static bool Project_isNew = false;
        public static string OperatorModePassword = "";
        public static bool Settings_Logging_SaveMeasuredData = false;
        public static eLoggingMode Settings_Logging_Mode = eLoggingMode.DISABLED;
        /// <summary>
        /// Template for CUSTOM, EXE and URL log rows; bracketed placeholders such as [SN], [VALUE]
        /// and [LIMIT_LOW] are replaced in LogToBuffer. It has no initializer, so it stays null
        /// until Project_Initialize or a load assigns it.
        /// </summary>
        public static string Settings_Logging_RowTemplate;
        public static eLoggingFormat Settings_Logging_OuputFormat = eLoggingFormat.CSV;
        /// <summary>
        /// Log file for TXT, CSV and CUSTOM output, or the program to start for EXE output.
        /// </summary>
        public static string Settings_Logging_Path = "";
        public static bool Settings_Logging_AddUnusedColumns = true;
        public static bool Settings_Logging_IncludeTitlesRow = false;
        public static ePrinterType Settings_Printing_PrinterType = ePrinterType.SYSTEM;
        public static string Settings_Printing_PrinterName = "";
        public static int Settings_Printing_PortBaudrate = 9600;
        public static int Settings_Printing_PortDataBits = 8;
        public static eSerialParity Settings_Printing_PortParity = eSerialParity.NONE;
        public static float Settings_Printing_PortStopBits = 1;
        public static eSerialFlowControl Settings_Printing_PortFlowControl = eSerialFlowControl.NONE;
        public static int Settings_Printing_SerialLinesLimit = 5;
        public static string Settings_Printing_GridPrinterName = "";
        public static bool Settings_Printing_CompanyLogo = false;
        public static string Settings_Printing_CompanyLogoPath = "";
        public static bool Settings_Test_CheckLimits = false;
        public static bool Settings_Test_EnableSounds = false;
        public static bool Settings_Test_Repeat = false;
        public static ePrintingMode Settings_Test_PrintMode = ePrintingMode.DISABLED;
        public static bool Settings_Test_SendEmailOnError = false;
        public static bool Settings_Test_SendEmailOnEnd = false;
        public static bool Settings_Test_EmailAttachCSV = false;
        public static bool Settings_Test_ShowSignalLevel = true;
        public static bool Settings_Test_ShowRGB = true;
        public static bool Settings_Test_ShowHS = true;
        public static bool Settings_Test_ShowInt = true;
        public static bool Settings_Test_Showxy = true;
        public static bool Settings_Test_ShowXYZ = true;
        public static bool Settings_Test_Showupvp = true;
        public static bool Settings_Test_ShowCCT = true;
        public static bool Settings_Test_ShowWL = true;
        public static bool Settings_Test_ShowWLPeak = false;
        public static bool Settings_Test_ShowAbsInt = true;
        public static bool Settings_Test_ShowBin = false;
        /// <summary>
        /// Pass and fail counters and the yield value are stored with the project; a legacy load
        /// resets all three to zero.
        /// </summary>
        public static int Settings_Test_ResultPass = 0;
        public static int Settings_Test_ResultFail = 0;
        public static float Settings_Test_ResultYield = 0;
        public static string Settings_Test_BinFile = "";
        public static bool Settings_Email_Auth = true;
        public static string Settings_Email_EmailOrig = "";
        public static string Settings_Email_EmailDest = "";
        public static string Settings_Email_Username = "";
        public static string Settings_Email_pass = "";
        public static string Settings_Email_SMTPserver = "";
        public static int Settings_Email_SMTPport = 25;
        public static string Settings_Email_SMTPAuthProtocol = "";
        public static int Settings_Limits_Tolerance_RGB = 0;
        public static int Settings_Limits_Tolerance_Hue = 0;
        public static int Settings_Limits_Tolerance_Sat = 0;
        public static int Settings_Limits_Tolerance_Int = 0;
        public static double Settings_Limits_Tolerance_xy = 0;
        public static double Settings_Limits_Tolerance_XYZ = 0;
        public static double Settings_Limits_Tolerance_uvp = 0;
        public static int Settings_Limits_Tolerance_CCT = 0;
        public static double Settings_Limits_Tolerance_CCTduv = 0;
        public static int Settings_Limits_Tolerance_Wl = 0;
        public static double Settings_Limits_Tolerance_AbsInt = 0;
        /// <summary>
        /// Column width list kept as an opaque string; it is saved and loaded verbatim.
        /// </summary>
        public static string Settings_Grid_ColumnsWidth = "";
        public static int Settings_Grid_FontSize = 8;
        public static int Environment_MainWindow_x = 0;
        public static int Environment_MainWindow_y = 0;
        /// <summary>
        /// Width and height stay -1 until settings.ini supplies or a window stores real values.
        /// </summary>
        public static int Environment_MainWindow_Width = -1;
        public static int Environment_MainWindow_Height = -1;
        public static bool Environment_CIE1931Win_Shown = false;
        public static int Environment_CIE1931Win_x = 0;
        public static int Environment_CIE1931Win_y = 0;
        public static bool Environment_CIE1976Win_Shown = false;
        public static int Environment_CIE1976Win_x = 0;
        public static int Environment_CIE1976Win_y = 0;
        /// <summary>
        /// Log lines that could not be written; Logging_WriteToFile writes them ahead of the next
        /// line once the file is writable again.
        /// </summary>
        public static string Logging_Buffer = "";
        public static char CSV_Data_Divider;
        public static int CSV_RowStart;
        public static int CSV_RowInterval;
        public static List<string> CSV_Data_Plain = new List<string>();
        public static List<sCSVdata> CSV_Data = new List<sCSVdata>();
        public static List<int> CSV_IndexesToParse = new List<int>();
        public static List<int> CSV_IndexesGrid = new List<int>();
        /// <summary>
        /// Result of the last ListAvailableDevices scan; only ports that answered with a hardware
        /// descriptor remain.
        /// </summary>
        public static List<sDevice> AvailableDevices = new List<sDevice>();
        /// <summary>
        /// Top-level devices of the open project, each carrying its daisy-chained devices in
        /// BusDevices.
        /// </summary>
        public static List<sDevice> ProjectDevices = new List<sDevice>();
        public static eDataFormat DataFormat = eDataFormat.ENGINEERING;
        /// <summary>
        /// Chooses which decimal separator FormatDecimal produces before numeric parsing: true
        /// turns commas into dots, false turns dots into commas.
        /// </summary>
        public static bool DecimalFormatDot = false;
        /// <summary>
        /// Set for the Windows platform; it picks the path comparison in ZIP_Uncompress and the
        /// launch method in OpenPDF and OpenEbook, and skips the explicit light colours in
        /// InputBox.
        /// </summary>
        public static bool isWindows = false;
        public static bool isPortable = false;
        public static bool fOperatorMode = false;
        public static int RepeatTest_n = 1;
        public static int RepeatTest_Delay = 0;
        public static bool RepeatTest_AbortOnError = false;
        public static bool RepeatTest_UpdateGrid = true;
        public static long RepeatTest_TimeToFinish = 0;
        /// <summary>
        /// Iteration number substituted for [TEST_ITERATION] in log rows; Project_Initialize resets
        /// it to 0.
        /// </summary>
        public static int Test_Current_Iteration = 0;

        // -----------------------------------------------
        // Methods
        // -----------------------------------------------

        public static bool SendCommand(ref clsComm Comm, String Command, ref string Response, string EORF, int Timeout = 80, bool filter = true)
        {
            // Sends one command and waits up to Timeout milliseconds for a reply ending in EORF.
            // Response is cleared first and then holds whatever ReceiveData returned, even when
            // the call reports failure. The result is false when sending fails, the reply took the
            // full timeout or more, ReceiveData flags a syntax error, or any exception is thrown.
            Response = "";
            // These three commands are always read with filtering off, whatever the caller passed.
            if (Array.IndexOf(new string[] { "GETCRI", "GETPORTDETAILS", "GETSTATUS" }, Command) != -1)
            {
                filter = false;
            }
            try
            {
                if (Comm.SendCommand(Command))
                {
                    clsComm.sCommResponse Res = Comm.ReceiveData(Timeout, 0, EORF, filter);
                    Response = Res.Response;
                    // Reaching the timeout counts as failure even if some reply text arrived:
                    // Elapsed 80 with Timeout 80 returns false.
                    if (Res.Elapsed >= Timeout || Res.SyntaxError)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Exceptions from the port are swallowed and reported only through the false
                // result.
                return false;
            }
            return true;
        }
        public static bool Project_Legacy_LoadLimits(IWin32Window owner)
        {
            // Applies limits.dat from a legacy project to limits already created by
            // Project_Legacy_LoadConfig, so it must run after that. Each non-blank line is one
            // fiber, counted across top-level devices in list order, and its tab-separated columns
            // are read by position. Returns false without a message when the file is missing, true
            // without reading when AppData is empty, and false with a warning on a parse failure
            // or when there are more lines than fibers.
            string Line = "";
            int Idx = 0;

            if (AppData.Length > 0)
            {
                if (!File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "limits.dat"))))
                {
                    return false; // Fail silently, project has no limits to load
                }
                try
                {
                    // Idx counts non-blank lines and serves as the global fiber number.
                    Idx = 0;
                    using (var sr = new StreamReader(Path.GetFullPath(Path.Combine(ProjectPath, "limits.dat"))))
                    {

                        while (!sr.EndOfStream)
                        {

                            Line = sr.ReadLine();
                            // Lines are trimmed, so whitespace-only lines are skipped and do not
                            // consume a fiber.
                            Line = Line.Trim();
                            if (Line.Length > 0)
                            {
                                string[] data = Line.Split('\t');
                                int DevId = 0, DevFib = 0;
                                // Converts the global fiber number into a device index and a fiber
                                // within that device; chained devices are not counted.
                                if (!Project_Legacy_GetDeviceIndex(Idx, ref DevId, ref DevFib))
                                {
                                    MessageBox.Show(owner, "An error occurred while trying to load the Project Limits file." + Environment.NewLine + "Bad device Limits initialization", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                                int IdxD = 0;
                                // sLimit is a struct: this is a copy, written back after all
                                // columns are read.
                                sLimit Limit = ProjectDevices[DevId].Limits[DevFib];
                                // Legacy limits have no board column, so the board is reset to 0.
                                Limit.Board = 0;
                                // Columns 0 to 15 are always present: red, green, blue and
                                // intensity low/high pairs, then hue, saturation, x and y pairs.
                                Limit.Red.Low = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.Red.High = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.Green.Low = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.Green.High = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.Blue.Low = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.Blue.High = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.Intensity.Low = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.Intensity.High = Convert.ToInt32(data[IdxD]); IdxD++;
                                // Decimal columns go through FormatDecimal so their separator is
                                // switched to the one chosen by DecimalFormatDot before
                                // conversion.
                                Limit.Hue.Low = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                Limit.Hue.High = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                Limit.Saturation.Low = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.Saturation.High = Convert.ToInt32(data[IdxD]); IdxD++;
                                Limit.x.Low = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                Limit.x.High = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                Limit.y.Low = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                Limit.y.High = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                // Optional columns are chosen by the column count, and the enable
                                // flag is always the column after the last one read. For example
                                // 17 columns put the flag at index 16, 23 columns add u'v' and CCT
                                // and put it at 22, and 27 columns add wavelength and absolute
                                // intensity and put it at 26.
                                if (data.Count() > 17)
                                {
                                    Limit.up.Low = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                    Limit.up.High = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                    Limit.vp.Low = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                    Limit.vp.High = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                    if (data.Count() > 21)
                                    {
                                        Limit.CCT.Low = Convert.ToInt32(data[IdxD]); IdxD++;
                                        Limit.CCT.High = Convert.ToInt32(data[IdxD]); IdxD++;
                                    }
                                    if (data.Count() > 23)
                                    {
                                        Limit.Wavelength.Low = Convert.ToInt32(data[IdxD]); IdxD++;
                                        Limit.Wavelength.High = Convert.ToInt32(data[IdxD]); IdxD++;
                                    }
                                    if (data.Count() > 25)
                                    {
                                        Limit.AbsInt.Low = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                        Limit.AbsInt.High = Convert.ToDouble(FormatDecimal(data[IdxD])); IdxD++;
                                    }
                                }
                                // 1 enables the fiber's limits; any other integer disables them.
                                Limit.Enabled = (Convert.ToInt32(data[IdxD]) == 1);
                                // Stores the modified copy back into the device's list.
                                ProjectDevices[DevId].Limits[DevFib] = Limit;
                                Idx++;
                            }
                        }
                        sr.Close();
                    }
                }
                catch
                {
                    // A non-numeric field or too few columns for the counts above ends here, after
                    // any earlier lines have already been applied.
                    MessageBox.Show(owner, "An error occurred while trying to load Project's Limits.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }
        public static bool Project_Legacy_LoadTolerances(IWin32Window owner)
        {
            // Reads the first line of a legacy toler.dat as comma-separated integers. The first
            // five fields (RGB, hue, saturation, intensity, xy) are required; later ones are
            // optional and get defaults when absent, so '5,3,5,10,5' leaves u'v' at 5.0, CCT at
            // 50, wavelength at 10 and absolute intensity at 10.0. XYZ and CCT duv tolerances are
            // not touched. Missing file gives false, empty AppData gives true.
            string Line = "";

            if (AppData.Length > 0)
            {
                if (!File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "toler.dat"))))
                {
                    return false; // Fail silently, project has no tolerances to load
                }
                try
                {
                    using (var sr = new StreamReader(Path.GetFullPath(Path.Combine(ProjectPath, "toler.dat"))))
                    {
                        // Only the first line is used; an empty file makes ReadLine return null,
                        // which ends in the warning below.
                        Line = sr.ReadLine().Trim();
                        if (Line.Length > 0)
                        {
                            // Empty entries are dropped, so '5,,3' reads as two fields and later
                            // values shift left.
                            string[] data = Line.Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
                            Settings_Limits_Tolerance_RGB = Convert.ToInt32(data[0]);
                            Settings_Limits_Tolerance_Hue = Convert.ToInt32(data[1]);
                            Settings_Limits_Tolerance_Sat = Convert.ToInt32(data[2]);
                            Settings_Limits_Tolerance_Int = Convert.ToInt32(data[3]);
                            Settings_Limits_Tolerance_xy = Convert.ToInt32(data[4]);
                            if (data.Count() > 5)
                            {
                                Settings_Limits_Tolerance_uvp = Convert.ToInt32(data[5]);
                            }
                            else
                            {
                                Settings_Limits_Tolerance_uvp = 5.0;
                            }
                            if (data.Count() > 6)
                            {
                                Settings_Limits_Tolerance_CCT = Convert.ToInt32(data[6]);
                            }
                            else
                            {
                                Settings_Limits_Tolerance_CCT = 50;
                            }
                            if (data.Count() > 7)
                            {
                                Settings_Limits_Tolerance_Wl = Convert.ToInt32(data[7]);
                            }
                            else
                            {
                                Settings_Limits_Tolerance_Wl = 10;
                            }
                            if (data.Count() > 8)
                            {
                                Settings_Limits_Tolerance_AbsInt = Convert.ToInt32(data[8]);
                            }
                            else
                            {
                                Settings_Limits_Tolerance_AbsInt = 10.0;
                            }
                        }
                        sr.Close();
                    }
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to load Project's Tolerances.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }
        public static bool Project_Legacy_GetDeviceIndex(int GlobalFiberNumber, ref int DeviceID, ref int DeviceFib)
        {
            // Maps a fiber number counted across all top-level devices to a device and a fiber
            // inside it by walking the running fiber total. With devices of 20 and 10 fibers,
            // fiber 25 passes the first total of 20, falls under the second total of 30, and gives
            // device 1, fiber 25 - (30 - 10) = 5. Returns false with the refs unchanged when the
            // number is beyond the last fiber.
            int SumFibs = 0;

            for (int i = 0; i < ProjectDevices.Count(); i++)
            {
                SumFibs += ProjectDevices[i].nFib;
                if (GlobalFiberNumber < SumFibs)
                {
                    DeviceID = i;
                    DeviceFib = GlobalFiberNumber - (SumFibs - ProjectDevices[i].nFib);
                    return true;
                }
            }
            return false;
        }
        public static bool Project_Legacy_LoadConfig(IWin32Window owner)
        {
            // Builds the device tree and the older settings from an encrypted legacy config.dat.
            // The decrypted text is scanned with a small state machine: section 0 holds key=value
            // settings, 1 is a [LIST] block whose 'name' entry picks the next block, 2 lists
            // devices as comma-separated rows, and 3 lists fiber names. [END] returns to section
            // 0. After the scan the names are handed out to limits in device order. Returns false
            // when the file is missing, cannot be decrypted or fails to parse.
            string Line = "", Line2, Command;
            int Section = 0;
            sDevice Device = new sDevice();
            // Fiber names collected from the name block, applied to limits after the whole file is
            // read.
            List<string> Bins = new List<string>();
            // Row count for the current block: set by a 'params' line or a titrows value, and
            // counted down as name rows arrive.
            int BinLimit = 0;

            if (AppData.Length > 0)
            {
                if (!File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "config.dat"))))
                {
                    return false;
                }
                try
                {
                    // Decryption places the whole plain text in Line; a false result and an
                    // exception get the same warning.
                    Encryption.BELTALOREncryption encrypt = new Encryption.BELTALOREncryption();
                    if (!encrypt.DecryptFile(ref Line, Path.GetFullPath(Path.Combine(ProjectPath, "config.dat"))))
                    {
                        MessageBox.Show(owner, "An error occurred while trying to load the Project Config file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to load the Project Config file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                try
                {
                    // Splitting on both CR and LF with empty entries removed accepts either
                    // newline style and skips blank lines.
                    foreach (string data in Line.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {

                        if (Section == 0)
                        {

                            Command = data.ToUpper();
                            // Block tags are compared case-insensitively; the setting keys below
                            // are case-sensitive.
                            if (Command == "[LIST]")
                            {
                                Section = 1;
                            }
                            else if (GetParameter(data, 0) == "titrows")
                            {
                                // A top-level 'titrows=N' line starts the name block directly,
                                // with N as the number of names to read.
                                Section = 3;
                                BinLimit = Convert.ToInt32(GetParameter(data, 1));
                            }
                            else
                            {
                                // Any other top-level line is treated as key=value; unknown keys
                                // are ignored.
                                Command = GetParameter(data, 0);
                                Line2 = GetParameter(data, 1);

                                if (Command == "loggingmode")
                                {
                                    // The stored integer is cast directly, so it must follow
                                    // eLoggingMode's numbering.
                                    Settings_Logging_Mode = (eLoggingMode)Convert.ToInt32(Line2);
                                }
                                else if (Command == "savelogdata")
                                {
                                    Settings_Logging_SaveMeasuredData = (Convert.ToInt32(Line2) == 1);
                                }
                                else if (Command == "measuremode")
                                {
                                    Settings_Test_CheckLimits = (Convert.ToInt32(Line2) == 1);
                                }
                                else if (Command == "loggingfile")
                                {
                                    Settings_Logging_Path = Line2;
                                }
                                else if (Command == "loggingdatafile")
                                {
                                    // 'loggingfile' always sets the path, while 'loggingdatafile'
                                    // only fills it when it is still empty at that point.
                                    if (Settings_Logging_Path.Length == 0)
                                    {
                                        Settings_Logging_Path = Line2;
                                    }
                                }

                                else if (Command == "printfails")
                                {
                                    // The legacy flag can only express printing on failures or not
                                    // printing at all.
                                    Settings_Test_PrintMode = (Convert.ToInt32(Line2) == 1) ? ePrintingMode.FAIL : ePrintingMode.DISABLED;
                                }
                                else if (Command == "repeattest")
                                {
                                    Settings_Test_Repeat = (Convert.ToInt32(Line2) == 1);
                                }
                                else if (Command == "alertsouds")
                                {
                                    Settings_Test_EnableSounds = (Convert.ToInt32(Line2) == 1);
                                }
                                else if (Command == "sendemailonerror")
                                {
                                    Settings_Test_SendEmailOnError = (Convert.ToInt32(Line2) == 1);
                                }
                                else if (Command == "SMTPemaildest")
                                {
                                    Settings_Email_EmailDest = Line2;
                                }
                                else if (Command == "SMTPemail")
                                {
                                    Settings_Email_EmailOrig = Line2;
                                }
                                else if (Command == "SMTPserver")
                                {
                                    Settings_Email_SMTPserver = Line2;
                                    // The legacy format has no port entry, so the port is reset to
                                    // 25 whenever a server is given.
                                    Settings_Email_SMTPport = 25;
                                }
                                else if (Command == "SMTPauth")
                                {
                                    Settings_Email_Auth = (Convert.ToInt32(Line2) == 1);
                                }
                                else if (Command == "SMTPusername")
                                {
                                    Settings_Email_Username = Line2;
                                }
                                else if (Command == "SMTPpassword")
                                {
                                    Settings_Email_pass = Line2;
                                }
                                else if (Command == "titRGB")
                                {
                                    // The 'tit' entries hold a comma list whose first field is the
                                    // show flag: '1' shows the columns, anything else hides them.
                                    Settings_Test_ShowRGB = (Line2.Split(new char[] { ',' })[0] == "1");
                                }
                                else if (Command == "titHSI")
                                {
                                    Settings_Test_ShowHS = (Line2.Split(new char[] { ',' })[0] == "1");
                                }
                                else if (Command == "titInt")
                                {
                                    Settings_Test_ShowInt = (Line2.Split(new char[] { ',' })[0] == "1");
                                }
                                else if (Command == "titXY")
                                {
                                    Settings_Test_Showxy = (Line2.Split(new char[] { ',' })[0] == "1");
                                }
                                else if (Command == "titUVp")
                                {
                                    Settings_Test_Showupvp = (Line2.Split(new char[] { ',' })[0] == "1");
                                }
                                else if (Command == "titCCT")
                                {
                                    Settings_Test_ShowCCT = (Line2.Split(new char[] { ',' })[0] == "1");
                                }
                                else if (Command == "titWL")
                                {
                                    Settings_Test_ShowWL = (Line2.Split(new char[] { ',' })[0] == "1");
                                }
                                else if (Command == "titAbsInt")
                                {
                                    Settings_Test_ShowAbsInt = (Line2.Split(new char[] { ',' })[0] == "1");
                                }
                            }
                        }
                        else if (data.ToUpper() == "[END]")
                        {
                            // [END] closes any open block; it is tested before the section
                            // handlers, so it never reaches them.
                            Section = 0;
                        }
                        else if (Section == 1)
                        {
                            Command = GetParameter(data, 0);
                            Line2 = GetParameter(data, 1);
                            // Inside [LIST], 'name=LAlist' opens the device rows and
                            // 'name=titrows' opens the fiber names; other names keep the parser in
                            // section 1.
                            if (Command == "name")
                            {
                                if (Line2 == "LAlist")
                                {
                                    // The device block resets the row count; its 'params' line may
                                    // set it, but device rows do not count it down.
                                    BinLimit = 0;
                                    Section = 2;
                                }
                                else if (Line2 == "titrows")
                                {
                                    Section = 3;
                                }
                            }
                        }
                        else if (Section == 2)
                        {
                            Command = GetParameter(data, 0);
                            Line2 = GetParameter(data, 1);
                            if (Command == "params")
                            {
                                BinLimit = Convert.ToInt32(Line2);
                            }
                            else
                            {
                                // Device row columns: 0 fiber count, 1 COM port number, 2 serial,
                                // 3 firmware, 4 primary flag, 5 parent serial, 8 type code or
                                // descriptor, 10 exposure, 11 terminator tokens; columns 6, 7 and
                                // 9 are not read. Fewer than four columns fails the load.
                                string[] sdata = data.Split(new char[] { ',' });

                                bool isParent = true;
                                string ParentSN = "";
                                // Defaults for rows that omit the optional columns: a primary
                                // device, a fixed '-F' descriptor that GetDeviceType maps to
                                // FUNCTIONAL, a CR LF terminator and exposure 1.
                                string HwDescriptor = "Altelix 20-F";
                                string EORF = "\r\n";
                                int Exposure = 1;
                                for (int i = 0; i < sdata.Length; i++)
                                {
                                    sdata[i] = sdata[i].Trim();
                                }
                                if (sdata.Length > 4)
                                {
                                    isParent = (sdata[4] == "1");
                                    ParentSN = (sdata.Length > 5) ? sdata[5] : "";
                                    if (sdata.Length > 8)
                                    {
                                        int DeviceType = 0;
                                        // Column 8 holds either a numeric legacy type code, turned
                                        // into a descriptor together with the fiber count by
                                        // GetLegacyHWFromType, or a descriptor string used as-is;
                                        // code 1 with 8 fibers gives the two-digit '08' count with
                                        // the '-F' suffix.
                                        if (int.TryParse(sdata[8], out DeviceType))
                                        {
                                            HwDescriptor = GetLegacyHWFromType(DeviceType, Convert.ToInt32(sdata[0]));
                                        }
                                        else
                                        {
                                            HwDescriptor = sdata[8];
                                        }
                                    }
                                    if (sdata.Length > 10)
                                    {
                                        Exposure = Convert.ToInt32(sdata[10]);
                                    }
                                    if (sdata.Length > 11)
                                    {
                                        // Each token is matched as a whole bracketed word, so
                                        // '[CRLF]' and '[CRLFEOT]' are not affected by the earlier
                                        // '[CR]' and '[LF]' replacements.
                                        EORF = sdata[11].Replace("[CR]", "\r").Replace("[LF]", "\n").Replace("[CRLF]", "\r\n").Replace("[EOT]", "\u0004").Replace("[CRLFEOT]", "\r\n\u0004");
                                    }
                                }

                                // Column 1 is a bare port number, so '3' becomes 'COM3'; the
                                // legacy format has no baud rate, so 57600 is assumed.
                                Device.PortName = "COM" + Convert.ToInt32(sdata[1]);
                                Device.nFib = Convert.ToInt32(sdata[0]);
                                Device.SN = sdata[2];
                                Device.BaudRate = 57600;
                                Device.HwDescriptor = HwDescriptor;
                                Device.Type = GetDeviceType(HwDescriptor);
                                Device.FwVersion = sdata[3];
                                Device.Exposure = Exposure;
                                Device.AveragingFactor = 1;
                                Device.Role = isParent ? eDeviceRole.PRIMARY : eDeviceRole.DAISY_CHAINED;
                                Device.EORF = EORF;
                                Device.BusDevices = new List<sDevice>();
                                Device.Limits = new List<sLimit>();
                                Device.isLegend = false;
                                Device.OpticalAdapterSN = "";
                                // Creates one default limit per fiber in the new list; limits.dat
                                // later overwrites them.
                                InitializeLimits(ref Device.Limits, true, Device.nFib);

                                // A chained device is attached to the top-level device whose
                                // serial matches column 5; if that serial is not among the
                                // top-level devices yet, the device is added at top level instead
                                // and keeps its DAISY_CHAINED role.
                                int ParentID = -1;
                                if (!isParent)
                                {
                                    ParentID = isDeviceInProject(ParentSN);
                                }
                                if (ParentID != -1)
                                {
                                    // Adding through the struct copy works because BusDevices is a
                                    // shared List reference.
                                    ProjectDevices[ParentID].BusDevices.Add(Device);
                                }
                                else
                                {
                                    ProjectDevices.Add(Device);
                                }
                            }
                        }
                        else if (Section == 3)
                        {
                            Command = GetParameter(data, 0);
                            Line2 = GetParameter(data, 1);
                            // A 'params=N' line sets how many name rows follow.
                            if (Command == "params")
                            {
                                BinLimit = Convert.ToInt32(Line2);
                            }
                            else
                            {
                                // Each other line is one fiber name; when the count reaches 0 the
                                // block closes without needing [END], otherwise it runs until
                                // [END].
                                Bins.Add(data.Trim());
                                BinLimit--;
                                if (BinLimit == 0)
                                {
                                    Section = 0;
                                }
                            }
                        }
                    }
                    // Names are assigned in file order: all fibers of the first top-level device,
                    // then those of its chained devices, then the next top-level device. Surplus
                    // names are dropped, and fibers beyond the last name keep their numbered
                    // default names.
                    int currentLimit = 0;
                    for (int i = 0; i < ProjectDevices.Count() && currentLimit < Bins.Count(); i++)
                    {
                        for (int k = 0; k < ProjectDevices[i].Limits.Count() && currentLimit < Bins.Count(); k++)
                        {
                            // Limit entries are structs, so the renamed copy must be stored back.
                            sLimit Limit = ProjectDevices[i].Limits[k];
                            Limit.Name = Bins[currentLimit++];
                            ProjectDevices[i].Limits[k] = Limit;
                        }
                        if (ProjectDevices[i].BusDevices.Count() > 0)
                        {
                            for (int j = 0; j < ProjectDevices[i].BusDevices.Count() && currentLimit < Bins.Count(); j++)
                            {
                                for (int k = 0; k < ProjectDevices[i].BusDevices[j].Limits.Count() && currentLimit < Bins.Count(); k++)
                                {
                                    sLimit Limit = ProjectDevices[i].BusDevices[j].Limits[k];
                                    Limit.Name = Bins[currentLimit++];
                                    ProjectDevices[i].BusDevices[j].Limits[k] = Limit;
                                }
                            }
                        }
                    }

                    return true;
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to load the Project Config file." + Environment.NewLine + "Please, check that the file is not being used.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            // With an empty AppData nothing is loaded and the caller sees a failure.
            return false;
        }

        public static void InitializeLimits(ref List<sLimit> Limits, bool CreateLimits, int nLimits)
        {
            // Fills nLimits default limit sets named '01', '02', and so on (i = 0 gives '01', i =
            // 11 gives '12'). With CreateLimits true they are appended; with false they overwrite
            // indices 0 to nLimits - 1, which must already exist or the indexer throws. One struct
            // is reused across passes, which works because Add and the indexer store copies and
            // every field is reassigned each pass.
            sLimit Limit = new sLimit();
            for (int i = 0; i < nLimits; i++)
            {
                Limit.Name = (i + 1).ToString("00");
                Limit.Red.Low = 0;
                Limit.Red.High = 255;
                Limit.Red.Enabled = true;
                Limit.Green.Low = 0;
                Limit.Green.High = 255;
                Limit.Green.Enabled = true;
                Limit.Blue.Low = 0;
                Limit.Blue.High = 255;
                Limit.Blue.Enabled = true;
                Limit.Hue.Low = 0.00;
                Limit.Hue.High = 360.00;
                Limit.Hue.Enabled = true;
                Limit.Saturation.Low = 0;
                Limit.Saturation.High = 100;
                Limit.Saturation.Enabled = true;
                Limit.Intensity.Low = 0;
                Limit.Intensity.High = 99999;
                Limit.Intensity.Enabled = true;
                Limit.x.Low = 0.00;
                Limit.x.High = 0.8;
                Limit.x.Enabled = true;
                Limit.y.Low = 0.00;
                Limit.y.High = 0.9;
                Limit.y.Enabled = true;
                Limit.X.Low = 0.00;
                // X, Y, Z and absolute intensity get an upper bound of 9.999e+99, which acts as no
                // upper limit.
                Limit.X.High = 9.999e+99;
                Limit.X.Enabled = true;
                Limit.Y.Low = 0.00;
                Limit.Y.High = 9.999e+99;
                Limit.Y.Enabled = true;
                Limit.Z.Low = 0.00;
                Limit.Z.High = 9.999e+99;
                Limit.Z.Enabled = true;
                Limit.up.Low = 0.00;
                Limit.up.High = 0.7;
                Limit.up.Enabled = true;
                Limit.vp.Low = 0.00;
                Limit.vp.High = 0.6;
                Limit.vp.Enabled = true;
                Limit.CCT.Low = 1000;
                Limit.CCT.High = 50000;
                Limit.CCT.Enabled = true;
                Limit.CCTduv.Low = -0.7;
                Limit.CCTduv.High = 0.7;
                Limit.CCTduv.Enabled = true;
                Limit.Wavelength.Low = 380.00;
                Limit.Wavelength.High = 999.00;
                Limit.Wavelength.Enabled = true;
                Limit.WavelengthPeak.Low = 380.00;
                Limit.WavelengthPeak.High = 999.00;
                Limit.WavelengthPeak.Enabled = true;
                Limit.AbsInt.Low = 0.00;
                Limit.AbsInt.High = 9.999e+99;
                Limit.AbsInt.Enabled = true;
                Limit.Bin = "";
                Limit.isPWM = false;
                Limit.Capture_Range = 0;
                Limit.Capture_PWMframes = 0;
                Limit.Enabled = true;
                Limit.Enabled_Mask = eDataType.ALL;
                // Board 0 and exposure 0 are also among the values isLimitSet treats as defaults.
                Limit.Board = 0;
                Limit.Exposure = 0;
                if (CreateLimits)
                {
                    Limits.Add(Limit);
                }
                else
                {
                    Limits[i] = Limit;
                }
            }
        }

        public static int isDeviceInProject(string SN)
        {
            // Returns the index of the first top-level device with this serial, or -1; chained
            // devices are not searched.
            for (int i = 0; i < ProjectDevices.Count(); i++)
            {
                if (ProjectDevices[i].SN == SN)
                {
                    return i;
                }
            }
            return -1;
        }

        public static void Project_Initialize()
        {
            // Resets every project setting to its new-project default and stamps the date as
            // year/month/day. Some defaults here differ from the field initializers above (ShowRGB
            // becomes false, for example), and loaders call this first so keys missing from a file
            // keep these values. The name, description, ProjectPath, LastPathUsed, grid settings,
            // window placement and device lists are left alone.
            DateTime now = DateTime.Now;

            // Month and day are zero-padded to two digits, so the third month and ninth day end in
            // '/03/09'.
            Project_Date = now.Year.ToString("0000") + "/" + now.Month.ToString("00") + "/" + now.Day.ToString("00");
            OperatorModePassword = "";
            // Logging
            Settings_Logging_SaveMeasuredData = false;
            Settings_Logging_Mode = eLoggingMode.DISABLED;
            Settings_Logging_RowTemplate = "";
            Settings_Logging_OuputFormat = eLoggingFormat.CSV;
            Settings_Logging_Path = "";
            Settings_Logging_AddUnusedColumns = true;
            Settings_Logging_IncludeTitlesRow = false;
            // Printing
            Settings_Printing_PrinterType = ePrinterType.SYSTEM;
            Settings_Printing_PrinterName = "";
            Settings_Printing_PortBaudrate = 9600;
            Settings_Printing_PortDataBits = 8;
            Settings_Printing_PortParity = eSerialParity.NONE;
            Settings_Printing_PortStopBits = 1;
            Settings_Printing_PortFlowControl = eSerialFlowControl.NONE;
            Settings_Printing_SerialLinesLimit = 5;
            Settings_Printing_GridPrinterName = "";
            Settings_Printing_CompanyLogo = false;
            Settings_Printing_CompanyLogoPath = "";
            // Test
            Settings_Test_CheckLimits = false;
            Settings_Test_EnableSounds = false;
            Settings_Test_Repeat = false;
            Settings_Test_PrintMode = ePrintingMode.DISABLED;
            Settings_Test_SendEmailOnError = false;
            Settings_Test_SendEmailOnEnd = false;
            Settings_Test_EmailAttachCSV = false;
            Settings_Test_ShowSignalLevel = false;
            Settings_Test_ShowRGB = false;
            Settings_Test_ShowHS = true;
            Settings_Test_ShowInt = true;
            Settings_Test_Showxy = true;
            Settings_Test_ShowXYZ = false;
            Settings_Test_Showupvp = false;
            Settings_Test_ShowCCT = false;
            Settings_Test_ShowWL = false;
            Settings_Test_ShowWLPeak = false;
            Settings_Test_ShowAbsInt = false;
            Settings_Test_ShowBin = false;
            Settings_Test_BinFile = "";
            Settings_Test_ResultPass = 0;
            Settings_Test_ResultFail = 0;
            Settings_Test_ResultYield = 0.0f;
            // Email
            Settings_Email_Auth = true;
            Settings_Email_EmailOrig = "";
            Settings_Email_EmailDest = "";
            Settings_Email_Username = "";
            Settings_Email_pass = "";
            Settings_Email_SMTPserver = "";
            Settings_Email_SMTPport = 25;
            // PLAIN is the default authentication setting; a loaded 'SSL=True' or
            // 'SMTPAuthProtocol' entry replaces it.
            Settings_Email_SMTPAuthProtocol = "PLAIN";
            // Tolerances
            Settings_Limits_Tolerance_RGB = 5;
            Settings_Limits_Tolerance_Hue = 3;
            Settings_Limits_Tolerance_Sat = 5;
            Settings_Limits_Tolerance_Int = 10;
            Settings_Limits_Tolerance_xy = 5.0;
            Settings_Limits_Tolerance_XYZ = 10.0;
            Settings_Limits_Tolerance_uvp = 5.0;
            Settings_Limits_Tolerance_CCT = 50;
            Settings_Limits_Tolerance_CCTduv = 5.0;
            Settings_Limits_Tolerance_Wl = 10;
            Settings_Limits_Tolerance_AbsInt = 10.0;
            // Repeat testing
            RepeatTest_n = 1;
            RepeatTest_Delay = 0;
            RepeatTest_AbortOnError = false;
            RepeatTest_UpdateGrid = true;
            // Test logging
            Test_Current_Iteration = 0;
        }
        public static bool Project_Load(IWin32Window owner)
        {
            // Loads project.dat from ProjectPath into the shared settings and appends its devices
            // to ProjectDevices, which is not cleared here. If any legacy .dat file sits beside
            // it, project.dat is read as plain text for name, description and date, and
            // config.dat, limits.dat and toler.dat supply the rest; otherwise the file is
            // decrypted and parsed as [SECTION] blocks closed by [END]. Returns false when AppData
            // is empty, project.dat is missing, or reading or parsing fails.
            string StrReg = "";
            string Command;
            string Value;
            int Section = 0;
            sDevice Device = new sDevice();
            // The presence of any one legacy file switches the whole load, including how
            // project.dat is read, to the legacy path.
            bool isLegacy = File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "toler.dat"))) ||
                            File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "limits.dat"))) ||
                            File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "config.dat")));
            // Defaults for a device header; each [DEVICE] block repeats them before its keys are
            // read.
            Device = new sDevice();
            Device.Limits = new List<sLimit>();
            Device.BusDevices = new List<sDevice>();
            Device.SN = "";
            Device.FwVersion = "";
            Device.HwDescriptor = "";
            Device.AveragingFactor = 1;
            Device.Exposure = 1;
            Device.BaudRate = 57600;
            Device.EORF = "\r\n";
            Device.nFib = 20;
            Device.PortName = "";
            Device.Role = eDeviceRole.PRIMARY;

            if (AppData.Length > 0)
            {
                if (!File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "project.dat"))))
                {
                    return false;
                }
                try
                {
                    if (isLegacy)
                    {
                        using (var sr = new StreamReader(Path.GetFullPath(Path.Combine(ProjectPath, "project.dat"))))
                        {
                            // Legacy project.dat is plain text, read whole and split below.
                            StrReg = sr.ReadToEnd();
                            sr.Close();
                        }
                    }
                    else
                    {
                        // The current format is decrypted in one piece into StrReg.
                        Encryption.BELTALOREncryption encrypt = new Encryption.BELTALOREncryption();
                        if (!encrypt.DecryptFile(ref StrReg, Path.GetFullPath(Path.Combine(ProjectPath, "project.dat"))))
                        {
                            MessageBox.Show(owner, "An error occurred while trying to load the Project.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to load the Project.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }


                try
                {
                    if (isLegacy)
                    {
                        foreach (string data in StrReg.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            StrReg = data.Trim();
                            if (data.Length > 0)
                            {

                                Command = GetParameter(StrReg, 0);
                                Value = GetParameter(StrReg, 1);

                                // Legacy keys are lower-case and exact; lines without '=' give an
                                // empty key and are ignored.
                                if (Command == "prjname")
                                {
                                    Project_Name = Value;
                                }
                                else if (Command == "prjdesc")
                                {
                                    Project_Description = Value;
                                }
                                else if (Command == "prjdate")
                                {
                                    Project_Date = Value;
                                }
                            }
                        }
                        // Without config.dat the legacy path only takes name, description and
                        // date; settings stay as they were, no devices are added, and the load
                        // still succeeds.
                        if (File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "config.dat"))))
                        {
                            // Defaults first, so settings the legacy files lack keep new-project
                            // values.
                            Project_Initialize();
                            if (!Project_Legacy_LoadConfig(owner))
                            {
                                return false;
                            }
                            // Limits need the devices created from config.dat, so they are read
                            // after it; tolerances do not depend on devices.
                            if (File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "limits.dat"))))
                            {
                                if (!Project_Legacy_LoadLimits(owner))
                                {
                                    return false;
                                }
                            }
                            if (File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "toler.dat"))))
                            {
                                if (!Project_Legacy_LoadTolerances(owner))
                                {
                                    return false;
                                }
                            }
                            // Settings not carried by the legacy files are set to fixed values
                            // here, after those files are read, and the pass/fail counters are
                            // cleared.
                            Settings_Logging_RowTemplate = "";
                            Settings_Logging_OuputFormat = eLoggingFormat.CSV;
                            Settings_Logging_AddUnusedColumns = true;
                            Settings_Logging_IncludeTitlesRow = false;
                            Settings_Printing_PrinterName = "";
                            Settings_Printing_PrinterType = ePrinterType.SYSTEM;
                            Settings_Printing_GridPrinterName = "";
                            Settings_Printing_CompanyLogo = false;
                            Settings_Printing_CompanyLogoPath = "";
                            Settings_Test_SendEmailOnError = false;
                            Settings_Test_ResultPass = 0;
                            Settings_Test_ResultFail = 0;
                            Settings_Test_ResultYield = 0;
                        }
                    }
                    else
                    {
                        // Defaults first, so keys missing from the file keep new-project values;
                        // the file then overrides them key by key, and when a key repeats the last
                        // one wins.
                        Project_Initialize();

                        foreach (string data in StrReg.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            StrReg = data.Trim();
                            if (StrReg.Length > 0)
                            {

                                // Section numbers: 1 GENERAL, 2 PRINTING, 3 LOGGING, 4 TEST, 5
                                // EMAIL, 6 TOLERANCES, 7 a DEVICE header, 8 that device's limit
                                // lines. Outside a block, lines other than a known tag are
                                // ignored.
                                if (Section == 0)
                                {
                                    Command = StrReg.ToUpper();

                                    if (Command == "[GENERAL]")
                                    {
                                        Section = 1;
                                    }
                                    else if (Command == "[PRINTING]")
                                    {
                                        Section = 2;
                                    }
                                    else if (Command == "[LOGGING]")
                                    {
                                        Section = 3;
                                    }
                                    else if (Command == "[TEST]")
                                    {
                                        Section = 4;
                                    }
                                    else if (Command == "[EMAIL]")
                                    {
                                        Section = 5;
                                    }
                                    else if (Command == "[TOLERANCES]")
                                    {
                                        Section = 6;
                                    }
                                    else if (Command == "[DEVICE]")
                                    {
                                        Section = 7;
                                        // Each [DEVICE] starts from a fresh struct with new lists,
                                        // so limits and chained devices never carry over between
                                        // blocks.
                                        Device = new sDevice();
                                        Device.Limits = new List<sLimit>();
                                        Device.BusDevices = new List<sDevice>();
                                        Device.SN = "";
                                        Device.FwVersion = "";
                                        Device.HwDescriptor = "";
                                        Device.AveragingFactor = 1;
                                        Device.Exposure = 1;
                                        Device.BaudRate = 57600;
                                        Device.EORF = "\r\n";
                                        Device.nFib = 20;
                                        Device.PortName = "";
                                        Device.isLegend = false;
                                        Device.OpticalAdapterSN = "";
                                        Device.Role = eDeviceRole.PRIMARY;
                                    }
                                }
                                else if (StrReg.ToUpper() == "[END]")
                                {
                                    // A device is stored only when its block ends. PRIMARY devices
                                    // go to the top level, any other role is attached to the
                                    // latest top-level device, so a chained block must come after
                                    // its primary device's block, as Project_Save writes them.
                                    if ((Section == 7) || (Section == 8))
                                    {
                                        if (Device.Role == eDeviceRole.PRIMARY)
                                        {
                                            ProjectDevices.Add(Device);
                                        }
                                        else
                                        {
                                            ProjectDevices[ProjectDevices.Count - 1].BusDevices.Add(Device);
                                        }
                                    }
                                    Section = 0;

                                }
                                else if (Section == 1)
                                {
                                    Command = GetParameter(StrReg, 0);
                                    Value = GetParameter(StrReg, 1);
                                    if (Command == "ProjectName")
                                    {
                                        Project_Name = Value;
                                    }
                                    else if (Command == "ProjectDescription")
                                    {
                                        // Descriptions are stored on one line with newlines
                                        // written as a literal backslash followed by n, which is
                                        // turned back into the platform newline here.
                                        Project_Description = Value.Replace("\\n", Environment.NewLine);
                                    }
                                    else if (Command == "ProjectDate")
                                    {
                                        Project_Date = Value;
                                    }
                                    else if (Command == "OperatorModePassword")
                                    {
                                        OperatorModePassword = Value;
                                    }
                                    else if (Command == "Grid_ColumnsWidth")
                                    {
                                        Settings_Grid_ColumnsWidth = Value;
                                    }
                                    else if (Command == "Grid_FontSize")
                                    {
                                        // A non-numeric font size falls back to 8; the other
                                        // int.TryParse calls below instead leave 0 in the field
                                        // when parsing fails.
                                        if (!int.TryParse(Value, out Settings_Grid_FontSize))
                                        {
                                            Settings_Grid_FontSize = 8;
                                        }
                                    }
                                    else if (Command == "LastPathUsed")
                                    {
                                        LastPathUsed = Value;
                                    }
                                }
                                else if (Section == 2)
                                {
                                    Command = GetParameter(StrReg, 0);
                                    Value = GetParameter(StrReg, 1);
                                    if (Command == "PrinterName")
                                    {
                                        Settings_Printing_PrinterName = Value;
                                    }
                                    else if (Command == "PortBaudrate")
                                    {
                                        // An invalid number leaves 0 here, not the 9600 default.
                                        int.TryParse(Value, out Settings_Printing_PortBaudrate);
                                    }
                                    else if (Command == "PortDataBits")
                                    {
                                        int.TryParse(Value, out Settings_Printing_PortDataBits);
                                    }
                                    else if (Command == "PortParity")
                                    {
                                        // Enum values are stored by name; an unknown name sets the
                                        // zero member, NONE.
                                        Enum.TryParse(Value, out Settings_Printing_PortParity);
                                    }
                                    else if (Command == "PortStopBits")
                                    {
                                        // Stop bits are a float parsed with the current culture,
                                        // the same culture ToString used when saving.
                                        float.TryParse(Value, out Settings_Printing_PortStopBits);
                                    }
                                    else if (Command == "PortFlowControl")
                                    {
                                        Enum.TryParse(Value, out Settings_Printing_PortFlowControl);
                                    }
                                    else if (Command == "SerialLinesLimit")
                                    {
                                        int.TryParse(Value, out Settings_Printing_SerialLinesLimit);
                                    }
                                    else if (Command == "GridPrinterName")
                                    {
                                        Settings_Printing_GridPrinterName = Value;
                                    }
                                    else if (Command == "PrinterType")
                                    {
                                        Enum.TryParse(Value, out Settings_Printing_PrinterType);
                                    }
                                    else if (Command == "CompanyLogo")
                                    {
                                        // bool.TryParse accepts 'True' and 'False' in any letter
                                        // case, matching what bool.ToString wrote; anything else
                                        // gives false.
                                        bool.TryParse(Value, out Settings_Printing_CompanyLogo);
                                    }
                                    else if (Command == "CompanyLogoPath")
                                    {
                                        Settings_Printing_CompanyLogoPath = Value;
                                    }
                                }
                                else if (Section == 3)
                                {
                                    Command = GetParameter(StrReg, 0);
                                    Value = GetParameter(StrReg, 1);
                                    if (Command == "Mode")
                                    {
                                        Enum.TryParse(Value, out Settings_Logging_Mode);
                                    }
                                    else if (Command == "Path")
                                    {
                                        // Both slash kinds are mapped to the current platform's
                                        // separator, so a path saved on one platform opens on the
                                        // other: 'logs\run.csv' becomes 'logs/run.csv' off
                                        // Windows.
                                        Settings_Logging_Path = Value.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
                                    }
                                    else if (Command == "RowTemplate")
                                    {
                                        Settings_Logging_RowTemplate = Value;
                                    }
                                    else if (Command == "OuputFormat")
                                    {
                                        // The key must match Project_Save's spelling exactly for
                                        // the format to load.
                                        Enum.TryParse(Value, out Settings_Logging_OuputFormat);
                                    }
                                    else if (Command == "SaveMeasuredData")
                                    {
                                        bool.TryParse(Value, out Settings_Logging_SaveMeasuredData);
                                    }
                                    else if (Command == "IncludeTitlesRow")
                                    {
                                        bool.TryParse(Value, out Settings_Logging_IncludeTitlesRow);
                                    }
                                    else if (Command == "AddUnusedColumns")
                                    {
                                        bool.TryParse(Value, out Settings_Logging_AddUnusedColumns);
                                    }
                                }
                                else if (Section == 4)
                                {
                                    Command = GetParameter(StrReg, 0);
                                    Value = GetParameter(StrReg, 1);
                                    if (Command == "CheckLimits")
                                    {
                                        bool.TryParse(Value, out Settings_Test_CheckLimits);
                                    }
                                    else if (Command == "EnableSounds")
                                    {
                                        bool.TryParse(Value, out Settings_Test_EnableSounds);
                                    }
                                    else if (Command == "PrintTestMode")
                                    {
                                        Enum.TryParse(Value, out Settings_Test_PrintMode);
                                    }
                                    else if (Command == "Repeat")
                                    {
                                        bool.TryParse(Value, out Settings_Test_Repeat);
                                    }
                                    else if (Command == "SendEmailOnError")
                                    {
                                        bool.TryParse(Value, out Settings_Test_SendEmailOnError);
                                    }
                                    else if (Command == "SendEmailOnEnd")
                                    {
                                        bool.TryParse(Value, out Settings_Test_SendEmailOnEnd);
                                    }
                                    else if (Command == "ShowSignalLevel")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowSignalLevel);
                                    }
                                    else if (Command == "ShowRGB")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowRGB);
                                    }
                                    else if (Command == "ShowHS")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowHS);
                                    }
                                    else if (Command == "ShowInt")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowInt);
                                    }
                                    else if (Command == "Showxy")
                                    {
                                        bool.TryParse(Value, out Settings_Test_Showxy);
                                    }
                                    else if (Command == "ShowXYZ")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowXYZ);
                                    }
                                    else if (Command == "Showupv")
                                    {
                                        // The 'Showupv' key fills the u'v' show flag; Project_Save
                                        // writes the same key.
                                        bool.TryParse(Value, out Settings_Test_Showupvp);
                                    }
                                    else if (Command == "ShowCCT")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowCCT);
                                    }
                                    else if (Command == "ShowWL")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowWL);
                                    }
                                    else if (Command == "ShowWLPeak")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowWLPeak);
                                    }
                                    else if (Command == "ShowAbsInt")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowAbsInt);
                                    }
                                    else if (Command == "ShowBin")
                                    {
                                        bool.TryParse(Value, out Settings_Test_ShowBin);
                                    }
                                    else if (Command == "BinFile")
                                    {
                                        // The bin file name is trimmed; other values are already
                                        // trimmed by GetParameter.
                                        Settings_Test_BinFile = Value.Trim();
                                    }
                                    else if (Command == "ResultPass")
                                    {
                                        int.TryParse(Value, out Settings_Test_ResultPass);
                                    }
                                    else if (Command == "ResultFail")
                                    {
                                        int.TryParse(Value, out Settings_Test_ResultFail);
                                    }
                                    else if (Command == "ResultYield")
                                    {
                                        // Yield is saved with the pattern 000.0, so 97.5 is stored
                                        // as 097.5, which float.TryParse reads back under the same
                                        // culture.
                                        float.TryParse(Value, out Settings_Test_ResultYield);
                                    }
                                }
                                else if (Section == 5)
                                {
                                    Command = GetParameter(StrReg, 0);
                                    Value = GetParameter(StrReg, 1);
                                    if (Command == "EmailDest")
                                    {
                                        Settings_Email_EmailDest = Value;
                                    }
                                    else if (Command == "EmailOrig")
                                    {
                                        Settings_Email_EmailOrig = Value;
                                    }
                                    else if (Command == "Server")
                                    {
                                        Settings_Email_SMTPserver = Value;
                                    }
                                    else if (Command == "Port")
                                    {
                                        int.TryParse(Value, out Settings_Email_SMTPport);
                                    }
                                    else if (Command == "Auth")
                                    {
                                        bool.TryParse(Value, out Settings_Email_Auth);
                                    }
                                    else if (Command == "Username")
                                    {
                                        Settings_Email_Username = Value;
                                    }
                                    else if (Command == "Pass")
                                    {
                                        Settings_Email_pass = Value;
                                    }
                                    else if (Command == "SSL")
                                    {
                                        // A true SSL flag sets the authentication protocol to
                                        // 'SSL'; false leaves it unchanged, and a later
                                        // SMTPAuthProtocol key overrides either way.
                                        bool isSSL = false;
                                        bool.TryParse(Value, out isSSL);
                                        if (isSSL)
                                        {
                                            Settings_Email_SMTPAuthProtocol = "SSL";
                                        }
                                    }
                                    else if (Command == "SMTPAuthProtocol")
                                    {
                                        Settings_Email_SMTPAuthProtocol = Value;
                                    }
                                }
                                else if (Section == 6)
                                {
                                    Command = GetParameter(StrReg, 0);
                                    Value = GetParameter(StrReg, 1);
                                    if (Command == "Tolerance_RGB")
                                    {
                                        int.TryParse(Value, out Settings_Limits_Tolerance_RGB);
                                    }
                                    else if (Command == "Tolerance_Hue")
                                    {
                                        int.TryParse(Value, out Settings_Limits_Tolerance_Hue);
                                    }
                                    else if (Command == "Tolerance_Sat")
                                    {
                                        int.TryParse(Value, out Settings_Limits_Tolerance_Sat);
                                    }
                                    else if (Command == "Tolerance_Int")
                                    {
                                        int.TryParse(Value, out Settings_Limits_Tolerance_Int);
                                    }
                                    else if (Command == "Tolerance_xy")
                                    {
                                        // Decimal tolerances are passed through FormatDecimal
                                        // before parsing; integer ones are not.
                                        double.TryParse(FormatDecimal(Value), out Settings_Limits_Tolerance_xy);
                                    }
                                    else if (Command == "Tolerance_XYZ")
                                    {
                                        double.TryParse(FormatDecimal(Value), out Settings_Limits_Tolerance_XYZ);
                                    }
                                    else if (Command == "Tolerance_uvp")
                                    {
                                        double.TryParse(FormatDecimal(Value), out Settings_Limits_Tolerance_uvp);
                                    }
                                    else if (Command == "Tolerance_CCT")
                                    {
                                        int.TryParse(Value, out Settings_Limits_Tolerance_CCT);
                                    }
                                    else if (Command == "Tolerance_CCTduv")
                                    {
                                        double.TryParse(FormatDecimal(Value), out Settings_Limits_Tolerance_CCTduv);
                                    }
                                    else if (Command == "Tolerance_Wl")
                                    {
                                        int.TryParse(Value, out Settings_Limits_Tolerance_Wl);
                                    }
                                    else if (Command == "Tolerance_AbsInt")
                                    {
                                        double.TryParse(FormatDecimal(Value), out Settings_Limits_Tolerance_AbsInt);
                                    }
                                }
                                else if (Section == 7)
                                {
                                    Command = GetParameter(StrReg, 0);
                                    Value = GetParameter(StrReg, 1);
                                    if (Command == "SN")
                                    {
                                        Device.SN = Value;
                                    }
                                    else if (Command == "HwDescriptor")
                                    {
                                        Device.HwDescriptor = Value;
                                        // The type is derived from the descriptor at once, so it
                                        // always reflects the last descriptor key in the block.
                                        Device.Type = GetDeviceType(Device.HwDescriptor);
                                    }
                                    else if (Command == "FwVersion")
                                    {
                                        Device.FwVersion = Value;
                                    }
                                    else if (Command == "nFib")
                                    {
                                        // Devices without an nFib key keep the 20 set in the
                                        // header defaults.
                                        int.TryParse(Value, out Device.nFib);
                                    }
                                    else if (Command == "isLegend")
                                    {
                                        bool.TryParse(Value, out Device.isLegend);
                                    }
                                    else if (Command == "PortName")
                                    {
                                        Device.PortName = Value;
                                    }
                                    else if (Command == "BaudRate")
                                    {
                                        int.TryParse(Value, out Device.BaudRate);
                                    }
                                    else if (Command == "Exposure")
                                    {
                                        int.TryParse(Value, out Device.Exposure);
                                    }
                                    else if (Command == "AveragingFactor")
                                    {
                                        int.TryParse(Value, out Device.AveragingFactor);
                                    }
                                    else if (Command == "EORF")
                                    {
                                        // Reverses ProjectSave_Device's tokens: [CR], [LF] and
                                        // [EOT] become their control characters, so
                                        // '[CR][LF][EOT]' restores CR LF EOT.
                                        Device.EORF = Value.Replace("[CR]", "\r").Replace("[LF]", "\n").Replace("[EOT]", "\u0004");
                                    }
                                    else if (Command == "Role")
                                    {
                                        // An unknown role name becomes PRIMARY, the zero member,
                                        // which puts the device at top level.
                                        Enum.TryParse(Value, out Device.Role);
                                    }
                                    else if (Command == "Limits")
                                    {
                                        // The count after 'Limits=' is not read; every following
                                        // line up to [END] becomes one limit.
                                        Section = 8;
                                    }
                                }
                                else if (Section == 8)
                                {
                                    // Each line starts from an empty limit, so a field missing
                                    // from the line stays 0, false or null; X, Y and Z are
                                    // explicitly cleared and disabled, the mask defaults to ALL
                                    // and Bin to empty.
                                    sLimit LoadedLimit = new sLimit();
                                    LoadedLimit.Board = 0;
                                    LoadedLimit.Enabled_Mask = eDataType.ALL;
                                    LoadedLimit.X.Low = 0; LoadedLimit.X.High = 0; LoadedLimit.X.Enabled = false;
                                    LoadedLimit.Y.Low = 0; LoadedLimit.Y.High = 0; LoadedLimit.Y.Enabled = false;
                                    LoadedLimit.Z.Low = 0; LoadedLimit.Z.High = 0; LoadedLimit.Z.Enabled = false;
                                    LoadedLimit.Bin = "";
                                    // Each match is a key made of letters, underscores or hyphens,
                                    // '=', then either a double-quoted string that may hold
                                    // backslash escapes or everything up to the next ';'. A name
                                    // such as "A;B" is matched whole, so a ';' inside quotes does
                                    // not split the line.
                                    foreach (Match match in Regex.Matches(StrReg, "[a-zA-Z_-]+=(\"([^\"\\\\]|\\\\.)*\"|[^;]*)"))
                                    {
                                        // Group 0 is the whole match; the first '=' splits key
                                        // from value, so '=' inside a quoted name stays in the
                                        // value.
                                        int Idx = match.Groups[0].Value.IndexOf('=');
                                        string Param = match.Groups[0].Value.Substring(0, Idx);
                                        string Val = match.Groups[0].Value.Substring(Idx + 1);
                                        if (Param == "Enabled")
                                        {
                                            bool.TryParse(Val, out LoadedLimit.Enabled);
                                        }
                                        else if (Param == "IsPWM")
                                        {
                                            bool.TryParse(Val, out LoadedLimit.isPWM);
                                        }
                                        else if (Param == "EnableMask")
                                        {
                                            int IntParam = 0;
                                            int.TryParse(Val, out IntParam);
                                            // The mask is cast from the stored integer without
                                            // checking its bits.
                                            LoadedLimit.Enabled_Mask = (eDataType)IntParam;
                                        }
                                        else if (Param == "CaptureRange")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Capture_Range);
                                        }
                                        else if (Param == "CapturePWMframes")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Capture_PWMframes);
                                        }
                                        else if (Param == "Name")
                                        {
                                            // Strips the surrounding quotes and turns
                                            // backslash-quote back into a quote, so the stored
                                            // text "A\"B" becomes A"B.
                                            LoadedLimit.Name = Val.Substring(1, Val.Length - 2).Replace("\\\"", "\"");
                                        }
                                        else if (Param == "Board")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Board);
                                        }
                                        else if (Param == "RedLow")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Red.Low);
                                        }
                                        else if (Param == "RedHigh")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Red.High);
                                        }
                                        else if (Param == "GreenLow")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Green.Low);
                                        }
                                        else if (Param == "GreenHigh")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Green.High);
                                        }
                                        else if (Param == "BlueLow")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Blue.Low);
                                        }
                                        else if (Param == "BlueHigh")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Blue.High);
                                        }
                                        else if (Param == "HueLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.Hue.Low);
                                        }
                                        else if (Param == "HueHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.Hue.High);
                                        }
                                        else if (Param == "SaturationLow")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Saturation.Low);
                                        }
                                        else if (Param == "SaturationHigh")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Saturation.High);
                                        }
                                        else if (Param == "IntensityLow")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Intensity.Low);
                                        }
                                        else if (Param == "IntensityHigh")
                                        {
                                            int.TryParse(Val, out LoadedLimit.Intensity.High);
                                        }
                                        else if (Param == "xLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.x.Low);
                                        }
                                        else if (Param == "xHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.x.High);
                                        }
                                        else if (Param == "yLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.y.Low);
                                        }
                                        else if (Param == "yHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.y.High);
                                        }
                                        else if (Param == "XLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.X.Low);
                                        }
                                        else if (Param == "XHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.X.High);
                                        }
                                        else if (Param == "YLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.Y.Low);
                                        }
                                        else if (Param == "YHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.Y.High);
                                        }
                                        else if (Param == "ZLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.Z.Low);
                                        }
                                        else if (Param == "ZHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.Z.High);
                                        }
                                        else if (Param == "upLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.up.Low);
                                        }
                                        else if (Param == "upHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.up.High);
                                        }
                                        else if (Param == "vpLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.vp.Low);
                                        }
                                        else if (Param == "vpHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.vp.High);
                                        }
                                        else if (Param == "CCTLow")
                                        {
                                            int.TryParse(Val, out LoadedLimit.CCT.Low);
                                        }
                                        else if (Param == "CCTHigh")
                                        {
                                            int.TryParse(Val, out LoadedLimit.CCT.High);
                                        }
                                        else if (Param == "CCTdeltauvpLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.CCTduv.Low);
                                        }
                                        else if (Param == "CCTdeltauvpHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.CCTduv.High);
                                        }
                                        else if (Param == "WavelengthLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.Wavelength.Low);
                                        }
                                        else if (Param == "WavelengthHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.Wavelength.High);
                                        }
                                        else if (Param == "WavelengthPeakLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.WavelengthPeak.Low);
                                        }
                                        else if (Param == "WavelengthPeakHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.WavelengthPeak.High);
                                        }
                                        else if (Param == "AbsIntLow")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.AbsInt.Low);
                                        }
                                        else if (Param == "AbsIntHigh")
                                        {
                                            double.TryParse(FormatDecimal(Val), out LoadedLimit.AbsInt.High);
                                        }
                                        else if (Param == "Exposure")
                                        {
                                            int.TryParse(FormatDecimal(Val), out LoadedLimit.Exposure);
                                        }
                                        else if (Param == "Bin")
                                        {
                                            LoadedLimit.Bin = Val;
                                        }
                                    }
                                    // Limits are appended in line order, so the nth limit line
                                    // belongs to fiber n.
                                    Device.Limits.Add(LoadedLimit);
                                }
                            }
                        }
                    }
                    return true;
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to load the Project file." + Environment.NewLine + "Please, check that the file is not being used.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return false;
        }
        public static sDevice GetDeviceBySN(string SN)
        {
            // Searches each top-level device, then its chained devices, before moving on; the
            // first serial match wins. The result is a copy, so changes must go back through
            // SetDeviceBySN. When nothing matches, the returned default struct has null SN, EORF
            // and lists.
            for (int i = 0; i < ProjectDevices.Count; i++)
            {
                if (ProjectDevices[i].SN == SN)
                {
                    return ProjectDevices[i];
                }
                for (int j = 0; j < ProjectDevices[i].BusDevices.Count; j++)
                {
                    if (ProjectDevices[i].BusDevices[j].SN == SN)
                    {
                        return ProjectDevices[i].BusDevices[j];
                    }
                }
            }
            return new sDevice();
        }
        public static string GetEORFBySN(string SN)
        {
            // Same search order as GetDeviceBySN; an unknown serial gets CR LF, the same default a
            // new device uses.
            for (int i = 0; i < ProjectDevices.Count; i++)
            {
                if (ProjectDevices[i].SN == SN)
                {
                    return ProjectDevices[i].EORF;
                }
                for (int j = 0; j < ProjectDevices[i].BusDevices.Count; j++)
                {
                    if (ProjectDevices[i].BusDevices[j].SN == SN)
                    {
                        return ProjectDevices[i].BusDevices[j].EORF;
                    }
                }
            }
            return "\r\n";
        }
        public static bool GetDeviceIndexBySN(string SN, ref int ParentIndex, ref int ChildIndex)
        {
            // Both indexes start at -1. A top-level match sets only ParentIndex, so ChildIndex -1
            // means the parent itself; a chained match sets both.
            ParentIndex = -1;
            ChildIndex = -1;
            for (int i = 0; i < ProjectDevices.Count; i++)
            {
                if (ProjectDevices[i].SN == SN)
                {
                    ParentIndex = i;
                    return true;
                }
                for (int j = 0; j < ProjectDevices[i].BusDevices.Count; j++)
                {
                    if (ProjectDevices[i].BusDevices[j].SN == SN)
                    {
                        ParentIndex = i;
                        ChildIndex = j;
                        return true;
                    }
                }
            }
            return false;
        }
        public static void SetDeviceBySN(string SN, sDevice Device)
        {
            // Replaces the whole struct at the first matching position, in GetDeviceBySN's search
            // order; an unknown serial changes nothing. The stored device takes the lists of the
            // struct passed in, so its limits and chained devices are replaced too.
            for (int i = 0; i < ProjectDevices.Count; i++)
            {
                if (ProjectDevices[i].SN == SN)
                {
                    ProjectDevices[i] = Device;
                    return;
                }
                for (int j = 0; j < ProjectDevices[i].BusDevices.Count; j++)
                {
                    if (ProjectDevices[i].BusDevices[j].SN == SN)
                    {
                        ProjectDevices[i].BusDevices[j] = Device;
                        return;
                    }
                }
            }
        }
        public static bool Project_GetNameAndDescription(IWin32Window owner, string pPath, ref string pName, ref string pDescription)
        {
            // Reads only the project name and description from another project folder without
            // changing any shared setting. It uses the same legacy detection and decryption as
            // Project_Load, and absent keys leave the ref arguments as passed in. Returns false
            // when AppData is empty, project.dat is missing, or reading fails.
            string StrReg = "";
            string Command;
            string Value;
            int Section = 0;
            bool isLegacy = File.Exists(Path.GetFullPath(Path.Combine(pPath, "toler.dat"))) ||
                            File.Exists(Path.GetFullPath(Path.Combine(pPath, "limits.dat"))) ||
                            File.Exists(Path.GetFullPath(Path.Combine(pPath, "config.dat")));

            if (AppData.Length > 0)
            {
                if (!File.Exists(Path.GetFullPath(Path.Combine(pPath, "project.dat"))))
                {
                    return false;
                }
                try
                {
                    if (isLegacy)
                    {
                        using (var sr = new StreamReader(Path.GetFullPath(Path.Combine(pPath, "project.dat"))))
                        {
                            StrReg = sr.ReadToEnd();
                            sr.Close();
                        }
                    }
                    else
                    {
                        Encryption.BELTALOREncryption encrypt = new Encryption.BELTALOREncryption();
                        if (!encrypt.DecryptFile(ref StrReg, Path.GetFullPath(Path.Combine(pPath, "project.dat"))))
                        {
                            MessageBox.Show(owner, "An error occurred while trying to load the Project.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to load the Project.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }


                try
                {
                    if (isLegacy)
                    {
                        foreach (string data in StrReg.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            StrReg = data.Trim();
                            if (StrReg.Length > 0)
                            {

                                Command = GetParameter(StrReg, 0);
                                Value = GetParameter(StrReg, 1);

                                if (Command == "prjname")
                                {
                                    pName = Value;
                                }
                                else if (Command == "prjdesc")
                                {
                                    pDescription = Value;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (string data in StrReg.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            StrReg = data.Trim();
                            if (StrReg.Length > 0)
                            {
                                if (Section == 0)
                                {
                                    Command = StrReg.ToUpper();
                                    // Only the [GENERAL] block is examined; lines of every other
                                    // block are ignored.
                                    if (Command == "[GENERAL]")
                                    {
                                        Section = 1;
                                    }
                                }
                                else if (StrReg.ToUpper() == "[END]")
                                {
                                    Section = 0;
                                }
                                else if (Section == 1)
                                {
                                    Command = GetParameter(StrReg, 0);
                                    Value = GetParameter(StrReg, 1);
                                    if (Command == "ProjectName")
                                    {
                                        pName = Value;
                                    }
                                    else if (Command == "ProjectDescription")
                                    {
                                        pDescription = Value.Replace("\\n", Environment.NewLine);
                                    }
                                }
                            }
                        }
                    }
                    return true;
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to load the Project file." + Environment.NewLine + "Please, check that the file is not being used.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return false;
        }
        public static bool Project_Save(IWin32Window owner)
        {
            // Writes the shared settings and all devices as [SECTION] blocks into a StringWriter,
            // encrypts the text into ProjectPath/project.dat, creating the folder if needed, and
            // then deletes any legacy toler.dat, limits.dat and config.dat so the next load takes
            // the current-format path. Numbers use the current culture's ToString, matching the
            // culture-dependent parsing in Project_Load. Returns false when AppData is empty or
            // any step fails.
            StringWriter Buffer = new StringWriter();

            if (AppData.Length > 0)
            {
                try
                {
                    Buffer.WriteLine("[GENERAL]");
                    Buffer.WriteLine("ProjectName=" + Project_Name.ToString());
                    // Carriage returns are dropped and line feeds written as a literal backslash
                    // followed by n, keeping the description on one line; Project_Load reverses
                    // this.
                    Buffer.WriteLine("ProjectDescription=" + Project_Description.Replace("\r", "").Replace("\n", "\\n").ToString());
                    Buffer.WriteLine("ProjectDate=" + Project_Date.ToString());
                    Buffer.WriteLine("OperatorModePassword=" + OperatorModePassword.ToString());
                    Buffer.WriteLine("Grid_ColumnsWidth=" + Settings_Grid_ColumnsWidth.ToString());
                    Buffer.WriteLine("Grid_FontSize=" + Settings_Grid_FontSize.ToString());
                    Buffer.WriteLine("LastPathUsed=" + LastPathUsed.ToString());
                    Buffer.WriteLine("[END]");
                    Buffer.WriteLine("[PRINTING]");
                    Buffer.WriteLine("PrinterName=" + Settings_Printing_PrinterName.ToString());
                    Buffer.WriteLine("PortBaudrate=" + Settings_Printing_PortBaudrate.ToString());
                    Buffer.WriteLine("PortDataBits=" + Settings_Printing_PortDataBits.ToString());
                    Buffer.WriteLine("PortParity=" + Settings_Printing_PortParity.ToString());
                    Buffer.WriteLine("PortStopBits=" + Settings_Printing_PortStopBits.ToString());
                    Buffer.WriteLine("PortFlowControl=" + Settings_Printing_PortFlowControl.ToString());
                    Buffer.WriteLine("SerialLinesLimit=" + Settings_Printing_SerialLinesLimit.ToString());
                    Buffer.WriteLine("GridPrinterName=" + Settings_Printing_GridPrinterName.ToString());
                    Buffer.WriteLine("PrinterType=" + Settings_Printing_PrinterType.ToString());
                    Buffer.WriteLine("CompanyLogo=" + Settings_Printing_CompanyLogo.ToString());
                    Buffer.WriteLine("CompanyLogoPath=" + Settings_Printing_CompanyLogoPath);
                    Buffer.WriteLine("[END]");
                    Buffer.WriteLine("[LOGGING]");
                    Buffer.WriteLine("Mode=" + Settings_Logging_Mode.ToString());
                    Buffer.WriteLine("Path=" + Settings_Logging_Path.ToString());
                    // Settings_Logging_RowTemplate has no initializer, so Project_Initialize or a
                    // load must have run before saving, or ToString fails and the save reports an
                    // error.
                    Buffer.WriteLine("RowTemplate=" + Settings_Logging_RowTemplate.ToString());
                    Buffer.WriteLine("OuputFormat=" + Settings_Logging_OuputFormat.ToString());
                    Buffer.WriteLine("SaveMeasuredData=" + Settings_Logging_SaveMeasuredData.ToString());
                    Buffer.WriteLine("IncludeTitlesRow=" + Settings_Logging_IncludeTitlesRow.ToString());
                    Buffer.WriteLine("AddUnusedColumns=" + Settings_Logging_AddUnusedColumns.ToString());
                    Buffer.WriteLine("[END]");
                    Buffer.WriteLine("[TEST]");
                    Buffer.WriteLine("CheckLimits=" + Settings_Test_CheckLimits.ToString());
                    Buffer.WriteLine("EnableSounds=" + Settings_Test_EnableSounds.ToString());
                    Buffer.WriteLine("PrintTestMode=" + Settings_Test_PrintMode.ToString());
                    Buffer.WriteLine("Repeat=" + Settings_Test_Repeat.ToString());
                    Buffer.WriteLine("SendEmailOnError=" + Settings_Test_SendEmailOnError.ToString());
                    Buffer.WriteLine("SendEmailOnEnd=" + Settings_Test_SendEmailOnEnd.ToString());
                    Buffer.WriteLine("ShowSignalLevel=" + Settings_Test_ShowSignalLevel.ToString());
                    Buffer.WriteLine("ShowRGB=" + Settings_Test_ShowRGB.ToString());
                    Buffer.WriteLine("ShowHS=" + Settings_Test_ShowHS.ToString());
                    Buffer.WriteLine("ShowInt=" + Settings_Test_ShowInt.ToString());
                    Buffer.WriteLine("Showxy=" + Settings_Test_Showxy.ToString());
                    Buffer.WriteLine("ShowXYZ=" + Settings_Test_ShowXYZ.ToString());
                    Buffer.WriteLine("Showupv=" + Settings_Test_Showupvp.ToString());
                    Buffer.WriteLine("ShowCCT=" + Settings_Test_ShowCCT.ToString());
                    Buffer.WriteLine("ShowWL=" + Settings_Test_ShowWL.ToString());
                    Buffer.WriteLine("ShowWLPeak=" + Settings_Test_ShowWLPeak.ToString());
                    Buffer.WriteLine("ShowAbsInt=" + Settings_Test_ShowAbsInt.ToString());
                    Buffer.WriteLine("ShowBin=" + Settings_Test_ShowBin.ToString());
                    Buffer.WriteLine("BinFile=" + Settings_Test_BinFile);
                    Buffer.WriteLine("ResultPass=" + Settings_Test_ResultPass);
                    Buffer.WriteLine("ResultFail=" + Settings_Test_ResultFail);
                    // Three integer digits and one decimal: 97.5 is written as 097.5.
                    Buffer.WriteLine("ResultYield=" + Settings_Test_ResultYield.ToString("000.0"));
                    Buffer.WriteLine("[END]");
                    Buffer.WriteLine("[EMAIL]");
                    Buffer.WriteLine("EmailDest=" + Settings_Email_EmailDest.ToString());
                    Buffer.WriteLine("EmailOrig=" + Settings_Email_EmailOrig.ToString());
                    Buffer.WriteLine("Server=" + Settings_Email_SMTPserver.ToString());
                    Buffer.WriteLine("Port=" + Settings_Email_SMTPport.ToString());
                    Buffer.WriteLine("Auth=" + Settings_Email_Auth.ToString());
                    Buffer.WriteLine("Username=" + Settings_Email_Username.ToString());
                    Buffer.WriteLine("Pass=" + Settings_Email_pass.ToString());
                    Buffer.WriteLine("SMTPAuthProtocol=" + Settings_Email_SMTPAuthProtocol.ToString());
                    Buffer.WriteLine("[END]");
                    Buffer.WriteLine("[TOLERANCES]");
                    Buffer.WriteLine("Tolerance_RGB=" + Settings_Limits_Tolerance_RGB.ToString());
                    Buffer.WriteLine("Tolerance_Hue=" + Settings_Limits_Tolerance_Hue.ToString());
                    Buffer.WriteLine("Tolerance_Sat=" + Settings_Limits_Tolerance_Sat.ToString());
                    Buffer.WriteLine("Tolerance_Int=" + Settings_Limits_Tolerance_Int.ToString());
                    Buffer.WriteLine("Tolerance_xy=" + Settings_Limits_Tolerance_xy.ToString());
                    Buffer.WriteLine("Tolerance_XYZ=" + Settings_Limits_Tolerance_XYZ.ToString());
                    Buffer.WriteLine("Tolerance_uvp=" + Settings_Limits_Tolerance_uvp.ToString());
                    Buffer.WriteLine("Tolerance_CCT=" + Settings_Limits_Tolerance_CCT.ToString());
                    Buffer.WriteLine("Tolerance_CCTduv=" + Settings_Limits_Tolerance_CCTduv.ToString());
                    Buffer.WriteLine("Tolerance_Wl=" + Settings_Limits_Tolerance_Wl.ToString());
                    Buffer.WriteLine("Tolerance_AbsInt=" + Settings_Limits_Tolerance_AbsInt.ToString());
                    Buffer.WriteLine("[END]");
                    // Each chained device is written right after its primary device; Project_Load
                    // relies on that order to attach non-primary devices to the latest primary
                    // one.
                    for (int i = 0; i < ProjectDevices.Count; i++)
                    {
                        ProjectSave_Device(owner, ref Buffer, ProjectDevices[i]);
                        for (int j = 0; j < ProjectDevices[i].BusDevices.Count; j++)
                        {
                            ProjectSave_Device(owner, ref Buffer, ProjectDevices[i].BusDevices[j]);
                        }
                    }

                    Buffer.Close();

                    // The project folder is created only when missing, with its own message on
                    // failure.
                    if(!Directory.Exists(ProjectPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(ProjectPath);
                        }
                        catch
                        {
                            MessageBox.Show(owner, "Unable to create project folder <" + ProjectPath + ">" + Environment.NewLine + "Please, ensure that the main folder is not blocked by any other software and is not writing protected.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    try
                    {
                        Encryption.BELTALOREncryption encrypt = new Encryption.BELTALOREncryption();
                        string txt = Buffer.ToString();

                        // project.dat is written before the legacy files are removed, so an
                        // exception here leaves the legacy files in place.
                        encrypt.EncryptFile(ref txt, Path.GetFullPath(Path.Combine(ProjectPath, "project.dat")));

                        // Removing the legacy files is what switches later loads to the encrypted
                        // format.
                        if (File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "toler.dat"))))
                        {
                            File.Delete(Path.GetFullPath(Path.Combine(ProjectPath, "toler.dat")));
                        }
                        if (File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "limits.dat"))))
                        {
                            File.Delete(Path.GetFullPath(Path.Combine(ProjectPath, "limits.dat")));
                        }
                        if (File.Exists(Path.GetFullPath(Path.Combine(ProjectPath, "config.dat"))))
                        {
                            File.Delete(Path.GetFullPath(Path.Combine(ProjectPath, "config.dat")));
                        }
                    }
                    catch
                    {
                        MessageBox.Show(owner, "An error occurred while trying to save the Project Settings.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    return true;
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to save the Project Settings.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return false;

        }
        private static void ProjectSave_Device(IWin32Window owner, ref StringWriter buffer, sDevice Device)
        {
            // Writes one [DEVICE] block: header keys, then 'Limits=' with the count, then one
            // ';'-terminated key=value line per limit, then [END]. The key names here must match
            // the ones parsed in Project_Load's device and limit sections.
            buffer.WriteLine("[DEVICE]");
            buffer.WriteLine("SN=" + Device.SN);
            buffer.WriteLine("HwDescriptor=" + Device.HwDescriptor);
            buffer.WriteLine("FwVersion=" + Device.FwVersion);
            buffer.WriteLine("nFib=" + Device.nFib.ToString());
            buffer.WriteLine("isLegend=" + Device.isLegend.ToString());
            buffer.WriteLine("PortName=" + Device.PortName);
            buffer.WriteLine("BaudRate=" + Device.BaudRate.ToString());
            buffer.WriteLine("Exposure=" + Device.Exposure.ToString());
            buffer.WriteLine("AveragingFactor=" + Device.AveragingFactor.ToString());
            // Control characters in the terminator are written as [CR], [LF] and [EOT] so the
            // value stays on one line.
            buffer.WriteLine("EORF=" + Device.EORF.Replace("\r", "[CR]").Replace("\n", "[LF]").Replace("\u0004", "[EOT]"));
            buffer.WriteLine("Role=" + Device.Role.ToString());
            buffer.WriteLine("Limits=" + Device.Limits.Count().ToString());
            for (int j = 0; j < Device.Limits.Count; j++)
            {
                // Each limit is a single line ended by an explicit CR LF; Project_Load splits on
                // both characters, so this loads on any platform.
                buffer.Write("Enabled=" + Device.Limits[j].Enabled.ToString() + ";");
                buffer.Write("EnableMask=" + ((int)Device.Limits[j].Enabled_Mask).ToString() + ";");
                buffer.Write("IsPWM=" + (Device.Limits[j].isPWM).ToString() + ";");
                buffer.Write("CaptureRange=" + (Device.Limits[j].Capture_Range).ToString() + ";");
                buffer.Write("CapturePWMframes=" + (Device.Limits[j].Capture_PWMframes).ToString() + ";");
                // Quotes in the name are escaped with a backslash so the name can contain ';' and
                // quotes and still be matched as one value on load.
                buffer.Write("Name=\"" + Device.Limits[j].Name.Replace("\"", "\\\"") + "\";");
                buffer.Write("Board=" + Device.Limits[j].Board.ToString() + ";");
                buffer.Write("RedLow=" + Device.Limits[j].Red.Low.ToString() + ";");
                buffer.Write("RedHigh=" + Device.Limits[j].Red.High.ToString() + ";");
                buffer.Write("GreenLow=" + Device.Limits[j].Green.Low.ToString() + ";");
                buffer.Write("GreenHigh=" + Device.Limits[j].Green.High.ToString() + ";");
                buffer.Write("BlueLow=" + Device.Limits[j].Blue.Low.ToString() + ";");
                buffer.Write("BlueHigh=" + Device.Limits[j].Blue.High.ToString() + ";");
                buffer.Write("HueLow=" + Device.Limits[j].Hue.Low.ToString() + ";");
                buffer.Write("HueHigh=" + Device.Limits[j].Hue.High.ToString() + ";");
                buffer.Write("SaturationLow=" + Device.Limits[j].Saturation.Low.ToString() + ";");
                buffer.Write("SaturationHigh=" + Device.Limits[j].Saturation.High.ToString() + ";");
                buffer.Write("IntensityLow=" + Device.Limits[j].Intensity.Low.ToString() + ";");
                buffer.Write("IntensityHigh=" + Device.Limits[j].Intensity.High.ToString() + ";");
                buffer.Write("xLow=" + Device.Limits[j].x.Low.ToString() + ";");
                buffer.Write("xHigh=" + Device.Limits[j].x.High.ToString() + ";");
                buffer.Write("yLow=" + Device.Limits[j].y.Low.ToString() + ";");
                buffer.Write("yHigh=" + Device.Limits[j].y.High.ToString() + ";");
                buffer.Write("XLow=" + Device.Limits[j].X.Low.ToString() + ";");
                buffer.Write("XHigh=" + Device.Limits[j].X.High.ToString() + ";");
                buffer.Write("YLow=" + Device.Limits[j].Y.Low.ToString() + ";");
                buffer.Write("YHigh=" + Device.Limits[j].Y.High.ToString() + ";");
                buffer.Write("ZLow=" + Device.Limits[j].Z.Low.ToString() + ";");
                buffer.Write("ZHigh=" + Device.Limits[j].Z.High.ToString() + ";");
                buffer.Write("upLow=" + Device.Limits[j].up.Low.ToString() + ";");
                buffer.Write("upHigh=" + Device.Limits[j].up.High.ToString() + ";");
                buffer.Write("vpLow=" + Device.Limits[j].vp.Low.ToString() + ";");
                buffer.Write("vpHigh=" + Device.Limits[j].vp.High.ToString() + ";");
                buffer.Write("CCTLow=" + Device.Limits[j].CCT.Low.ToString() + ";");
                buffer.Write("CCTHigh=" + Device.Limits[j].CCT.High.ToString() + ";");
                buffer.Write("CCTdeltauvpLow=" + Device.Limits[j].CCTduv.Low.ToString() + ";");
                buffer.Write("CCTdeltauvpHigh=" + Device.Limits[j].CCTduv.High.ToString() + ";");
                buffer.Write("WavelengthLow=" + Device.Limits[j].Wavelength.Low.ToString() + ";");
                buffer.Write("WavelengthHigh=" + Device.Limits[j].Wavelength.High.ToString() + ";");
                buffer.Write("WavelengthPeakLow=" + Device.Limits[j].WavelengthPeak.Low.ToString() + ";");
                buffer.Write("WavelengthPeakHigh=" + Device.Limits[j].WavelengthPeak.High.ToString() + ";");
                buffer.Write("AbsIntLow=" + Device.Limits[j].AbsInt.Low.ToString() + ";");
                buffer.Write("AbsIntHigh=" + Device.Limits[j].AbsInt.High.ToString() + ";");
                buffer.Write("Exposure=" + Device.Limits[j].Exposure.ToString() + ";");
                // Bin is written unquoted, so a ';' in it ends the value on load.
                buffer.Write("Bin=" + Device.Limits[j].Bin + ";");
                buffer.Write("\r\n");
            }
            buffer.WriteLine("[END]");
        }
        public static bool EnvironmentSettings_Save(IWin32Window owner)
        {
            // Writes window positions and tool-window visibility to AppData/settings.ini as plain
            // text, replacing the previous file. The [GENERAL] block is written empty. Returns
            // false when AppData is empty or writing fails, with a warning only in the latter
            // case.
            bool Result;

            if (AppData.Length > 0)
            {
                try
                {
                    using (StringWriter Buffer = new StringWriter())
                    {
                        Buffer.WriteLine("[GENERAL]");
                        Buffer.WriteLine("[END]");
                        Buffer.WriteLine("[MAIN_WINDOW]");
                        Buffer.WriteLine("x=" + Environment_MainWindow_x.ToString());
                        Buffer.WriteLine("y=" + Environment_MainWindow_y.ToString());
                        Buffer.WriteLine("Width=" + Environment_MainWindow_Width.ToString());
                        Buffer.WriteLine("Height=" + Environment_MainWindow_Height.ToString());
                        Buffer.WriteLine("[END]");
                        Buffer.WriteLine("[TOOL_WINDOWS]");
                        Buffer.WriteLine("CIE1931Win_Shown=" + Environment_CIE1931Win_Shown.ToString());
                        Buffer.WriteLine("CIE1931Win_x=" + Environment_CIE1931Win_x.ToString());
                        Buffer.WriteLine("CIE1931Win_y=" + Environment_CIE1931Win_y.ToString());
                        Buffer.WriteLine("CIE1976Win_Shown=" + Environment_CIE1976Win_Shown.ToString());
                        Buffer.WriteLine("CIE1976Win_x=" + Environment_CIE1976Win_x.ToString());
                        Buffer.WriteLine("CIE1976Win_y=" + Environment_CIE1976Win_y.ToString());
                        Buffer.WriteLine("[END]");

                        Buffer.Close();

                        // false for append, so the file is rewritten each time.
                        using (var sw = new StreamWriter(Path.GetFullPath(Path.Combine(AppData, "settings.ini")), false))
                        {
                            sw.Write(Buffer.ToString());
                            sw.Close();
                        }
                    }
                    Result = true;
                }
                catch
                {
                    MessageBox.Show(owner, "An error occurred while trying to save the Program Settings.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Result = false;
                }
            }
            else
            {
                return false;
            }

            return Result;
        }
        public static bool EnvironmentSettings_Load()
        {
            // Reads settings.ini back into the window placement fields. Sections: 1 GENERAL, whose
            // keys are read but not applied, 2 MAIN_WINDOW, 3 TOOL_WINDOWS. A value that fails to
            // parse sets its field to 0 or false. Returns false when AppData is empty, the file is
            // missing, or reading fails; its messages are shown without an owner window.
            string StrReg = "";
            string Command;
            string Value;
            int Section = 0;

            if (AppData.Length > 0)
            {
                if (!File.Exists(Path.GetFullPath(Path.Combine(AppData, "settings.ini"))))
                {
                    return false;
                }
                try
                {
                    using (var sr = new StreamReader(Path.GetFullPath(Path.Combine(AppData, "settings.ini"))))
                    {
                        StrReg = sr.ReadToEnd();
                        sr.Close();
                    }
                }
                catch
                {
                    MessageBox.Show("An error occurred while trying to load the Program Settings.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                try
                {
                    // Splitting on both CR and LF with empty entries removed accepts either
                    // newline style.
                    foreach (string data in StrReg.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {

                        StrReg = data.Trim();
                        if (StrReg.Length > 0)
                        {

                            if (Section == 0)
                            {
                                Command = StrReg.ToUpper();

                                if (Command == "[GENERAL]")
                                {
                                    Section = 1;
                                }
                                else if (Command == "[MAIN_WINDOW]")
                                {
                                    Section = 2;
                                }
                                else if (Command == "[TOOL_WINDOWS]")
                                {
                                    Section = 3;
                                }
                            }
                            else if (StrReg.ToUpper() == "[END]")
                            {
                                Section = 0;
                            }
                            else if (Section == 1)
                            {
                                Command = GetParameter(StrReg, 0);
                                Value = GetParameter(StrReg, 1);
                            }
                            else if (Section == 2)
                            {
                                Command = GetParameter(StrReg, 0);
                                Value = GetParameter(StrReg, 1);
                                if (Command == "x")
                                {
                                    int.TryParse(Value, out Environment_MainWindow_x);
                                }
                                else if (Command == "y")
                                {
                                    int.TryParse(Value, out Environment_MainWindow_y);
                                }
                                else if (Command == "Width")
                                {
                                    int.TryParse(Value, out Environment_MainWindow_Width);
                                }
                                else if (Command == "Height")
                                {
                                    int.TryParse(Value, out Environment_MainWindow_Height);
                                }
                            }
                            else if (Section == 3)
                            {
                                Command = GetParameter(StrReg, 0);
                                Value = GetParameter(StrReg, 1);
                                if (Command == "CIE1931Win_Shown")
                                {
                                    bool.TryParse(Value, out Environment_CIE1931Win_Shown);
                                }
                                else if (Command == "CIE1931Win_x")
                                {
                                    int.TryParse(Value, out Environment_CIE1931Win_x);
                                }
                                else if (Command == "CIE1931Win_y")
                                {
                                    int.TryParse(Value, out Environment_CIE1931Win_y);
                                }
                                else if (Command == "CIE1976Win_Shown")
                                {
                                    bool.TryParse(Value, out Environment_CIE1976Win_Shown);
                                }
                                else if (Command == "CIE1976Win_x")
                                {
                                    int.TryParse(Value, out Environment_CIE1976Win_x);
                                }
                                else if (Command == "CIE1976Win_y")
                                {
                                    int.TryParse(Value, out Environment_CIE1976Win_y);
                                }
                            }
                        }
                    }
                    return true;
                }
                catch
                {
                    MessageBox.Show("An error occurred while trying to load the Program Settings." + Environment.NewLine + "Please, check that the file is not being used.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return false;
        }

        public static string GetParameter(string txt, int parameter)
        {

            // Splits a 'key=value' line at its first '=' and returns the trimmed key for parameter
            // 0 or the trimmed value for any other number: 'Path = C:\a=b' gives 'Path' and
            // 'C:\a=b'. A blank line or one without '=' returns an empty string, which no key
            // comparison matches.
            txt = txt.Trim();
            if (txt.Length == 0)
            {
                return "";
            }

            int IndexOfEqual = txt.IndexOf('=');
            if (IndexOfEqual == -1)
            {
                return "";
            }

            if (parameter == 0)
            {
                return txt.Substring(0, IndexOfEqual).Trim();
            }
            else
            {
                return txt.Substring(IndexOfEqual + 1).Trim();
            }
        }
        public static string FormatDecimal(string Number)
        {
            // Forces one decimal separator throughout the string: with DecimalFormatDot every
            // comma becomes a dot, otherwise every dot becomes a comma, so '0.35' becomes '0,35'.
            // Grouping separators are converted too, so '1,234.5' becomes '1.234.5' with the dot
            // setting.
            if (DecimalFormatDot)
            {
                return Number.Replace(',', '.');
            }
            else
            {
                return Number.Replace('.', ',');
            }
        }
        public static void AddLineToDebugFile(string data, string filepath)
        {
            // Appends one line to the given file, creating it if needed; any failure is ignored so
            // writing the debug line never interrupts the caller.
            try
            {
                using (var sw = new StreamWriter(filepath, true))
                {
                    sw.WriteLine(data);
                    sw.Close();
                }
            }
            catch (Exception)
            {
            }
        }
        public static string GetHeaderCommand(string CommandType, string HeaderType)
        {
            // Picks a device query command from a header type code: its first two characters
            // select position 0 to 3 among SP, LU, CD and IL, and the command type picks one of
            // three command lists (ABS_SPD, POWER, or anything else). An unknown code falls back
            // to position 0; POWER with a code starting 'CD' gives GETRADIANTINTENSITY. HeaderType
            // needs at least two characters here for Substring.
            string[] CMD;
            string[] STR = new string[] { "SP", "LU", "CD", "IL" };
            if (CommandType.ToUpper() == "ABS_SPD")
            {
                CMD = new string[] { "GETPOWERSPD", "GETRADIANCESPD", "GETRADIANTINTENSITYSPD", "GETIRRADIANCESPD" };
            }
            else if (CommandType.ToUpper() == "POWER")
            {
                CMD = new string[] { "GETPOWER", "GETRADIANCE", "GETRADIANTINTENSITY", "GETIRRADIANCE" };
            }
            else
            {
                CMD = new string[] { "GETLUMINOUSFLUX", "GETLUMINANCE", "GETLUMINOUSINTENSITY", "GETILLUMINANCE" };
            }
            int Idx = Array.IndexOf(STR, HeaderType.Substring(0, 2));
            if (Idx == -1)
            {
                return CMD[0];
            }
            return CMD[Idx];
        }
        public static string GetHeaderCommandName(string CommandType, string HeaderType)
        {
            // Same code lookup as GetHeaderCommand, returning a display name; only POWER and
            // everything else are distinguished, and an empty code returns the first name.
            string[] CMD;
            string[] STR = new string[] { "SP", "LU", "CD", "IL" };
            if (CommandType.ToUpper() == "POWER")
            {
                CMD = new string[] { "Power", "Radiance", "Radiant Intensity", "Irradiance" };
            }
            else
            {
                CMD = new string[] { "Luminous Flux", "Luminance", "Average Intensity", "Illuminance" };
            }
            if (HeaderType.Length == 0)
            {
                return CMD[0];
            }
            int Idx = Array.IndexOf(STR, HeaderType.Substring(0, 2));
            if (Idx == -1)
            {
                return CMD[0];
            }
            return CMD[Idx];
        }
        public static string GetHeaderGraphUnits(string HeaderType)
        {
            // Radiometric units for the code regardless of command type; an empty or unknown code
            // gives W.
            string[] STR = new string[] { "SP", "LU", "CD", "IL" };
            string[] units = new string[] { "W", "W/(m²·sr)", "W/sr", "W/m²" };
            if (HeaderType.Length == 0)
            {
                return units[0];
            }
            int Idx = Array.IndexOf(STR, HeaderType.Substring(0, 2));
            if (Idx == -1)
            {
                return units[0];
            }
            return units[Idx];
        }
        public static string GetHeaderUnits(string CommandType, string HeaderType)
        {
            // Units matching GetHeaderCommandName: radiometric for POWER, photometric otherwise,
            // so a non-POWER type with code 'IL' gives lx.
            string[] STR = new string[] { "SP", "LU", "CD", "IL" };
            string[] units;
            if (CommandType.ToUpper() == "POWER")
            {
                units = new string[] { "W", "W/(m²·sr)", "W/sr", "W/m²" };
            }
            else
            {
                units = new string[] { "lm", "cd/m²", "cd", "lx" };
            }
            if (HeaderType.Length == 0)
            {
                return units[0];
            }
            int Idx = Array.IndexOf(STR, HeaderType.Substring(0, 2));
            if (Idx == -1)
            {
                return units[0];
            }
            return units[Idx];
        }
        public static string GetHeaderCommandUnits(string CommandType, string HeaderType)
        {
            // Like GetHeaderUnits, but the first and third positions use milli-units, so code 'CD'
            // gives mcd rather than cd for photometric types.
            string[] units;
            string[] STR = new string[] { "SP", "LU", "CD", "IL" };
            if (CommandType.ToUpper() == "POWER")
            {
                units = new string[] { "mW", "W/(m²·sr)", "mW/sr", "W/m²" };
            }
            else
            {
                units = new string[] { "lm", "cd/m²", "mcd", "lx" };
            }
            if (HeaderType.Length == 0)
            {
                return units[0];
            }
            int Idx = Array.IndexOf(STR, HeaderType.Substring(0, 2));
            if (Idx == -1)
            {
                return units[0];
            }
            return units[Idx];
        }


        public static double ParseNumericDecimal(string InputNumber)
        {
            // Extracts a number from free text by keeping only signs, separators, E/e and digits
            // after FormatDecimal has normalised the separator, then parsing with the current
            // culture; '12.5 mW' with DecimalFormatDot false becomes '12,5'. Blank input, no kept
            // characters or a failed parse all return 0. E and e are kept even inside words.
            string TempNumber = "";
            double ResultNumber = 0;

            InputNumber = InputNumber.Trim();
            if (InputNumber.Length == 0)
            {
                return 0;
            }
            InputNumber = FormatDecimal(InputNumber);
            for (int i = 0; i < InputNumber.Length; i++)
            {
                // Both checks use the same character set; the ENGINEERING branch continues early
                // and the SCIENTIFIC branch appends without continuing, so either format keeps the
                // same characters.
                if ((InputNumber[i] == '+') || (InputNumber[i] == '-') || (InputNumber[i] == ',') || (InputNumber[i] == '.') || (InputNumber[i] == 'E') || (InputNumber[i] == 'e') || ((InputNumber[i] >= '0') && (InputNumber[i] <= '9')))
                {
                    if (DataFormat == eDataFormat.ENGINEERING)
                    {
                        TempNumber = TempNumber + InputNumber[i].ToString();
                        continue;
                    }
                }
                if ((InputNumber[i] == '+') || (InputNumber[i] == '-') || (InputNumber[i] == ',') || (InputNumber[i] == '.') || (InputNumber[i] == 'E') || (InputNumber[i] == 'e') || ((InputNumber[i] >= '0') && (InputNumber[i] <= '9')))
                {
                    if (DataFormat == eDataFormat.SCIENTIFIC)
                    {
                        TempNumber = TempNumber + InputNumber[i].ToString();
                    }
                }
            }
            if (TempNumber.Length == 0)
            {
                return 0;
            }
            if (!double.TryParse(TempNumber, out ResultNumber))
            {
                ResultNumber = 0;
            }
            return ResultNumber;
        }
        public static double ParseNumericStrWithUnits(string InputNumber)
        {
            // Splits text into a leading number and a unit suffix, then scales the number by the
            // suffix's first letter as an SI prefix (m, u, n, p, k, M, G, T). '12.5 mW' reads
            // '12.5' up to the space, takes 'mW' as units and returns 0.0125. Other first letters,
            // such as 'W', leave the value unscaled; blank or numberless input returns 0.
            string TempNumber = "", TempUnits = "";
            double ResultNumber = 0;

            InputNumber = InputNumber.Trim();
            if (InputNumber.Length == 0)
            {
                return 0;
            }
            InputNumber = FormatDecimal(InputNumber);
            for (int i = 0; i < InputNumber.Length; i++)
            {
                if ((InputNumber[i] == '+') || (InputNumber[i] == '-') || (InputNumber[i] == ',') || (InputNumber[i] == '.') || (InputNumber[i] == 'E') || (InputNumber[i] == 'e') || ((InputNumber[i] >= '0') && (InputNumber[i] <= '9')))
                {
                    if (DataFormat == eDataFormat.ENGINEERING)
                    {
                        TempNumber = TempNumber + InputNumber[i].ToString();
                        continue;
                    }
                }
                if ((InputNumber[i] == '+') || (InputNumber[i] == '-') || (InputNumber[i] == ',') || (InputNumber[i] == '.') || (InputNumber[i] == 'E') || (InputNumber[i] == 'e') || ((InputNumber[i] >= '0') && (InputNumber[i] <= '9')))
                {
                    if (DataFormat == eDataFormat.SCIENTIFIC)
                    {
                        TempNumber = TempNumber + InputNumber[i].ToString();
                        continue;
                    }
                }
                // The first character outside the numeric set ends the number; everything from it
                // on is the unit text.
                TempUnits = InputNumber.Substring(i);
                break;
            }
            if (TempNumber.Length == 0)
            {
                return 0;
            }
            if (!double.TryParse(TempNumber, out ResultNumber))
            {
                ResultNumber = 0;
            }
            if (TempUnits.Length > 0)
            {
                TempUnits = TempUnits.Trim();
                // Only the first letter of the trimmed unit matters, so 'ms' and 'mW' both scale
                // by 10^-3.
                if (TempUnits[0] == 'm')
                {
                    ResultNumber *= Math.Pow(10.0, -3.0);
                }
                else if (TempUnits[0] == 'u')
                {
                    ResultNumber *= Math.Pow(10.0, -6.0);
                }
                else if (TempUnits[0] == 'n')
                {
                    ResultNumber *= Math.Pow(10.0, -9.0);
                }
                else if (TempUnits[0] == 'p')
                {
                    ResultNumber *= Math.Pow(10.0, -12.0);
                }
                else if (TempUnits[0] == 'k')
                {
                    ResultNumber *= Math.Pow(10.0, 3.0);
                }
                else if (TempUnits[0] == 'M')
                {
                    ResultNumber *= Math.Pow(10.0, 6.0);
                }
                else if (TempUnits[0] == 'G')
                {
                    ResultNumber *= Math.Pow(10.0, 9.0);
                }
                else if (TempUnits[0] == 'T')
                {
                    ResultNumber *= Math.Pow(10.0, 12.0);
                }
            }
            return ResultNumber;
        }
        public static DialogResult InputBox(IWin32Window owner, string title, string promptText, ref string value, bool isPassword = false)
        {
            // Builds a small modal dialog with a label, a text box and OK/Cancel buttons and shows
            // it over owner. value supplies the initial text and always receives the text box
            // contents afterwards, even after Cancel, so callers must check the returned
            // DialogResult. Enter and Escape map to OK and Cancel through AcceptButton and
            // CancelButton.
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;

            if (isPassword)
            {
                textBox.PasswordChar = '*';
            }

            buttonOk.Text = "OK";
            buttonCancel.Text = "Cancel";
            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);

            label.AutoSize = true;
            textBox.Anchor = textBox.Anchor | AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Off Windows the dialog and text box get explicit light colours instead of the system
            // defaults.
            if (!isWindows)
            {
                form.BackColor = Color.FromArgb(240, 240, 240);
                textBox.BackColor = Color.White;
            }

            form.ClientSize = new Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The client width becomes the auto-sized label's right edge plus 10, but at least
            // 300, so a long prompt widens the dialog.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog(owner);
            value = textBox.Text;
            return dialogResult;
        }
        public static bool ZIP_Create(string ZIPFilePath, string[] FilesToCompress)
        {
            // Creates or overwrites the zip file and adds each listed file at compression level 9.
            // Returns true after Finish and Close; on any exception the stream is disposed and
            // false is returned, leaving whatever was written on disk.
            ICSharpCode.SharpZipLib.Zip.ZipOutputStream OutStream = null;
            try
            {
                OutStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(ZIPFilePath));

                OutStream.SetLevel(9);
                for (int i = 0; i < FilesToCompress.Length; i++)
                {
                    ZIP_AddFile(ref OutStream, FilesToCompress[i]);
                }

                OutStream.Finish();
                OutStream.Close();
                return true;
            }
            catch (Exception)
            {
                if (OutStream != null)
                {
                    OutStream.Dispose();
                }
                return false;
            }

        }
        private static void ZIP_AddFile(ref ICSharpCode.SharpZipLib.Zip.ZipOutputStream zStream, string FileToCompress)
        {
            // Adds one file as an entry named by its file name only, so folder structure is not
            // kept. Content is copied in 4096-byte chunks until Read returns 0, and that last
            // Write has length 0.
            byte[] buffer = new byte[4096];
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(FileToCompress));
            entry.DateTime = DateTime.Now;
            zStream.PutNextEntry(entry);
            using (FileStream fs = File.OpenRead(FileToCompress))
            {
                int sourceBytes;
                do
                {
                    sourceBytes = fs.Read(buffer, 0, buffer.Length);
                    zStream.Write(buffer, 0, sourceBytes);
                } while (sourceBytes > 0);
            }
        }

        public static bool ZIP_Uncompress(string zipFilename, string destinationFolder)
        {
            // Extracts every file entry of the archive into destinationFolder, creating the folder
            // first. Returns false when the archive is missing or anything throws during
            // extraction.
            if (!File.Exists(zipFilename))
            {
                return false;
            }
            if (!Directory.Exists(destinationFolder)) 
            {
                Directory.CreateDirectory(destinationFolder);
            }

            try
            {
                // The destination root gets a trailing separator so the prefix check below cannot
                // accept a sibling folder whose name merely starts with the same text, such as
                // 'out2' against 'out'.
                string destinationRoot = Path.GetFullPath(destinationFolder);
                if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    destinationRoot += Path.DirectorySeparatorChar;
                }
                // Paths compare case-insensitively on Windows and exactly elsewhere.
                StringComparison pathComparison = isWindows ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                using (Stream fsInput = new FileStream(zipFilename, FileMode.Open))
                {
                    using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(fsInput))
                    {
                        foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry item in zf)
                        {
                            if (item.IsFile)
                            {
                                string outputPath = Path.GetFullPath(Path.Combine(destinationFolder, item.Name));
                                // Entries whose resolved path falls outside the destination, such
                                // as names starting with '../', are skipped rather than written.
                                if (!outputPath.StartsWith(destinationRoot, pathComparison))
                                {
                                    continue;
                                }
                                Stream zipStream = zf.GetInputStream(item);
                                using (FileStream outstream = File.Create(outputPath))
                                {
                                    zipStream.CopyTo(outstream);
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static void CopyStream(Stream source, Stream target)
        {
            // Copies from the current position of source to target in 4096-byte chunks until Read
            // returns 0; neither stream is closed.
            byte[] buf = new byte[4096];
            int bytesRead = 0;
            while ((bytesRead = source.Read(buf, 0, buf.Length)) > 0)
            {
                target.Write(buf, 0, bytesRead);
            }
        }
        public static string GetAlternateFileName(string OriginalFilename)
        {
            // Returns the name unchanged when no such file exists; otherwise appends _0, _1, and
            // so on before the extension until an unused name is found, so with data.csv and
            // data_0.csv present the result is data_1.csv in the same folder.
            if(!File.Exists(OriginalFilename))
            {
                return OriginalFilename;
            }
            string Path = System.IO.Path.GetDirectoryName(OriginalFilename);
            string FNameNoExt = System.IO.Path.GetFileNameWithoutExtension(OriginalFilename);
            string Ext = System.IO.Path.GetExtension(OriginalFilename).Replace(".", "");
            int i;
            for (i = 0; File.Exists(System.IO.Path.Combine(Path, FNameNoExt + "_" + i.ToString() + "." + Ext)); i++)
            {
            }
            return System.IO.Path.Combine(Path, FNameNoExt + "_" + i.ToString() + "." + Ext);
        }
        public static string GetAlternateDirectoryName(string OriginalDirectoryName)
        {
            // Same scheme for folders: the last path segment gets _0, _1, and so on appended under
            // the same parent until no folder with that name exists.
            if (!Directory.Exists(OriginalDirectoryName))
            {
                return OriginalDirectoryName;
            }
            string Path = Directory.GetParent(OriginalDirectoryName).FullName;
            string FNameNoExt = OriginalDirectoryName.Split(new char[] { System.IO.Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Last();
            int i;
            for (i = 0; Directory.Exists(Path + System.IO.Path.DirectorySeparatorChar + FNameNoExt + "_" + i.ToString()); i++)
            {
            }
            return Path + System.IO.Path.DirectorySeparatorChar + FNameNoExt + "_" + i.ToString();
        }
        public static string GetAlphaNumerical(string text)
        {
            // Keeps only ASCII letters, digits, '-' and '_', so 'Lot #7/A' becomes 'Lot7A'.
            string Result = "";
            for(int i=0; i<text.Length; i++)
            {
                if(((text[i] >= '0') && (text[i] <= '9')) ||
                    ((text[i] >= 'A') && (text[i] <= 'Z')) ||
                    ((text[i] >= 'a') && (text[i] <= 'z')) ||
                    (text[i] == '-') || (text[i] == '_') || (text[i] == '0'))
                {
                    Result += text[i];
                }
            }
            return Result;
        }
        public static string GetDeviceName(eDeviceType DeviceType)
        {
            // Display name for a device type; any value not listed, including integers cast to the
            // enum, gets 'LED Analyser'.
            if (DeviceType == eDeviceType.UNKNOWN)
            {
                return "Unknown";
            }
            else if (DeviceType == eDeviceType.DISPLAY_TESTER)
            {
                return "Display Analyser";
            }
            else if (DeviceType == eDeviceType.FUNCTIONAL)
            {
                return "Functional Anlayser";
            }
            else if (DeviceType == eDeviceType.ICT)
            {
                return "ICT Anlayser";
            }
            else if (DeviceType == eDeviceType.IR)
            {
                return "IR Analyser";
            }
            else if (DeviceType == eDeviceType.LEGEND)
            {
                return "Legend";
            }
            else if (DeviceType == eDeviceType.LOWLIGHT)
            {
                return "Low Light Analyser";
            }
            else if (DeviceType == eDeviceType.RGB)
            {
                return "RGB Analyser";
            }
            else if (DeviceType == eDeviceType.SPECTROMETER)
            {
                return "Spectrometer";
            }
            else
            {
                return "LED Analyser";
            }
        }
        public static eDeviceType GetDeviceType(string HwDesc)
        {
            // Classifies a hardware descriptor by exact comparison with generated names: the fixed
            // model prefix, a count from 1 to 20, and a suffix such as -I, -F, -IR, -IRP, -A, -B,
            // -D, -IB, -FB, -S2 or -RGB. A descriptor containing the hub text anywhere is LEGEND
            // before the loop runs. Empty or unmatched descriptors, including counts above 20,
            // give UNKNOWN.
            if (HwDesc.Length == 0)
            {
                return eDeviceType.UNKNOWN;
            }
            try
            {
                if (HwDesc.IndexOf("Altelix Hub") != -1)
                {
                    return eDeviceType.LEGEND;
                }
                for (int i = 1; i <= 20; i++)
                {
                    // Suffixes -I, -F and -IR and the hub form accept both one-digit and
                    // zero-padded counts ('5' or '05'); the rest match only the two-digit form, so
                    // a one-digit count with them is UNKNOWN.
                    if (string.Format("Altelix {0:0}-I", i) == HwDesc)
                    {
                        return eDeviceType.ICT;//"Altelix %i-I"
                    }
                    else if (string.Format("Altelix {0:00}-I", i) == HwDesc)
                    {
                        return eDeviceType.ICT;//"Altelix %i-I"
                    }
                    else if (string.Format("Altelix {0:0}-F", i) == HwDesc)
                    {
                        return eDeviceType.FUNCTIONAL;//"Altelix %i-F"
                    }
                    else if (string.Format("Altelix {0:00}-F", i) == HwDesc)
                    {
                        return eDeviceType.FUNCTIONAL;//"Altelix %i-F"
                    }

                    else if (string.Format("Altelix Hub{0:0}", i) == HwDesc)
                    {
                        return eDeviceType.LEGEND;//"Altelix Hub%i"
                    }
                    else if (string.Format("Altelix Hub{0:00}", i) == HwDesc)
                    {
                        return eDeviceType.LEGEND;//"Altelix Hub%i"
                    }
                    else if (string.Format("Altelix {0:0}-IR", i) == HwDesc)
                    {
                        return eDeviceType.IR;//"Altelix %i-IR"
                    }
                    else if (string.Format("Altelix {0:00}-IR", i) == HwDesc)
                    {
                        return eDeviceType.IR;//"Altelix %i-IR"
                    }
                    else if (string.Format("Altelix {0:00}-IRP", i) == HwDesc)
                    {
                        return eDeviceType.IR;//"Altelix %i-IRP"
                    }
                    else if (string.Format("Altelix {0:00}-A", i) == HwDesc)
                    {
                        return eDeviceType.LOWLIGHT;//"Altelix %i-A"
                    }
                    else if (string.Format("Altelix {0:00}-B", i) == HwDesc)
                    {
                        return eDeviceType.FUNCTIONAL;//"Altelix %i-B"
                    }
                    else if (string.Format("Altelix {0:00}-D", i) == HwDesc)
                    {
                        return eDeviceType.DISPLAY_TESTER;//"Altelix %i-D"
                    }
                    else if (string.Format("Altelix {0:00}-IB", i) == HwDesc)
                    {
                        return eDeviceType.ICT;//"Altelix %i-IB"
                    }
                    else if (string.Format("Altelix {0:00}-FB", i) == HwDesc)
                    {
                        return eDeviceType.FUNCTIONAL;//"Altelix %i-FB"
                    }
                    else if (string.Format("Altelix {0:00}-S2", i) == HwDesc)
                    {
                        return eDeviceType.SPECTROMETER;//"Altelix %i-S2"
                    }
                    else if (string.Format("Altelix {0:00}-RGB", i) == HwDesc)
                    {
                        return eDeviceType.RGB;//"Altelix %i-RGB"
                    }
                }
                return eDeviceType.UNKNOWN;
            }
            catch
            {
                return eDeviceType.UNKNOWN;
            }
        }

        public static string GetLegacyHWFromType(int DeviceType, int numfibers)
        {
            // Rebuilds a descriptor from a legacy type code and fiber count. Codes 2 and 3 use an
            // unpadded count, the others a two-digit one: code 0 with 8 fibers gives the '08' form
            // with -I, code 2 the '8' form. Unknown codes return the same fixed '-F' descriptor
            // that Project_Legacy_LoadConfig uses as its default.
            string HwDesc = "";
            switch (DeviceType)
            {
                case 0: // ICT
                    HwDesc = "Altelix " + (numfibers.ToString("00")) + "-I";
                    break;
                case 1: // FUNCTIONAL
                    HwDesc = "Altelix " + (numfibers.ToString("00")) + "-F";
                    break;
                case 2: // ICT LEGEND
                    HwDesc = "Altelix " + (numfibers.ToString("0")) + "-I";
                    break;
                case 3: // FUNCTIONAL LEGEND
                    HwDesc = "Altelix " + (numfibers.ToString("0")) + "-F";
                    break;
                case 4: // LOW LIGHT
                    HwDesc = "Altelix " + (numfibers.ToString("00")) + "-A";
                    break;
                case 5: // FUNCTIONAL B
                    HwDesc = "Altelix " + (numfibers.ToString("00")) + "-B";
                    break;
                case 6: // DISPLAY TESTER
                    HwDesc = "Altelix " + (numfibers.ToString("00")) + "-D";
                    break;
                default: // FUNCTIONAL
                    HwDesc = "Altelix 20-F";
                    break;
            }
            return HwDesc;
        }
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Copies every file of the source folder into the destination, creating it if needed,
            // and recurses into subfolders when copySubDirs is set. CopyTo is called without
            // overwrite, so an existing target file throws and stops the copy partway.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }
            if (!Directory.Exists(destDirName)) 
            {
                Directory.CreateDirectory(destDirName);
            }
            System.IO.FileInfo[] files = dir.GetFiles();
            foreach (System.IO.FileInfo file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);
                file.CopyTo(tempPath, false);
            }
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string tempPath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, tempPath, copySubDirs);
                }
            }
        }
        public static void ListAvailableDevices()
        {
            // Rebuilds AvailableDevices from scratch: one placeholder entry per serial port
            // reported by clsComm, then one DetectDevice thread per entry, all joined before
            // cleanup. Each thread reads and writes only its own index, so the threads touch
            // separate list slots. Entries whose descriptor is still empty afterwards, meaning
            // ports without a supported device, are removed.
            int i;
            clsComm Comm = new clsComm();
            AvailableDevices.Clear();
            for (i = 0; i < Comm.PortsAvailable.Count; i++)
            {
                sDevice NowDev = new sDevice();
                NowDev.PortName = Comm.PortsAvailable[i].Name;
                NowDev.HwDescriptor = "";
                NowDev.BaudRate = 0;
                AvailableDevices.Add(NowDev);
            }
            Thread[] threads = new Thread[AvailableDevices.Count()];
            for (int j = 0; j < Comm.PortsAvailable.Count; j++)
            {
                // A per-iteration copy of j, so each lambda gets its own port index instead of the
                // final loop value.
                int id = j;
                threads[j] = new Thread(() => { DetectDevice(id); });
                threads[j].Start();
            }
            for (i = 0; i < AvailableDevices.Count(); i++)
            {
                threads[i].Join();
            }
            //Remove empty devices
            for (i = AvailableDevices.Count() - 1; i >= 0; i--)
            {
                // Walking backwards keeps the indexes of unchecked entries valid as items are
                // removed.
                if (AvailableDevices[i].HwDescriptor == "")
                {
                    AvailableDevices.RemoveAt(i);
                }
            }
        }
        public static void DetectDevice(int id)
        {
            // Probes the port of slot id and fills that slot with descriptor, terminator, type,
            // fiber count and serial. The slot is written back only at the end; for an unsupported
            // type the method returns before that, so the slot keeps its empty descriptor and
            // ListAvailableDevices drops it. Exceptions after the port opens are swallowed and the
            // partly filled device is still stored.
            clsComm Comm = new clsComm();
            sDevice NowDev = AvailableDevices[id];
            int MinimumTimeout;
            // BaudRate starts at 0 and is passed by reference to OpenPort; whatever it holds
            // afterwards is what gets stored.
            NowDev.BaudRate = 0;
            if (Comm.OpenPort(NowDev.PortName, ref NowDev.BaudRate))
            {
                // Time for about two characters at the port speed plus 10% and 20 ms: at 57600
                // baud, 2/57600 s is about 0.035 ms, which rounds up to 1 ms, giving 21 ms.
                MinimumTimeout = Convert.ToInt32(Math.Ceiling((2.0f / Convert.ToSingle(Comm.Baudrate)) * 1000.0f * 1.10f)) + 20;
                try
                {
                    string Response = "";
                    // BUS FREE, to ensure all devices are connected in PRIMARY mode
                    SendCommand(ref Comm, "BUSFREE", ref Response, "\r\n", 30, true);
                    // Discards input up to an end-of-transmission character so the hardware query
                    // below starts on a clean reply.
                    Comm.ReceiveData(MinimumTimeout, 0, "\u0004", false);//Clear buffer
                    NowDev.HwDescriptor = GetHardwareType(ref Comm);
                    if (NowDev.HwDescriptor.Length > 0)
                    {
                        // The terminator is inferred from how the descriptor reply ended; CR LF
                        // EOT is tested first because it also contains CR LF.
                        if (NowDev.HwDescriptor.IndexOf("\r\n\u0004") != -1)
                        {
                            NowDev.EORF = "\r\n\u0004";
                        }
                        else if (NowDev.HwDescriptor.IndexOf("\r\n") != -1)
                        {
                            NowDev.EORF = "\r\n";
                        }

                        // The terminator is stripped before classification, since GetDeviceType
                        // compares whole strings.
                        NowDev.HwDescriptor = NowDev.HwDescriptor.Replace(NowDev.EORF, "");
                        NowDev.Type = GetDeviceType(NowDev.HwDescriptor);

                        if (CheckValidLAbyType(NowDev.Type))
                        {
                            NowDev.isLegend = false;
                        }
                        else if (NowDev.Type == Global.eDeviceType.SPECTROMETER)
                        {
                            NowDev.isLegend = false;
                        }
                        else if (NowDev.Type == Global.eDeviceType.LEGEND)
                        {
                            NowDev.isLegend = true;
                            // Hub devices are sent DETECT with a 5000 ms limit before the fiber
                            // and serial queries; its reply is not examined.
                            SendCommand(ref Comm, "DETECT", ref Response, NowDev.EORF, 5000, true);
                        }
                        else
                        {
                            Comm.ClosePort();
                            return;
                        }
                        // Get no. fibers
                        NowDev.nFib = GetNumFibers(ref Comm, NowDev.EORF);
                        // Get Serial
                        NowDev.SN = GetSerial(ref Comm, NowDev.EORF);
                    }
                }
                catch
                {
                }
                Comm.ClosePort();
            }
            AvailableDevices[id] = NowDev;
        }
        public static string GetHardwareType(ref clsComm Comm)
        {
            // Sends GETHW and returns the raw descriptor including its terminator, or an empty
            // string. The first read waits about 17 characters' time plus 10% and 40 ms (41 ms at
            // 57600 baud) for CR LF; a second short read collects a trailing end-of-transmission
            // character, which callers use to pick the terminator. A reply containing the command
            // text itself is treated as no device.
            if (Comm.SendCommand("GETHW"))
            {
                clsComm.sCommResponse Res;
                int Timeout = Convert.ToInt32(Math.Ceiling((17.0f / Convert.ToSingle(Comm.Baudrate)) * 1000.0f * 1.10f)) + 40;
                Res = Comm.ReceiveData(Timeout, 0, "\r\n", false);

                if (!Res.SyntaxError && Res.Response.Length > 0)
                {
                    if (Res.Response.IndexOf("GETHW") != -1)
                    {
                        return "";
                    }

                    Timeout = Convert.ToInt32(Math.Ceiling((2.0f / Convert.ToSingle(Comm.Baudrate)) * 1000.0f * 1.10f)) + 20;
                    string Resp = Comm.ReceiveData(Timeout, 0, "\u0004", false).Response;
                    return (Res.Response + Resp);
                }
            }
            return "";
        }
        public static string GetSerial(ref clsComm Comm, string ResponseFormat)
        {
            // Returns the filtered GETSERIAL reply read within 200 ms, or an empty string on send
            // failure, syntax error or empty reply.
            if (Comm.SendCommand("GETSERIAL"))
            {
                clsComm.sCommResponse Res;
                int Timeout = 200;
                Res = Comm.ReceiveData(Timeout, 0, ResponseFormat, true);

                if (!Res.SyntaxError && Res.Response.Length > 0)
                {
                    return Res.Response;
                }
            }
            return "";
        }
        public static int GetNumFibers(ref clsComm Comm, string ResponseFormat)
        {
            // Returns the fiber count parsed from the GETNFIB reply within 300 ms, or -1 when the
            // send fails or no usable reply arrives.
            if (Comm.SendCommand("GETNFIB"))
            {
                clsComm.sCommResponse Res;
                int Timeout = 300;
                Res = Comm.ReceiveData(Timeout, 0, ResponseFormat, true);

                if (!Res.SyntaxError && Res.Response.Length > 0)
                {
                    return Convert.ToInt32(Comm.ParseNumeric(Res.Response));
                }
            }
            return -1;
        }
        public static bool UpdatePorts(IWin32Window owner, ref List<Global.sDevice> ProjectDevices)
        {
            // Re-discovers the ports of the project's devices. Every device whose serial is not
            // '####' first loses its port name and is listed as not found; one thread per
            // available port then runs UpdatePorts_DetectDevice, which fills matching devices and
            // removes them from that list. Serials still listed afterwards are reported in one
            // warning and the result is false.
            List<string> DevNotFound = new List<string> { };
            // ProjectDevices here is the parameter, which hides the static field of the same name,
            // so the caller's list is the one updated.
            if (ProjectDevices.Count > 0)
            {
                for (int i = 0; i < ProjectDevices.Count(); i++)
                {
                    // Structs are copied out, changed and stored back, both for the device and for
                    // each chained device.
                    Global.sDevice Dev = ProjectDevices[i];
                    if(Dev.SN != "####")
                    {
                        Dev.PortName = "";
                        DevNotFound.Add(Dev.SN);
                    }
                    for (int j = 0; j < Dev.BusDevices.Count(); j++)
                    {
                        Global.sDevice Dev2 = Dev.BusDevices[j];
                        if (Dev2.SN != "####")
                        {
                            Dev2.PortName = "";
                            DevNotFound.Add(Dev2.SN);
                        }
                        Dev.BusDevices[j] = Dev2;
                    }
                    ProjectDevices[i] = Dev;
                }
            }

            var Comm = new clsComm();
            Comm.UpdatePortsList();
            // lDevices refers to the same List object, and the lambdas capture it and DevNotFound;
            // every thread updates those shared lists.
            List<Global.sDevice> lDevices = ProjectDevices;
            Thread[] threads = new Thread[Comm.PortsAvailable.Count()];
            for (int j = 0; j < Comm.PortsAvailable.Count; j++)
            {
                // PortName is declared inside the loop so each thread captures its own port.
                string PortName = Comm.PortsAvailable[j].Name;
                threads[j] = new Thread(() =>
                {
                    UpdatePorts_DetectDevice(PortName, ref lDevices, ref DevNotFound);
                });
                threads[j].Start();
            }
            for (int j = 0; j < Comm.PortsAvailable.Count(); j++)
            {
                threads[j].Join();
            }
            // lDevices was never reassigned, so this keeps the same list the caller passed.
            ProjectDevices = lDevices;

            if (DevNotFound.Count > 0)
            {
                // One warning lists all missing serials comma-separated, with singular wording for
                // a single serial.
                if (DevNotFound.Count > 1)
                {
                    MessageBox.Show(owner, "The LED Analysers with Serial Numbers: " + string.Join(", ", DevNotFound.ToArray()) + " have not been found." + Environment.NewLine + "Please, check that cables are properly connected and ensure that project's setup matches the real one.", "Detection error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(owner, "The LED Analyser with Serial Number " + DevNotFound[0] + " has not been found." + Environment.NewLine + "Please, check that cables are properly connected and ensure that project's setup matches the real one.", "Detection error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }
            return true;

        }
        public static void UpdatePorts_DetectDevice(string PortName, ref List<Global.sDevice> ProjectDevices, ref List<string> DevNotFound)
        {
            // Runs on a worker thread for one port. It frees the bus, asks for the hardware
            // descriptor, works out the terminator, and for a known type reads the serial. The
            // first top-level project device with the same serial and descriptor gets this port,
            // baud rate and terminator plus its exposure, averaging and optical adapter values,
            // and each of its chained devices is tried through BUSGET. The method returns after
            // that first match; a port that matches nothing is just closed.
            clsComm Comm = new clsComm();
            int Timeout;
            clsComm.sCommResponse Resp;
            string Response = "";
            string Serial = "";
            string fact = "";
            string EORF;
            if (Comm.OpenPort(PortName, 0))
            {
                // Same two-character wait as in DetectDevice, used for the extra
                // end-of-transmission reads.
                Timeout = Convert.ToInt32(Math.Ceiling((2.0f / Convert.ToSingle(Comm.Baudrate)) * 1000.0f * 1.10f)) + 20;
                SendCommand(ref Comm, "BUSFREE", ref Serial, "\r\n", 80, true);
                if (Comm.SendCommand("GETHW\r\n"))
                {

                    Resp = Comm.ReceiveData(60, 0, "\r\n", false);
                    // Reads and drops input up to an end-of-transmission character right after the
                    // descriptor line.
                    Comm.ReceiveData(Timeout, 0, "\u0004", false);//Clear buffer
                    if (!Resp.SyntaxError && Resp.Response.Length > 0)
                    {
                        // The terminator becomes CR LF EOT when the reply, possibly extended by
                        // one more read, contains it, and CR LF otherwise.
                        EORF = "";
                        // Get EORF
                        if (Resp.Response.Contains("\r\n\u0004"))
                        {
                            EORF = "\r\n\u0004";
                        }
                        else
                        {
                            clsComm.sCommResponse Resp2 = Comm.ReceiveData(Timeout, 0, "\u0004", false);
                            if (Resp2.Response.Length > 0)
                            {
                                Resp.Response += Resp2.Response;
                            }
                            if (Resp.Response.Contains("\r\n\u0004"))
                            {
                                EORF = "\r\n\u0004";
                            }
                            else
                            {
                                EORF = "\r\n";
                            }
                        }
                        Response = Resp.Response.Replace(EORF, "");
                        if (GetDeviceType(Response) != eDeviceType.UNKNOWN)
                        {
                            if (SendCommand(ref Comm, "GETSERIAL", ref Serial, EORF, 80, true))
                            {
                                // A '####' serial is never matched against the project.
                                if (Serial != "####")
                                {
                                    for (int j = 0; j < ProjectDevices.Count; j++)
                                    {
                                        Global.sDevice Dev = ProjectDevices[j];
                                        // Both serial and descriptor must match, so a device of
                                        // another model reporting the same serial is not accepted.
                                        if (Dev.SN == Serial && Dev.HwDescriptor == Response)
                                        {
                                            Dev.PortName = PortName;
                                            Dev.BaudRate = Comm.Baudrate;
                                            Dev.EORF = EORF;
                                            // Remove from Not Found list, which the threads of all ports share
                                            int idx;
                                            // Every port thread shares DevNotFound, so the lookup
                                            // and removal happen under one lock.
                                            lock (DevNotFound)
                                            {
                                                idx = DevNotFound.IndexOf(Dev.SN);
                                                if (idx != -1)
                                                {
                                                    DevNotFound.RemoveAt(idx);
                                                }
                                            }
                                            // Get exposure factor
                                            if (Dev.isLegend)
                                            {
                                                // Hub devices answer GETFACTOR with several lines of
                                                // 'label value', and the exposure becomes the
                                                // largest value: lines '1 40' and '2 55' give 55. A
                                                // line whose second word is not a number adds -1,
                                                // and lines shorter than two characters are skipped.
                                                if (SendCommand(ref Comm, "GETFACTOR", ref fact, Dev.EORF, 300, false))
                                                {
                                                    string[] ExpVals = fact.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                                                    List<int> ExpValsI = new List<int> { };
                                                    for (int i = 0; i < ExpVals.Length; i++)
                                                    {
                                                        if (ExpVals[i].Trim().Length >= 2)
                                                        {
                                                            int tInt;
                                                            if (!int.TryParse(ExpVals[i].Split(' ').ElementAtOrDefault(1), out tInt))
                                                            {
                                                                tInt = -1;
                                                            }
                                                            ExpValsI.Add(tInt);
                                                        }
                                                    }
                                                    if (ExpValsI.Count > 0)
                                                    {
                                                        Dev.Exposure = ExpValsI.Max();
                                                    }
                                                }
                                            }
                                            else if (SendCommand(ref Comm, "GETFACTOR", ref fact, Dev.EORF, 80, true))
                                            {
                                                // Other devices reply with a single number; a
                                                // non-numeric reply sets exposure 1, and a failed
                                                // command leaves the stored exposure as it was.
                                                if (!int.TryParse(fact, out Dev.Exposure))
                                                {
                                                    Dev.Exposure = 1;
                                                }
                                            }

                                            Dev.OpticalAdapterSN = "";
                                            if (Dev.Type == eDeviceType.SPECTROMETER)
                                            {
                                                // Spectrometers also report the optical adapter
                                                // serial, written straight into the field by
                                                // SendCommand, which clears it first.
                                                SendCommand(ref Comm, "GETHEADSERIAL", ref Dev.OpticalAdapterSN, Dev.EORF, 500, true);
                                            }

                                            if (SendCommand(ref Comm, "GETAVERAGE", ref fact, Dev.EORF, 80, true))
                                            {
                                                if (!int.TryParse(fact, out Dev.AveragingFactor))
                                                {
                                                    Dev.AveragingFactor = 1;
                                                }
                                            }
                                            // Daisy Chain
                                            for (int k = 0; k < Dev.BusDevices.Count(); k++)
                                            {
                                                Global.sDevice Dev2 = Dev.BusDevices[k];
                                                // BUSGET plus the chained device's serial addresses
                                                // that device on the same port; its terminator is
                                                // re-detected from the reply the same way as for the
                                                // primary device.
                                                if (SendCommand(ref Comm, "BUSGET" + Dev2.SN, ref Serial, "\r\n", 250, false))
                                                {
                                                    if(Serial.Contains("\r\n\u0004"))
                                                    {
                                                        EORF = "\r\n\u0004";
                                                    }
                                                    else
                                                    {
                                                        clsComm.sCommResponse Resp2 = Comm.ReceiveData(Timeout, 0, "\u0004", false);
                                                        if (Resp2.Response.Length > 0)
                                                        {
                                                            Serial += Resp2.Response;
                                                        }
                                                        if (Serial.Contains("\r\n\u0004"))
                                                        {
                                                            EORF = "\r\n\u0004";
                                                        }
                                                        else
                                                        {
                                                            EORF = "\r\n";
                                                        }
                                                    }
                                                    //Found
                                                    Dev2.PortName = PortName;
                                                    // Chained devices take the primary device's port;
                                                    // their baud rate is not changed.
                                                    Dev2.EORF = EORF;
                                                    lock (DevNotFound)
                                                    {
                                                        idx = DevNotFound.IndexOf(Dev2.SN);
                                                        if (idx != -1)
                                                        {
                                                            DevNotFound.RemoveAt(idx);
                                                        }
                                                    }
                                                    // Get exposure factor
                                                    if (SendCommand(ref Comm, "GETFACTOR", ref fact, Dev2.EORF, 80, true))
                                                    {
                                                        if (!int.TryParse(fact, out Dev2.Exposure))
                                                        {
                                                            Dev2.Exposure = 1;
                                                        }
                                                    }
                                                    if (SendCommand(ref Comm, "GETAVERAGE", ref fact, Dev2.EORF, 80, true))
                                                    {
                                                        if (!int.TryParse(fact, out Dev2.AveragingFactor))
                                                        {
                                                            Dev2.AveragingFactor = 1;
                                                        }
                                                    }

                                                    Dev2.OpticalAdapterSN = "";
                                                    if (Dev2.Type == eDeviceType.SPECTROMETER)
                                                    {
                                                        SendCommand(ref Comm, "GETHEADSERIAL", ref Dev2.OpticalAdapterSN, Dev2.EORF, 500, true);
                                                    }

                                                    // Stores the updated chained device; only devices
                                                    // that answered BUSGET are changed.
                                                    Dev.BusDevices[k] = Dev2;
                                                }
                                                // BUSFREE follows every attempt, successful or not,
                                                // before the next chained device is tried.
                                                SendCommand(ref Comm, "BUSFREE", ref Serial, "\r\n", 80, true);
                                            }
                                            // Writes the primary device back into the shared list
                                            // at its index.
                                            ProjectDevices[j] = Dev;
                                            Comm.ClosePort();
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                Comm.ClosePort();
            }
        }
        public static bool CheckValidLAbyType(eDeviceType dType)
        {
            // True for the analyser families accepted as plain devices during detection;
            // SPECTROMETER, LEGEND and UNKNOWN are excluded.
            return ((dType == eDeviceType.ICT) ||
                    (dType == eDeviceType.FUNCTIONAL) ||
                    (dType == eDeviceType.IR) ||
                    (dType == eDeviceType.LOWLIGHT) ||
                    (dType == eDeviceType.DISPLAY_TESTER) ||
                    (dType == eDeviceType.RGB));
        }
        public static bool CheckValidLA(string HwDesc)
        {
            // String check for analyser descriptors after trimming: two fixed legacy names, or a
            // generated name with a count from 1 to 20 and one of the analyser suffixes listed
            // below. Spectrometer and hub descriptors return false.
            bool Result = false;
            HwDesc = HwDesc.Trim();
            if (HwDesc.Length == 0)
            {
                return false;
            }
            else if ((HwDesc == "LAVICT") || (HwDesc == "LAV4FUNC"))
            {
                return true;
            }
            for (int i = 1; i <= 20; i++)
            {
                if (Result | (String.Format("Altelix {0:0}-I", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-I", i) == HwDesc) |
                    (String.Format("Altelix {0:0}-F", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-F", i) == HwDesc) |
                    (String.Format("Altelix {0:0}-IR", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-IR", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-A", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-B", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-D", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-IB", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-FB", i) == HwDesc) |
                    (String.Format("Altelix {0:00}-RGB", i) == HwDesc))
                {
                    return true;
                }
            }
            return false;
        }
        public static bool CheckValidLegend(string HwDesc)
        {
            // True after trimming for the bare hub name, or the hub name followed by '-' and a
            // count from 1 to 20, padded or not.
            bool Result = false;
            HwDesc = HwDesc.Trim();
            if (HwDesc.Length == 0)
            {
                return false;
            }
            else if (HwDesc == "Altelix Hub")
            {
                return true;
            }
            for (int i = 1; i <= 20; i++)
            {
                if (Result | (String.Format("Altelix Hub-{0:0}", i) == HwDesc) |
                    (String.Format("Altelix Hub-{0:00}", i) == HwDesc))
                {
                    return true;
                }
            }
            return false;
        }
        public static bool CheckValidSpectrometer(string HwDesc)
        {
            // True after trimming only for the two-digit -S2 form with a count from 1 to 20.
            bool Result = false;
            HwDesc = HwDesc.Trim();
            if (HwDesc.Length == 0)
            {
                return false;
            }
            for (int i = 1; i <= 20; i++)
            {
                if (Result | (String.Format("Altelix {0:00}-S2", i) == HwDesc))
                {
                    return true;
                }
            }
            return false;
        }
        public static string GetCaptureCommand(bool isPWM, int CaptureRange, int CapturePWMFrames, bool isDaisyChain)
        {
            // Builds a capture command: a 'BUS' prefix for a chained device, 'C', the range when
            // above 0, and 'PWM' with a two-digit frame count when PWM is on and the count is
            // above 0. Chained, range 3 and PWM with 5 frames gives 'BUSC3PWM05'; no range and no
            // PWM gives just 'C'.
            string Result = "";
            if (isDaisyChain)
            {
                Result = "BUS";
            }
            Result += "C";
            if (CaptureRange > 0)
            {
                Result += CaptureRange.ToString();
            }
            if (isPWM)
            {
                Result += "PWM";
                if (CapturePWMFrames > 0)
                {
                    Result += CapturePWMFrames.ToString("00");
                }
            }
            return Result;
        }
        public static int GetCaptureTimeout(string HwDescriptor, bool isPWM, int CaptureRange, int CapturePWMFrames, int Exposure, int AveragingFactor)
        {
            // Estimates the capture wait in milliseconds. Spectrometers use their own formula from
            // averaging times exposure, with 25000 when exposure is 0 and a floor of 3000. Other
            // types start from a base per family, shrink it by 1.1 without a range, multiply it
            // for PWM frames and range, scale by exposure and averaging, add 58 ms and 25%, and
            // clamp to at least 150.
            double timeout = 0;
            Global.eDeviceType DevType = GetDeviceType(HwDescriptor);

            if (DevType == eDeviceType.DISPLAY_TESTER)
            {
                timeout = 6500;
            }
            else if (DevType == eDeviceType.LOWLIGHT)
            {
                timeout = 2200;
            }
            else if (DevType == eDeviceType.RGB)
            {
                timeout = 5500;
            }
            else if (DevType == eDeviceType.LEGEND)
            {
                timeout = 2000;
            }
            else if (DevType == eDeviceType.SPECTROMETER)
            {
                // One specific descriptor uses the product of averaging and exposure directly;
                // others divide it by 1000 first. Averaging 10 and exposure 100000 on the dividing
                // path give 1250 + 1415 = 2665, raised to the 3000 floor.
                if (HwDescriptor == "Altelix 01-S")
                {
                    if (Exposure == 0)
                    {
                        timeout = 25000;
                    }
                    else
                    {
                        timeout = (Convert.ToDouble(AveragingFactor) * Convert.ToDouble(Exposure) * 1.25) + 1400 + 15;
                    }
                }
                else
                {
                    if (Exposure == 0)
                    {
                        timeout = 25000;
                    }
                    else
                    {
                        timeout = ((Convert.ToDouble(AveragingFactor) * Convert.ToDouble(Exposure)) / 1000.0 * 1.25) + 1400 + 15;
                    }
                }
                if (timeout < 3000)
                {
                    timeout = 3000;
                }
                return Convert.ToInt32(Math.Ceiling(timeout));
            }
            else
            {
                timeout = 1250;
            }
            if (CaptureRange == 0)
            {
                // Without a range the base shrinks by 1.1: a functional device (base 1250) with
                // exposure 1 and averaging 1 gets 1136.4, then adding 58 gives 1194.4, times 1.25
                // gives 1492.95, returned as 1493.
                timeout /= 1.1;
            }
            if (isPWM)
            {
                if (CapturePWMFrames == 0)
                {
                    // A PWM frame count of 0 is treated as 7, and the base grows by that many
                    // copies, so 1250 becomes 10000.
                    CapturePWMFrames = 7;
                }
                timeout += (timeout * CapturePWMFrames);
            }
            if (CaptureRange > 0)
            {
                // Each range step below 2 multiplies by 2.4 and each step above divides by it:
                // range 1 turns 1250 into 3000, range 2 leaves 1250, range 4 gives about 217.
                timeout *= Math.Pow(2.4, (2.0f - CaptureRange));
            }
            if (CaptureRange >= 4)
            {
                // Ranges 4 and above get a further 20%, so range 4 reaches 217 × 1.2 = 260.4, then
                // (260.4 + 58) × 1.25 = 398.02, returned as 399.
                timeout *= (1.20 * 1.0);
            }
            timeout = timeout * Convert.ToDouble(Exposure) * Convert.ToDouble(AveragingFactor);
            timeout += 17;
            timeout += 16;
            timeout += 25;// we add a tiny overhead
            timeout *= 1.25;
            // Values under 150 become 150; low-light and RGB values from 150 up to 300 are raised
            // to 300.
            if (timeout < 150)
            {
                timeout = 150;
            }
            else if ((DevType == eDeviceType.LOWLIGHT) || (DevType == eDeviceType.RGB))
            {
                if (timeout < 300)
                {
                    timeout = 300;
                }
            }
            return Convert.ToInt32(Math.Ceiling(timeout));
        }

        public static bool Logging_WriteToFile(string buffer, bool FlushBuffer = false)
        {
            // Appends a line to the log file, first writing any lines that earlier failures left
            // in Logging_Buffer. When the write fails and FlushBuffer is false, the line is queued
            // and the call still returns true, so a later call retries it; with FlushBuffer true
            // the failure is shown, false is returned and the line is not queued.
            try
            {
                using (var sw = new StreamWriter(Settings_Logging_Path, true))
                {
                    if (Logging_Buffer.Length > 0)
                    {
                        sw.WriteLine(Logging_Buffer);
                        Logging_Buffer = "";
                    }
                    if (buffer.Length > 0)
                    {
                        sw.WriteLine(buffer);
                    }
                    sw.Close();
                }
            }
            catch
            {
                if (FlushBuffer)
                {
                    MessageBox.Show("An error occurred while trying to write the Logging data.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // Each queued line carries its own newline, so queued lines stay separate when
                // written later.
                Logging_Buffer += buffer + Environment.NewLine;
            }
            return true;
        }
        public static bool LogToBuffer(ref string[] LogBuffer, int Index, string SN, string FiberName, string Param, bool fError, double Value, double LimitLow, double LimitHigh)
        {
            // Formats one measurement as a log row and appends it to LogBuffer[Index], which must
            // not be null. Settings_Logging_Mode decides whether a row is made: ALL always, FAIL
            // only when fError is set, PASS only when it is not. TXT and CSV rows have fixed
            // layouts that include limits only when limits are checked; CUSTOM, EXE and URL rows
            // fill the placeholders of Settings_Logging_RowTemplate. Always returns true.
            string Result = "";
            if ((Settings_Logging_OuputFormat == eLoggingFormat.TXT) || (Settings_Logging_OuputFormat == eLoggingFormat.CSV) || (Settings_Logging_OuputFormat == eLoggingFormat.CUSTOM))
            {
                string PASSFAIL = fError ? "FAIL" : "PASS";
                bool toLog = false;
                if (((fError && (Settings_Logging_Mode == eLoggingMode.FAIL)) || (Settings_Logging_Mode == eLoggingMode.ALL)))
                {
                    toLog = true;
                }
                else if ((!fError && (Settings_Logging_Mode == eLoggingMode.PASS)) || (Settings_Logging_Mode == eLoggingMode.ALL))
                {
                    toLog = true;
                }
                if (toLog)
                {
                    var now = DateTime.Now;
                    if (Settings_Logging_OuputFormat == eLoggingFormat.TXT)
                    {
                        if (Settings_Test_CheckLimits)
                        {
                            // TXT rows use the culture's default date-time text and separate
                            // fields with '; ', followed by the value and the limits in brackets.
                            Result = now.ToString() + "; SN:" + SN + "; " + FiberName + "; " + Param + " " + PASSFAIL.ToLower() + " " + Value.ToString() + "[" + LimitLow.ToString() + " " + LimitHigh.ToString() + "]";
                        }
                        else
                        {
                            Result = now.ToString() + "; SN:" + SN + "; " + FiberName + "; " + Param + " " + Value.ToString();
                        }
                    }
                    else if (Settings_Logging_OuputFormat == eLoggingFormat.CSV)
                    {
                        if (Settings_Test_CheckLimits)
                        {
                            // CSV quotes the text fields and writes numbers with any decimal comma
                            // turned into a dot, so 0,35 becomes 0.35 and stays in one column.
                            Result = "\"" + string.Format("{0:yyyy/MM/dd}", now) + "\",\"" + string.Format("{0:HH:mm:ss}", now) + "\",\"" + SN + "\",\"" + FiberName + "\",\"" + PASSFAIL + "\",\"" + Param + "\"," + Value.ToString().Replace(",", ".") + "," + LimitLow.ToString().Replace(",", ".") + "," + LimitHigh.ToString().Replace(",", ".");
                        }
                        else
                        {
                            Result = "\"" + string.Format("{0:yyyy/MM/dd}", now) + "\",\"" + string.Format("{0:HH:mm:ss}", now) + "\",\"" + SN + "\",\"" + FiberName + "\",\"" + Param + "\"," + Value.ToString().Replace(",", ".");
                        }
                    }
                    else if (Settings_Logging_OuputFormat == eLoggingFormat.CUSTOM)
                    {
                        // CUSTOM replaces each bracketed placeholder wherever it occurs; unknown
                        // placeholders stay as written, and numbers keep the culture's format.
                        Result = Settings_Logging_RowTemplate;
                        Result = Result.Replace("[PROJECT_NAME]", Global.Project_Name);
                        Result = Result.Replace("[DATE]", string.Format("{0:yyyy/MM/dd}", now));
                        Result = Result.Replace("[TIME]", string.Format("{0:HH:mm:ss}", now));
                        Result = Result.Replace("[TEST_ITERATION]", Test_Current_Iteration.ToString());
                        Result = Result.Replace("[SN]", SN);
                        Result = Result.Replace("[FIBER]", FiberName);
                        Result = Result.Replace("[TEST_RESULT]", PASSFAIL);
                        Result = Result.Replace("[VALUE]", Value.ToString());
                        Result = Result.Replace("[LIMIT_LOW]", LimitLow.ToString());
                        Result = Result.Replace("[LIMIT_HIGH]", LimitHigh.ToString());
                    }
                }
            }
            else if ((Settings_Logging_OuputFormat == eLoggingFormat.EXE) || (Settings_Logging_OuputFormat == eLoggingFormat.URL))
            {
                string PASSFAIL = fError ? "FAIL" : "PASS";
                bool toLog = false;
                if (((fError && (Settings_Logging_Mode == eLoggingMode.FAIL)) || (Settings_Logging_Mode == eLoggingMode.ALL)))
                {
                    toLog = true;
                }
                else if ((!fError && (Settings_Logging_Mode == eLoggingMode.PASS)) || (Settings_Logging_Mode == eLoggingMode.ALL))
                {
                    toLog = true;
                }
                if (toLog)
                {
                    var now = DateTime.Now;
                    Result = Settings_Logging_RowTemplate;
                    if (Settings_Logging_OuputFormat == eLoggingFormat.EXE)
                    {
                        Result = Result.Replace("[PROJECT_NAME]", Global.Project_Name);
                        Result = Result.Replace("[DATE]", string.Format("{0:yyyy/MM/dd}", now));
                        Result = Result.Replace("[TIME]", string.Format("{0:HH:mm:ss}", now));
                        Result = Result.Replace("[TEST_ITERATION]", Test_Current_Iteration.ToString());
                        Result = Result.Replace("[SN]", SN);
                        Result = Result.Replace("[FIBER]", FiberName);
                        Result = Result.Replace("[TEST_RESULT]", PASSFAIL);
                        Result = Result.Replace("[VALUE]", Value.ToString());
                        Result = Result.Replace("[LIMIT_LOW]", LimitLow.ToString());
                        Result = Result.Replace("[LIMIT_HIGH]", LimitHigh.ToString());
                    }
                    else
                    {
                        Result = Result.Replace("[PROJECT_NAME]", Global.Project_Name);
                        // URL rows percent-encode each value, so '/' becomes %2F and ':' becomes
                        // %3A; the project name and iteration number are inserted unencoded.
                        Result = Result.Replace("[DATE]", System.Uri.EscapeDataString(string.Format("{0:yyyy/MM/dd}", now)));
                        Result = Result.Replace("[TIME]", System.Uri.EscapeDataString(string.Format("{0:HH:mm:ss}", now)));
                        Result = Result.Replace("[TEST_ITERATION]", Test_Current_Iteration.ToString());
                        Result = Result.Replace("[SN]", System.Uri.EscapeDataString(SN));
                        Result = Result.Replace("[FIBER]", System.Uri.EscapeDataString(FiberName));
                        Result = Result.Replace("[TEST_RESULT]", System.Uri.EscapeDataString(PASSFAIL));
                        Result = Result.Replace("[VALUE]", System.Uri.EscapeDataString(Value.ToString()));
                        Result = Result.Replace("[LIMIT_LOW]", System.Uri.EscapeDataString(LimitLow.ToString()));
                        Result = Result.Replace("[LIMIT_HIGH]", System.Uri.EscapeDataString(LimitHigh.ToString()));
                    }
                }
            }
            if (Result.Length > 0)
            {
                // A newline is added only when the buffer already ends in a character above code
                // 20, so a buffer ending in CR or LF gets no blank line.
                if ((LogBuffer[Index].Length > 0) && (LogBuffer[Index].Last() > 20))
                {
                    LogBuffer[Index] += Environment.NewLine;
                }
                LogBuffer[Index] += Result;
            }
            return true;
        }
        public static bool LogToBuffer(ref string[] LogBuffer, int Index, string SN, string FiberName, string Param, bool fError, string Value, string Limit)
        {
            // Variant for values already formatted as text, with one Limit string that fills both
            // the low and high positions; filtering and layouts otherwise follow the numeric
            // overload, but the CSV value and limit are written without comma conversion.
            string Result = "";
            if ((Settings_Logging_OuputFormat == eLoggingFormat.TXT) || (Settings_Logging_OuputFormat == eLoggingFormat.CSV) || (Settings_Logging_OuputFormat == eLoggingFormat.CUSTOM))
            {
                string PASSFAIL = fError ? "FAIL" : "PASS";
                bool toLog = false;
                if (((fError && (Settings_Logging_Mode == eLoggingMode.FAIL)) || (Settings_Logging_Mode == eLoggingMode.ALL)))
                {
                    toLog = true;
                }
                else if ((!fError && (Settings_Logging_Mode == eLoggingMode.PASS)) || (Settings_Logging_Mode == eLoggingMode.ALL))
                {
                    toLog = true;
                }
                if (toLog)
                {
                    var now = DateTime.Now;
                    if (Settings_Logging_OuputFormat == eLoggingFormat.TXT)
                    {
                        if (Settings_Test_CheckLimits)
                        {
                            Result = now.ToString() + "; SN:" + SN + "; " + FiberName + "; " + Param + " " + PASSFAIL.ToLower() + " " + Value.ToString() + "[" + Limit + "]";
                        }
                        else
                        {
                            Result = now.ToString() + "; SN:" + SN + "; " + FiberName + "; " + Param + " " + Value.ToString();
                        }
                    }
                    else if (Settings_Logging_OuputFormat == eLoggingFormat.CSV)
                    {
                        if (Settings_Test_CheckLimits)
                        {
                            Result = "\"" + string.Format("{0:yyyy/MM/dd}", now) + "\",\"" + string.Format("{0:HH:mm:ss}", now) + "\",\"" + SN + "\",\"" + FiberName + "\",\"" + PASSFAIL + "\",\"" + Param + "\"," + Value.ToString() + "," + Limit + "," + Limit;
                        }
                        else
                        {
                            Result = "\"" + string.Format("{0:yyyy/MM/dd}", now) + "\",\"" + string.Format("{0:HH:mm:ss}", now) + "\",\"" + SN + "\",\"" + FiberName + "\",\"" + Param + "\"," + Value.ToString();
                        }
                    }
                    else if (Settings_Logging_OuputFormat == eLoggingFormat.CUSTOM)
                    {
                        Result = Settings_Logging_RowTemplate;
                        Result = Result.Replace("[PROJECT_NAME]", Global.Project_Name);
                        Result = Result.Replace("[DATE]", string.Format("{0:yyyy/MM/dd}", now));
                        Result = Result.Replace("[TIME]", string.Format("{0:HH:mm:ss}", now));
                        Result = Result.Replace("[TEST_ITERATION]", Test_Current_Iteration.ToString());
                        Result = Result.Replace("[SN]", SN);
                        Result = Result.Replace("[FIBER]", FiberName);
                        Result = Result.Replace("[TEST_RESULT]", PASSFAIL);
                        Result = Result.Replace("[VALUE]", Value.ToString());
                        Result = Result.Replace("[LIMIT_LOW]", Limit);
                        Result = Result.Replace("[LIMIT_HIGH]", Limit);
                    }
                }
            }
            else if ((Settings_Logging_OuputFormat == eLoggingFormat.EXE) || (Settings_Logging_OuputFormat == eLoggingFormat.URL))
            {
                string PASSFAIL = fError ? "FAIL" : "PASS";
                bool toLog = false;
                if (((fError && (Settings_Logging_Mode == eLoggingMode.FAIL)) || (Settings_Logging_Mode == eLoggingMode.ALL)))
                {
                    toLog = true;
                }
                else if ((!fError && (Settings_Logging_Mode == eLoggingMode.PASS)) || (Settings_Logging_Mode == eLoggingMode.ALL))
                {
                    toLog = true;
                }
                if (toLog)
                {
                    var now = DateTime.Now;
                    Result = Settings_Logging_RowTemplate;
                    if (Settings_Logging_OuputFormat == eLoggingFormat.EXE)
                    {
                        Result = Result.Replace("[PROJECT_NAME]", Global.Project_Name);
                        Result = Result.Replace("[DATE]", string.Format("{0:yyyy/MM/dd}", now));
                        Result = Result.Replace("[TIME]", string.Format("{0:HH:mm:ss}", now));
                        Result = Result.Replace("[TEST_ITERATION]", Test_Current_Iteration.ToString());
                        Result = Result.Replace("[SN]", SN);
                        Result = Result.Replace("[FIBER]", FiberName);
                        Result = Result.Replace("[TEST_RESULT]", PASSFAIL);
                        Result = Result.Replace("[VALUE]", Value.ToString());
                        Result = Result.Replace("[LIMIT_LOW]", Limit);
                        Result = Result.Replace("[LIMIT_HIGH]", Limit);
                    }
                    else
                    {
                        Result = Result.Replace("[PROJECT_NAME]", Global.Project_Name);
                        Result = Result.Replace("[DATE]", System.Uri.EscapeDataString(string.Format("{0:yyyy/MM/dd}", now)));
                        Result = Result.Replace("[TIME]", System.Uri.EscapeDataString(string.Format("{0:HH:mm:ss}", now)));
                        Result = Result.Replace("[TEST_ITERATION]", Test_Current_Iteration.ToString());
                        Result = Result.Replace("[SN]", System.Uri.EscapeDataString(SN));
                        Result = Result.Replace("[FIBER]", System.Uri.EscapeDataString(FiberName));
                        Result = Result.Replace("[TEST_RESULT]", System.Uri.EscapeDataString(PASSFAIL));
                        Result = Result.Replace("[VALUE]", System.Uri.EscapeDataString(Value.ToString()));
                        Result = Result.Replace("[LIMIT_LOW]", System.Uri.EscapeDataString(Limit));
                        Result = Result.Replace("[LIMIT_HIGH]", System.Uri.EscapeDataString(Limit));
                    }
                }
            }
            if (Result.Length > 0)
            {
                if ((LogBuffer[Index].Length > 0) && (LogBuffer[Index].Last() > 20))
                {
                    LogBuffer[Index] += Environment.NewLine;
                }
                LogBuffer[Index] += Result;
            }
            return true;
        }
        public static bool LogToBuffer_Process(string LogLine)
        {
            // Delivers a finished log buffer. File formats append it through Logging_WriteToFile,
            // which queues it on failure. EXE starts the program at Settings_Logging_Path once per
            // non-empty line with the line as its argument string; URL sends one web request per
            // line. The first failure shows a message and returns false, and the remaining lines
            // are not sent.
            if ((Settings_Logging_OuputFormat == eLoggingFormat.TXT) || (Settings_Logging_OuputFormat == eLoggingFormat.CSV) || (Settings_Logging_OuputFormat == eLoggingFormat.CUSTOM))
            {
                try
                {
                    return Logging_WriteToFile(LogLine, false);
                }
                catch
                {
                    MessageBox.Show("An error occurred while trying to write the Logging data.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else if ((Settings_Logging_OuputFormat == eLoggingFormat.EXE) || (Settings_Logging_OuputFormat == eLoggingFormat.URL))
            {
                try
                {
                    if (Settings_Logging_OuputFormat == eLoggingFormat.EXE)
                    {
                        try
                        {
                            foreach (string buffer in LogLine.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                // Process.Start returns without waiting, so several rows start
                                // several instances that may run at the same time.
                                Process.Start(Settings_Logging_Path, buffer);
                            }
                        }
                        catch
                        {
                            MessageBox.Show("Unable to execute the external program <" + Settings_Logging_Path + ">!" + Environment.NewLine + "Please, check that this program exists, have anought execution permissions and is not being used by any other program.", "Execution error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }
                    else
                    {
                        // URL
                        foreach (string buffer in LogLine.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            try
                            {
                                // Each line must be an absolute URL after placeholder
                                // substitution; otherwise the Uri constructor throws and the
                                // message below is shown.
                                var httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(buffer));
                                // GetResponse throws for error status codes, so most HTTP failures
                                // reach the catch rather than the status check.
                                using (var httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                                {
                                    if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                                    {
                                        MessageBox.Show("An error was encountered while trying to open location <" + buffer + ">!" + Environment.NewLine + "Status: " + httpWebResponse.StatusCode.ToString() + httpWebResponse.StatusDescription, "Execution error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        return false;
                                    }
                                }
                            }
                            catch
                            {
                                MessageBox.Show("Unable to call URL <" + buffer + ">!", "Execution error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return false;
                            }
                        }
                    }
                }
                catch
                {
                    MessageBox.Show("An error occurred while trying to save the Logging data.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }
        public static int GetScreenFromLocation(System.Drawing.Point p)
        {
            // Index in Screen.AllScreens of the first screen whose bounds contain the point, or -1
            // when it lies off every screen, for example a saved position on a monitor no longer
            // attached.
            for (int i = 0; i < Screen.AllScreens.Count(); i++)
            {
                if (Screen.AllScreens[i].Bounds.Contains(p))
                {
                    return i;
                }
            }
            return -1;
        }
        public static void ColorizeControls(Control.ControlCollection Controls)
        {
            // Recursively gives controls still at the system control colour a fixed light grey,
            // and input controls the window colour; controls whose colour was already changed are
            // left alone. Types are compared exactly with GetType(), so derived control types and
            // a derived form owner do not match these branches.
            if(Controls.Owner.GetType() == typeof(Form))
            {
                (Controls.Owner as Form).BackColor = Color.FromArgb(240, 240, 240);
            }
            foreach (Control ctrl in Controls)
            {
                if ((ctrl.GetType() == typeof(TextBox)) ||
                    (ctrl.GetType() == typeof(ComboBox)) ||
                    (ctrl.GetType() == typeof(NumericUpDown)) ||
                    (ctrl.GetType() == typeof(ListBox)) ||
                    (ctrl.GetType() == typeof(ToolStripComboBox)))
                {
                    if (ctrl.BackColor == SystemColors.Control)
                    {
                        ctrl.BackColor = SystemColors.Window;
                    }
                }
                else if ((ctrl.GetType() == typeof(System.Windows.Forms.Button)) ||
                    (ctrl.GetType() == typeof(System.Windows.Forms.StatusBar)) ||
                    (ctrl.GetType() == typeof(System.Windows.Forms.StatusBarPanel)))
                {
                    if (ctrl.BackColor == SystemColors.Control)
                    {
                        ctrl.BackColor = Color.FromArgb(240, 240, 240);
                    }
                }
                else if (ctrl.GetType() == typeof(RoundedContainerCtl))
                {
                    if (ctrl.BackColor == SystemColors.Control)
                    {
                        ctrl.BackColor = Color.FromArgb(240, 240, 240);
                    }
                    ColorizeControls((ctrl as RoundedContainerCtl).Controls);
                }
                else if (ctrl.GetType() == typeof(Panel))
                {
                    if (ctrl.BackColor == SystemColors.Control)
                    {
                        ctrl.BackColor = Color.FromArgb(240, 240, 240);
                    }
                    ColorizeControls((ctrl as Panel).Controls);
                }
                else if (ctrl.GetType() == typeof(TabControl))
                {
                    // Tab pages are recoloured unconditionally, unlike the other containers.
                    foreach (TabPage TabP in (ctrl as TabControl).TabPages)
                    {
                        TabP.BackColor = Color.FromArgb(240, 240, 240);
                        ColorizeControls(TabP.Controls);
                    }
                }
                else if (ctrl.GetType() == typeof(GroupBox))
                {
                    if (ctrl.BackColor == SystemColors.Control)
                    {
                        ctrl.BackColor = Color.FromArgb(240, 240, 240);
                    }
                    ColorizeControls((ctrl as GroupBox).Controls);
                }
                // Generic recursion reaches children of any other control type; exceptions while
                // walking them are ignored.
                try
                {
                    if (ctrl.Controls.Count > 0)
                    {
                        ColorizeControls(ctrl.Controls);
                    }
                }
                catch
                {
                }
            }
        }
        public static int ParseInt(string NumericString)
        {
            // Keeps digits, commas and dots and parses the rest as an integer, so any sign is
            // lost: 'v210' gives 210 and '-5' gives 5. A result that keeps a comma or dot, such as
            // '2.10', fails the integer parse and gives 0, as does an empty string.
            string val = "";
            char ch;
            if (NumericString.Length <= 0)
            {
                return 0;
            }
            for (int i = 0; i < NumericString.Length; i++)
            {
                ch = NumericString.Substring(i, 1)[0];
                if (((ch >= '0') && (ch <= '9')) || (ch == ',') || (ch == '.'))
                {
                    val += ch.ToString();
                }
            }
            int txtval = 0;
            int.TryParse(val, out txtval);
            return txtval;
        }
        public static bool AnyDeviceHasFeature(ref List<sDevice> DeviceList, Global.eFeature Feature)
        {
            // True as soon as any top-level device or any of its chained devices has the feature;
            // false for an empty list. The list is passed by reference but not changed.
            bool Result = false;
            for (int i = 0; i < DeviceList.Count; i++)
            {
                bool Result2 = HasFeature(DeviceList[i].Type, DeviceList[i].FwVersion, Feature);
                if (Result2)
                {
                    return Result2;
                }
                else
                {
                    for (int j = 0; j < DeviceList[i].BusDevices.Count; j++)
                    {
                        Result2 = HasFeature(DeviceList[i].BusDevices[j].Type, DeviceList[i].BusDevices[j].FwVersion, Feature);
                        if (Result2)
                        {
                            return Result2;
                        }
                    }
                }
            }
            return Result;
        }
        public static bool HasFeature(Global.eDeviceType DeviceType, string FirmwareVersion, Global.eFeature Feature)
        {
            // Decides feature support from the device type, with a few features also gated by
            // firmware. The firmware number comes from ParseInt, and a 'B' as second character
            // also qualifies, so '1B05' passes although it parses to 105. Features not handled
            // below return false.
            int iFirmware = ParseInt(FirmwareVersion);
            if (Feature == eFeature.PWM)
            {
                Global.eDeviceType[] PWMTypes = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.IR, Global.eDeviceType.RGB };
                // Low-light devices support PWM only from firmware 200 or a 'B' revision; the
                // listed PWM types support it regardless of firmware.
                if (DeviceType == Global.eDeviceType.LOWLIGHT)
                {
                    if ((iFirmware >= 200) || (FirmwareVersion.Length > 1 && FirmwareVersion[1] == 'B'))
                    {
                        return true;
                    }
                }
                return PWMTypes.Contains(DeviceType);

            }
            else if (Feature == eFeature.INTENSITY_MODE)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.IR, Global.eDeviceType.LEGEND };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.C6)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LEGEND, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.AVERAGING_FACTOR)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.LOWLIGHT, Global.eDeviceType.SPECTROMETER, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.RGBI)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.LEGEND, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.HSI)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.LEGEND, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.ABSINT)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.LEGEND, Global.eDeviceType.SPECTROMETER, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.xy)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.LEGEND, Global.eDeviceType.SPECTROMETER, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.XYZ)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.SPECTROMETER, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.upvp)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.LEGEND, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.CCT)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.LEGEND, Global.eDeviceType.SPECTROMETER, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.WAVELENGTH)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.IR, Global.eDeviceType.LEGEND, Global.eDeviceType.SPECTROMETER, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.PEAK_WAVELENGTH)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.SPECTROMETER };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.INTENSITY)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.IR, Global.eDeviceType.LEGEND, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.RANGES)
            {
                Global.eDeviceType[] TYPES = new Global.eDeviceType[] { Global.eDeviceType.FUNCTIONAL, Global.eDeviceType.ICT, Global.eDeviceType.LOWLIGHT, Global.eDeviceType.IR, Global.eDeviceType.LEGEND, Global.eDeviceType.DISPLAY_TESTER, Global.eDeviceType.RGB };
                return TYPES.Contains(DeviceType);
            }
            else if (Feature == eFeature.SIGNAL_LEVEL)
            {
                // Signal level is supported by spectrometers and by functional devices.
                if (DeviceType == Global.eDeviceType.SPECTROMETER)
                {
                    return true;
                }
                if (DeviceType == Global.eDeviceType.FUNCTIONAL)
                {
                    if ((iFirmware >= 210) || (FirmwareVersion.Length > 1 && FirmwareVersion[1] == 'B'))
                    {
                        return true;
                    }
                }
                if (DeviceType == Global.eDeviceType.FUNCTIONAL)
                {
                    return true;
                }
            }
            else if (Feature == eFeature.CUSTOM_CAPTURE)
            {
                // Custom capture is limited to spectrometers with firmware 200 or above, or a 'B'
                // revision.
                if (DeviceType == Global.eDeviceType.SPECTROMETER)
                {
                    if ((iFirmware >= 200) || (FirmwareVersion.Length > 1 && FirmwareVersion[1] == 'B'))
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (Feature == eFeature.BIN)
            {
                // Every type except LEGEND supports bins, UNKNOWN included.
                if (DeviceType == Global.eDeviceType.LEGEND)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        public static string Spectrometer_GetHeaderCommand(string CommandType, string HeaderType)
        {
            // Same lookup as GetHeaderCommand, but a code shorter than two characters is compared
            // whole instead of throwing, so an empty code falls back to the first command.
            string[] CMD;
            string[] STR = new string[] { "SP", "LU", "CD", "IL" };
            if (CommandType.ToUpper() == "ABS_SPD")
            {
                CMD = new string[] { "GETPOWERSPD", "GETRADIANCESPD", "GETRADIANTINTENSITYSPD", "GETIRRADIANCESPD" };
            }
            else if (CommandType.ToUpper() == "POWER")
            {
                CMD = new string[] { "GETPOWER", "GETRADIANCE", "GETRADIANTINTENSITY", "GETIRRADIANCE" };
            }
            else
            {
                CMD = new string[] { "GETLUMINOUSFLUX", "GETLUMINANCE", "GETLUMINOUSINTENSITY", "GETILLUMINANCE" };
            }
            int Idx = Array.IndexOf(STR, (HeaderType.Length > 1) ? HeaderType.Substring(0, 2) : HeaderType);
            if (Idx == -1)
            {
                return CMD[0];
            }
            return CMD[Idx];
        }
        public static bool isAnyLegendInProject()
        {
            // Checks the isLegend flag of top-level devices only; chained devices are not
            // examined.
            for(int i=0; i<ProjectDevices.Count(); i++)
            {
                if(ProjectDevices[i].isLegend)
                {
                    return true;
                }
            }
            return false;
        }
        public static bool isAnySpectrometerInProject()
        {
            // Checks top-level devices and their chained devices for the SPECTROMETER type.
            for (int i = 0; i < ProjectDevices.Count(); i++)
            {
                if (ProjectDevices[i].Type == eDeviceType.SPECTROMETER)
                {
                    return true;
                }
                if (ProjectDevices[i].BusDevices.Count() > 0)
                {
                    for (int j = 0; j < ProjectDevices[i].BusDevices.Count(); j++)
                    {
                        if (ProjectDevices[i].BusDevices[j].Type == eDeviceType.SPECTROMETER)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public static bool isLimitSet(sLimit Limit)
        {
            // Reports whether a limit differs from InitializeLimits' defaults in any compared
            // field: the overall enable flag, mask, each low/high bound, board and exposure. X, Y,
            // Z, the per-channel enable flags, name, bin and capture settings are not compared, so
            // changing only those still counts as unset. Doubles are compared exactly, which
            // matches since defaults and loaded text parse to the same values.
            if (!Limit.Enabled)
            {
                return true; //To avoid superfluous wipe of limits by "reset limits" option
            }
            if (Limit.Enabled_Mask != eDataType.ALL)
            {
                return true;
            }
            if (Limit.Red.Low != 0)
            {
                return true;
            }
            if (Limit.Red.High != 255)
            {
                return true;
            }
            if (Limit.Green.Low != 0)
            {
                return true;
            }
            if (Limit.Green.High != 255)
            {
                return true;
            }
            if (Limit.Blue.Low != 0)
            {
                return true;
            }
            if (Limit.Blue.High != 255)
            {
                return true;
            }
            if (Limit.Hue.Low != 0.0)
            {
                return true;
            }
            if (Limit.Hue.High != 360.0)
            {
                return true;
            }
            if (Limit.Saturation.Low != 0)
            {
                return true;
            }
            if (Limit.Saturation.High != 100)
            {
                return true;
            }
            if (Limit.Intensity.Low != 0)
            {
                return true;
            }
            if (Limit.Intensity.High != 99999)
            {
                return true;
            }
            if (Limit.x.Low != 0.0)
            {
                return true;
            }
            if (Limit.x.High != 0.8)
            {
                return true;
            }
            if (Limit.y.Low != 0.0)
            {
                return true;
            }
            if (Limit.y.High != 0.9)
            {
                return true;
            }
            if (Limit.up.Low != 0.0)
            {
                return true;
            }
            if (Limit.up.High != 0.7)
            {
                return true;
            }
            if (Limit.vp.Low != 0.0)
            {
                return true;
            }
            if (Limit.vp.High != 0.6)
            {
                return true;
            }
            if (Limit.CCT.Low != 1000)
            {
                return true;
            }
            if (Limit.CCT.High != 50000)
            {
                return true;
            }
            if (Limit.CCTduv.Low != -0.7)
            {
                return true;
            }
            if (Limit.CCTduv.High != 0.7)
            {
                return true;
            }
            if (Limit.Wavelength.Low != 380.0)
            {
                return true;
            }
            if (Limit.Wavelength.High != 999.0)
            {
                return true;
            }
            if (Limit.WavelengthPeak.Low != 380.0)
            {
                return true;
            }
            if (Limit.WavelengthPeak.High != 999.0)
            {
                return true;
            }
            if (Limit.AbsInt.Low != 0.0)
            {
                return true;
            }
            if (Limit.AbsInt.High != 9.999e+99)
            {
                return true;
            }
            if (Limit.Board != 0)
            {
                return true;
            }
            if (Limit.Exposure != 0)
            {
                return true;
            }
            return false;
        }
        public static bool areLimitsSet()
        {
            // True if any limit of any top-level or chained device counts as set by isLimitSet;
            // false when none does or the project has no devices.
            for (int i = 0; i < ProjectDevices.Count(); i++)
            {
                for (int j = 0; j < ProjectDevices[i].Limits.Count(); j++)
                {
                    if (isLimitSet(ProjectDevices[i].Limits[j]))
                    {
                        return true;
                    }
                }
                if (ProjectDevices[i].BusDevices.Count() > 0)
                {
                    for (int k = 0; k < ProjectDevices[i].BusDevices.Count(); k++)
                    {
                        for (int l = 0; l < ProjectDevices[i].BusDevices[k].Limits.Count(); l++)
                        {
                            if (isLimitSet(ProjectDevices[i].BusDevices[k].Limits[l]))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        public static string GetLatestUsedDirectory(string defaultPath)
        {
            // Prefers LastPathUsed when it names an existing folder; when it is empty, uses
            // defaultPath if that exists. In every other case, including a non-empty LastPathUsed
            // that no longer exists, returns the user's Personal folder without trying
            // defaultPath.
            string systemDefault = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (LastPathUsed.Length == 0)
            {
                if (!Directory.Exists(defaultPath))
                {
                    return systemDefault;
                }
                else
                {
                    return defaultPath;
                }
            }
            if (!Directory.Exists(LastPathUsed))
            {
                return systemDefault;
            }
            return LastPathUsed;
        }

        public static void OpenEbook(IWin32Window owner, string ebookPath)
        {
            // Opens a document with the system handler on Windows, or elsewhere with the first
            // viewer found at a fixed list of locations, passing the single-quoted path. On
            // Windows a missing file falls through to the 'no viewers' warning; elsewhere a
            // missing file returns silently. Launch errors show the exception message.
            try
            {
                if (isWindows)
                {
                    if (File.Exists(ebookPath))
                    {
                        Process.Start(ebookPath);
                        return;
                    }
                }
                else
                {
                    if (!File.Exists(ebookPath))
                    {
                        return;
                    }
                    ebookPath = "'" + ebookPath + "'";
                    // Use ebook-viewer
                    string check_file = Path.Combine("/", "usr", "bin", "ebook-viewer");
                    if (File.Exists(check_file))
                    {
                        Process.Start(check_file, ebookPath);
                        return;
                    }
                    check_file = Path.Combine("/", "usr", "bin", "foliate");
                    if (File.Exists(check_file))
                    {
                        Process.Start(check_file, ebookPath);
                        return;
                    }
                    check_file = Path.Combine("/", "usr", "bin", "fbreader");
                    if (File.Exists(check_file))
                    {
                        Process.Start(check_file, ebookPath);
                        return;
                    }
                }
                MessageBox.Show(owner, "No known PDF viewers found", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public static void OpenPDF(IWin32Window owner, string pdfPath)
        {
            // Same pattern as OpenEbook for PDF files: the system handler on Windows, otherwise
            // the first existing candidate from a fixed list. The first three candidates are
            // started through a separate runner program and receive no file argument; the others
            // get the single-quoted path.
            try
            {
                if (isWindows)
                {
                    if (File.Exists(pdfPath))
                    {
                        Process.Start(pdfPath);
                        return;
                    }
                }
                else
                {
                    if (!File.Exists(pdfPath))
                    {
                        return;
                    }
                    pdfPath = "'" + pdfPath + "'";
                    // Use flatpak
                    string check_file = Path.Combine("/", "var", "lib", "flatpak", "app", "com.adobe.Reader");
                    if (File.Exists(check_file))
                    {
                        Process.Start("/usr/bin/flatpak", "run com.adobe.Reader");
                        return;
                    }
                    check_file = Path.Combine("/", "var", "lib", "flatpak", "app", "com.github.ahrm.sioyek");
                    if (File.Exists(check_file))
                    {
                        Process.Start("/usr/bin/flatpak", "run com.github.ahrm.sioyek");
                        return;
                    }
                    check_file = Path.Combine("/", "var", "lib", "flatpak", "app", "com.cubocore.CorePDF");
                    if (File.Exists(check_file))
                    {
                        Process.Start("/usr/bin/flatpak", "run com.cubocore.CorePDF");
                        return;
                    }
                    check_file = Path.Combine("/", "usr", "bin", "evince");
                    if (File.Exists(check_file))
                    {
                        Process.Start(check_file, pdfPath);
                        return;
                    }
                    check_file = Path.Combine("/", "usr", "bin", "qpdfview");
                    if (File.Exists(check_file))
                    {
                        Process.Start(check_file, pdfPath);
                        return;
                    }
                    check_file = Path.Combine("/", "usr", "bin", "mupdf");
                    if (File.Exists(check_file))
                    {
                        Process.Start(check_file, pdfPath);
                        return;
                    }
                    check_file = Path.Combine("/", "usr", "bin", "xpdf");
                    if (File.Exists(check_file))
                    {
                        Process.Start(check_file, pdfPath);
                        return;
                    }
                }
                MessageBox.Show(owner, "No known PDF viewers found", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

/*
 * Shows a grid with one row per fibre of every project device, lets the user edit each fibre's
 * limits in place, and runs tests that fill the grid with measured values. Each editable column's
 * Tag holds a path of field names, which reflection follows to read cells from the limits and to
 * write edits back. RowsMap runs parallel to the grid rows and ties row r to its device's limit
 * list and fibre index, so BuildGrid must rebuild both whenever the devices change. A test run
 * opens each primary device's port, captures, and reads every enabled fibre through the Reads
 * table. It checks each value against the fibre's limits, colours failing cells, updates the
 * pass/fail counters, logs the values and plots chromaticity points on the two chart windows.
 * fBuilding stays set while code writes cells, so those writes are not treated as user edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace test_software
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// One family of values: its grid columns are "col" + Name, + "LimitLow" and + "LimitHigh".
        /// Field is the sLimit member holding its limits, Group the Settings_Test_Show flag that
        /// shows it and Mask the Enabled_Mask bit that enables its check.
        /// </summary>
        private struct sFamily
        {
            public string Name;
            public string Header;
            public string Field;
            public string Group;
            public Global.eDataType Mask;
            public sFamily(string Name, string Header, string Field, string Group, Global.eDataType Mask)
            {
                this.Name = Name;
                this.Header = Header;
                this.Field = Field;
                this.Group = Group;
                this.Mask = Mask;
            }
        }
        /// <summary>
        /// The order here sets the grid's column order and, through Distinct keeping the first
        /// occurrence, the order of the View menu groups. Each Name must be unique because columns
        /// are found by "col" + Name. Each Field must be an sLimit field with Low and High members.
        /// Each Group must have a matching static Settings_Test_Show field in Global, or reflection
        /// throws.
        /// </summary>
        private static readonly sFamily[] Families = {
            new sFamily("Red", "Red", "Red", "RGB", Global.eDataType.ALL),
            new sFamily("Green", "Green", "Green", "RGB", Global.eDataType.ALL),
            new sFamily("Blue", "Blue", "Blue", "RGB", Global.eDataType.ALL),
            new sFamily("Hue", "Hue", "Hue", "HS", Global.eDataType.HUE),
            new sFamily("Sat", "Sat", "Saturation", "HS", Global.eDataType.SAT),
            new sFamily("Int", "Int", "Intensity", "Int", Global.eDataType.INT),
            new sFamily("x", "x", "x", "xy", Global.eDataType.xy),
            new sFamily("y", "y", "y", "xy", Global.eDataType.xy),
            new sFamily("cieX", "X", "X", "XYZ", Global.eDataType.ALL),
            new sFamily("cieY", "Y", "Y", "XYZ", Global.eDataType.ALL),
            new sFamily("cieZ", "Z", "Z", "XYZ", Global.eDataType.ALL),
            new sFamily("up", "u'", "up", "upvp", Global.eDataType.ALL),
            new sFamily("vp", "v'", "vp", "upvp", Global.eDataType.ALL),
            new sFamily("CCT", "CCT", "CCT", "CCT", Global.eDataType.CCT),
            new sFamily("CCTdeltauv", "CCT duv", "CCTduv", "CCT", Global.eDataType.CCT),
            new sFamily("Wavelength", "WL", "Wavelength", "WL", Global.eDataType.WAVELENGTH),
            new sFamily("WavelengthPeak", "WL peak", "WavelengthPeak", "WLPeak", Global.eDataType.ALL),
            new sFamily("AbsInt", "Abs. Int", "AbsInt", "AbsInt", Global.eDataType.ALL)
        };

        /// <summary>
        /// One read command of a test run: the families its reply fills, in reply order.
        /// </summary>
        private struct sRead
        {
            public string Group;
            public Global.eFeature Feature;
            public string Command;
            /// <summary>
            /// These are sFamily.Name values, not Field values: the HS read lists "Sat", whose
            /// limits live in Saturation.
            /// </summary>
            public string[] Families;
            public sRead(string Group, Global.eFeature Feature, string Command, params string[] Families)
            {
                this.Group = Group;
                this.Feature = Feature;
                this.Command = Command;
                this.Families = Families;
            }
        }
        /// <summary>
        /// The fibre number is appended to Command at read time, and Families lists the families in
        /// the order the reply gives their values. Every name here must exist in Families, because
        /// ReadDevice looks each one up with First, which throws when nothing matches.
        /// </summary>
        private static readonly sRead[] Reads = {
            new sRead("RGB", Global.eFeature.RGBI, "GETRGBI", "Red", "Green", "Blue"),
            new sRead("HS", Global.eFeature.HSI, "GETHSI", "Hue", "Sat"),
            new sRead("Int", Global.eFeature.INTENSITY, "GETINTENSITY", "Int"),
            new sRead("xy", Global.eFeature.xy, "GETXY", "x", "y"),
            new sRead("XYZ", Global.eFeature.XYZ, "GETXYZ", "cieX", "cieY", "cieZ"),
            new sRead("upvp", Global.eFeature.upvp, "GETUPVP", "up", "vp"),
            new sRead("CCT", Global.eFeature.CCT, "GETCCT", "CCT", "CCTdeltauv"),
            new sRead("WL", Global.eFeature.WAVELENGTH, "GETWAVELENGTH", "Wavelength"),
            new sRead("WLPeak", Global.eFeature.PEAK_WAVELENGTH, "GETPEAKWAVELENGTH", "WavelengthPeak"),
            new sRead("AbsInt", Global.eFeature.ABSINT, "GETABSINT", "AbsInt")
        };

        /// <summary>
        /// The fibre shown in a grid row: its device and its index in that device's limits.
        /// </summary>
        private struct sRow
        {
            public string SN;
            /// <summary>
            /// This is the device's own list object, so assigning Limits[Fiber] through a row
            /// changes the device's limits directly.
            /// </summary>
            public List<Global.sLimit> Limits;
            public int Fiber;
        }
        /// <summary>
        /// Entry r describes grid row r. AddDeviceRows adds both together, and the grid cannot be
        /// sorted, so the indexes stay aligned.
        /// </summary>
        private List<sRow> RowsMap = new List<sRow>();
        /// <summary>
        /// Set while code writes cells, so grdLimits_CellValueChanged skips those writes instead of
        /// committing them back into the limits.
        /// </summary>
        private bool fBuilding = false;
        /// <summary>
        /// Both chart windows live as long as this window; closing one by the user only hides it.
        /// </summary>
        private frmCIE1931 CIE1931 = new frmCIE1931();
        private frmCIE1976 CIE1976 = new frmCIE1976();

        public frmMain()
        {
            InitializeComponent();
            this.Text = Global.Project_Name;
            // Device, fibre and limit columns; a column's Tag is the path of its sLimit field
            AddColumn("colSN", "Device", typeof(string), true, null);
            // A non-null Tag marks a column as editable limit data. AddDeviceRows fills it and
            // grdLimits_CellValueChanged commits it; columns with a null Tag are skipped by both.
            AddColumn("colEnabled", "On", typeof(bool), false, new string[] { "Enabled" });
            AddColumn("colFiber", "Fiber", typeof(string), false, new string[] { "Name" });
            AddColumn("colBoard", "Board", typeof(int), false, new string[] { "Board" });
            foreach (sFamily F in Families)
            {
                // The low and high limit columns of a family are int when its sLimit field is an
                // sLimitValInt and double otherwise. The measured column gets the same type.
                Type ValueType = typeof(Global.sLimit).GetField(F.Field).FieldType == typeof(Global.sLimitValInt) ? typeof(int) : typeof(double);
                // The measured-value column has no Tag and is read-only, so it is written only by
                // CheckValue during a test.
                AddColumn("col" + F.Name, F.Header, ValueType, true, null);
                // The Tag path { Field, "Low" } lets GetField and SetField reach, for example,
                // Red.Low of a fibre's limit.
                AddColumn("col" + F.Name + "LimitLow", F.Header + " low", ValueType, false, new string[] { F.Field, "Low" });
                AddColumn("col" + F.Name + "LimitHigh", F.Header + " high", ValueType, false, new string[] { F.Field, "High" });
            }
            // View menu: one item per show flag, then Check limits
            foreach (string Group in Families.Select(F => F.Group).Distinct())
            {
                // The Tag names a static bool field of Global; UpdateMenus reads it and
                // mnuViewFlag_Click writes it by reflection.
                AddCheckItem(Group, "Settings_Test_Show" + Group);
            }
            mnuView.DropDownItems.Add(new ToolStripSeparator());
            AddCheckItem("Check limits", "Settings_Test_CheckLimits");
            // Each item's Tag holds its enum value, which UpdateMenus compares with the current
            // setting to check exactly that item.
            foreach (Global.eLoggingMode Mode in Enum.GetValues(typeof(Global.eLoggingMode)))
            {
                mnuLoggingMode.DropDownItems.Add(new ToolStripMenuItem(Mode.ToString(), null, mnuLoggingMode_Click) { Tag = Mode });
            }
            foreach (Global.eLoggingFormat Format in Enum.GetValues(typeof(Global.eLoggingFormat)))
            {
                mnuLoggingFormat.DropDownItems.Add(new ToolStripMenuItem(Format.ToString(), null, mnuLoggingFormat_Click) { Tag = Format });
            }
            // Both charts share one handler, which turns a user close into a hide.
            CIE1931.FormClosing += CIE_FormClosing;
            CIE1976.FormClosing += CIE_FormClosing;
            if (!Global.isWindows)
            {
                this.BackColor = Color.FromArgb(240, 240, 240);
                Global.ColorizeControls(this.Controls);
            }
        }

        private void AddColumn(string Name, string Header, Type ValueType, bool ReadOnly, string[] LimitField)
        {
            // Only bool columns become check boxes; their edits are committed at once by
            // grdLimits_CurrentCellDirtyStateChanged.
            DataGridViewColumn Col = (ValueType == typeof(bool)) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
            Col.Name = Name;
            Col.HeaderText = Header;
            Col.ValueType = ValueType;
            Col.ReadOnly = ReadOnly;
            Col.Tag = LimitField;
            // Sorting would reorder grid rows without reordering RowsMap, breaking the
            // row-to-fibre mapping.
            Col.SortMode = DataGridViewColumnSortMode.NotSortable;
            grdLimits.Columns.Add(Col);
        }

        private void AddCheckItem(string Text, string Flag)
        {
            ToolStripMenuItem Item = new ToolStripMenuItem(Text, null, mnuViewFlag_Click);
            Item.Tag = Flag;
            // CheckOnClick toggles Checked before the Click handler runs, so mnuViewFlag_Click
            // sees the new state.
            Item.CheckOnClick = true;
            mnuView.DropDownItems.Add(Item);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The rows must exist before UpdateMenus, which only sets menu checks and the Dark
            // calibration item.
            BuildGrid();
            UpdateMenus();
        }

        /// <summary>
        /// The chart windows are shown once the window's own loop runs, so that they take input:
        /// on Mono, Shown comes before ShowDialog's loop disables the windows already shown.
        /// </summary>
        private void frmMain_Shown(object sender, EventArgs e)
        {
            // BeginInvoke posts the placement to the message loop instead of running it inside the
            // Shown event.
            BeginInvoke(new Action(() =>
            {
                PlaceChart(CIE1931, Global.Environment_CIE1931Win_x, Global.Environment_CIE1931Win_y, Global.Environment_CIE1931Win_Shown);
                PlaceChart(CIE1976, Global.Environment_CIE1976Win_x, Global.Environment_CIE1976Win_y, Global.Environment_CIE1976Win_Shown);
            }));
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Ends any edit in progress so the cell's value is committed into the limits before
            // the project is saved.
            grdLimits.EndEdit();
            Global.Project_Save(this);
            // A width of 0 tells frmMenu to open the window maximised
            if (this.WindowState == FormWindowState.Maximized)
            {
                Global.Environment_MainWindow_Width = 0;
            }
            else if (this.WindowState == FormWindowState.Normal)
            {
                Global.Environment_MainWindow_x = this.Left;
                Global.Environment_MainWindow_y = this.Top;
                Global.Environment_MainWindow_Width = this.Width;
                Global.Environment_MainWindow_Height = this.Height;
            }
            // Hidden chart windows still report their last Left and Top, so their place is kept
            // even when they are not shown.
            Global.Environment_CIE1931Win_Shown = CIE1931.Visible;
            Global.Environment_CIE1931Win_x = CIE1931.Left;
            Global.Environment_CIE1931Win_y = CIE1931.Top;
            Global.Environment_CIE1976Win_Shown = CIE1976.Visible;
            Global.Environment_CIE1976Win_x = CIE1976.Left;
            Global.Environment_CIE1976Win_y = CIE1976.Top;
            Global.EnvironmentSettings_Save(this);
        }

        // -----------------------------------------------
        // Grid
        // -----------------------------------------------

        /// <summary>
        /// One row per fibre of every device, each primary followed by its bus devices.
        /// </summary>
        private void BuildGrid()
        {
            // Keeps Rows.Clear and the cell writes below from firing commits through
            // grdLimits_CellValueChanged.
            fBuilding = true;
            grdLimits.Rows.Clear();
            RowsMap.Clear();
            // Rows come in this order: a primary's fibres, then each of its bus devices' fibres.
            // RunTest's LogBuffer and chart loop index by this same row order.
            foreach (Global.sDevice Dev in Global.ProjectDevices)
            {
                AddDeviceRows(Dev);
                foreach (Global.sDevice BusDev in Dev.BusDevices)
                {
                    AddDeviceRows(BusDev);
                }
            }
            fBuilding = false;
            // Runs after fBuilding is cleared; it only changes column visibility.
            UpdateColumns();
            // Plotted points belong to the old rows, so they are dropped together with them.
            CIE1931.ClearPoints();
            CIE1976.ClearPoints();
            // An empty result blanks the PASS/FAIL label and gives it the neutral colour, but the
            // counters remain.
            ShowCounters("");
        }

        private void AddDeviceRows(Global.sDevice Dev)
        {
            // A device with no limit entries adds no rows.
            for (int f = 0; f < Dev.Limits.Count; f++)
            {
                int Row = grdLimits.Rows.Add();
                grdLimits["colSN", Row].Value = Dev.SN;
                foreach (DataGridViewColumn Col in grdLimits.Columns)
                {
                    if (Col.Tag != null)
                    {
                        // Each tagged column reads its path from the fibre's limit; for example,
                        // Tag { "Red", "Low" } gives Dev.Limits[f].Red.Low.
                        grdLimits[Col.Index, Row].Value = GetField(Dev.Limits[f], (string[])Col.Tag);
                    }
                }
                // Added right after its row, so the RowsMap index equals the grid row index.
                RowsMap.Add(new sRow { SN = Dev.SN, Limits = Dev.Limits, Fiber = f });
            }
        }

        private void UpdateColumns()
        {
            foreach (sFamily F in Families)
            {
                // A family's measured column is visible when its group is shown; its limit columns
                // also need Check limits. For example, with HS shown and Check limits off, colHue
                // shows while colHueLimitLow and colHueLimitHigh stay hidden.
                bool Shown = isShown(F.Group);
                grdLimits.Columns["col" + F.Name].Visible = Shown;
                grdLimits.Columns["col" + F.Name + "LimitLow"].Visible = Shown && Global.Settings_Test_CheckLimits;
                grdLimits.Columns["col" + F.Name + "LimitHigh"].Visible = Shown && Global.Settings_Test_CheckLimits;
            }
        }

        private void UpdateMenus()
        {
            foreach (ToolStripItem Item in mnuView.DropDownItems)
            {
                // Skips the separator; every other View item carries a Global field name in its
                // Tag.
                if (Item is ToolStripMenuItem)
                {
                    ((ToolStripMenuItem)Item).Checked = (bool)typeof(Global).GetField((string)Item.Tag).GetValue(null);
                }
            }
            foreach (ToolStripMenuItem Item in mnuLoggingMode.DropDownItems)
            {
                Item.Checked = ((Global.eLoggingMode)Item.Tag == Global.Settings_Logging_Mode);
            }
            foreach (ToolStripMenuItem Item in mnuLoggingFormat.DropDownItems)
            {
                Item.Checked = ((Global.eLoggingFormat)Item.Tag == Global.Settings_Logging_OuputFormat);
            }
            // Dark calibration is offered only when the project holds a spectrometer.
            mnuDarkCal.Enabled = Global.isAnySpectrometerInProject();
        }

        private static bool isShown(string Group)
        {
            // Throws if Global has no Settings_Test_Show field for the group.
            return (bool)typeof(Global).GetField("Settings_Test_Show" + Group).GetValue(null);
        }

        /// <summary>
        /// Reads a member of a limit through a path of field names, such as { "Red", "Low" }.
        /// </summary>
        private static object GetField(object Obj, string[] Path)
        {
            foreach (string Name in Path)
            {
                // Each step reads the named field of the previous result. A struct field comes
                // back boxed, so this path can read values but cannot write them.
                Obj = Obj.GetType().GetField(Name).GetValue(Obj);
            }
            return Obj;
        }

        /// <summary>
        /// Writes a member of a boxed limit through a path of field names and returns the box.
        /// </summary>
        private static object SetField(object Obj, string[] Path, int Level, object Value)
        {
            FieldInfo Field = Obj.GetType().GetField(Path[Level]);
            // Recurses to the end of the path, then writes each changed inner box back into its
            // parent on the way out. For { "Red", "Low" } on a boxed limit, it sets Low in a boxed
            // Red and then stores that Red back into the limit's box. The caller must pass the box
            // and use the returned object, since only the box carries the change.
            Field.SetValue(Obj, (Level == Path.Length - 1) ? Value : SetField(Field.GetValue(Obj), Path, Level + 1, Value));
            return Obj;
        }

        private static bool ParseValue(object CellValue, Type ValueType, out object Value)
        {
            // A null cell gives an empty string, which fails every numeric parse.
            string Text = Convert.ToString(CellValue).Trim();
            bool Result = true;
            // For string columns, such as the fibre name, the trimmed text is taken as is and
            // always counts as parsed.
            Value = Text;
            if (ValueType == typeof(int))
            {
                int IntValue;
                Result = int.TryParse(Text, out IntValue);
                Value = IntValue;
            }
            else if (ValueType == typeof(double))
            {
                double DoubleValue;
                // Global.FormatDecimal is applied to the text before the double parse.
                Result = double.TryParse(Global.FormatDecimal(Text), out DoubleValue);
                Value = DoubleValue;
            }
            else if (ValueType == typeof(bool))
            {
                bool BoolValue;
                Result = bool.TryParse(Text, out BoolValue);
                Value = BoolValue;
            }
            // When Result is false, Value holds the type's default, and the caller ignores it.
            return Result;
        }

        /// <summary>
        /// Commits an edited cell into its fibre's limit. A value that does not parse goes back
        /// to the stored one.
        /// </summary>
        private void grdLimits_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indexes belong to headers; fBuilding marks writes made by code, not edits.
            if (fBuilding || e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewColumn Col = grdLimits.Columns[e.ColumnIndex];
            // The device and measured-value columns hold no limit data.
            if (Col.Tag == null)
            {
                return;
            }
            sRow Row = RowsMap[e.RowIndex];
            object Value;
            if (ParseValue(grdLimits[e.ColumnIndex, e.RowIndex].Value, Col.ValueType, out Value))
            {
                // Row.Limits[Row.Fiber] is a struct, so it is passed as a box, changed through
                // SetField and unboxed back into the list entry.
                Row.Limits[Row.Fiber] = (Global.sLimit)SetField(Row.Limits[Row.Fiber], (string[])Col.Tag, 0, Value);
            }
            // Writing back the stored value shows the parsed form of a good edit, or restores the
            // old value after a bad one. fBuilding stops this write from re-entering the handler.
            fBuilding = true;
            grdLimits[e.ColumnIndex, e.RowIndex].Value = GetField(Row.Limits[Row.Fiber], (string[])Col.Tag);
            fBuilding = false;
        }

        private void grdLimits_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Text typed in a number cell that does not parse: the stored value stays
            grdLimits.CancelEdit();
            e.Cancel = false;
        }

        private void grdLimits_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check box commits at once
            if (grdLimits.CurrentCell is DataGridViewCheckBoxCell)
            {
                // Without this, a check box change would reach grdLimits_CellValueChanged only
                // after the cell lost focus.
                grdLimits.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        // -----------------------------------------------
        // Project menu
        // -----------------------------------------------

        private void mnuSetup_Click(object sender, EventArgs e)
        {
            // Pending edits land in the limits before the setup dialog, which may change devices
            // and fibres. Afterwards the rows, RowsMap and menus are rebuilt from the new devices.
            grdLimits.EndEdit();
            using (frmSetup frmS = new frmSetup())
            {
                frmS.ShowDialog(this);
            }
            BuildGrid();
            UpdateMenus();
            Global.Project_Save(this);
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            grdLimits.EndEdit();
            Global.Project_Save(this);
        }

        private void mnuClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        // -----------------------------------------------
        // Test run
        // -----------------------------------------------

        private void mnuTest_Click(object sender, EventArgs e)
        {
            grdLimits.EndEdit();
            // RunTest blocks on the UI thread; disabling the window keeps clicks from reaching the
            // grid or menus meanwhile. Its pass/fail result is not used here.
            this.Enabled = false;
            Cursor = Cursors.WaitCursor;
            RunTest();
            Cursor = Cursors.Default;
            this.Enabled = true;
        }

        /// <summary>
        /// Captures on every primary device, reads each enabled fibre, checks the values against
        /// the limits and updates the counters. A device that cannot be opened or does not
        /// acknowledge the capture stops the run, leaving the counters as they were.
        /// </summary>
        private bool RunTest()
        {
            // Holds one log text per grid row, filled through CheckValue at each row's index; rows
            // that stay empty are not sent to the log.
            string[] LogBuffer = Enumerable.Repeat("", grdLimits.Rows.Count).ToArray();
            bool fPass = true;

            // Clears last run's values and colours, so fibres not read this time show nothing and
            // are not plotted.
            foreach (DataGridViewRow Row in grdLimits.Rows)
            {
                foreach (sFamily F in Families)
                {
                    Row.Cells["col" + F.Name].Value = null;
                    Row.Cells["col" + F.Name].Style.BackColor = Color.Empty;
                }
            }
            // Only primary devices open a port; their bus devices are reached over the same port
            // with BUSGET.
            foreach (Global.sDevice Dev in Global.ProjectDevices)
            {
                clsComm Comm = new clsComm();
                string Response = "";
                if (!Comm.OpenPort(Dev.PortName, Dev.BaudRate))
                {
                    MessageBox.Show(this, "Unable to open port for device with SN:" + Dev.SN, "Test stopped", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ShowCounters("");
                    // Stops before the counters, log, charts and save; values already read from
                    // earlier devices stay in the grid.
                    return false;
                }
                // The capture settings come from the device's first fibre entry, so Dev.Limits
                // must hold at least one entry here.
                Global.sLimit First = Dev.Limits[0];
                int Timeout = Global.GetCaptureTimeout(Dev.HwDescriptor, First.isPWM, First.Capture_Range, First.Capture_PWMframes, Dev.Exposure, Dev.AveragingFactor);
                // The capture command is told whether bus devices are attached. Both a failed send
                // and a reply without "OK" stop the run.
                if (!Global.SendCommand(ref Comm, Global.GetCaptureCommand(First.isPWM, First.Capture_Range, First.Capture_PWMframes, Dev.BusDevices.Count > 0), ref Response, Dev.EORF, Timeout, true) || !Response.Contains("OK"))
                {
                    Comm.ClosePort();
                    MessageBox.Show(this, "The device with SN:" + Dev.SN + " did not acknowledge the capture", "Test stopped", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ShowCounters("");
                    return false;
                }
                // &= evaluates its right side even after a failure, so every device is still read
                // and shown.
                fPass &= ReadDevice(ref Comm, Dev, LogBuffer);
                foreach (Global.sDevice BusDev in Dev.BusDevices)
                {
                    // Here && skips ReadDevice when BUSGET fails, and that failure alone fails the
                    // run. BUSFREE is still sent and its result is ignored.
                    fPass &= Global.SendCommand(ref Comm, "BUSGET" + BusDev.SN, ref Response, "\r\n", 250, true) && ReadDevice(ref Comm, BusDev, LogBuffer);
                    Global.SendCommand(ref Comm, "BUSFREE", ref Response, "\r\n", 80, true);
                }
                Comm.ClosePort();
            }

            if (fPass)
            {
                // Exactly one counter grows per completed run.
                Global.Settings_Test_ResultPass++;
            }
            else
            {
                Global.Settings_Test_ResultFail++;
            }
            // The sum is at least 1 after the increment above, so the division is defined. For
            // example, 3 passes and 1 fail give 75.0.
            Global.Settings_Test_ResultYield = 100.0f * Global.Settings_Test_ResultPass / (Global.Settings_Test_ResultPass + Global.Settings_Test_ResultFail);
            Global.Test_Current_Iteration++;
            ShowCounters(fPass ? "PASS" : "FAIL");

            if (Global.Settings_Logging_Mode != Global.eLoggingMode.DISABLED)
            {
                // Lines of rows that logged nothing stay empty and are skipped.
                foreach (string LogLine in LogBuffer.Where(L => L.Length > 0))
                {
                    Global.LogToBuffer_Process(LogLine);
                }
            }
            // Every fibre read with x,y and u',v' goes on the CIE charts
            for (int r = 0; r < grdLimits.Rows.Count; r++)
            {
                DataGridViewCellCollection Cells = grdLimits.Rows[r].Cells;
                // The point's label is the device SN followed by the fibre name.
                string Name = RowsMap[r].SN + " " + RowsMap[r].Limits[RowsMap[r].Fiber].Name;
                // A point needs both coordinates; a fibre that was skipped or failed to read one
                // of them is not plotted.
                if (Cells["colx"].Value != null && Cells["coly"].Value != null)
                {
                    CIE1931.AddPoint(Convert.ToSingle(Cells["colx"].Value), Convert.ToSingle(Cells["coly"].Value), Name);
                }
                if (Cells["colup"].Value != null && Cells["colvp"].Value != null)
                {
                    CIE1976.AddPoint(Convert.ToSingle(Cells["colup"].Value), Convert.ToSingle(Cells["colvp"].Value), Name);
                }
            }
            // Saving keeps the updated counters and iteration with the project.
            Global.Project_Save(this);
            return fPass;
        }

        /// <summary>
        /// Reads every enabled fibre of a device already addressed on Comm. False when a value
        /// failed its limits or could not be read.
        /// </summary>
        private bool ReadDevice(ref clsComm Comm, Global.sDevice Dev, string[] LogBuffer)
        {
            bool fPass = true;
            for (int f = 0; f < Dev.Limits.Count; f++)
            {
                Global.sLimit Limit = Dev.Limits[f];
                // This is the first row whose SN and fibre index match, or -1 when there is none.
                int Row = RowsMap.FindIndex(R => R.SN == Dev.SN && R.Fiber == f);
                // Disabled fibres are neither read nor logged, and they do not affect the result.
                if (!Limit.Enabled || Row == -1)
                {
                    continue;
                }
                foreach (sRead Read in Reads)
                {
                    // A hidden group, or a feature the device lacks by type and firmware, is
                    // skipped without failing.
                    if (!isShown(Read.Group) || !Global.HasFeature(Dev.Type, Dev.FwVersion, Read.Feature))
                    {
                        continue;
                    }
                    // A spectrometer gives its absolute intensity through its optical head
                    bool WithUnits = (Read.Feature == Global.eFeature.ABSINT) && (Dev.Type == Global.eDeviceType.SPECTROMETER);
                    // The fibre number is one-based and two digits, so the third fibre's RGB read
                    // sends "GETRGBI03".
                    string Command = WithUnits ? Global.Spectrometer_GetHeaderCommand("", Dev.OpticalAdapterSN) : Read.Command + (f + 1).ToString("00");
                    string Response = "";
                    // A failed send fails the run and moves to the next read of the same fibre.
                    if (!Global.SendCommand(ref Comm, Command, ref Response, Dev.EORF))
                    {
                        fPass = false;
                        continue;
                    }
                    // Values are split on spaces with empty entries removed; a reply "120 64 33"
                    // to GETRGBI gives Red 120, Green 64 and Blue 33. Extra values are ignored,
                    // and missing ones leave their families unread without failing.
                    string[] Values = WithUnits ? new string[] { Response } : Response.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int k = 0; k < Read.Families.Length && k < Values.Length; k++)
                    {
                        double Value;
                        if (WithUnits)
                        {
                            // This parse has no failure branch, so its result is always checked.
                            Value = Global.ParseNumericStrWithUnits(Values[k]);
                        }
                        else if (!double.TryParse(Global.FormatDecimal(Values[k]), out Value))
                        {
                            fPass = false;
                            // An unparsable value fails the run, but the remaining values are
                            // still checked.
                            continue;
                        }
                        fPass &= CheckValue(Row, Families.First(F => F.Name == Read.Families[k]), Value, LogBuffer);
                    }
                }
            }
            return fPass;
        }

        /// <summary>
        /// Shows a measured value in its row, checks it against the fibre's limits and logs it.
        /// </summary>
        private bool CheckValue(int Row, sFamily F, double Value, string[] LogBuffer)
        {
            // The limit is read fresh from RowsMap, so edits made since BuildGrid are included.
            Global.sLimit Limit = RowsMap[Row].Limits[RowsMap[Row].Fiber];
            double Low = Convert.ToDouble(GetField(Limit, new string[] { F.Field, "Low" }));
            double High = Convert.ToDouble(GetField(Limit, new string[] { F.Field, "High" }));
            // A value fails only when Check limits is on, the fibre is enabled, its Enabled_Mask
            // shares a bit with the family's Mask, and the value lies outside the bounds. The
            // bounds are inclusive: with Low 10 and High 20, 20 passes and 20.1 fails.
            bool fError = Global.Settings_Test_CheckLimits && Limit.Enabled && ((Limit.Enabled_Mask & F.Mask) != 0) && (Value < Low || Value > High);
            DataGridViewCell Cell = grdLimits.Rows[Row].Cells["col" + F.Name];
            Cell.Value = Value;
            Cell.Style.BackColor = fError ? Color.LightCoral : Color.Empty;
            if (Global.Settings_Logging_Mode != Global.eLoggingMode.DISABLED)
            {
                // Passing values are logged too, with their fail flag and limits.
                Global.LogToBuffer(ref LogBuffer, Row, RowsMap[Row].SN, Limit.Name, F.Header, fError, Value, Low, High);
            }
            return !fError;
        }

        private void ShowCounters(string Result)
        {
            lblResult.Text = Result;
            // Any text other than PASS or FAIL, including the empty string, gets the neutral
            // control colour.
            lblResult.BackColor = (Result == "PASS") ? Color.LightGreen : (Result == "FAIL") ? Color.LightCoral : SystemColors.Control;
            lblCounters.Text = "Pass: " + Global.Settings_Test_ResultPass + "   Fail: " + Global.Settings_Test_ResultFail + "   Yield: " + Global.Settings_Test_ResultYield.ToString("0.0") + " %   Iteration: " + Global.Test_Current_Iteration;
        }

        // -----------------------------------------------
        // Logging and View menus
        // -----------------------------------------------

        private void mnuLoggingMode_Click(object sender, EventArgs e)
        {
            // The Tag holds the enum value set when the item was built.
            Global.Settings_Logging_Mode = (Global.eLoggingMode)((ToolStripItem)sender).Tag;
            UpdateMenus();
        }

        private void mnuLoggingFormat_Click(object sender, EventArgs e)
        {
            Global.Settings_Logging_OuputFormat = (Global.eLoggingFormat)((ToolStripItem)sender).Tag;
            UpdateMenus();
        }

        private void mnuLoggingPath_Click(object sender, EventArgs e)
        {
            string Value = Global.Settings_Logging_Path;
            // Cancel leaves the setting unchanged; an accepted value is stored trimmed.
            if (Global.InputBox(this, "Logging destination", "File, URL or program that receives the log lines:", ref Value) == DialogResult.OK)
            {
                Global.Settings_Logging_Path = Value.Trim();
            }
        }

        private void mnuLoggingTemplate_Click(object sender, EventArgs e)
        {
            string Value = Global.Settings_Logging_RowTemplate;
            if (Global.InputBox(this, "Row template", "[PROJECT_NAME] [DATE] [TIME] [TEST_ITERATION] [SN] [FIBER] [TEST_RESULT] [VALUE] [LIMIT_LOW] [LIMIT_HIGH]:", ref Value) == DialogResult.OK)
            {
                // Unlike the path, the template is stored as typed, without trimming.
                Global.Settings_Logging_RowTemplate = Value;
            }
        }

        private void mnuViewFlag_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem Item = (ToolStripMenuItem)sender;
            // Checked already holds the new state from CheckOnClick. Check limits goes through the
            // same field write, so UpdateColumns refreshes both group and limit visibility.
            typeof(Global).GetField((string)Item.Tag).SetValue(null, Item.Checked);
            UpdateColumns();
        }

        // -----------------------------------------------
        // Charts menu
        // -----------------------------------------------

        /// <summary>
        /// Puts a chart window where it was last left, when that is on a screen.
        /// </summary>
        private void PlaceChart(Form Chart, int x, int y, bool Shown)
        {
            // -1 means no screen contains the saved point; the window then keeps its default start
            // position.
            if (Global.GetScreenFromLocation(new Point(x, y)) != -1)
            {
                Chart.StartPosition = FormStartPosition.Manual;
                Chart.Location = new Point(x, y);
            }
            if (Shown)
            {
                ShowChart(Chart);
            }
        }

        private void ShowChart(Form Chart)
        {
            if (Chart.Visible)
            {
                // An open chart is only brought to the front, so it is never shown twice.
                Chart.Activate();
            }
            else
            {
                Chart.Show(this);
            }
        }

        private void mnuCIE1931_Click(object sender, EventArgs e)
        {
            ShowChart(CIE1931);
        }

        private void mnuCIE1976_Click(object sender, EventArgs e)
        {
            ShowChart(CIE1976);
        }

        private void CIE_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing a chart only hides it, so it keeps its points and its place
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                ((Form)sender).Hide();
            }
        }

        // -----------------------------------------------
        // Limits menu
        // -----------------------------------------------

        private void mnuImportCSV_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlgOpenFile = new OpenFileDialog())
            {
                dlgOpenFile.InitialDirectory = Global.GetLatestUsedDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                dlgOpenFile.Title = "Import limits from CSV file";
                dlgOpenFile.Filter = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
                if (dlgOpenFile.ShowDialog(this) == DialogResult.Cancel)
                {
                    return;
                }
                // Remembers the folder for the next file dialog.
                Global.LastPathUsed = Path.GetDirectoryName(dlgOpenFile.FileName);
                ImportCSV(dlgOpenFile.FileName);
            }
        }

        /// <summary>
        /// Works out the file's layout with the CSV helpers, lets the user confirm it in
        /// frmImportCSV and writes the chosen rows into the grid rows in order. The importable
        /// columns are the fibre name, the board and the limit columns shown.
        /// </summary>
        private void ImportCSV(string FileName)
        {
            grdLimits.EndEdit();
            try
            {
                // The lines go into Global.CSV_Data_Plain, which the CSV helpers and frmImportCSV
                // read from.
                Global.CSV_Data_Plain = File.ReadAllLines(FileName).ToList();
            }
            catch
            {
                MessageBox.Show(this, "An error was found while trying to read the file <" + FileName + ">", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The divider that most lines agree on, and the column count of those lines
            List<KeyValuePair<char, int>> LineDividers = new List<KeyValuePair<char, int>>();
            foreach (string Line in Global.CSV_Data_Plain)
            {
                char LineDivider;
                // GetMinNumberOfColumns takes the count by ref and starts from int.MaxValue. Lines
                // for which it returns false are left out of the vote.
                int LineColumns = int.MaxValue;
                if (CSV.GetMinNumberOfColumns(Line, out LineDivider, ref LineColumns))
                {
                    LineDividers.Add(new KeyValuePair<char, int>(LineDivider, LineColumns));
                }
            }
            if (LineDividers.Count == 0)
            {
                MessageBox.Show(this, "The csv file doesn't have a proper format or is empty!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // The most frequent divider wins; OrderByDescending is stable, so in a tie the divider
            // seen first wins. For example, 40 lines split by ';' and 2 by ',' choose ';'.
            // nColumns is then the largest count among lines using that divider.
            char Divider = LineDividers.GroupBy(D => D.Key).OrderByDescending(G => G.Count()).First().Key;
            int nColumns = LineDividers.Where(D => D.Key == Divider).Max(D => D.Value);
            // The titles row is the first line holding the divider that IsRowTitles accepts; none
            // gives -1 and an empty TitlesRow.
            int TitlesIndex = Global.CSV_Data_Plain.FindIndex(L => L.IndexOf(Divider) != -1 && CSV.IsRowTitles(L, Divider));
            string TitlesRow = (TitlesIndex == -1) ? "" : Global.CSV_Data_Plain[TitlesIndex];

            List<string> Column_Names = new List<string>();
            List<int> Column_Indexes = new List<int>();
            OrderedDictionary GridIndices = new OrderedDictionary();
            foreach (DataGridViewColumn Col in grdLimits.Columns)
            {
                // Every grid column is listed by name and index, in column order, for the CSV
                // helpers.
                GridIndices.Add(Col.Name, Col.Index);
                // colEnabled has a Tag but no "Limit" in its name, so it cannot be imported;
                // hidden limit columns are excluded as well.
                if (Col.Name == "colFiber" || Col.Name == "colBoard" || (Col.Tag != null && Col.Name.Contains("Limit") && Col.Visible))
                {
                    Column_Names.Add(Col.Name == "colFiber" ? "Designator" : Col.HeaderText);
                    Column_Indexes.Add(Col.Index);
                }
            }
            // -1 marks an importable column with no file column assigned yet.
            int[] Column_IndexesCSV = Enumerable.Repeat(-1, Column_Indexes.Count).ToArray();
            CSV.FindStructure(ref Column_Indexes, Divider, ref Column_IndexesCSV, ref GridIndices);
            // Columns are matched by type only in a file without titles; those the titles lack stay unassigned
            if (Column_IndexesCSV.All(I => I == -1))
            {
                // With no titles, Skip(0) searches from the first line; the first non-blank line
                // after the titles is the sample row.
                string TestRow = Global.CSV_Data_Plain.Skip(TitlesIndex + 1).FirstOrDefault(L => L.Trim().Length > 0) ?? "";
                CSV.FindColumnsOrder(this, ref grdLimits, ref Column_Indexes, TestRow, Divider, ref Column_IndexesCSV);
            }
            int RowStart = CSV.FindFirstRowOfInterest(ref grdLimits, ref Column_Indexes, Divider, ref Column_IndexesCSV);

            using (frmImportCSV frmI = new frmImportCSV(FileName, nColumns, Divider, TitlesRow, Column_Names, Column_Indexes, Column_IndexesCSV, RowStart))
            {
                // Closing the dialog without OK writes nothing to the grid.
                if (frmI.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }
            int Row = 0;
            // Grid rows are filled from row 0 in order, with file rows taken from CSV_RowStart in
            // steps of CSV_RowInterval, until either list runs out. For example, start 2, interval
            // 1 and three grid rows use file rows 2, 3 and 4. CSV_RowInterval must be positive for
            // the loop to advance.
            for (int r = Math.Max(0, Global.CSV_RowStart); r < Global.CSV_Data.Count && Row < grdLimits.Rows.Count; r += Global.CSV_RowInterval, Row++)
            {
                string[] Cells = CSV.SplitCSVLine(Global.CSV_Data[r].PlainData, Global.CSV_Data_Divider);
                for (int k = 0; k < Global.CSV_IndexesToParse.Count; k++)
                {
                    // A short line leaves the missing cells unchanged.
                    if (Global.CSV_IndexesToParse[k] < Cells.Length)
                    {
                        // fBuilding is false here, so each write goes through
                        // grdLimits_CellValueChanged. A value that parses is committed into the
                        // limit; anything else is replaced by the stored value.
                        grdLimits[Global.CSV_IndexesGrid[k], Row].Value = Cells[Global.CSV_IndexesToParse[k]];
                    }
                }
            }
        }

        /// <summary>
        /// Sets every selected cell of the limit columns to a value asked for each column.
        /// </summary>
        private void mnuSetCells_Click(object sender, EventArgs e)
        {
            grdLimits.EndEdit();
            // Only limit columns count, each once and in display order; this order sets both the
            // dialog's column order and the indexes into SelectedValues.
            List<DataGridViewColumn> Columns = grdLimits.SelectedCells.Cast<DataGridViewCell>().Select(C => C.OwningColumn)
                .Where(C => C.Tag != null && C.Name.Contains("Limit")).Distinct().OrderBy(C => C.DisplayIndex).ToList();
            if (Columns.Count == 0)
            {
                MessageBox.Show(this, "Please, select the limit cells to be set", "No cells selected", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The range of each family is the one of a fibre's initial limits
            List<Global.sLimit> Initial = new List<Global.sLimit>();
            // Initial[0]'s Low and High for each field are passed to the dialog as the bounds for
            // that column.
            Global.InitializeLimits(ref Initial, true, 1);
            using (frmSetCells frmS = new frmSetCells())
            {
                foreach (DataGridViewColumn Col in Columns)
                {
                    string Field = ((string[])Col.Tag)[0];
                    frmS.AddDataColumn(Col.HeaderText, Col.ValueType, Convert.ToDouble(GetField(Initial[0], new string[] { Field, "Low" })), Convert.ToDouble(GetField(Initial[0], new string[] { Field, "High" })));
                }
                if (frmS.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                foreach (DataGridViewCell Cell in grdLimits.SelectedCells)
                {
                    // Selected cells outside the limit columns get -1 and stay unchanged.
                    int Index = Columns.IndexOf(Cell.OwningColumn);
                    if (Index != -1)
                    {
                        // Each write goes through grdLimits_CellValueChanged, so it is parsed and
                        // committed like a typed value.
                        Cell.Value = frmS.SelectedValues[Index];
                    }
                }
            }
        }

        private void mnuPrinterPort_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current printer port settings, with parity and flow
            // control passed as their integer values.
            using (frmSerialPortSettings frmP = new frmSerialPortSettings(Global.Settings_Printing_PortBaudrate, Global.Settings_Printing_PortDataBits, (int)Global.Settings_Printing_PortParity, Global.Settings_Printing_PortStopBits, (int)Global.Settings_Printing_PortFlowControl, Global.Settings_Printing_SerialLinesLimit))
            {
                if (frmP.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                Global.Settings_Printing_PortBaudrate = frmP.GetBaudrate();
                Global.Settings_Printing_PortDataBits = frmP.GetDataBits();
                Global.Settings_Printing_PortParity = (Global.eSerialParity)frmP.GetParity();
                Global.Settings_Printing_PortStopBits = frmP.GetStopBits();
                Global.Settings_Printing_PortFlowControl = (Global.eSerialFlowControl)frmP.GetFlowControl();
                Global.Settings_Printing_SerialLinesLimit = frmP.GetLinesLimit();
            }
            // Reached only after OK, since Cancel returns from the method inside the using block.
            Global.Project_Save(this);
        }

        private void mnuDarkCal_Click(object sender, EventArgs e)
        {
            // This menu item is enabled only when the project holds a spectrometer.
            using (frmDarkCal frmD = new frmDarkCal())
            {
                frmD.ShowDialog(this);
            }
        }
    }
}

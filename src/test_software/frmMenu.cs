/*
 * Runs the start-up menu, where the user creates, opens, imports, exports or deletes projects kept
 * as folders with a project.dat file under the application data "projects" directory. Two overlaid
 * panels, one for a new project and one for the project list, fill themselves by scanning those
 * folders into a list of path, name and description whose indexes match the visible list. Opening
 * or creating a project sets the shared Global project state and runs the setup dialog. The menu
 * then hides while the main window runs modally, and returns when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Drawing;

namespace test_software
{
    /// <summary>
    /// Menu form. The shared AvailableProjectsList is rebuilt by whichever panel was opened last,
    /// so its indexes always refer to the list that panel shows.
    /// </summary>
    public class frmMenu : Form
    {
        public frmMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sizes the form around frameOpenProject with a 15 px margin. With the designer values
        /// (left 17, width 457, top 58, height 193), the client area becomes 489 by 266. The logo
        /// is then pinned to the top-right corner of that new width.
        /// </summary>
        private void frmMenu_Load(object sender, EventArgs e)
        {
            ClientSize = new Size(frameOpenProject.Left + frameOpenProject.Width + 15, frameOpenProject.Top + frameOpenProject.Height + 15);
            picLogo.Location = new Point(this.ClientSize.Width - picLogo.Width, 0);
            // The recolouring and realignment below run only on non-Windows platforms.
            if (!Global.isWindows)
            {
                btnNewProjectOk.BackColor = Color.FromArgb(240, 240, 240);
                btnNewProjectCancel.BackColor = Color.FromArgb(240, 240, 240);
                txtNewProjectDescription.BackColor = Color.FromArgb(240, 240, 240);
                txtNewProjectName.BackColor = Color.FromArgb(240, 240, 240);
                lstNewProject_Templates.BackColor = Color.FromArgb(240, 240, 240);

                btnOpenProject_Cancel.BackColor = Color.FromArgb(240, 240, 240);
                btnOpenProject_Delete.BackColor = Color.FromArgb(240, 240, 240);
                btnOpenProject_Import.BackColor = Color.FromArgb(240, 240, 240);
                btnOpenProject_export.BackColor = Color.FromArgb(240, 240, 240);
                btnOpenProject_Open.BackColor = Color.FromArgb(240, 240, 240);

                // Runs only when the template combo box overlaps the checkbox. For example, if the
                // checkbox sits at left 88 and is 180 wide, it ends at 268, beyond the combo's
                // left of 254. The combo then moves to 273 and gets width 88 + 348 - 273 = 163, so
                // its right edge stays at the description box's right edge of 436. The three
                // labels are right-aligned 5 px left of the name box.
                if (lstNewProject_Templates.Left < (chkTemplate.Left + chkTemplate.Width))
                {
                    lstNewProject_Templates.Left        = chkTemplate.Left + chkTemplate.Width + 5;
                    lstNewProject_Templates.Width       = txtNewProjectDescription.Left + txtNewProjectDescription.Width - lstNewProject_Templates.Left;
                    label11.Left                        = txtNewProjectName.Left - label11.Width - 5;
                    label8.Left                         = txtNewProjectName.Left - label8.Width - 5;
                    label6.Left                         = txtNewProjectName.Left - label6.Width - 5;
                }

                // Keeps the shortcut hints drawn above the option labels they overlap.
                lblKey_C.BringToFront();
                lblKey_O.BringToFront();
                lblKey_ESC.BringToFront();

                Global.ColorizeControls(Controls);

                lstProjects.BackColor = Color.FromArgb(240, 240, 240);
                panelListProjects.BackColor = Color.FromArgb(240, 240, 240);
            }
        }

        /// <summary>
        /// The hover handlers turn an option blue and underlined on enter and restore the
        /// control-text colour on leave. Each new Font is built from the current one, so family and
        /// size are kept and only the style changes.
        /// </summary>
        private void lblOption_Exit_MouseEnter(object sender, EventArgs e)
        {
            lblOption_Exit.ForeColor = Color.Blue;
            lblOption_Exit.Font = new System.Drawing.Font(lblOption_Exit.Font, FontStyle.Italic | FontStyle.Underline);
        }

        private void lblOption_Exit_MouseLeave(object sender, EventArgs e)
        {
            lblOption_Exit.ForeColor = SystemColors.ControlText;
            lblOption_Exit.Font = new System.Drawing.Font(lblOption_Exit.Font, FontStyle.Italic);
        }

        private void lblOption_New_MouseEnter(object sender, EventArgs e)
        {
            lblOption_New.ForeColor = Color.Blue;
            lblOption_New.Font = new System.Drawing.Font(lblOption_New.Font, FontStyle.Italic | FontStyle.Underline);
        }

        private void lblOption_New_MouseLeave(object sender, EventArgs e)
        {
            lblOption_New.ForeColor = SystemColors.ControlText;
            lblOption_New.Font = new System.Drawing.Font(lblOption_New.Font, FontStyle.Italic);
        }

        private void lblOption_Open_MouseEnter(object sender, EventArgs e)
        {
            lblOption_Open.ForeColor = Color.Blue;
            lblOption_Open.Font = new System.Drawing.Font(lblOption_Open.Font, FontStyle.Italic | FontStyle.Underline);
        }

        private void lblOption_Open_MouseLeave(object sender, EventArgs e)
        {
            lblOption_Open.ForeColor = SystemColors.ControlText;
            lblOption_Open.Font = new System.Drawing.Font(lblOption_Open.Font, FontStyle.Italic);
        }

        /// <summary>
        /// If Application.Exit throws, waits two seconds and tries once more. An exception from the
        /// second attempt is not caught here.
        /// </summary>
        private void lblOption_Exit_Click(object sender, EventArgs e)
        {
            try
            {
                Application.Exit();
            }
            catch
            {
                Thread.Sleep(2000);
                Application.Exit();
            }
        }

        /// <summary>
        /// Fills the template combo from every project folder that holds project.dat and whose name
        /// and description can be read. Each combo item and its AvailableProjectsList entry are
        /// added together, so combo index i refers to list entry i. While the scan runs, the form
        /// is disabled and KeyPreview is off, so shortcut keys are ignored.
        /// </summary>
        private void lblOption_New_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            Cursor = Cursors.WaitCursor;
            KeyPreview = false;
            lstNewProject_Templates.Items.Clear();
            AvailableProjectsList.Clear();
            // Folders are taken in enumeration order, unsorted, unlike the sorted list built by
            // the open panel.
            foreach (String projectFolder in Directory.EnumerateDirectories(Path.GetFullPath(Path.Combine(Global.AppData, "projects"))))
            {
                if (File.Exists(Path.GetFullPath(Path.Combine(projectFolder, "project.dat"))))
                {
                    sProject newProject = new sProject();
                    newProject.Path = projectFolder;
                    newProject.Name = "";
                    newProject.Description = "";
                    // Name and Description are preset to "" and filled by reference. Folders whose
                    // details cannot be read are left out of both lists.
                    if (Global.Project_GetNameAndDescription(this, projectFolder, ref newProject.Name, ref newProject.Description))
                    {
                        lstNewProject_Templates.Items.Add(newProject.Name);
                        AvailableProjectsList.Add(newProject);
                    }
                }
            }
            // Preselects the first template, so a checked checkbox with at least one template
            // never has index -1.
            if (lstNewProject_Templates.Items.Count > 0)
            {
                lstNewProject_Templates.SelectedIndex = 0;
            }
            txtNewProjectName.Text = "";
            txtNewProjectDescription.Text = "";
            frameNewProject.BringToFront();
            frameNewProject.Visible = true;
            this.Enabled = true;
            Cursor = Cursors.Default;
            KeyPreview = true;
            txtNewProjectName.Focus();
        }

        private void btnNewProjectCancel_Click(object sender, EventArgs e)
        {
            frameNewProject.Visible = false;
            KeyPreview = true;
        }

        /// <summary>
        /// Enter in a non-empty name box moves focus to the description box. An empty box ignores
        /// Enter.
        /// </summary>
        private void txtNewProjectName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (txtNewProjectName.Text.Length > 0)
            {
                if ((e.KeyChar == '\r') || (e.KeyChar == '\n'))
                {
                    txtNewProjectDescription.Focus();
                }
            }
        }

        /// <summary>
        /// Enter in a non-empty description box acts like the OK button.
        /// </summary>
        private void txtNewProjectDescription_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (txtNewProjectDescription.Text.Length > 0)
            {
                if ((e.KeyChar == '\r') || (e.KeyChar == '\n'))
                {
                    btnNewProjectOk_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Creates the project. It validates the input and makes the folder name, then either
        /// starts empty or loads the chosen template. It saves once, runs setup, derives the test
        /// display settings from the devices, and saves again. Finally it opens the main window
        /// modally in place of the menu.
        /// </summary>
        private void btnNewProjectOk_Click(object sender, EventArgs e)
        {
            // Both checks count trimmed characters. For example, " a " trims to length 1 and is
            // rejected, while "ab" passes.
            if (txtNewProjectName.Text.Trim().Length < 2)
            {
                MessageBox.Show(this, "Please, enter a Project Name of, at least, 2 characters", "Bad Project Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtNewProjectName.Focus();
                return;
            }
            if (txtNewProjectDescription.Text.Trim().Length < 2)
            {
                MessageBox.Show(this, "Please, enter a Description of, at least, 2 characters", "Bad Project Description", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtNewProjectDescription.Focus();
                return;
            }
            String alphaName = Global.GetAlphaNumerical(txtNewProjectName.Text);
            // Stops names whose alphanumeric form is empty, since that form becomes the folder
            // name under "projects".
            if (alphaName.Length == 0)
            {
                MessageBox.Show(this, "The Project Name must contain at least one alphanumerical character.", "Bad Project Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtNewProjectName.Focus();
                return;
            }
            // Clears devices left from any project opened earlier in this session.
            Global.ProjectDevices.Clear();
            sProject newProject = new sProject();
            newProject.Name = txtNewProjectName.Text;
            newProject.Description = txtNewProjectDescription.Text;
            // The folder path comes from the alphanumeric name and is passed through
            // GetAlternateDirectoryName before use.
            newProject.Path = Global.GetAlternateDirectoryName(Path.GetFullPath(Path.Combine(Global.AppData, "projects", alphaName)));

            if (chkTemplate.Checked == false || lstNewProject_Templates.SelectedIndex == -1)
            {
                // Without a template (none asked for, or none to copy from), the project starts
                // from initialised state and an empty device list.
                Global.Project_Initialize();
                Global.ProjectDevices.Clear();
            }
            else
            {
                // ProjectPath points at the template folder only for the load call, then goes back
                // to the new project's folder. If the template fails to load, the method returns
                // before anything is saved.
                Global.ProjectPath = AvailableProjectsList[lstNewProject_Templates.SelectedIndex].Path;
                if (!Global.Project_Load(this)) return;
                Global.ProjectPath = newProject.Path;
            }

            Global.ProjectPath = newProject.Path;
            Global.Project_Name = newProject.Name;
            Global.Project_Description = newProject.Description;
            Global.Project_isNew = true;
            // The first save comes before the setup dialog. The new entry is also appended to
            // AvailableProjectsList and lstProjects together, so their indexes stay aligned.
            Global.Project_Save(this);
            AvailableProjectsList.Add(newProject);
            lstProjects.AddOption(newProject.Name);

            using (frmSetup frmS = new frmSetup())
            {
                frmS.ShowDialog(this);
            }
            // Limit checking during tests is turned on exactly when the project contains a legend.
            if (Global.isAnyLegendInProject())
            {
                Global.Settings_Test_CheckLimits = true;
            }
            else
            {
                Global.Settings_Test_CheckLimits = false;
            }
            bool haveInt = Global.AnyDeviceHasFeature(ref Global.ProjectDevices, Global.eFeature.INTENSITY);
            bool haveAbsInt = Global.AnyDeviceHasFeature(ref Global.ProjectDevices, Global.eFeature.ABSINT);
            // Leaves ShowInt true only if it was already true and some device has INTENSITY. For
            // example, true with no intensity device becomes false.
            Global.Settings_Test_ShowInt &= (Global.Settings_Test_ShowInt & haveInt);
            // When devices offer only the ABSINT feature, absolute intensity display is switched
            // on. In every other case ShowAbsInt is left as it was.
            if (haveInt == false && haveAbsInt == true)
            {
                Global.Settings_Test_ShowAbsInt = true;
            }
            // The second save stores the settings changed after setup.
            Global.Project_Save(this);
            frameNewProject.Visible = false;
            KeyPreview = false;
            this.ShowInTaskbar = false;
            // The menu is hidden and dropped from the taskbar while the main window runs modally.
            // The last lines restore it after ShowDialog returns.
            this.Hide();
            var frmMain = new frmMain();
            // The saved main-window position is used only if GetScreenFromLocation finds a screen
            // for it (anything other than -1). Otherwise the default start position stays.
            if (Global.GetScreenFromLocation(new Point(Global.Environment_MainWindow_x, Global.Environment_MainWindow_y)) != -1)
            {
                frmMain.Left = Global.Environment_MainWindow_x;
                frmMain.Top = Global.Environment_MainWindow_y;
                frmMain.StartPosition = FormStartPosition.Manual;
            }
            // A saved width of 0 means open maximized. A positive width restores the saved size. A
            // negative width keeps the form's default size.
            if (Global.Environment_MainWindow_Width == 0)
            {
                frmMain.WindowState = FormWindowState.Maximized;
            }
            else if (Global.Environment_MainWindow_Width > 0)
            {
                frmMain.Width = Global.Environment_MainWindow_Width;
                frmMain.Height = Global.Environment_MainWindow_Height;
            }
            frmMain.ShowDialog(this);
            frmMain.Dispose();
            KeyPreview = true;
            this.ShowInTaskbar = true;
            this.Show();
        }

        private void btnOpenProject_Cancel_Click(object sender, EventArgs e)
        {
            frameOpenProject.Visible = false;
        }

        /// <summary>
        /// Rebuilds lstProjects and AvailableProjectsList side by side from a sorted list of
        /// project folders, so each option index matches its entry. The form stays disabled and
        /// keys are ignored while it scans.
        /// </summary>
        private void lblOption_Open_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            KeyPreview = false;
            this.Enabled = false;
            lstProjects.ClearOptions();
            AvailableProjectsList.Clear();
            List<String> projectList = Directory.EnumerateDirectories(Path.GetFullPath(Path.Combine(Global.AppData, "projects"))).ToList();
            projectList.Sort();
            foreach (String projectFolder in projectList)
            {
                if (File.Exists(Path.GetFullPath(Path.Combine(projectFolder, "project.dat"))))
                {
                    sProject newProject = new sProject();
                    newProject.Path = projectFolder;
                    newProject.Name = "";
                    newProject.Description = "";
                    if (Global.Project_GetNameAndDescription(this, projectFolder, ref newProject.Name, ref newProject.Description))
                    {
                        lstProjects.AddOption(newProject.Name);
                        AvailableProjectsList.Add(newProject);
                    }
                }
            }
            lstProjects.SelectedIndex = 0;
            frameOpenProject.Visible = true;
            frameOpenProject.BringToFront();
            Cursor = Cursors.Default;
            KeyPreview = true;
            this.Enabled = true;
            lstProjects.Focus();
        }

        /// <summary>
        /// Opens the selected project. It clears and loads devices into Global, then may run setup,
        /// then runs the main window modally. Each early exit restores the cursor, re-enables the
        /// form and turns key handling back on.
        /// </summary>
        private void btnOpenProject_Open_Click(object sender, EventArgs e)
        {
            if (lstProjects.SelectedIndex == -1) return;
            Cursor = Cursors.WaitCursor;
            this.Enabled = false;
            KeyPreview = false;
            Global.ProjectDevices.Clear();
            Global.ProjectPath = AvailableProjectsList[lstProjects.SelectedIndex].Path;
            // Marks the project as existing before loading, unlike the new-project path, which
            // sets it to true.
            Global.Project_isNew = false;
            if (!Global.Project_Load(this))
            {
                MessageBox.Show(this, "An unexpected error was found while trying to open the project <" + AvailableProjectsList[lstProjects.SelectedIndex].Name + ">." + Environment.NewLine + "Please ensure that the project exists and is not being used by any other program", "Unable to open project", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Cursor = Cursors.Default;
                this.Enabled = true;
                KeyPreview = true;
                return;
            }

            // A project with devices needs setup only when UpdatePorts returns false. A project
            // with no devices always goes through setup. Cancelling setup in either case returns
            // to the menu without opening.
            if (Global.ProjectDevices.Count > 0)
            {
                if (!Global.UpdatePorts(this, ref Global.ProjectDevices))
                {
                    using (frmSetup frmS = new frmSetup())
                    {
                        if (frmS.ShowDialog(this) == DialogResult.Cancel)
                        {
                            Cursor = Cursors.Default;
                            this.Enabled = true;
                            KeyPreview = true;
                            return;
                        }

                    }
                }
            }
            else
            {
                using (frmSetup frmS = new frmSetup())
                {
                    if (frmS.ShowDialog(this) == DialogResult.Cancel)
                    {
                        Cursor = Cursors.Default;
                        this.Enabled = true;
                        KeyPreview = true;
                        return;
                    }

                }
            }

            frameOpenProject.Visible = false;
            this.ShowInTaskbar = false;
            this.Hide();
            Cursor = Cursors.Default;
            this.Enabled = true;
            var frmMain = new frmMain();
            if (Global.GetScreenFromLocation(new Point(Global.Environment_MainWindow_x, Global.Environment_MainWindow_y)) != -1)
            {
                frmMain.Left = Global.Environment_MainWindow_x;
                frmMain.Top = Global.Environment_MainWindow_y;
                frmMain.StartPosition = FormStartPosition.Manual;
            }
            if (Global.Environment_MainWindow_Width == 0)
            {
                frmMain.WindowState = FormWindowState.Maximized;
            }
            else if (Global.Environment_MainWindow_Width > 0)
            {
                frmMain.Width = Global.Environment_MainWindow_Width;
                frmMain.Height = Global.Environment_MainWindow_Height;
            }
            frmMain.ShowDialog(this);
            frmMain.Dispose();
            KeyPreview = true;
            this.ShowInTaskbar = true;
            this.Show();
            // On non-Windows platforms, the shortcut hints are brought back to the front after the
            // menu is shown again.
            if (!Global.isWindows)
            {
                lblKey_C.BringToFront();
                lblKey_O.BringToFront();
                lblKey_ESC.BringToFront();
            }
        }

        /// <summary>
        /// Shows the description of the selected project, cut to 140 characters. A 200-character
        /// description shows its first 140 plus "...", which is 143 characters. It also scrolls the
        /// selected option into view and enables the folder link and the open, delete and export
        /// buttons.
        /// </summary>
        private void lstProjects_Click(object sender, EventArgs e)
        {
            if (lstProjects.SelectedIndex == -1) return;
            lblProjectInfo.Text = (AvailableProjectsList[lstProjects.SelectedIndex].Description.Length > 140) ? AvailableProjectsList[lstProjects.SelectedIndex].Description.Substring(0, 140) + "..." : AvailableProjectsList[lstProjects.SelectedIndex].Description;
            lblProjectInfo_OpenFolder.Visible = true;
            panelListProjects.ScrollControlIntoView(lstProjects.GetActiveControl());
            lblProjectInfo_OpenFolder.Enabled = true;
            btnOpenProject_Open.Enabled = true;
            btnOpenProject_Delete.Enabled = true;
            btnOpenProject_export.Enabled = true;
            lstProjects.Focus();
        }

        /// <summary>
        /// Shows the full, uncut description, then opens the project through the Open button.
        /// PerformClick does nothing while that button is disabled.
        /// </summary>
        private void lstProjects_DoubleClick(object sender, EventArgs e)
        {
            if (lstProjects.SelectedIndex == -1) return;
            lblProjectInfo.Text = AvailableProjectsList[lstProjects.SelectedIndex].Description;
            lblProjectInfo_OpenFolder.Visible = true;
            btnOpenProject_Open.PerformClick();
            lblProjectInfo_OpenFolder.Enabled = true;
        }

        /// <summary>
        /// Imports a ZIP bundle into a folder under "projects" named after the archive. For
        /// example, "Demo.zip" goes to projects/Demo.
        /// </summary>
        private void btnOpenProject_Import_Click(object sender, EventArgs e)
        {
            OpenFileDialog openProject = new OpenFileDialog();
            openProject.Filter = "Compressed file (*.zip)|*.zip";
            openProject.Title = "Select Project bundle to Import";

            if (openProject.ShowDialog(this) == DialogResult.Cancel) return;
            // The extension check ignores case. "x.Zip" becomes "ZIP" and passes, while "x.rar" is
            // rejected.
            if (Path.GetExtension(openProject.FileName).ToUpper().Replace(".", "") != "ZIP")
            {
                MessageBox.Show(this, "Wrong file extension!" + Environment.NewLine + "Only compressed ZIP files allowed.", "Wrong file extension", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            String destPath = Path.GetFullPath(Path.Combine(Global.AppData, "projects", Path.GetFileNameWithoutExtension(openProject.FileName)));
            if (Directory.Exists(destPath))
            {
                // Yes unpacks into the existing folder. No switches to the path returned by
                // GetAlternateDirectoryName. Cancel stops the import.
                DialogResult res = MessageBox.Show(this, "The project destination folder already exists." + Environment.NewLine + "Would you like to overwrite it or create a new folder?" + Environment.NewLine + " -Press Yes to overwrite" + Environment.NewLine + " -Press No to create a new folder", "Project folder exists", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (res == DialogResult.No)
                {
                    destPath = Global.GetAlternateDirectoryName(destPath);
                }
                else if (res == DialogResult.Cancel)
                {
                    return;
                }
            }
            Cursor = Cursors.WaitCursor;
            KeyPreview = false;
            this.Enabled = false;
            Global.ZIP_Uncompress(openProject.FileName, destPath);
            sProject newProject = new sProject();
            newProject.Name = "";
            newProject.Description = "";
            newProject.Path = destPath;

            // The imported project is listed only if its name and description can be read, and
            // only once. Otherwise the folder stays on disk but is not shown.
            if (Global.Project_GetNameAndDescription(this, destPath, ref newProject.Name, ref newProject.Description) && !AvailableProjectsList.Exists(P => P.Path == destPath))
            {
                lstProjects.AddOption(newProject.Name);
                AvailableProjectsList.Add(newProject);
            }
            Cursor = Cursors.Default;
            KeyPreview = true;
            this.Enabled = true;
        }

        /// <summary>
        /// Opens the selected project's folder through the shell's "open" verb, so the platform's
        /// default handler shows it.
        /// </summary>
        private void lblProjectInfo_OpenFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (lstProjects.SelectedIndex == -1) return;
            System.Diagnostics.Process.Start(new ProcessStartInfo
            {
                FileName = AvailableProjectsList[lstProjects.SelectedIndex].Path,
                UseShellExecute = true,
                Verb = "open"
            });
        }

        /// <summary>
        /// KeyPreview also serves as a busy flag. Handlers clear it during long work, and this
        /// handler then ignores keys. With no panel visible, Esc, C and O trigger Exit, New and
        /// Open. With a panel visible, only Esc does anything, and it closes that panel.
        /// </summary>
        private void frmMenu_KeyUp(object sender, KeyEventArgs e)
        {
            if (!KeyPreview) return;
            if ((frameNewProject.Visible == false) && (frameOpenProject.Visible == false))
            {
                if (e.KeyCode == Keys.Escape)
                {
                    lblOption_Exit_Click(sender, e);
                    return;
                }
                if (e.KeyCode == Keys.C)
                {
                    lblOption_New_Click(sender, e);
                    return;
                }
                if (e.KeyCode == Keys.O)
                {
                    lblOption_Open_Click(sender, e);
                    return;
                }
            }
            else if (frameOpenProject.Visible == true)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    btnOpenProject_Cancel.PerformClick();
                    return;
                }
            }
            else if (frameNewProject.Visible == true)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    btnNewProjectCancel.PerformClick();
                    return;
                }
            }
        }

        /// <summary>
        /// The template combo is usable only while the checkbox is ticked.
        /// </summary>
        private void chkTemplate_CheckedChanged(object sender, EventArgs e)
        {
            lstNewProject_Templates.Enabled = chkTemplate.Checked;
        }

        /// <summary>
        /// One project found on disk. It is a value type whose Name and Description are filled
        /// through ref arguments.
        /// </summary>
        private struct sProject
        {
            public string Path;
            public string Name;
            public string Description;
        }
        /// <summary>
        /// Mirrors whichever list was filled last, the template combo or lstProjects, entry for
        /// entry. Every add or remove must touch both at the same index.
        /// </summary>
        private List<sProject> AvailableProjectsList = new List<sProject>();

        /// <summary>
        /// After the user confirms, deletes the selected project's folder recursively. It then
        /// removes the list entry and the option at the same index. If the delete throws, a message
        /// is shown and both lists stay unchanged.
        /// </summary>
        private void btnOpenProject_Delete_Click(object sender, EventArgs e)
        {
            if (lstProjects.SelectedIndex == -1) return;
            if (MessageBox.Show(this, "Are you sure you want to delete the project <" + AvailableProjectsList[lstProjects.SelectedIndex].Name + ">?", "Delete?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Cursor = Cursors.WaitCursor;
                KeyPreview = false;
                this.Enabled = false;
                try
                {
                    Directory.Delete(AvailableProjectsList[lstProjects.SelectedIndex].Path, true);
                    AvailableProjectsList.RemoveAt(lstProjects.SelectedIndex);
                    lstProjects.RemoveOption(lstProjects.SelectedIndex);
                    lblProjectInfo.Text = "";
                    lblProjectInfo_OpenFolder.Enabled = false;
                }
                catch
                {
                    MessageBox.Show(this, "Unable to delete project <" + AvailableProjectsList[lstProjects.SelectedIndex].Name + ">!"
                        + Environment.NewLine + "Verify that the project files are not being used by any other programm and you have wnough permission to do this operation.",
                        "Error!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // The action buttons are disabled either way until another project is clicked.
                btnOpenProject_export.Enabled = false;
                btnOpenProject_Delete.Enabled = false;
                btnOpenProject_Open.Enabled = false;
                Cursor = Cursors.Default;
                KeyPreview = true;
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Exports the selected project as a ZIP archive. The save dialog starts in the last used
        /// directory, or in the personal folder when none is known. The chosen directory is
        /// remembered in LastPathUsed.
        /// </summary>
        private void btnOpenProject_export_Click(object sender, EventArgs e)
        {
            if (lstProjects.SelectedIndex == -1) return;
            SaveFileDialog saveProject = new SaveFileDialog();
            saveProject.InitialDirectory = Global.GetLatestUsedDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            saveProject.Filter = "Compressed file|*.zip";
            saveProject.Title = "Destination for project bundle";
            saveProject.FileName = AvailableProjectsList[lstProjects.SelectedIndex].Name + ".zip";

            if (saveProject.ShowDialog(this) == DialogResult.Cancel) return;
            Global.LastPathUsed = Path.GetDirectoryName(saveProject.FileName);
            Cursor = Cursors.WaitCursor;
            KeyPreview = false;
            this.Enabled = false;
            // EnumerateFiles with only a path lists just the folder's top-level files, so
            // subfolders are not put in the archive.
            IEnumerable<String> files = Directory.EnumerateFiles(AvailableProjectsList[lstProjects.SelectedIndex].Path);
            if (Global.ZIP_Create(saveProject.FileName, files.ToArray<String>()))
            {
                MessageBox.Show(this, "The project has been exported succesfully!", "Project successfully exported!", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(this, "Unable to export the project to <" + saveProject.FileName + ">!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Cursor = Cursors.Default;
            KeyPreview = true;
            this.Enabled = true;
        }

        /// <summary>
        /// Delete in the project list acts like the delete button, which asks for confirmation
        /// first.
        /// </summary>
        private void lstProjects_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                btnOpenProject_Delete.PerformClick();
            }
        }

        /// <summary>
        /// Opens a web page through Process.Start. A Win32Exception is shown only when its
        /// ErrorCode equals the tested value. Any other Win32Exception is ignored, and every other
        /// exception is shown.
        /// </summary>
        private void picLogo_Click(object sender, EventArgs e)
        {
            try
            {
                Process.Start("https://www.vendor.example/");
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                if (noBrowser.ErrorCode == -2147467259)
                    MessageBox.Show(noBrowser.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.Exception other)
            {
                MessageBox.Show(other.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void picCloseOpenProject_Click(object sender, EventArgs e)
        {
            frameOpenProject.Visible = false;
        }

        private void picCloseNewProject_Click(object sender, EventArgs e)
        {
            frameNewProject.Visible = false;
        }

        /// <summary>
        /// Disposes the components container, which holds the tooltip, before the base form is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. Both panels share the location (17, 58) and the size 457 by 193,
        /// and both start hidden, so only one is brought to the front at a time. KeyPreview starts
        /// true, so the form's key handler sees keys pressed in child controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMenu));
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblOption_Exit = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lblKey_ESC = new System.Windows.Forms.Label();
            this.lblOption_New = new System.Windows.Forms.Label();
            this.lblKey_C = new System.Windows.Forms.Label();
            this.lblOption_Open = new System.Windows.Forms.Label();
            this.lblKey_O = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.frameOpenProject = new RoundedContainerLib.RoundedContainerCtl();
            this.picCloseOpenProject = new System.Windows.Forms.PictureBox();
            this.btnOpenProject_Delete = new System.Windows.Forms.Button();
            this.btnOpenProject_export = new System.Windows.Forms.Button();
            this.btnOpenProject_Cancel = new System.Windows.Forms.Button();
            this.btnOpenProject_Import = new System.Windows.Forms.Button();
            this.btnOpenProject_Open = new System.Windows.Forms.Button();
            this.frameProjectInfo = new RoundedContainerLib.RoundedContainerCtl();
            this.lblProjectInfo_OpenFolder = new System.Windows.Forms.LinkLabel();
            this.lblProjectInfo = new System.Windows.Forms.Label();
            this.panelListProjects = new System.Windows.Forms.Panel();
            this.lstProjects = new FlatListLib.FlatListCtl();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.frameNewProject = new RoundedContainerLib.RoundedContainerCtl();
            this.picCloseNewProject = new System.Windows.Forms.PictureBox();
            this.chkTemplate = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.lstNewProject_Templates = new System.Windows.Forms.ComboBox();
            this.btnNewProjectOk = new System.Windows.Forms.Button();
            this.btnNewProjectCancel = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.txtNewProjectDescription = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtNewProjectName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.frameOpenProject.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCloseOpenProject)).BeginInit();
            this.frameProjectInfo.SuspendLayout();
            this.panelListProjects.SuspendLayout();
            this.frameNewProject.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCloseNewProject)).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picLogo.BackColor = System.Drawing.Color.White;
            this.picLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picLogo.Image = global::test_software.Properties.Resources.header_logo;
            this.picLogo.Location = new System.Drawing.Point(286, 0);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(200, 55);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picLogo.TabIndex = 0;
            this.picLogo.TabStop = false;
            this.picLogo.Click += new System.EventHandler(this.picLogo_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(62)))), ((int)(((byte)(88)))));
            this.label2.Location = new System.Drawing.Point(27, 70);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(215, 19);
            this.label2.TabIndex = 2;
            this.label2.Text = "What would you like to do?";
            // 
            // lblOption_Exit
            // 
            this.lblOption_Exit.BackColor = System.Drawing.Color.Transparent;
            this.lblOption_Exit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOption_Exit.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOption_Exit.Location = new System.Drawing.Point(101, 194);
            this.lblOption_Exit.Name = "lblOption_Exit";
            this.lblOption_Exit.Size = new System.Drawing.Size(201, 22);
            this.lblOption_Exit.TabIndex = 2;
            this.lblOption_Exit.Text = "Exit program";
            this.lblOption_Exit.Click += new System.EventHandler(this.lblOption_Exit_Click);
            this.lblOption_Exit.MouseEnter += new System.EventHandler(this.lblOption_Exit_MouseEnter);
            this.lblOption_Exit.MouseLeave += new System.EventHandler(this.lblOption_Exit_MouseLeave);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(67, 194);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(22, 22);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 9;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(67, 108);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(22, 22);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox3.TabIndex = 10;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(67, 151);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(22, 22);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox4.TabIndex = 11;
            this.pictureBox4.TabStop = false;
            // 
            // lblKey_ESC
            // 
            this.lblKey_ESC.AutoSize = true;
            this.lblKey_ESC.BackColor = System.Drawing.Color.Transparent;
            this.lblKey_ESC.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKey_ESC.ForeColor = System.Drawing.Color.Gray;
            this.lblKey_ESC.Location = new System.Drawing.Point(101, 211);
            this.lblKey_ESC.Name = "lblKey_ESC";
            this.lblKey_ESC.Size = new System.Drawing.Size(60, 15);
            this.lblKey_ESC.TabIndex = 12;
            this.lblKey_ESC.Text = "(key: esc)";
            // 
            // lblOption_New
            // 
            this.lblOption_New.BackColor = System.Drawing.Color.Transparent;
            this.lblOption_New.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOption_New.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOption_New.Location = new System.Drawing.Point(101, 108);
            this.lblOption_New.Name = "lblOption_New";
            this.lblOption_New.Size = new System.Drawing.Size(201, 28);
            this.lblOption_New.TabIndex = 0;
            this.lblOption_New.Text = "Create a new project";
            this.lblOption_New.Click += new System.EventHandler(this.lblOption_New_Click);
            this.lblOption_New.MouseEnter += new System.EventHandler(this.lblOption_New_MouseEnter);
            this.lblOption_New.MouseLeave += new System.EventHandler(this.lblOption_New_MouseLeave);
            // 
            // lblKey_C
            // 
            this.lblKey_C.AutoSize = true;
            this.lblKey_C.BackColor = System.Drawing.Color.Transparent;
            this.lblKey_C.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKey_C.ForeColor = System.Drawing.Color.Gray;
            this.lblKey_C.Location = new System.Drawing.Point(101, 125);
            this.lblKey_C.Name = "lblKey_C";
            this.lblKey_C.Size = new System.Drawing.Size(47, 15);
            this.lblKey_C.TabIndex = 14;
            this.lblKey_C.Text = "(key: c)";
            // 
            // lblOption_Open
            // 
            this.lblOption_Open.BackColor = System.Drawing.Color.Transparent;
            this.lblOption_Open.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOption_Open.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOption_Open.Location = new System.Drawing.Point(101, 151);
            this.lblOption_Open.Name = "lblOption_Open";
            this.lblOption_Open.Size = new System.Drawing.Size(201, 28);
            this.lblOption_Open.TabIndex = 1;
            this.lblOption_Open.Text = "View / Open an existing project";
            this.lblOption_Open.Click += new System.EventHandler(this.lblOption_Open_Click);
            this.lblOption_Open.MouseEnter += new System.EventHandler(this.lblOption_Open_MouseEnter);
            this.lblOption_Open.MouseLeave += new System.EventHandler(this.lblOption_Open_MouseLeave);
            // 
            // lblKey_O
            // 
            this.lblKey_O.AutoSize = true;
            this.lblKey_O.BackColor = System.Drawing.Color.Transparent;
            this.lblKey_O.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKey_O.ForeColor = System.Drawing.Color.Gray;
            this.lblKey_O.Location = new System.Drawing.Point(101, 168);
            this.lblKey_O.Name = "lblKey_O";
            this.lblKey_O.Size = new System.Drawing.Size(48, 15);
            this.lblKey_O.TabIndex = 16;
            this.lblKey_O.Text = "(key: o)";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(10, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(260, 32);
            this.pictureBox1.TabIndex = 19;
            this.pictureBox1.TabStop = false;
            // 
            // frameOpenProject
            // 
            this.frameOpenProject.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.frameOpenProject.BackColor = System.Drawing.Color.Transparent;
            this.frameOpenProject.BorderRadius = 12;
            this.frameOpenProject.Controls.Add(this.picCloseOpenProject);
            this.frameOpenProject.Controls.Add(this.btnOpenProject_Delete);
            this.frameOpenProject.Controls.Add(this.btnOpenProject_export);
            this.frameOpenProject.Controls.Add(this.btnOpenProject_Cancel);
            this.frameOpenProject.Controls.Add(this.btnOpenProject_Import);
            this.frameOpenProject.Controls.Add(this.btnOpenProject_Open);
            this.frameOpenProject.Controls.Add(this.frameProjectInfo);
            this.frameOpenProject.Controls.Add(this.panelListProjects);
            this.frameOpenProject.Controls.Add(this.label9);
            this.frameOpenProject.Controls.Add(this.label10);
            this.frameOpenProject.FrontColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(150)))), ((int)(((byte)(198)))));
            this.frameOpenProject.Location = new System.Drawing.Point(17, 58);
            this.frameOpenProject.Name = "frameOpenProject";
            this.frameOpenProject.Size = new System.Drawing.Size(457, 193);
            this.frameOpenProject.TabIndex = 17;
            this.frameOpenProject.Visible = false;
            // 
            // picCloseOpenProject
            // 
            this.picCloseOpenProject.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(150)))), ((int)(((byte)(198)))));
            this.picCloseOpenProject.Image = global::test_software.Properties.Resources.icon_close_mini;
            this.picCloseOpenProject.Location = new System.Drawing.Point(425, 7);
            this.picCloseOpenProject.Name = "picCloseOpenProject";
            this.picCloseOpenProject.Size = new System.Drawing.Size(11, 11);
            this.picCloseOpenProject.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picCloseOpenProject.TabIndex = 11;
            this.picCloseOpenProject.TabStop = false;
            this.picCloseOpenProject.Click += new System.EventHandler(this.picCloseOpenProject_Click);
            // 
            // btnOpenProject_Delete
            // 
            this.btnOpenProject_Delete.Enabled = false;
            this.btnOpenProject_Delete.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenProject_Delete.Image")));
            this.btnOpenProject_Delete.Location = new System.Drawing.Point(144, 154);
            this.btnOpenProject_Delete.Name = "btnOpenProject_Delete";
            this.btnOpenProject_Delete.Size = new System.Drawing.Size(64, 27);
            this.btnOpenProject_Delete.TabIndex = 6;
            this.toolTip1.SetToolTip(this.btnOpenProject_Delete, "Delete project");
            this.btnOpenProject_Delete.UseVisualStyleBackColor = true;
            this.btnOpenProject_Delete.Click += new System.EventHandler(this.btnOpenProject_Delete_Click);
            // 
            // btnOpenProject_export
            // 
            this.btnOpenProject_export.Enabled = false;
            this.btnOpenProject_export.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenProject_export.Image")));
            this.btnOpenProject_export.Location = new System.Drawing.Point(79, 154);
            this.btnOpenProject_export.Name = "btnOpenProject_export";
            this.btnOpenProject_export.Size = new System.Drawing.Size(65, 27);
            this.btnOpenProject_export.TabIndex = 5;
            this.toolTip1.SetToolTip(this.btnOpenProject_export, "Export project");
            this.btnOpenProject_export.UseVisualStyleBackColor = true;
            this.btnOpenProject_export.Click += new System.EventHandler(this.btnOpenProject_export_Click);
            // 
            // btnOpenProject_Cancel
            // 
            this.btnOpenProject_Cancel.Image = global::test_software.Properties.Resources.ico_cancel;
            this.btnOpenProject_Cancel.Location = new System.Drawing.Point(330, 154);
            this.btnOpenProject_Cancel.Name = "btnOpenProject_Cancel";
            this.btnOpenProject_Cancel.Size = new System.Drawing.Size(110, 27);
            this.btnOpenProject_Cancel.TabIndex = 14;
            this.btnOpenProject_Cancel.UseVisualStyleBackColor = true;
            this.btnOpenProject_Cancel.Click += new System.EventHandler(this.btnOpenProject_Cancel_Click);
            // 
            // btnOpenProject_Import
            // 
            this.btnOpenProject_Import.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenProject_Import.Image")));
            this.btnOpenProject_Import.Location = new System.Drawing.Point(14, 154);
            this.btnOpenProject_Import.Name = "btnOpenProject_Import";
            this.btnOpenProject_Import.Size = new System.Drawing.Size(64, 27);
            this.btnOpenProject_Import.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnOpenProject_Import, "Import project");
            this.btnOpenProject_Import.UseVisualStyleBackColor = true;
            this.btnOpenProject_Import.Click += new System.EventHandler(this.btnOpenProject_Import_Click);
            // 
            // btnOpenProject_Open
            // 
            this.btnOpenProject_Open.Enabled = false;
            this.btnOpenProject_Open.Image = global::test_software.Properties.Resources.open_16x16;
            this.btnOpenProject_Open.Location = new System.Drawing.Point(214, 154);
            this.btnOpenProject_Open.Name = "btnOpenProject_Open";
            this.btnOpenProject_Open.Size = new System.Drawing.Size(110, 27);
            this.btnOpenProject_Open.TabIndex = 7;
            this.btnOpenProject_Open.Text = " Open";
            this.btnOpenProject_Open.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOpenProject_Open.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOpenProject_Open.UseVisualStyleBackColor = true;
            this.btnOpenProject_Open.Click += new System.EventHandler(this.btnOpenProject_Open_Click);
            // 
            // frameProjectInfo
            // 
            this.frameProjectInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.frameProjectInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(150)))), ((int)(((byte)(198)))));
            this.frameProjectInfo.BorderRadius = 8;
            this.frameProjectInfo.Controls.Add(this.lblProjectInfo_OpenFolder);
            this.frameProjectInfo.Controls.Add(this.lblProjectInfo);
            this.frameProjectInfo.FrontColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(219)))), ((int)(((byte)(233)))));
            this.frameProjectInfo.Location = new System.Drawing.Point(214, 22);
            this.frameProjectInfo.Name = "frameProjectInfo";
            this.frameProjectInfo.Size = new System.Drawing.Size(226, 126);
            this.frameProjectInfo.TabIndex = 2;
            // 
            // lblProjectInfo_OpenFolder
            // 
            this.lblProjectInfo_OpenFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProjectInfo_OpenFolder.AutoSize = true;
            this.lblProjectInfo_OpenFolder.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(219)))), ((int)(((byte)(233)))));
            this.lblProjectInfo_OpenFolder.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblProjectInfo_OpenFolder.Location = new System.Drawing.Point(151, 105);
            this.lblProjectInfo_OpenFolder.Name = "lblProjectInfo_OpenFolder";
            this.lblProjectInfo_OpenFolder.Size = new System.Drawing.Size(66, 13);
            this.lblProjectInfo_OpenFolder.TabIndex = 9;
            this.lblProjectInfo_OpenFolder.TabStop = true;
            this.lblProjectInfo_OpenFolder.Text = "[open folder]";
            this.lblProjectInfo_OpenFolder.Visible = false;
            this.lblProjectInfo_OpenFolder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblProjectInfo_OpenFolder_LinkClicked);
            // 
            // lblProjectInfo
            // 
            this.lblProjectInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(207)))), ((int)(((byte)(219)))), ((int)(((byte)(233)))));
            this.lblProjectInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProjectInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(82)))), ((int)(((byte)(68)))));
            this.lblProjectInfo.Location = new System.Drawing.Point(11, 9);
            this.lblProjectInfo.Name = "lblProjectInfo";
            this.lblProjectInfo.Size = new System.Drawing.Size(203, 96);
            this.lblProjectInfo.TabIndex = 0;
            // 
            // panelListProjects
            // 
            this.panelListProjects.AutoScroll = true;
            this.panelListProjects.BackColor = System.Drawing.Color.White;
            this.panelListProjects.Controls.Add(this.lstProjects);
            this.panelListProjects.Location = new System.Drawing.Point(14, 22);
            this.panelListProjects.Name = "panelListProjects";
            this.panelListProjects.Size = new System.Drawing.Size(194, 126);
            this.panelListProjects.TabIndex = 0;
            // 
            // lstProjects
            // 
            this.lstProjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lstProjects.Location = new System.Drawing.Point(0, 0);
            this.lstProjects.Name = "lstProjects";
            this.lstProjects.OptionsBackgroundColor = System.Drawing.Color.White;
            this.lstProjects.OptionsBackgroundColorOver = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(234)))), ((int)(((byte)(248)))));
            this.lstProjects.OptionsBackgroundColorSelected = System.Drawing.Color.Blue;
            this.lstProjects.OptionsCursor = System.Windows.Forms.Cursors.Hand;
            this.lstProjects.OptionsFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lstProjects.OptionsHeight = 24;
            this.lstProjects.OptionsTextColor = System.Drawing.SystemColors.ControlText;
            this.lstProjects.OptionsTextOver = System.Drawing.SystemColors.ControlText;
            this.lstProjects.OptionsTextSelected = System.Drawing.Color.White;
            this.lstProjects.SelectedIndex = -1;
            this.lstProjects.SelectedText = "";
            this.lstProjects.Size = new System.Drawing.Size(194, 59);
            this.lstProjects.TabIndex = 3;
            this.lstProjects.Click += new System.EventHandler(this.lstProjects_Click);
            this.lstProjects.DoubleClick += new System.EventHandler(this.lstProjects_DoubleClick);
            this.lstProjects.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstProjects_KeyUp);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(150)))), ((int)(((byte)(198)))));
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(11, 4);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(51, 15);
            this.label9.TabIndex = 1;
            this.label9.Text = "Projects";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(150)))), ((int)(((byte)(198)))));
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(220, 4);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(36, 15);
            this.label10.TabIndex = 3;
            this.label10.Text = "...info";
            // 
            // frameNewProject
            // 
            this.frameNewProject.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.frameNewProject.BackColor = System.Drawing.Color.Transparent;
            this.frameNewProject.BorderRadius = 8;
            this.frameNewProject.Controls.Add(this.picCloseNewProject);
            this.frameNewProject.Controls.Add(this.chkTemplate);
            this.frameNewProject.Controls.Add(this.label11);
            this.frameNewProject.Controls.Add(this.lstNewProject_Templates);
            this.frameNewProject.Controls.Add(this.btnNewProjectOk);
            this.frameNewProject.Controls.Add(this.btnNewProjectCancel);
            this.frameNewProject.Controls.Add(this.label8);
            this.frameNewProject.Controls.Add(this.txtNewProjectDescription);
            this.frameNewProject.Controls.Add(this.label6);
            this.frameNewProject.Controls.Add(this.txtNewProjectName);
            this.frameNewProject.Controls.Add(this.label3);
            this.frameNewProject.ForeColor = System.Drawing.SystemColors.Control;
            this.frameNewProject.FrontColor = System.Drawing.Color.White;
            this.frameNewProject.Location = new System.Drawing.Point(17, 58);
            this.frameNewProject.Name = "frameNewProject";
            this.frameNewProject.Size = new System.Drawing.Size(457, 193);
            this.frameNewProject.TabIndex = 18;
            this.frameNewProject.Visible = false;
            // 
            // picCloseNewProject
            // 
            this.picCloseNewProject.BackColor = System.Drawing.Color.White;
            this.picCloseNewProject.Image = global::test_software.Properties.Resources.icon_close_mini;
            this.picCloseNewProject.Location = new System.Drawing.Point(425, 15);
            this.picCloseNewProject.Name = "picCloseNewProject";
            this.picCloseNewProject.Size = new System.Drawing.Size(11, 11);
            this.picCloseNewProject.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picCloseNewProject.TabIndex = 51;
            this.picCloseNewProject.TabStop = false;
            this.picCloseNewProject.Click += new System.EventHandler(this.picCloseNewProject_Click);
            // 
            // chkTemplate
            // 
            this.chkTemplate.AutoSize = true;
            this.chkTemplate.BackColor = System.Drawing.Color.White;
            this.chkTemplate.ForeColor = System.Drawing.Color.Black;
            this.chkTemplate.Location = new System.Drawing.Point(88, 106);
            this.chkTemplate.Name = "chkTemplate";
            this.chkTemplate.Size = new System.Drawing.Size(150, 17);
            this.chkTemplate.TabIndex = 50;
            this.chkTemplate.Text = "Copy content from project:";
            this.chkTemplate.UseVisualStyleBackColor = false;
            this.chkTemplate.CheckedChanged += new System.EventHandler(this.chkTemplate_CheckedChanged);
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.White;
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Location = new System.Drawing.Point(30, 106);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(54, 13);
            this.label11.TabIndex = 49;
            this.label11.Text = "Template:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lstNewProject_Templates
            // 
            this.lstNewProject_Templates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lstNewProject_Templates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstNewProject_Templates.Enabled = false;
            this.lstNewProject_Templates.FormattingEnabled = true;
            this.lstNewProject_Templates.Location = new System.Drawing.Point(254, 103);
            this.lstNewProject_Templates.Name = "lstNewProject_Templates";
            this.lstNewProject_Templates.Size = new System.Drawing.Size(182, 21);
            this.lstNewProject_Templates.TabIndex = 12;
            // 
            // btnNewProjectOk
            // 
            this.btnNewProjectOk.Image = global::test_software.Properties.Resources.ico_ok;
            this.btnNewProjectOk.Location = new System.Drawing.Point(222, 152);
            this.btnNewProjectOk.Margin = new System.Windows.Forms.Padding(0);
            this.btnNewProjectOk.Name = "btnNewProjectOk";
            this.btnNewProjectOk.Size = new System.Drawing.Size(104, 28);
            this.btnNewProjectOk.TabIndex = 13;
            this.btnNewProjectOk.UseVisualStyleBackColor = true;
            this.btnNewProjectOk.Click += new System.EventHandler(this.btnNewProjectOk_Click);
            // 
            // btnNewProjectCancel
            // 
            this.btnNewProjectCancel.Image = global::test_software.Properties.Resources.ico_cancel;
            this.btnNewProjectCancel.Location = new System.Drawing.Point(332, 152);
            this.btnNewProjectCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnNewProjectCancel.Name = "btnNewProjectCancel";
            this.btnNewProjectCancel.Size = new System.Drawing.Size(104, 28);
            this.btnNewProjectCancel.TabIndex = 46;
            this.btnNewProjectCancel.UseVisualStyleBackColor = true;
            this.btnNewProjectCancel.Click += new System.EventHandler(this.btnNewProjectCancel_Click);
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.White;
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(21, 76);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(63, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "Description:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtNewProjectDescription
            // 
            this.txtNewProjectDescription.Location = new System.Drawing.Point(88, 73);
            this.txtNewProjectDescription.Name = "txtNewProjectDescription";
            this.txtNewProjectDescription.Size = new System.Drawing.Size(348, 20);
            this.txtNewProjectDescription.TabIndex = 11;
            this.txtNewProjectDescription.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNewProjectDescription_KeyPress);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.White;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(46, 48);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(38, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "Name:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtNewProjectName
            // 
            this.txtNewProjectName.Location = new System.Drawing.Point(88, 44);
            this.txtNewProjectName.Name = "txtNewProjectName";
            this.txtNewProjectName.Size = new System.Drawing.Size(197, 20);
            this.txtNewProjectName.TabIndex = 10;
            this.txtNewProjectName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNewProjectName_KeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(94)))), ((int)(((byte)(140)))), ((int)(((byte)(168)))));
            this.label3.Location = new System.Drawing.Point(21, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 19);
            this.label3.TabIndex = 3;
            this.label3.Text = "New project";
            // 
            // frmMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(486, 267);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblKey_O);
            this.Controls.Add(this.lblOption_Open);
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.lblKey_C);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblOption_New);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.lblKey_ESC);
            this.Controls.Add(this.lblOption_Exit);
            this.Controls.Add(this.frameOpenProject);
            this.Controls.Add(this.frameNewProject);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "frmMenu";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Project";
            this.Load += new System.EventHandler(this.frmMenu_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMenu_KeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.frameOpenProject.ResumeLayout(false);
            this.frameOpenProject.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCloseOpenProject)).EndInit();
            this.frameProjectInfo.ResumeLayout(false);
            this.frameProjectInfo.PerformLayout();
            this.panelListProjects.ResumeLayout(false);
            this.frameNewProject.ResumeLayout(false);
            this.frameNewProject.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCloseNewProject)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Owns components created with it, such as toolTip1, so that Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private RoundedContainerLib.RoundedContainerCtl frameOpenProject;
        private RoundedContainerLib.RoundedContainerCtl frameProjectInfo;
        private System.Windows.Forms.Panel panelListProjects;
        private FlatListLib.FlatListCtl lstProjects;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label lblKey_O;
        private System.Windows.Forms.Label lblOption_Open;
        private System.Windows.Forms.Label lblKey_C;
        private System.Windows.Forms.Label lblOption_New;
        private System.Windows.Forms.Label lblKey_ESC;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblOption_Exit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox picLogo;
        private RoundedContainerLib.RoundedContainerCtl frameNewProject;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtNewProjectName;
        private System.Windows.Forms.Button btnNewProjectOk;
        private System.Windows.Forms.Button btnNewProjectCancel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtNewProjectDescription;
        private System.Windows.Forms.Button btnOpenProject_Cancel;
        private System.Windows.Forms.Button btnOpenProject_Import;
        private System.Windows.Forms.Button btnOpenProject_Open;
        private System.Windows.Forms.Label lblProjectInfo;
        private System.Windows.Forms.LinkLabel lblProjectInfo_OpenFolder;
        private System.Windows.Forms.CheckBox chkTemplate;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox lstNewProject_Templates;
        private System.Windows.Forms.Button btnOpenProject_Delete;
        private System.Windows.Forms.Button btnOpenProject_export;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox picCloseOpenProject;
        private System.Windows.Forms.PictureBox picCloseNewProject;
    }
}

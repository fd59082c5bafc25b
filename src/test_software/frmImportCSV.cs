/*
 * Lets the user choose the column divider, map each named grid column to a field of the CSV text,
 * and pick a start row and a row interval, with a live preview. The constructor stores the
 * caller's settings and takes the line count from Global.CSV_Data_Plain. Load sets the title, the
 * divider option and the preview columns, and Shown builds one combo box per column name and fills
 * the row lists. Each change of divider, column, start row or interval re-runs RowPreview, which
 * does nothing until fShown is set. OK writes the divider, index lists, start row, interval and
 * every line that parses into Global, then closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace test_software
{
    public partial class frmImportCSV : Form
    {
		/// <summary>
		/// Count of titles in the titles row; CreateColumnBoxes and UpdateColumnBoxes overwrite it
		/// with the number of fields the titles row splits into.
		/// </summary>
		int nColumns;
		/// <summary>
		/// Fixed at construction; it sets the length of both row lists and bounds the preview loop.
		/// </summary>
		int nRows;
		/// <summary>
		/// Splits TitlesRow into column titles; a value of (char)0 disables the divider group at
		/// Load.
		/// </summary>
		char ColDivider;
		string TitlesRow;
		string Filename;
		private List<string> Column_Names;
		/// <summary>
		/// One entry per column name: the target grid column, or -1; only entries other than -1
		/// reach Global.CSV_IndexesGrid.
		/// </summary>
		private List<int> Column_Indexes;
		/// <summary>
		/// Zero-based CSV field preselected for each column name; a negative entry selects "- not
		/// defined -".
		/// </summary>
		private int[] Column_IndexesCSV;
		/// <summary>
		/// -1 keeps the first line as the start row; any other value is used directly as the
		/// lstRowStart index.
		/// </summary>
		private int RowStartIndex;

		public frmImportCSV(string Filename, int nColumns, char ColDivider, string TitlesRow, List<string> Column_Names, List<int> Column_Indexes,
							int[] Column_IndexesCSV, int RowStartIndex)
		{
			InitializeComponent();
			this.Filename = Filename;
			this.nColumns = nColumns;
			// Read only once, so Global.CSV_Data_Plain must be filled before the form is built.
			this.nRows = Global.CSV_Data_Plain.Count;
			this.ColDivider = ColDivider;
			this.TitlesRow = TitlesRow;
			this.Column_Names = Column_Names;
			this.Column_Indexes = Column_Indexes;
			this.Column_IndexesCSV = Column_IndexesCSV;
			this.RowStartIndex = RowStartIndex;
			if (!Global.isWindows)
			{
				BackColor = Color.FromArgb(240, 240, 240);
				Global.ColorizeControls(this.Controls);
			}
		}

		private void frmImportCSV_Load(object sender, EventArgs e)
		{
			//Filename to title
			if (Filename.Length > 52)
			{
				// Only the last 52 characters are kept; a 60-character path shows characters 8 to
				// 59 after "(...".
				Text += " (..." + Filename.Substring(Filename.Length - 52) + ")";
			}
			else
			{
				Text += " (..." + Filename + ")";
			}
			//Selecting divider character
			if (ColDivider == (char)0)
			{
				// With no divider the user cannot pick one, and btnOK then accepts lines that hold
				// no divider.
				groupDivider.Enabled = false;
			}
			else if (ColDivider == ' ')
			{
				optDivider_Space.Checked = true;
			}
			else if (ColDivider == '\t')
			{
				optDivider_Tab.Checked = true;
			}
			else if (ColDivider == ',')
			{
				optDivider_Comma.Checked = true;
			}
			else
			{
				// Any divider other than space, tab or comma falls back to the semicolon option.
				optDivider_Semicolon.Checked = true;
			}

			//Preview
			DataGridViewColumn dgvCol = new DataGridViewTextBoxColumn();
			// Column 0 holds the designator value, shaded grey, and is shown only when a
			// "Designator" name is mapped.
			dgvCol.ValueType = typeof(string);
			dgvCol.Width = 54;
			dgvCol.ReadOnly = true;
			dgvCol.DefaultCellStyle.BackColor = Color.FromArgb(224, 224, 224);
			dgvCol.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
			dgvCol.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
			dgvCol.HeaderText = "Desig";
			dgvCol.Name = "lblDesig";
			dataGridView1.Columns.Add(dgvCol);
			// One column per name; since designator values go to column 0, the last of these stays
			// blank when a designator is mapped.
			for (int f = 0; f < Column_Names.Count; f++)
			{
				dgvCol = new DataGridViewTextBoxColumn();
				dgvCol.ValueType = typeof(string);
				dgvCol.Width = 54;
				dgvCol.ReadOnly = true;
				dgvCol.HeaderText = "Column " + (f+1).ToString();
				dgvCol.Name = "col" + (f + 1).ToString();
				dataGridView1.Columns.Add(dgvCol);
			}
			// The preview always has five rows.
			for (int f = 0; f < 5; f++)
			{
				dataGridView1.Rows.Add();
			}
			//Height
			Height = btnClose.Top + btnClose.Height + 15 + (Height - ClientRectangle.Height);

		}

		/// <summary>
		/// Same order as Column_Names, so index f refers to the same column in both; combo item 0
		/// is "- not defined -" and item k is CSV field k-1.
		/// </summary>
		private List<ComboBox> Columns_ComboBoxes = new List<ComboBox>();
		private void frmImportCSV_Shown(object sender, EventArgs e)
		{
			//Create column boxes
			CreateColumnBoxes();

			//Rows to start from
			lstRowStart.Items.Clear();
			// Item i is line i of the plain data, so SelectedIndex doubles as a line index.
			for (int f = 1; f <= nRows; f++)
			{
				lstRowStart.Items.Add(f.ToString());
			}
			lstRowStart.SelectedIndex = 0;

			//Row intervals
			lstRowInterval.Items.Clear();
			for (int f = 1; f <= nRows; f++)
			{
				lstRowInterval.Items.Add(f.ToString());
			}
			lstRowInterval.SelectedIndex = 0;

			//Row start
			if (RowStartIndex != -1)
			{
				// Setting SelectedIndex here fires lstRowStart_SelectedIndexChanged, but
				// RowPreview returns at once while fShown is false.
				lstRowStart.SelectedIndex = RowStartIndex;
			}
			else
			{
				lstRowStart.SelectedIndex = 0;
			}

			// Set only after both lists hold valid selections, so the single preview below is the
			// first one that runs.
			fShown = true;

			//Do initial preview
			RowPreview(lstRowStart.SelectedIndex);
		}

		private void frmImportCSV_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
			}
		}

		private void lstColumn_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstRowStart.SelectedIndex != -1)
			{
				RowPreview(lstRowStart.SelectedIndex);
			}
		}

		bool fShown = false;
		private void RowPreview(int Index)
		{
			//Get column divider
			char Divider;
			// Divider follows the option buttons, not ColDivider.
			if (optDivider_Semicolon.Checked)
			{
				Divider = ';';
			}
			else if (optDivider_Space.Checked)
			{
				Divider = ' ';
			}
			else if (optDivider_Comma.Checked)
			{
				Divider = ',';
			}
			else
			{
				Divider = '\t';
			}

			//Rows to show
			string[] Arr;
			int RowT = 0;

			//Don't force an update if not shown yet
			if(!fShown)
			{
				return;
			}

			//Check if any of the columns selected is the desig
			bool DesigExists = false;
			for (int f = 0; f < Columns_ComboBoxes.Count; f++)
			{
				// The designator is recognised only by the exact name "Designator".
				if (Columns_ComboBoxes[f].SelectedIndex > 0 && Column_Names[f] == "Designator")
				{
					DesigExists = true;
					break;
				}
			}
			//Show or hide Desig column
			dataGridView1.Columns[0].Visible = DesigExists;
			//Clear preview
			for (int f = 0; f < dataGridView1.RowCount; f++)
			{
				dataGridView1[0, f].Value = "";
				for (int g = 1; g < dataGridView1.ColumnCount; g++)
				{
					dataGridView1[g, f].Value = "";
				}
			}
			//Preview interval
			int Interval = lstRowInterval.SelectedIndex + 1;
			if (Interval < 1)
			{
				Interval = 1;
			}

			for (int f = lstRowStart.SelectedIndex; f < nRows && RowT < nRows; f += Interval)
			{
				//Get list values from row
				if (Global.CSV_Data_Plain[f].Length > 0)
				{
					try
					{
						// Lines without the divider are skipped; if no line has it, the raw-text
						// fallback below runs.
						if (Global.CSV_Data_Plain[f].IndexOf(Divider) != -1)
						{
							Arr = CSV.SplitCSVLine(Global.CSV_Data_Plain[f], Divider);
							if (Arr.Length > 0)
							{
								int ColT = 1;
								for (int g = 0; g < Columns_ComboBoxes.Count; g++)
								{
									//Column
									if (Columns_ComboBoxes[g].SelectedIndex > 0)
									{
										if (Column_Names[g] == "Designator")
										{
											// SelectedIndex - 1 turns the combo item into a
											// zero-based field; a line with too few fields throws,
											// and the catch skips that row.
											dataGridView1[0, RowT].Value = Arr[Columns_ComboBoxes[g].SelectedIndex - 1].Trim();
										}
										else
										{
											dataGridView1[ColT++, RowT].Value = Arr[Columns_ComboBoxes[g].SelectedIndex - 1].Trim();
										}
									}
								}
								RowT++;
							}
						}
					}
					catch
					{
						//Rows that can't be shown are skipped
					}
				}
			}//f

			// Shows raw lines in column 0, from the start row and stepping by the interval, up to
			// the grid's row count.
			if (RowT == 0)
			{
				//No data preview available ('Unable to parse rows of column data'), then simply show up to first Row rows as text.
				for (int j = lstRowStart.SelectedIndex, i = 0; i < dataGridView1.RowCount && j < Global.CSV_Data_Plain.Count; i++)
				{
					dataGridView1[0, i].Value = Global.CSV_Data_Plain[j];
					//Hide 'extra' columns (won't be used for anything)
					for (int f = 1; f < dataGridView1.ColumnCount; f++)
					{
						dataGridView1[f, i].Value = "";
					}
					j += (lstRowInterval.SelectedIndex + 1);
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			//Row divider
			if (optDivider_Semicolon.Checked)
			{
				// Each branch matches one option button; the four cover every divider choice.
				Global.CSV_Data_Divider = ';';
			}
			else if (optDivider_Space.Checked)
			{
				Global.CSV_Data_Divider = ' ';
			}
			else if (optDivider_Comma.Checked)
			{
				Global.CSV_Data_Divider = ',';
			}
			else if (optDivider_Tab.Checked)
			{
				Global.CSV_Data_Divider = '\t';
			}

			//Data indexes
			Global.CSV_IndexesToParse.Clear();
			Global.CSV_IndexesGrid.Clear();
			bool fUnassigned = false;
			// CSV_IndexesToParse and CSV_IndexesGrid are filled in step, so equal positions pair a
			// zero-based CSV field with a grid column; a name whose grid index is -1 counts as
			// unassigned even when a field is chosen.
			for (int f = 0; f < Columns_ComboBoxes.Count; f++)
			{
				if (Columns_ComboBoxes[f].SelectedIndex > 0 && Column_Indexes[f] != -1)
				{
					Global.CSV_IndexesToParse.Add(Columns_ComboBoxes[f].SelectedIndex - 1);
					Global.CSV_IndexesGrid.Add(Column_Indexes[f]);
				}
				else
				{
					fUnassigned = true;
				}
			}
			//Check for unasigned column to warn
			if (fUnassigned)
			{
				// The default button is No, so pressing Enter cancels the OK.
				if (MessageBox.Show(this, "One of more columns of the grid have been left unassigned." + Environment.NewLine + "Do you want to continue?", "Unassigned columns", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					return;
				}
			}

			Global.CSV_RowStart = lstRowStart.SelectedIndex;
			int Temp = Global.CSV_RowStart;
			Global.CSV_Data.Clear();
			string[] Arr;
			for (int f = 0; f < Global.CSV_Data_Plain.Count; f++)
			{
				bool fBypass = false;
				if (Global.CSV_Data_Plain[f].Length > 0)
				{
					//Check if divider character is in the line to avoid errors (only if this char is used!)
					if (Global.CSV_Data_Plain[f].IndexOf(Global.CSV_Data_Divider) != -1)
					{
						// Only the field count is used here, to check every chosen index is in
						// range; ParseRow stores the untrimmed line.
						Arr = Global.CSV_Data_Plain[f].Split(Global.CSV_Data_Divider);
						for (int g = 0; g < Arr.Length; g++)
						{
							Arr[g] = Arr[g].Trim();
						}

						bool Outofbounds = false;
						//Cycle indexes, check they are in bounds
						for (int g = 0; g < Global.CSV_IndexesToParse.Count; g++)
						{
							//Index out of bounds!
							if (Global.CSV_IndexesToParse[g] >= Arr.Length)
							{
								Outofbounds = true;
								break;
							}
						}
						if (!Outofbounds)
						{
							Global.CSV_Data.Add(ParseRow(f));
							fBypass = true;
						}
					}
					//If divider is not needed, parse it anyway
					else if (!groupDivider.Enabled)
					{
						Global.CSV_Data.Add(ParseRow(f));
						fBypass = true;
					}
				}
				//Out-of-bounds ; remove row from starting in order for user row start selection to work
				if (!fBypass)
				{
					if (f < Global.CSV_RowStart)
					{
						Temp--;
					}
				}
			}
			Global.CSV_RowStart = Temp;
			// Same mapping as the preview: index 0 means interval 1.
			Global.CSV_RowInterval = lstRowInterval.SelectedIndex + 1;

			if (Global.CSV_Data.Count <= 0)
			{
				// No accepted line leaves CSV_Data empty, so the dialog cancels.
				MessageBox.Show(this, "Unable to load CSV data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				DialogResult = DialogResult.Cancel;
				return;
			}
			DialogResult = DialogResult.OK;
		}

		private Global.sCSVdata ParseRow(int RowIndex)
		{
			// Only the line and its index in CSV_Data_Plain are stored; Title stays empty and
			// Data1 and Data2 stay zero.
			Global.sCSVdata Row;
			Row.Title = "";

			Row.RowIndex = RowIndex;
			Row.Data1 = 0;
			Row.Data2 = 0;
			Row.PlainData = Global.CSV_Data_Plain[RowIndex];

			return Row;
		}

		//Create column boxes
		private void CreateColumnBoxes()
		{
			// Clears earlier boxes so a repeat call does not stack controls.
			Columns_ComboBoxes.Clear();
			groupColumns_ScrollPanel.Controls.Clear();

			string[] Arr;
			//Columns to select titles from
			if (TitlesRow.Length > 0)
			{
				Arr = TitlesRow.Split(ColDivider);
			}
			else
			{
				// Without a titles row, fifteen generic names are offered.
				Arr = new string[15] { "Column 1", "Column 2", "Column 3", "Column 4", "Column 5", "Column 6", "Column 7", "Column 8", "Column 9", "Column 10", 
					"Column 11", "Column 12", "Column 13", "Column 14", "Column 15" };
			}
			nColumns = Arr.Length;

			for (int f = 0; f < Column_Names.Count; f++)
			{
				//Label for column
				Label lbl = new Label();
				lbl.Name = "lblCSVCol" + f.ToString();
				// Rows sit 30 pixels apart, starting 25 pixels down; each combo box sits 5 pixels
				// right of its label.
				lbl.Location = new Point(0, f * 30 + 25);
				lbl.AutoSize = false;
				lbl.Size = new Size(110, 15);
				lbl.TextAlign = ContentAlignment.MiddleRight;
				lbl.Text = Column_Names[f] + ":";
				lbl.Visible = true;

				//Combobox with columns
				ComboBox lst = new ComboBox();
				lst.Name = "lstCSVCol" + f.ToString();
				lst.Location = new Point(lbl.Left + lbl.Width + 5, lbl.Top - 3);
				lst.Size = new Size(105, 21);
				lst.DropDownStyle = ComboBoxStyle.DropDownList;
				lst.Items.Add("- not defined -");
				for (int g = 1; g <= nColumns; g++)
				{
					// An empty title is shown as "Column g", using the 1-based field number.
					if (Arr[g - 1].Length > 0)
					{
						lst.Items.Add(Arr[g - 1].Trim());
					}
					else
					{
						lst.Items.Add("Column " + g.ToString());
					}
				}
				lst.Visible = true;

				//Set index
				lst.SelectedIndex = Column_IndexesCSV[f] >= 0 ? Column_IndexesCSV[f] + 1 : 0;

				//Set changed event
				lst.SelectedIndexChanged += new EventHandler(lstColumn_SelectedIndexChanged);
				if (!Global.isWindows)
				{
					lst.BackColor = Color.White;
				}
				//Add to list
				Columns_ComboBoxes.Add(lst);

				//Add control to design
				groupColumns_ScrollPanel.Controls.AddRange(new Control[] { lbl, lst });
			}


		}

		//Update Columns combo boxes
		private void UpdateColumnBoxes()
		{
			// Rebuilds the field names after a divider change; clearing Items sets each box's
			// SelectedIndex to -1, so every mapping then reads as not defined.
			string[] Arr;
			//Columns to select titles from
			if (TitlesRow.Length > 0)
			{
				Arr = TitlesRow.Split(ColDivider);
			}
			else
			{
				Arr = new string[15] { "Column 1", "Column 2", "Column 3", "Column 4", "Column 5", "Column 6", "Column 7", "Column 8", "Column 9", "Column 10", 
					"Column 11", "Column 12", "Column 13", "Column 14", "Column 15" };
			}
			nColumns = Arr.Length;
			//Update column names
			for(int f = 0;f<Columns_ComboBoxes.Count();f++)
			{
				ComboBox lst = Columns_ComboBoxes[f];
				lst.Items.Clear();
				lst.Items.Add("- not defined -");
				for (int g = 1; g <= nColumns; g++)
				{
					if (Arr[g - 1].Length > 0)
					{
						lst.Items.Add(Arr[g - 1].Trim());
					}
					else
					{
						lst.Items.Add("Column " + g.ToString());
					}
				}
				Columns_ComboBoxes[f] = lst;
			}
		}

		private void lstRowStart_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lstRowStart.SelectedIndex != -1)
			{
				RowPreview(lstRowStart.SelectedIndex);
			}
		}

		private void optDivider_Semicolon_Click(object sender, EventArgs e)
		{
			// Clicks before Shown has filled the row list are ignored.
			if(lstRowStart.SelectedIndex == -1)
			{
				return;
			}

			ColDivider = ';';
			//Update columns according to divider selected
			UpdateColumnBoxes();

			RowPreview(lstRowStart.SelectedIndex);
		}

		private void optDivider_Space_Click(object sender, EventArgs e)
		{
			if (lstRowStart.SelectedIndex == -1)
			{
				return;
			}

			ColDivider = ' ';
			//Update columns according to divider selected
			UpdateColumnBoxes();

			RowPreview(lstRowStart.SelectedIndex);
		}

		private void optDivider_Tab_Click(object sender, EventArgs e)
		{
			if (lstRowStart.SelectedIndex == -1)
			{
				return;
			}

			ColDivider = '\t';
			//Update columns according to divider selected
			UpdateColumnBoxes();

			RowPreview(lstRowStart.SelectedIndex);
		}

		private void optDivider_Comma_Click(object sender, EventArgs e)
		{
			if (lstRowStart.SelectedIndex == -1)
			{
				return;
			}

			ColDivider = ',';
			//Update columns according to divider selected
			UpdateColumnBoxes();

			RowPreview(lstRowStart.SelectedIndex);
		}

		private void lstRowInterval_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The preview reads the interval from this list, so any change re-runs it.
			if (lstRowStart.SelectedIndex != -1)
			{
				RowPreview(lstRowStart.SelectedIndex);
			}
		}
    }
}

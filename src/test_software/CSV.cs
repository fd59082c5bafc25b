/*
 * Turns the lines of a delimited text file, held in Global.CSV_Data_Plain, into a mapping from
 * grid columns to file columns. A delimiter and column count are chosen first, then lines are cut
 * into cells with quote handling. File columns are then matched to grid columns either by keywords
 * in a titles row or by whether cells are numeric. All matching writes into Column_IndexCSV, an
 * array parallel to Column_Indexes in which -1 marks a grid column that has no file column yet. A
 * slot is only written while it is still -1, so earlier matches win. That mapping then decides
 * which row is the first real data row.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace test_software
{
    static class CSV
    {
        /// <summary>
        /// Find the number of columns in a row
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="ColDiv"></param>
        /// <param name="ColumnCount"></param>
        /// <returns></returns>
        public static bool GetMinNumberOfColumns(string txt, out char ColDiv, ref int ColumnCount)
        {
            // txtWOQuotes is txt with every quoted span and its quote characters left out, so a
            // delimiter that appears only inside quotes does not decide which delimiter is chosen.
            string[] temp;
            string txtWOQuotes = "";
            // ColDiv starts as ',' and is changed only on a true return, so on false the caller
            // always gets ',' back, even when another delimiter was present.
            ColDiv = ',';
            double dummyNum;

            // State 0 is outside quotes and state 1 is inside; either quote character opens a span
            // and either one closes it, so a span opened by ' can end at ". An unclosed quote
            // drops the rest of the line from txtWOQuotes.
            int state = 0;
            for (int i = 0; i < txt.Length; i++)
            {
                switch (state)
                {
                    case 0:
                        switch (txt[i])
                        {
                            case '"':
                            case '\'':
                                state = 1;
                                break;

                            default:
                                txtWOQuotes += txt[i].ToString();
                                break;
                        }
                        break;

                    case 1:
                        switch (txt[i])
                        {
                            case '"':
                            case '\'':
                                state = 0;
                                break;
                        }
                        break;

                }
            }

            // Only the first delimiter found in the priority order ';', tab, ',', space is tried;
            // the others are never tested. For example, "1;2,5;3" picks ';' even though it also
            // holds a comma.
            if (txtWOQuotes.Contains(';'))
            {
                // The split runs on the full txt, quoted parts included. ColumnCount works as a
                // running minimum across calls. With ColumnCount 5, "a;b;c" gives 3 parts, so
                // ColumnCount becomes 3, ColDiv becomes ';' and the result is true. With
                // ColumnCount 2 the same line returns false and leaves ColumnCount at 2.
                temp = txt.Split(';');
                if (temp.Length <= ColumnCount) // return in case of <=, so we can take care of more than one delimiter
                {
                    ColumnCount = temp.Length;
                    ColDiv = ';';
                    return true;
                }
            }
            else if (txtWOQuotes.Contains('\t'))
            {
                temp = txt.Split('\t');
                if (temp.Length <= ColumnCount) // return in case of <=, so we can take care of more than one delimiter
                {
                    ColumnCount = temp.Length;
                    ColDiv = '\t';
                    return true;
                }
            }
            else if (txtWOQuotes.Contains(','))
            {
                temp = txt.Split(',');
                if (temp.Length <= ColumnCount) // return in case of <=, so we can take care of more than one delimiter
                {
                    ColumnCount = temp.Length;
                    ColDiv = ',';
                    return true;
                }
            }
            else if (txtWOQuotes.Contains(' '))
            {
                temp = txt.Split(' ');
                if (temp.Length <= ColumnCount) // return in case of <=, so we can take care of more than one delimiter
                {
                    ColumnCount = temp.Length;
                    ColDiv = ' ';
                    return true;
                }
            }
            else
            {
                // No delimiter at all's... single value series...
                if (ColumnCount > 1 && double.TryParse(txt, out dummyNum))
                {
                    // A line with no delimiter counts only when the whole line parses as a number
                    // under the current culture and the running count is still above one. A text
                    // line, or a count already at 1, falls through to false.
                    ColumnCount = 1;
                    return true;
                }
            }

            // Couldn't calculate
            return false;
        }

        /// <summary>
        /// Find the order of the columns from the titles row
        /// </summary>
        /// <param name="Column_Indexes"></param>
        /// <param name="TestColDiv"></param>
        /// <param name="Column_IndexCSV"></param>
        /// <param name="GridIndices"></param>
        /// <returns></returns>
        public static bool FindStructure(ref List<Int32> Column_Indexes, char TestColDiv, ref int[] Column_IndexCSV, ref OrderedDictionary GridIndices)
        {
            // ret turns true as soon as any row holding the divider yields a cell, numeric or not,
            // so a true result does not mean that a titles row was found or that any column was
            // mapped.
            bool ret = false;
            double dummyNum;
            bool found_ext = false;
            int index;
            // ExtArr and txtArr are paired by index. ExtArr holds the suffix added to a
            // GridIndices key, and txtArr holds the word the header must contain for that suffix.
            // The last pair is empty, and every header contains "", so the plain key is the
            // fallback after the low and high limit keys.
            string[] ExtArr = { "LimitLow", "LimitHigh", "" };
            string[] txtArr = { "low", "high", "" };

            // Only the first row holding the divider in which no cell parses as a number is treated
            // as the header row.
            // The loop stops after that row, so later header-like rows are never read.
            for (int i = 0; i < Global.CSV_Data_Plain.Count; i++)
            {
                // A line without the divider, such as a caption, is not a titles row
                if (!Global.CSV_Data_Plain[i].Contains(TestColDiv)) continue;
                // Cells come from SplitCSVLine, so a divider inside quotes does not split a title.
                string[] test = CSV.SplitCSVLine(Global.CSV_Data_Plain[i], TestColDiv);

                bool isTitles = true;
                for (Int32 j = 0; j < test.Length; j++)
                {
                    test[j] = test[j].Trim();
                    // Each cell goes through Global.FormatDecimal before the number test; the
                    // first cell that parses rejects the row and ends the scan of its cells.
                    isTitles = isTitles && !double.TryParse(Global.FormatDecimal(test[j]), out dummyNum);
                    ret = true;

                    if (!isTitles) break;
                }

                if (isTitles)
                {
                    // Each header cell is matched against the first keyword in this chain that it
                    // contains, so the order matters. "name" and "designator" come first.
                    // "intensity", which also contains "y", is kept out of the y branch and ends
                    // up in the int branch.
                    for (int c = 0; c < test.Length; c++)
                    {
                        test[c] = test[c].Trim();
                        if (test[c].Length > 0)
                        {
                            // Lowercasing makes every keyword test case-insensitive.
                            test[c] = test[c].ToLower().Trim();
                            if (test[c].Contains("name") || test[c].Contains("designator"))
                            {
                                if (GridIndices.Contains("colFiber"))
                                {
                                    // GridIndices gives a grid column index, and IndexOf turns it
                                    // into a position in Column_Indexes, which is also the slot in
                                    // Column_IndexCSV. A missing position gives -1 and is skipped;
                                    // a slot already set keeps its value, so a duplicate header is
                                    // ignored.
                                    index = Column_Indexes.IndexOf((Int32)GridIndices["colFiber"]);
                                    if (index != -1)
                                        if (Column_IndexCSV[index] == -1)
                                            Column_IndexCSV[index] = c;
                                }
                            }
                            else if (test[c].Contains("board"))
                            {
                                if (GridIndices.Contains("colBoard"))
                                {
                                    index = Column_Indexes.IndexOf((Int32)GridIndices["colBoard"]);
                                    if (index != -1)
                                        if (Column_IndexCSV[index] == -1)
                                            Column_IndexCSV[index] = c;
                                }
                            }
                            else if (test[c].Contains("red"))
                            {
                                if (GridIndices.Contains("colRed"))
                                {
                                    // Only the base key is checked with Contains. Every LimitLow
                                    // and LimitHigh key read in the loop must also be present and
                                    // hold an Int32, because the value is cast directly and the
                                    // cast throws otherwise.
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        // Worked case: "red high" fails k=0, because it has no
                                        // "low", then takes the LimitHigh slot at k=1 if that slot
                                        // is free. Plain "red" reaches k=2. "red low" with its
                                        // LimitLow slot already taken also falls to k=2, because
                                        // "" always matches.
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colRed" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("green"))
                            {
                                if (GridIndices.Contains("colGreen"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colGreen" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("blue"))
                            {
                                if (GridIndices.Contains("colBlue"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colBlue" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("hue"))
                            {
                                if (GridIndices.Contains("colHue"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colHue" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("sat"))
                            {
                                if (GridIndices.Contains("colSat"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colSat" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("x"))
                            {
                                // found_ext records whether a colx slot took this header. If colx
                                // is absent, or has no free matching slot, the same header is
                                // offered to the colcieX keys, so for example "cie x" fills a CIE
                                // column.
                                found_ext = false;
                                if (GridIndices.Contains("colx"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colx" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            found_ext = true;
                                            break;
                                        }
                                    }
                                }

                                if (GridIndices.Contains("colcieX") && found_ext == false)
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colcieX" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("y") && !test[c].Contains("intensity"))
                            {
                                // Same fallback as the x branch: coly is tried first and colcieY
                                // only when coly did not take the header.
                                found_ext = false;
                                if (GridIndices.Contains("coly"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["coly" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            found_ext = true;
                                            break;
                                        }
                                    }
                                }

                                if (GridIndices.Contains("colcieY") && found_ext == false)
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colcieY" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("z"))
                            {
                                if (GridIndices.Contains("colcieZ"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colcieZ" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("wavelength") || test[c].Contains("wl"))
                            {
                                // "wl" is matched as a substring, so any header containing those
                                // two letters lands here unless an earlier keyword matched first.
                                if (GridIndices.Contains("colWavelength"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colWavelength" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("cct"))
                            {
                                if (GridIndices.Contains("colCCT"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colCCT" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("delta"))
                            {
                                // Any header containing "delta" maps to the colCCTdeltauv keys,
                                // but only if it did not already contain "cct", which the branch
                                // above catches first.
                                if (GridIndices.Contains("colCCTdeltauv"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colCCTdeltauv" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (test[c].Contains("int") || test[c].Contains("abs"))
                            {
                                // "int" or "abs" first tries colInt and then colAbsInt, so with
                                // both keys present the first such header fills colInt and a later
                                // one can fill colAbsInt.
                                found_ext = false;
                                if (GridIndices.Contains("colInt"))
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colInt" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            found_ext = true;
                                            break;
                                        }
                                    }
                                }

                                if (GridIndices.Contains("colAbsInt") && found_ext == false)
                                {
                                    for (int k = 0; k < ExtArr.Length; k++)
                                    {
                                        index = Column_Indexes.IndexOf((Int32)GridIndices["colAbsInt" + ExtArr[k]]);
                                        if (index != -1 && test[c].Contains(txtArr[k]) && (Column_IndexCSV[index] == -1))
                                        {
                                            Column_IndexCSV[index] = c;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Once a titles row has been mapped, the outer loop stops, so later rows never
                    // change the mapping.
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Splits one line on delimiter, treating text between a pair of matching ' or " characters
        /// that opens a cell as a single cell; a quote character inside a cell is ordinary text.
        /// The opening and closing quote characters are removed and each part is trimmed.
        /// Example: a,"b,c", gives ["a", "b,c", ""]. An empty input gives an empty array.
        /// </summary>
        public static string[] SplitCSVLine(string input, char delimiter)
        {
            string part = "";
            List<string> parts = new List<string>();
            // state is true inside a quoted cell, and state_val is the quote character that opened
            // it; only the same character closes it, so ' inside a "…" cell is plain text.
            char state_val = '\0';
            bool state = false;
            char[] delims = { '\'', '"', };
            bool endDelim = false;

            // A quote that is never closed keeps the rest of the line, delimiters included, as one
            // cell.
            for (int i = 0; i < input.Length; i++)
            {
                if (state == false)
                {
                    // endDelim records that at least one delimiter was seen, so a line ending in a
                    // delimiter still yields a trailing empty cell.
                    if (input[i] == delimiter)
                    {
                        parts.Add(part.Trim() );
                        part = "";
                        endDelim = true;
                        continue;
                    }

                    // if we find a delimiter at the start of a cell, reset state...
                    if (delims.Contains<char>(input[i]) && part.Trim().Length == 0)
                    {
                        // A quote opens a cell only while the text gathered so far is whitespace;
                        // the opening quote is not stored. Leading spaces before it stay in part
                        // and are removed by the final Trim.
                        state = true;
                        state_val = input[i];
                        continue;
                    }
                    else
                    {
                        // Append to the part
                        part += input[i].ToString();
                    }
                }
                else
                {// state is on, we're expecting a second delimiter or continue
                    // A matching quote preceded by a backslash does not close the cell; both the
                    // backslash and the quote are kept as text. input[i-1] always exists here,
                    // because state only turns on after a character has been read.
                    if (input[i] == state_val && input[i-1] != '\\')
                    {// current is equal to the delim and the previous is not an escape char
                        // After the closing quote, any text up to the next delimiter joins the
                        // same cell, so "ab"cd yields abcd.
                        state = false; // state is off
                        state_val = input[i];
                        continue;
                    }
                    else
                    {// we didn't get ti, append to the part
                        part += input[i].ToString(); // Append to the part
                        continue; 
                    }
                }
            }

            // Last part (if any)
            if (part.Length > 0 || endDelim) parts.Add(part.Trim() );


            return parts.ToArray(); 
        }

        /// <summary>
        /// Given the the columns indexes and the text from a row, try to adjust the order of the columns so that indexes are correct
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataGrid"></param>
        /// <param name="Column_Indexes"></param>
        /// <param name="TestRow"></param>
        /// <param name="ColDiv"></param>
        /// <param name="Column_IndexCSV"></param>
        public static void FindColumnsOrder(System.Windows.Forms.IWin32Window owner, ref DataGridView dataGrid, ref List<Int32> Column_Indexes, string TestRow, char ColDiv, ref int[] Column_IndexCSV)
        {
            // Any exception ends the pass, keeps the slots filled so far, and returns without a
            // message.
            try
            {
                double dummyVal;
                if (TestRow.Length > 0)
                {
                    // A non-empty row without ColDiv assigns nothing and shows nothing; only an
                    // empty row triggers the message below.
                    if (TestRow.Contains(ColDiv))
                    {
                        string[] arr = SplitCSVLine(TestRow, ColDiv);
                        int columnCounter = 0;

                        // i counts every cell, including empty ones that are skipped, so each
                        // stored index is the cell's real position in the file line.
                        for (int i = 0; i < arr.Length; i++)
                        {
                            arr[i] = arr[i].Trim();
                            if (arr[i].Length > 0)
                            { // testing each cell
                                // A numeric cell goes to the first unassigned grid column that is
                                // not of type string, and a non-numeric cell goes to the first
                                // unassigned string column. For grid columns Name (string), X, Y
                                // and the row "F1,0.31,0.33", this gives Name→0, X→1 and Y→2. A
                                // numeric name such as "01" would instead take a number column.
                                bool tryParse = double.TryParse(Global.FormatDecimal(arr[i]), out dummyVal);

                                for (int j = 0; j < Column_Indexes.Count; j++)
                                {
                                    // If column is -1 => Hasn't been determined yet
                                    if (Column_IndexCSV[j] == -1)
                                    {
                                        // for string columns...
                                        if (dataGrid.Columns[Column_Indexes[j]].ValueType == typeof(System.String) && !tryParse)
                                        {
                                            Column_IndexCSV[j] = i;
                                            // columnCounter counts only the assignments made in
                                            // this call. With slots already filled beforehand, it
                                            // may never reach Column_Indexes.Count, and the loop
                                            // then simply runs to the last cell.
                                            columnCounter++;
                                            break;
                                        }
                                        else if (dataGrid.Columns[Column_Indexes[j]].ValueType != typeof(System.String) && tryParse)
                                        {
                                            // for double columns...
                                            Column_IndexCSV[j] = i;
                                            columnCounter++;
                                            break;
                                        }
                                    }
                                }

                                // If found all columns...
                                if (columnCounter == Column_Indexes.Count)
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show(owner, "The csv file doesn't have a proper format or is empty!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// From the columns indexes, try to fiond the row where all fibers are with proper columns
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="Column_Indexes"></param>
        /// <param name="ColDiv"></param>
        /// <param name="Column_IndexCSV"></param>
        /// <returns></returns>
        public static Int32 FindFirstRowOfInterest(ref DataGridView dataGrid, ref List<Int32> Column_Indexes, char ColDiv, ref int[] Column_IndexCSV)
        {
            // Returns the index of the first row in which every mapped file column has a cell
            // whose type agrees with its grid column (a text column takes any cell), or -1 if no
            // row does. Rows without the delimiter are skipped.
            Int32 firstRow = -1;
            double dummyVal;
            string[] arr;
            Int32 requiredColumns = 0;

            // requiredColumns is the number of grid columns that have a file column. If it is
            // zero, the first row holding ColDiv is returned, because the check after its first
            // cell already passes.
            for (int k = 0; k < Column_IndexCSV.Length; k++)
                if (Column_IndexCSV[k] >= 0) requiredColumns++;


            for (int i = 0; i < Global.CSV_Data_Plain.Count; i++)
            {
                // Rows without the delimiter are skipped.
                if (Global.CSV_Data_Plain[i].Contains(ColDiv))
                {
                    Int32 foundCols = 0;
                    arr = CSV.SplitCSVLine(Global.CSV_Data_Plain[i], ColDiv);
                    for (int j = 0; j < arr.Length; j++)
                    {
                        arr[j] = arr[j].Trim();

                        if (arr[j].Length > 0)
                        {
                            // Array.IndexOf finds the slot mapped to file column j; cells in
                            // columns without a mapping are ignored.
                            int indexOf = Array.IndexOf<Int32>(Column_IndexCSV, j);
                            if (indexOf != -1)
                            {
                                // A non-string column needs a cell that parses as a number after
                                // Global.FormatDecimal. A mismatch rejects the row at once, which
                                // also rejects a titles row whenever any number column is mapped.
                                // An empty mapped cell is neither counted nor rejected, so that
                                // row cannot reach the required count.
                                bool r = double.TryParse(Global.FormatDecimal(arr[j]), out dummyVal);
                                // A text column, such as the fibre name, takes numbers too ("01")
                                if (dataGrid.Columns[Column_Indexes[indexOf]].ValueType == typeof(System.String))
                                    foundCols++;
                                else if (dataGrid.Columns[Column_Indexes[indexOf]].ValueType != typeof(System.String) && (r == true))
                                    foundCols++;
                                else
                                    break; // one column doesn't match
                            }
                        }

                        // The count is checked after every cell, so a row is accepted as soon as
                        // all mapped columns have matched, and the cells after that are not
                        // examined.
                        if (foundCols == requiredColumns)
                        {
                            firstRow = i;
                            break;
                        }
                    }

                    // Leaves the row loop once the inner loop has accepted a row.
                    if (foundCols == requiredColumns) break;
                }
            }

            return firstRow;
        }

        /// <summary>
        /// Try to find if the CSV file has got titles...
        /// </summary>
        /// <param name="Txt"></param>
        /// <param name="DividerChar"></param>
        /// <returns></returns>
        public static bool IsRowTitles(string Txt, char DividerChar)
        {
            float dummyNumber = 0;

            // Invalid!!!
            if (Txt.Length == 0) return false;

            // Analyze each value...
            string[] Values = Txt.Split(DividerChar);
            // Plain Split with no quote handling, and float.TryParse under the current culture
            // without Global.FormatDecimal. One numeric cell makes the row count as data.
            // "Name;X;Y" with ';' gives true, and "F1;0.3;0.4" gives false; empty cells do not
            // parse and so never block a true result.
            foreach (string val in Values)
            {
                if (float.TryParse(val, out dummyNumber)) return false; // Not a title!
            }

            // It is a title!
            return true;
        }

        /// <summary>
        /// Filters commas within cells
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string FilterCommas(string txt)
        {
            // Every character inside a double-quoted span, the closing quote included, becomes
            // '#', and the opening quote is dropped. The result is therefore one character shorter
            // per closed quoted span. Single quotes have no effect, and an unclosed quote masks
            // the rest of the line.
            bool inQuotes = false;
            string res = "";
            int i, slen;

            slen = txt.Length;
            // Trace: a,"b,c",d gives a, then the opening quote is dropped, b , c become ###, the
            // closing quote adds a fourth #, and the result is a,####,d.
            for (i = 0; i < slen; i++)
            {
                if (inQuotes == true)
                {
                    if (txt[i] == '\"') inQuotes = false;
                    res += "#";
                }
                else
                {
                    if (txt[i] == '\"') inQuotes = true;
                    else res += txt[i];
                }
            }
            return res;
        }
    }
}

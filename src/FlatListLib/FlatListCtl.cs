/*
 * Shows a vertical list of text options as a stack of Labels, one per option, each Options_Height
 * pixels tall and placed from the top of this UserControl. AddOption, RemoveOption and
 * ClearOptions keep four things in step: the Options_Controls list, the child Controls collection,
 * each label's position and the control's total height. The selection lives in
 * Options_SelectedIndex, which is -1 when nothing is selected. Mouse clicks, the Up and Down keys
 * and the SelectedIndex setter all go through lblOption_Click, which recolours the old and new
 * labels and then raises this control's Click event. A double click or the Enter key raises
 * DoubleClick instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FlatListLib
{
    public class FlatListCtl : UserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The order of this list defines the option indexes, and the label at position i sits at y
        /// = i * Options_Height.
        /// </summary>
        private List<Label> Options_Controls = new List<Label>();
        /// <summary>
        /// Pixel height of each row; the control's height is kept at this value times the number of
        /// options.
        /// </summary>
        private int Options_Height = 20;

        private Color Options_BackgroundColor = SystemColors.ButtonFace;
        private Color Options_BackgroundColorOver = Color.Blue;
        private Color Options_BackgroundColorSelected = Color.BlueViolet;
        private Color Options_TextColor = SystemColors.ControlText;
        private Color Options_TextColorOver = Color.White;
        private Color Options_TextColorSelected = Color.White;
        private Font Options_Font = new Font("Microsoft Sans Serif", 8.25F);
        /// <summary>
        /// True while Options_Font is the font created above, so Dispose may dispose it. The
        /// OptionsFont setter clears this flag so that a font passed in by a caller is not disposed
        /// here.
        /// </summary>
        private bool Options_FontIsOwn = true;
        private Cursor Options_Cursor = Cursors.Hand;
        /// <summary>
        /// -1 means no selection, and the code checks for -1 before it uses this value as an index
        /// into Options_Controls.
        /// </summary>
        private int Options_SelectedIndex = -1;

        public FlatListCtl()
        {
            this.InitializeComponent();
        }
        private void FlatListCtl_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// With nothing selected, either arrow key selects option 0. Otherwise Up and Down move the
        /// selection one step and stop at the ends without wrapping: with 3 options and index 2
        /// selected, Down does nothing. Because moves go through lblOption_Click, keyboard moves
        /// also raise Click.
        /// </summary>
        private void FlatListCtl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                if (Options_SelectedIndex == -1)
                {
                    if (Options_Controls.Count > 0)
                    {
                        lblOption_Click(Options_Controls[0], new EventArgs());
                    }
                    return;
                }
                else
                {
                    if (Options_Controls.Count > 0)
                    {
                        if (e.KeyCode == Keys.Up)
                        {
                            if (Options_SelectedIndex > 0)
                            {
                                lblOption_Click(Options_Controls[Options_SelectedIndex - 1], new EventArgs());
                            }
                        }
                        else if (e.KeyCode == Keys.Down)
                        {
                            if (Options_SelectedIndex < (Options_Controls.Count - 1)) lblOption_Click(Options_Controls[Options_SelectedIndex + 1], new EventArgs());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Carriage return (13) or line feed (10) acts like a double click on the selected option
        /// and raises DoubleClick. These keys are ignored when nothing is selected.
        /// </summary>
        private void FlatListCtl_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Options_SelectedIndex >= 0)
                if (e.KeyChar == (char)13 || e.KeyChar == (char)10) lblOption_MouseDoubleClick(Options_Controls[Options_SelectedIndex], new EventArgs());
        }

        /// <summary>
        /// Measures the text with Options_Font on a temporary Graphics object, which the using
        /// block disposes. The height is used to work out vertical padding.
        /// </summary>
        private float GetTextHeight(string TextToMeasure)
        {
            using (Graphics g = this.CreateGraphics())
            {
                SizeF size = g.MeasureString(TextToMeasure, Options_Font);
                return size.Height;
            }
        }
        /// <summary>
        /// Returns the prefix plus the smallest number from 0 to 199 that no child control uses as
        /// its Name. With children named FLOpt0 and FLOpt2, it returns FLOpt1. If all 200 names are
        /// taken, it returns the bare prefix.
        /// </summary>
        private string GetUnusedControlName(string prefix)
        {
            bool inuse = false;
            if (this.Controls.Count == 0) return prefix + "0";
            for (int i = 0; i < 200; i++)
            {
                inuse = false;
                for (int j = 0; j < this.Controls.Count; j++)
                {
                    if (this.Controls[j].Name == (prefix + i.ToString()))
                    {
                        inuse = true;
                        break;
                    }
                }
                if (inuse == false) return prefix + i.ToString();
            }
            return prefix;
        }
        /// <summary>
        /// Appends a label at y = index * Options_Height across the full client width, then grows
        /// the control to fit. With a row height of 20, the third option goes at y = 40 and the
        /// control becomes 60 pixels tall. The handlers attached here drive hover colours,
        /// selection and double click.
        /// </summary>
        public void AddOption(string OptionText)
        {
            int index = Options_Controls.Count();
            this.SuspendLayout();
            Options_Controls.Add(new Label());

            Options_Controls[index].Location = new Point(0, index * Options_Height);
            // RemoveOption finds the child control to remove by this Name, so each name must
            // differ from the names of the other children.
            Options_Controls[index].Name = GetUnusedControlName("FLOpt");
            Options_Controls[index].AutoSize = false;
            Options_Controls[index].Size = new Size(this.ClientRectangle.Width, Options_Height);
            Options_Controls[index].TabIndex = 0;
            Options_Controls[index].TextAlign = ContentAlignment.MiddleLeft;
            Options_Controls[index].Text = OptionText;
            Options_Controls[index].BackColor = Options_BackgroundColor;
            Options_Controls[index].ForeColor = Options_TextColor;
            Options_Controls[index].Cursor = Options_Cursor;
            Options_Controls[index].Font = Options_Font;
            float textHeight = GetTextHeight(OptionText);
            int vPadding = (int)Math.Floor((Options_Height - textHeight)/2f);

            // Only the left padding is set here. Top padding stays 0 until the OptionsFont setter
            // recomputes it from the text height.
            Options_Controls[index].Padding = new Padding(3, 0, 0, 0);
            Options_Controls[index].MouseEnter += new EventHandler(lblOption_MouseEnter);
            Options_Controls[index].MouseLeave += new EventHandler(lblOption_MouseLeave);
            Options_Controls[index].DoubleClick += new EventHandler(lblOption_MouseDoubleClick);
            Options_Controls[index].Click += new EventHandler(lblOption_Click);

            Options_Controls[index].Visible = true;

            this.Controls.Add(Options_Controls[index]);
            this.ResumeLayout(false);
            this.PerformLayout();
            // Set after layout resumes; 5 options of 20 pixels give a 100-pixel control.
            this.Height = Options_Height * Options_Controls.Count();

            this.Refresh();
        }
        /// <summary>
        /// Indexes at or above the count return with no change. Otherwise the label is taken out of
        /// Controls by Name, disposed and dropped from the list. The remaining labels are then
        /// moved up to close the gap, and the selection is adjusted so it still points at the same
        /// label. Example: with options 0 to 3 and index 3 selected, removing index 1 changes the
        /// selection to 2.
        /// </summary>
        public void RemoveOption(int Index)
        {
            if (Index >= Options_Controls.Count()) return;

            //Remove control from parent
            for (int i = 0; i < this.Controls.Count; i++)
            {
                if (this.Controls[i].Name == Options_Controls[Index].Name)
                {
                    this.Controls.Remove(this.Controls[i]);
                }
            }
            //Remove control from list
            Options_Controls[Index].Dispose();
            // After RemoveAt every later label's index drops by one, which is why the loop below
            // recomputes every position.
            Options_Controls.RemoveAt(Index);
            //Reset locations
            if (Options_Controls.Count() > 0)
            {
                for (int i = 0; i < Options_Controls.Count(); i++)
                {
                    Options_Controls[i].Location = new Point(0, i * Options_Height);
                }
            }
            //Set selected item index if affected
            if(Options_SelectedIndex == Index)
            {
                // Removing the selected option clears the selection rather than moving it to a
                // neighbour.
                Options_SelectedIndex = -1;
            }
            else
            {
                if(Options_SelectedIndex != -1)
                {
                    if (Index < Options_SelectedIndex)
                    {
                        Options_SelectedIndex--;
                    }
                }
            }
            //Changes the height
            this.Height = Options_Height * Options_Controls.Count();
            //Refresh control
            this.Refresh();

        }
        /// <summary>
        /// Takes each label out of Controls and disposes it, then empties the list and clears the
        /// selection. The control shrinks to a height of 1 pixel, not 0.
        /// </summary>
        public void ClearOptions()
        {
            //Remove controls
            for (int i = Options_Controls.Count() - 1; i >= 0; i--)
            {
                this.Controls.Remove(Options_Controls[i]);
                Options_Controls[i].Dispose();
            }
            //Remove control from list
            Options_Controls.Clear();
            //Reset selected index
            Options_SelectedIndex = -1;
            //Changes the height
            this.Height = 1;
            //Refresh control
            this.Refresh();
        }
        /// <summary>
        /// Compares by reference and returns the label's position in Options_Controls, or -1 when
        /// the label is not in the list.
        /// </summary>
        private int GetSelectedIndexByObj(ref Label OptionCtl)
        {
            for (int i = 0; i < Options_Controls.Count(); i++)
            {
                if (Options_Controls[i] == OptionCtl)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Hover colours are applied even to the selected label; MouseLeave later puts back either
        /// the selected colours or the normal ones.
        /// </summary>
        private void lblOption_MouseEnter(object sender, EventArgs e)
        {
            (sender as Label).ForeColor = Options_TextColorOver;
            (sender as Label).BackColor = Options_BackgroundColorOver;
        }
        /// <summary>
        /// Picks the colours to restore by comparing this label's index with the current selection.
        /// </summary>
        private void lblOption_MouseLeave(object sender, EventArgs e)
        {
            Label vSender = sender as Label;
            if (GetSelectedIndexByObj(ref vSender) == Options_SelectedIndex)
            {
                vSender.ForeColor = Options_TextColorSelected;
                vSender.BackColor = Options_BackgroundColorSelected;
            }
            else
            {
                vSender.ForeColor = Options_TextColor;
                vSender.BackColor = Options_BackgroundColor;
            }
        }
        /// <summary>
        /// Follows the same steps as lblOption_Click, but ends by raising this control's
        /// DoubleClick event instead of Click.
        /// </summary>
        private void lblOption_MouseDoubleClick(object sender, EventArgs e)
        {
            Label vSender = sender as Label;
            //Reset Last selected item
            if (Options_SelectedIndex != -1)
            {
                Label vCtlLastSelect = Options_Controls[Options_SelectedIndex];
                vCtlLastSelect.ForeColor = Options_TextColor;
                vCtlLastSelect.BackColor = Options_BackgroundColor;
            }
            //Get current selected index
            Options_SelectedIndex = GetSelectedIndexByObj(ref vSender);
            //Set colors for new control
            vSender.ForeColor = Options_TextColorSelected;
            vSender.BackColor = Options_BackgroundColorSelected;
            //Execute Event Code
            base.OnDoubleClick(e);
        }
        /// <summary>
        /// The single selection path used by mouse clicks, the arrow keys and the SelectedIndex
        /// setter. It first resets the previously selected label to the normal colours, then stores
        /// the new index and applies the selected colours. base.OnClick runs last, so Click
        /// handlers already see the new SelectedIndex. Clicking the option that is already selected
        /// still raises Click.
        /// </summary>
        private void lblOption_Click(object sender, EventArgs e)
        {
            Label vSender = sender as Label;
            //Reset Last selected item
            if(Options_SelectedIndex != -1)
            {
                Label vCtlLastSelect = Options_Controls[Options_SelectedIndex];
                vCtlLastSelect.ForeColor = Options_TextColor;
                vCtlLastSelect.BackColor = Options_BackgroundColor;
            }
            //Get current selected index
            Options_SelectedIndex = GetSelectedIndexByObj(ref vSender);
            //Set colors for new control
            vSender.ForeColor = Options_TextColorSelected;
            vSender.BackColor = Options_BackgroundColorSelected;
            //Execute Event Code
            base.OnClick(e);
        }
        /// <summary>
        /// Index must be between 0 and OptionsCount - 1; the List indexer throws
        /// ArgumentOutOfRangeException for any other value.
        /// </summary>
        public string GetOptionText(int Index)
        {
            return Options_Controls[Index].Text;
        }
        /// <summary>
        /// Gets or sets the index specifying the currently selected item.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return Options_SelectedIndex;
            }
            set
            {
                // Values outside 0 to OptionsCount - 1, including -1, are ignored, so this setter
                // cannot clear the selection. A valid value selects through lblOption_Click and
                // raises Click.
                if (value <= (OptionsCount - 1) && value >= 0)
                {
                    this.lblOption_Click(Options_Controls[value], new EventArgs());
                }
            }
        }
        /// <summary>
        /// Gets or sets the text of the selected item.
        /// </summary>
        public string SelectedText
        {
            get
            {
                if (Options_SelectedIndex != -1)
                {
                    return Options_Controls[Options_SelectedIndex].Text;
                }
                else
                {
                    // With no selection the getter returns an empty string rather than null.
                    return "";
                }
            }
            set
            {
                // Changes the selected label's text in place; with nothing selected the assignment
                // is ignored.
                if (Options_SelectedIndex != -1)
                {
                    Options_Controls[Options_SelectedIndex].Text = value;
                }
            }
        }
        public int OptionsCount
        {
            get
            {
                return Options_Controls.Count();
            }
        }
        /// <summary>
        /// Sets the font for this control
        /// </summary>
        public Font OptionsFont
        {
            // Applies the font to every label and sets each label's top padding to
            // floor((Options_Height - textHeight) / 2), with a minimum of 0, to centre the text in
            // its row. Example: a row of 20 and a text height of 13.6 give floor(3.2) = 3.
            set
            {
                Options_Font = value;
                Options_FontIsOwn = false;
                for (int i = 0; i < Options_Controls.Count(); i++)
                {
                    Label ctl = Options_Controls[i];
                    ctl.Font = value;
                    float textHeight = GetTextHeight(ctl.Text);
                    int vPadding = (int)Math.Floor((Options_Height - textHeight) / 2f);
                    if (vPadding < 0) vPadding = 0;
                    ctl.Padding = new Padding(3, vPadding, 0, 0);
                }
            }
            get
            {
                return Options_Font;
            }
        }
        /// <summary>
        /// Sets the cursor for this control
        /// </summary>
        public Cursor OptionsCursor
        {
            set
            {
                // Stored so that AddOption can give the cursor to later labels, and also pushed to
                // the existing ones.
                Options_Cursor = value;
                for (int i = 0; i < Options_Controls.Count(); i++)
                {
                    Options_Controls[i].Cursor = value;
                }
            }
            get
            {
                return Options_Cursor;
            }
        }
        /// <summary>
        /// Sets the backgroud color for all options in this control unless they are selected.
        /// </summary>
        public Color OptionsBackgroundColor
        {
            set
            {
                Options_BackgroundColor = value;
                for (int i = 0; i < Options_Controls.Count(); i++)
                {
                    Label ctl = Options_Controls[i];
                    // The selected label keeps its selected colour; the new value reaches it once
                    // it is deselected through lblOption_Click or MouseLeave.
                    if (i != this.SelectedIndex)
                    {
                        ctl.BackColor = value;
                    }
                }
            }
            get
            {
                return Options_BackgroundColor;
            }
        }
        /// <summary>
        /// The background color is changed to this color when the mouse is moved over an option.
        /// </summary>
        public Color OptionsBackgroundColorOver
        {
            set
            {
                // Only stored; it takes effect at the next MouseEnter.
                Options_BackgroundColorOver = value;
            }
            get
            {
                return Options_BackgroundColorOver;
            }
        }
        /// <summary>
        /// The background color is changed to this color when the option is selected.
        /// </summary>
        public Color OptionsBackgroundColorSelected
        {
            set
            {
                Options_BackgroundColorSelected = value;
                // Unlike the hover colour, this recolours the selected label at once.
                if (this.SelectedIndex != -1)
                {
                    Options_Controls[this.SelectedIndex].BackColor = value;
                }
            }
            get
            {
                return Options_BackgroundColorSelected;
            }
        }
        /// <summary>
        /// The text color of all options that are not selected.
        /// </summary>
        public Color OptionsTextColor
        {
            set
            {
                Options_TextColor = value;
                for (int i = 0; i < Options_Controls.Count(); i++)
                {
                    Label ctl = Options_Controls[i];
                    // Skips the selected label for the same reason as OptionsBackgroundColor.
                    if (i != this.SelectedIndex)
                    {
                        ctl.ForeColor = value;
                    }
                }
            }
            get
            {
                return Options_TextColor;
            }
        }
        /// <summary>
        /// The text is changed to this color when the mouse is moved over an option.
        /// </summary>
        public Color OptionsTextOver
        {
            set
            {
                // Only stored; it takes effect at the next MouseEnter.
                Options_TextColorOver = value;
            }
            get
            {
                return Options_TextColorOver;
            }
        }
        /// <summary>
        /// The text is changed to this color when the option is selected.
        /// </summary>
        public Color OptionsTextSelected
        {
            set
            {
                Options_TextColorSelected = value;
                if (this.SelectedIndex != -1)
                {
                    Options_Controls[this.SelectedIndex].ForeColor = value;
                }
            }
            get
            {
                return Options_TextColorSelected;
            }
        }
        /// <summary>
        /// The height of each option.
        /// </summary>
        public int OptionsHeight
        {
            set
            {
                // Moves and resizes every label to the new row height and the full client width.
                // The control's height changes only when there are options, so an empty list keeps
                // its current height.
                Options_Height = value;
                for (int i = 0; i < Options_Controls.Count(); i++)
                {
                    Options_Controls[i].SetBounds(0, i * Options_Height, this.ClientRectangle.Width, Options_Height);
                }
                if (Options_Controls.Count() > 0) this.Height = Options_Height * Options_Controls.Count();
                this.Invalidate();
            }
            get
            {
                return Options_Height;
            }
        }
        /// <summary>
        /// Returns the active dynamic control in the form.  
        /// If nothing is selected then it will return NULL.
        /// </summary>
        /// <returns></returns>
        public Control GetActiveControl()
        {
            if (Options_SelectedIndex == -1)
            {
                return null;
            }
            else
            {
                // Returns the selected Label itself, so a caller's changes to it act on the live
                // option.
                return Options_Controls[Options_SelectedIndex];
            }
        }
        protected override void Dispose(bool disposing)
        {
            //A font set by the caller stays the caller's
            if (disposing && Options_FontIsOwn) Options_Font.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Turns on double buffering for repaints. It also attaches the Load, KeyPress and KeyUp
        /// handlers; only the KeyPress and KeyUp handlers do any work.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FlatListCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "FlatListCtl";
            this.Load += new System.EventHandler(this.FlatListCtl_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FlatListCtl_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FlatListCtl_KeyUp);
            this.ResumeLayout(false);

        }
    }
}

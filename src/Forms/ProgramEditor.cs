/*
 * Keeps a step-sequence program and an editable grid in sync: each row of the grid is one program
 * step with a name, duration, wait flag, four output values, four digital settings and an optional
 * jump target with a repeat count. FillGridFromProgram copies Data.Program into the rows, and
 * UpdateProgramFromGrid rebuilds Data.Program from the rows after each edit through
 * PostEditActions. Nothing is filled until SetDevice supplies the device, because the digital
 * option names come from its hardware settings. Row commands, loading and saving end any open edit
 * first, then sync the program and raise ProgramUpdated, DirtyStateChanged, FilenameChanged and
 * RowChanged for the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using QuadSequencer.HW;

namespace QuadSequencer.Forms
{
    public partial class ProgramEditor : UserControl
    {
        public delegate void FilenameChangedEventHandler();

        public delegate void ProgramUpdatedEventHandler();

        public delegate void DirtyStateChangedEventHandler();

        /// <summary>
        /// Parameters are the current row index, whether it is the first row, whether it is the
        /// last row, and whether there are no rows at all (index -1).
        /// </summary>
        public delegate void RowChangedEventHandler(int n, bool first, bool last, bool emptyProgram);

        /// <summary>
        /// Null until SetDevice is called; the combo setup and grid fill return early while it is
        /// null.
        /// </summary>
        I430 Device;

        /// <summary>
        /// These public delegate fields act as events; each is checked for null before it is
        /// invoked, so a host may leave any of them unset.
        /// </summary>
        public ProgramUpdatedEventHandler ProgramUpdated;

        public DirtyStateChangedEventHandler DirtyStateChanged;

        public FilenameChangedEventHandler FilenameChanged;

        public RowChangedEventHandler RowChanged;

        /// <summary>
        /// Null at design time so the designer does not build a program; at run time it starts as
        /// an empty program and is replaced by NewData.
        /// </summary>
        public QHVS Data;

        /// <summary>
        /// Both arrays are in column order 1 to 4, so index i in either array matches output or
        /// digital channel i in the step state.
        /// </summary>
        private DataGridViewComboBoxColumn[] OutputColumns;
        private DataGridViewComboBoxColumn[] IOColumns;

        /// <summary>
        /// True while FillGridFromProgram rebuilds the rows, so CellChanged ignores the
        /// current-cell changes that clearing and re-adding rows cause.
        /// </summary>
        private bool Updating = false;

        private bool _CrossMode;
        public bool CrossMode
        {
            get { return _CrossMode; }
            // Header colours are reapplied at once whenever the mode is switched.
            set { _CrossMode = value; SetCellHeaderColours(); }
        }

        private string _CurrentFilename;
        public string CurrentFilename
        {
            get { return _CurrentFilename; }
            set { _CurrentFilename = value; if (FilenameChanged != null) FilenameChanged(); }
        }
        private bool _Dirty;
        public bool Dirty
        {
            get { return _Dirty; }
            // Setting the property raises DirtyStateChanged even when the value is unchanged.
            set { _Dirty = value; if (DirtyStateChanged != null) DirtyStateChanged(); }
        }

        private bool Running=false;

        private bool CompactMode = false;

        public ProgramEditor()
        {
            // Device is still null here, so the combo setup and grid fill below do nothing until
            // SetDevice runs.
            Data = (LicenseManager.UsageMode == LicenseUsageMode.Designtime ? null : new QHVS());
            InitializeComponent();
            // Hooked here rather than in the designer file; CellChanged reports the row position
            // to the host each time the current cell moves.
            dgvGrid.CurrentCellChanged += CellChanged;
            OutputColumns = new DataGridViewComboBoxColumn[] { colMode1, colMode2, colMode3, colMode4 };
            IOColumns = new DataGridViewComboBoxColumn[] { colD1, colD2, colD3, colD4 };
            SetCellHeaderColours();
            SetupDGVFixedCombos();
            FillGridFromProgram();
        }
        /// <summary>
        /// Sets cell colours according to cross or vertical mode
        /// </summary>
        private void SetCellHeaderColours()
        {
            if (CrossMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // Header visual styles must be off for the header BackColor values below to be
                // drawn.
                dgvGrid.EnableHeadersVisualStyles = false;
                OutputColumns[0].HeaderCell.Style.BackColor = Color.LightBlue;
                OutputColumns[1].HeaderCell.Style.BackColor = Color.LightCoral;
                OutputColumns[2].HeaderCell.Style.BackColor = Color.LightGoldenrodYellow;
                OutputColumns[3].HeaderCell.Style.BackColor = Color.DarkGray;
            }
            else
            {
                dgvGrid.EnableHeadersVisualStyles = true;
                OutputColumns[0].HeaderCell.Style.BackColor = SystemColors.Control;
                OutputColumns[1].HeaderCell.Style.BackColor = SystemColors.Control;
                OutputColumns[2].HeaderCell.Style.BackColor = SystemColors.Control;
                OutputColumns[3].HeaderCell.Style.BackColor = SystemColors.Control;
            }
        }
        /// <summary>
        /// Update button states depending on what row might potentially be executed next
        /// </summary>
        private void CellChanged(object sender, EventArgs e)
        {
            // An empty grid is reported as row -1 with first, last and empty all true.
            if (Updating || RowChanged == null) return;
            if (dgvGrid.CurrentCell == null || dgvGrid.RowCount==0)
            {
                RowChanged(-1, true, true, true);
                return;
            }
            // For example, with 5 rows and the current cell in row 4, the host receives (4, false,
            // true, false).
            int n = dgvGrid.CurrentCell.RowIndex;
            bool first = (n == 0);
            bool last = (n == dgvGrid.RowCount - 1);
            RowChanged(n, first, last, false);
        }

        public void EndEditing()
        {
            dgvGrid.EndEdit();
        }

        public void SelectRow(int n)
        {
            dgvGrid.ClearSelection();
            if (n < 0) return;
            // Assumes n is a valid row index; a negative value only clears the selection.
            dgvGrid.Rows[n].Selected = true;
        }

        public void NewData(QHVS newData)
        {
            // The new program is shown and reported before the filename and dirty flag are reset,
            // so a program replaced this way starts unnamed and clean.
            Data = newData;
            FillGridFromProgram();
            if (ProgramUpdated != null) ProgramUpdated();
            CurrentFilename = null;
            Dirty = false;
            // Passing nulls is enough because CellChanged reads only the grid, not its arguments.
            CellChanged(null, null);
        }

        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            System.Diagnostics.Debugger.Break();
        }

        private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            // Committing at once writes a checkbox tick or combo choice into the cell straight
            // away instead of waiting for the cell to be left.
            if (dgv.IsCurrentCellDirty)
            {
                 dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void dgv_NumberOnlyCheck(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses its editing controls between cells, so handlers from the previous
            // edit are removed first; otherwise they would stack up or apply to the wrong column.
            int col = ((DataGridView)sender).CurrentCell.ColumnIndex;
            // Only allow certain type into certain columns
            TextBox tb = e.Control as TextBox;
            if (tb != null)
            {
                tb.KeyPress -= KeypressIntOnly;
                tb.KeyPress -= KeypressDoubleOnly;
            }
            DataGridViewComboBoxEditingControl cb = e.Control as DataGridViewComboBoxEditingControl;
            if (cb != null)
            {
                cb.Validating -= cbo_ValidateOutputVoltage;
                cb.KeyPress -= cbo_KeyPress;
            }

            if (col == colDuration.Index)
            {
                if (tb != null) tb.KeyPress += KeypressDoubleOnly;
            }
            else if (col == colRepeatCount.Index)
            {
                if (tb != null) tb.KeyPress += KeypressIntOnly;
            }
            else if (IsModeColumn(col))
            {
                if (cb != null)
                {
                    // The DropDown style lets the user type a voltage that is not yet in the list;
                    // cbo_ValidateOutputVoltage then checks the text.
                    cb.DropDownStyle = ComboBoxStyle.DropDown;
                    cb.Validating += cbo_ValidateOutputVoltage;
                    cb.KeyPress += cbo_KeyPress;
                }
            }
        }

        private void cbo_KeyPress(object sender, KeyPressEventArgs e)
        {
            DataGridViewComboBoxEditingControl cbo = sender as DataGridViewComboBoxEditingControl;
            if (cbo == null) return;

            // Typing closes the open list, and for digits or a minus sign autocompletion is turned
            // off so a typed number is not completed into an existing list item.
            cbo.DroppedDown = false;
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == '-')
            {
                cbo.AutoCompleteMode = AutoCompleteMode.None;
            }

        }

        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            // Row -1 is the header row; clicks there are ignored.
            if (e.RowIndex == -1) return;
            if (!(dgv.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)) return;
            dgv.CurrentCell = dgv[e.ColumnIndex, e.RowIndex];
            // Beginning the edit and dropping the list lets a single click open a combo column's
            // choices.
            dgv.BeginEdit(true);
            DataGridViewComboBoxEditingControl ecc = dgv.EditingControl as DataGridViewComboBoxEditingControl;
            if (ecc != null)
            {
                ecc.DroppedDown = true;
            }
        }

        private void dgvGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            Dirty = true;
            ShowCellToolTip(false);
            DataGridViewCell cell = dgvGrid[e.ColumnIndex, e.RowIndex];
            // Any edit clears the error text and salmon colour that FillGridFromProgram put on the
            // cell.
            cell.Tag = null;
            cell.Style.BackColor = dgvGrid.DefaultCellStyle.BackColor;
            if (e.ColumnIndex == colRepeatTarget.Index)
            {
                EnableDisableRepeatCountColumn(e.RowIndex);
            }
            else if (e.ColumnIndex == colDuration.Index)
            {
                // Fix up duration?
                string s = cell.Value as string;
                double d;
                if (!string.IsNullOrEmpty(s) && double.TryParse(s, out d) && d >= 0.1)
                {
                    // Durations are kept to one decimal place: "1.27" becomes "1.3", while "0.05"
                    // or unparsable text becomes an empty cell because the value is below 0.1.
                    cell.Value = d.ToString("F1");
                }
                else
                {
                    cell.Value = "";
                }
            }
            else if (e.ColumnIndex == colRepeatCount.Index)
            {
                // Fix up repeat count?
                string s = cell.Value as string;
                int n;
                if (!string.IsNullOrEmpty(s) && int.TryParse(s, out n) && n >= 1)
                {
                    // "03" is stored as "3"; "0" or "-2" become empty, since the minus key is
                    // allowed but counts below 1 are not.
                    cell.Value = n.ToString();
                }
                else
                {
                    cell.Value = "";
                }

            }
            // Run for every column so the count cell's read-only state always matches whether the
            // row has a jump target.
            EnableDisableRepeatCountColumn(e.RowIndex);

            // Check for duplicates, missing repeat targets, update the program
            PostEditActions();
        }

        private void PostEditActions()
        {
            // Order matters: names are made unique and dangling targets cleared before the program
            // is rebuilt from the grid, and the combo lists are rebuilt last because
            // SetGridComboOptions reads Data.Program.
            CheckUniqueStepNames();
            CheckRepeatTargets();
            UpdateProgramFromGrid();
            SetGridComboOptions();
        }

        private QHVS.ProgramStep StepForRow(DataGridViewRow row)
        {
            // A new step is built from the cell values only; the row's Tag is not read, so errors
            // held on the old step are not carried over.
            QHVS.ProgramStep step = new QHVS.ProgramStep();
            // Timing
            var o = row.Cells[colDuration.Index].Value;
            double d=0;
            bool b = o != null && Double.TryParse(o as string, out d);
            // An empty or unparsable duration becomes 0.
            step.Duration = (b) ? d : 0;
            step.Name = row.Cells[colName.Index].Value as string;
            var w = row.Cells[colWait.Index].Value;
            step.WaitForTrigger = w != null && (bool)w;
            // Next state
            step.RepeatTargetName = row.Cells[colRepeatTarget.Index].Value as string;
            // A step with no jump target always gets a repeat count of 0, whatever the count cell
            // holds.
            step.RepeatCount = string.IsNullOrEmpty(step.RepeatTargetName) ? 0 : RepeatCountForRow(row);
            var state = step.State;
            for (int i = 0; i < 4; i++)
            {
                // Mode of operation for each IO pin
                state.Digital[i] = QHVS.IOFor(row.Cells[IOColumns[i].Index].Value as string);
                // Output on or off, and target voltage
                state.Output[i] = QHVS.ModeAndVoltageFor(row.Cells[OutputColumns[i].Index].Value as string, out state.Voltage[i]);
            }
            return step;
        }

        private void UpdateProgramFromGrid()
        {
            // The program list is rebuilt from scratch in row order, so list index and row index
            // stay equal; each row's Tag is pointed at its new step.
            Data.Program.Clear();
            foreach (DataGridViewRow row in dgvGrid.Rows)
            {
                QHVS.ProgramStep step = StepForRow(row);
                Data.Program.Add(step);
                row.Tag = step;
            }
            PostProgramUpdate();
        }

        private void PostProgramUpdate()
        {
            if (ProgramUpdated != null) ProgramUpdated();
            // Any program rebuild marks the document dirty.
            Dirty = true;
        }

        /// <summary>
        /// Typed output values must be whole numbers or a mode name from the list, or the edit is
        /// refused. 0 becomes Ground. Other values are pulled into ±100..±3000: 50 -&gt; 100, -50
        /// -&gt; -100, 5000 -&gt; 3000, -4000 -&gt; -3000.
        /// </summary>
        private void cbo_ValidateOutputVoltage(object sender, CancelEventArgs e)
        {
            DataGridViewComboBoxEditingControl cb = sender as DataGridViewComboBoxEditingControl;
            if (cb == null) return;
            DataGridView dgv = cb.EditingControlDataGridView;
            int v;
            // Validate that number is an integer; the mode names follow "<Enter V>" in the list
            if (!Int32.TryParse(cb.Text, out v))
            {
                // Text that is not a whole number is accepted only if it matches a list item after
                // index 0; "<Enter V>" itself (index 0) and unknown text (-1) both cancel the
                // edit.
                e.Cancel = cb.Items.IndexOf(cb.Text) < 1;
                return;
            }
            // Convert 0 to ground
            if (v == 0)
            {
                // Writes the Ground mode name into the cell in place of the typed "0".
                dgv.CurrentCell.Value = QHVS.ModeName(QHVS.Mode.Ground);
                return;
            }
            // Cap extreme values
            v = I430.LimitVoltage(v);

            // Add our new voltage as an option
            SetGridComboOptions(v);
            dgv.CurrentCell.Value = v.ToString();
        }

        private void KeypressDoubleOnly(object sender, KeyPressEventArgs e)
        {
            // Only digits, '.' and control keys such as Backspace get through; everything else is
            // swallowed by setting Handled.
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != '.') e.Handled = true;
        }

        private static void KeypressIntOnly(object sender, KeyPressEventArgs e)
        {
            // Only digits, '-' and control keys get through.
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && e.KeyChar != '-') e.Handled = true;
        }

        private bool IsModeColumn(int n)
        {
            // True when column index n is one of the four output columns.
            return (Array.FindIndex(OutputColumns, x => { return x.Index == n; }) != -1);
        }

        private int RepeatCountForRow(DataGridViewRow row)
        {
            var o = row.Cells[colRepeatCount.Index].Value;
            int t;
            // An empty, unparsable or negative count gives 0; this includes a "2 of 5" text
            // written by UpdateCounts.
            if (o == null || !Int32.TryParse(o as string, out t) || t < 0) return 0;
            return t;
        }

        private void CheckRepeatTargets()
        {
            // Delete a repeat target if the target no longer exists
            List<string> names = new List<string>();
            foreach (DataGridViewRow row in dgvGrid.Rows)
            {
                string s =row.Cells[colName.Index].Value as string;
                if (!string.IsNullOrEmpty(s)) names.Add(s);
            }
            foreach (DataGridViewRow r in dgvGrid.Rows)
            {
                string s = r.Cells[colRepeatTarget.Index].Value as string;
                if (!string.IsNullOrEmpty(s) && !names.Contains(s))
                {
                    r.Cells[colRepeatTarget.Index].Value=null;
                    EnableDisableRepeatCountColumn(r.Index);
                }
            }
        }

        private void SetupDGVFixedCombos()
        {
            // Runs only once both the program and the device exist.
            if (Data == null || Device == null) return;
            foreach (DataGridViewComboBoxColumn cbo in OutputColumns)
            {
                cbo.Items.Clear();
            }
            SetGridComboOptions();
            foreach (DataGridViewComboBoxColumn cbo in IOColumns)
            {
                cbo.Items.Clear();
            }
            // The digital names depend on the device's DigitalTTL setting; empty names are left
            // out of the lists.
            foreach (string s in QHVS.DigitalNames(Device.HWSettings.DigitalTTL))
            {
                if (!string.IsNullOrEmpty(s))
                {
                    foreach (DataGridViewComboBoxColumn cbo in IOColumns)
                    {
                        cbo.Items.Add(s);
                    }
                }
            }
        }

        public void GotoOutput(int n)
        {
            // Moves to output column n (0 to 3) in the selected row, or row 0 when nothing is
            // selected.
            if (dgvGrid.Rows.Count == 0) return;
            EndEditing();
            int row = (dgvGrid.SelectedCells.Count == 0) ? 0 : dgvGrid.SelectedCells[0].RowIndex;
            dgvGrid.CurrentCell = dgvGrid[OutputColumns[n].Index, row];
        }

        public void GotoDigital(int n)
        {
            // Does nothing in compact mode, where the digital columns are hidden.
            if (dgvGrid.Rows.Count == 0 || CompactMode) return;
            EndEditing();
            int row = (dgvGrid.SelectedCells.Count == 0) ? 0 : dgvGrid.SelectedCells[0].RowIndex;
            dgvGrid.CurrentCell = dgvGrid[IOColumns[n].Index, row];
        }

        private void CellReadonly(DataGridViewCell cell, bool ro, bool forceEmptyIfRO)
        {
            cell.ReadOnly = ro;
            cell.Style.BackColor = ro ? Color.LightGray : dgvGrid.DefaultCellStyle.BackColor;
            // The value is cleared only when the cell is made read-only and clearing was
            // requested.
            if (ro & forceEmptyIfRO) cell.Value = null;
        }

        private void CheckUniqueStepNames()
        {
            // Check and adjust for names that are not unique
            List<string> strset = new List<string>();
            bool updated = false;
            foreach (DataGridViewRow r in dgvGrid.Rows)
            {
                string s = r.Cells[colName.Index].Value as string;
                // Empty names are skipped, so any number of unnamed steps is allowed.
                if (string.IsNullOrEmpty(s)) continue;  // Null name
                // Each repeated name gets the lowest free suffix from 2 up: three rows named "A"
                // become "A", "A 2" and "A 3", and "A", "A 2", "A" become "A", "A 2", "A 3".
                int n = 2;
                string sbase = s;
                bool changed = false;
                // Add auto extension for non unique strings
                while (strset.Contains(s))
                {
                    s = sbase + " " + (n++).ToString();
                    changed = true;
                }
                // Write back unique names
                if (changed)
                {
                    r.Cells[colName.Index].Value = s;
                    updated = true;
                }
                strset.Add(s);
            }
            // The program is rebuilt only when a name was changed.
            if (updated) UpdateProgramFromGrid();
        }

        private void SetGridComboOptions()
        {
            SetGridComboOptions(false, 0);
        }

        private void SetGridComboOptions(int alsoAdd)
        {
            SetGridComboOptions(true, alsoAdd);
        }

        /// <summary>
        /// Rebuilds the output and jump-target lists from Data.Program, so the grid must be synced
        /// into the program first for the lists to be current.
        /// </summary>
        private void SetGridComboOptions(bool extravalue, int alsoAddV)
        {
            // This makes unique values into a sorted set of options
            List<int> voltages = new List<int>();
            List<string> stepNames = new List<string>();
            if (Data == null || Device == null) return;
            foreach (var step in Data.Program)
            {
                for (int i = 0; i < 4; i++)
                {
                    // This check sits inside the channel loop, so it runs four times per step; the
                    // Contains test keeps each name only once.
                    if (!string.IsNullOrEmpty(step.Name) && !stepNames.Contains(step.Name))
                    {
                        stepNames.Add(step.Name);
                    }
                    // Only outputs set to apply a voltage add to the list; for example steps
                    // holding 500, -200 and 500 give the options "-200" and "500" after the four
                    // fixed entries.
                    if (step.State.Output[i] != QHVS.Mode.ApplyV) continue;
                    int t = step.State.Voltage[i];
                    if (!voltages.Contains(t)) voltages.Add(t);
                }
            }
            // If we are applying an extra one, add that value
            if (extravalue && !voltages.Contains(alsoAddV)) voltages.Add(alsoAddV);
            voltages.Sort();

            // Options for grid
            foreach (DataGridViewComboBoxColumn cbo in OutputColumns)
            {
                cbo.Items.Clear();
                cbo.Items.AddRange(new object[] {
                    "<Enter V>",
                    QHVS.ModeName(QHVS.Mode.Float),
                    QHVS.ModeName(QHVS.Mode.Ground),
                    QHVS.ModeName(QHVS.Mode.MeasureV)
                });
                foreach (int n in voltages) cbo.Items.Add(n.ToString());
            }

            colRepeatTarget.Items.Clear();
            // The empty first entry lets the user remove a row's jump target.
            colRepeatTarget.Items.Add("");
            colRepeatTarget.Items.AddRange(stepNames.ToArray());
        }

        public void FillGridFromProgram()
        {
            // Returns without filling while the designer has no grid, or while program or device
            // is missing.
            if (dgvGrid == null || Data == null || Device==null) return;
            Updating = true;
            // The current cell position is saved so it can be restored after the rows are rebuilt.
            int lastcellcol = (dgvGrid.CurrentCell != null) ? dgvGrid.CurrentCell.ColumnIndex : 0;
            int lastcellrow = (dgvGrid.CurrentCell != null) ? dgvGrid.CurrentCell.RowIndex : 0;
            SetGridComboOptions();
            string[] names=QHVS.DigitalNames(Device.HWSettings.DigitalTTL);
            dgvGrid.Rows.Clear();
            for (int i = 0; i < Data.Program.Count; i++)
            {
                var step = Data.Program[i];
                var st=step.State;
                int n = dgvGrid.Rows.Add(new object[]
                {
                    (step.Name ?? ""),
                    ((step.Duration<0.1)?"":step.Duration.ToString()),
                    step.WaitForTrigger,
                    st.Output[0] == QHVS.Mode.ApplyV ? st.Voltage[0].ToString() : QHVS.ModeName(st.Output[0]),
                    st.Output[1] == QHVS.Mode.ApplyV ? st.Voltage[1].ToString() : QHVS.ModeName(st.Output[1]),
                    st.Output[2] == QHVS.Mode.ApplyV ? st.Voltage[2].ToString() : QHVS.ModeName(st.Output[2]),
                    st.Output[3] == QHVS.Mode.ApplyV ? st.Voltage[3].ToString() : QHVS.ModeName(st.Output[3]),
                    names[(int)st.Digital[0]],
                    names[(int)st.Digital[1]],
                    names[(int)st.Digital[2]],
                    names[(int)st.Digital[3]],
                    (step.RepeatTargetName ?? ""),
                    step.RepeatCount>0 ? step.RepeatCount.ToString():""
                });
                DataGridViewRow row = dgvGrid.Rows[n];
                row.Tag = step;

                EnableDisableRepeatCountColumn(n);
                // Display any errors
                if (step.Errors.Count>0)
                {
                    foreach (QHVS.ProgramStep.ErrorItem errorItem in step.Errors)
                    {
                        DataGridViewCell cell;
                        switch (errorItem.ErrorColumn)
                        {
                            case QHVS.ProgramStep.ErrorItem.Column.Name: cell = row.Cells[colName.Index]; break;
                            case QHVS.ProgramStep.ErrorItem.Column.Duration: cell = row.Cells[colDuration.Index]; break;
                            case QHVS.ProgramStep.ErrorItem.Column.Target: cell = row.Cells[colRepeatTarget.Index]; break;
                            case QHVS.ProgramStep.ErrorItem.Column.Count: cell = row.Cells[colRepeatCount.Index]; break;
                            default: cell = row.Cells[colName.Index]; break;
                        }
                        cell.Style.BackColor = Color.Salmon;
                        cell.Tag = errorItem.Description;
                    }
                }
            }
            Updating = false;
            // The restored row is clamped to the new row count: row 7 with 5 rows left goes to row
            // 4, and with no rows lastcellrow becomes -1 and no cell is selected.
            if (lastcellrow >= dgvGrid.RowCount) lastcellrow = dgvGrid.RowCount - 1;
            if (lastcellrow >= 0) dgvGrid.CurrentCell = dgvGrid[lastcellcol, lastcellrow];

        }

        private void EnableDisableRepeatCountColumn(int rowNum)
        {
            DataGridViewRow row= dgvGrid.Rows[rowNum];
            // A row without a jump target has its count cell cleared, greyed and made read-only;
            // with a target the cell is enabled and keeps its value.
            bool notempty = !string.IsNullOrEmpty(row.Cells[colRepeatTarget.Index].Value as string);
            if (!notempty) row.Cells[colRepeatCount.Index].Value = null;
            CellReadonly(row.Cells[colRepeatCount.Index], !notempty, true);
        }

        public void SetDevice(I430 dev)
        {
            Device = dev;
            // Changing the device rebuilds the combo lists and refills the grid, since the digital
            // names depend on its settings.
            HWSettingsChanged();
        }
        public void HWSettingsChanged()
        {
            SetupDGVFixedCombos();
            FillGridFromProgram();
        }

        public void Runmode(bool running)
        {
            Running = running;
            // The whole grid is read-only while running, and the count cells switch between
            // progress text and plain counts.
            dgvGrid.ReadOnly = running;
            UpdateCounts();
        }

        public void UpdateCounts()
        {
            int n = 0;
            foreach (QHVS.ProgramStep step in Data.Program)
            {
                // Program index n is used as the row index, relying on program and grid being in
                // the same order; for example a count of 5 with a countdown of 3 shows "2 of 5"
                // while running.
                if(step.RepeatCount>0) dgvGrid[colRepeatCount.Index, n].Value = (Running ? 
                    ((step.RepeatCount - step.RepeatCountdown).ToString() + " of " + step.RepeatCount.ToString()) :
                    step.RepeatCount.ToString());
                n++;
            }
        }

        public void CompactView(bool compact) {
            CompactMode = compact;
            // Compact mode hides the digital, jump, count and wait columns.
            bool show = !compact;
            foreach (var col in IOColumns)
            {
                col.Visible = show;
            }
            colRepeatCount.Visible = show;
            colRepeatTarget.Visible = show;
            colWait.Visible = show;

            // The thick divider moves from the last output column to the duration column while the
            // columns after it are hidden.
            colMode4.DividerWidth = (compact ? 0 : 2);
            colDuration.DividerWidth = (compact ? 2 : 0);
        }

        object[] NewRow()
        {
            // New rows start unnamed, with no duration, no wait, every output floating and every
            // digital pin set to the first name in the device list.
            string[] names = QHVS.DigitalNames(Device.HWSettings.DigitalTTL);
            return new object[]
            {
                "",     //colName,
                "",     //colDuration,
                false,  //colWait,
                QHVS.ModeName(QHVS.Mode.Float),  //colMode1,
                QHVS.ModeName(QHVS.Mode.Float),  //colMode2,
                QHVS.ModeName(QHVS.Mode.Float),  //colMode3,
                QHVS.ModeName(QHVS.Mode.Float),  //colMode4,
                names[0],   //colD1,
                names[0],   //colD2,
                names[0],   //colD3,
                names[0],   //colD4,
                "",     //colRepeatTarget,
                ""      //colRepeatCount
            };
        }

        public int AddBlankRow()
        {
            EndEditing();
            // The new row is selected in the column that was current, or in the name column when
            // no cell was current.
            int lastcellcol = (dgvGrid.CurrentCell != null) ? dgvGrid.CurrentCell.ColumnIndex : colName.Index;
            int n = dgvGrid.Rows.Add(NewRow());
            EnableDisableRepeatCountColumn(n);
            dgvGrid.CurrentCell = dgvGrid[lastcellcol, n];
            UpdateProgramFromGrid();
            PostProgramUpdate();
            return n;
        }

        /// <summary>
        /// Inserts above the current row; with no rows or no current cell it appends instead and
        /// returns 0.
        /// </summary>
        public int InsertBlankRow()
        {
            EndEditing();
            if (dgvGrid.Rows.Count == 0 || dgvGrid.CurrentCell == null)
            {
                AddBlankRow();
                return 0;
            }
            int n = dgvGrid.CurrentCell.RowIndex;
            int lastcellcol = (dgvGrid.CurrentCell != null) ? dgvGrid.CurrentCell.ColumnIndex : colName.Index;
            dgvGrid.Rows.Insert(n, NewRow());
            EnableDisableRepeatCountColumn(n);
            dgvGrid.CurrentCell = dgvGrid[lastcellcol, n];
            UpdateProgramFromGrid();
            PostProgramUpdate();
            return n;
        }

        public void DeleteSelectedRows()
        {
            EndEditing();
            if (dgvGrid.SelectedCells.Count == 0) return;
            // Only the row of the first selected cell is removed, which matches the grid's
            // single-select setting.
            dgvGrid.Rows.RemoveAt(dgvGrid.SelectedCells[0].RowIndex);
            UpdateProgramFromGrid();
            // PostEditActions then clears any jump targets that named the deleted step.
            PostEditActions();
        }

        public void DuplicateRow()
        {
            EndEditing();
            if (dgvGrid.CurrentCell == null) return;
            int n = dgvGrid.CurrentCell.RowIndex;
            if (n < 0 || n> dgvGrid.RowCount) return;
            UpdateProgramFromGrid();
            // The copy goes straight below the original, and the refill plus name check renames
            // it, for example "A" becomes "A 2".
            Data.Program.Insert(n+1, new QHVS.ProgramStep(Data.Program[n]));
            FillGridFromProgram();
            CheckUniqueStepNames();
            PostProgramUpdate();
        }

        public void MoveRowUp()
        {
            EndEditing();
            if (dgvGrid.CurrentCell == null) return;
            int n = dgvGrid.CurrentCell.RowIndex;
            if (n < 1 || n> dgvGrid.RowCount) return;
            UpdateProgramFromGrid();
            // The two steps are swapped in the program, not in the grid, and then the grid is
            // refilled.
            var tmp = Data.Program[n-1];
            Data.Program[n-1] = Data.Program[n];
            Data.Program[n] = tmp;
            // The current cell is moved first so that FillGridFromProgram, which restores the
            // current cell position, keeps the moved row selected.
            dgvGrid.CurrentCell = dgvGrid[dgvGrid.CurrentCell.ColumnIndex, n - 1];
            FillGridFromProgram();
            PostProgramUpdate();
        }

        public void MoveRowDown()
        {
            EndEditing();
            if (dgvGrid.CurrentCell == null) return;
            int n = dgvGrid.CurrentCell.RowIndex;
            // The last row cannot move down, so n must be at most RowCount - 2.
            if (n < 0 || n > dgvGrid.RowCount - 2) return;
            UpdateProgramFromGrid();
            var tmp = Data.Program[n + 1];
            Data.Program[n + 1] = Data.Program[n];
            Data.Program[n] = tmp;
            dgvGrid.CurrentCell = dgvGrid[dgvGrid.CurrentCell.ColumnIndex, n + 1];
            FillGridFromProgram();
            PostProgramUpdate();
        }

        public QHVS.State StateForCurrentRow()
        {
            EndEditing();
            if (dgvGrid.CurrentCell == null) return null;
            // The state comes from a step freshly built from the row's cells, so it reflects
            // uncommitted grid edits once EndEditing has run.
            QHVS.ProgramStep step = StepForRow(dgvGrid.Rows[dgvGrid.CurrentCell.RowIndex]);
            if (step == null) return null;
            return step.State;
        }

        public void NewEmptyProgram()
        {
            NewData(new QHVS());
        }

        public void LoadFrom(string filename, bool setCurrentFilename)
        {
            // A missing file is silently ignored and the current program stays.
            if (!File.Exists(filename)) return;
            QSeqFile seq = QSeqFile.LoadFrom(filename);
            NewData(seq.QHVS);
            // The file's hardware settings replace the device's after the program has been shown.
            Device.HWSettings = seq.HWSettings;
            // NewData cleared the filename, so it is set here only when the caller asks for it.
            CurrentFilename = (setCurrentFilename) ? filename : null;
            Dirty = false;
        }
        public void SaveTo(String filename)
        {
            // The grid is synced into Data first so the saved program matches what the user sees.
            UpdateProgramFromGrid();
            new QSeqFile()
            {
                QHVS = this.Data,
                HWSettings = this.Device.HWSettings,
            }.SaveTo(filename);
            CurrentFilename = filename;
            Dirty = false;
        }

        #region Tooltips
        // Implementing tooltips for the cells
        private void dgvGrid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            ShowCellToolTip(true);
        }

        public void ShowCellToolTip(bool show)
        {
            DataGridViewCell c = dgvGrid.CurrentCell;
            if (!show || c==null)
            {
                toolTip1.Hide(dgvGrid);
                return;
            }
            string s = c.Tag as string;
            // Only cells carrying an error description from FillGridFromProgram show a tooltip.
            if (string.IsNullOrEmpty(s)) return;
            Rectangle r = dgvGrid.GetCellDisplayRectangle(c.ColumnIndex, c.RowIndex, false);
            // The tooltip is placed just right of the cell and one pixel above its top edge.
            toolTip1.Show(s, dgvGrid, r.X + c.Size.Width+1, r.Y-1);
        }

        private void dgvGrid_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Leaving a cell always hides the tooltip, even when the cell had none.
            ShowCellToolTip(false);
        }
        #endregion

    }
}

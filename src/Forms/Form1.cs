/*
 * Main window of the sequencer. At first show it picks a device, then lets the user edit a step
 * program in the ProgramEditor, apply states by hand from the StateEditor, and run the program on
 * a background thread. Device events (OnUpdated, OnErrorWarning, OnArmedChanged) are passed to the
 * UI thread with BeginInvoke to refresh menus, the cross plate and the chart window. A run goes
 * RunProgram, then CheckProgram, then RunThreadFunc, and ends in RunDoneOrAborted; StopRun sets
 * AbortRun and waits for the thread. The file commands share DirtyCheck, OpenFileNow and DoSave,
 * which keep the recent-files menu and the title bar in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QuadSequencer.HW;

namespace QuadSequencer.Forms
{
    public partial class Form1 : Form
    {
        readonly RecentFiles RecentFiles = new RecentFiles();
        /// <summary>
        /// Null until Form1_Shown picks a device. Code that runs before then (the constructor,
        /// SetPlateType, the timer tick) checks for null; most handlers assume it is set.
        /// </summary>
        QuadSequencer.HW.I430 Device = null;
        readonly string OriginalTitle;
        Chart ChartWindow = null;
        /// <summary>
        /// Kept after a run finishes. StopRun uses a non-null value to know that a run has been
        /// started at least once.
        /// </summary>
        Thread RunThread = null;
        /// <summary>
        /// Set by StopRun on the UI thread and polled by RunThreadFunc at every wait and step
        /// boundary, where it makes the run loop exit.
        /// </summary>
        bool AbortRun = false;
        /// <summary>
        /// Set through RunControls. UpdateCurrentState reads it to keep editing and run commands
        /// disabled while a sequence is executing.
        /// </summary>
        bool Running = false;
        /// <summary>
        /// Prepare sends a state to the device without acting on it, Do acts on what was prepared,
        /// and PrepareAndDo sends both in one call.
        /// </summary>
        enum StateChangeOption { Prepare, Do, PrepareAndDo };

        /// <summary>
        /// RunThreadFunc polls this flag. While it is true, the current step's end time keeps
        /// moving later and a trigger wait is held.
        /// </summary>
        private bool _PauseRun = false;
        private bool PauseRun { 
            get {return _PauseRun; }
            set { 
                _PauseRun = value; 
                // The setter is the only place that restyles the Pause item: a light red
                // background and "Resume" while paused, the normal look and "Pause" otherwise.
                pauseToolStripMenuItem.BackColor = _PauseRun ? Color.LightCoral : SystemColors.Control;
                pauseToolStripMenuItem.Text = _PauseRun ? "Resu&me" : "&Pause";
            }
        }

        /// <summary>
        /// The state that was on the device before Float Now, kept so Restore can go back to it.
        /// Null when there is nothing to restore, and bnRestore is enabled only while it is set.
        /// </summary>
        QHVS.State SaveState = null;

        /// <summary>
        /// Target file for the chart's CSV log. Null means no log. cSVFileToolStripMenuItem_Click
        /// sets it together with LogFileMode and LogHeader, and these are read only when a chart
        /// window is created.
        /// </summary>
        string LogFilename = null;
        FileMode LogFileMode = FileMode.Create;
        bool LogHeader = true;
        /// <summary>
        /// Passed to a new chart window and read back from it when it closes, so a reopened chart
        /// goes on from the chart's own value.
        /// </summary>
        int LogRunN = 1;
        /// <summary>
        /// True while an error or warning box is queued or showing. Further device messages that
        /// arrive in that time are dropped, not stacked.
        /// </summary>
        bool ShowingMessage = false;


        public Form1()
        {
            InitializeComponent();

            // The Immediate panel also forwards mouse moves, so disabled buttons inside it can
            // still show their tooltips (see the tooltip handlers at the end).
            pnlImmediate.MouseMove += new MouseEventHandler(Form1_MouseMove);
            pnlImmediate.MouseLeave += new EventHandler(Form1_MouseLeave);

            FillSampleFiles();

            crossPlate1.ClickedNear += new CrossPlate.ClickedNearDel(ClickedNear);
            stateEditor1.OnResultChanged += new StateEditor.ResultChanged(OnResultChanged);
            // Device is still null here, so this first call always sets the cross layout:
            // CrossMode on and a 200-pixel panel.
            SetPlateType();

            this.Icon = Properties.Resources.AppLightning;

            OriginalTitle = this.Text;
            SetTitle();
            FillRecentFiles();

            foreach (TabPage tp in tabControl1.TabPages) tp.UseVisualStyleBackColor = false;

            // Called with false so it only resets the run controls and status texts. Device is
            // null at this point, so safeDevice must stay false.
            RunDoneOrAborted(false);
            this.programEditor1.ProgramUpdated += new ProgramEditor.ProgramUpdatedEventHandler(ProgramUpdated);
            this.programEditor1.DirtyStateChanged +=new ProgramEditor.DirtyStateChangedEventHandler(DirtyStateChanged);
            this.programEditor1.RowChanged += new ProgramEditor.RowChangedEventHandler(ProgramEditorRowChanged);
            this.programEditor1.FilenameChanged += new ProgramEditor.FilenameChangedEventHandler(FilenameChanged);
            // Reports "no row selected, empty program" so the row commands start disabled until
            // the editor reports a real selection.
            ProgramEditorRowChanged(-1, false, false, true);

            if( Program.Settings.LocationAndSizeValid )
            {
                // A maximized window is restored without its saved bounds. A normal window uses
                // its saved location and size only if that rectangle passes the on-screen check;
                // otherwise the default start position is kept.
                if (Program.Settings.WindowState == FormWindowState.Maximized)
                {
                    this.WindowState = FormWindowState.Maximized;
                }
                else if (OnScreen.IsOnScreen(new Rectangle(Program.Settings.WindowLocation, Program.Settings.WindowSize)))
                {
                    StartPosition = FormStartPosition.Manual;
                    Location = Program.Settings.WindowLocation;
                    Size = Program.Settings.WindowSize;
                }
            }

            if (Program.Settings.ChartWindowOpen)
                OpenChartWindow();

            // Starts the periodic device tick. The tick handler does nothing until Form1_Shown has
            // set Device.
            tmrDeviceTick.Start();

            // Fills in the total run time label for the program the editor starts with.
            ProgramUpdated();
        }

        /// <summary>
        /// The Sample Files menu is hidden in the designer and becomes visible only when the sample
        /// directory exists, even if it holds no .qseq files. Each item keeps its full path in Tag.
        /// </summary>
        void FillSampleFiles()
        {
            string SampleDir = Program.SampleDirectory();
            if (!Directory.Exists(SampleDir))
                return;

            string[] files = Directory.GetFiles(SampleDir, "*.qseq");
            foreach (string file in files)
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem(Path.GetFileName(file));
                tsmi.Tag = file;
                tsmi.Click += new EventHandler(SampleFileClicked);
                sampleFilesToolStripMenuItem.DropDownItems.Add(tsmi);
            }

            sampleFilesToolStripMenuItem.Visible = true;
        }

        void SampleFileClicked(object sender, EventArgs e)
        {
            // Commits any cell still being edited, so DirtyCheck sees the latest changes.
            programEditor1.EndEditing();
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
            if (tsmi == null)
                return;

            string filename = tsmi.Tag as string;
            if (String.IsNullOrEmpty(filename))
                return;

            if (!DirtyCheck())
                return;

            // Passes false, so the sample is not added to the recent-files list.
            OpenFileNow(filename, false);
        }

        void SetPlateType()
        {
            // Linear is chosen only when a device exists and its settings ask for it. The cross
            // plate and the program editor always get opposite modes, and the panel is 120 pixels
            // tall for linear and 200 for cross.
            bool Linear = (Device != null) && Device.HWSettings.LinearPlate;
            crossPlate1.Linear = Linear;
            programEditor1.CrossMode = !Linear;
            panel1.Height = Linear ? 120 : 200;
        }

        void ProgramEditorRowChanged(int n, bool first, bool last, bool emptyprogram)
        {
            // n is -1 when nothing is selected. first and last turn off Move Up and Move Down at
            // the ends of the program, and Execute Row also needs an armed device.
            bool rowSelected = !emptyprogram && (n != -1);

            moveRowUpToolStripMenuItem.Enabled = !first && rowSelected;
            moveRowDownToolStripMenuItem.Enabled = !last && rowSelected;
            deleteRowToolStripMenuItem.Enabled = rowSelected;
            bnProgDelete.Enabled = rowSelected;
            duplicateRowToolStripMenuItem.Enabled = rowSelected;
            executeRowToolStripMenuItem.Enabled = ((Device != null) && (Device.Armed)) && rowSelected;
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            DeviceSelect selectDevice = new DeviceSelect();
            // Closes the main form when the selection dialog had to be shown and was not confirmed
            // with OK.
            if (selectDevice.NeedToShowDialog && ( selectDevice.ShowDialog() != DialogResult.OK ))
            {
                Close();
                return;
            }

            // No selected port means the Sim430 device, which is given this form. A selected port
            // is used to build an ER430.
            if (selectDevice.SelectedPort == null)
            {
                New430(new HW.Sim430(this));
                this.Focus();
            }
            else
                New430(new HW.ER430(selectDevice.SelectedPort));

            if (Device != null)
            {
                Device.Open();

                // Pushes the stored hardware settings to the newly opened device, then redraws the
                // plate now that Device can report its linear setting.
                Device.Apply( Device.HWSettings );
                SetPlateType();
            }

            string[] args = System.Environment.GetCommandLineArgs();
            // The first command-line argument after the program path is opened as the current file
            // and added to the recent list.
            if (args.Length > 1)
                OpenFileNow(args[1], true);
        }

        /// <summary>
        /// Hooks all three device events, so this should be called once for each device. The
        /// Simulated ER430 window item is added only for a Sim430 device and removed for any other.
        /// </summary>
        void New430(HW.I430 dev)
        {
            Device = dev;
            programEditor1.SetDevice(dev);
            Device.OnUpdatedEvent += new HW.I430.UpdatedEventHandler(OnUpdated);
            Device.OnErrorWarningEvent += new HW.I430.ErrorWarningEventHandler(OnErrorWarning);
            Device.OnArmedChanged += new HW.I430.ArmedChangedEventHandler(OnArmedChanged);

            if (Device is HW.Sim430)
            {
                if (!windowToolStripMenuItem.DropDownItems.Contains(simulatedER430ToolStripMenuItem))
                    windowToolStripMenuItem.DropDownItems.Add(simulatedER430ToolStripMenuItem);
            }
            else
                windowToolStripMenuItem.DropDownItems.Remove(simulatedER430ToolStripMenuItem);
        }

        private void OnArmedChanged(bool newArmed)
        {
            // Losing the armed state ends any run in progress. Running the same StopRun when idle
            // only clears the pause flag.
            if (!newArmed)
                StopRun();
        }

        private void OnErrorWarning(string text, bool isError)
        {
            if (ShowingMessage)
                return;
            ShowingMessage = true;
            // Shows the box later on the UI thread, so it can be reached from any thread. The flag
            // is cleared only after the user dismisses the box.
            this.BeginInvoke((MethodInvoker)(() =>
            {
                MessageBox.Show(text, "QuadSequencer", MessageBoxButtons.OK, isError ? MessageBoxIcon.Error : MessageBoxIcon.Warning);
                ShowingMessage = false;
            }));
        }

        void OnUpdated( HW.I430 sender, QHVS.State state, QuadSequencer.HW.I430.Reading[] readings)
        {
            UpdateCurrentState();
        }

        /// <summary>
        /// Queued with BeginInvoke, so it can be called from any thread. It refreshes the enabled
        /// states, tooltips, cross plate and chart from Device each time the device reports an
        /// update.
        /// </summary>
        private void UpdateCurrentState()
        {
            this.BeginInvoke((MethodInvoker)(() =>
            {

                disarmToolStripMenuItem.Enabled = Device.Armed;
                runToolStripMenuItem.Enabled = !Running && Device.Armed;
                executeRowToolStripMenuItem.Enabled = !Running && Device.Armed;
                bnCheck.Enabled = !Running;
                bnProgAdd.Enabled = !Running;
                bnProgDelete.Enabled = !Running;

                addRowToolStripMenuItem.Enabled = !Running;
                insertRowToolStripMenuItem.Enabled = !Running;
                deleteRowToolStripMenuItem.Enabled = !Running;
                duplicateRowToolStripMenuItem.Enabled = !Running;
                moveRowDownToolStripMenuItem.Enabled = !Running;
                moveRowUpToolStripMenuItem.Enabled = !Running;

                // Tooltip text: empty when armed. When not armed, it reads "Device is not armed"
                // if Interlock is true and "Interlock is open" if it is false.
                string toolTip = Device.Armed ? "" : Device.Interlock ? "Device is not armed" : "Interlock is open";

                disarmToolStripMenuItem.ToolTipText = toolTip;
                runToolStripMenuItem.ToolTipText = toolTip;
                foreach (Control c in pnlImmediate.Controls)
                    toolTip1.SetToolTip(c, toolTip);

                stateEditor1.Enabled = Device.Armed;
                // Re-evaluates the Apply button against the new device state. Both arguments are
                // ignored by OnResultChanged.
                OnResultChanged(null, null);
                bnFloatNow.Enabled = Device.Armed;

                crossPlate1.NewStatus(Device);
                if (ChartWindow != null)
                    ChartWindow.NewStatus(Device);
            }));
        }

        void ProgramUpdated()
        {
            // Shows the whole program's run time in seconds with one decimal, for example "Run
            // Time: 12.5 s".
            tsTotalRunTime.Text = "Run Time: " + programEditor1.Data.ProgramRunTime().ToString("F1") + " s";
        }

        #region Testing the running stuff
        /// <summary>
        /// Switches the UI between editing and running. The Immediate panel is locked during a run
        /// so manual states cannot interleave with the sequence.
        /// </summary>
        void RunControls(bool running)
        {
            Running = running;
            programEditor1.Runmode(running);
            runToolStripMenuItem.Enabled = !running;
            stopToolStripMenuItem.Enabled = running;
            pauseToolStripMenuItem.Enabled = running;
            pnlImmediate.Enabled = !running;
        }

        void Disarm()
        {
            // Sets the field directly, not through PauseRun, so a running sequence holds its
            // current step; the Pause item's look is left unchanged.
            _PauseRun = true;
            Device.Disarm();
        }


        void ApplyStateChange( QHVS.State state, StateChangeOption how)
        {
            if (how == StateChangeOption.Prepare || how == StateChangeOption.PrepareAndDo)
                Device.Prepare(state);

            if (how == StateChangeOption.Do || how == StateChangeOption.PrepareAndDo)
                Device.Do();
        }
        #endregion

        #region Menu File New Open Save SaveAs
        private void chartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenChartWindow();
        }

        private void OpenChartWindow()
        {
            if (ChartWindow == null)
            {
                ChartWindow = new Chart();
                // A true result is treated as failure: no window is kept, the open-chart setting
                // is cleared, and an error is shown.
                if (ChartWindow.SetOpenLog(LogFilename, LogFileMode, LogHeader, LogRunN))
                {
                    ChartWindow = null;
                    Program.Settings.ChartWindowOpen = false;
                    MessageBox.Show("Can not open " + LogFilename, "QuadSequencer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else
                {
                    ChartWindow.Show();
                    // ChartClosing clears ChartWindow, so the next Chart command creates a fresh
                    // window with the current log settings.
                    ChartWindow.Closing += ChartClosing;
                }
            }
            // Also brings an existing chart window forward when the command is repeated.
            ChartWindow.BringToFront();
        }

        private void ChartClosing(object sender, CancelEventArgs e)
        {
            // Reads back the chart's run count, file mode and header choice before the window is
            // dropped, so the next chart window starts from them.
            LogRunN = ChartWindow.GetLogRunN();
            LogFileMode = ChartWindow.GetLogFileMode();
            LogHeader = ChartWindow.GetLogHeader();
            ChartWindow = null;
            Program.Settings.ChartWindowOpen = false;
        }

        private void addRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.AddBlankRow();
        }

        private void insertRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.InsertBlankRow();
        }

        private void deleteRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.DeleteSelectedRows();
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.EndEditing();

            if (!DirtyCheck())
                return;

            // Ends any running sequence before the program it is reading is replaced.
            StopRun();
            programEditor1.NewEmptyProgram();
        }

        #endregion

        #region Crossplate and buttons
        void ClickedNear(CrossPlate.NearWhat what, int number)
        {
            // Routes a click near a plate element to the editor of the selected tab: Immediate
            // selects the matching combo or IO, and Sequence moves to the matching column. With
            // any other tab the click is ignored.
            switch (what)
            {
                case CrossPlate.NearWhat.Output:
                    if (tabControl1.SelectedTab == tbImmediate)
                        stateEditor1.SelectCombo( number );
                    else if (tabControl1.SelectedTab == tbSequence)
                        programEditor1.GotoOutput(number);
                    return;
                case CrossPlate.NearWhat.DigitalIO:
                    if (tabControl1.SelectedTab == tbImmediate)
                        stateEditor1.SelectIO(number );
                    else if (tabControl1.SelectedTab == tbSequence)
                        programEditor1.GotoDigital( number );
                    return;
            }
            // Reached only for a NearWhat value that neither case handles.
            throw new ArgumentOutOfRangeException("what");
        }
        #endregion

        #region Immediate mode
        private void bnProgAdd_Click(object sender, EventArgs e)
        {
            programEditor1.AddBlankRow();
        }

        private void bnProgDelete_Click(object sender, EventArgs e)
        {
            programEditor1.DeleteSelectedRows();
        }

        private void bnApply_Click(object sender, EventArgs e)
        {
            // Sends the editor's state in one step. Any state saved by Float Now is then dropped,
            // since Restore would undo this manual change.
            ApplyStateChange(stateEditor1.Result, StateChangeOption.PrepareAndDo);
            DiscardSavedState();
        }

        private void DiscardSavedState()
        {
            SaveState = null;
            bnRestore.Enabled = false;
        }

        void OnResultChanged(StateEditor sender, QHVS.State result)
        {
            // Apply is enabled only when the device is armed and the editor's state differs from
            // the device's current state.
            bnApply.Enabled = Device.Armed && !Device.State.SameAs(stateEditor1.Result);
        }

        private void bnFloatNow_Click(object sender, EventArgs e)
        {
            // Takes a copy of the device state before floating, so Restore has something to return
            // to.
            QHVS.State old = new QHVS.State(Device.State);

            stateEditor1.AllFloat();
            ApplyStateChange(stateEditor1.Result, StateChangeOption.PrepareAndDo);

            // Restore is offered only if at least one output was not already floating; otherwise
            // there is nothing to undo.
            if (!Array.TrueForAll(old.Output, x => x == QHVS.Mode.Float ))
            {
                SaveState = old;
                bnRestore.Enabled = true;
            }
        }


        #endregion

        #region Menu exit hardware about
        private void bnRestore_Click(object sender, EventArgs e)
        {
            if (SaveState != null )
            {
                // The first four digital values are taken from the editor's current state, so
                // Restore brings back only the outputs and leaves the digital lines as they are
                // now.
                for (int i = 0; i < 4; i++ )
                    SaveState.Digital[i] = stateEditor1.Result.Digital[i];

                stateEditor1.LoadFrom(SaveState);
                ApplyStateChange(stateEditor1.Result, StateChangeOption.PrepareAndDo);
            }
            // Always runs, so Restore is disabled again even when there was no saved state.
            DiscardSavedState();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!DirtyCheck())
                return;

            Close();
        }

        private void hardwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.EndEditing();
            HardwareSetup sf = new HardwareSetup( Device.HWSettings );
            if (sf.ShowDialog() != DialogResult.OK)
                return;

            HWSettingsChanged();

            // An accepted hardware change marks the program dirty, so the user is asked to save
            // before leaving.
            programEditor1.Dirty = true;
        }

        /// <summary>
        /// Sends the settings to the device, stores them in the program settings and saves them,
        /// then updates the plate layout and the editor. OpenFileNow also calls this after each
        /// load that succeeds.
        /// </summary>
        private void HWSettingsChanged()
        {
            Device.Apply(Device.HWSettings);
            Program.Settings.UpdateFrom(Device.HWSettings);
            Program.Settings.Save();
            SetPlateType();
            programEditor1.HWSettingsChanged();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new About().ShowDialog();
        }

        private void disarmToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Disarm();
        }

        private void bnDisarm_Click(object sender, EventArgs e)
        {
            Disarm();
        }
        #endregion

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopRun();
        }

        private void cbCompact_CheckedChanged(object sender, EventArgs e)
        {
            programEditor1.CompactView(cbCompact.Checked);
        }

        private void runToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunProgram();
        }

        private void pauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PauseRun = !PauseRun;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Commits pending cell edits first, so the dirty check sees them.
            programEditor1.EndEditing();

            if (!DirtyCheck())
            {
                e.Cancel = true;
                return;
            }
            // Stops any run, disarms and disconnects the device, in that order, before the window
            // goes away.
            if (Device != null)
            {
                StopRun();
                Disarm();
                Device.Disconnect();
            }

            SaveLocAndSize();

            e.Cancel = false;
        }

        /// <summary>
        /// Static guard against re-entry: while the save prompt is open, any nested DirtyCheck
        /// returns false and so cancels its action.
        /// </summary>
        static bool DoingDirtyCheck = false;
        /// <summary>
        /// check if editor has dirty fields
        /// </summary>
        /// <returns>true if ok to move on</returns>
        public bool DirtyCheck()
        {
            // Returns true when the program is clean, the save succeeded, or the user chose No. It
            // returns false on Cancel, on a failed or cancelled save, or when a check is already
            // in progress.
            if (DoingDirtyCheck)
                return false;
            if (!programEditor1.Dirty)
                return true;

            DoingDirtyCheck = true;

            string fn = programEditor1.CurrentFilename == null ? "Untitled" : new FileInfo(programEditor1.CurrentFilename).Name;

            bool ok = false;
            switch (MessageBox.Show("Do you want to save changes to " + fn + "?", "QuadSequencer", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) )
            {
                case DialogResult.Yes:
                    ok = DoSave();
                    break;
                case DialogResult.No:
                    // Choosing No clears Dirty, so a second check during the same exit (Close
                    // raising FormClosing) passes without asking again.
                    programEditor1.Dirty = false;
                    ok = true;
                    break;
                case DialogResult.Cancel:
                    ok = false;
                    break;
            }

            DoingDirtyCheck = false;
            return ok;
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!DirtyCheck())
                return;

            // Clears the previous name so the dialog does not offer the last file.
            openDialog.FileName = "";
            if (DialogResult.OK != openDialog.ShowDialog())
                return;

            OpenFileNow(openDialog.FileName, true);
        }

        void OpenFileNow(string filename, bool setCurrentFilename)
        {
            // Stops any run before the program it reads is replaced.
            StopRun();

            try
            {
                programEditor1.LoadFrom(filename, setCurrentFilename);
            }
            catch (Exception ee)
            {
                // On a load error no recent-file entry is added and the hardware settings are not
                // re-applied.
                MessageBox.Show("Error loading file\n" + ee.Message, OriginalTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only files that become the current file go on the recent list. Samples opened with
            // false are left off.
            if (setCurrentFilename)
            {
                this.RecentFiles.Add(filename);
                FillRecentFiles();
            }
            // Re-applied after every load that succeeded.
            HWSettingsChanged();
        }

        void DirtyStateChanged()
        {
            SetTitle();
        }

        void SetTitle()
        {
            // The title has the form "name*  - title version". The star marks unsaved changes, and
            // "Untitled" is used when there is no filename.
            string fn = String.IsNullOrEmpty(programEditor1.CurrentFilename) ? "Untitled" : new FileInfo(programEditor1.CurrentFilename).Name;
            string ds = programEditor1.Dirty ? "*" : "";
            this.Text = fn + ds + " - " + OriginalTitle + " " + Program.VerString();
        }

        void FilenameChanged()
        {
            SetTitle();
        }

        void OpenRecentFile(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;
            if (sender == null)
                return;

            // Each Tag holds the FileInfo built in FillRecentFiles, so the full path comes from
            // there.
            FileInfo fi = tsi.Tag as FileInfo;
            if (fi == null)
                return;

            DirtyCheckThenOpen(fi.FullName);
        }

        /// <summary>
        /// check if anything waiting to be saved and save it, then open the requested file
        /// </summary>
        /// <param name="file">file to open</param>
        public void DirtyCheckThenOpen(string file)
        {
            // A file that no longer exists is ignored without any message.
            if (!File.Exists(file))
                return;

            programEditor1.EndEditing();
            if (!DirtyCheck())
                return;

            OpenFileNow(file, true);
        }

        void FillRecentFiles()
        {
            // Rebuilt from scratch each time. Only files that still exist get an entry, and their
            // numbers run without gaps, so "&1", "&2" give keyboard access keys. The menu is
            // disabled when no entry is left.
            recentFilesToolStripMenuItem.DropDownItems.Clear();
            int dn = 1;
            foreach (var recent in RecentFiles.List)
            {
                FileInfo fi = new FileInfo(recent);
                if (fi.Exists)
                {
                    ToolStripItem tsi = new ToolStripMenuItem("&" + dn++ + " " + fi.Name) { Tag = fi };
                    tsi.Click += OpenRecentFile;
                    recentFilesToolStripMenuItem.DropDownItems.Add(tsi);
                }
            }
            recentFilesToolStripMenuItem.Enabled = recentFilesToolStripMenuItem.DropDownItems.Count > 0;
        }

        #region Saving
        /// <summary>
        /// Returns false after showing the error, which makes DoSave, and so DirtyCheck, report
        /// that it is not OK to go on. On success the file moves onto the recent list.
        /// </summary>
        bool SaveToFile(string filename)
        {
            try
            {
                programEditor1.SaveTo(filename);
                this.RecentFiles.Add(filename);
                FillRecentFiles();
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error saving\n" + e.Message, OriginalTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }
        bool DoSaveAs()
        {
            saveDialog.FileName = "";
            if (saveDialog.ShowDialog() != DialogResult.OK)
                return false;

            return SaveToFile(saveDialog.FileName );
        }

        /// <summary>
        /// Saves to the current file if there is one; otherwise it asks for a name. A cancelled
        /// Save As returns false.
        /// </summary>
        bool DoSave()
        {
            if (!String.IsNullOrEmpty(programEditor1.CurrentFilename))
                return SaveToFile(programEditor1.CurrentFilename);
            return DoSaveAs();
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSave();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSaveAs();
        }
        #endregion

        private void executeRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A null state means there is no usable current row, and then nothing is sent.
            QHVS.State state = programEditor1.StateForCurrentRow();
            if (state != null)
                ApplyStateChange(state, StateChangeOption.PrepareAndDo);
        }

        private void duplicateRowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.DuplicateRow();
        }

        private void moveRowUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.MoveRowUp();
        }

        private void moveRowDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.MoveRowDown();
        }

        /// <summary>
        /// Commits edits and shows the Sequence tab so errors and the running row are visible.
        /// Nothing starts if the check fails.
        /// </summary>
        void RunProgram()
        {
            programEditor1.EndEditing();
            tabControl1.SelectedTab = tbSequence;

            if (!CheckProgram())
                return;

            DiscardSavedState();
            RunControls(true);
            AbortRun = false;
            PauseRun = false;
            // The thread starts with AbortRun and PauseRun cleared and any Float Now state
            // dropped. Its priority is raised above normal.
            RunThread = new Thread(RunThreadFunc) { Name = "Run Thread", Priority = ThreadPriority.AboveNormal };
            RunThread.Start();
        }

        bool CheckProgram()
        {
            QHVS sequence = programEditor1.Data;

            if (!sequence.ProgramValid())
            {
                // Refreshes the grid from the program before the message, so the error cells can
                // be shown.
                programEditor1.FillGridFromProgram();

                StringBuilder sb = new StringBuilder();
                int stepn = 0;
                int errc = 0;
                foreach (QHVS.ProgramStep step in programEditor1.Data.Program)
                {
                    stepn++;
                    foreach (var err in step.Errors)
                    {
                        sb.Append("Step #");
                        sb.Append(stepn);

                        if (!String.IsNullOrEmpty(step.Name))
                        {
                            sb.Append(" : ");
                            sb.Append(step.Name);
                        }
                        sb.Append(" - ");
                        sb.AppendLine(err.Description);
                        errc++;
                    }
                }

                // The heading is singular only for exactly one error. For example, two errors in
                // step 3 give "Errors in sequence" followed by two lines, each starting "Step #3".
                MessageBox.Show("Error" + ( errc==1 ? "" : "s" ) + " in sequence, please fix before running.\n\n" + sb.ToString(), OriginalTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

                programEditor1.ShowCellToolTip(true);

                return false;
            }

            return true;
        }

        /// <summary>
        /// The text shown follows a priority: waiting for a trigger wins over paused, and paused
        /// wins over running. If none of them apply, the label is cleared.
        /// </summary>
        void SetTSTriggerPause( bool waitingTrigger, bool paused, bool running)
        {
            if (waitingTrigger)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    tsTriggerPause.Text = "Waiting for Trigger";
                }));
            }
            else if (paused)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    tsTriggerPause.Text = "Paused";
                }));
            }
            else if (running)
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    tsTriggerPause.Text = "Running";
                }));
            }
            else
            {
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    tsTriggerPause.Text = "";
                }));
            }
        }

        /// <summary>
        /// Runs on RunThread. Grid and status updates are queued with BeginInvoke. The state change
        /// at the start of each step uses Invoke, so the thread waits until the device has been
        /// told to act before it starts timing the step.
        /// </summary>
        void RunThreadFunc()
        {
            QHVS currentprog = programEditor1.Data;
            bool nextStepPrepared = false;
            QHVS.ProgramStep step;
            QHVS.ProgramStep preppedstep = null;
            // NextStep overwrites stepnum with the number of the step it returns. That includes
            // the early fetch of the next step inside the wait loop, so at each loop top stepnum
            // belongs to the current step.
            int stepnum = 0;

            double totaltime = 0;
            // Total program time in seconds, used as the 100% mark for the run-time bar.
            double TotalT = currentprog.ProgramRunTime();

            currentprog.Restart();
            programEditor1.UpdateCounts();

            // preppedstep, when set, is the step already prepared during the previous step's wait,
            // and is used once. Otherwise the next step comes from the program. A null step or
            // AbortRun ends the run.
            while ((step = preppedstep ?? currentprog.NextStep(out stepnum)) != null && !AbortRun)
            {
                preppedstep = null;
                // Step numbers shown are 1-based: index 0 is shown as "#1", with " : name"
                // appended when the step has a name.
                string stepName = "#" + (stepnum + 1);
                if (!String.IsNullOrEmpty(step.Name))
                    stepName += " : " + step.Name;

                // Copied to a local, because the queued lambda may run after stepnum has been
                // overwritten by the next NextStep call.
                int stepn = stepnum;
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    tsCurrentStep.Text = "Current step: " + stepName;
                    tsCurrentStep.Value = 0;

                    programEditor1.SelectRow(stepn);
                }));

                if (step.WaitForTrigger)
                {
                    SetTSTriggerPause(true, false, true);
                    // Polls the trigger latch every 50 ms. While paused it polls every 100 ms
                    // instead, and it leaves early on abort.
                    while (!Device.TriggerLatch && !AbortRun)
                    {
                        if (PauseRun)
                        {
                            SetTSTriggerPause(true, true, true);
                            while (PauseRun && !AbortRun)
                                Thread.Sleep(100);
                            SetTSTriggerPause(true, false, true);
                        }

                        Thread.Sleep(50);
                    }
                }

                SetTSTriggerPause(false, false, true);

                if (AbortRun)
                    break;

                bool doingStep = true;
                this.Invoke((MethodInvoker)(() =>
                {
                    // Sends only Do when the step was already prepared during the previous step's
                    // wait; otherwise it sends the full PrepareAndDo.
                    ApplyStateChange(step.State, nextStepPrepared ? StateChangeOption.Do : StateChangeOption.PrepareAndDo);
                    doingStep = false;
                    nextStepPrepared = false;
               }));

                // Duration is in seconds. For example, 2.5 s gives 2500 ms, and the step ends when
                // the millisecond counter reaches ExpectedTime.
                long stepLenms = (long)(step.Duration * 1000);
                long ExpectedTime = PerformanceCounter.Milliseconds() + stepLenms;
                bool pausing = false;
                // The loop keeps going while paused, even after the deadline. A step with zero
                // duration that is not paused skips the loop entirely, so the next step is not
                // prepared early and gets PrepareAndDo.
                while (PauseRun || PerformanceCounter.Milliseconds() < ExpectedTime)
                {
                    if (AbortRun)
                        break;

                    // Prepares the following step once per step. nextStepPrepared tells the next
                    // iteration that only Do is left to send.
                    if (!nextStepPrepared && !doingStep )       // prepare the next step
                    {
                        // If this returns null, nextStepPrepared is still set. The loop condition
                        // then asks the program for a next step once more instead of using a
                        // prepared one.
                        preppedstep = currentprog.NextStep(out stepnum);
                        if ( preppedstep != null )
                            ApplyStateChange(preppedstep.State, StateChangeOption.Prepare);
                        nextStepPrepared = true;
                    }

                    if (PauseRun)
                    {
                        if (!pausing)
                        {
                            SetTSTriggerPause(false, true, true);
                            pausing = true;
                        }

                        Thread.Sleep(100);
                        // Each 100 ms paused pushes the deadline back by 100 ms, so paused time
                        // does not count toward the step.
                        ExpectedTime += 100;
                    }
                    else
                    {
                        if (pausing)
                        {
                            SetTSTriggerPause(false, false, true);
                            pausing = false;
                        }

                        double TimeRemaining = ExpectedTime - PerformanceCounter.Milliseconds();

                        // In the last 200 ms the loop neither sleeps nor updates progress. It
                        // keeps re-reading the counter until the deadline passes.
                        if (TimeRemaining > 200)
                        {
                            // Example: a 2500 ms step with 1000 ms remaining has 1500 ms elapsed,
                            // so the step bar gets Limit(60.5, 0, 100), which is 60.
                            double msElapsed = stepLenms - TimeRemaining;
                            double TsoFar = totaltime + 0.001 * msElapsed;
                            this.BeginInvoke((MethodInvoker)(() =>
                                {
                                    tsCurrentStep.Value = Limit(100 * msElapsed / stepLenms + 0.5, 0, 100);
                                    tsTotalRunTime.Value = Limit(100 * TsoFar / TotalT + 0.5, 0, 100);
                                }));

                            Thread.Sleep(50);
                        }
                    }
                }
                // The run total adds each step's nominal duration, not the measured time, so time
                // spent waiting for a trigger or paused is not counted.
                totaltime += step.Duration;
                double tott = totaltime;
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    tsCurrentStep.Value = 100;
                    tsTotalRunTime.Value = Limit(100 * tott / TotalT + 0.5, 0, 100);
                }));

                if (AbortRun)
                    break;

                programEditor1.UpdateCounts();
            }

            // Queued once the loop ends, whether it completed or was aborted. It clears the row
            // selection and puts the device into its end-of-run state.
            this.BeginInvoke(
                (MethodInvoker)(() =>
                {
                    programEditor1.SelectRow(-1);
                    RunDoneOrAborted(true);
                }));
        }

        /// <summary>
        /// The cast to int drops the fraction, so callers add 0.5 to round positive values. Results
        /// are clamped, for example 104.2 gives 100 and -3 gives 0.
        /// </summary>
        private static int Limit(double v, int lower, int upper)
        {
            int i = (int)v;
            if (i < lower)
                return lower;
            if (i > upper)
                return upper;
            else
                return i;
        }

        void RunDoneOrAborted(bool safeDevice)
        {
            // The end-of-run actions happen only if the device is still armed. Floating all
            // outputs uses a new default State, and disarming then follows if the settings ask for
            // it.
            if (safeDevice && Device.Armed)
            {
                if (Device.HWSettings.FloatAndOpenAtEnd)
                    ApplyStateChange(new QHVS.State(), StateChangeOption.PrepareAndDo);
                if (Device.HWSettings.DisarmAtEnd)
                    Disarm();
            }
            RunControls(false);
            tsTotalRunTime.Value = 0;
            tsCurrentStep.Value = 0;
            tsCurrentStep.Text = "Not Running";
            tsTriggerPause.Text = "";
        }
        #region Stop
        /// <summary>
        /// Waits until the run thread leaves its loop, handling this thread's messages meanwhile,
        /// so a run thread waiting in Invoke can finish. RunThread is kept after a run ends, and
        /// joining a finished thread returns at once. The pause is cleared afterwards so the next
        /// run starts unpaused.
        /// </summary>
        void StopRun()
        {
            if (RunThread != null)
            {
                AbortRun = true;
                while (!RunThread.Join(10))
                    Application.DoEvents();
                PauseRun = false;
            }
        }
        #endregion

        private void simulatedER430ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Does nothing unless the current device is a Sim430.
            if (Device as HW.Sim430 == null)
                return;

            (Device as HW.Sim430).ShowDialog();
        }
        private void cSVFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog SaveCSVDlg = new SaveFileDialog
            {
                CheckFileExists = false,
                CheckPathExists = false,
                OverwritePrompt = false,
                Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
                FilterIndex = 1,
                RestoreDirectory = true,
                Title = "Enter a CSV file"
            };
            // Major versions below 6 start in the executable's folder, and others start in the
            // user's documents folder. A folder that does not exist falls back to the root of
            // drive C.
            if (System.Environment.OSVersion.Version.Major < 6)
            {
                SaveCSVDlg.InitialDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            }
            else
            {
                SaveCSVDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            if (!Directory.Exists(SaveCSVDlg.InitialDirectory))
                SaveCSVDlg.InitialDirectory = "C:\\";
            
            if (SaveCSVDlg.ShowDialog() == DialogResult.OK)
            {
                if (SaveCSVDlg.FileName != null)
                {
                    if( SaveCSVDlg.FileName != "")
                    {
                        // New file: created, with a header. An existing empty file is opened for
                        // appending, with a header. For a non-empty file, Yes truncates it and
                        // keeps the header, No appends without a header, and Cancel clears the log
                        // target.
                        LogFilename = SaveCSVDlg.FileName;
                        LogFileMode = FileMode.Create;
                        LogHeader = true;
                        if(File.Exists(LogFilename))
                        {
                            LogFileMode = FileMode.Append;
                            FileInfo fi = new FileInfo(LogFilename);
                            if (fi.Length > 0)
                            {
                                DialogResult dr = MessageBox.Show(LogFilename + "\nDo you want to truncate this file?", "Confirm File Truncation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                                if (dr == DialogResult.Yes)
                                    LogFileMode = FileMode.Truncate;
                                else if (dr == DialogResult.Cancel)
                                    LogFilename = null;
                                else
                                    LogHeader = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // A cancelled dialog turns logging off and shows the folder the dialog started in.
                LogFilename = null;
                MessageBox.Show(SaveCSVDlg.InitialDirectory, "Canceled Save File", MessageBoxButtons.OK);
            }
        }
        private void SaveLocAndSize()
        {
            // Stores the bounds, window state and chart state. LocationAndSizeValid lets the
            // constructor restore them at the next start.
            Program.Settings.WindowLocation = Location;
            Program.Settings.WindowSize = Size;
            Program.Settings.WindowState = WindowState;
            Program.Settings.LocationAndSizeValid = true;
            if (ChartWindow != null)
                ChartWindow.SaveLocAndSize();
            Program.Settings.ChartWindowOpen = ChartWindow != null;
            Program.Settings.Save();
        }

        private void bnCheck_Click(object sender, EventArgs e)
        {
            programEditor1.EndEditing();
            DoProgramCheck();
        }

        private void DoProgramCheck()
        {
            if (CheckProgram())
                MessageBox.Show("Sequence is OK.", OriginalTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #region TimerTick
        private void tmrDeviceTick_Tick(object sender, EventArgs e)
        {
            if (Device != null)
            {
                // Runs every 500 ms on the UI thread, and only once a device exists.
                Device.TimerTick();
            }
        }
        #endregion

        private void checkSequenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            programEditor1.EndEditing();
            DoProgramCheck();
        }

        #region ToolTip Manager
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            Control parent = sender as Control;

            if (parent == null)
                return;

            // A disabled child raises no mouse events of its own, so the parent's MouseMove finds
            // the child under the pointer and shows its tooltip by hand.
            Control control = parent.GetChildAtPoint(e.Location);
            if ((control != null) && (control.Enabled == false))
            {
                // toolTip1.Tag holds the control whose tooltip is showing. While it is set,
                // further moves do not show the tip again.
                if (control.Visible && (toolTip1.Tag == null))
                {
                    string help = toolTip1.GetToolTip(control);
                    toolTip1.Show(help, control, control.Width / 2, control.Height / 2);
                    toolTip1.Tag = control;
                }
            }
            else
                CloseToolTip();
        }

        /// <summary>
        /// Hides the tooltip shown by hand and clears Tag, so the next disabled control can show
        /// its own.
        /// </summary>
        private void CloseToolTip()
        {
            Control current = toolTip1.Tag as Control;
            if (current != null)
            {
                toolTip1.Hide(current);
                toolTip1.Tag = null;
            }
        }

        private void Form1_MouseLeave(object sender, EventArgs e)
        {
            CloseToolTip();
        }

        #endregion
    }
}

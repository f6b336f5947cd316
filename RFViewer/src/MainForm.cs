/*
 * Runs the application's main MDI window. It creates, opens and closes project child windows,
 * keeps a tab strip in step with them, and routes each menu and toolbar command to the active
 * ProjectForm. After almost every command, UpdateMenuItemsState works out which items are enabled
 * from several inputs: the active project's selection, running scans, far-field work in any
 * project and the DAQ connection. CheckLicenseType then narrows that result by the first DAQ's
 * license. Units, smoothing and far-field transformation chosen on the toolbar are held in fields
 * and pushed to every open project and to each new one. When the form is shown it initialises the
 * DAQ, polls every second if none was found, and runs a 250 ms timer that drives the far-field
 * progress bar.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading.Tasks;

using Shared;
using Shared.FarField;
using Shared.Utils;

namespace RFViewer
{
    public partial class MainForm : Form
    {
        #region Code
        /// <summary>
        /// The most recently constructed main form. The static helpers below reach the form's
        /// controls through it, so they work only after the constructor has run.
        /// </summary>
        static MainForm _mainForm;
        /// <summary>
        /// Smoothing setting handed to projects. It holds either the default or the smoothing
        /// maximum frequency index from the 2-D FFT, and is swapped by the Smoothing combo.
        /// </summary>
        int _amplitudeFFTFilterFreq = Shared.FFT.TwoD_FFT.DefaultMaxFrequencyIndex;

        /// <summary>
        /// Units, smoothing and transformation type live here so that every project opened or
        /// created afterwards starts with the current toolbar choices.
        /// </summary>
        DisplayUnits.Units _displayUnits;
        FarField.TransformationType _farFieldTransformationType;

        /// <summary>
        /// Numbers new projects. The post-increment in NewProject gives "Project 1", then "Project
        /// 2", and so on. It is never reset while the form lives.
        /// </summary>
        int _projectCounter = 1;

        /// <summary>
        /// Both are System.Windows.Forms timers, so their Tick handlers run on the UI thread and
        /// may touch controls directly. The rescan timer exists only while no DAQ has been found.
        /// </summary>
        Timer _rescanForDaqTimer;
        Timer _guiUpdateTimer;

        /// <summary>
        /// Builds the controls, resets the designer's placeholder texts and sets up the progress
        /// bar. It then seeds the display settings and loads the recent-file menu, all before the
        /// form is first shown.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // Clears the empty-string Tags the designer gave the three view-mode buttons.
            NearField_toolStripButton.Tag = null;
            FarFieldLinear_toolStripButton.Tag = null;
            FarFieldCircular_toolStripButton.Tag = null;

            // The designer fills these labels with sample text. They start blank, and the status
            // label starts in the not-connected state until the DAQ is checked.
            ProgressBar_toolStripStatusLabel.Text = "";
            NumberOfScans_toolStripStatusLabel.Text = "";
            Status_toolStripStatusLabel.Text = RFSNotConnectedText;

            // The FF Data button shows image 0 (unchecked look) in gray.
            // SaveWithFF_toolStripButton_CheckStateChanged swaps between image 0 and image 1 from
            // then on.
            SaveWithFF_toolStripButton.Image = this.MainForm_imageList.Images[0];
            SaveWithFF_toolStripButton.ForeColor = System.Drawing.Color.Gray;

            _mainForm = this;
            
            AppMessage.SetOwner(this);

            // A 0..1 range with value 0 leaves the bar empty. GUIUpdate_Timer widens the range
            // once far-field work is running.
            toolStripProgressBar.Minimum = 0;
            toolStripProgressBar.Maximum = 1;
            toolStripProgressBar.Value = 0;

            // Setting the index raises Smoothing_toolStripComboBox_SelectedIndexChanged. Index 0
            // is "OFF", which maps to the default frequency index already in the field, so the
            // handler finds no change.
            Smoothing_toolStripComboBox.SelectedIndex = 0;
            // The unit list is rebuilt before the units field is read, so the index cast below
            // refers to the rebuilt item order.
            SetAmplitudeUnits();
            UpdateMenuItemsState();

            // The combo index is cast straight to DisplayUnits.Units, so item order must match the
            // enum order. MainForm_Load later selects dBuAm explicitly.
            _displayUnits = (DisplayUnits.Units)Unit_toolStripComboBox.SelectedIndex;
            _amplitudeFFTFilterFreq = Shared.FFT.TwoD_FFT.DefaultMaxFrequencyIndex;
            _farFieldTransformationType = FarField.TransformationType.PlaneWave;

            // Mono raises no MdiChildActivate when the Windows menu activates a project, so the
            // tab strip is brought in step here too.
            windowsToolStripMenuItem.DropDownItemClicked += (s, e) => BeginInvoke(new EventHandler(MainForm_MdiChildActivate), this, e);

            // Recent entries are added as children of the Open Recent item, each carrying its path
            // in Tag for the click handler.
            LoadRecentFileList();
        }
        /// <summary>
        /// Reads the recent-projects list, one path per line, from the application data folder.
        /// Empty lines are skipped, which also drops the blank lines SaveRecentFileList writes for
        /// unused slots.
        /// </summary>
        void LoadRecentFileList()
        {
            // The list's file name is the executing assembly's name with "RecentFiles.lst"
            // appended. SaveRecentFileList builds the same path.
            string file = EMPaths.ApplicationDataFolder(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "RecentFiles.lst");
            if (File.Exists(file))
            {
                var lines = File.ReadAllLines(file);
                foreach (string line in lines)
                { 
                    if (line.Length > 0) 
                    { 
                        // Text shows the path to the user, while Tag keeps it for
                        // OpenRecent_ToolStripMenuItem_Click, which reads only Tag.
                        ToolStripMenuItem recentItem = new ToolStripMenuItem { Text = line, Tag = line };
                        recentItem.Click += OpenRecent_ToolStripMenuItem_Click;
                        OpenRecent_ToolStripMenuItem.DropDownItems.Add(recentItem);
                    }          
                }
            }
        }
        /// <summary>
        /// Writes at most 10 unique paths. Open projects come first, in MdiChildren order, followed
        /// by the entries already in the Open Recent menu. Projects without a file name are
        /// skipped.
        /// </summary>
        void SaveRecentFileList()
        {
            // Unused slots stay null and are written as empty lines. For example, three open saved
            // projects plus two other menu entries give five paths followed by five empty lines.
            var lines = new string[10];
            int n=0;

            foreach (Form child in this.MdiChildren)
            {
                ProjectForm projectForm = child as ProjectForm;
                // A project with an empty ProjectFileName has never been saved, so it has no path
                // to remember.
                if((projectForm != null) && (projectForm.ProjectFileName.Length>0))
                {
                    // Linear duplicate check over all ten slots. Null slots never equal a path, so
                    // they do no harm.
                    bool found = false;
                    foreach (string line in lines)
                    { 
                        if(line == projectForm.ProjectFileName)
                        { 
                            found = true; 
                            break; 
                        }
                    }                    
                    if (!found)
                    {
                        lines[n] = projectForm.ProjectFileName;
                        n++;
                    }
                }

                // Stops collecting from open projects once all ten slots are full.
                if(n>=lines.Length)
                    break;
            }

            // Menu entries fill only the slots left over, so a path from an open project always
            // outranks an older menu entry.
            foreach (var item in OpenRecent_ToolStripMenuItem.DropDownItems)
            {
                // Every child added by LoadRecentFileList is a ToolStripMenuItem whose Tag is a
                // string. The null check skips any entry without a path.
                string filename = (item as ToolStripMenuItem).Tag as string;
                if(filename != null)
                {
                    bool found = false;
                    foreach (string line in lines)
                    {
                        if (line == filename)
                    { 
                        found = true; 
                        break; 
                    }
                    }

                    if(!found && n<lines.Length)
                    {
                        lines[n] = filename;
                        n++;
                    }
                }

                if(n>=lines.Length)
                    break;
            }
            // Overwrites the whole file on each save, with exactly ten lines.
            File.WriteAllLines(EMPaths.ApplicationDataFolder(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "RecentFiles.lst"), lines);
        }
        #region UpdateMenuItemsState
        /// <summary>
        /// Static entry point so other forms can ask the single main form to refresh its menus and
        /// toolbar.
        /// </summary>
        public static void UpdateMainMenuItemsState()
        {
            _mainForm.UpdateMenuItemsState();
        }
        /// <summary>
        /// Rebuilds the unit combo in the order dBuA/m, A/m, replacing the designer's order, while
        /// keeping whatever index was selected before.
        /// </summary>
        private void SetAmplitudeUnits()
        {
            // Clearing the items resets the selection, so the index is read first and restored
            // afterwards.
            int selectedIndex = Unit_toolStripComboBox.SelectedIndex;

            Unit_toolStripComboBox.Items.Clear();
            Unit_toolStripComboBox.Items.Add("dBuA/m");
            Unit_toolStripComboBox.Items.Add("A/m");
            Unit_toolStripComboBox.SelectedIndex = selectedIndex;
        }
        /// <summary>
        /// Lets project and scan windows mirror their current view mode on the toolbar without
        /// holding a reference to this form.
        /// </summary>
        public static void ActiveMdiChildDisplayMode(RFScanForm.DisplayMode displayMode)
        {
            _mainForm.SetViewDisplayModeSelected(displayMode);
        }
        /// <summary>
        /// Highlights one of the three view-mode buttons in DarkOrange and returns the other two to
        /// the default colour. A null mode is shown as near-field.
        /// </summary>
        void SetViewDisplayModeSelected(RFScanForm.DisplayMode? displayMode)
        {
            if (displayMode == null)
                displayMode = RFScanForm.DisplayMode.NearField;

            if (displayMode != null)
            {
                switch (displayMode)
                {
                    case RFScanForm.DisplayMode.NearField:
                        {
                            NearField_toolStripButton.BackColor = System.Drawing.Color.DarkOrange;
                            FarFieldLinear_toolStripButton.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                            FarFieldCircular_toolStripButton.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                        }
                        break;

                    case RFScanForm.DisplayMode.FarFieldLinear:
                        {
                            NearField_toolStripButton.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                            FarFieldLinear_toolStripButton.BackColor = System.Drawing.Color.DarkOrange;
                            FarFieldCircular_toolStripButton.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                        }
                        break;

                    case RFScanForm.DisplayMode.FarFieldCircular:
                        {
                            NearField_toolStripButton.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                            FarFieldLinear_toolStripButton.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                            FarFieldCircular_toolStripButton.BackColor = System.Drawing.Color.DarkOrange;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Lets other forms make the transformation combo show their current type.
        /// </summary>
        public static void ActiveMdiChildFarFieldTransformationMode(FarField.TransformationType transformationType)
        {
            _mainForm.SetViewFarFieldTransformationModeSelected(transformationType);
        }
        /// <summary>
        /// Sets the combo index (PlaneWave to 0, SpatialResolution to 1). This raises
        /// FarFieldTransformation_toolStripComboBox_SelectedIndexChanged, which acts only when the
        /// type differs from the stored one.
        /// </summary>
        void SetViewFarFieldTransformationModeSelected( FarField.TransformationType transformationType)
        {
            switch (transformationType)
            {
                case FarField.TransformationType.PlaneWave:
                    FarFieldTransformation_toolStripComboBox.SelectedIndex = 0;
                    break;
                case FarField.TransformationType.SpatialResolution:
                    FarFieldTransformation_toolStripComboBox.SelectedIndex = 1;
                    break;
            }
        }
        /// <summary>
        /// Recomputes the enabled state of every command from the active project and global
        /// conditions. CheckLicenseType runs last and can only turn items off further.
        /// </summary>
        void UpdateMenuItemsState()
        {
            // is the far-field-ransfromation in progress?
            bool farFieldTransformationInProgress = false;
            // Far-field work in any open project counts, so a transformation running in one
            // project blocks settings, running and display changes in all of them.
            foreach (Form child in this.MdiChildren)
            {
                ProjectForm projectForm = child as ProjectForm;
                if (projectForm != null)
                {
                    farFieldTransformationInProgress |= projectForm.FarFieldTransformationInProgress;

                }
            }

            // A project counts as active only while the tab strip has pages. Without one, every
            // project-dependent command below ends up disabled.
            ProjectForm activeProject = null;
            ProjectForm activeChild = _mainForm.ActiveMdiChild as ProjectForm;
            if ((activeChild != null) && (_mainForm.Windows_tabControl.TabPages.Count > 0))
            {
                activeProject = activeChild;
            }

            _mainForm.NewProject_ToolStripMenuItem.Enabled = _mainForm.NewProject_toolStripButton.Enabled = true;
            _mainForm.OpenProject_ToolStripMenuItem.Enabled = _mainForm.OpenProject_toolStripButton.Enabled = true;
            _mainForm.OpenRecent_ToolStripMenuItem.Enabled = _mainForm.OpenProject_toolStripButton.Enabled = true;

            // Close and save need only an active ProjectForm, not a selection inside it.
            _mainForm.CloseProject_ToolStripMenuItem.Enabled = _mainForm.ActiveMdiChild is ProjectForm;

            _mainForm.SaveProject_ToolStripMenuItem.Enabled = _mainForm.SaveProject_toolStripButton.Enabled = _mainForm.SaveWithFF_toolStripButton.Enabled = (_mainForm.ActiveMdiChild is ProjectForm);
            _mainForm.SaveProjectAs_ToolStripMenuItem.Enabled = _mainForm.ActiveMdiChild is ProjectForm;

            // Save All is enabled whenever any MDI child is open. Its handler saves only the
            // ProjectForm ones.
            _mainForm.SaveAll_ToolStripMenuItem.Enabled = _mainForm.MdiChildren.Length != 0;
            _mainForm.Exit_ToolStripMenuItem.Enabled = true;
            // The log viewer is offered only when the trace file exists on disk.
            _mainForm.LogToolStripMenuItem.Enabled = File.Exists(Trace.CurrentFileName());

            // All four Add commands need the project node itself to be selected in the active
            // project.
            _mainForm.AddFixedFrequencyScan_ToolStripMenuItem.Enabled = _mainForm.AddFixedFrequencyScan_toolStripButton.Enabled = (activeProject != null) && activeProject.ProjectSelected();
            _mainForm.AddSweepFrequencyScan_ToolStripMenuItem.Enabled = _mainForm.AddSweepFrequencyScan_toolStripButton.Enabled = (activeProject != null) && activeProject.ProjectSelected();
            _mainForm.AddS11Scan_ToolStripMenuItem.Enabled = _mainForm.AddS11Scan_toolStripButton.Enabled = (activeProject != null) && activeProject.ProjectSelected();
            _mainForm.AggregateNode_ToolStripMenuItem.Enabled = _mainForm.AggregateNode_toolStripButton.Enabled = (activeProject != null) && (activeProject.ProjectSelected());

            // Both paste-into-project commands also need something on the scan clipboard.
            _mainForm.Paste_ToolStripMenuItem.Enabled = (activeProject != null) && activeProject.ProjectSelected() && !ScanClipboard.IsEmpty;
            _mainForm.AddWithCopiedSettings_ToolStripMenuItem.Enabled = (activeProject != null)  && activeProject.ProjectSelected()  && !ScanClipboard.IsEmpty;
            _mainForm.ProjectExportToExcel_ToolStripMenuItem.Enabled = (activeProject != null) && activeProject.ProjectSelected();
            _mainForm.ProjectExportToCSV_ToolStripMenuItem.Enabled = (activeProject != null) && activeProject.ProjectSelected();
            _mainForm.ReportGenerator_ToolStripMenuItem.Visible = true;
            // The report generator needs a non-empty selected project and no far-field work
            // anywhere.
            _mainForm.ReportGenerator_ToolStripMenuItem.Enabled = _mainForm.ReportGenerator_toolStripButton.Enabled = (activeProject != null) && !activeProject.ProjectSelectedIsEmpty() && !farFieldTransformationInProgress;

            // Aggregate nodes have no scan settings, so settings, run and run-continuously are off
            // for them.
            _mainForm.ScanSettings_ToolStripMenuItem.Enabled = _mainForm.Settings_toolStripButton.Enabled = (activeProject != null) && activeProject.ScanSelected() && !activeProject.AggregateScanSelected() && !farFieldTransformationInProgress;
            // The DAQ status button's Enabled flag doubles as the connection state. DaqInit and
            // DaqManagerEventsHandler set it, so Run is off whenever the scanner is not connected.
            _mainForm.Run_ToolStripMenuItem.Enabled = _mainForm.RunScan_toolStripButton.Enabled = _mainForm.DaqStatus_toolStripSplitButton.Enabled && !farFieldTransformationInProgress && (activeProject != null) && activeProject.ScanSelected() && !activeProject.ScanIsRunning && !activeProject.AggregateScanSelected() && !activeProject.FarFieldTransformationInProgress;
            _mainForm.RunContinuously_ToolStripMenuItem.Enabled = _mainForm.RunContinously_toolStripButton.Enabled = _mainForm.DaqStatus_toolStripSplitButton.Enabled && !farFieldTransformationInProgress && (activeProject != null) && activeProject.ScanSelected() && !activeProject.ScanIsRunning && !activeProject.AggregateScanSelected() && !activeProject.FarFieldTransformationInProgress;
            // Stop depends only on the selected scan running, not on the DAQ state, so a running
            // scan can still be stopped after a disconnect.
            _mainForm.Stop_ToolStripMenuItem.Enabled = _mainForm.Stop_toolStripButton.Enabled = (activeProject != null) && activeProject.SelectedScanIsRunning();
            _mainForm.ScanCopy_ToolStripMenuItem.Enabled = (activeProject != null) && activeProject.ScanSelected();
            // Scan paste is offered only when an aggregate scan is selected and the clipboard
            // holds a scan.
            _mainForm.ScanPaste_ToolStripMenuItem.Enabled = (activeProject != null) && activeProject.ScanSelected() && activeProject.AggregateScanSelected() && (!ScanClipboard.IsEmpty && !ScanClipboard.IsScanEmpty);
            _mainForm.ScanExporttoExcel_ToolStripMenuItem.Enabled = (activeProject != null) && activeProject.ScanSelected();
            _mainForm.ScanExporttoCSV_ToolStripMenuItem.Enabled = (activeProject != null) && activeProject.ScanSelected();
            _mainForm.ScanDelete_ToolStripMenuItem.Enabled = (activeProject != null) && activeProject.ScanSelected();

            _mainForm.Preferences_ToolStripMenuItem.Enabled = _mainForm.Preferences_toolStripButton.Enabled = true;

            // The three display combos stay locked while the selected scan runs or any far-field
            // transformation is in progress.
            Unit_toolStripComboBox.Enabled = (activeProject != null) && !farFieldTransformationInProgress && !activeProject.SelectedScanIsRunning();
            Smoothing_toolStripComboBox.Enabled = (activeProject != null) && !farFieldTransformationInProgress && !activeProject.SelectedScanIsRunning();
            FarFieldTransformation_toolStripComboBox.Enabled = (activeProject != null) && !farFieldTransformationInProgress && !activeProject.SelectedScanIsRunning();
            // View-mode buttons also need results in the active project.
            NearField_toolStripButton.Enabled = FarFieldLinear_toolStripButton.Enabled = FarFieldCircular_toolStripButton.Enabled = (activeProject != null) && activeProject.HasResults() && !farFieldTransformationInProgress && !activeProject.SelectedScanIsRunning();
            // Re-highlights the mode of the active project, or near-field when there is none.
            SetViewDisplayModeSelected(activeProject != null ? activeProject.GetViewDisplayMode() : RFScanForm.DisplayMode.NearField);

            _mainForm.About_ToolStripMenuItem.Enabled = true;

            // The status text keeps the part before the first comma and appends the instrument
            // name. For example, "RFS Connected," becomes "RFS Connected, X". A later call splits
            // that at its comma again, so names never pile up.
            if (activeProject != null)
            {
                string instrumentName = activeProject.SelectedScanInstrumentName();
                if (instrumentName != "")
                {
                    _mainForm.Status_toolStripStatusLabel.Text = _mainForm.Status_toolStripStatusLabel.Text.Split(',')[0] + ", " + instrumentName;
                }
            }
            CheckLicenseType();
        }

        /// <summary>
        /// Applies the first DAQ's license with &amp;=, so an item enabled above stays enabled only
        /// if the license allows its action. With no DAQ listed, the license passed is null.
        /// </summary>
        private void CheckLicenseType()
        {
            SoftwareLicense license = null;
            if(DaqManager.GetDaqManager().DaqList.Count>0)
                license = DaqManager.GetDaqManager().DaqList[0].License;

            AddFixedFrequencyScan_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.NewFixFrequencyEmissionScan);
            _mainForm.AddFixedFrequencyScan_toolStripButton.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.NewFixFrequencyEmissionScan); 

            AddSweepFrequencyScan_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.NewSweepFrequencyEmissionScan);
            _mainForm.AddSweepFrequencyScan_toolStripButton.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.NewSweepFrequencyEmissionScan);

            AddS11Scan_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.NewFixFrequencyS11Scan);
            _mainForm.AddS11Scan_toolStripButton.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.NewFixFrequencyS11Scan);

            AggregateNode_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.NewAggregateNodeScan);
            AggregateNode_toolStripButton.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.NewAggregateNodeScan);

            ProjectExportToExcel_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ExportProjectToXLSX);
            ProjectExportToCSV_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ExportProjectToCSV);

            ReportGenerator_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ReportGenerator);
            ReportGenerator_toolStripButton.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ReportGenerator);

            RunContinuously_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.RunScanContinuously);
            _mainForm.RunContinously_toolStripButton.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.RunScanContinuously);

            ScanExporttoExcel_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ExportScanToXLSX);
            ScanExporttoCSV_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ExportScanToCSV);

            // Each far-field control is checked against its own licensed action.
            FarFieldTransformation_toolStripComboBox.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.SelectFarFieldTransform);
            FarFieldLinear_toolStripButton.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.SelectFarFieldLinear);
            FarFieldCircular_toolStripButton.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.SelectFarFieldCircular);
        }
        #endregion
        /// <summary>
        /// Selects dBuA/m and plane-wave in the combos. Each assignment raises its
        /// SelectedIndexChanged handler, which pushes any change to open projects.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            _displayUnits = DisplayUnits.Units.dBuAm;
            Unit_toolStripComboBox.SelectedIndex = (int)DisplayUnits.Units.dBuAm;

            FarFieldTransformation_toolStripComboBox.SelectedIndex = (int)FarField.TransformationType.PlaneWave;

            // The designer already sets the form to Maximized, so passing through Minimized makes
            // the second assignment a real state change rather than a repeat of the current value.
            _mainForm.WindowState = FormWindowState.Minimized;
            _mainForm.WindowState = FormWindowState.Maximized;

            Focus();
            Show();
        }
        /// <summary>
        /// Removes the closed project's tab through the back-reference set when the project was
        /// opened, then refreshes the menus.
        /// </summary>
        private void Child_FormClosed(object sender, FormClosedEventArgs e)
        {
            var child = sender as ProjectForm;

            if (child != null)
            {
                Windows_tabControl.TabPages.Remove(child.TabPageObject);
                UpdateMenuItemsState();
            }
        }
        /// <summary>
        /// Creates an empty project seeded with the current units, smoothing and transformation
        /// type, shows it maximized inside this form and gives it a tab.
        /// </summary>
        private void NewProject_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProjectForm child = new ProjectForm(new EMProject(string.Format("Project {0}", _projectCounter++), EMNodeType.Project, _displayUnits, _amplitudeFFTFilterFreq, _farFieldTransformationType))
            {
                MdiParent = this,
                DisplayUnits = _displayUnits,
                AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq,
                WindowState = FormWindowState.Maximized
            };
            // The transformation type is passed to the project constructor and also set on the
            // form.
            child.SetFarFieldTransformationType(_farFieldTransformationType);

            // Add the tab object
            TabPage tabPage = new TabPage
            {
                Text = child.Text,
                Tag = child
            };
            // Tab and form point at each other: the tab's Tag finds the form when a tab is picked,
            // and TabPageObject finds the tab on activation and on close.
            child.TabPageObject = tabPage;
            Windows_tabControl.TabPages.Add(tabPage);

            // Subscribing here is what removes the tab when the project closes.
            child.FormClosed += Child_FormClosed;
            child.Show();
            UpdateMenuItemsState();
        }
        private void OpenProject_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The filter offers .erf project files first, with all files as the second choice.
            OpenFileDialog openProjectFileDialog = new OpenFileDialog
            {
                Title = "Open RF Project",
                Filter = "ERF Files(*.erf)|*.erf|All(*.*)|*"
            };

            if (openProjectFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Unlike a new project, a loaded one is sized explicitly. At the designer's client
                // size the height is 648 − (24·2 + 20 + 24 + 25) = 531.
                ProjectForm child = new ProjectForm()
                {
                    MdiParent = this,
                    WindowState = FormWindowState.Maximized,

                    DisplayUnits = _displayUnits,
                    AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq,

                    Height = ClientRectangle.Height - ((Main_menuStrip.Height * 2) + Main_statusStrip.Height + Windows_tabControl.Height + Main_toolStrip.Height),
                    Width = ClientRectangle.Width,
                };
                // The tab is created with the form's text as it is before the file loads.
                child.SetFarFieldTransformationType(_farFieldTransformationType);

                TabPage tabPage = new TabPage
                {
                    Text = child.Text,
                    Tag = child
                };
                child.TabPageObject = tabPage;
                Windows_tabControl.TabPages.Add(tabPage);


                child.FormClosed += Child_FormClosed;
                // The file is loaded only after the tab and the close handler are in place.
                child.LoadProject(openProjectFileDialog.FileName);
            }
            UpdateMenuItemsState();
        }
        /// <summary>
        /// Opens the project whose path is stored in the clicked recent item's Tag, building the
        /// child form and tab the same way as Open Project.
        /// </summary>
        private void OpenRecent_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item != null)
            {
                string filename = item.Tag as string;

                // A missing file produces an error box and no new window. The menu entry is left
                // in place.
                if (File.Exists(filename))
                {
                    ProjectForm child = new ProjectForm()
                    {
                        MdiParent = this,
                        WindowState = FormWindowState.Maximized,

                        DisplayUnits = _displayUnits,
                        AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq,

                        Height = ClientRectangle.Height - ((Main_menuStrip.Height * 2) + Main_statusStrip.Height + Windows_tabControl.Height + Main_toolStrip.Height),
                        Width = ClientRectangle.Width,
                    };
                    child.SetFarFieldTransformationType(_farFieldTransformationType);

                    TabPage tabPage = new TabPage
                    {
                        Text = child.Text,
                        Tag = child
                    };
                    child.TabPageObject = tabPage;
                    Windows_tabControl.TabPages.Add(tabPage);


                    child.FormClosed += Child_FormClosed;
                    child.LoadProject(filename);

                    UpdateMenuItemsState();
                }
                else
                {
                    MessageBox.Show(this, "RFS Project file '" + filename + "' not found!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// The menu item is enabled only when the active child is a ProjectForm. Closing raises
        /// FormClosed, which removes the tab.
        /// </summary>
        private void CloseProject_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveMdiChild.Close();
            UpdateMenuItemsState();
        }
        /// <summary>
        /// SaveProject(false) is used both here and by Save All. The flag's meaning lives in
        /// ProjectForm.
        /// </summary>
        private void SaveProject_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild is ProjectForm)
            {
                var projectForm = ActiveMdiChild as ProjectForm;
                projectForm.SaveProject(false);
            }
            UpdateMenuItemsState();
        }
        private void SaveProjectAs_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ActiveMdiChild is ProjectForm)
            {
                var projectForm = ActiveMdiChild as ProjectForm;
                projectForm.SaveProjectAs();
            }
            UpdateMenuItemsState();
        }
        /// <summary>
        /// Saves every open project in turn, skipping children that are not ProjectForms.
        /// </summary>
        private void SaveAll_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Form childForm in MdiChildren)
            {
                var projectForm = childForm as ProjectForm;
                if (projectForm != null)
                {
                    projectForm.SaveProject(false);
                }
            }
            UpdateMenuItemsState();
        }
        private void Exit_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The projects are closed with the main window, after FormClosing has put them in the
            // recent list.
            Close();
        }
        private void LogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SharedControls.Forms.LogViewerForm.ShowLog(this);
        }
        /// <summary>
        /// Each Add handler asks the active project to add a node of one type. The toolbar buttons
        /// and menu items share these handlers.
        /// </summary>
        private void AddFixedFrequencyScan_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.AddScan(EMNodeType.FixedFrequencyEmissionScan);
            }
            UpdateMenuItemsState();
        }
        private void AddSweepFrequencyScan_toolStripButton_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.AddScan(EMNodeType.SweepFrequencyEmissionScan);
            }
            UpdateMenuItemsState();
        }
        private void AddS11Scan_toolStripButton_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.AddScan(EMNodeType.S11Scan);
            }
            UpdateMenuItemsState();
        }
        private void AggregateNode_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.AddScan(EMNodeType.AggregateNode);
            }
            // Reaches the same refresh through the static helper, which calls it on the saved main
            // form.
            UpdateMainMenuItemsState();
        }
        /// <summary>
        /// Returns the active child as a ProjectForm, or null when there is none or it is another
        /// kind of form. Callers use ?. so a null skips the action.
        /// </summary>
        private ProjectForm ActiveProject()
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            
            if (activeProject != null)
                return activeProject;

            return null;
        }
        /// <summary>
        /// Project Paste and Scan Paste both call the same Paste. Only their enable rules in
        /// UpdateMenuItemsState differ.
        /// </summary>
        private void Paste_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.Paste();
            UpdateMenuItemsState();
        }
        private void AddWithCopiedSettings_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.Add();
            UpdateMenuItemsState();
        }
        /// <summary>
        /// Export(false) is wired to the Excel items and Export(true) to the CSV items. The project
        /// and scan export menus make the same calls.
        /// </summary>
        private void ExportToExcel_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.Export(false);
            UpdateMenuItemsState();
        }
        private void ExportToCSV_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.Export(true);
            UpdateMenuItemsState();
        }
        private void ReportGenerator_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.Report();
            UpdateMenuItemsState();
        }

        /// <summary>
        /// Shared by the Scan, Settings menu item and the Settings toolbar button.
        /// </summary>
        private void ScanSettings_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.EditSetting();
            UpdateMenuItemsState();
        }
        /// <summary>
        /// Run, run-continuously and stop act on the scan selected in the active project, then
        /// refresh so Run and Stop swap their enabled state.
        /// </summary>
        private void Run_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.RunSelectedScan();
            }
            UpdateMenuItemsState();
        }
        private void RunContinuously_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.RunSelectedScanContinuously();
            }
            UpdateMenuItemsState();
        }
        /// <summary>
        /// The menu Stop item and toolbar Stop button share this handler.
        /// </summary>
        private void Stop_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.StopSelectedScan();
            }
            UpdateMenuItemsState();
        }
        private void ScanCopy_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.CopyScan();
            UpdateMenuItemsState();
        }
        private void ScanPaste_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.Paste();
            UpdateMenuItemsState();
        }
        private void ScanExporttoExcel_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.Export(false);
            UpdateMenuItemsState();
        }
        private void ScanExporttoCSV_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.Export(true);
            UpdateMenuItemsState();
        }
        /// <summary>
        /// Deletes the selected scan in the active project.
        /// </summary>
        private void ScanDelete_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActiveProject()?.DeleteScan();
            UpdateMenuItemsState();
        }
        /// <summary>
        /// Preferences are modal. Menus are refreshed afterwards in case a change affects them.
        /// </summary>
        private void Preferences_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationPreferencesForm applicationPreferencesForm = new ApplicationPreferencesForm();
            applicationPreferencesForm.ShowDialog();
            UpdateMenuItemsState();
        }
        private void About_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox about = new AboutBox()
            {
                Owner = this,
            };

            about.ShowDialog();
            UpdateMenuItemsState();
        }
        /// <summary>
        /// Attached to the three toolbar combos' KeyPress.
        /// </summary>
        private void CancelKeyPress(object sender, KeyPressEventArgs e)
        {
            // Replaces each typed character with the null character, so typing cannot put free
            // text into the combos and only listed choices can be picked.
            e.KeyChar = (char)0;
        }
        /// <summary>
        /// Casts the new index to a unit and, only if it differs, stores it and pushes it to every
        /// open project. With the rebuilt list, index 0 is dBuA/m and index 1 is A/m.
        /// </summary>
        private void Unit_toolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayUnits.Units newDisplayUnits = (DisplayUnits.Units)Unit_toolStripComboBox.SelectedIndex;
            if (_displayUnits != newDisplayUnits)
            {
                _displayUnits = newDisplayUnits;
                foreach (Form child in this.MdiChildren)
                {
                    var projectForm = child as ProjectForm;
                    if(projectForm != null)
                    {
                        projectForm.DisplayUnits = _displayUnits;
                    }
                }
                UpdateMenuItemsState();
            }
        }
        /// <summary>
        /// Maps "ON" to the smoothing frequency index and anything else to the default. Smoothing
        /// changes the data the far field is computed from, so it may ask whether to recompute far
        /// fields.
        /// </summary>
        private void Smoothing_toolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int newAmplitudeFFTFilterFreq;
            if (Smoothing_toolStripComboBox.SelectedItem.ToString() == "ON")
                newAmplitudeFFTFilterFreq = Shared.FFT.TwoD_FFT.SmoothingMaxFrequencyIndex;
            else
                newAmplitudeFFTFilterFreq = Shared.FFT.TwoD_FFT.DefaultMaxFrequencyIndex;

            // An unchanged value returns at once. This is what makes the reverting flip after
            // Cancel harmless.
            if (_amplitudeFFTFilterFreq != newAmplitudeFFTFilterFreq)
            {
                bool refreshFarField = false;
                // When the stored preference is true, the dialog is skipped and far fields are
                // always refreshed.
                ApplicationPreferences.Get(ApplicationPreferences.AlwaysRefreshFarFieldWhenSmoothingChange, ref refreshFarField);
                if (!refreshFarField)
                {
                    SharedControls.ConfirmMessageBoxForm dialogBox =
                    new SharedControls.ConfirmMessageBoxForm("Far-Field",
                                                    "Far-Field transformation needs to be recalculate.\nRefresh Far-Field transformation?",
                                       "Always refresh Far-Field transformation.", true, true) { Owner = this };

                    dialogBox.ShowDialog();
                    // Yes applies the change and refreshes far fields. No applies it without
                    // refreshing. Either way the checkbox state is saved, so a ticked box makes
                    // later changes skip the dialog and refresh.
                    if (dialogBox.DialogResult != DialogResult.Cancel)
                    {
                        ApplicationPreferences.Set(ApplicationPreferences.AlwaysRefreshFarFieldWhenSmoothingChange, dialogBox.DoNotCheckboxChecked);
                        refreshFarField = dialogBox.DialogResult == DialogResult.Yes;
                    }
                    else
                    {
                        // Cancel flips the combo back once this handler has returned (Mono raises
                        // the old index again after a change made inside the handler). The flip
                        // then sees the old filter value, finds no change and returns.
                        BeginInvoke(new Action(() => Smoothing_toolStripComboBox.SelectedIndex = Smoothing_toolStripComboBox.SelectedIndex == 0 ? 1 : 0));

                        return;
                    }
                }



                // Reached only after Yes, No or the stored preference. Cancel returns before the
                // field changes, so it keeps its old value.
                _amplitudeFFTFilterFreq = newAmplitudeFFTFilterFreq;
                foreach (Form child in this.MdiChildren)
                {
                    var projectForm = child as ProjectForm;
                    if (projectForm != null)
                    {
                        projectForm.AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq;
                        // Each project gets the new filter first and then, if chosen, a full
                        // far-field refresh.
                        if(refreshFarField)
                            projectForm.FarFieldTransformationRefreshAll(true);
                    }
                }
                UpdateMenuItemsState();
            }
        }
        /// <summary>
        /// Casts the combo index to the transformation type ("PW" at 0, "SRM" at 1) and, if it
        /// changed, applies it under a wait cursor.
        /// </summary>
        private void FarFieldTransformation_toolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newFarFieldTransformation = (FarField.TransformationType)FarFieldTransformation_toolStripComboBox.SelectedIndex;
            if (_farFieldTransformationType != newFarFieldTransformation)
            {
                _farFieldTransformationType = newFarFieldTransformation;

                using (new WaitCursor()) // This will set the cursor to the wait cursor.
                {
                    ProjectForm selectedProjectForm = null;
                    ProjectForm projectForm = ActiveMdiChild as ProjectForm;
                    // The active project is switched first, then every other project. The identity
                    // check keeps the active one from being set twice.
                    if ((projectForm != null) && (Windows_tabControl.TabPages.Count > 0))
                    {
                        selectedProjectForm = projectForm;
                        selectedProjectForm.SetFarFieldTransformationType(_farFieldTransformationType);
                    }


                    foreach (Form child in this.MdiChildren)
                    {
                        projectForm = child as ProjectForm;
                        if ((projectForm != null) && (projectForm != selectedProjectForm))
                        {
                            projectForm.SetFarFieldTransformationType(_farFieldTransformationType);
                        }
                    }
                } // The using statement will reset the Cursor back to its prior value.
                UpdateMenuItemsState();
            }
        }
        /// <summary>
        /// Each view-mode button switches the active project's view and then highlights itself.
        /// Nothing happens when no project is active.
        /// </summary>
        private void NearField_toolStripButton_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.SetViewDisplayMode(RFScanForm.DisplayMode.NearField);
                SetViewDisplayModeSelected(RFScanForm.DisplayMode.NearField);
            }
        }
        private void FarFieldLinear_toolStripButton_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.SetViewDisplayMode(RFScanForm.DisplayMode.FarFieldLinear);
                SetViewDisplayModeSelected(RFScanForm.DisplayMode.FarFieldLinear);
            }
        }
        private void FarFieldCircular_toolStripButton_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                activeProject.SetViewDisplayMode(RFScanForm.DisplayMode.FarFieldCircular);
                SetViewDisplayModeSelected(RFScanForm.DisplayMode.FarFieldCircular);
            }
        }
        /// <summary>
        /// Only the look changes here: image 1 and black text when checked, image 0 and gray when
        /// not.
        /// </summary>
        private void SaveWithFF_toolStripButton_CheckStateChanged(object sender, EventArgs e)
        {
            if (SaveWithFF_toolStripButton.Checked)
            {
                this.SaveWithFF_toolStripButton.Image = this.MainForm_imageList.Images[1];
                SaveWithFF_toolStripButton.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                this.SaveWithFF_toolStripButton.Image = this.MainForm_imageList.Images[0];
                SaveWithFF_toolStripButton.ForeColor = System.Drawing.Color.Gray;
            }   
        }

        /// <summary>
        /// The toolbar button, unlike the menu item that calls Report, runs ReportGenerator. It
        /// then returns the project's view to near-field whenever a mode was reported, whatever
        /// that mode was.
        /// </summary>
        private void ReportGenerator_toolStripButton_Click(object sender, EventArgs e)
        {
            ProjectForm activeProject = ActiveMdiChild as ProjectForm;
            if (activeProject != null)
            {
                RFScanForm.DisplayMode? displayMode = activeProject.GetViewDisplayMode();
                activeProject.ReportGenerator();
                // A null mode skips the reset. A far-field mode is reset to near-field as well.
                if (displayMode != null)
                {
                    activeProject.SetViewDisplayMode(RFScanForm.DisplayMode.NearField);
                    SetViewDisplayModeSelected(RFScanForm.DisplayMode.NearField);
                }
            }
        }

        /// <summary>
        /// Progress callback from the instrument refresh. It runs on the worker thread started in
        /// RefereshInstruments_toolStripSplitButton_ButtonClickAsync, so it re-enters itself on the
        /// UI thread first.
        /// </summary>
        private void OnInstrumentManagreLoadingProgressEvent(object sender, EventArgs e)
        {
            InstrumentManagerEventArgs args = (InstrumentManagerEventArgs)e;

            // The status strip that owns the label decides the thread. Invoke blocks the worker
            // until the UI update has run.
            if (toolStripStatusLabel.Owner.InvokeRequired)
            {
                toolStripStatusLabel.Owner.Invoke(new MethodInvoker(() => OnInstrumentManagreLoadingProgressEvent(sender, e)));
                return;
            }

            // "START" and "END" are matched case-insensitively and bracket the search. Any other
            // text is shown as progress, for example "xyz" appears as "Searching for
            // instruments...(xyz)".
            if (args.Text.ToUpper() == "START")
            {
                toolStripStatusLabel.BackColor = System.Drawing.Color.Gray;
                toolStripStatusLabel.ForeColor = System.Drawing.Color.Black;
                toolStripStatusLabel.Text = "Searching for instruments...";
            }
            else if (args.Text.ToUpper() == "END")
            {
                toolStripStatusLabel.BackColor = System.Drawing.Color.DarkOrange;
                toolStripStatusLabel.Text = "";
            }
            else
            {
                toolStripStatusLabel.Text = "Searching for instruments..." + "(" + args.Text + ")";
            }
        }

        /// <summary>
        /// Disables the button for the length of the refresh so it cannot be started twice. The
        /// refresh runs on a pool thread so the UI stays responsive.
        /// </summary>
        private async void RefereshInstruments_toolStripSplitButton_ButtonClickAsync(object sender, EventArgs e)
        {
            RefereshInstruments_toolStripSplitButton.Enabled = false;

            try
            {
                var excludelist = new List<string>();
                ApplicationPreferences.Get(ApplicationPreferences.InstrumentExcludeList, ref excludelist);
                Trace.Log("Refresh Instrument Manager", Trace.TraceLevel.Info, true);
                // The exclude list read from preferences is passed to the refresh along with the
                // progress callback.
                await Task.Run(() => InstrumentManager.GetInstrumentManager().Refresh(OnInstrumentManagreLoadingProgressEvent, excludelist));
            }
            finally
            {
                // Re-enabled in finally, so a refresh that throws still frees the button.
                RefereshInstruments_toolStripSplitButton.Enabled = true;
            }
        }
        /// <summary>
        /// Shuts down DAQ notifications and both timers, then saves the recent list while the
        /// project windows are still present. A close that another handler has already cancelled
        /// does nothing here.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.Cancel == true)
                return;

            // Unregistered before the timers go, so no DAQ event updates controls during shutdown.
            DaqManager.UnregisterForNotification(DaqManagerEventsHandler);

            if (_rescanForDaqTimer != null)
            {
                _rescanForDaqTimer.Stop();
                _rescanForDaqTimer.Dispose();
                _rescanForDaqTimer = null;
            }

            if (_guiUpdateTimer != null)
            {
                _guiUpdateTimer.Stop();
                _guiUpdateTimer.Dispose();
                _guiUpdateTimer = null;
            }

            SaveRecentFileList();
        }

        /// <summary>
        /// Each status prefix ends with a comma. UpdateMenuItemsState splits on that comma to
        /// append the instrument name.
        /// </summary>
        const string RFSConnectedText = "RFS Connected,";
        const string RFSNotConnectedText = "RFS Not Connected,";
        const string RFSConnectionLostText = "RFS Connection Lost,";
        /// <summary>
        /// Reacts to DAQ manager notifications using only the first DAQ in the list. It sets the
        /// status text and the DAQ button's Enabled flag, which UpdateMenuItemsState uses as the
        /// connection state.
        /// </summary>
        public void DaqManagerEventsHandler(object sender, EventArgs e)
        {
            if (DaqManager.GetDaqManager().DaqList.Count>0)
            {
                if (DaqManager.GetDaqManager().DaqList[0].Connected())
                {
                    DaqStatus_toolStripSplitButton.Enabled = true;
                    Status_toolStripStatusLabel.Text = RFSConnectedText;
                }
                else
                {
                    DaqStatus_toolStripSplitButton.Enabled = false;
                    Status_toolStripStatusLabel.Text = RFSNotConnectedText;

                    // When the scanner disconnects, the selected scan of the active project is
                    // stopped. Scans in other projects are left alone here.
                    ProjectForm activeProject = ActiveMdiChild as ProjectForm;
                    if (activeProject != null)
                    {
                        activeProject.StopSelectedScan();
                    }
                }
            }
            else
            {
                // An empty DAQ list is reported as a lost connection rather than as not connected.
                DaqStatus_toolStripSplitButton.Enabled = false;
                Status_toolStripStatusLabel.Text = RFSConnectionLostText;
            }
            UpdateMenuItemsState();
        }

        /// <summary>
        /// Picking a tab brings its project to the front. MainForm_MdiChildActivate then selects
        /// the same tab, which is already selected, so the two handlers do not loop.
        /// </summary>
        private void Windows_tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Windows_tabControl.SelectedTab != null)
            {
                ProjectForm projectForm = Windows_tabControl.SelectedTab.Tag as ProjectForm;
                if (projectForm != null)
                {
                    projectForm.BringToFront();
                    UpdateMenuItemsState();
                }
            }
        }
        /// <summary>
        /// Keeps the tab strip in step when a project window is activated some other way. It is
        /// also called by the Windows menu handler set in the constructor.
        /// </summary>
        private void MainForm_MdiChildActivate(object sender, EventArgs e)
        {
            ProjectForm projectForm = ActiveMdiChild as ProjectForm;
            if (projectForm != null)
            {
                // Uses the back-reference set when the project was opened.
                Windows_tabControl.SelectedTab = projectForm.TabPageObject;
                UpdateMenuItemsState();
            }
        }

        /// <summary>
        /// Runs DAQ initialisation once the window is visible, so its dialogs have a shown owner.
        /// It then starts the timers.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            DaqInit();

            DaqManager daqManager = DaqManager.GetDaqManager();
            // With a DAQ present, only the license expiry warning is checked. Without one, the
            // rescan timer polls once a second.
            if (daqManager != null && daqManager.DaqList.Count>0)
            {
                if (daqManager.DaqList[0].License.CheckExpiredSoon() == true)
                {
                    MessageBox.Show(this, "Your RFViewer License Will Expire Soon.\n Please See Help->About for details!", "License Message");
                }
            }
            else
            {
                _rescanForDaqTimer = new Timer();
                _rescanForDaqTimer.Interval = 1000;
                _rescanForDaqTimer.Tick += RescanForDaq_Timer;
                _rescanForDaqTimer.Start();
            }

            // Runs for the life of the form at a 250 ms interval, driving the far-field progress
            // bar.
            _guiUpdateTimer = new Timer();
            _guiUpdateTimer.Interval = 250;
            _guiUpdateTimer.Tick += GUIUpdate_Timer;
            _guiUpdateTimer.Start();
        }
        /// <summary>
        /// Polls for a DAQ. On the first successful rescan it initialises it, warns about license
        /// expiry and disposes the timer, so the tick stops.
        /// </summary>
        private void RescanForDaq_Timer(Object sender, EventArgs e)
        {
            DaqManager daqManager = DaqManager.GetDaqManager();
            if (daqManager != null && daqManager.RescanForDaq() == true)
            {
                // DaqInit registers the notification handler again, and Shown has already
                // registered it once, so it is removed first to keep a single registration.
                DaqManager.UnregisterForNotification(DaqManagerEventsHandler);

                DaqInit();
                if (daqManager.DaqList[0].License.CheckExpiredSoon() == true)
                {
                    MessageBox.Show(this, "Your RFViewer License Will Expire Soon.\n Please See Help->About for details!", "License Message");
                }

                // The null check also covers a close that has already disposed the timer.
                if (_rescanForDaqTimer != null)
                {
                    _rescanForDaqTimer.Stop();
                    _rescanForDaqTimer.Dispose();
                    _rescanForDaqTimer = null;
                }
            }
        }
        /// <summary>
        /// Registers for DAQ events and looks for the first connected DAQ. It reads that DAQ's
        /// version, license and configuration, or offers a download when no configuration file
        /// exists. With no connected DAQ it loads the default configurations.
        /// </summary>
        private void DaqInit()
        {
            // init trhe Data Acquisition
            try
            {
                DaqManager.RegisterForNotification(DaqManagerEventsHandler);

                bool foundRFS = false;

                // Every DAQ is registered for USB notifications until a connected one is found.
                // The loop then breaks, so later DAQs are not registered.
                foreach (Daq daq in DaqManager.GetDaqManager().DaqList)
                {
                    daq.USBRegisterForDeviceNotifications();

                    if (daq.Connected() == true)
                    {
                        // initialize the USB connection
                        if (daq.ReadVersion())
                        {
                            daq.ReadLicesne();

                            // The configuration file is kept per device, under the DAQ's EID in
                            // the application data config folder.
                            if (!File.Exists(EMPaths.ApplicationDataConfigFolder(daq.EID, DaqConfigurationFile.ConfigurationFileName, true)))
                            {
                                // When the user declines the download, no configuration is read
                                // for this DAQ.
                                DialogResult doDownload = AppMessage.ShowMessage(AppMessage.NoConfigurationFirstTime);
                                // no configuration file found, try to get from Server.
                                if (doDownload == DialogResult.Yes)
                                {
                                    SharedControls.Forms.RFSConfigurationUpdateForm configurationUpdateForm = new SharedControls.Forms.RFSConfigurationUpdateForm(
                                        daq, SharedControls.Forms.RFSConfigurationUpdateForm.ConfigActionState.DOWNLOAD_DAQ_CONFIG);

                                    configurationUpdateForm.ShowDialog();
                                }
                            }
                            else
                            {
                                daq.ReadConfiguration();
                            }
                        }

                        // A connected DAQ is marked connected even when ReadVersion fails and
                        // nothing further is read.
                        DaqStatus_toolStripSplitButton.Enabled = true;
                        Status_toolStripStatusLabel.Text = RFSConnectedText;
                        foundRFS = true;
                        break;
                    }
                    else
                    {
                        // Each unconnected DAQ resets the status. When none connects, the last
                        // reset stands.
                        DaqStatus_toolStripSplitButton.Enabled = false;
                        Status_toolStripStatusLabel.Text = RFSNotConnectedText;
                    }
                }

                // using default calibration data.
                if (foundRFS == false)
                {
                    // Without a scanner the user is told, and the DAQ, board, AF and K value
                    // configurations are loaded with a false flag.
                    AppMessage.ShowMessage(AppMessage.NoRFSFoundUsingDefaultConfiguration, "", true);

                    DaqStatus_toolStripSplitButton.Enabled = false;

                    DaqConfigurationFile.GetDaqConfigurationFile().LoadDaqConfiguration(false);
                    DaqConfigurationFile.GetDaqConfigurationFile().LoadBoardConfiguration(false);
                    DaqConfigurationFile.GetDaqConfigurationFile().LoadBoardAFValuesConfiguration(false);

                    DaqConfigurationFile.GetDaqConfigurationFile().LoadBoardKValuesConfiguration(false);
                }
            }
            catch (Exception e)
            {
                // Any exception during initialisation is logged at Info level and swallowed, so
                // the form still opens.
                Trace.Log("Error : " + e.Message + " ", Trace.TraceLevel.Info, true);
            }
        }

        /// <summary>
        /// Sums the far-field transformations in progress over all projects and shows them as a
        /// progress bar that fills as the count falls.
        /// </summary>
        private void GUIUpdate_Timer(Object sender, EventArgs e)
        {
            int farFieldTransformationTypeInProgressCount = 0;
            foreach (Form child in this.MdiChildren)
            {
                ProjectForm projectForm = child as ProjectForm;
                if (projectForm != null)
                {
                    farFieldTransformationTypeInProgressCount += projectForm.FarFieldTransformationTypeInProgressCount;
                }
            }

            if (farFieldTransformationTypeInProgressCount > 0)
            {
                toolStripProgressBar.Visible = true;
                ProgressBar_toolStripStatusLabel.Text = "Far field transformation in progress...";
                // The maximum only grows while work is pending, so it holds the largest count
                // seen. For example, 4 pending gives maximum 4 and value 0. When 2 remain the
                // value is 4 − 2 = 2, and a new job that raises the count to 6 widens the maximum
                // to 6.
                toolStripProgressBar.Maximum = Math.Max(toolStripProgressBar.Maximum, farFieldTransformationTypeInProgressCount);
                toolStripProgressBar.Minimum = 0;
                toolStripProgressBar.Value = toolStripProgressBar.Maximum - farFieldTransformationTypeInProgressCount;
            }
            else
            {
                // The label text marks a run in progress, so the bar is hidden and reset to 0..1
                // only once per run rather than on every idle tick.
                if (ProgressBar_toolStripStatusLabel.Text != "")
                {
                    toolStripProgressBar.Visible = false;
                    toolStripProgressBar.Value = 0;
                    toolStripProgressBar.Maximum = 1;
                    toolStripProgressBar.Minimum = 0;
                    ProgressBar_toolStripStatusLabel.Text = "";
                }
            }
        }

        #endregion
    }
}

/*
 * Builds a Word report from the charts and scan results that the owning ProjectForm displays. The
 * checkboxes and the 2D/3D combo box on this form decide what goes in. Generation walks the
 * project form's tree and selects each project and scan node so the project form and scan window
 * show that scan. For each chosen view it then calls a Copy method, pastes the result with
 * AddClipboard and adds a numbered caption. One constructor sets single-scan mode with a scan and
 * result ID, the other sets project mode with a project, and later code tells the modes apart by
 * whether _project is null. Each group's All box sets its members on click, clicking a member
 * recomputes the All box's three-way state, and DisableAll and EnableAll bracket generation in a
 * try/finally so inputs stay locked while the document is built.
 */
using Shared;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RFViewer.Forms
{
    public partial class ReportGeneratorForm : Form
    {
        /// <summary>
        /// Numeric values follow a paragraph alignment numbering; 6 is not used.
        /// </summary>
        enum Alignment
        {
            Left = 0,
            Center = 1,
            Right = 2,
            Justify = 3,
            Distribute = 4,
            JustifyMed = 5,
            JustifyHi = 7,
            JustifyLow = 8,
            ThaiJustify = 9

        }
        /// <summary>
        /// Owning window: generation selects nodes in its ProjectTreeView, reads its
        /// ResultsListView and calls its copy methods, so the report reflects whatever that window
        /// shows after each selection.
        /// </summary>
        private ProjectForm _projectForm;
        /// <summary>
        /// Scan given in single-scan mode and null in project mode; generation compares each scan
        /// node's NodeScan to it by reference and adds its name to the suggested file name.
        /// </summary>
        private Scan _scan;
        /// <summary>
        /// Result ID to report in single-scan mode while All Scans is unticked; it is compared with
        /// ScanResults.ID, the same numbering the results list row lookup relies on.
        /// </summary>
        private int _scanResutsID;
        /// <summary>
        /// Project given in project mode and null in single-scan mode; EnableAll and
        /// Generate_button_Click test it against null to tell the two modes apart.
        /// </summary>
        private EMProject _project;
        /// <summary>
        /// Set from the combo box; near-field and far-field pattern views are pasted in their 2D
        /// form only while this is true.
        /// </summary>
        private bool _2DReport;
        /// <summary>
        /// When this and _2DReport are both true, each selected pattern view is pasted twice, 3D
        /// image first, and both images get the same caption text.
        /// </summary>
        private bool _3DReport;

        /// <summary>
        /// Single-scan mode: the report covers the given scan, and only the result with
        /// scanResutsID unless All Scans is ticked. scan must not be null, since its Name is read
        /// for the title.
        /// </summary>
        public ReportGeneratorForm(ProjectForm projectForm, Scan scan, int scanResutsID)
        {
            // Must run before the lines below, because they set properties of controls that this
            // call creates.
            InitializeComponent();
            _projectForm = projectForm;
            _scan = scan;
            // Kept for the per-result filter in Generate_button_Click; it stops mattering once All
            // Scans is ticked.
            _scanResutsID = scanResutsID;
            // A null project marks single-scan mode, which makes Generate filter scan nodes
            // against _scan and keeps All Scans editable after each run.
            _project = null;
            // Generate is only usable when a scan was given, but the title line below still reads
            // scan.Name.
            Generate_button.Enabled = _scan != null;
            Text = "Report Generator - Scan: " + scan.Name;
            // Unchecked at first, so only the result matching scanResutsID is written until the
            // user ticks the box.
            AllScans_checkBox.Checked = false;
            AllScans_checkBox.Enabled = true;
            // Index 0 is "2D"; the fields below are set to match because SelectedIndexChanged may
            // not set them before the form is shown.
            ReportViewType_comboBox.SelectedIndex = 0;
            _2DReport = true;
            _3DReport = false;
        }

        /// <summary>
        /// Project mode: the report covers every scan of the project, so All Scans is forced on and
        /// locked. project must not be null, since its name is read for the title.
        /// </summary>
        public ReportGeneratorForm(ProjectForm projectForm, EMProject project)
        {
            // Same order as the other constructor: the controls set below exist only after this
            // call.
            InitializeComponent();
            _projectForm = projectForm;
            _project = project;
            // With _scan null the single-scan filter never runs, because Generate checks _project
            // before it compares scans.
            _scan = null;
            // Not used to pick results in this mode, because the ticked and locked All Scans box
            // admits every result.
            _scanResutsID = 0;
            Generate_button.Enabled = _project != null;
            Text = "Report Generator - Project: " + project.ProjectName;
            // Forced on and disabled, and EnableAll keeps it disabled while _project is set, so
            // the user cannot clear it.
            AllScans_checkBox.Checked = true;
            AllScans_checkBox.Enabled = false;
            // Same starting view type as single-scan mode: 2D views only.
            ReportViewType_comboBox.SelectedIndex = 0;
            _2DReport = true;
            _3DReport = false;
        }
        /// <summary>
        /// Turns off every input while the report is written; EnableAll restores them.
        /// </summary>
        private void DisableAll()
        {
            // Close is disabled too, so that button cannot close the form while a report is being
            // written.
            Close_button.Enabled = false;
            // The chart boxes are locked because Generate reads their Checked values throughout
            // the run, not once at the start.
            S11PhaseChart_checkBox.Enabled = false;
            S11AmplitudeChart_checkBox.Enabled = false;
            GainChart_checkBox.Enabled = false;
            EfficiencyChart_checkBox.Enabled = false;
            PowerChart_checkBox.Enabled = false;
            HyPhase_checkBox.Enabled = false;
            HxPhase_checkBox.Enabled = false;
            HyAmplitude_checkBox.Enabled = false;
            HxAmplitude_checkBox.Enabled = false;
            // All Scans is locked here in both modes; EnableAll then decides per mode whether it
            // becomes editable again.
            AllScans_checkBox.Enabled = false;
            PhiAmplitude_checkBox.Enabled = false;
            ThetaAmplitude_checkBox.Enabled = false;
            Cut2LChart_checkBox.Enabled = false;
            Cut1LChart_checkBox.Enabled = false;
            CombinedLinear_checkBox.Enabled = false;
            LHCP_checkBox.Enabled = false;
            AxialRatio_checkBox.Enabled = false;
            RHCP_checkBox.Enabled = false;
            Cut2CChart_checkBox.Enabled = false;
            Cut1CChart_checkBox.Enabled = false;
            // Locking the combo box keeps _2DReport and _3DReport fixed for the whole run.
            ReportViewType_comboBox.Enabled = false;
            Generate_button.Enabled = false;
            BasicChartAll_checkBox.Enabled = false;
            FarFieldLinearPolarizationAll_checkBox.Enabled = false;
            NearFieldAll_checkBox.Enabled = false;
            FarFieldCircularPolarizationAll_checkBox.Enabled = false;
            CombinedPolarization_checkBox.Enabled = false;
        }
        /// <summary>
        /// Restores the inputs after generation and is called only from the finally block of
        /// Generate_button_Click. Every control that DisableAll turns off is turned back on here,
        /// except All Scans in project mode, so a control added to one of the two methods also
        /// needs adding to the other.
        /// </summary>
        private void EnableAll()
        {
            Close_button.Enabled = true;
            S11PhaseChart_checkBox.Enabled = true;
            S11AmplitudeChart_checkBox.Enabled = true;
            GainChart_checkBox.Enabled = true;
            EfficiencyChart_checkBox.Enabled = true;
            PowerChart_checkBox.Enabled = true;
            HyPhase_checkBox.Enabled = true;
            HxPhase_checkBox.Enabled = true;
            HyAmplitude_checkBox.Enabled = true;
            HxAmplitude_checkBox.Enabled = true;
            // All Scans stays disabled in project mode, matching the constructor, because a
            // project report always covers all scans.
            AllScans_checkBox.Enabled = _project == null;
            PhiAmplitude_checkBox.Enabled = true;
            ThetaAmplitude_checkBox.Enabled = true;
            Cut2LChart_checkBox.Enabled = true;
            Cut1LChart_checkBox.Enabled = true;
            CombinedLinear_checkBox.Enabled = true;
            LHCP_checkBox.Enabled = true;
            AxialRatio_checkBox.Enabled = true;
            RHCP_checkBox.Enabled = true;
            Cut2CChart_checkBox.Enabled = true;
            Cut1CChart_checkBox.Enabled = true;
            ReportViewType_comboBox.Enabled = true;
            // Generate is enabled unconditionally here, unlike in the constructors where it
            // depends on a scan or project being present.
            Generate_button.Enabled = true;
            // The All boxes come back enabled along with their members, and their derived check
            // states are left as they were.
            BasicChartAll_checkBox.Enabled = true;
            FarFieldLinearPolarizationAll_checkBox.Enabled = true;
            NearFieldAll_checkBox.Enabled = true;
            FarFieldCircularPolarizationAll_checkBox.Enabled = true;
            CombinedPolarization_checkBox.Enabled = true;
        }
        /// <summary>
        /// Reachable only while the button is enabled, which DisableAll prevents for the length of
        /// a run.
        /// </summary>
        private void Close_button_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writes the report: it locks the inputs, asks for a .docx path and opens a WordFile. For
        /// each project and scan node in the project form's tree it writes headings, a results
        /// table and the selected charts in a fixed order, then saves, closes and opens the file.
        /// Within a scan the order is the scan-level basic charts, then for each result a heading,
        /// the results table, and either the S11 charts or the near-field, far-field linear and
        /// far-field circular sections. An exception propagates once the finally block has
        /// re-enabled the controls.
        /// </summary>
        private void Generate_button_Click(object sender, EventArgs e)
        {
            try
            {
                // Controls are disabled while the report is built so the selections read during
                // generation cannot change midway.
                DisableAll();
                // The suggested file name is the project name, the scan name, or both joined when
                // both are set.
                string path = "";
                // Example: project mode with a project named "Antenna" suggests "Antenna", and
                // single-scan mode with a scan named "Scan1" suggests "Scan1"; each constructor
                // nulls the field the other one sets, so at most one name is used.
                if (_project != null)
                {
                    path += _project.ProjectName;
                }
                if (_scan != null)
                {
                    path += _scan.Name;
                }
                // With neither name set the dialog opens with an empty file name, and only .docx
                // files are offered.
                SaveFileDialog saveFileDialog = new SaveFileDialog()
                {
                    Title = "Word file",
                    Filter = "Word Files(*.docx)|*.docx",
                    FileName = path
                };
                SharedControls.Utils.WordFile wordFile = new SharedControls.Utils.WordFile();
                // Cancelling the save dialog skips generation entirely; the Word file object is
                // created but never opened.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The chosen file name replaces the suggestion and is the path used later by
                    // Save, Close and the open step.
                    path = saveFileDialog.FileName;
                    // If the Word file cannot be opened nothing is written and no error is shown.
                    if (wordFile.Open())
                    {
                        // The project tree is resized before the loop so the views copied to the
                        // clipboard have the size used for report images.
                        _projectForm.ResetProjectTreeViewSizeForReportGenerator();
                        // Figure and table numbers run across the whole document, not per scan, so
                        // they are declared outside the node loops.
                        int figNum = 1, tableNum = 1;
                        // Caption text for the current figure or table, reassigned before each
                        // use.
                        string head;
                        // Root nodes are projects, and every one is visited; the only filter
                        // applied below is the scan comparison in single-scan mode.
                        foreach (TreeNode treeNode in _projectForm.ProjectTreeView.Nodes)
                        {
                            // Selecting the node drives the project form to show that project, and
                            // the Copy calls below copy from whatever is currently shown, so
                            // selection has to come before any copy.
                            _projectForm.ProjectTreeView.SelectedNode = treeNode;
                            // Reset for each project node, so in project mode the header is added
                            // again for every project node.
                            bool headerAdded = false;
                            // Roots whose Tag is not an EMProject are still selected, but nothing
                            // is written for them.
                            EMProject emProject = treeNode.Tag as EMProject;
                            if (emProject != null)
                            {
                                // These two lines come before any scan filtering, so in
                                // single-scan mode every project node still writes its name lines
                                // into the report.
                                wordFile.AddText("Project Name: " + emProject.ProjectName);
                                wordFile.AddText("Project File Name: " + emProject.ProjectFileName);
                                if (_project != null)
                                {
                                    // The header always names the project passed to the
                                    // constructor, not the project of the node being written.
                                    wordFile.AddHeader("RFViewer Report of \"" + _project.ProjectName + "\" Project");
                                    wordFile.AddFooter("");
                                    headerAdded = true;
                                }

                                // The children of a project node are scan nodes that carry a
                                // TreeViewNodeTag.
                                foreach (TreeNode scanTreeNode in treeNode.Nodes)
                                {
                                    TreeViewNodeTag treeViewNodeTag = scanTreeNode.Tag as TreeViewNodeTag;
                                    // Children with any other kind of Tag are skipped without
                                    // output.
                                    if (treeViewNodeTag != null)
                                    {
                                        if (_project == null)
                                        {
                                            // In single-scan mode every other scan node is
                                            // skipped, and the header names this scan; in project
                                            // mode the project header set above is kept.
                                            if (treeViewNodeTag.NodeScan != _scan)
                                            {
                                                continue;
                                            }
                                            // headerAdded is only set in project mode, so in
                                            // single-scan mode this always adds the scan header
                                            // when the matching node is found.
                                            if (!headerAdded)
                                            {
                                                // Named from the node's scan, which at this point is
                                                // the same object as _scan.
                                                wordFile.AddHeader("RFViewer Report of \"" + treeViewNodeTag.NodeScan.Name + "\" Scan");
                                                wordFile.AddFooter("");
                                            }
                                        }
                                        // The scan node is selected before copying so the results
                                        // list and chart views reflect this scan; copying first
                                        // would place the previous scan's charts in the report.
                                        _projectForm.ProjectTreeView.SelectedNode = scanTreeNode;
                                        // Each scan section starts on a new page, ahead of its
                                        // level-1 heading.
                                        wordFile.AddPageBreak();
                                        // The heading takes the scan name from the node tag, so it
                                        // matches the node in both modes.
                                        wordFile.AddHeading("SCAN - " + treeViewNodeTag.NodeScan.Name + ":", Level: 1);
                                        // Read after the scan node is selected, so its rows and
                                        // columns are those of this scan's results.
                                        ListView listView = _projectForm.ResultsListView;
                                        // The node's window decides which chart set applies; if it
                                        // is neither an RF nor an S11 scan window, only the page
                                        // break and the scan heading are written.
                                        RFScanForm rfScanForm = treeViewNodeTag.NodeForm as RFScanForm;
                                        S11ScanForm s11ScanForm = treeViewNodeTag.NodeForm as S11ScanForm;
                                        // Stays true for S11 scans and for RF scans with every
                                        // basic chart unticked, so the first result heading then
                                        // follows the scan heading directly.
                                        bool isFist = true;
                                        if (rfScanForm != null || s11ScanForm != null)
                                        {
                                            head = "";
                                            // Indeterminate counts as selected, so the group is
                                            // entered when any of its charts is ticked; each chart
                                            // is still checked on its own below.
                                            if (BasicChartAll_checkBox.CheckState != CheckState.Unchecked)
                                            {
                                                if (s11ScanForm != null)
                                                {
                                                    // S11 scans have no project-level power, gain or
                                                    // efficiency charts, so nothing is added here and
                                                    // the first scan result needs no leading page break.
                                                    isFist = true;
                                                }
                                                else if (rfScanForm != null)
                                                {
                                                    // The scan window is maximized before copying, so
                                                    // the captured chart images are taken at full window
                                                    // size.
                                                    rfScanForm.WindowState = FormWindowState.Maximized;
                                                    if (PowerChart_checkBox.Checked)
                                                    {
                                                        isFist = false;
                                                        // figNum is incremented once per chart kind, so when
                                                        // both 2D and 3D are chosen both images share one
                                                        // figure number and caption.
                                                        head = string.Format("Figure {0} : Radiated Power", figNum++);
                                                        // Example: with Power and Gain ticked and figNum at
                                                        // 1, Radiated Power becomes Figure 1 and Gain
                                                        // becomes Figure 2, and figNum is 3 when the next
                                                        // caption is built.
                                                        _projectForm.CopyRadiatedPower_chartView();
                                                        // Each chart is copied to the clipboard and pasted
                                                        // at once, then captioned; the caption goes after
                                                        // the figure. Reordering copy and paste pastes the
                                                        // previous clipboard content.
                                                        wordFile.AddClipboard();
                                                        wordFile.AddHeading(head, Level: 3);
                                                    }
                                                    if (GainChart_checkBox.Checked)
                                                    {
                                                        isFist = false;
                                                        head = string.Format("Figure {0} : Gain", figNum++);
                                                        _projectForm.CopyGain_chartView();
                                                        wordFile.AddClipboard();
                                                        wordFile.AddHeading(head, Level: 3);
                                                    }
                                                    if (EfficiencyChart_checkBox.Checked)
                                                    {
                                                        isFist = false;
                                                        head = string.Format("Figure {0} : Efficiency", figNum++);
                                                        _projectForm.CopyEfficiency_chartView();
                                                        wordFile.AddClipboard();
                                                        wordFile.AddHeading(head, Level: 3);
                                                    }
                                                }
                                            }
                                            // Runs for both RF and S11 scans, and the table and
                                            // per-result charts are all written inside this loop,
                                            // so a scan with no admitted result gets no result
                                            // sections.
                                            foreach (ScanResults scanResult in treeViewNodeTag.NodeScan.ScanResults)
                                            {
                                                // In single-scan mode only the result whose ID
                                                // matches the one passed in is written unless All
                                                // Scans is checked; in project mode All Scans is
                                                // always checked, so every result is written.
                                                if (scanResult.ID == _scanResutsID || AllScans_checkBox.Checked)
                                                {
                                                    // isFist starts true and becomes false once any
                                                    // content is written, so the page break only
                                                    // separates a scan result from content written
                                                    // earlier under the same scan heading.
                                                    if (!isFist)
                                                    {
                                                        wordFile.AddPageBreak();
                                                    }
                                                    isFist = false;
                                                    // One level-2 heading per result, numbered by the
                                                    // result's ID rather than by its position in the
                                                    // list.
                                                    wordFile.AddHeading(string.Format("Scan {0}:", scanResult.ID), Level: 2);
                                                    // The results table depends on the basic chart
                                                    // group, so unticking every box in that group also
                                                    // drops the table, date, description and notes.
                                                    if (BasicChartAll_checkBox.CheckState != CheckState.Unchecked)
                                                    {
                                                        // Clearing first leaves only the row added below
                                                        // selected, so SelectedItems[0] is that row.
                                                        listView.SelectedIndices.Clear();
                                                        // The last three columns of the results list are
                                                        // read separately as date, description and notes;
                                                        // only the columns before them go into the table.
                                                        // With fewer than three columns the array size is
                                                        // negative and this throws.
                                                        var headers = new string[listView.Columns.Count - 3];
                                                        // Example: with 7 columns, headers holds columns 0
                                                        // to 3, and columns 4, 5 and 6 give the date,
                                                        // description and notes.
                                                        for (var i = 0; i < headers.Length; i++)
                                                        {
                                                            headers[i] = listView.Columns[i].Text;
                                                        }
                                                        // The results list row index is taken as ID minus
                                                        // one, so this assumes scan result IDs are 1-based
                                                        // and match the list order; a gap or reordering
                                                        // picks the wrong row or throws on SelectedItems[0].
                                                        listView.SelectedIndices.Add(scanResult.ID - 1);
                                                        // SelectedItems is only filled after the index is
                                                        // added above, so clearing and adding must happen in
                                                        // this order before reading row values.
                                                        var time = listView.SelectedItems[0].SubItems[listView.Columns.Count - 3].Text.Trim();
                                                        var description = listView.SelectedItems[0].SubItems[listView.Columns.Count - 2].Text.Trim();
                                                        var notes = listView.SelectedItems[0].SubItems[listView.Columns.Count - 1].Text.Trim();
                                                        // Same length as headers, so each value lines up
                                                        // with the header of its column when passed to
                                                        // AddTable.
                                                        var values = new string[listView.Columns.Count - 3];
                                                        for (var i = 0; i < headers.Length; i++)
                                                        {
                                                            // Each cell is trimmed, like the date, description
                                                            // and notes read above.
                                                            values[i] = listView.SelectedItems[0].SubItems[i].Text.Trim();
                                                        }
                                                        // The table goes in before its caption, the same
                                                        // order that figures use.
                                                        wordFile.AddTable(headers, values);
                                                        // tableNum counts only result tables, so table and
                                                        // figure numbers run independently of each other.
                                                        head = string.Format("Table {0} : Scan Results", tableNum++);
                                                        wordFile.AddHeading(head, Level: 3);
                                                        // Date, description and notes follow the table
                                                        // caption as separate text lines, each with its
                                                        // label.
                                                        wordFile.AddText("Date: " + time);
                                                        wordFile.AddText("Description: " + description);
                                                        wordFile.AddText("Note: " + notes);
                                                    }
                                                    // S11 charts are taken once per result, whereas the
                                                    // RF basic charts above are taken once per scan.
                                                    if (s11ScanForm != null)
                                                    {
                                                        // Maximizing first means the S11 charts are copied
                                                        // from the full-size window, as the RF charts are.
                                                        s11ScanForm.WindowState = FormWindowState.Maximized;
                                                        if (S11AmplitudeChart_checkBox.Checked)
                                                        {
                                                            // Of the basic group, only these two boxes apply to
                                                            // S11 scans; Power, Gain and Efficiency are read
                                                            // only for RF scans.
                                                            head = string.Format("Figure {0} : S11 Amplitude", figNum++);
                                                            s11ScanForm.CopyS11Amplitude_chartView();
                                                            wordFile.AddClipboard();
                                                            wordFile.AddHeading(head, Level: 3);
                                                        }
                                                        // Phase always comes after amplitude, whatever order
                                                        // the boxes were ticked in.
                                                        if (S11PhaseChart_checkBox.Checked)
                                                        {
                                                            head = string.Format("Figure {0} : S11 Phase", figNum++);
                                                            s11ScanForm.CopyS11Phase_chartView();
                                                            wordFile.AddClipboard();
                                                            wordFile.AddHeading(head, Level: 3);
                                                        }
                                                    }
                                                    else if (rfScanForm != null)
                                                    {
                                                        // Every pattern view below comes from this window,
                                                        // so it is maximized before the first copy for each
                                                        // result.
                                                        rfScanForm.WindowState = FormWindowState.Maximized;
                                                        if (NearFieldAll_checkBox.CheckState != CheckState.Unchecked)
                                                        {
                                                            // An empty paragraph separates the near-field
                                                            // heading from the notes lines written above it.
                                                            wordFile.AddText("");
                                                            // Unlike the two far-field sections, the near-field
                                                            // section starts without a page break.
                                                            wordFile.AddHeading("NEAR-FIELD:\n", Level: 2);
                                                            if (HxAmplitude_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Hx Amplitude", figNum++);
                                                                // Example: with figNum at 4 and view index 2, the 3D
                                                                // and then the 2D Hx amplitude images are both
                                                                // captioned "Figure 4 : Hx Amplitude", and the next
                                                                // figure is 5. With view index -1, number 4 is still
                                                                // used up but no image is pasted.
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyHxAmplitude_rfScanView3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyHxAmplitude_rfScanView();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            // Same rule as Hx amplitude: one figure number, with
                                                            // the 3D image pasted before the 2D one.
                                                            if (HyAmplitude_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Hy Amplitude", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyHyAmplitude_rfScanView3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyHyAmplitude_rfScanView();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            // Phase views follow the amplitude views and use the
                                                            // same one-number, 3D-then-2D rule.
                                                            if (HxPhase_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Hx Phase", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyHxPhase_rfScanView3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyHxPhase_rfScanView();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            if (HyPhase_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Hy Phase", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyHyPhase_rfScanView3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyHyPhase_rfScanView();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                        }
                                                        // Each far-field section opens on a new page, even
                                                        // when it directly follows the results table.
                                                        if (FarFieldLinearPolarizationAll_checkBox.CheckState != CheckState.Unchecked)
                                                        {
                                                            wordFile.AddPageBreak();
                                                            wordFile.AddHeading("FAR-FIELD, LINEAR:\n", Level: 2);
                                                            // The linear views follow the near-field rule: one
                                                            // figure number, 3D pasted before 2D, and nothing
                                                            // pasted when neither flag is set.
                                                            if (CombinedLinear_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Linear Combined", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyLinearCombined3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyLinearCombined2D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            // Theta is written after the combined view and
                                                            // before phi, whatever order the boxes were ticked
                                                            // in.
                                                            if (ThetaAmplitude_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Linear Theta", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyLinearTheta3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyLinearTheta2D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            if (PhiAmplitude_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Linear Phi", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyLinearPhi3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyLinearPhi2D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            // Each cut chart has a single copy method, so it
                                                            // ignores the 2D/3D choice and is pasted exactly
                                                            // once; here the caption is built after pasting,
                                                            // which yields the same number as building it first.
                                                            if (Cut1LChart_checkBox.Checked)
                                                            {
                                                                rfScanForm.CopyBiSectionLinear_00();
                                                                wordFile.AddClipboard();
                                                                head = string.Format("Figure {0} : BiSection Linear 00", figNum++);
                                                                wordFile.AddHeading(head, Level: 3);
                                                            }
                                                            if (Cut2LChart_checkBox.Checked)
                                                            {
                                                                rfScanForm.CopyBiSectionLinear_90();
                                                                wordFile.AddClipboard();
                                                                head = string.Format("Figure {0} : BiSection Linear 90", figNum++);
                                                                wordFile.AddHeading(head, Level: 3);
                                                            }
                                                        }
                                                        // The page break and level-2 heading open the
                                                        // circular section, which is written after the
                                                        // linear one when both are selected.
                                                        if (FarFieldCircularPolarizationAll_checkBox.CheckState != CheckState.Unchecked)
                                                        {
                                                            wordFile.AddPageBreak();
                                                            wordFile.AddHeading("FAR-FIELD, CIRCULAR:\n", Level: 2);
                                                            // Combined, RHCP, LHCP and axial ratio views follow
                                                            // the same one-number, 3D-then-2D rule as the linear
                                                            // views.
                                                            if (CombinedPolarization_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Circular Combined", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyCircularCombined3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyCircularCombined2D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            // RHCP comes before LHCP, and both come before the
                                                            // axial ratio view, in the document order.
                                                            if (RHCP_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : RHCP", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyRHCP3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyRHCP2D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            if (LHCP_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : LHCP", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyLHCP3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyLHCP2D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            // Axial ratio is the last pattern view in this
                                                            // section before the two cuts.
                                                            if (AxialRatio_checkBox.Checked)
                                                            {
                                                                head = string.Format("Figure {0} : Axial Ratio", figNum++);
                                                                if (_3DReport)
                                                                {
                                                                    rfScanForm.CopyAxialRatio3D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                                if (_2DReport)
                                                                {
                                                                    rfScanForm.CopyAxialRatio2D();
                                                                    wordFile.AddClipboard();
                                                                    wordFile.AddHeading(head, Level: 3);
                                                                }
                                                            }
                                                            // As in the linear section, the two circular cuts
                                                            // ignore the 2D/3D choice and are pasted once each.
                                                            if (Cut1CChart_checkBox.Checked)
                                                            {
                                                                rfScanForm.CopyBiSectionCircular_00();
                                                                wordFile.AddClipboard();
                                                                head = string.Format("Figure {0} : BiSection Circular 00", figNum++);
                                                                wordFile.AddHeading(head, Level: 3);
                                                            }
                                                            if (Cut2CChart_checkBox.Checked)
                                                            {
                                                                rfScanForm.CopyBiSectionCircular_90();
                                                                wordFile.AddClipboard();
                                                                head = string.Format("Figure {0} : BiSection Circular 90", figNum++);
                                                                wordFile.AddHeading(head, Level: 3);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The report is only saved, closed and opened when every node has been
                        // written; an exception skips these steps and leaves just the finally
                        // block.
                        wordFile.Save(path);
                        // Close takes the path by reference and may change it, so the opened file
                        // is the path Close leaves behind.
                        wordFile.Close(ref path);
                        // Opens the saved document with the program associated with .docx files; when
                        // none can open it (always under Mono), the user is told where it was saved.
                        try
                        {
                            System.Diagnostics.Process.Start(path);
                        }
                        catch (Win32Exception)
                        {
                            MessageBox.Show(this, "Report saved at '" + path + "' but could not be opened.", "Report Generator", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when the dialog is cancelled or generation throws, so the controls are
                // never left disabled.
                EnableAll();
            }
        }

        /// <summary>
        /// Click rather than CheckedChanged is handled, so setting Checked here does not call
        /// BasicChartClick back.
        /// </summary>
        private void BasicChartAll_checkBox_Click(object sender, EventArgs e)
        {
            // Every member copies the All box's Checked value, so after the click the group is
            // either all on or all off; the group includes the two S11 boxes, although Generate
            // reads them only for S11 scans.
            PowerChart_checkBox.Checked = BasicChartAll_checkBox.Checked;
            EfficiencyChart_checkBox.Checked = BasicChartAll_checkBox.Checked;
            GainChart_checkBox.Checked = BasicChartAll_checkBox.Checked;
            S11AmplitudeChart_checkBox.Checked = BasicChartAll_checkBox.Checked;
            S11PhaseChart_checkBox.Checked = BasicChartAll_checkBox.Checked;
        }
        /// <summary>
        /// Derives the tri-state All box from its group: all ticked gives Checked, some gives
        /// Indeterminate, none gives Unchecked. Generation treats Indeterminate as selected.
        /// </summary>
        private void BasicChartClick()
        {
            // Example: with Power and Gain ticked and the other three unticked, the first test
            // fails, the second passes, and the All box shows Indeterminate.
            if (PowerChart_checkBox.Checked && EfficiencyChart_checkBox.Checked && GainChart_checkBox.Checked && S11AmplitudeChart_checkBox.Checked && S11PhaseChart_checkBox.Checked)
            {
                BasicChartAll_checkBox.CheckState = CheckState.Checked;
            }
            else if (PowerChart_checkBox.Checked || EfficiencyChart_checkBox.Checked || GainChart_checkBox.Checked || S11AmplitudeChart_checkBox.Checked || S11PhaseChart_checkBox.Checked)
            {
                BasicChartAll_checkBox.CheckState = CheckState.Indeterminate;
            }
            else
            {
                BasicChartAll_checkBox.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Each member's click recomputes the All box from the members' current values, which by
        /// then already include this click.
        /// </summary>
        private void PowerChart_checkBox_Click(object sender, EventArgs e)
        {
            BasicChartClick();
        }

        /// <summary>
        /// Recomputes the basic group's All box after an Efficiency click.
        /// </summary>
        private void EfficiencyChart_checkBox_Click(object sender, EventArgs e)
        {
            BasicChartClick();
        }

        /// <summary>
        /// Recomputes the basic group's All box after a Gain click.
        /// </summary>
        private void GainChart_checkBox_Click(object sender, EventArgs e)
        {
            BasicChartClick();
        }

        /// <summary>
        /// Recomputes the basic group's All box after an S11 amplitude click.
        /// </summary>
        private void S11AmplitudeChart_checkBox_Click(object sender, EventArgs e)
        {
            BasicChartClick();
        }

        /// <summary>
        /// Recomputes the basic group's All box after an S11 phase click.
        /// </summary>
        private void S11PhaseChart_checkBox_Click(object sender, EventArgs e)
        {
            BasicChartClick();
        }

        /// <summary>
        /// Sets the four near-field boxes to the All box's Checked value; NearFieldClick handles
        /// the other direction.
        /// </summary>
        private void NearFieldAll_checkBox_Click(object sender, EventArgs e)
        {
            HxAmplitude_checkBox.Checked = NearFieldAll_checkBox.Checked;
            HyAmplitude_checkBox.Checked = NearFieldAll_checkBox.Checked;
            HxPhase_checkBox.Checked = NearFieldAll_checkBox.Checked;
            HyPhase_checkBox.Checked = NearFieldAll_checkBox.Checked;
        }

        /// <summary>
        /// Same tri-state rule as BasicChartClick, for the four near-field boxes.
        /// </summary>
        private void NearFieldClick()
        {
            // Example: with only Hx Phase ticked the All box becomes Indeterminate, which Generate
            // treats as selected, so the near-field heading is written with that one figure.
            if (HxAmplitude_checkBox.Checked && HyAmplitude_checkBox.Checked && HxPhase_checkBox.Checked && HyPhase_checkBox.Checked)
            {
                NearFieldAll_checkBox.CheckState = CheckState.Checked;
            }
            else if (HxAmplitude_checkBox.Checked || HyAmplitude_checkBox.Checked || HxPhase_checkBox.Checked || HyPhase_checkBox.Checked)
            {
                NearFieldAll_checkBox.CheckState = CheckState.Indeterminate;
            }
            else
            {
                NearFieldAll_checkBox.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Recomputes the near-field All box after an Hx amplitude click.
        /// </summary>
        private void HxAmplitude_checkBox_Click(object sender, EventArgs e)
        {
            NearFieldClick();
        }

        /// <summary>
        /// Recomputes the near-field All box after a Hy amplitude click.
        /// </summary>
        private void HyAmplitude_checkBox_Click(object sender, EventArgs e)
        {
            NearFieldClick();
        }

        /// <summary>
        /// Recomputes the near-field All box after an Hx phase click.
        /// </summary>
        private void HxPhase_checkBox_Click(object sender, EventArgs e)
        {
            NearFieldClick();
        }

        /// <summary>
        /// Recomputes the near-field All box after a Hy phase click.
        /// </summary>
        private void HyPhase_checkBox_Click(object sender, EventArgs e)
        {
            NearFieldClick();
        }

        /// <summary>
        /// Sets the five linear boxes from their All box; this group holds the combined, theta and
        /// phi views and both linear cuts.
        /// </summary>
        private void FarFieldLinearPolarizationAll_checkBox_Click(object sender, EventArgs e)
        {
            CombinedLinear_checkBox.Checked = FarFieldLinearPolarizationAll_checkBox.Checked;
            Cut1LChart_checkBox.Checked = FarFieldLinearPolarizationAll_checkBox.Checked;
            Cut2LChart_checkBox.Checked = FarFieldLinearPolarizationAll_checkBox.Checked;
            ThetaAmplitude_checkBox.Checked = FarFieldLinearPolarizationAll_checkBox.Checked;
            PhiAmplitude_checkBox.Checked = FarFieldLinearPolarizationAll_checkBox.Checked;
        }

        /// <summary>
        /// Same tri-state rule for the five far-field linear boxes.
        /// </summary>
        private void FarFieldLinearPolarizationClick()
        {
            // Example: every box but Cut2 ticked gives Indeterminate, and unticking the rest gives
            // Unchecked, after which Generate writes neither the linear section nor its page
            // break.
            if (CombinedLinear_checkBox.Checked && Cut1LChart_checkBox.Checked && Cut2LChart_checkBox.Checked && ThetaAmplitude_checkBox.Checked && PhiAmplitude_checkBox.Checked)
            {
                FarFieldLinearPolarizationAll_checkBox.CheckState = CheckState.Checked;
            }
            else if (CombinedLinear_checkBox.Checked || Cut1LChart_checkBox.Checked || Cut2LChart_checkBox.Checked || ThetaAmplitude_checkBox.Checked || PhiAmplitude_checkBox.Checked)
            {
                FarFieldLinearPolarizationAll_checkBox.CheckState = CheckState.Indeterminate;
            }
            else
            {
                FarFieldLinearPolarizationAll_checkBox.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Recomputes the far-field linear All box, the group that CombinedLinear_checkBox belongs
        /// to.
        /// </summary>
        private void Combined_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldLinearPolarizationClick();
        }

        /// <summary>
        /// Recomputes the linear All box after the first linear cut box is clicked.
        /// </summary>
        private void Cut1LChart_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldLinearPolarizationClick();
        }

        /// <summary>
        /// Recomputes the linear All box after the second linear cut box is clicked.
        /// </summary>
        private void Cut2LChart_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldLinearPolarizationClick();
        }

        /// <summary>
        /// Recomputes the linear All box after a theta click.
        /// </summary>
        private void ThetaAmplitude_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldLinearPolarizationClick();
        }

        /// <summary>
        /// Recomputes the linear All box after a phi click.
        /// </summary>
        private void PhiAmplitude_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldLinearPolarizationClick();
        }

        /// <summary>
        /// Sets all six circular boxes from their All box, so the group ends up all on or all off.
        /// </summary>
        private void FarFieldCircularPolarizationAll_checkBox_Click(object sender, EventArgs e)
        {
            CombinedPolarization_checkBox.Checked = FarFieldCircularPolarizationAll_checkBox.Checked;
            Cut1CChart_checkBox.Checked = FarFieldCircularPolarizationAll_checkBox.Checked;
            Cut2CChart_checkBox.Checked = FarFieldCircularPolarizationAll_checkBox.Checked;
            RHCP_checkBox.Checked = FarFieldCircularPolarizationAll_checkBox.Checked;
            LHCP_checkBox.Checked = FarFieldCircularPolarizationAll_checkBox.Checked;
            AxialRatio_checkBox.Checked = FarFieldCircularPolarizationAll_checkBox.Checked;
        }

        /// <summary>
        /// Same tri-state rule for the six far-field circular boxes.
        /// </summary>
        private void FarFieldCircularPolarizationClick()
        {
            // Example: with only RHCP and LHCP ticked the All box shows Indeterminate, and
            // Generate writes the circular section with just those two views.
            if (CombinedPolarization_checkBox.Checked && Cut1CChart_checkBox.Checked && Cut2CChart_checkBox.Checked && RHCP_checkBox.Checked && LHCP_checkBox.Checked && AxialRatio_checkBox.Checked)
            {
                FarFieldCircularPolarizationAll_checkBox.CheckState = CheckState.Checked;
            }
            else if (CombinedPolarization_checkBox.Checked || Cut1CChart_checkBox.Checked || Cut2CChart_checkBox.Checked || RHCP_checkBox.Checked || LHCP_checkBox.Checked || AxialRatio_checkBox.Checked)
            {
                FarFieldCircularPolarizationAll_checkBox.CheckState = CheckState.Indeterminate;
            }
            else
            {
                FarFieldCircularPolarizationAll_checkBox.CheckState = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Recomputes the circular All box after a combined polarization click.
        /// </summary>
        private void CombinedPolarization_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldCircularPolarizationClick();
        }

        /// <summary>
        /// Recomputes the circular All box after the first circular cut box is clicked.
        /// </summary>
        private void Cut1CChart_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldCircularPolarizationClick();
        }

        /// <summary>
        /// Recomputes the circular All box after the second circular cut box is clicked.
        /// </summary>
        private void Cut2CChart_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldCircularPolarizationClick();
        }

        /// <summary>
        /// Recomputes the circular All box after an RHCP click.
        /// </summary>
        private void RHCP_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldCircularPolarizationClick();
        }

        /// <summary>
        /// Recomputes the circular All box after an LHCP click.
        /// </summary>
        private void LHCP_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldCircularPolarizationClick();
        }

        /// <summary>
        /// Recomputes the circular All box after an axial ratio click.
        /// </summary>
        private void AxialRatio_checkBox_Click(object sender, EventArgs e)
        {
            FarFieldCircularPolarizationClick();
        }

        private void ReportViewType_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is 2D, 1 is 3D and 2 is both, so 2 sets both flags. Index -1 clears both and
            // then no near-field or far-field views are copied.
            _2DReport = ReportViewType_comboBox.SelectedIndex == 0 || ReportViewType_comboBox.SelectedIndex == 2;
            _3DReport = ReportViewType_comboBox.SelectedIndex == 1 || ReportViewType_comboBox.SelectedIndex == 2;
        }
    }
}

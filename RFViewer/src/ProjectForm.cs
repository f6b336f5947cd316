/*
 * Hosts one RF project as a tree of project and scan nodes, a results list, three charts, and a
 * panel in which each scan's view form is embedded as a child. A node's Tag holds the EMProject
 * for the root, or a TreeViewNodeTag linking a Scan to its RFScanForm or S11ScanForm; each row's
 * Tag holds a ListViewNodeTag. Selecting a node rebuilds the list's columns and rows, and
 * selecting a row pushes that result into the scan's view. Scan views and results report back
 * through events run on the UI thread, which add rows, redraw charts and drain _scanResultsList,
 * the queue of pending far-field refreshes. Most public methods act on the tree's SelectedNode and
 * expect it to be set.
 */
using RFViewer.Forms;
using Shared;
using SharedControls.Forms;
using Shared.Utils;
using Shared.WindowsApi;
using System.ComponentModel;
using SharedControls.Controls;
using System.Drawing.Drawing2D;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RFViewer
{
    public partial class ProjectForm : Form
    {


        /// <summary>
        /// Created once in the constructor and reused for each load. LoadFromFile subscribes its
        /// OnLoadingUpdateEvent to the project's LoadingUpdateEvent, and LoadProject hides it in a
        /// finally block.
        /// </summary>
        private LoadingProgressForm _loadingProgressForm;
        /// <summary>
        /// Written by LoadFromFile on the thread-pool thread and read by LoadProject after the
        /// await, which then overwrites it with the result of LoadProjectData.
        /// </summary>
        private bool _loadedOk = false;
        /// <summary>
        /// Pushed into each scan when it is loaded or added, and into each existing RFScanForm
        /// through the DisplayUnits setter.
        /// </summary>
        private Shared.Utils.DisplayUnits.Units _displayUnits;
        /// <summary>
        /// Pushed into every scan and its RFScanForm by BuildResultsList; views created later read
        /// it through their initialisers.
        /// </summary>
        private Shared.FarField.FarField.TransformationType _farFieldTransformationType;
        /// <summary>
        /// Starts at the FFT class's default maximum frequency index. The setter passes changes to
        /// existing RFScanForm views, and scans take it when they are loaded or added.
        /// </summary>
        private int _amplitudeFFTFilterFreq = Shared.FFT.TwoD_FFT.DefaultMaxFrequencyIndex;
        /// <summary>
        /// Results whose far-field refresh is still running. A non-empty list makes
        /// FarFieldTransformationInProgress true, which disables the tree menu's scan actions.
        /// OnResultsUpdateEvent removes an entry when its UpdatedFarFieldResult event arrives, and
        /// the last removal reselects the saved row.
        /// </summary>
        private List<ScanResults> _scanResultsList = new List<ScanResults>();
        /// <summary>
        /// Row index that was selected before a far-field refresh, reselected in
        /// OnResultsUpdateEvent once the queue empties. It keeps its old value when no row was
        /// selected.
        /// </summary>
        private int _selectedIndex;


        /// <summary>
        /// The six series are kept as fields and are reset and refilled by every BuildCharts call.
        /// Each chart view gets one pair: TRP and EIRP on radiated power, Gain and Realized Gain,
        /// and the two efficiencies, yellow for the first of each pair and red for the second.
        /// </summary>
        ChartView.ChartInfo _chartInfoPRAD = new ChartView.ChartInfo("TRP", Color.Yellow, 0, new List<ChartView.ChartInfo.ChartPoint>());
        ChartView.ChartInfo _chartInfoEIRP = new ChartView.ChartInfo("EIRP", Color.Red, 1, new List<ChartView.ChartInfo.ChartPoint>());
        ChartView.ChartInfo _chartInfoGain = new ChartView.ChartInfo("Gain", Color.Yellow, 0, new List<ChartView.ChartInfo.ChartPoint>());
        ChartView.ChartInfo _chartInfoRealizedGain = new ChartView.ChartInfo("Realized Gain", Color.Red, 1, new List<ChartView.ChartInfo.ChartPoint>());
        ChartView.ChartInfo _chartInfoAntennaEfficiency = new ChartView.ChartInfo("Antenna Efficiency", Color.Yellow, 0, new List<ChartView.ChartInfo.ChartPoint>());
        ChartView.ChartInfo _chartInfoRadiationEfficiency = new ChartView.ChartInfo("Radiation Efficiency", Color.Red, 1, new List<ChartView.ChartInfo.ChartPoint>());

        /// <summary>
        /// Count-one semaphore taken around the body of OnResultsUpdateEvent and released in its
        /// finally block, so one results event updates rows and charts at a time.
        /// </summary>
        Semaphore _guiRefresh = new Semaphore(1, 1);
        /// <summary>
        /// True while Project_treeView_AfterSelect fills the list. AddResultItem selects every row
        /// it adds, and this flag makes ScansResults_listView_SelectedIndexChanged ignore those
        /// selections.
        /// </summary>
        private bool _addingToScansResults_listView = false;
        /// <summary>
        /// When true, AddChartPoint inserts an extra point at each new x with the previous y, which
        /// draws the series as steps.
        /// </summary>
        private bool _boxDraw = false;
        /// <summary>
        /// Screen rectangle of the list view's first child window, its column header, refreshed by
        /// EnumWindowCallBack each time the list's context menu opens.
        /// </summary>
        private Rectangle _headerRect;
        /// <summary>
        /// Set from the return value of the run calls and cleared by StopSelectedScan or a
        /// ScanCompleted event; ScanIsRunning also consults the selected scan's own KeepRunning and
        /// IsAlive.
        /// </summary>
        private bool _scanIsRunning = false;
        private EMProject _emProject;
        /// <summary>
        /// Backing field for Modified; the setter also marks the titles with a star.
        /// </summary>
        private bool _modified = false;
        /// <summary>
        /// Set by the constructor so that the first Activated event moves the form to the top-left
        /// corner, once only.
        /// </summary>
        private bool _firstActivated = false;


        /// <summary>
        /// A null project leaves the tree empty under the title New Project. Given a project, the
        /// root node carries the EMProject and each scan becomes a child with a TreeViewNodeTag but
        /// no view yet; views are created when a node is run, edited, double-clicked or one of its
        /// rows is selected.
        /// </summary>
        public ProjectForm(EMProject project = null)
        {
            InitializeComponent();

            _firstActivated = true;

            _loadingProgressForm = new LoadingProgressForm();

            // Title for an unsaved project; it is replaced by the project or file name below and
            // again on load or save.
            Text = "New Project";
            // Double-click is hooked here in code; NodeMouseDoubleClick opens the scan's view or
            // reselects a scan that has results.
            Project_treeView.NodeMouseDoubleClick += NodeMouseDoubleClick;


            // The given project is shown as it is; unlike LoadProjectData, this path does not push
            // the form's units, filter index or transformation type into its scans.
            _emProject = project;
            if (_emProject != null)
            {

                Text = _emProject.ProjectName;


                // Only top-level scans are listed here; aggregate inputs and golden children are
                // added by LoadProjectData and by the paste and marking paths.
                TreeNode projectNode = Project_treeView.Nodes.Add(_emProject.ProjectName);
                projectNode.ImageIndex = ImageIndex(_emProject.ProjectType);
                projectNode.SelectedImageIndex = projectNode.ImageIndex;
                projectNode.Tag = _emProject;

                foreach (Scan scan in _emProject.Scans)
                {
                    TreeNode node = projectNode.Nodes.Add(scan.Name);
                    node.Tag = new TreeViewNodeTag(scan, node);
                }
            }
            // Each line fixes the column's display position and starting width, then stores that
            // width as one boxed int in both the column's Tag and its menu item's Tag. A chained
            // assignment yields the same object, so IndexHeader_ToolStripMenuItem_CheckedChanged
            // can find a column by reference equality of the Tags, and ListViewColumnsByScan
            // restores widths from them. These values replace the string Tags set in
            // InitializeComponent.
            ID_columnHeader.DisplayIndex = 0; ID_columnHeader.Width = 30; ID_columnHeader.Tag = IndexHeader_ToolStripMenuItem.Tag = ID_columnHeader.Width; IndexHeader_ToolStripMenuItem.Checked = true;
            Frequency_columnHeader.DisplayIndex = 1; Frequency_columnHeader.Width = 100; Frequency_columnHeader.Tag = FrequencyHeader_ToolStripMenuItem.Tag = Frequency_columnHeader.Width; FrequencyHeader_ToolStripMenuItem.Checked = true;
            S11Amplitude_columnHeader.DisplayIndex = 2; S11Amplitude_columnHeader.Width = 90; S11Amplitude_columnHeader.Tag = S11AmplitudeHeader_ToolStripMenuItem.Tag = S11Amplitude_columnHeader.Width; S11AmplitudeHeader_ToolStripMenuItem.Checked = true;
            S11Phase_columnHeader.DisplayIndex = 3; S11Phase_columnHeader.Width = 91; S11Phase_columnHeader.Tag = S11PhaseHeader_ToolStripMenuItem.Tag = S11Phase_columnHeader.Width; S11PhaseHeader_ToolStripMenuItem.Checked = true;
            AntennaEfficiency_columnHeader.DisplayIndex = 4; AntennaEfficiency_columnHeader.Width = 130; AntennaEfficiency_columnHeader.Tag = AntennaEfficiencyHeader_ToolStripMenuItem.Tag = AntennaEfficiency_columnHeader.Width; AntennaEfficiencyHeader_ToolStripMenuItem.Checked = true;
            RadiationEfficiency_columnHeader.DisplayIndex = 5; RadiationEfficiency_columnHeader.Width = 130; RadiationEfficiency_columnHeader.Tag = RadiationEfficiencyHeader_ToolStripMenuItem.Tag = RadiationEfficiency_columnHeader.Width; RadiationEfficiencyHeader_ToolStripMenuItem.Checked = true;
            Gain_columnHeader.DisplayIndex = 6; Gain_columnHeader.Width = 58; Gain_columnHeader.Tag = GainHeader_ToolStripMenuItem.Tag = Gain_columnHeader.Width; GainHeader_ToolStripMenuItem.Checked = true;
            RealizedGain_columnHeader.DisplayIndex = 7; RealizedGain_columnHeader.Width = 105; RealizedGain_columnHeader.Tag = RealizedGainHeader_ToolStripMenuItem.Tag = RealizedGain_columnHeader.Width; RealizedGainHeader_ToolStripMenuItem.Checked = true;
            PRAD_columnHeader.DisplayIndex = 8; PRAD_columnHeader.Width = 94; PRAD_columnHeader.Tag = TRPHeader_ToolStripMenuItem.Tag = PRAD_columnHeader.Width; TRPHeader_ToolStripMenuItem.Checked = true;
            EIRP_columnHeader.DisplayIndex = 9; EIRP_columnHeader.Width = 95; EIRP_columnHeader.Tag = EIRPHeader_ToolStripMenuItem.Tag = EIRP_columnHeader.Width; EIRPHeader_ToolStripMenuItem.Checked = true;
            // Date, Description and Note have no visibility menu item, so their Tags are separate
            // boxes that never match a menu item's Tag, and they are always shown for supported
            // scan types.
            Date_columnHeader.DisplayIndex = 10; Date_columnHeader.Width = 110; Date_columnHeader.Tag = Date_columnHeader.Width;
            Description_columnHeader.DisplayIndex = 11; Description_columnHeader.Width = 300; Description_columnHeader.Tag = Description_columnHeader.Width;
            Note_columnHeader.DisplayIndex = 12; Note_columnHeader.Width = 405; Note_columnHeader.Tag = Note_columnHeader.Width;

            // With no scan selected, every column is set to zero width, so the list shows no
            // columns until a scan node is chosen.
            ListViewColumnsByScan(Scan.ScanType.None);

            // One decimal on the x axis and two on the y axis, for all three charts.
            RadiatedPower_chartView.XTickFormat = "0.0";
            RadiatedPower_chartView.YTickFormat = "0.00";

            Gain_chartView.XTickFormat = "0.0";
            Gain_chartView.YTickFormat = "0.00";

            Efficiency_chartView.XTickFormat = "0.0";
            Efficiency_chartView.YTickFormat = "0.00";
        }

        public ListView ResultsListView => ScansResults_listView;

        /// <summary>
        /// Both names are read from the EMProject and need a loaded or given project.
        /// </summary>
        public string ProjectName => _emProject.ProjectName;

        public string ProjectFileName => _emProject.ProjectFileName;

        /// <summary>
        /// Tab indices 0, 1 and 2 are the radiated power, gain and efficiency pages in the
        /// designer's order; each copy method brings its page forward and then copies that chart's
        /// image to the clipboard.
        /// </summary>
        public void CopyRadiatedPower_chartView()
        {
            ResultsCharts_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(RadiatedPower_chartView);
        }

        public void CopyGain_chartView()
        {
            ResultsCharts_tabControl.SelectedIndex = 1;
            Utils.CopyImageToClipboard(Gain_chartView);
        }

        public void CopyEfficiency_chartView()
        {
            ResultsCharts_tabControl.SelectedIndex = 2;
            Utils.CopyImageToClipboard(Efficiency_chartView);
        }

        /// <summary>
        /// Setting true appends one star to the form title and the hosting tab text, unless the
        /// title already ends in one. Setting false leaves the star; the save paths reset both
        /// texts from the file name, which removes it. TabPageObject must be set before the first
        /// true.
        /// </summary>
        public bool Modified
        {
            get
            {
                return _modified;
            }
            set
            {
                _modified = value;
                if (_modified && Text[Text.Length - 1] != '*')
                {
                    Text = Text + "*";
                    TabPageObject.Text += "*";
                }
            }
        }


        /// <summary>
        /// The tab page that shows this form. It is assigned by the caller, and LoadProject,
        /// LoadProjectData, SaveProject and Modified write its text or remove it.
        /// </summary>
        public TabPage TabPageObject { get; set; }

        public TreeView ProjectTreeView => Project_treeView;

        /// <summary>
        /// On a scan node with results, opens the report for that scan starting at the selected
        /// row's ID. On the project root, opens the project report. Other nodes, and scans without
        /// results, open nothing.
        /// </summary>
        public void ReportGenerator()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                int id = 1;
                if (treeViewNodeTag.NodeScan.ScanResults.Count > 0)
                {
                    if (ScansResults_listView.SelectedItems.Count > 0)
                        id = int.Parse(ScansResults_listView.SelectedItems[0].SubItems[0].Text);
                    ReportGeneratorForm form = new ReportGeneratorForm(this, treeViewNodeTag.NodeScan, id);
                    form.ShowDialog();
                }
            }
            else
            {
                EMProject project = selectednode.Tag as EMProject;
                if (project != null)
                {
                    ReportGeneratorForm form = new ReportGeneratorForm(this, project);
                    form.ShowDialog();
                }
            }
            // The originally selected node is set again after the dialog closes.
            Project_treeView.SelectedNode = selectednode;
        }

        /// <summary>
        /// Maximises the form and then splits its new size: the project panel gets a quarter of the
        /// width, the tree and the list a quarter of the height each, and the charts half. A 1600
        /// by 1000 window gives a 400 pixel panel, a 250 pixel tree and list, and 500 pixels of
        /// charts.
        /// </summary>
        public void ResetProjectTreeViewSizeForReportGenerator()
        {
            WindowState = FormWindowState.Maximized;

            int h = Height / 4;
            int w = Width / 4;

            Project_panel.Width = w;
            Project_treeView.Height = h;
            ScansResults_listView.Height = h;
            ResultsCharts_tabControl.Height = 2 * h;
        }

        /// <summary>
        /// True only when a node is selected and it is the project root.
        /// </summary>
        public bool ProjectSelected()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            return (selectednode != null && selectednode.Tag is EMProject);
        }

        /// <summary>
        /// True only for a selected project root whose project has no scans; false for scan nodes
        /// and when nothing is selected.
        /// </summary>
        public bool ProjectSelectedIsEmpty()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            if (selectednode != null)
            {
                EMProject project = selectednode.Tag as EMProject;
                if (project != null)
                {
                    return project.Scans.Count == 0;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the selected node is a scan node of any kind, golden copies and aggregate
        /// inputs included.
        /// </summary>
        public bool ScanSelected()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            return (selectednode != null && selectednode.Tag is TreeViewNodeTag);
        }

        /// <summary>
        /// Running means the scan is both asked to keep running and still alive; either one false
        /// returns false, as does a non-scan node or no selection.
        /// </summary>
        public bool SelectedScanIsRunning()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            if (selectednode != null)
            {
                TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    if (treeViewNodeTag.NodeScan.KeepRunning)
                    {
                        return treeViewNodeTag.NodeScan.IsAlive;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the instrument name with a VNA prefix, or an empty string for no selection, a
        /// non-scan node, or a scan with no instrument.
        /// </summary>
        public string SelectedScanInstrumentName()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            if (selectednode != null)
            {
                TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    if (treeViewNodeTag.NodeScan.Instrument != null)
                    {
                        return "VNA: " + treeViewNodeTag.NodeScan.Instrument.Name;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Read-only scans count too; this form marks golden copies and aggregate inputs ReadOnly,
        /// so callers treat them like aggregate nodes.
        /// </summary>
        public bool AggregateScanSelected()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            if (selectednode != null)
            {
                TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    return treeViewNodeTag.NodeScan.NodeType() == EMNodeType.AggregateScan || treeViewNodeTag.NodeScan.ReadOnly;
                }
            }
            return false;

        }

        /// <summary>
        /// Async void: it returns to its caller at the await, so the caller cannot wait for the
        /// load. The file is parsed off the UI thread while the progress form shows, and the tree
        /// is then built back on the UI thread. On failure the hosting tab page is removed and the
        /// form closed.
        /// </summary>
        public async void LoadProject(string fileName)
        {
            // Reset first so that a failure in any step leaves it false.
            _loadedOk = false;

            _loadingProgressForm.Text = "Loading data from " + fileName;
            // The progress form is placed at the parent's top-left corner, so this form must
            // already have a parent.
            _loadingProgressForm.Top = Parent.Top;
            _loadingProgressForm.Left = Parent.Left;
            // Shown before the load starts and kept topmost while it runs.
            _loadingProgressForm.Show();
            _loadingProgressForm.TopMost = true;

            try
            {
                // LoadFromFile runs on a thread-pool thread, so the parsing, the progress events
                // and any failure message box all happen off the UI thread.
                await Task.Run(() => LoadFromFile(fileName));

                if (_loadedOk)
                {
                    // When LoadProject is called from the UI thread, the await resumes on the
                    // Windows Forms synchronization context, so this step, which builds the tree
                    // and sets titles, runs on the UI thread.
                    _loadedOk = LoadProjectData(fileName);
                }

                if (_loadedOk)
                {
                    // Shown first: Mono's list view keeps its row selection only once its handle
                    // exists, so selecting earlier leaves every added row selected.
                    Show();
                    SelecteFirstScan();
                }
                else
                {
                    // The tab created for this form is taken out of its TabControl before Close,
                    // so a failed load leaves no empty tab behind.
                    TabControl parent = TabPageObject.Parent as TabControl;
                    if (parent != null)
                    {
                        parent.TabPages.Remove(TabPageObject);
                    }
                    Close();
                }
            }
            finally
            {
                // Runs whether the load succeeded, failed or threw.
                _loadingProgressForm.Hide();
            }
        }


        /// <summary>
        /// Builds a fresh EMProject with this form's current units, filter index and transformation
        /// type, subscribes the progress form, then loads. A false result shows a message, clears
        /// _emProject and leaves _loadedOk false, which makes LoadProject close the form.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            _emProject = new EMProject("", EMNodeType.Project, _displayUnits, _amplitudeFFTFilterFreq, _farFieldTransformationType);
            // The progress form receives loading updates as the file is read.
            _emProject.LoadingUpdateEvent += _loadingProgressForm.OnLoadingUpdateEvent;
            bool ok = _emProject.LoadFromFile(fileName);
            if (!ok)
            {
                MessageBox.Show("Error or Cancelled loading project", "Project loading", MessageBoxButtons.OK, MessageBoxIcon.Information);
                _emProject = null;
                _loadedOk = false;
            }
            else
            {
                _loadedOk = true;
            }
        }

        /// <summary>
        /// Titles the form and tab from the file name, then rebuilds the tree from _emProject: a
        /// root node, one child per scan, and below each scan its two aggregate inputs and its
        /// golden scan when present. It always returns true.
        /// </summary>
        public bool LoadProjectData(string fileName)
        {
            // Title and tab show the bare file name, without its folder.
            Text = Path.GetFileName(fileName);
            TabPageObject.Text = Text;

            // Clearing first drops any nodes made by the constructor, so the tree reflects only
            // the loaded project.
            Project_treeView.Nodes.Clear();


            // The root's Tag is the EMProject, which is how the other methods recognise the
            // project node.
            TreeNode projectNode = Project_treeView.Nodes.Add(_emProject.ProjectName);
            projectNode.ImageIndex = (int)_emProject.ProjectType;
            projectNode.SelectedImageIndex = projectNode.ImageIndex;
            projectNode.Tag = _emProject;
            foreach (Scan scan in _emProject.Scans)
            {
                // Each loaded scan takes the form's transformation type, display units and filter
                // index before its node is made.
                scan.FarFieldTransformationType = _farFieldTransformationType;
                scan.DisplayUnits = _displayUnits;
                scan.AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq;

                TreeNode scanNode = projectNode.Nodes.Add(scan.Name);
                scanNode.ImageIndex = ImageIndex(scan.TypeOfScan);
                scanNode.SelectedImageIndex = scanNode.ImageIndex;
                // Each scan node's Tag wraps the scan and its node; the view is created later.
                scanNode.Tag = new TreeViewNodeTag(scan, scanNode);

                // Inputs are shown only when both are present, and the aggregate's results are
                // then recomputed by Aggregate, as PasteScan does when the second input arrives.
                if (scan.AggregateScan1 != null && scan.AggregateScan2 != null)
                {
                    TreeNode nodeAgg = scanNode.Nodes.Add(scan.AggregateScan1.Name);
                    nodeAgg.ImageIndex = ImageIndex(scan.AggregateScan1.TypeOfScan);
                    nodeAgg.SelectedImageIndex = nodeAgg.ImageIndex;
                    nodeAgg.Tag = new TreeViewNodeTag(scan.AggregateScan1, nodeAgg);

                    TreeNode nodeAgg2 = scanNode.Nodes.Add(scan.AggregateScan2.Name);
                    nodeAgg2.ImageIndex = ImageIndex(scan.AggregateScan2.TypeOfScan);
                    nodeAgg2.SelectedImageIndex = nodeAgg2.ImageIndex;
                    nodeAgg2.Tag = new TreeViewNodeTag(scan.AggregateScan2, nodeAgg2);


                    scan.Aggregate();
                }

                // A golden reference scan is shown as a child of the scan that owns it.
                if (scan.GoldenScan != null)
                {
                    TreeNode nodeGoldenScan = scanNode.Nodes.Add(scan.GoldenScan.Name);
                    nodeGoldenScan.ImageIndex = ImageIndex(scan.GoldenScan.TypeOfScan);
                    nodeGoldenScan.SelectedImageIndex = nodeGoldenScan.ImageIndex;
                    nodeGoldenScan.Tag = new TreeViewNodeTag(scan.GoldenScan, nodeGoldenScan);
                }
            }
            // Only the root is expanded; scan children stay collapsed.
            projectNode.Expand();
            return true;

        }

        /// <summary>
        /// Selecting the first scan raises AfterSelect, which fills the list and charts for it; an
        /// empty project selects nothing.
        /// </summary>
        public void SelecteFirstScan()
        {
            if (Project_treeView.Nodes.Count > 0 && Project_treeView.Nodes[0].Nodes.Count > 0)
            {
                Project_treeView.SelectedNode = Project_treeView.Nodes[0].Nodes[0];
            }

        }

        /// <summary>
        /// Asks for a file when the project's file name is empty or newName is set; cancelling the
        /// dialog leaves Modified unchanged, which ProjectForm_FormClosing uses to keep the form
        /// open. Otherwise it saves to the existing file. Both paths retitle the form and tab from
        /// the file name and clear Modified.
        /// </summary>
        public void SaveProject(bool newName = false)
        {
            // The single bar evaluates both operands; either condition alone opens the dialog.
            if (_emProject.ProjectFileName == "" | newName)
            {
                var dlg = new SaveFileDialog
                {
                    Title = "Save RF Project",
                    Filter = "ERF Files(*.erf)|*.erf|All(*.*)|*",
                    FileName = _emProject.ProjectName + ".erf"
                };

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    _emProject.Save(dlg.FileName);

                    // The root label is re-read from ProjectName after saving.
                    Project_treeView.Nodes[0].Text = _emProject.ProjectName;
                    Text = Path.GetFileName(dlg.FileName);
                    TabPageObject.Text = Text;
                    Modified = false;
                }
            }
            else
            {
                // Saves to the project's current file without asking.
                _emProject.Save();
                Text = Path.GetFileName(_emProject.ProjectFileName);
                TabPageObject.Text = Text;
                Modified = false;
            }
        }

        public void SaveProjectAs()
        {
            SaveProject(true);
        }

        /// <summary>
        /// Acts only when the selected node is a project root of type Project. Fixed, sweep and S11
        /// scans are defined through RFPropertiesForm and created by the project with the dialog's
        /// values; an aggregate is created with fixed names and no settings, its inputs arriving
        /// later by paste. A new scan is added under the root and selected.
        /// </summary>
        public void AddScan(EMNodeType type)
        {
            EMProject project = Project_treeView.SelectedNode.Tag as EMProject;
            if (project != null && project.ProjectType == EMNodeType.Project)
            {
                switch (type)
                {
                    case EMNodeType.SweepFrequency:
                    case EMNodeType.FixedFrequency:
                    case EMNodeType.S11:
                        // The dialog is owned by this form and shown modally.
                        RFPropertiesForm form = new RFPropertiesForm(type);
                        form.Owner = this;
                        form.ShowDialog();
                        if (form.DialogResult == DialogResult.OK)
                        {
                            string scanName = form.ScanName;
                            string scanDescription = form.ScanDescription;
                            // The parameter set is named after the scan.
                            ParametersDictionary parameters = new ParametersDictionary(scanName);
                            Instrument instrument = null;
                            Instrument powerMeter = null;
                            Daq daq = null;
                            Scanner.ScannerType scannerType = Scanner.ScannerType.None;

                            // GetValues fills these locals through ref, and the scan is built from
                            // whatever it returns.
                            form.GetValues(ref parameters, ref instrument, ref powerMeter, ref daq,ref scannerType);
                            Scan scan = project.AddNewScan(type, scanName, scanDescription, parameters, instrument, powerMeter, daq, scannerType);
                            // A null scan means the project did not create it; nothing is added
                            // and Modified stays as it was.
                            if (scan == null)
                            {
                                MessageBox.Show("Error creating new scan object", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // New scans take the form's current transformation type, units and
                            // filter index, as loaded scans do.
                            scan.FarFieldTransformationType = _farFieldTransformationType;
                            scan.DisplayUnits = _displayUnits;
                            scan.AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq;
                            AddScanToTreeView(scan);
                            Modified = true;
                        }
                        break;
                    case EMNodeType.AggregateScan:
                        {
                            // An aggregate is named Aggregate and has no parameters, instruments,
                            // DAQ or scanner.
                            Scan scan = project.AddNewScan(type, "Aggregate", "Aggregate", null, null, null, null, Scanner.ScannerType.None);
                            if (scan == null)
                            {
                                MessageBox.Show("Error creating new scan object", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // ReadOnly makes AggregateScanSelected true for it and withholds the
                            // row menu in ListView_contextMenuStrip_Opening.
                            scan.ReadOnly = true;
                            AddScanToTreeView(scan);
                            Modified = true;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Thin public entry points for the main window's menus, forwarding to the private methods
        /// below.
        /// </summary>
        public void Paste()
        {
            PasteScan();
        }

        public void Add()
        {
            AddWithCopiedSettings();
        }

        /// <summary>
        /// Exports whatever the selected node holds: its scan, the project, or nothing for other
        /// tags.
        /// </summary>
        public void Export(bool csv)
        {
            object obj;
            obj = Project_treeView.SelectedNode.Tag;
            ExportTo(obj, csv);
        }

        public void Report()
        {
            ReportProject();
        }

        /// <summary>
        /// Opens the settings dialog for the selected scan, filled with its current name,
        /// description, parameters, instruments, DAQ and scanner type, and on OK writes them back.
        /// The scan's view is created if needed and refreshed, and Modified is set. Non-scan nodes
        /// do nothing.
        /// </summary>
        public void EditSetting()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                // Golden scans have no dialog type of their own and map to None, like any other
                // unlisted type.
                EMNodeType emnodeType = treeViewNodeTag.NodeScan.TypeOfScan switch
                {
                    Scan.ScanType.SweepFrequency => EMNodeType.SweepFrequency,
                    Scan.ScanType.FixedFrequency => EMNodeType.FixedFrequency,
                    Scan.ScanType.S11 => EMNodeType.S11,
                    _ => EMNodeType.None
                };

                RFPropertiesForm form = new RFPropertiesForm(emnodeType);
                form.Owner = this;

                form.ScanName = treeViewNodeTag.NodeScan.Name;
                form.ScanDescription = treeViewNodeTag.NodeScan.Description;
                form.SetValues(treeViewNodeTag.NodeScan.Parameters, treeViewNodeTag.NodeScan.Instrument, treeViewNodeTag.NodeScan.PowerMeter, treeViewNodeTag.NodeScan.Daq, treeViewNodeTag.NodeScan.ScannerType);

                form.ShowDialog();
                if (form.DialogResult == DialogResult.OK)
                {
                    // Name and description are written straight to the scan, and the node label
                    // follows the new name.
                    treeViewNodeTag.NodeScan.Name = form.ScanName;
                    treeViewNodeTag.NodeScan.Description = form.ScanDescription;

                    // The dialog's values go into a new dictionary named after the scan, which is
                    // then merged into the scan's existing parameters.
                    ParametersDictionary parameters = new ParametersDictionary(treeViewNodeTag.NodeScan.Name);
                    Instrument instrument = null;
                    Instrument powerMeter = null;
                    Daq daq = null;
                    Scanner.ScannerType scannerType = Scanner.ScannerType.None;
                    form.GetValues(ref parameters, ref instrument, ref powerMeter, ref daq, ref scannerType);
                    treeViewNodeTag.NodeScan.Parameters.Merge(parameters);
                    treeViewNodeTag.NodeScan.Instrument = instrument;
                    treeViewNodeTag.NodeScan.PowerMeter = powerMeter;
                    // As for a new scan, a DAQ set after the scanner type gives its board's type.
                    treeViewNodeTag.NodeScan.ScannerType = scannerType;
                    treeViewNodeTag.NodeScan.Daq = daq;
                    selectednode.Text = treeViewNodeTag.NodeScan.Name;

                    // Views exist here only for the RF types and S11; sweep, fixed and golden
                    // scans share RFScanForm.
                    switch (treeViewNodeTag.NodeScan.TypeOfScan)
                    {
                        case Scan.ScanType.SweepFrequency:
                        case Scan.ScanType.FixedFrequency:
                        case Scan.ScanType.Golden:

                            // A view is built once per node as a non-top-level child of the client
                            // panel, 5 pixels shorter than the panel, and hooked to
                            // OnInstrumentUpdateEvent.
                            if (treeViewNodeTag.NodeForm == null)
                            {
                                treeViewNodeTag.NodeForm = new RFScanForm(treeViewNodeTag)
                                {
                                    DisplayUnits = _displayUnits,
                                    TopLevel = false,
                                    Parent = ProjectFormClient_panel,
                                    FarFieldTransformationType = _farFieldTransformationType,
                                };
                                ((RFScanForm)treeViewNodeTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                                treeViewNodeTag.NodeForm.Top = 0;
                                treeViewNodeTag.NodeForm.Left = 0;
                                treeViewNodeTag.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                                treeViewNodeTag.NodeForm.Width = ProjectFormClient_panel.Width;
                                treeViewNodeTag.NodeForm.WindowState = FormWindowState.Maximized;
                            }

                            // Only the key's presence matters; when the dialog returns it, every
                            // result of the scan is given the new parameters.
                            if (parameters.TryGetValue("PRADApplyToDataList", out var par))
                            {
                                bool ok = true;
                                // Stops at the first result that rejects the update, and then the
                                // list is not rebuilt.
                                foreach (ScanResults res in treeViewNodeTag.NodeScan.ScanResults)
                                {
                                    if (!res.RFScanValues.ScanResults.UpdateParameters(parameters))
                                    {
                                        ok = false;
                                        break;
                                    }
                                }
                                if (ok)
                                {
                                    // Clearing and then setting the node raises AfterSelect even
                                    // when that node was already selected, so the list and charts
                                    // are rebuilt from the updated results. This form uses the
                                    // same pattern wherever it needs a rebuild.
                                    Project_treeView.SelectedNode = null;
                                    Project_treeView.SelectedNode = selectednode;
                                }
                            }

                            RFScanForm rfscanview = (RFScanForm)treeViewNodeTag.NodeForm;
                            rfscanview.Text = treeViewNodeTag.NodeScan.Name;
                            // The view takes the new name as its title and re-reads the scan's
                            // properties.
                            rfscanview.UpdateProperties();
                            break;
                        case Scan.ScanType.S11:
                            if (treeViewNodeTag.NodeForm == null)
                            {
                                treeViewNodeTag.NodeForm = new S11ScanForm(treeViewNodeTag)
                                {
                                    TopLevel = false,
                                    Parent = ProjectFormClient_panel,
                                };
                                ((S11ScanForm)treeViewNodeTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                                treeViewNodeTag.NodeForm.Top = 0;
                                treeViewNodeTag.NodeForm.Left = 0;
                                treeViewNodeTag.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                                treeViewNodeTag.NodeForm.Width = ProjectFormClient_panel.Width;
                                treeViewNodeTag.NodeForm.WindowState = FormWindowState.Maximized;
                            }
                            S11ScanForm s11scanview = (S11ScanForm)treeViewNodeTag.NodeForm;
                            s11scanview.Text = treeViewNodeTag.NodeScan.Name;
                            s11scanview.UpdateProperties();
                            break;
                    }

                    // Shown on top of any other scan view in the client panel.
                    treeViewNodeTag.NodeForm.BringToFront();
                    treeViewNodeTag.NodeForm.Show();
                    Modified = true;
                }
            }
        }

        public void CopyScan()
        {
            CopySelectedScan();
        }

        /// <summary>
        /// Two cases: a scan directly under a project root, and a golden child of a scan. Both ask
        /// for confirmation first; other children, such as aggregate inputs, are not deleted.
        /// </summary>
        public void DeleteScan()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                // A scan directly under the root has the EMProject as its parent's Tag.
                EMProject project = selectednode.Parent.Tag as EMProject;
                if (project != null)
                {
                    if (project.ProjectType == EMNodeType.Project)
                    {
                        // The confirmation names the scan; No leaves everything unchanged.
                        if (MessageBox.Show("Delete scan " + treeViewNodeTag.NodeScan.Name + "?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // The node is removed only after the project reports success;
                            // otherwise an error is shown and the tree is left as it was.
                            if (project.DeleteScan(treeViewNodeTag.NodeScan))
                            {
                                selectednode.Remove();
                                // After removal the first remaining scan is selected, or the root
                                // when none remain, which rebuilds the list through AfterSelect.
                                if (Project_treeView.Nodes[0].Nodes.Count > 0)
                                {
                                    Project_treeView.SelectedNode = Project_treeView.Nodes[0].Nodes[0];
                                }
                                else
                                {
                                    Project_treeView.SelectedNode = Project_treeView.Nodes[0];
                                }
                                // The deleted scan's view, if one was made, is closed after its
                                // node is gone.
                                treeViewNodeTag.NodeForm?.Close();
                                Modified = true;
                            }
                            else
                            {
                                MessageBox.Show("Error Deleting Scan " + treeViewNodeTag.NodeScan.Name + "?", "Error");
                            }
                        }
                    }
                }
                else
                {
                    // A child of a scan node, such as a golden reference, has a TreeViewNodeTag on
                    // its parent.
                    TreeViewNodeTag parentTreeViewNodeTag = selectednode.Parent.Tag as TreeViewNodeTag;
                    if (parentTreeViewNodeTag != null)
                    {
                        Scan parentScan = parentTreeViewNodeTag.NodeScan;
                        if (parentScan != null)
                        {
                            Scan scan = treeViewNodeTag.NodeScan;
                            // Only children whose scan is Golden are deleted here.
                            if (scan != null && scan.Golden)
                            {
                                if (MessageBox.Show("Delete scan " + scan.Name + "?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    TreeNode parentNode = selectednode.Parent;
                                    // Clearing GoldenScan detaches the copy from the parent scan.
                                    // Nodes.Clear then removes every child node of the parent, and
                                    // PasteScan and MarkAsGoldenSample each leave the golden node
                                    // as the only child of a non-aggregate scan.
                                    parentScan.GoldenScan = null;
                                    treeViewNodeTag.NodeForm?.Close();
                                    parentNode.Nodes.Clear();
                                    Modified = true;
                                    // The parent is reselected through null so its list is
                                    // rebuilt.
                                    Project_treeView.SelectedNode = null;
                                    Project_treeView.SelectedNode = parentNode;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the whole tree and calls DebugUpdateAllViews on every RFScanForm that exists;
        /// nodes without a view are skipped.
        /// </summary>
        public void DebugUpdateAllViews()
        {
            DebugUpdateAllViews(Project_treeView.Nodes);
        }

        /// <summary>
        /// The recursion reaches aggregate inputs and golden children as well as top-level scans.
        /// </summary>
        private void DebugUpdateAllViews(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                TreeViewNodeTag treeViewNodeTag = node.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    RFScanForm rfScanForm = treeViewNodeTag.NodeForm as RFScanForm;
                    if (rfScanForm != null)
                    {
                        rfScanForm.DebugUpdateAllViews();
                    }
                }
                DebugUpdateAllViews(node.Nodes);
            }
        }


        /// <summary>
        /// Assigning the same value does nothing; a change is pushed into every existing RFScanForm
        /// whose units differ.
        /// </summary>
        public Shared.Utils.DisplayUnits.Units DisplayUnits
        {
            get
            {
                return _displayUnits;
            }
            set
            {
                if (_displayUnits != value)
                {
                    _displayUnits = value;
                    SetDisplayUnits();
                }
            }
        }

        public void SetDisplayUnits()
        {
            SetDisplayUnits(Project_treeView.Nodes);
        }

        /// <summary>
        /// Only existing views are updated here; views not yet created take the units from their
        /// initialisers, and scans get them when loaded or added.
        /// </summary>
        private void SetDisplayUnits(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                TreeViewNodeTag treeViewNodeTag = node.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    RFScanForm rfScanForm = treeViewNodeTag.NodeForm as RFScanForm;
                    if (rfScanForm != null && rfScanForm.DisplayUnits != _displayUnits)
                    {
                        rfScanForm.DisplayUnits = _displayUnits;
                    }
                }
                SetDisplayUnits(node.Nodes);
            }
        }

        /// <summary>
        /// Same pattern as DisplayUnits: a changed index is pushed into every existing RFScanForm
        /// whose value differs.
        /// </summary>
        public int AmplitudeFFTFilterFreq
        {
            get
            {
                return _amplitudeFFTFilterFreq;
            }
            set
            {
                if (_amplitudeFFTFilterFreq != value)
                {
                    _amplitudeFFTFilterFreq = value;
                    SetAmplitudeFFTFilterFreq();
                }
            }
        }

        public void SetAmplitudeFFTFilterFreq()
        {
            SetAmplitudeFFTFilterFreq(Project_treeView.Nodes);
        }

        private void SetAmplitudeFFTFilterFreq(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                TreeViewNodeTag treeViewNodeTag = node.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    RFScanForm rfScanForm = treeViewNodeTag.NodeForm as RFScanForm;
                    if (rfScanForm != null && rfScanForm.AmplitudeFFTFilterFreq != _amplitudeFFTFilterFreq)
                    {
                        rfScanForm.AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq;
                    }
                }
                SetAmplitudeFFTFilterFreq(node.Nodes);
            }
        }

        /// <summary>
        /// Applies only to an RFScanForm of the selected node; S11 views, nodes without a view and
        /// non-scan nodes are ignored. The selected node must be set.
        /// </summary>
        public void SetViewDisplayMode(RFScanForm.DisplayMode diaplayMode)
        {
            TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                RFScanForm form = treeViewNodeTag.NodeForm as RFScanForm;
                if (form != null)
                {
                    form.RFDisplayMode = diaplayMode;
                }
            }

        }

        /// <summary>
        /// False unless the selected node has an RFScanForm, which then answers.
        /// </summary>
        public bool HasResults()
        {
            TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                RFScanForm form = treeViewNodeTag.NodeForm as RFScanForm;
                if (form != null)
                {
                    return form.HasResults;
                }
            }
            return false;
        }

        /// <summary>
        /// Null when the selected node has no RFScanForm, which callers can tell apart from any
        /// display mode.
        /// </summary>
        public RFScanForm.DisplayMode? GetViewDisplayMode()
        {
            TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                RFScanForm form = treeViewNodeTag.NodeForm as RFScanForm;
                if (form != null)
                {
                    return form.RFDisplayMode;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores the type and starts a refresh without forcing; views whose type already matches
        /// are skipped by BuildResultsList.
        /// </summary>
        public void SetFarFieldTransformationType(Shared.FarField.FarField.TransformationType value)
        {
            _farFieldTransformationType = value;
            FarFieldTransformationRefreshAll(false);
        }

        public Shared.FarField.FarField.TransformationType GetFarFieldTransformationType()
        {
            return _farFieldTransformationType;
        }

        /// <summary>
        /// Pushes the transformation type into every scan, and into every RFScanForm that differs,
        /// or into all of them when forceRefresh is set. For the selected node only, each list row
        /// is greyed, tagged for update, hooked to results events and queued in _scanResultsList.
        /// </summary>
        private void BuildResultsList(TreeNodeCollection nodes, bool forceRefresh)
        {
            foreach (TreeNode node in nodes)
            {
                TreeViewNodeTag treeViewNodeTag = node.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    RFScanForm rfScanForm = treeViewNodeTag.NodeForm as RFScanForm;
                    if (treeViewNodeTag.NodeScan != null)
                    {
                        // Every scan node takes the type, whether or not its view has been
                        // created.
                        treeViewNodeTag.NodeScan.FarFieldTransformationType = _farFieldTransformationType;
                    }
                    // The bar binds tighter than the double ampersand, so this reads: a view
                    // exists, and its type differs or forceRefresh is set.
                    if (rfScanForm != null && rfScanForm.FarFieldTransformationType != _farFieldTransformationType | forceRefresh)
                    {
                        rfScanForm.FarFieldTransformationType = _farFieldTransformationType;
                        // The list always shows the selected node's results, so only that node
                        // queues rows.
                        if (node.IsSelected)
                        {
                            // Every row in the list is queued, not only those whose values
                            // changed.
                            foreach (ListViewItem item in ScansResults_listView.Items)
                            {
                                ListViewNodeTag listViewtag = (ListViewNodeTag)item.Tag;
                                // Grey marks a pending row; the UpdatedFarFieldResult event turns
                                // it white again.
                                item.BackColor = Color.LightGray;
                                listViewtag.NeedUpdate = true;
                                // The results' Tag points back to the row so OnResultsUpdateEvent
                                // can find it.
                                listViewtag.Results.RFScanValues.ScanResults.Tag = item;
                                listViewtag.Results.RFScanValues.ScanResults.RegisterResultsUpdateEvent(OnResultsUpdateEvent);
                                _scanResultsList.Add(listViewtag.Results);
                            }
                        }
                    }
                }
                // The recursion covers aggregate inputs and golden children.
                BuildResultsList(node.Nodes, forceRefresh);
            }
        }

        /// <summary>
        /// Update all the listview far field valiues in all nodes in the project treeview
        /// and refresh the subviews if necessary
        /// </summary>

        public void FarFieldTransformationRefreshAll(bool forceRefreshNearAndFar)
        {
            // Entries from an earlier pass are dropped before the new one.
            _scanResultsList.Clear();
            if (ScansResults_listView.Items.Count > 0 && ScansResults_listView.SelectedIndices.Count > 0)
            {
                // Remembers the first selected row, reselected once every queued refresh has
                // finished.
                _selectedIndex = ScansResults_listView.SelectedIndices[0];
            }
            // Starts at the top-level nodes; the root's EMProject tag is skipped and its children
            // are walked.
            BuildResultsList(Project_treeView.Nodes, forceRefreshNearAndFar);
            // Only results whose refresh started stay queued; completion reselects in the event routine
            _scanResultsList.RemoveAll(results => !results.RFScanValues.ScanResults.RefreshFarField(forceRefreshNearAndFar));

            // A non-empty queue makes FarFieldTransformationInProgress disable the
            // dependent menu items.
            MainForm.UpdateMainMenuItemsState(); // Disable all until the results are all ready again


            // Repaints now so the grey rows show at once.
            ScansResults_listView.Refresh();
        }

        /// <summary>
        /// True while a run started from this form is considered running, or while the selected
        /// scan reports itself alive.
        /// </summary>
        public bool ScanIsRunning => (_scanIsRunning || SelectedScanIsRunning());


        /// <summary>
        /// Creates the selected scan's view if it has none, an S11ScanForm for S11 scans and an
        /// RFScanForm otherwise, then runs it once. The run call's result becomes _scanIsRunning
        /// and Modified is set. Non-scan nodes do nothing.
        /// </summary>
        public void RunSelectedScan()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                // An existing view is reused as it is, without moving or resizing it.
                if (treeViewNodeTag.NodeForm == null)
                {
                    if (treeViewNodeTag.NodeScan != null)
                    {
                        if (treeViewNodeTag.NodeScan.TypeOfScan == Scan.ScanType.S11)
                        {
                            // Views built here fill the client panel and are hooked to
                            // OnInstrumentUpdateEvent, as in the other creation paths.
                            treeViewNodeTag.NodeForm = new S11ScanForm(treeViewNodeTag)
                            {
                                TopLevel = false,
                                Parent = ProjectFormClient_panel,

                            };
                            ((S11ScanForm)treeViewNodeTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                            treeViewNodeTag.NodeForm.Top = 0;
                            treeViewNodeTag.NodeForm.Left = 0;
                            treeViewNodeTag.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                            treeViewNodeTag.NodeForm.Width = ProjectFormClient_panel.Width;
                            treeViewNodeTag.NodeForm.WindowState = FormWindowState.Maximized;
                        }
                        else
                        {
                            treeViewNodeTag.NodeForm = new RFScanForm(treeViewNodeTag)
                            {
                                DisplayUnits = _displayUnits,
                                TopLevel = false,
                                Parent = ProjectFormClient_panel,
                                FarFieldTransformationType = _farFieldTransformationType,
                            };
                            ((RFScanForm)treeViewNodeTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                            treeViewNodeTag.NodeForm.Top = 0;
                            treeViewNodeTag.NodeForm.Left = 0;
                            treeViewNodeTag.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                            treeViewNodeTag.NodeForm.Width = ProjectFormClient_panel.Width;
                            treeViewNodeTag.NodeForm.WindowState = FormWindowState.Maximized;
                        }
                        // The new view is brought forward and shown before the run starts.
                        treeViewNodeTag.NodeForm.BringToFront();
                        treeViewNodeTag.NodeForm.Show();
                    }

                }

                RFScanForm rfscanview = treeViewNodeTag.NodeForm as RFScanForm;
                if (rfscanview != null)
                {
                    // The result stays in _scanIsRunning until StopSelectedScan or a ScanCompleted
                    // event clears it.
                    _scanIsRunning = rfscanview.RunOnce();
                    Modified = true;
                }
                else
                {
                    S11ScanForm s11scanview = treeViewNodeTag.NodeForm as S11ScanForm;
                    if (s11scanview != null)
                    {
                        // S11 views run through Run with false, where RF views use RunOnce.
                        _scanIsRunning = s11scanview.Run(false);
                        Modified = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same view creation as RunSelectedScan, then starts a continuous run through the view's
        /// RunContinuously.
        /// </summary>
        public void RunSelectedScanContinuously()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                if (treeViewNodeTag.NodeForm == null)
                {
                    if (treeViewNodeTag.NodeScan != null)
                    {
                        if (treeViewNodeTag.NodeScan.TypeOfScan == Scan.ScanType.S11)
                        {
                            treeViewNodeTag.NodeForm = new S11ScanForm(treeViewNodeTag)
                            {
                                TopLevel = false,
                                Parent = ProjectFormClient_panel,

                            };
                            ((S11ScanForm)treeViewNodeTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                            treeViewNodeTag.NodeForm.Top = 0;
                            treeViewNodeTag.NodeForm.Left = 0;
                            treeViewNodeTag.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                            treeViewNodeTag.NodeForm.Width = ProjectFormClient_panel.Width;
                            treeViewNodeTag.NodeForm.WindowState = FormWindowState.Maximized;
                        }
                        else
                        {
                            treeViewNodeTag.NodeForm = new RFScanForm(treeViewNodeTag)
                            {
                                DisplayUnits = _displayUnits,
                                TopLevel = false,
                                Parent = ProjectFormClient_panel,
                                FarFieldTransformationType = _farFieldTransformationType,
                            };
                            ((RFScanForm)treeViewNodeTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                            treeViewNodeTag.NodeForm.Top = 0;
                            treeViewNodeTag.NodeForm.Left = 0;
                            treeViewNodeTag.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                            treeViewNodeTag.NodeForm.Width = ProjectFormClient_panel.Width;
                            treeViewNodeTag.NodeForm.WindowState = FormWindowState.Maximized;
                        }
                        treeViewNodeTag.NodeForm.BringToFront();
                        treeViewNodeTag.NodeForm.Show();
                    }
                }

                RFScanForm rfscanview = treeViewNodeTag.NodeForm as RFScanForm;
                if (rfscanview != null)
                {
                    _scanIsRunning = rfscanview.RunContinuously();
                    Modified = true;
                }
                else
                {
                    S11ScanForm s11scanview = treeViewNodeTag.NodeForm as S11ScanForm;
                    if (s11scanview != null)
                    {
                        _scanIsRunning = s11scanview.RunContinuously();
                        Modified = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the selected scan's view if it has one; the running flag is cleared in every case,
        /// even when no view exists or the node is not a scan.
        /// </summary>
        public void StopSelectedScan()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                RFScanForm rfscanview = treeViewNodeTag.NodeForm as RFScanForm;
                if (rfscanview != null)
                {
                    rfscanview.Stop();
                }
                else
                {
                    S11ScanForm s11scanview = treeViewNodeTag.NodeForm as S11ScanForm;
                    if (s11scanview != null)
                    {
                        s11scanview.Stop();
                    }
                }
            }

            _scanIsRunning = false; //force stopped
        }

        /// <summary>
        /// Places the selected scan on ScanClipboard under a wait cursor; nothing happens for
        /// non-scan nodes.
        /// </summary>
        private void CopySelectedScan()
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                using (new WaitCursor())
                {
                    ScanClipboard.Set(treeViewNodeTag.NodeScan);
                }
            }

        }

        /// <summary>
        /// Adds a child under the selected node: under the project root, or under a scan when the
        /// new or parent scan is golden or the new scan is read-only (an aggregate input). It builds
        /// the view for the node type and selects the node. Other combinations add nothing.
        /// </summary>
        private void AddScanToTreeView(Scan scan)
        {
            // The selected node becomes the parent, so callers select the project root or the
            // target scan first.
            TreeNode node = Project_treeView.SelectedNode;
            bool selectedNodeIsProject = (node.Tag is EMProject);
            // Set when the parent node holds a golden scan.
            bool selectedScanGolden = false;
            TreeViewNodeTag parentTreeViewNodeTag = node.Tag as TreeViewNodeTag;
            if (parentTreeViewNodeTag != null)
            {
                selectedScanGolden = parentTreeViewNodeTag.NodeScan.TypeOfScan == Scan.ScanType.Golden;
            }
            // The bar here is a plain logical or; any one of the four conditions admits the scan.
            if ((selectedScanGolden || scan.Golden || scan.ReadOnly) | selectedNodeIsProject)
            {
                EMNodeType treeNodeType = scan.NodeType();
                // Scans of any other node type are not added.
                if (treeNodeType == EMNodeType.FixedFrequency || treeNodeType == EMNodeType.SweepFrequency 
                    || treeNodeType == EMNodeType.S11 || treeNodeType == EMNodeType.AggregateScan)
                {
                    // The child is added under the selected node with the scan's name and the
                    // image for its node type.
                    TreeNode childNode = node.Nodes.Add(scan.Name);
                    childNode.ImageIndex = ImageIndex(treeNodeType);
                    childNode.SelectedImageIndex = childNode.ImageIndex;
                    childNode.Text = scan.Name;
                    // This first selection runs AfterSelect before the child has a Tag, so it
                    // clears the list and zeroes every column width; the columns are rebuilt on
                    // the next line and the list is refilled by the reselection below.
                    Project_treeView.SelectedNode = childNode;

                    ListViewColumnsByScan(scan.TypeOfScan);

                    switch (treeNodeType)
                    {
                        case EMNodeType.SweepFrequency:
                        case EMNodeType.FixedFrequency:
                        {
                            // The node's Tag is set before the view is built, because the view is
                            // constructed from that tag.
                            TreeViewNodeTag explorerTag = new TreeViewNodeTag(null, scan, childNode);
                            childNode.Tag = explorerTag;
                            explorerTag.NodeForm = new RFScanForm(explorerTag)
                            {
                                DisplayUnits = _displayUnits,
                                TopLevel = false,
                                Parent = ProjectFormClient_panel,
                                FarFieldTransformationType = _farFieldTransformationType,
                            };
                            ((RFScanForm)explorerTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                            (explorerTag.NodeForm as RFScanForm).UpdateProperties();
                            // The view has read its properties and is fitted to the panel's full
                            // size at the origin before being shown.
                            explorerTag.NodeForm.BringToFront();
                            explorerTag.NodeForm.Top = 0;
                            explorerTag.NodeForm.Left = 0;
                            explorerTag.NodeForm.Height = ProjectFormClient_panel.Height;
                            explorerTag.NodeForm.Width = ProjectFormClient_panel.Width;
                            explorerTag.NodeForm.WindowState = FormWindowState.Maximized;
                            explorerTag.NodeForm.Show();
                            // Selecting the parent and then the child forces AfterSelect now that
                            // the tag and view exist, which fills the list and brings the view
                            // forward.
                            Project_treeView.SelectedNode = node;
                            Project_treeView.SelectedNode = childNode;
                            return;
                        }
                        case EMNodeType.AggregateScan:
                        {
                            TreeViewNodeTag explorerTag = new TreeViewNodeTag(null, scan, childNode);
                            childNode.Tag = explorerTag;
                            // An aggregate gets no view until both inputs have been pasted;
                            // PasteScan then creates its RFScanForm.
                            explorerTag.NodeForm = null;
                            Project_treeView.SelectedNode = node;
                            Project_treeView.SelectedNode = childNode;
                            return;
                        }
                        case EMNodeType.S11:
                        {
                            TreeViewNodeTag explorerTag = new TreeViewNodeTag(null, scan, childNode);
                            childNode.Tag = explorerTag;

                            // An S11 scan gets an S11ScanForm, which takes no units or
                            // transformation type.
                            explorerTag.NodeForm = new S11ScanForm(explorerTag)
                            {
                                TopLevel = false,
                                Parent = ProjectFormClient_panel,
                            };
                            ((S11ScanForm)explorerTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                            (explorerTag.NodeForm as S11ScanForm).UpdateProperties();
                            explorerTag.NodeForm.BringToFront();
                            explorerTag.NodeForm.Top = 0;
                            explorerTag.NodeForm.Left = 0;
                            explorerTag.NodeForm.Height = ProjectFormClient_panel.Height;
                            explorerTag.NodeForm.Width = ProjectFormClient_panel.Width;
                            // The S11 view ends in the Normal state at the panel's size and
                            // origin.
                            explorerTag.NodeForm.WindowState = FormWindowState.Maximized;
                            explorerTag.NodeForm.WindowState = FormWindowState.Normal;
                            explorerTag.NodeForm.Show();
                            Project_treeView.SelectedNode = node;
                            Project_treeView.SelectedNode = childNode;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the clipboard is empty. On the project root the copied scan becomes a
        /// new top-level scan. On a fixed, sweep or S11 scan with no children, a golden copy
        /// becomes its golden reference. On an aggregate with fewer than two inputs, a copy with
        /// results becomes the next input, and the second input triggers Aggregate and the
        /// aggregate's view.
        /// </summary>
        private void PasteScan()
        {
            if (!ScanClipboard.IsEmpty)
            {
                using (new WaitCursor())
                {
                    // Which paste happens depends only on the selected node's tag.
                    TreeNode node = Project_treeView.SelectedNode;
                    EMProject project = node.Tag as EMProject;
                    if (project != null)
                    {
                        Scan scan = new Scan();
                        // Get fills the new scan from the clipboard; a false result adds nothing.
                        if (ScanClipboard.Get(ref scan))
                        {
                            // AddScan takes the scan by ref, so the reference used below is
                            // whatever the project leaves in it.
                            project.AddScan(ref scan);
                            AddScanToTreeView(scan);
                            Modified = true;
                        }
                    }
                    else
                    {
                        TreeViewNodeTag treeViewNodeTag = node.Tag as TreeViewNodeTag;
                        if (treeViewNodeTag != null)
                        {
                            Scan scan = treeViewNodeTag.NodeScan;
                            if (scan != null)
                            {
                                EMNodeType treeNodeType = scan.NodeType();
                                switch (treeNodeType)
                                {
                                    // Node types not listed return without pasting.
                                    default: return;
                                    case EMNodeType.FixedFrequency:
                                    case EMNodeType.SweepFrequency:
                                    case EMNodeType.S11:
                                    {
                                        // One golden reference per scan: a scan that already has a
                                        // child ignores the paste.
                                        if (node.Nodes.Count == 0)
                                        {
                                            Scan copiedScan = new Scan();
                                            // A copy that is not golden is ignored, and the method
                                            // returns either way.
                                            if (ScanClipboard.Get(ref copiedScan) && copiedScan.Golden)
                                            {
                                                // The copy becomes read-only, so the list's row menu
                                                // is withheld for it.
                                                scan.GoldenScan = copiedScan;
                                                scan.GoldenScan.ReadOnly = true;
                                                // The first eight characters are dropped and Golden
                                                // is prepended, so Copy of Run A becomes Golden Run
                                                // A.
                                                scan.GoldenScan.Name = scan.GoldenScan.Name.Remove(0, 8);//Remove Copy off of "Copy of xxx"
                                                scan.GoldenScan.Name = "Golden " + scan.GoldenScan.Name;
                                                AddScanToTreeView(scan.GoldenScan);
                                            }
                                            return;
                                        }
                                        break;
                                    }
                                    case EMNodeType.AggregateScan:
                                    {
                                        // Fewer than two children means an input slot is still
                                        // free.
                                        if (node.Nodes.Count < 2)
                                        {
                                            Scan copiedScan = new Scan();
                                            if (ScanClipboard.Get(ref copiedScan))
                                            {
                                                // Only copies that carry results are accepted as
                                                // inputs.
                                                if (copiedScan.ScanResults.Count > 0)
                                                {
                                                    // The first input also gives the aggregate its
                                                    // parameters, DAQ and scanner type; the second adds
                                                    // only its data.
                                                    if (node.Nodes.Count == 0)
                                                    {
                                                        scan.Parameters.Merge(copiedScan.Parameters);
                                                        scan.Daq = copiedScan.Daq;
                                                        scan.ScannerType = copiedScan.ScannerType;
                                                        scan.AggregateScan1 = new Scan(copiedScan, true);
                                                        scan.AggregateScan1.ReadOnly = true;
                                                        scan.AggregateScan1.Name = scan.AggregateScan1.Name.Remove(0, 8); //Remove Copy off of "Copy of xxx"
                                                        // For example, Copy of Scan 2 becomes Data from Scan
                                                        // 2.
                                                        scan.AggregateScan1.Name = "Data from " + scan.AggregateScan1.Name;
                                                        // The read-only input becomes a child node of the
                                                        // aggregate, which the Nodes.Count checks count.
                                                        AddScanToTreeView(scan.AggregateScan1);
                                                    }
                                                    else
                                                    {
                                                        // The second input fills AggregateScan2 under the
                                                        // same naming.
                                                        scan.AggregateScan2 = new Scan(copiedScan, true);
                                                        scan.AggregateScan2.ReadOnly = true;
                                                        scan.AggregateScan2.Name = scan.AggregateScan2.Name.Remove(0, 8); //Remove Copy off of "Copy of xxx"
                                                        scan.AggregateScan2.Name = "Data from " + scan.AggregateScan2.Name;
                                                        AddScanToTreeView(scan.AggregateScan2);
                                                    }

                                                    Modified = true;
                                                    // Counted after AddScanToTreeView added the input's
                                                    // node, so two here means both inputs are present.
                                                    if (node.Nodes.Count == 2)
                                                    {
                                                        // The aggregate's results are computed before its
                                                        // RFScanForm is built from the tag.
                                                        scan.Aggregate();
                                                        treeViewNodeTag.NodeForm = new RFScanForm(treeViewNodeTag)
                                                        {
                                                            DisplayUnits = _displayUnits,
                                                            TopLevel = false,
                                                            Parent = ProjectFormClient_panel,
                                                            FarFieldTransformationType = _farFieldTransformationType,
                                                        };
                                                        (treeViewNodeTag.NodeForm as RFScanForm).UpdateProperties();
                                                        treeViewNodeTag.NodeForm.BringToFront();
                                                        treeViewNodeTag.NodeForm.Top = 0;
                                                        treeViewNodeTag.NodeForm.Left = 0;
                                                        treeViewNodeTag.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                                                        treeViewNodeTag.NodeForm.Width = ProjectFormClient_panel.Width;
                                                        treeViewNodeTag.NodeForm.WindowState = FormWindowState.Maximized;
                                                        treeViewNodeTag.NodeForm.Show();
                                                        // Reselecting the aggregate through null rebuilds
                                                        // the list from the combined results.
                                                        Project_treeView.SelectedNode = null;
                                                        Project_treeView.SelectedNode = node;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On the project root, adds a new top-level scan from ScanClipboard.Get called with false
        /// as its second argument, where PasteScan uses the one-argument form; other nodes do
        /// nothing.
        /// </summary>
        private void AddWithCopiedSettings()
        {
            using (new WaitCursor())
            {
                EMProject project = Project_treeView.SelectedNode.Tag as EMProject;
                if (project != null)
                {
                    Scan scan = new Scan();
                    if (ScanClipboard.Get(ref scan, false))
                    {
                        // Added to the project first, then to the tree under the root, which
                        // AddScanToTreeView admits because a project node is selected.
                        project.AddScan(ref scan);
                        AddScanToTreeView(scan);
                        Modified = true;
                    }
                }
            }
        }


        /// <summary>
        /// Maps a node type to an index in ProjectTreeView_imageList: 1 for the project and None, 2
        /// sweep, 3 fixed, 4 S11, 5 aggregate, and 0, the stop image, for every other listed type.
        /// </summary>
        private int ImageIndex(EMNodeType type)
        {
            int ii = 0;
            switch (type)
            {
                case EMNodeType.None:
                    ii = 1;
                    break;
                case EMNodeType.Project:
                    ii = 1;
                    break;
                case EMNodeType.SweepFrequency:
                    ii = 2;
                    break;
                case EMNodeType.FixedFrequency:
                    ii = 3;
                    break;
                case EMNodeType.S11:
                    ii = 4;
                    break;
                case EMNodeType.AggregateScan:
                    ii = 5;
                    break;
                case EMNodeType.RunScan:
                case EMNodeType.ImmunityScan:
                case EMNodeType.ScanLicence:
                case EMNodeType.Separator:
                case EMNodeType.Preferences:
                case EMNodeType.ProjectProperties:
                    ii = 0;
                    break;
            }

            return ii;
        }

        /// <summary>
        /// Same indices by scan type; golden scans use index 5, the aggregate image, while the
        /// aggregate, OTA, immunity and None types get 0.
        /// </summary>
        private int ImageIndex(Scan.ScanType type)
        {
            int ii = 0;
            switch (type)
            {
                case Scan.ScanType.None:
                    ii = 0;
                    break;
                case Scan.ScanType.SweepFrequency:
                    ii = 2;
                    break;
                case Scan.ScanType.FixedFrequency:
                    ii = 3;
                    break;
                case Scan.ScanType.S11:
                    ii = 4;
                    break;
                case Scan.ScanType.Golden:
                    ii = 5;
                    break;
                case Scan.ScanType.Aggregate:
                    ii = 0;
                    break;
                case Scan.ScanType.OTACharacterisation:
                case Scan.ScanType.OTASensitivity:
                case Scan.ScanType.OTAMultinode:
                    ii = 0;
                    break;
                case Scan.ScanType.Immunity:
                    ii = 0;
                    break;
            }

            return ii;
        }

        /// <summary>
        /// Removes and re-adds columns so that their order and subitem indices match the item
        /// string arrays built in AddListViewItem. Date, Description and Note are always removed
        /// and then appended last. The widths are then restored from Tag (zero where the header
        /// menu item is unchecked), or zeroed for unsupported types.
        /// </summary>
        private void ListViewColumnsByScan(Scan.ScanType scanType)
        {
            // The first switch fixes which columns exist and their order; the second sets their
            // widths.
            switch (scanType)
            {
                case Scan.ScanType.SweepFrequency:
                case Scan.ScanType.FixedFrequency:
                case Scan.ScanType.Golden:
                    {
                        // Date, Description and Note are taken out first so that, after the other
                        // columns are added, they can be appended at the end.
                        if (ScansResults_listView.Columns.Contains(Date_columnHeader)) ScansResults_listView.Columns.Remove(Date_columnHeader);
                        if (ScansResults_listView.Columns.Contains(Description_columnHeader)) ScansResults_listView.Columns.Remove(Description_columnHeader);
                        if (ScansResults_listView.Columns.Contains(Note_columnHeader)) ScansResults_listView.Columns.Remove(Note_columnHeader);
                        if (ScansResults_listView.Columns.Contains(S11Amplitude_columnHeader)) ScansResults_listView.Columns.Remove(S11Amplitude_columnHeader);
                        if (ScansResults_listView.Columns.Contains(S11Phase_columnHeader)) ScansResults_listView.Columns.Remove(S11Phase_columnHeader);

                        // The Contains checks stop an RF column from being added twice when one RF
                        // scan follows another.
                        if (!ScansResults_listView.Columns.Contains(AntennaEfficiency_columnHeader)) ScansResults_listView.Columns.Add(AntennaEfficiency_columnHeader);
                        if (!ScansResults_listView.Columns.Contains(RadiationEfficiency_columnHeader)) ScansResults_listView.Columns.Add(RadiationEfficiency_columnHeader);
                        if (!ScansResults_listView.Columns.Contains(Gain_columnHeader)) ScansResults_listView.Columns.Add(Gain_columnHeader);
                        if (!ScansResults_listView.Columns.Contains(RealizedGain_columnHeader)) ScansResults_listView.Columns.Add(RealizedGain_columnHeader);
                        if (!ScansResults_listView.Columns.Contains(PRAD_columnHeader)) ScansResults_listView.Columns.Add(PRAD_columnHeader);
                        if (!ScansResults_listView.Columns.Contains(EIRP_columnHeader)) ScansResults_listView.Columns.Add(EIRP_columnHeader);

                        // Starting from the designer's order, this gives ID, Frequency, the four
                        // efficiency and gain columns, TRP, EIRP, Date, Description and Note.
                        // These eleven positions match AddResultItem's row array, and subitems 2
                        // to 7 are the ones OnResultsUpdateEvent rewrites.
                        ScansResults_listView.Columns.Add(Date_columnHeader);
                        ScansResults_listView.Columns.Add(Description_columnHeader);
                        ScansResults_listView.Columns.Add(Note_columnHeader);

                        //Must be same as adding column in the designer
                    }
                    break;
                case Scan.ScanType.S11:
                    {
                        // S11 starts the same way, taking the three trailing columns out.
                        if (ScansResults_listView.Columns.Contains(Date_columnHeader)) ScansResults_listView.Columns.Remove(Date_columnHeader);
                        if (ScansResults_listView.Columns.Contains(Description_columnHeader)) ScansResults_listView.Columns.Remove(Description_columnHeader);
                        if (ScansResults_listView.Columns.Contains(Note_columnHeader)) ScansResults_listView.Columns.Remove(Note_columnHeader);

                        // The S11 pair lands straight after Frequency once the RF columns are
                        // removed below, giving ID, Frequency, amplitude, phase, Date, Description
                        // and Note to match AddS11ValueItem's seven strings.
                        if (!ScansResults_listView.Columns.Contains(S11Amplitude_columnHeader)) ScansResults_listView.Columns.Add(S11Amplitude_columnHeader);
                        if (!ScansResults_listView.Columns.Contains(S11Phase_columnHeader))
                        {
                            ScansResults_listView.Columns.Add(S11Phase_columnHeader);
                            ListView_contextMenuStrip.Items.Add(S11PhaseHeader_ToolStripMenuItem);
                        }

                        // Removing the RF columns only after adding the S11 ones still leaves the
                        // S11 pair directly after Frequency.
                        if (ScansResults_listView.Columns.Contains(AntennaEfficiency_columnHeader)) ScansResults_listView.Columns.Remove(AntennaEfficiency_columnHeader);
                        if (ScansResults_listView.Columns.Contains(RadiationEfficiency_columnHeader)) ScansResults_listView.Columns.Remove(RadiationEfficiency_columnHeader);
                        if (ScansResults_listView.Columns.Contains(Gain_columnHeader)) ScansResults_listView.Columns.Remove(Gain_columnHeader);
                        if (ScansResults_listView.Columns.Contains(RealizedGain_columnHeader)) ScansResults_listView.Columns.Remove(RealizedGain_columnHeader);
                        if (ScansResults_listView.Columns.Contains(PRAD_columnHeader)) ScansResults_listView.Columns.Remove(PRAD_columnHeader);
                        if (ScansResults_listView.Columns.Contains(EIRP_columnHeader)) ScansResults_listView.Columns.Remove(EIRP_columnHeader);

                        // The trailing three are appended last for S11 too.
                        ScansResults_listView.Columns.Add(Date_columnHeader);
                        ScansResults_listView.Columns.Add(Description_columnHeader);
                        ScansResults_listView.Columns.Add(Note_columnHeader);

                        //Must be same as adding column in the designer
                    }
                    break;
            }

            switch (scanType)
            {
                case Scan.ScanType.SweepFrequency:
                case Scan.ScanType.FixedFrequency:
                case Scan.ScanType.S11:
                case Scan.ScanType.Golden:
                    {
                        // A checked menu item restores the width stored in the Tag and an
                        // unchecked one gives zero, so a hidden column keeps its place and the
                        // subitem indices stay aligned.
                        ID_columnHeader.Width = IndexHeader_ToolStripMenuItem.Checked ? (int)ID_columnHeader.Tag : 0;
                        Frequency_columnHeader.Width = FrequencyHeader_ToolStripMenuItem.Checked ? (int)Frequency_columnHeader.Tag : 0;
                        S11Amplitude_columnHeader.Width = S11AmplitudeHeader_ToolStripMenuItem.Checked ? (int)S11Amplitude_columnHeader.Tag : 0;
                        S11Phase_columnHeader.Width = S11PhaseHeader_ToolStripMenuItem.Checked ? (int)S11Phase_columnHeader.Tag : 0;
                        AntennaEfficiency_columnHeader.Width = AntennaEfficiencyHeader_ToolStripMenuItem.Checked ? (int)AntennaEfficiency_columnHeader.Tag : 0;
                        RadiationEfficiency_columnHeader.Width = RadiationEfficiencyHeader_ToolStripMenuItem.Checked ? (int)RadiationEfficiency_columnHeader.Tag : 0;
                        Gain_columnHeader.Width = GainHeader_ToolStripMenuItem.Checked ? (int)Gain_columnHeader.Tag : 0;
                        RealizedGain_columnHeader.Width = RealizedGainHeader_ToolStripMenuItem.Checked ? (int)RealizedGain_columnHeader.Tag : 0;
                        PRAD_columnHeader.Width = TRPHeader_ToolStripMenuItem.Checked ? (int)PRAD_columnHeader.Tag : 0;
                        EIRP_columnHeader.Width = EIRPHeader_ToolStripMenuItem.Checked ? (int)EIRP_columnHeader.Tag : 0;
                        // The three trailing columns have no menu item and always get their stored
                        // width.
                        Date_columnHeader.Width = (int)Date_columnHeader.Tag;
                        Description_columnHeader.Width = (int)Description_columnHeader.Tag;
                        Note_columnHeader.Width = (int)Note_columnHeader.Tag;
                    }
                    break;
                // Every other scan type, and None, hides all columns by zero width while leaving
                // the column set as it was.
                default:
                    {
                        ID_columnHeader.Width = 0;
                        Frequency_columnHeader.Width = 0;
                        S11Amplitude_columnHeader.Width = 0;
                        S11Phase_columnHeader.Width = 0;
                        AntennaEfficiency_columnHeader.Width = 0;
                        RadiationEfficiency_columnHeader.Width = 0;
                        Gain_columnHeader.Width = 0;
                        RealizedGain_columnHeader.Width = 0;
                        PRAD_columnHeader.Width = 0;
                        EIRP_columnHeader.Width = 0;
                        Date_columnHeader.Width = 0;
                        Description_columnHeader.Width = 0;
                        Note_columnHeader.Width = 0;
                    }
                    break;
            }

        }

        /// <summary>
        /// A scan with results is reselected to rebuild its list and view. An aggregate with fewer
        /// than two inputs is ignored. Otherwise the scan's view (an S11ScanForm for an S11 scan,
        /// else an RFScanForm) is created if missing and shown.
        /// </summary>
        private void NodeMouseDoubleClick(object? sender, TreeNodeMouseClickEventArgs e)
        {
            // Nodes without a TreeViewNodeTag, such as the root, ignore double-clicks.
            TreeViewNodeTag treeViewNodeTag = e.Node.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                if (treeViewNodeTag.NodeScan != null && treeViewNodeTag.NodeScan.ScanResults.Count > 0)
                {
                    // A scan with results is only reselected, which rebuilds the list and brings
                    // its view forward through AfterSelect and the row selection.
                    Project_treeView.SelectedNode = null;
                    Project_treeView.SelectedNode = e.Node;
                    return; //Has Results - Select View
                }

                Scan scan = treeViewNodeTag.NodeScan;
                if (scan != null)
                {
                    // An aggregate with fewer than two inputs has nothing to show yet.
                    if (scan.NodeType() == EMNodeType.AggregateScan && e.Node.Nodes.Count < 2)
                    {
                        return;
                    }
                }

                // S11 views are hooked to OnInstrumentUpdateEvent when they are created here.
                if (treeViewNodeTag.NodeForm == null && scan != null && scan.TypeOfScan == Scan.ScanType.S11)
                {
                    treeViewNodeTag.NodeForm = new S11ScanForm(treeViewNodeTag)
                    {
                        TopLevel = false,
                        Parent = ProjectFormClient_panel,
                    };
                    ((S11ScanForm)treeViewNodeTag.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                }
                else if (treeViewNodeTag.NodeForm == null)
                {
                    // Any other scan type, aggregates included, gets an RFScanForm.
                    treeViewNodeTag.NodeForm = new RFScanForm(treeViewNodeTag)
                    {
                        TopLevel = false,
                        Parent = ProjectFormClient_panel,
                        DisplayUnits = _displayUnits,
                        FarFieldTransformationType = _farFieldTransformationType,
                    };
                }
                // An S11 scan's view takes no display units and was hooked when it was made.
                if (treeViewNodeTag.NodeForm is RFScanForm rfScanForm)
                {
                    // The units are set again each time, as the view may have been made earlier
                    // under other units.
                    rfScanForm.DisplayUnits = _displayUnits;
                    rfScanForm.InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                }
                treeViewNodeTag.NodeForm.BringToFront();
                treeViewNodeTag.NodeForm.Top = 0;
                treeViewNodeTag.NodeForm.Left = 0;
                // The view fills the client panel from its origin, 5 pixels shorter than the
                // panel, and is maximised.
                treeViewNodeTag.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                treeViewNodeTag.NodeForm.Width = ProjectFormClient_panel.Width;
                treeViewNodeTag.NodeForm.WindowState = FormWindowState.Maximized;
                treeViewNodeTag.NodeForm.Show();
            }
        }

        /// <summary>
        /// Clears and rebuilds the results list for the newly selected node; the main menu's item
        /// states are refreshed before and after. A node without a TreeViewNodeTag, such as the
        /// root, leaves the list empty with zero-width columns.
        /// </summary>
        private void Project_treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            MainForm.UpdateMainMenuItemsState();

            // The list is cleared for every selection, the root included.
            ScansResults_listView.Items.Clear();

            TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                if (treeViewNodeTag.NodeScan != null)
                {
                    Scan.ScanType type = treeViewNodeTag.NodeScan.TypeOfScan;

                    // Columns are rearranged for the scan type before any row is added, so the row
                    // arrays line up with them.
                    ListViewColumnsByScan(type);
                    ComparisonMode_ToolStripMenuItem.Checked = treeViewNodeTag.NodeScan.ComparisonMode;
                    // Adds or removes the delta prefix on the header texts to follow the scan's
                    // comparison mode.
                    RefreshListViewColumnHeaders(treeViewNodeTag.NodeScan.ComparisonMode);

                    // While set, the row selections made by AddListViewItem are ignored by
                    // SelectedIndexChanged.
                    _addingToScansResults_listView = true;

                    // A scan that is still running gets no rows here; its rows arrive through
                    // ResultAdded events instead.
                    if (treeViewNodeTag.NodeScan.IsAlive == false)
                    {
                        AddListViewItem(treeViewNodeTag, true);
                    }

                    _addingToScansResults_listView = false;

                    // This selection happens after the flag is cleared, so SelectedIndexChanged
                    // runs and pushes the chosen row into the scan's view; for S11 scans this is
                    // how the view gets shown.
                    ScansResults_listView.SelectedItems.Clear();
                    if (ScansResults_listView.Items.Count > 0)
                    {
                        // ItemText is the first-column text of the row last selected for this
                        // node, saved by SelectedIndexChanged; FindItemWithText matches the first
                        // row whose text starts with it.
                        ListViewItem item = ScansResults_listView.FindItemWithText(treeViewNodeTag.ItemText);
                        if (item != null)
                        {
                            item.Selected = true;
                        }
                        else
                        {
                            // Without a remembered row, the first row is selected.
                            ScansResults_listView.Items[0].Selected = true;
                        }
                    }
                }

                // Only an RF view is brought forward here, and the main window is told its display
                // mode.
                RFScanForm form = treeViewNodeTag.NodeForm as RFScanForm;
                if (form != null)
                {
                    form.BringToFront();
                    form.Show();
                    MainForm.ActiveMdiChildDisplayMode(form.RFDisplayMode);
                }
            }
            else
            {
                // The project root and untagged nodes hide all columns.
                ListViewColumnsByScan(Scan.ScanType.None);
            }

            MainForm.UpdateMainMenuItemsState();
        }

        /// <summary>
        /// Each add, settings, run and stop handler refreshes the main menu's item states after
        /// acting.
        /// </summary>
        private void AddFixedFrequencyScan_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddScan(EMNodeType.FixedFrequency);
            MainForm.UpdateMainMenuItemsState();
        }

        private void AddSweepFrequencyScan_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddScan(EMNodeType.SweepFrequency);
            MainForm.UpdateMainMenuItemsState();
        }

        private void AddS11Scan_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddScan(EMNodeType.S11);
            MainForm.UpdateMainMenuItemsState();
        }

        private void AggregateNode_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddScan(EMNodeType.AggregateScan);
            MainForm.UpdateMainMenuItemsState();
        }

        private void SettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditSetting();
            MainForm.UpdateMainMenuItemsState();
        }

        private void RunOnce_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunSelectedScan();
            MainForm.UpdateMainMenuItemsState();
        }

        private void RunContinously_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunSelectedScanContinuously();
            MainForm.UpdateMainMenuItemsState();
        }

        private void Stop_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopSelectedScan();
            MainForm.UpdateMainMenuItemsState();
        }

        /// <summary>
        /// The copy, paste and add-with-settings handlers call the same private methods as the
        /// public entry points.
        /// </summary>
        private void Copy_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopySelectedScan();
        }

        private void Paste_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PasteScan();
        }

        private void AddWithCopiedSettings_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddWithCopiedSettings();
        }

        /// <summary>
        /// Chooses what to export from the tag's type: a scan node's Scan, a root EMProject of type
        /// Project, or a ListView for the visible rows. The export form is shown modally; for any
        /// other tag it is created but never shown.
        /// </summary>
        private void ExportTo(object tag, bool csv)
        {
            // CsvFile selects CSV output; the Excel menu items pass false.
            ExportResultsForm exportForm = new ExportResultsForm
            {
                CsvFile = csv
            };

            TreeViewNodeTag treeViewNodeTag = tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                Scan scan = treeViewNodeTag.NodeScan;
                if (scan != null)
                {
                    exportForm.ScanToExport = scan;
                    exportForm.ShowDialog();
                }
            }
            else
            {
                EMProject project = tag as EMProject;
                if (project != null)
                {
                    if (project.ProjectType == EMNodeType.Project)
                    {
                        exportForm.ProjectToExport = project;
                        exportForm.ShowDialog();
                    }
                }
                else
                {
                    ListView listView = tag as ListView;
                    if (listView != null)
                    {
                        exportForm.ListViewToExport = listView;
                        exportForm.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the project report when the project node is selected; a scan node opens nothing.
        /// </summary>
        public void ReportProject()
        {
            EMProject project = Project_treeView.SelectedNode.Tag as EMProject;
            if (project != null)
            {
                new ReportGeneratorForm(this, project).ShowDialog();
            }
        }

        /// <summary>
        /// The tree menu's exports act on the selected node's tag.
        /// </summary>
        private void TreeViewExportToExcel_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportTo(Project_treeView.SelectedNode.Tag, false);
        }

        private void TreeViewExportToCSV_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportTo(Project_treeView.SelectedNode.Tag, true);
        }

        private void ReportGenerator_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportProject();
        }

        private void Delete_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteScan();
        }

        /// <summary>
        /// Reads the licence of the first DAQ, or uses null when there is none, and ANDs each
        /// licensed action into its menu item's Enabled state. It runs after the Opening handler
        /// has set those states, so it can only disable items, never enable them.
        /// </summary>
        private void CheckLicenseType()
        {
            SoftwareLicense license = null;
            // With no DAQ the licence stays null and ActionEnabled decides from that alone.
            if (DaqManager.GetDaqManager(null).DaqList.Count > 0)
            {
                license = DaqManager.GetDaqManager(null).DaqList[0].License;
            }

            AddFixedFrequencyScan_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.FixedFrequencyScan);
            AddSweepFrequencyScan_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.SweepFrequencyScan);
            AddS11Scan_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.S11Scan);
            AggregateNode_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.AggregateScan);
            TreeViewExportToExcel_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ExportToExcel);
            TreeViewExportToCSV_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ExportToCSV);
            ListViewExportToExcel_lToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ExportToExcel);
            ListViewExporttoCSV_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ExportToCSV);
            ReportGenerator_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.ReportGenerator);
            RunContinously_ToolStripMenuItem.Enabled &= SoftwareLicense.ActionEnabled(license, SoftwareLicense.LicensedAction.RunContinuously);
        }

        /// <summary>
        /// Shapes the tree's context menu for the selected node. Scan nodes hide the add items;
        /// aggregates then show only paste, export and delete, while other scans show settings,
        /// run, stop, copy, export and delete. The root of a Project-type project shows the add,
        /// paste and export items. A node with neither kind of tag cancels the menu.
        /// </summary>
        private void TreeView_contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                Scan scan = treeViewNodeTag.NodeScan;
                if (scan != null)
                {
                    AddFixedFrequencyScan_ToolStripMenuItem.Visible = false;
                    AddSweepFrequencyScan_ToolStripMenuItem.Visible = false;
                    AddS11Scan_ToolStripMenuItem.Visible = false;
                    AggregateNode_ToolStripMenuItem.Visible = false;
                    // toolStripMenuItem1 is the separator after the four add items.
                    toolStripMenuItem1.Visible = false;

                    if (scan.NodeType() == EMNodeType.AggregateScan)
                    {
                        Settings_ToolStripMenuItem.Visible = false;
                        RunOnce_ToolStripMenuItem.Visible = false;
                        RunContinously_ToolStripMenuItem.Visible = false;
                        Stop_ToolStripMenuItem.Visible = false;
                        toolStripMenuItem2.Visible = false;
                        Copy_ToolStripMenuItem.Visible = false;
                        Paste_ToolStripMenuItem.Visible = true;
                        // Paste is enabled only when both IsEmpty and IsScanEmpty are false.
                        Paste_ToolStripMenuItem.Enabled = !ScanClipboard.IsEmpty && !ScanClipboard.IsScanEmpty;
                        AddWithCopiedSettings_ToolStripMenuItem.Visible = false;
                        toolStripMenuItem3.Visible = true;
                        Export_ToolStripMenuItem.Visible = true;
                        Export_ToolStripMenuItem.Enabled = true;
                        ReportGenerator_ToolStripMenuItem.Visible = false;
                        toolStripMenuItem4.Visible = true;
                        Delete_ToolStripMenuItem.Visible = true;
                        // Deleting an aggregate is blocked only while a scan runs; queued
                        // far-field refreshes do not block it.
                        Delete_ToolStripMenuItem.Enabled = !ScanIsRunning;
                    }
                    else
                    {
                        Settings_ToolStripMenuItem.Visible = true;
                        // Scan actions are disabled while a scan runs or while far-field refreshes
                        // are queued.
                        Settings_ToolStripMenuItem.Enabled = !ScanIsRunning && !FarFieldTransformationInProgress;
                        RunOnce_ToolStripMenuItem.Visible = true;
                        RunOnce_ToolStripMenuItem.Enabled = !ScanIsRunning && !FarFieldTransformationInProgress;
                        RunContinously_ToolStripMenuItem.Visible = true;
                        RunContinously_ToolStripMenuItem.Enabled = !ScanIsRunning && !FarFieldTransformationInProgress;
                        Stop_ToolStripMenuItem.Visible = true;
                        // Stop is the reverse: enabled only while running.
                        Stop_ToolStripMenuItem.Enabled = ScanIsRunning && !FarFieldTransformationInProgress;
                        toolStripMenuItem2.Visible = true;
                        Copy_ToolStripMenuItem.Visible = true;
                        Copy_ToolStripMenuItem.Enabled = !ScanIsRunning && !FarFieldTransformationInProgress;
                        Paste_ToolStripMenuItem.Visible = false;
                        AddWithCopiedSettings_ToolStripMenuItem.Visible = false;
                        toolStripMenuItem3.Visible = true;
                        Export_ToolStripMenuItem.Visible = true;
                        Export_ToolStripMenuItem.Enabled = !ScanIsRunning && !FarFieldTransformationInProgress;
                        ReportGenerator_ToolStripMenuItem.Visible = false;
                        toolStripMenuItem4.Visible = true;
                        Delete_ToolStripMenuItem.Visible = true;
                        Delete_ToolStripMenuItem.Enabled = !ScanIsRunning && !FarFieldTransformationInProgress;
                    }
                    // The menu is allowed to open for scan nodes.
                    e.Cancel = false;
                    // Licence limits are applied last so they narrow the states just set.
                    CheckLicenseType();
                }
            }
            else
            {
                EMProject project = selectednode.Tag as EMProject;
                if (project != null)
                {
                    if (project.ProjectType == EMNodeType.Project)
                    {
                        AddFixedFrequencyScan_ToolStripMenuItem.Visible = true;
                        AddFixedFrequencyScan_ToolStripMenuItem.Enabled = !ScanIsRunning;
                        AddSweepFrequencyScan_ToolStripMenuItem.Visible = true;
                        AddSweepFrequencyScan_ToolStripMenuItem.Enabled = !ScanIsRunning;
                        AddS11Scan_ToolStripMenuItem.Visible = true;
                        AddS11Scan_ToolStripMenuItem.Enabled = !ScanIsRunning;
                        AggregateNode_ToolStripMenuItem.Visible = true;
                        AggregateNode_ToolStripMenuItem.Enabled = !ScanIsRunning;
                        toolStripMenuItem1.Visible = false;
                        Settings_ToolStripMenuItem.Visible = false;
                        RunOnce_ToolStripMenuItem.Visible = false;
                        RunContinously_ToolStripMenuItem.Visible = false;
                        Stop_ToolStripMenuItem.Visible = false;
                        toolStripMenuItem2.Visible = true;
                        Copy_ToolStripMenuItem.Visible = false;
                        Paste_ToolStripMenuItem.Visible = true;
                        // On the root, paste and add-with-settings need a filled clipboard and no
                        // running scan.
                        Paste_ToolStripMenuItem.Enabled = !ScanIsRunning && !ScanClipboard.IsEmpty;
                        AddWithCopiedSettings_ToolStripMenuItem.Visible = true;
                        AddWithCopiedSettings_ToolStripMenuItem.Enabled = !ScanIsRunning && !ScanClipboard.IsEmpty;
                        toolStripMenuItem3.Visible = true;
                        Export_ToolStripMenuItem.Visible = true;
                        Export_ToolStripMenuItem.Enabled = !ScanIsRunning;
                        ReportGenerator_ToolStripMenuItem.Visible = true;
                        ReportGenerator_ToolStripMenuItem.Enabled = !ScanIsRunning;
                        ReportGenerator_ToolStripMenuItem.Visible = false;
                        toolStripMenuItem4.Visible = false;
                        Delete_ToolStripMenuItem.Visible = false;
                        e.Cancel = false;
                        CheckLicenseType();
                    }
                }
                else
                {
                    // Any node without a scan or project tag gets no menu.
                    e.Cancel = true;
                }
            }
        }

        private void ScansResults_listView_MouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Adds rows for the scan. loadAll or an empty list loads every result. Otherwise only the
        /// newest result is appended, if the scan has more results than rows. S11 rows are per
        /// measured point rather than per result, and S11 hides the charts.
        /// </summary>
        private void AddListViewItem(TreeViewNodeTag treeViewNodeTag, bool loadAll = false)
        {
            // Types other than the RF types and S11 add no rows.
            Scan.ScanType type = treeViewNodeTag.NodeScan.TypeOfScan;
            switch (type)
            {
                default: return;
                case Scan.ScanType.SweepFrequency:
                case Scan.ScanType.FixedFrequency:
                case Scan.ScanType.Golden:
                    {
                        // A full load happens when asked, when the list is empty, or when its
                        // first row is not result 1; the double ampersand binds before the bars.
                        if (loadAll ||
                            ScansResults_listView.Items.Count == 0 ||
                            ScansResults_listView.Items.Count > 0 && ScansResults_listView.Items[0].SubItems[0].Text != "1")
                        {
                            // Results needing a refresh are queued only if no refresh is already
                            // queued; otherwise they refresh without being tracked.
                            bool addToScanResultsListNeeded = (_scanResultsList.Count == 0);
                            foreach (ScanResults scanResults in treeViewNodeTag.NodeScan.ScanResults)
                            {
                                AddResultItem(scanResults, addToScanResultsListNeeded);
                            }
                        }
                        else
                        {
                            // Appends only the newest result, and only when the scan has more
                            // results than rows: 5 results and 4 rows adds result index 4.
                            if (treeViewNodeTag.NodeScan.ScanResults.Count > ScansResults_listView.Items.Count)
                            {
                                int resultsIndex = treeViewNodeTag.NodeScan.ScanResults.Count - 1;
                                AddResultItem(treeViewNodeTag.NodeScan.ScanResults[resultsIndex]);
                            }
                        }
                    }
                    break;
                case Scan.ScanType.S11:
                    {
                        // S11 rows are per measured point: a full load adds every point of every
                        // result, otherwise the last point of the newest result.
                        if (loadAll)
                        {
                            foreach (ScanResults scanResults in treeViewNodeTag.NodeScan.ScanResults)
                            {
                                AddS11ResultItem(scanResults);
                            }
                        }
                        else
                        {
                            // A running S11 scan adds the last point of its newest result on each
                            // ResultAdded event.
                            if (treeViewNodeTag.NodeScan.ScanResults.Count > 0)
                            {
                                int resultsIndex = treeViewNodeTag.NodeScan.ScanResults.Count - 1;
                                AddS11ResultItem(treeViewNodeTag.NodeScan.ScanResults[resultsIndex]);
                            }
                        }
                        // The first row is selected after adding, and BuildCharts then hides the
                        // chart tabs for S11.
                        ScansResults_listView.SelectedItems.Clear();
                        if (ScansResults_listView.Items.Count > 0)
                        {
                            ScansResults_listView.Items[0].Selected = true;
                        }
                        BuildCharts(treeViewNodeTag);
                    }
                    break;
            }

            // Builds one row from a result's RF values, selects and scrolls to it, redraws all
            // charts, hooks the result's update event, and starts a far-field refresh when one is
            // needed. Results without RF values add nothing.
            void AddResultItem(ScanResults scanResults, bool addToScanResultsListNeeded = false)
            {
                RFSScanValues rfValues = scanResults.RFScanValues;
                if (rfValues != null)
                {
                    long frequency = rfValues.Frequency;
                    double antennaEfficiency = 0;
                    double radiationEfficiency = 0;
                    double gain = 0;
                    double realizedGain = 0;
                    double trp = 0;
                    double eirp = 0;
                    // Readiness and the need for a refresh are read once and used both for the
                    // shown values and for the row's update flag.
                    bool farFieldReady = rfValues.ScanResults.FarFieldResultsReady();
                    bool refreshNeeded = rfValues.ScanResults.RefreshNeeded();
                    // Values are shown only when the far field is ready and no refresh is pending;
                    // otherwise the six columns read 0.00 until UpdatedFarFieldResult rewrites
                    // them.
                    if (farFieldReady && !refreshNeeded)
                    {
                        antennaEfficiency = rfValues.AntennaEfficiency;
                        radiationEfficiency = rfValues.RadiationEfficiency;
                        gain = rfValues.Gain;
                        realizedGain = rfValues.RealizedGain;
                        trp = rfValues.TRP;
                        eirp = rfValues.EIRP;
                    }

                    ListViewItem item = new ListViewItem(new string[]
                    {
                        scanResults.ID.ToString(),
                        (frequency / 1e6).ToString("0.00"),
                        antennaEfficiency.ToString("0.00"),
                        radiationEfficiency.ToString("0.00"),
                        gain.ToString("0.00"),
                        realizedGain.ToString("0.00"),
                        trp.ToString("0.00"),
                        eirp.ToString("0.00"),
                        scanResults.DateTime.ToString(),
                        scanResults.Description,
                        scanResults.Note
                    })
                    {
                        // The last argument marks the row as needing an update while the far field
                        // is not ready.
                        Tag = new ListViewNodeTag(treeViewNodeTag, scanResults, scanResults.ID, !farFieldReady)
                    };

                    // Each new row becomes the only selection and is scrolled into view. During
                    // AfterSelect the flag suppresses the selection handler; during a running scan
                    // each new row runs it and updates the view.
                    ScansResults_listView.SelectedItems.Clear();
                    ScansResults_listView.Items.Add(item).Selected = true;
                    ScansResults_listView.EnsureVisible(item.Index);

                    // The charts are rebuilt from the whole scan for every row, so a full load of
                    // N results rebuilds them N times.
                    BuildCharts(treeViewNodeTag);
                    RadiatedPower_chartView.Refresh();
                    Gain_chartView.Refresh();
                    Efficiency_chartView.Refresh();

                    // The Tag lets OnResultsUpdateEvent find this row when the result reports
                    // progress.
                    rfValues.ScanResults.Tag = item;
                    rfValues.ScanResults.RegisterResultsUpdateEvent(OnResultsUpdateEvent);
                    if (refreshNeeded)
                    {
                        if (addToScanResultsListNeeded)
                        {
                            _scanResultsList.Add(scanResults);
                        }
                        // The refresh is started whether or not the result was queued.
                        rfValues.ScanResults.RefreshFarField(false);
                    }
                }
            }

            // Adds S11 rows for one result: every point on a full load, otherwise only its last
            // point. Each row shows the point's ID, frequency, amplitude in dB and phase, with the
            // result's date, description and note.
            void AddS11ResultItem(ScanResults scanResults)
            {
                if (loadAll)
                {
                    // Each point gets a row, and index counts the points in order.
                    int index = 0;
                    foreach (ScanValues scanValues in scanResults)
                    {
                        AddS11ValueItem(scanValues, index++);
                    }
                }
                else
                {
                    // The last point is cast to S11ScanValues, so the result must hold at least
                    // one point.
                    S11ScanValues lastValues = (S11ScanValues)scanResults[scanResults.Count - 1];
                    AddS11ValueItem(lastValues, scanResults.Count - 1);
                }

                void AddS11ValueItem(ScanValues scanValues, int index)
                {
                    S11ScanValues s11Values = (S11ScanValues)scanValues;
                    long frequency = s11Values.Frequency;
                    // Amplitude and phase are narrowed to float before being formatted to two
                    // decimals.
                    float amplitude = (float)s11Values.DBAmplitude;
                    float phase = (float)s11Values.Phase;

                    ListViewItem item = new ListViewItem(new string[]
                    {
                        scanValues.ID.ToString(),
                        (frequency / 1e6).ToString("0.00"),
                        amplitude.ToString("0.00"),
                        phase.ToString("0.00"),
                        scanResults.DateTime.ToString(),
                        scanResults.Description,
                        scanResults.Note
                    })
                    {
                        // Rows are tagged with the whole result, not the point, and are never
                        // marked as needing an update.
                        Tag = new ListViewNodeTag(treeViewNodeTag, scanResults, scanResults.ID, false)
                    };
                    // S11 rows are added without being selected; the caller selects the first row.
                    ScansResults_listView.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Handles a ResultsCleared event: sweep and S11 lists are emptied, fixed-frequency and
        /// golden lists keep their rows, and other types do nothing.
        /// </summary>
        private void ClearListViewItem(TreeViewNodeTag treeViewNodeTag)
        {
            switch (treeViewNodeTag.NodeScan.TypeOfScan)
            {
                default:
                    return;
                case Scan.ScanType.FixedFrequency:
                case Scan.ScanType.Golden:
                    break;
                case Scan.ScanType.SweepFrequency:
                case Scan.ScanType.S11:
                    ScansResults_listView.Items.Clear();
                    break;
            }
        }

        /// <summary>
        /// Refills the six series from the scan's results and hands them to the three chart views;
        /// S11 scans hide the chart tabs instead, and other types leave the charts untouched.
        /// </summary>
        private void BuildCharts(TreeViewNodeTag treeViewNodeTag)
        {
            Scan scan = treeViewNodeTag.NodeScan;
            Scan.ScanType type = scan.TypeOfScan;
            switch (type)
            {
                default:
                    return;
                case Scan.ScanType.SweepFrequency:
                case Scan.ScanType.FixedFrequency:
                case Scan.ScanType.Golden:
                    {
                        // Extents start at opposite extremes so the first point replaces both
                        // bounds.
                        float PRADxMin = 10000;
                        float PRADxMax = -10000;
                        float PRADyMin = 10000;
                        float PRADyMax = -10000;

                        float GainxMin = 10000;
                        float GainxMax = -10000;
                        float GainyMin = 10000;
                        float GainyMax = -10000;

                        float EffxMin = 10000;
                        float EffxMax = -10000;
                        float EffyMin = 10000;
                        float EffyMax = -10000;


                        // The chart tabs are made visible again, since an S11 selection hides
                        // them.
                        ResultsCharts_tabControl.Visible = true;
                        // Series and views are cleared before the refill, so no points of a
                        // previous scan remain.
                        _chartInfoPRAD.Reset();
                        _chartInfoEIRP.Reset();
                        _chartInfoGain.Reset();
                        _chartInfoRealizedGain.Reset();
                        _chartInfoAntennaEfficiency.Reset();
                        _chartInfoRadiationEfficiency.Reset();
                        RadiatedPower_chartView.Clear();
                        Gain_chartView.Clear();
                        Efficiency_chartView.Clear();

                        // Sweep charts plot against frequency in MHz; fixed and golden charts plot
                        // against result ID.
                        if (scan.TypeOfScan == Scan.ScanType.SweepFrequency)
                        {
                            RadiatedPower_chartView.XLabelText = "Frequency";
                            Gain_chartView.XLabelText = "Frequency";
                            Efficiency_chartView.XLabelText = "Frequency";
                            RadiatedPower_chartView.XLabelUnits = "Mhz";
                            Gain_chartView.XLabelUnits = "Mhz";
                            Efficiency_chartView.XLabelUnits = "Mhz";

                        }
                        else
                        {
                            RadiatedPower_chartView.XLabelText = "Scan";
                            Gain_chartView.XLabelText = "Scan";
                            Efficiency_chartView.XLabelText = "Scan";
                            RadiatedPower_chartView.XLabelUnits = "ID";
                            Gain_chartView.XLabelUnits = "ID";
                            Efficiency_chartView.XLabelUnits = "ID";

                        }
                        // For sweeps the x range starts empty and grows with each frequency seen.
                        float xfreqMin = 10000;
                        float xfreqMax = -10000;
                        // Fixed and golden scans span IDs 1 to the result count: 5 results give an
                        // axis from 1 to 5.
                        if (scan.TypeOfScan == Scan.ScanType.FixedFrequency || scan.TypeOfScan == Scan.ScanType.Golden)
                        {
                            xfreqMin = 1;
                            xfreqMax = scan.ScanResults.Count;
                        }
                        foreach (ScanResults res in scan.ScanResults)
                        {
                            // Results holding no values are skipped.
                            if (res.Count > 0)
                            {
                                RFSScanValues rfValues = res.RFScanValues;
                                float x = res.ID;
                                if (scan.TypeOfScan == Scan.ScanType.SweepFrequency)
                                {
                                    // In MHz, keeping the fraction: 2450500000 Hz gives 2450.5.
                                    x = rfValues.Frequency / 1000000f;
                                    if (x > xfreqMax) xfreqMax = x;
                                    if (x < xfreqMin) xfreqMin = x;
                                }

                                // Passing the result count lets AddChartPoint give the last
                                // fixed-frequency point its end cap: with 5 results numbered 1 to
                                // 5, the point at ID 5.
                                int xMax = scan.ScanResults.Count;
                                // TRP and EIRP share the radiated power extents, the two gains
                                // share the gain extents, and the efficiencies share theirs.
                                AddChartPoint(ref _chartInfoPRAD, x, (float)rfValues.TRP, xMax, ref PRADxMin, ref PRADxMax, ref PRADyMin, ref PRADyMax);
                                AddChartPoint(ref _chartInfoEIRP, x, (float)rfValues.EIRP, xMax, ref PRADxMin, ref PRADxMax, ref PRADyMin, ref PRADyMax);
                                AddChartPoint(ref _chartInfoGain, x, (float)rfValues.Gain, xMax, ref GainxMin, ref GainxMax, ref GainyMin, ref GainyMax);
                                AddChartPoint(ref _chartInfoRealizedGain, x, (float)rfValues.RealizedGain, xMax, ref GainxMin, ref GainxMax, ref GainyMin, ref GainyMax);
                                AddChartPoint(ref _chartInfoAntennaEfficiency, x, (float)rfValues.AntennaEfficiency, xMax, ref EffxMin, ref EffxMax, ref EffyMin, ref EffyMax);
                                AddChartPoint(ref _chartInfoRadiationEfficiency, x, (float)rfValues.RadiationEfficiency, xMax, ref EffxMin, ref EffxMax, ref EffyMin, ref EffyMax);
                            }
                        }

                        // Fixed and golden scans keep one grid step per result.
                        float gridStep = 1;
                        if (scan.TypeOfScan == Scan.ScanType.SweepFrequency)
                        {
                            // Ten grid divisions, floored, but at least 1 MHz. For example,
                            // 2400..2500 MHz gives 10; a span under 10 MHz gives 1.
                            gridStep = Math.Max(1, (float)Math.Floor((xfreqMax - xfreqMin) / 10));
                        }

                        //PRAD
                        RadiatedPower_chartView.Add(_chartInfoPRAD, xfreqMin, xfreqMax, gridStep);
                        // Each view gets both of its series with the same x range and grid step.
                        RadiatedPower_chartView.Add(_chartInfoEIRP, xfreqMin, xfreqMax, gridStep);
                        
                        //Gain
                        Gain_chartView.Add(_chartInfoGain, xfreqMin, xfreqMax, gridStep);
                        Gain_chartView.Add(_chartInfoRealizedGain, xfreqMin, xfreqMax, gridStep);
                        
                        //Efficiency
                        Efficiency_chartView.Add(_chartInfoAntennaEfficiency, xfreqMin, xfreqMax, gridStep);
                        Efficiency_chartView.Add(_chartInfoRadiationEfficiency, xfreqMin, xfreqMax, gridStep);


                        // Invalidate queues a repaint; callers that need it at once call Refresh
                        // afterwards.
                        RadiatedPower_chartView.Invalidate();
                        Gain_chartView.Invalidate();
                        Efficiency_chartView.Invalidate();

                    }
                    break;
                case Scan.ScanType.S11:
                    {
                        ResultsCharts_tabControl.Visible = false;

                    }
                    break;
            }
        }

        /// <summary>
        /// Adds a point to the chart series and updates the chart's min and max values.
        /// </summary>
        /// <param name="chartInfo">Refere,mce to chart list that this point will be added to</param>
        /// <param name="x">point x value</param>
        /// <param name="y">point y value</param>
        /// <param name="count">points in series</param>
        /// <param name="xMin">current Min x value for the chart</param>
        /// <param name="xMax">current Max x value for the chart</param>
        /// <param name="yMin">current Min y value for the chart</param>
        /// <param name="yMax">current Max y value for the chart</param>
        void AddChartPoint(ref ChartView.ChartInfo chartInfo, float x, float y, int count, ref float xMin, ref float xMax, ref float yMin, ref float yMax)
        {
            // The extents passed by reference are shared by the two series of one chart, so they
            // cover both.
            if (xMin > x) xMin = x;
            if (xMax < x) xMax = x;
            if (yMin > y) yMin = y;
            if (yMax < y) yMax = y;


            // An x of 1 starts a series with a round anchor cap, as at the first fixed-frequency
            // result.
            if (x == 1)
            {
                chartInfo.Add(new ChartView.ChartInfo.ChartPoint(x, y, LineCap.RoundAnchor));
            }
            else
            {
                // The step point reuses the previous point's y, so the series must already hold a
                // point.
                if (_boxDraw) chartInfo.Add(new ChartView.ChartInfo.ChartPoint(x, chartInfo[chartInfo.Count - 1].XY.Y));
                // A point at x equal to count closes the series with a flat start cap and round
                // anchor end cap; for 3 results, x 1 opens the series, 2 is a plain round-anchored
                // point, and 3 closes it.
                if (x == count)
                {
                    chartInfo.Add(new ChartView.ChartInfo.ChartPoint(x, y, LineCap.Flat, LineCap.RoundAnchor));
                }
                else
                {
                    chartInfo.Add(new ChartView.ChartInfo.ChartPoint(x, y, LineCap.RoundAnchor));
                }
            }
        }

        /// <summary>
        /// Empties all three chart views and repaints them at once.
        /// </summary>
        private void ClearCharts()
        {
            RadiatedPower_chartView.Clear();
            Gain_chartView.Clear();
            Efficiency_chartView.Clear();
            RadiatedPower_chartView.Refresh();
            Gain_chartView.Refresh();
            Efficiency_chartView.Refresh();
        }

        /// <summary>
        /// Delegate type used to re-enter OnInstrumentUpdateEvent through Invoke.
        /// </summary>
        public delegate void InstrumentUpdateEventDelegate(object sender, EventArgs e);

        /// <summary>
        /// Scan views raise this from worker threads, so it is marshalled to the UI thread with a
        /// blocking Invoke. The list and charts show the selected node, so they take only the
        /// events of that node's view; a run's completion is taken from any view.
        /// </summary>
        private void OnInstrumentUpdateEvent(object? sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the handler has run on the UI thread.
                Invoke(new InstrumentUpdateEventDelegate(OnInstrumentUpdateEvent), new object[] { sender, e });
            }
            else
            {
                // The selected node must be set when the event arrives.
                TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
                // Events from any view other than the selected node's never touch the list or
                // charts; only a ScanCompleted from them is acted on.
                if (treeViewNodeTag == null || treeViewNodeTag.NodeForm != sender)
                {
                    // The event arguments are cast to ScanEventArgs, which both view types must
                    // pass.
                    if (((ScanEventArgs)e).EventType == ScanEventArgs.ScanEventType.ScanCompleted)
                    {
                        _scanIsRunning = false;
                        MainForm.UpdateMainMenuItemsState();
                    }
                }
                else
                {
                    // The RF and S11 branches differ in how the charts follow each event.
                    if (treeViewNodeTag.NodeForm is RFScanForm)
                    {
                        switch (((ScanEventArgs)e).EventType)
                        {
                            default:
                                break;
                            case ScanEventArgs.ScanEventType.ScanCompleted:
                                // Completion clears the running flag and refreshes the main menu.
                                _scanIsRunning = false;
                                MainForm.UpdateMainMenuItemsState();
                                break;
                            case ScanEventArgs.ScanEventType.ResultAdded:
                                // A new result appends its row, and for RF scans AddResultItem
                                // also redraws the charts.
                                AddListViewItem(treeViewNodeTag);
                                break;
                            case ScanEventArgs.ScanEventType.ResultsCleared:
                                // Cleared results empty the list as ClearListViewItem decides and
                                // blank the charts.
                                ClearListViewItem(treeViewNodeTag);
                                ClearCharts();
                                break;
                        }
                    }
                    else if (treeViewNodeTag.NodeForm is S11ScanForm)
                    {
                        switch (((ScanEventArgs)e).EventType)
                        {
                            default:
                                break;
                            case ScanEventArgs.ScanEventType.ScanCompleted:
                                _scanIsRunning = false;
                                // For S11, completion calls BuildCharts, which hides the chart
                                // tabs.
                                BuildCharts(treeViewNodeTag);
                                MainForm.UpdateMainMenuItemsState();
                                break;
                            case ScanEventArgs.ScanEventType.ResultAdded:
                                AddListViewItem(treeViewNodeTag);
                                // S11 results clear the charts after each added row.
                                ClearCharts();
                                break;
                            case ScanEventArgs.ScanEventType.ResultsCleared:
                                ClearListViewItem(treeViewNodeTag);
                                ClearCharts();

                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Number of far-field refreshes still queued.
        /// </summary>
        public int FarFieldTransformationTypeInProgressCount
        {
            get
            {
                return _scanResultsList.Count;
            }
        }

        /// <summary>
        /// True while any queued refresh has not reported back; the tree menu disables scan actions
        /// while it holds.
        /// </summary>
        public bool FarFieldTransformationInProgress
        {
            get
            {
                return (_scanResultsList.Count > 0);
            }
        }

        /// <summary>
        /// Delegate type used to re-enter OnResultsUpdateEvent through Invoke.
        /// </summary>
        public delegate void ResultsUpdateEventDelegate(object? sender, EventArgs e);

        /// <summary>
        /// Handles progress from a result's DaqScanResults. TakingMeasurement greys the row and
        /// scrolls to it; UpdatedFarFieldResult writes the six values, whitens the row and removes
        /// the result from the refresh queue, and the last removal reselects the saved row. Charts
        /// are redrawn after every event that carries results arguments.
        /// </summary>
        private void OnResultsUpdateEvent(object? sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                try
                {
                    // An ObjectDisposedException from Invoke, raised once the form has been
                    // disposed, is swallowed so late events from a worker are dropped.
                    Invoke(new ResultsUpdateEventDelegate(OnResultsUpdateEvent), new object[] { sender, e });
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                // Only DaqScanResults senders with ResultsEventArgs are handled; anything else is
                // ignored.
                DaqScanResults scanResults = sender as DaqScanResults;
                if (scanResults != null)
                {
                    DaqScanResults.ResultsEventArgs resultsArgs = e as DaqScanResults.ResultsEventArgs;
                    if (resultsArgs != null)
                    {
                        try
                        {
                            // Taken after marshalling, on the UI thread.
                            _guiRefresh.WaitOne();
                            switch (resultsArgs.EventType)
                            {
                                case DaqScanResults.ResultsEventArgs.ResultsEventType.TakingMeasurement:
                                    {
                                        ListViewItem item = scanResults.Tag as ListViewItem;
                                        if (item != null && ScansResults_listView.Items.Count > 0)
                                        {
                                            // Grey marks a measurement under way on that result.
                                            item.BackColor = Color.LightGray;
                                            ListViewNodeTag tag = item.Tag as ListViewNodeTag;
                                            if (tag != null)
                                            {
                                                // The row index is the result ID minus one, which
                                                // holds while IDs run 1, 2, 3 without gaps: ID 3
                                                // scrolls to row 2.
                                                tag.Owner.ResultsListView.EnsureVisible(tag.ResultId - 1);
                                            }
                                        }
                                    }
                                    break;
                                case DaqScanResults.ResultsEventArgs.ResultsEventType.UpdatedFarFieldResult:
                                    {
                                        ListViewItem item = scanResults.Tag as ListViewItem;
                                        if (item != null && ScansResults_listView.Items.Count > 0)
                                        {
                                            // The owning result must hold values before its RF
                                            // values are read.
                                            if (scanResults.Owner != null && scanResults.Owner.Count > 0)
                                            {
                                                // Subitems 2 to 7 are the efficiency, gain, TRP and
                                                // EIRP columns in the RF order set by
                                                // ListViewColumnsByScan.
                                                item.SubItems[2].Text = scanResults.Owner.RFScanValues.AntennaEfficiency.ToString("0.00");
                                                item.SubItems[3].Text = scanResults.Owner.RFScanValues.RadiationEfficiency.ToString("0.00");
                                                item.SubItems[4].Text = scanResults.Owner.RFScanValues.Gain.ToString("0.00");
                                                item.SubItems[5].Text = scanResults.Owner.RFScanValues.RealizedGain.ToString("0.00");
                                                item.SubItems[6].Text = scanResults.Owner.RFScanValues.TRP.ToString("0.00");
                                                item.SubItems[7].Text = scanResults.Owner.RFScanValues.EIRP.ToString("0.00");
                                            }
                                            // White marks the row's values as current.
                                            item.BackColor = Color.White;
                                            ListViewNodeTag tag = item.Tag as ListViewNodeTag;
                                            if (tag != null)
                                            {
                                                tag.Owner.ResultsListView.EnsureVisible(tag.ResultId - 1);
                                            }
                                        }

                                        // Records whether this event's result was in the queue.
                                        bool refresh = false;
                                        // The loop breaks right after Remove, so the list is not
                                        // enumerated again after it changes.
                                        foreach (ScanResults results in _scanResultsList)
                                        {
                                            if (results == scanResults.Owner)
                                            {
                                                _scanResultsList.Remove(results);
                                                refresh = true;
                                                break;
                                            }
                                        }

                                        // The single ampersand evaluates both bools. Only the
                                        // event that empties the queue reselects: with three
                                        // queued results, the third completion does it.
                                        if (_scanResultsList.Count == 0 & refresh)
                                        {
                                            // The saved index is reselected only if the list still
                                            // has that many rows.
                                            if (ScansResults_listView.Items.Count > _selectedIndex)
                                            {
                                                ScansResults_listView.Items[_selectedIndex].Selected = true;
                                                ScansResults_listView.EnsureVisible(_selectedIndex);
                                            }

                                            // The main menu is refreshed so items disabled during
                                            // the refresh can be used again.
                                            MainForm.UpdateMainMenuItemsState();
                                        }

                                    }
                                    break;
                                // The other event types change nothing in the list; the charts are
                                // still redrawn below.
                                case DaqScanResults.ResultsEventArgs.ResultsEventType.UpdatedNearFieldResult:
                                    break;
                                case DaqScanResults.ResultsEventArgs.ResultsEventType.UpdatedS11Result:
                                    break;
                                case DaqScanResults.ResultsEventArgs.ResultsEventType.TakingFarFieldMeasurement:
                                    break;
                                case DaqScanResults.ResultsEventArgs.ResultsEventType.TakingNearFieldMeasurement:
                                    break;
                                case DaqScanResults.ResultsEventArgs.ResultsEventType.TakingS11Measurement:
                                    break;
                            }

                            // Charts are rebuilt from the scan of the list's first row.
                            RedrawCharts();
                        }
                        finally
                        {
                            // Released in finally so an exception does not leave the semaphore
                            // held.
                            _guiRefresh.Release();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the charts for the scan shown in the list, read from the first row's tag, and
        /// repaints them; an empty list leaves them as they are.
        /// </summary>
        private void RedrawCharts()
        {
            if (ScansResults_listView.Items.Count > 0)
            {
                ListViewNodeTag listViewNodeTag = ScansResults_listView.Items[0].Tag as ListViewNodeTag;
                BuildCharts(listViewNodeTag.Owner);
                RadiatedPower_chartView.Refresh();
                Gain_chartView.Refresh();
                Efficiency_chartView.Refresh();

            }
        }

        /// <summary>
        /// When a row is chosen outside list filling, the row's scan view is created if needed and
        /// shown with that row's results, and the scan remembers the list and the row's text for
        /// later reselection.
        /// </summary>
        private void ScansResults_listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while AfterSelect fills the list under the flag.
            if (!_addingToScansResults_listView)
            {

                if (ScansResults_listView.SelectedItems.Count > 0)
                {
                    ListViewNodeTag listViewNodeTag = ScansResults_listView.SelectedItems[0].Tag as ListViewNodeTag;
                    if (listViewNodeTag != null && listViewNodeTag.Owner != null)
                    {
                        // The owner keeps a reference to this list, which OnResultsUpdateEvent
                        // uses to scroll to rows.
                        listViewNodeTag.Owner.ResultsListView = ScansResults_listView;
                        // The ID text saved here is what AfterSelect searches for when the node is
                        // selected again.
                        listViewNodeTag.Owner.ItemText = ScansResults_listView.SelectedItems[0].Text;
                        // The view type follows the scan type; other types create no view here.
                        switch (listViewNodeTag.Owner.NodeScan.TypeOfScan)
                        {
                            case Scan.ScanType.SweepFrequency:
                            case Scan.ScanType.FixedFrequency:
                            case Scan.ScanType.Golden:
                                // RF views are created once per node, hooked to
                                // OnInstrumentUpdateEvent and fitted to the client panel, then
                                // given the chosen result and its ID.
                                if (listViewNodeTag.Owner.NodeForm == null)
                                {

                                    listViewNodeTag.Owner.NodeForm = new RFScanForm(listViewNodeTag.Owner)
                                    {
                                        DisplayUnits = _displayUnits,
                                        TopLevel = false,
                                        Parent = ProjectFormClient_panel,
                                        FarFieldTransformationType = _farFieldTransformationType,
                                    };
                                    ((RFScanForm)listViewNodeTag.Owner.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                                    listViewNodeTag.Owner.NodeForm.Top = 0;
                                    listViewNodeTag.Owner.NodeForm.Left = 0;
                                    listViewNodeTag.Owner.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                                    listViewNodeTag.Owner.NodeForm.Width = ProjectFormClient_panel.Width;
                                    listViewNodeTag.Owner.NodeForm.WindowState = FormWindowState.Maximized;
                                }


                                (listViewNodeTag.Owner.NodeForm as RFScanForm).UpdateProperties();
                                (listViewNodeTag.Owner.NodeForm as RFScanForm).UpdateViewResults(listViewNodeTag.Results, listViewNodeTag.Results.ID);

                                break;
                            case Scan.ScanType.S11:
                                // S11 views follow the same pattern with S11ScanForm.
                                if (listViewNodeTag.Owner.NodeForm == null)
                                {
                                    listViewNodeTag.Owner.NodeForm = new S11ScanForm(listViewNodeTag.Owner)
                                    {
                                        TopLevel = false,
                                        Parent = ProjectFormClient_panel,
                                    };
                                    ((S11ScanForm)listViewNodeTag.Owner.NodeForm).InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                                    listViewNodeTag.Owner.NodeForm.Top = 0;
                                    listViewNodeTag.Owner.NodeForm.Left = 0;
                                    listViewNodeTag.Owner.NodeForm.Height = ProjectFormClient_panel.Height - 5;
                                    listViewNodeTag.Owner.NodeForm.Width = ProjectFormClient_panel.Width;
                                    listViewNodeTag.Owner.NodeForm.WindowState = FormWindowState.Maximized;
                                }

                                (listViewNodeTag.Owner.NodeForm as S11ScanForm).UpdateProperties();
                                (listViewNodeTag.Owner.NodeForm as S11ScanForm).UpdateViewResults(listViewNodeTag.Results, listViewNodeTag.Results.ID);

                                break;

                        }
                        // The view is put on top of the client panel's other views.
                        listViewNodeTag.Owner.NodeForm.BringToFront();
                        listViewNodeTag.Owner.NodeForm.Show();
                    }
                }

            }
        }

        /// <summary>
        /// Callback for EnumChildWindows: it records the screen rectangle of the first child window
        /// and returns false to stop after that one window; a failed GetWindowRect records an empty
        /// rectangle.
        /// </summary>
        private bool EnumWindowCallBack(IntPtr hwnd, IntPtr lParam)
        {
            User32Api.RECT rect = default;
            // GetWindowRect fills the RECT with the window's edges in screen coordinates.
            if (User32Api.GetWindowRect(hwnd, ref rect) == false)
            {
                _headerRect = Rectangle.Empty;
                return false;//stop!
            }

            // Converts the edges to position and size: left 100, top 200, right 400, bottom 224
            // gives a 300 by 24 rectangle at 100, 200.
            _headerRect = new Rectangle(rect.Left, rect.Top, (rect.Right - rect.Left), (rect.Bottom - rect.Top));

            return false;
        }

        /// <summary>
        /// Builds the list's context menu afresh when it opens. Over the header it offers a
        /// visibility item for each column present; over the rows it offers delete, note, export
        /// and golden-sample items for a writable scan with a selection, and cancels otherwise.
        /// </summary>
        private void ListView_contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Enumeration stops after the first child, the list's column header in details view.
            User32Api.EnumChildWindows(ScansResults_listView.Handle, EnumWindowCallBack, IntPtr.Zero);
            // GetWindowRect and MousePosition both use screen coordinates, so they compare
            // directly.
            if (_headerRect.Contains(Control.MousePosition))
            {
                ScansResults_listView.ContextMenuStrip.Items.Clear();

                // Index and Frequency are always offered, since those two columns exist for every
                // scan type.
                ScansResults_listView.ContextMenuStrip.Items.Add(IndexHeader_ToolStripMenuItem);
                ScansResults_listView.ContextMenuStrip.Items.Add(FrequencyHeader_ToolStripMenuItem);
                // Other visibility items are offered only for columns the current scan type has.
                if (ScansResults_listView.Columns.Contains(S11Amplitude_columnHeader)) ScansResults_listView.ContextMenuStrip.Items.Add(S11AmplitudeHeader_ToolStripMenuItem);
                if (ScansResults_listView.Columns.Contains(S11Phase_columnHeader)) ScansResults_listView.ContextMenuStrip.Items.Add(S11PhaseHeader_ToolStripMenuItem);
                if (ScansResults_listView.Columns.Contains(AntennaEfficiency_columnHeader)) ScansResults_listView.ContextMenuStrip.Items.Add(AntennaEfficiencyHeader_ToolStripMenuItem);
                if (ScansResults_listView.Columns.Contains(RadiationEfficiency_columnHeader)) ScansResults_listView.ContextMenuStrip.Items.Add(RadiationEfficiencyHeader_ToolStripMenuItem);
                if (ScansResults_listView.Columns.Contains(Gain_columnHeader)) ScansResults_listView.ContextMenuStrip.Items.Add(GainHeader_ToolStripMenuItem);
                if (ScansResults_listView.Columns.Contains(RealizedGain_columnHeader)) ScansResults_listView.ContextMenuStrip.Items.Add(RealizedGainHeader_ToolStripMenuItem);
                if (ScansResults_listView.Columns.Contains(PRAD_columnHeader)) ScansResults_listView.ContextMenuStrip.Items.Add(TRPHeader_ToolStripMenuItem);
                if (ScansResults_listView.Columns.Contains(EIRP_columnHeader)) ScansResults_listView.ContextMenuStrip.Items.Add(EIRPHeader_ToolStripMenuItem);
            }
            else
            {
                // Read-only scans, such as golden copies and aggregate inputs, get no row menu.
                bool scanIsReadOnly = false;
                bool scanHasGolden = false;
                TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    Scan scan = treeViewNodeTag.NodeScan;
                    if (scan != null)
                    {
                        scanIsReadOnly = scan.ReadOnly;
                        scanHasGolden = (scan.GoldenScan != null);
                    }
                }

                if (scanIsReadOnly == false && ScansResults_listView.SelectedItems.Count > 0)
                {
                    ScansResults_listView.ContextMenuStrip.Items.Clear();

                    // Delete, note, export and the golden items are added in this order, with
                    // separators between the groups.
                    ScansResults_listView.ContextMenuStrip.Items.Add(DeleteDataListView_ToolStripMenuItem);
                    // The note column's position depends on the scan type: index 10 in RF lists
                    // and 6 in S11 lists.
                    int noteIndex = ScansResults_listView.Columns.IndexOf(Note_columnHeader);
                    string? note = ScansResults_listView.SelectedItems[0].SubItems[noteIndex].Text;
                    AddNoteListView_ToolStripMenuItem.Text = note == "" ? "Add Note" : "Edit Note";
                    ScansResults_listView.ContextMenuStrip.Items.Add(AddNoteListView_ToolStripMenuItem);
                    ScansResults_listView.ContextMenuStrip.Items.Add(Seperator2_toolStripMenuItem);
                    ScansResults_listView.ContextMenuStrip.Items.Add(ExportDataListView_ToolStripMenuItem);
                    ScansResults_listView.ContextMenuStrip.Items.Add(Seperator3_toolStripMenuItem);
                    // Marking a golden sample is offered only outside comparison mode, and
                    // comparison mode only when the scan has a golden reference.
                    if (ComparisonMode_ToolStripMenuItem.Checked == false)
                    {
                        ScansResults_listView.ContextMenuStrip.Items.Add(MarkAsGoldenSample_ToolStripMenuItem);
                    }
                    if (scanHasGolden)
                    {
                        ScansResults_listView.ContextMenuStrip.Items.Add(ComparisonMode_ToolStripMenuItem);
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }

        }

        /// <summary>
        /// Accepts a rename only when it is non-empty and free of the five listed characters, then
        /// writes it to the selected node's scan or project and sets Modified. A null label means
        /// the edit made no change and is ignored. The selected node is taken to be the edited one.
        /// </summary>
        private void Project_treeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label != null)
            {
                if (e.Label.Length == 0)
                {
                    // An empty name is refused and the edit cancelled.
                    e.CancelEdit = true;
                    return;///don't allow empty labl
                }
                else if (e.Label.IndexOfAny(new char[] { '@', '.', ',', '!', '&' }) == -1)
                {
                    // Ends the edit, keeping the new text on the node.
                    e.Node.EndEdit(false);
                    // The name goes to the scan for scan nodes, or to the project for the root.
                    TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
                    if (treeViewNodeTag != null)
                    {
                        treeViewNodeTag.NodeScan.Name = e.Label;
                    }
                    else
                    {
                        EMProject project = Project_treeView.SelectedNode.Tag as EMProject;
                        if (project != null)
                        {
                            project.ProjectName = e.Label;
                        }
                    }
                    Modified = true;
                }
                else
                {
                    e.CancelEdit = true;
                    MessageBox.Show($"Invalid scan name.\n(invalid characters '@','.', ',', '!', '&'");
                    // The edit is reopened so the name can be corrected at once.
                    e.Node.BeginEdit();
                }
            }
        }

        /// <summary>
        /// Shared by all ten column visibility items. It finds the column whose Tag is the same
        /// object as the item's Tag, the boxed width set in the constructor, and sets that width or
        /// zero. Unchecking Gain sets its column to 0; checking it again restores 58.
        /// </summary>
        private void IndexHeader_ToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            ToolStripMenuItem? menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
            {
                for (int i = 0; i < ScansResults_listView.Columns.Count; i++)
                {
                    // Tags are compared by reference, so equal widths in separate boxes never
                    // match and only the paired column is found.
                    if (ScansResults_listView.Columns[i].Tag == menuItem.Tag)
                    {
                        int width = (int)ScansResults_listView.Columns[i].Tag;
                        ScansResults_listView.Columns[i].Width = menuItem.Checked ? width : 0;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes each selected row's result from the scan by the ID in its first column, then
        /// rebuilds the list by reselecting the node and selects the first row.
        /// </summary>
        private void DeleteDataListView_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                if (treeViewNodeTag.NodeScan != null)
                {
                    // Results are removed from the last selected row backwards.
                    for (int i = ScansResults_listView.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        // Rows whose first column does not parse as an integer are skipped.
                        if (int.TryParse(ScansResults_listView.SelectedItems[i].SubItems[0].Text, out int index))
                        {
                            treeViewNodeTag.NodeScan.RemoveResult(index);
                        }
                    }

                    TreeNode selected = Project_treeView.SelectedNode;
                    Project_treeView.SelectedNode = null;
                    // Reselecting through null rebuilds the list from the remaining results.
                    Project_treeView.SelectedNode = selected;
                    ScansResults_listView.SelectedItems.Clear();
                    if (ScansResults_listView.Items.Count > 0)
                    {
                        ScansResults_listView.Items[0].Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Opens NoteForm prefilled with the first non-empty note among the selected rows, or an
        /// empty note; on OK the text is written to every selected row's result and to its Note
        /// column.
        /// </summary>
        private void AddNotesListView_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                if (treeViewNodeTag.NodeScan != null)
                {
                    // The loop stops at the first selected row whose result has a note.
                    string note = "";
                    foreach (ListViewItem listViewItem in ScansResults_listView.SelectedItems)
                    {
                        note = ((ListViewNodeTag)listViewItem.Tag).Results.Note;
                        if (note != "")
                        {
                            break;

                        }
                    }


                    NoteForm noteForm = new NoteForm
                    {
                        Note = note
                    };

                    if (noteForm.ShowDialog() == DialogResult.OK)
                    {
                        note = noteForm.Note;
                        foreach (ListViewItem listViewItem in ScansResults_listView.SelectedItems)
                        {
                            ScanResults scanResult = ((ListViewNodeTag)listViewItem.Tag).Results;
                            scanResult.Note = note;
                            // The note column is found by its header, because its position differs
                            // between RF and S11 lists.
                            int noteIndex = ScansResults_listView.Columns.IndexOf(Note_columnHeader);
                            listViewItem.SubItems[noteIndex].Text = scanResult.Note;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// List exports pass the list view itself, so ExportTo exports the rows as shown.
        /// </summary>
        private void ListViewExporttoExcel_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            object obj;
            obj = ScansResults_listView;
            ExportTo(obj, false);
        }

        private void ListViewExporttoCSV_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            object obj;
            obj = ScansResults_listView;
            ExportTo(obj, true);
        }


        /// <summary>
        /// Adds a leading delta to the eight value headers in comparison mode and removes it
        /// otherwise; a header already in the wanted state is left alone, so repeated calls change
        /// nothing. Gain [dB] becomes the delta-prefixed form and back. Each header text must be
        /// non-empty.
        /// </summary>
        private void RefreshListViewColumnHeaders(bool comparison)
        {
            // Character U+0394 is the Greek capital delta, used here as the comparison marker.
            if (PRAD_columnHeader.Text[0] == '\u0394' && !comparison)
            {
                PRAD_columnHeader.Text = PRAD_columnHeader.Text.Remove(0, 1);
            }
            else if (PRAD_columnHeader.Text[0] != '\u0394' && comparison)
            {
                PRAD_columnHeader.Text = '\u0394' + PRAD_columnHeader.Text;
            }

            if (EIRP_columnHeader.Text[0] == '\u0394' && !comparison)
            {
                EIRP_columnHeader.Text = EIRP_columnHeader.Text.Remove(0, 1);
            }
            else if (EIRP_columnHeader.Text[0] != '\u0394' && comparison)
            {
                EIRP_columnHeader.Text = '\u0394' + EIRP_columnHeader.Text;
            }

            if (S11Amplitude_columnHeader.Text[0] == '\u0394' && !comparison)
            {
                S11Amplitude_columnHeader.Text = S11Amplitude_columnHeader.Text.Remove(0, 1);
            }
            else if (S11Amplitude_columnHeader.Text[0] != '\u0394' && comparison)
            {
                S11Amplitude_columnHeader.Text = '\u0394' + S11Amplitude_columnHeader.Text;
            }

            if (S11Phase_columnHeader.Text[0] == '\u0394' && !comparison)
            {
                S11Phase_columnHeader.Text = S11Phase_columnHeader.Text.Remove(0, 1);
            }
            else if (S11Phase_columnHeader.Text[0] != '\u0394' && comparison)
            {
                S11Phase_columnHeader.Text = '\u0394' + S11Phase_columnHeader.Text;
            }

            if (AntennaEfficiency_columnHeader.Text[0] == '\u0394' && !comparison)
            {
                AntennaEfficiency_columnHeader.Text = AntennaEfficiency_columnHeader.Text.Remove(0, 1);
            }
            else if (AntennaEfficiency_columnHeader.Text[0] != '\u0394' && comparison)
            {
                AntennaEfficiency_columnHeader.Text = '\u0394' + AntennaEfficiency_columnHeader.Text;
            }

            if (RadiationEfficiency_columnHeader.Text[0] == '\u0394' && !comparison)
            {
                RadiationEfficiency_columnHeader.Text = RadiationEfficiency_columnHeader.Text.Remove(0, 1);
            }
            else if (RadiationEfficiency_columnHeader.Text[0] != '\u0394' && comparison)
            {
                RadiationEfficiency_columnHeader.Text = '\u0394' + RadiationEfficiency_columnHeader.Text;
            }

            if (Gain_columnHeader.Text[0] == '\u0394' && !comparison)
            {
                Gain_columnHeader.Text = Gain_columnHeader.Text.Remove(0, 1);
            }
            else if (Gain_columnHeader.Text[0] != '\u0394' && comparison)
            {
                Gain_columnHeader.Text = '\u0394' + Gain_columnHeader.Text;
            }

            if (RealizedGain_columnHeader.Text[0] == '\u0394' && !comparison)
            {
                RealizedGain_columnHeader.Text = RealizedGain_columnHeader.Text.Remove(0, 1);
            }
            else if (RealizedGain_columnHeader.Text[0] != '\u0394' && comparison)
            {
                RealizedGain_columnHeader.Text = '\u0394' + RealizedGain_columnHeader.Text;
            }
        }

        /// <summary>
        /// Rebuilds the list for the selected node and reselects the row at the same index. A row
        /// must be selected on entry.
        /// </summary>
        private void RefreshListView()
        {
            TreeNode selected = Project_treeView.SelectedNode;
            int index = ScansResults_listView.SelectedItems[0].Index;
            Project_treeView.SelectedNode = null;
            Project_treeView.SelectedNode = selected;
            ScansResults_listView.SelectedItems.Clear();
            if (ScansResults_listView.Items.Count > 0)
            {
                // The same index is reselected, and it must still be in range after the rebuild.
                ScansResults_listView.Items[index].Selected = true;
            }
        }

        /// <summary>
        /// Copies the selected scan, keeps only the chosen row's result renumbered as ID 1, and
        /// installs the copy as the scan's golden, read-only reference with a Golden name prefix.
        /// Any existing child nodes are removed first, and the new golden node is added under the
        /// scan.
        /// </summary>
        private void MarkAsGoldenSample_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode selectednode = Project_treeView.SelectedNode;
            TreeViewNodeTag treeViewNodeTag = selectednode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                Scan scan = treeViewNodeTag.NodeScan;
                // Needs a scan with results and a selected row.
                if (scan != null && scan.ScanResults.Count > 0 && ScansResults_listView.SelectedItems.Count > 0)
                {
                    // The chosen result's ID comes from the first column of the first selected
                    // row.
                    int id = int.Parse(ScansResults_listView.SelectedItems[0].SubItems[0].Text);

                    using (new WaitCursor())
                    {
                        Scan goldenscan = new Scan(scan, true);
                        // Walks backwards so RemoveAt does not shift indices not yet visited. With
                        // IDs 1, 2, 3 and ID 2 chosen: 3 is removed, 2 becomes 1, and 1 is
                        // removed.
                        for (int i = goldenscan.ScanResults.Count - 1; i >= 0; i--)
                        {
                            if (goldenscan.ScanResults[i].ID != id)
                            {
                                goldenscan.ScanResults.RemoveAt(i);
                            }
                            else
                            {
                                goldenscan.ScanResults[i].ID = 1;
                            }
                        }
                        // Only the first child's view is closed before every child node is
                        // removed.
                        if (selectednode.Nodes.Count > 0)
                        {
                            TreeViewNodeTag parentTreeViewNodeTag = selectednode.Nodes[0].Tag as TreeViewNodeTag;
                            if (parentTreeViewNodeTag != null)
                            {
                                parentTreeViewNodeTag.NodeForm?.Close();
                            }
                            selectednode.Nodes.Clear();
                        }
                        // The scan's previous golden reference, if any, is replaced by this copy.
                        scan.GoldenScan = goldenscan;
                        scan.GoldenScan.Golden = true;
                        scan.GoldenScan.ReadOnly = true;
                        scan.GoldenScan.Name = "Golden " + scan.GoldenScan.Name;
                        // AddScanToTreeView admits it under the selected scan because Golden is
                        // now set, and selects the new node.
                        AddScanToTreeView(scan.GoldenScan);

                        // The scan itself is selected again afterwards.
                        Project_treeView.SelectedNode = selectednode;
                    }
                }
            }
        }

        /// <summary>
        /// CheckOnClick has already flipped the item when Click fires, so its state is copied into
        /// the scan, the headers are marked, and the list is rebuilt at the same row. Without a
        /// golden reference the item is unchecked again.
        /// </summary>
        private void ComparisonMode_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeViewNodeTag treeViewNodeTag = Project_treeView.SelectedNode.Tag as TreeViewNodeTag;
            if (treeViewNodeTag != null)
            {
                if (treeViewNodeTag.NodeScan.GoldenScan != null)
                {
                    treeViewNodeTag.NodeScan.ComparisonMode = ComparisonMode_ToolStripMenuItem.Checked;
                    RefreshListViewColumnHeaders(treeViewNodeTag.NodeScan.ComparisonMode);
                    RefreshListView();
                }
                else
                {
                    ComparisonMode_ToolStripMenuItem.Checked = false;
                }
            }
        }

        /// <summary>
        /// Refuses to close while a scan runs. With unsaved changes it asks: Cancel keeps the form
        /// open, Yes saves, No closes without saving. Result handlers on the listed rows are
        /// removed only when the close goes ahead.
        /// </summary>
        private void ProjectForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ScanIsRunning)
            {
                AppMessage.ShowMessage(AppMessage.ScanInProgressPleaseStopBEforeClosing);
                e.Cancel = true;
            }
            else if (Modified)
            {
                var result = AppMessage.ShowMessage(AppMessage.SaveChangesToThisProject, _emProject.ProjectName);
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }


                else if (result == DialogResult.Yes)
                {
                    SaveProject(false);

                    // SaveProject clears Modified only when it saved, so cancelling its file
                    // dialog keeps the form open.
                    e.Cancel = Modified;
                }
            }

            if (!e.Cancel)
            {
                UnregisterResultsUpdateEvent(Project_treeView.Nodes);
            }
        }

        /// <summary>
        /// Unhooks the results handler from every row in the list, once for each RFScanForm node
        /// found; only the rows currently in the list are covered. S11 rows have no RF values.
        /// </summary>
        private void UnregisterResultsUpdateEvent(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                TreeViewNodeTag treeViewNodeTag = node.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    if (treeViewNodeTag.NodeForm is RFScanForm)
                    {
                        foreach (var item in ScansResults_listView.Items)
                        {
                            ListViewNodeTag listViewtag = (ListViewNodeTag)((ListViewItem)item).Tag;
                            // The null-conditional skips rows whose results have no RF values,
                            // such as S11 rows.
                            listViewtag.Results.RFScanValues?.ScanResults.UnregisterResultsUpdateEvent(OnResultsUpdateEvent);
                        }
                    }
                }
                UnregisterResultsUpdateEvent(node.Nodes);
            }
        }

        /// <summary>
        /// Moves the form to the top-left and splits the project panel's height into fifths: one
        /// for the tree, two for the list and two for the charts. A panel of 844 pixels gives 168,
        /// 336 and 336.
        /// </summary>
        private void ProjectForm_Shown(object sender, EventArgs e)
        {
            Top = 0;
            Left = 0;

            int h = Project_panel.Height / 5;
            Project_treeView.Height = h;
            ScansResults_listView.Height = 2 * h;
            ResultsCharts_tabControl.Height = 2 * h;
        }

        /// <summary>
        /// Only the first activation moves the form; later ones leave it where the user put it.
        /// </summary>
        private void ProjectForm_Activated(object sender, EventArgs e)
        {
            if (_firstActivated)
            {
                Top = 0;
                Left = 0;
                _firstActivated = false;
            }
        }

        /// <summary>
        /// Refits RF views that are maximised or at the panel's origin to the panel's size at the
        /// origin in the Normal state; views moved elsewhere and S11 views are left as they are.
        /// Recurses into child nodes.
        /// </summary>
        private void ProjectFormClientPanelResize(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                TreeViewNodeTag treeViewNodeTag = node.Tag as TreeViewNodeTag;
                if (treeViewNodeTag != null)
                {
                    RFScanForm form = treeViewNodeTag.NodeForm as RFScanForm;

                    if (form != null)
                    {
                        // A view counts as docked when it is maximised or sits at the origin.
                        if (form.WindowState == FormWindowState.Maximized || (form.Top == 0 && form.Left == 0))
                        {
                            form.WindowState = FormWindowState.Normal;
                            form.Height = ProjectFormClient_panel.Height;
                            form.Width = ProjectFormClient_panel.Width;
                            form.Top = 0;
                            form.Left = 0;
                        }
                    }
                }
                ProjectFormClientPanelResize(node.Nodes);
            }
        }

        /// <summary>
        /// Every resize of the client panel refits the views across the whole tree.
        /// </summary>
        private void ProjectFormClient_panel_Resize(object sender, EventArgs e)
        {
            ProjectFormClientPanelResize(Project_treeView.Nodes);
        }

        private void ProjectForm_FormClosed(object sender, FormClosedEventArgs e)
        {

        }
    }
}

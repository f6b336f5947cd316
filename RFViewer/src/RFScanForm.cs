#region ********** Using Directives **********

using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using Shared;
using Shared.Utils;
using Shared.FarField;

using SharedControls;
using SharedControls.Controls;
using SharedControls.Forms;

#endregion ***** Using Directives ****

namespace RFViewer
{
    /// <summary>
    /// Holds one Scan for its whole life through the readonly _scan field, while the result on
    /// screen changes through UpdateViewResults. All control access happens on the UI thread: both
    /// event handlers check InvokeRequired and re-enter themselves through Invoke before touching
    /// any view, caption or tab.
    /// </summary>
    public class RFScanForm : System.Windows.Forms.Form
    {
        #region Public Declarations ===============================================================

        /// <summary>
        /// Chooses which group of fixed tab pages UpdateTabControls puts into the four panes. It is
        /// changed by the RFDisplayMode setter and by every Copy method, and each of those rebuilds
        /// the panes right after setting it.
        /// </summary>
        public enum DisplayMode
        {
            /// <summary>
            /// Four panes of two pages each: Hx amplitude, Hy amplitude, Hx phase and Hy phase,
            /// with the 3D page at index 0 and the 2D page at index 1.
            /// </summary>
            NearField,
            /// <summary>
            /// Top-left gets the combined, theta and phi 3D pages, top-right the matching 2D chart
            /// pages, and each bottom pane one bi-section cut chart.
            /// </summary>
            FarFieldLinear,
            /// <summary>
            /// Top panes get four pages each (combined, RHCP, LHCP, axial ratio) and each bottom
            /// pane one circular bi-section cut chart.
            /// </summary>
            FarFieldCircular,
        };

        #endregion Public Delcarations

        #region Private Declarations ==============================================================

        /* Tag */
        private enum TabTagViewType
        {
            /// <summary>
            /// Each member is stored in exactly one TabPage.Tag by SetTabTags, and UpdateTabViews
            /// switches on it to decide what data the selected page gets. Only identity matters:
            /// the members are compared in switch statements and never converted to numbers.
            /// </summary>
            HxAmplitude3D,
            HxAmplitude2D,
            HyAmplitude3D,
            HyAmplitude2D,
            HxPhase3D,
            HxPhase2D,
            HyPhase3D,
            HyPhase2D,
            /// <summary>
            /// The seven far-field 3D members (three linear, four circular) all map to the single
            /// FarField_rfScanView3D, which UpdateTabViews moves into whichever of their pages is
            /// selected.
            /// </summary>
            LinearCombined3D,
            Theta3D,
            Phi3D,
            /// <summary>
            /// The seven far-field 2D members share FarField_chartView in the same way, so a 2D
            /// page only shows content after it has been selected and filled.
            /// </summary>
            LinearCombined2D,
            Theta2D,
            Phi2D,
            /// <summary>
            /// The four bi-section members use two charts: the _00 pages share FarField00_chartView
            /// for the first cut, the _90 pages share FarField90_chartView for the second cut.
            /// </summary>
            BiSectionLinear_00,
            BiSectionLinear_90,
            CircularCombined3D,
            RHCP3D,
            LHCP3D,
            AxialRatio3D,
            CircularCombined2D,
            RHCP2D,
            LHCP2D,
            AxialRatio2D,
            BiSectionCircular_00,
            BiSectionCircular_90,
        }

        /// <summary>
        /// Set to NearField by the constructor. Assigning it alone changes nothing on screen; the
        /// panes follow it only once UpdateTabControls runs, which every writer of this field does
        /// immediately afterwards.
        /// </summary>
        private DisplayMode _displayMode;

        /// <summary>
        /// Legend unit for the near-field amplitude views and for any view whose Properties dialog
        /// is confirmed. It holds the enum default until the DisplayUnits setter runs; the
        /// constructor does not read the unit back from the scan.
        /// </summary>
        private Shared.Utils.DisplayUnits.Units _displayUnit;

        /// <summary>
        /// Kept in step with the scan by the AmplitudeFFTFilterFreq setter; within this form it is
        /// otherwise only read back by the getter.
        /// </summary>
        private int _amplitudeFFTFilterFreq;

        /// <summary>
        /// Same pattern as the filter frequency: written through to the scan and otherwise only
        /// returned by the getter.
        /// </summary>
        private FarField.TransformationType _farFieldTransformationType;

        /// <summary>
        /// The result currently on screen, or null when none is loaded. Null makes HasResults
        /// false, sends UpdateTabViews into its no-data branch, and makes the cut-angle scroll
        /// handlers and Define Cuts do nothing.
        /// </summary>
        private ScanResults _scanResults;

        /// <summary>
        /// Taken from the tree node tag once and never replaced. Device checks, ownership, run
        /// control, the result list and the unit and filter settings all go through this one
        /// object.
        /// </summary>
        private readonly Scan _scan;

        /// <summary>
        /// Link back to the tree: title-bar clicks use it to select this scan's node and result
        /// item, and FormClosed clears its form reference.
        /// </summary>
        private readonly TreeViewNodeTag _treeViewNodeTag;

        /// <summary>
        /// Copied from Run's argument and handed to Scan.Setup: true when started through
        /// RunContinuously, false through RunOnce or a plain Run call.
        /// </summary>
        private bool _continuance;

        /// <summary>
        /// ID most recently requested through UpdateViewResults, kept even when no result has that
        /// ID; it starts at 0. OnResultsUpdateEvent compares each sender's owner ID with it to
        /// decide whether an update concerns the result on screen.
        /// </summary>
        private int _currentDisplyedResultId;

        /// <summary>
        /// The four last-selected fields remember one page per pane. UpdateTabViews overwrites them
        /// whenever it fills a page, and SetLastSelectedTab reads them after a mode switch; a
        /// remembered page from another mode is not in the pane and is replaced by the pane's first
        /// page.
        /// </summary>
        private TabPage _topLeftLastSelectedTab;

        private TabPage _topRightLastSelectedTab;

        private TabPage _bottomLeftLastSelectedTab;

        private TabPage _bottomRightLastSelectedTab;

        /// <summary>
        /// Index into the phi coordinate values of the loaded result, not an angle in degrees.
        /// UpdateTabViews writes it into the results as Cut1Index, passes it to the far-field 3D
        /// view and uses it as the cut track bar value; the first track bar of the cut-angle form
        /// changes it.
        /// </summary>
        private int _firtsCutAngleIndex = 0;

        /// <summary>
        /// Second cut index, 45 by default. Being an index, the angle it selects depends on the phi
        /// samples of the result, and the track bar assignments in UpdateTabViews and Define Cuts
        /// need at least 46 phi values to accept it.
        /// </summary>
        private int _secondCutAngleIndex = 45;

        /// <summary>
        /// A single instance serves the whole life of this form. Define Cuts sets its phi data and
        /// track bar ranges and shows it without a dialog; Dispose releases it together with the
        /// designer components.
        /// </summary>
        private readonly FarFieldCutsAngleForm _farFieldCutsAngleForm;

        /// <summary>
        /// Phi texts for the first and second cut chart captions, in the two-decimal form
        /// UpdateTabViews writes. These defaults stay until a combined linear 3D page has been
        /// filled from a result that has phi coordinates.
        /// </summary>
        private string _cut1ValueText = "00.00";
        private string _cut2ValueText = "90.00";

        #endregion Private Delcarations

        #region Constructor =======================================================================

        /// <summary>
        /// Builds the form for the scan in the tree node tag. The order matters: tags must be set
        /// before the first UpdateTabViews call, controls sized from the scanner before data
        /// arrives, and the display mode and last-selected tabs set before UpdateTabControls adds
        /// the first pages.
        /// </summary>
        public RFScanForm(TreeViewNodeTag treeViewNodeTag)
        {
            // Creates every control and wires the designer events first; each step below sets
            // properties on those controls.
            InitializeComponent();

            // The export progress bar is docked across the top of the form and hidden, replacing
            // the designer's position and size; its range is 0 to 100.
            this.ExportProgressBar.Visible = false;
            this.ExportProgressBar.Location = new Point(20, 20);
            this.ExportProgressBar.Width = 200;
            this.ExportProgressBar.Height = 24;
            this.ExportProgressBar.Dock = DockStyle.Top;
            this.ExportProgressBar.Minimum = 0;
            this.ExportProgressBar.Maximum = 100;
            this.ExportProgressBar.Value = 0;

            _farFieldCutsAngleForm = new FarFieldCutsAngleForm();
            // The cut-angle form lives as long as this form and reports track bar moves back here;
            // it is created once and shown again by Define Cuts.
            _farFieldCutsAngleForm.FirstCutAngle_trackBar.Scroll += FirstCutAngle_trackBar_Scroll;
            _farFieldCutsAngleForm.SecondCutAngle_trackBar.Scroll += SecondCutAngle_trackBar_Scroll;

            _cut1ValueText = "00.00";
            _cut2ValueText = "90.00";

            // The tag is stored and the scan read from it before any step that uses _scan: the
            // caption, the result subscriptions and InitNearFieldControls, which needs the scanner
            // type.
            _treeViewNodeTag = treeViewNodeTag;
            _scan = _treeViewNodeTag.NodeScan;

            // The window caption becomes the scan's name, replacing the designer text.
            this.Text = _scan.Name;

            foreach (var results in _scan.ScanResults)
            {
                // Subscribes to every existing result so recalculations redraw the form;
                // FormClosing removes these subscriptions so the results stop calling a closed
                // form.
                results.RFScanValues.ScanResults.RegisterResultsUpdateEvent(OnResultsUpdateEvent);
            }

            SetTabTags();
            InitNearFieldControls();
            InitFarFieldControls();
            ResetSpliters();
            _continuance = false;
            _currentDisplyedResultId = 0;
            // Nothing is shown until UpdateViewResults loads a result; until then HasResults is
            // false.
            _scanResults = null;
            _displayMode = DisplayMode.NearField;
            // The remembered tabs start on the near-field 3D pages, so the first UpdateTabControls
            // selects index 0 in every pane.
            _topLeftLastSelectedTab = HxAmplitude3D_tabPage;
            _topRightLastSelectedTab = HyAmplitude3D_tabPage;
            _bottomLeftLastSelectedTab = HxPhase3D_tabPage;
            _bottomRightLastSelectedTab = HyPhase3D_tabPage;
            // Set before UpdateTabControls so the context menu offers Define Cuts for the
            // far-field 3D view.
            FarField_rfScanView3D.ScanViewType = RFScanView3D.RFScanViewType.LinearRealEvenXEvenY;
            // Fills the panes for near-field mode; SetLastSelectedTab then runs UpdateTabViews on
            // each pane, and with no result loaded yet only the amplitude legends are set and
            // repainted.
            UpdateTabControls();
        }

        /// <summary>
        /// Each Copy method switches the display mode, rebuilds the panes, selects the tab that
        /// holds the view and copies the view to the clipboard. Selecting the tab matters because
        /// far-field pages share one view and the copy takes whatever it shows at that moment.
        /// </summary>
        public void CopyHxAmplitude_rfScanView()
        {
            _displayMode = DisplayMode.NearField;
            UpdateTabControls();
            // Index 1 is the 2D page in near-field mode, index 0 the 3D page, following the order
            // pages are added in UpdateTabControls.
            TopLeft_tabControl.SelectedIndex = 1;
            // Setting index 1 raises SelectedIndexChanged when the selection actually moves, which
            // runs UpdateTabViews for the 2D page before the copy. When the 2D page was already
            // the remembered one no event fires, but SetLastSelectedTab has just refreshed the
            // pane.
            Utils.CopyImageToClipboard(HxAmplitude_rfScanView);
        }

        /// <summary>
        /// Same pattern in the top-right pane: near-field mode, index 1 for the 2D Hy amplitude
        /// page, then copy.
        /// </summary>
        public void CopyHyAmplitude_rfScanView()
        {
            _displayMode = DisplayMode.NearField;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 1;
            Utils.CopyImageToClipboard(HyAmplitude_rfScanView);
        }

        public void CopyHxPhase_rfScanView()
        {
            _displayMode = DisplayMode.NearField;
            UpdateTabControls();
            BottomLeft_tabControl.SelectedIndex = 1;
            Utils.CopyImageToClipboard(HxPhase_rfScanView);
        }

        public void CopyHyPhase_rfScanView()
        {
            _displayMode = DisplayMode.NearField;
            UpdateTabControls();
            BottomRight_tabControl.SelectedIndex = 1;
            Utils.CopyImageToClipboard(HyPhase_rfScanView);
        }

        /// <summary>
        /// The 3D variants select index 0 of the same pane, which holds the 3D page after
        /// UpdateTabControls.
        /// </summary>
        public void CopyHxAmplitude_rfScanView3D()
        {
            _displayMode = DisplayMode.NearField;
            UpdateTabControls();
            TopLeft_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(HxAmplitude_rfScanView3D);
        }

        public void CopyHyAmplitude_rfScanView3D()
        {
            _displayMode = DisplayMode.NearField;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(HyAmplitude_rfScanView3D);
        }

        public void CopyHxPhase_rfScanView3D()
        {
            _displayMode = DisplayMode.NearField;
            UpdateTabControls();
            BottomLeft_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(HxPhase_rfScanView3D);
        }

        public void CopyHyPhase_rfScanView3D()
        {
            _displayMode = DisplayMode.NearField;
            UpdateTabControls();
            BottomRight_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(HyPhase_rfScanView3D);
        }

        /// <summary>
        /// Every top-left far-field page shows the same FarField_rfScanView3D. Selecting a page
        /// moves that view into it and loads the page's data, so the combined, theta and phi copies
        /// capture one control with three different contents.
        /// </summary>
        public void CopyLinearCombined3D()
        {
            _displayMode = DisplayMode.FarFieldLinear;
            UpdateTabControls();
            // Far-field tab indices follow the Add order in UpdateTabControls; changing that order
            // changes which data these methods copy.
            TopLeft_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(FarField_rfScanView3D);
        }

        /// <summary>
        /// Index 1 is the theta page. If the result has no phi coordinates the theta case stops
        /// early and the view is neither moved nor refilled, so the copy takes whatever it showed
        /// last.
        /// </summary>
        public void CopyLinearTheta3D()
        {
            _displayMode = DisplayMode.FarFieldLinear;
            UpdateTabControls();
            TopLeft_tabControl.SelectedIndex = 1;
            Utils.CopyImageToClipboard(FarField_rfScanView3D);
        }

        public void CopyLinearPhi3D()
        {
            _displayMode = DisplayMode.FarFieldLinear;
            UpdateTabControls();
            TopLeft_tabControl.SelectedIndex = 2;
            Utils.CopyImageToClipboard(FarField_rfScanView3D);
        }

        /// <summary>
        /// The 2D copies capture FarField_chartView after UpdateTabViews has cleared and refilled
        /// it for the selected page. When the page's chart list is null or empty that case is
        /// skipped and the chart keeps its previous entries.
        /// </summary>
        public void CopyLinearCombined2D()
        {
            _displayMode = DisplayMode.FarFieldLinear;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(FarField_chartView);
        }

        public void CopyLinearTheta2D()
        {
            _displayMode = DisplayMode.FarFieldLinear;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 1;
            Utils.CopyImageToClipboard(FarField_chartView);
        }

        public void CopyLinearPhi2D()
        {
            _displayMode = DisplayMode.FarFieldLinear;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 2;
            Utils.CopyImageToClipboard(FarField_chartView);
        }

        /// <summary>
        /// In far-field mode each bottom pane holds a single page, so index 0 is the only choice;
        /// the copy takes FarField00_chartView for the first cut and FarField90_chartView for the
        /// second.
        /// </summary>
        public void CopyBiSectionLinear_00()
        {
            _displayMode = DisplayMode.FarFieldLinear;
            UpdateTabControls();
            BottomLeft_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(FarField00_chartView);
        }

        public void CopyBiSectionLinear_90()
        {
            _displayMode = DisplayMode.FarFieldLinear;
            UpdateTabControls();
            BottomRight_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(FarField90_chartView);
        }

        /// <summary>
        /// Circular copies capture the same shared view and charts as the linear ones; the display
        /// mode decides which pages hold them and so which data they show.
        /// </summary>
        public void CopyCircularCombined3D()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            TopLeft_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(FarField_rfScanView3D);
        }

        public void CopyRHCP3D()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            TopLeft_tabControl.SelectedIndex = 1;
            Utils.CopyImageToClipboard(FarField_rfScanView3D);
        }

        public void CopyLHCP3D()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            TopLeft_tabControl.SelectedIndex = 2;
            Utils.CopyImageToClipboard(FarField_rfScanView3D);
        }

        /// <summary>
        /// Index 3 exists only in circular mode, where the top panes hold four pages and axial
        /// ratio is the last of them.
        /// </summary>
        public void CopyAxialRatio3D()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            TopLeft_tabControl.SelectedIndex = 3;
            Utils.CopyImageToClipboard(FarField_rfScanView3D);
        }

        public void CopyCircularCombined2D()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(FarField_chartView);
        }

        public void CopyRHCP2D()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 1;
            Utils.CopyImageToClipboard(FarField_chartView);
        }

        public void CopyLHCP2D()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 2;
            Utils.CopyImageToClipboard(FarField_chartView);
        }

        public void CopyAxialRatio2D()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            TopRight_tabControl.SelectedIndex = 3;
            Utils.CopyImageToClipboard(FarField_chartView);
        }

        public void CopyBiSectionCircular_00()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            BottomLeft_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(FarField00_chartView);
        }

        public void CopyBiSectionCircular_90()
        {
            _displayMode = DisplayMode.FarFieldCircular;
            UpdateTabControls();
            BottomRight_tabControl.SelectedIndex = 0;
            Utils.CopyImageToClipboard(FarField90_chartView);
        }

        /// <summary>
        /// Setting the mode always rebuilds all four panes, even when the mode is unchanged.
        /// </summary>
        public DisplayMode RFDisplayMode
        {
            set
            {
                _displayMode = value;
                UpdateTabControls();
            }

            get
            {
                return _displayMode;
            }
        }

        /// <summary>
        /// Public way to repaint every pane from the current result; it forwards straight to
        /// UpdateAllViews.
        /// </summary>
        public void DebugUpdateAllViews()
        {
            UpdateAllViews();
        }

        #endregion ***** Constructor ***************************************************************

        #region Public Properies ==================================================================

        /// <summary>
        /// The unit is also stored on the scan, then every visible view is redrawn so the legends
        /// and values match.
        /// </summary>
        public DisplayUnits.Units DisplayUnits
        {
            set
            {
                // The form's field is set first because UpdateAllViews and UpdateTabViews read
                // _displayUnit, not the scan, for the amplitude legends.
                _displayUnit = value;
                _scan.DisplayUnits = _displayUnit;
                UpdateAllViews();
            }

            get
            {
                return _displayUnit;
            }
        }

        /// <summary>
        /// Stored on the scan as well; the visible views are redrawn afterwards.
        /// </summary>
        public int AmplitudeFFTFilterFreq
        {
            set
            {
                _amplitudeFFTFilterFreq = value;
                _scan.AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq;
                UpdateAllViews();
            }

            get
            {
                return _amplitudeFFTFilterFreq;
            }
        }

        /// <summary>
        /// Stored on the scan only; unlike the other setters it does not redraw, the views update
        /// when the results report the new transformation.
        /// </summary>
        public FarField.TransformationType FarFieldTransformationType
        {
            set
            {
                _farFieldTransformationType = value;
                _scan.FarFieldTransformationType = _farFieldTransformationType;
            }

            get
            {
                return _farFieldTransformationType;
            }
        }

        /// <summary>
        /// True once UpdateViewResults has found a result for the requested ID; a later request for
        /// an ID with no match makes it false again.
        /// </summary>
        public bool HasResults
        {
            get { return _scanResults != null; }
        }

        #endregion **** Public Properies

        #region Public Methods ====================================================================

        /// <summary>
        /// Loads the result with the given ID from the scan and refreshes all panes. The first
        /// argument is not used; the result is looked up by ID. Nothing happens when the ID equals
        /// the one already shown, which includes the starting value 0.
        /// </summary>
        public void UpdateViewResults(ScanResults results1, int resultId)
        {
            // Example: with ID 3 on screen, a call with ID 3 returns at once without redrawing,
            // while a call with ID 4 clears the result, searches the list and redraws all panes.
            if (_currentDisplyedResultId != resultId)
            {
                // Cleared first so an ID with no matching result leaves the form showing no data
                // instead of the previous result.
                _scanResults = null;
                _currentDisplyedResultId = resultId;
                // Linear search over the scan's list; the first result with a matching ID is
                // taken, so with duplicate IDs the earliest one is shown.
                foreach (var res in _scan.ScanResults)
                {
                    if (res.ID == _currentDisplyedResultId)
                    {
                        _scanResults = res;
                        // Registering again for the chosen result's updates; the constructor
                        // already registers every result known then, so results added later are
                        // covered here.
                        _scanResults.RFScanValues.ScanResults.RegisterResultsUpdateEvent(OnResultsUpdateEvent);
                        break;
                    }
                }
                // Redraws all four panes whether or not a match was found.
                UpdateAllViews();
            }
        }

        /// <summary>
        /// Fills only the selected view in each pane; pages not selected keep their older data
        /// until their tab is chosen. Top-left runs first, so in linear mode the combined 3D case
        /// refreshes the cut texts before the bottom panes build their captions in the same pass.
        /// </summary>
        public void UpdateAllViews()
        {
            UpdateTabViews(TopLeft_tabControl);
            UpdateTabViews(TopRight_tabControl);
            UpdateTabViews(BottomLeft_tabControl);
            UpdateTabViews(BottomRight_tabControl);
        }

        /// <summary>
        /// Checks that the scan can start: a scanner must be assigned, and a VNA and power meter
        /// when the scan needs them; every device in use must be owned by this scan; the scanner
        /// licence must be valid and not expired. Each failure shows a modal message owned by this
        /// form and returns false.
        /// </summary>
        public bool CanRun()
        {
            // Checked first because the ownership test further down reads _scan.Daq.Owner without
            // testing _scan.Daq for null.
            if (_scan.Daq == null)
            {
                var dlg = new ConfirmMessageBoxForm("Settings Error", "Scanner not set for this scan.\nPlease use Settings to assign s Scanner.", "", false)
                {
                    Owner = this
                };
                dlg.ShowDialog();
                return false;
            }

            // InstrumentRequired gates this test, so a scan that does not need a VNA passes with
            // none assigned; the power meter test below works the same way.
            if (_scan.Instrument == null && _scan.InstrumentRequired)
            {
                var dlg = new ConfirmMessageBoxForm("Settings Error", "VNA not set for this scan.\nPlease use Settings to assign s VNA.", "", false)
                {
                    Owner = this
                };
                dlg.ShowDialog();
                return false;
            }

            if (_scan.PowerMeter == null && _scan.PowerMeterRequired)
            {
                var dlg = new ConfirmMessageBoxForm("Settings Error", "Power Meter not set for this scan.\nPlease use Settings to assign s Power Meter.", "", false)
                {
                    Owner = this
                };
                dlg.ShowDialog();
                return false;
            }

            // One shared device owned by another scan is enough to enter the ownership step; a
            // device not required by the scan is never checked or taken over.
            if (_scan.Daq.Owner != _scan || (_scan.Instrument != null && _scan.Instrument.Owner != _scan && _scan.InstrumentRequired) || (_scan.PowerMeter != null && _scan.PowerMeter.Owner != _scan && _scan.PowerMeterRequired))
            {
                var ownershipOfInstruments = false;
                // A stored preference lets ownership be taken over without asking; it defaults to
                // false when not yet saved.
                ApplicationPreferences.Get(ApplicationPreferences.AlwaysSetOwnershipForCurrentRunningScan, ref ownershipOfInstruments);
                // With the stored preference on, every required device plus the scanner is
                // assigned to this scan without any dialog.
                if (ownershipOfInstruments)
                {
                    if (_scan.Instrument != null && _scan.InstrumentRequired)
                    {
                        _scan.Instrument.Owner = _scan;
                    }

                    if (_scan.PowerMeter != null && _scan.PowerMeterRequired)
                    {
                        _scan.PowerMeter.Owner = _scan;
                    }

                    _scan.Daq.Owner = _scan;
                }
                else
                {

                    var dlg = new ConfirmMessageBoxForm("Settings Error", "Scanner/Instruments not owned by this scan.\nDo you want to set ownership to this scan?", "Always set ownership for current running scan.", true)
                    {
                        Owner = this
                    };
                    dlg.ShowDialog();
                    // Any result other than OK, such as closing the dialog, changes no owner and
                    // saves no preference; the check that follows then fails and the method
                    // returns false.
                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        // The dialog's checkbox value is saved only when the user agrees, so
                        // declining never turns on automatic takeover.
                        ApplicationPreferences.Set(ApplicationPreferences.AlwaysSetOwnershipForCurrentRunningScan, dlg.DoNotCheckboxChecked);
                        if (_scan.Instrument != null && _scan.InstrumentRequired)
                        {
                            _scan.Instrument.Owner = _scan;
                        }

                        if (_scan.PowerMeter != null && _scan.PowerMeterRequired)
                        {
                            _scan.PowerMeter.Owner = _scan;
                        }

                        _scan.Daq.Owner = _scan;
                    }
                }
            }

            // Ownership is checked again because the user may have declined; in that case the
            // method ends with false and no further message.
            if (_scan.Daq != null && _scan.Daq.Owner == _scan && ((_scan.Instrument != null && _scan.Instrument.Owner == _scan) || !_scan.InstrumentRequired) && ((_scan.PowerMeter != null && _scan.PowerMeter.Owner == _scan) || !_scan.PowerMeterRequired))
            {
                // The licence is read from the scanner only, and only after ownership is settled.
                if (!_scan.Daq.License.Valid || _scan.Daq.License.Expired())
                {
                    var dlg = new ConfirmMessageBoxForm("License Error", "License has expired or not valid.", "", false)
                    {
                        Owner = this
                    };
                    dlg.ShowDialog();
                    return false;
                }

                // Reached only when the scanner and every required instrument belong to this scan
                // and the scanner licence is valid and unexpired.
                return true;
            }

            return false;
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Both entry points go through Run, differing only in the flag passed on to Scan.Setup.
        /// </summary>
        public bool RunContinuously()
        {
            return Run(true);
        }

        public bool RunOnce()
        {
            return Run();
        }

        /// <summary>
        /// Starts the scan once CanRun passes. The continuance flag is kept before CanRun because
        /// Setup receives it.
        /// </summary>
        public bool Run(bool continuance = false)
        {
            _continuance = continuance;
            if (CanRun())
            {
                Reset();
                // The ownership check is repeated because CanRun only returns true after the
                // scanner belongs to this scan.
                if (_scan != null && _scan.Daq != null && _scan.Daq.Owner == _scan)
                {
                    // Unsubscribing first keeps repeated runs from adding the handler twice, which
                    // would process each event twice.
                    _scan.InstrumentUpdateEvent -= OnInstrumentUpdateEvent;
                    _scan.InstrumentUpdateEvent += OnInstrumentUpdateEvent;
                    // Start runs only when Setup succeeds; a false result from Setup leaves the
                    // scan not started and returns false.
                    if (_scan.Setup(_continuance))
                    {
                        // Start is called on the calling thread right after Setup; events the scan
                        // raises from here on reach OnInstrumentUpdateEvent, subscribed just
                        // above.
                        _scan.Start();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only clears the scan's run flag; the scan ends in its own time and completion arrives
        /// through OnInstrumentUpdateEvent.
        /// </summary>
        public void Stop()
        {
            _scan.KeepRunning = false;
        }

        public void UpdateProperties()
        {
        }

        #endregion **** Public Methods

        #region Events ============================================================================

        /// <summary>
        /// Delegate used to wrap OnInstrumentUpdateEvent for Control.Invoke; it has the same
        /// signature as EventHandler.
        /// </summary>
        public delegate void InstrumentUpdateEventDelegate(object sender, EventArgs e);

        /// <summary>
        /// Raised on the UI thread with this form as sender for state updates, completion and scan
        /// errors, after this form has handled them; handlers receive the scan's own event
        /// arguments unchanged.
        /// </summary>
        public event EventHandler InstrumentUpdateEvent;

        #region --- Control Event Delegates ---

        /// <summary>
        /// Same role for the Invoke call in OnResultsUpdateEvent.
        /// </summary>
        public delegate void ResultsUpdateEventDelegate(object sender, EventArgs e);

        #endregion ---- Control Event Delegates -----

        #endregion ***** Events *********************************************************************

        #region Private Methods ===================================================================

        /// <summary>
        /// Sizes all eight near-field views from the scanner type of this scan, overriding the
        /// designer's 24 by 16 grid. The 3D views get Init after their size is set.
        /// </summary>
        private void InitNearFieldControls()
        {
            // A Scanner built from the scan's scanner type; only its Rows, Columns and
            // LabelsSpread are read.
            var scanner = new Scanner(_scan.ScannerType);

            // Rows, Columns and LabelsSpread are copied identically to all eight near-field views,
            // so the 2D and 3D pages of a pane draw the same grid.
            this.HxAmplitude_rfScanView.Rows = scanner.Rows;
            this.HxAmplitude_rfScanView.Columns = scanner.Columns;
            this.HxAmplitude_rfScanView.LabelsSpread = scanner.LabelsSpread;
            // All views share one context menu; its Opening handler decides the items for each
            // view.
            this.HxAmplitude_rfScanView.ContextMenuStrip = this.ScanView_contextMenuStrip;

            this.HyAmplitude_rfScanView.Rows = scanner.Rows;
            this.HyAmplitude_rfScanView.Columns = scanner.Columns;
            this.HyAmplitude_rfScanView.LabelsSpread = scanner.LabelsSpread;
            this.HyAmplitude_rfScanView.ContextMenuStrip = this.ScanView_contextMenuStrip;

            this.HxPhase_rfScanView.Rows = scanner.Rows;
            this.HxPhase_rfScanView.Columns = scanner.Columns;
            this.HxPhase_rfScanView.LabelsSpread = scanner.LabelsSpread;
            this.HxPhase_rfScanView.ContextMenuStrip = this.ScanView_contextMenuStrip;

            this.HyPhase_rfScanView.Rows = scanner.Rows;
            this.HyPhase_rfScanView.Columns = scanner.Columns;
            this.HyPhase_rfScanView.LabelsSpread = scanner.LabelsSpread;
            this.HyPhase_rfScanView.ContextMenuStrip = this.ScanView_contextMenuStrip;

            this.HxAmplitude_rfScanView3D.Rows = scanner.Rows;
            this.HxAmplitude_rfScanView3D.Columns = scanner.Columns;
            this.HxAmplitude_rfScanView3D.LabelsSpread = scanner.LabelsSpread;
            this.HxAmplitude_rfScanView3D.ContextMenuStrip = this.ScanView_contextMenuStrip;
            this.HxAmplitude_rfScanView3D.Init();

            this.HyAmplitude_rfScanView3D.Rows = scanner.Rows;
            this.HyAmplitude_rfScanView3D.Columns = scanner.Columns;
            this.HyAmplitude_rfScanView3D.LabelsSpread = scanner.LabelsSpread;
            this.HyAmplitude_rfScanView3D.ContextMenuStrip = this.ScanView_contextMenuStrip;
            this.HyAmplitude_rfScanView3D.Init();

            this.HxPhase_rfScanView3D.Rows = scanner.Rows;
            this.HxPhase_rfScanView3D.Columns = scanner.Columns;
            this.HxPhase_rfScanView3D.LabelsSpread = scanner.LabelsSpread;
            this.HxPhase_rfScanView3D.ContextMenuStrip = this.ScanView_contextMenuStrip;
            this.HxPhase_rfScanView3D.Init();

            this.HyPhase_rfScanView3D.Rows = scanner.Rows;
            this.HyPhase_rfScanView3D.Columns = scanner.Columns;
            this.HyPhase_rfScanView3D.LabelsSpread = scanner.LabelsSpread;
            this.HyPhase_rfScanView3D.ContextMenuStrip = this.ScanView_contextMenuStrip;
            this.HyPhase_rfScanView3D.Init();
        }

        /// <summary>
        /// The far-field 3D view takes its grid from the data given later, so only the menu and
        /// Init are set here.
        /// </summary>
        private void InitFarFieldControls()
        {
            this.FarField_rfScanView3D.ContextMenuStrip = this.ScanView_contextMenuStrip;
            this.FarField_rfScanView3D.Init();
        }

        /// <summary>
        /// Tags tie each page to its view type; UpdateTabViews reads them instead of page names or
        /// positions.
        /// </summary>
        private void SetTabTags()
        {
            // One tag per page, 26 in all, each TabTagViewType member used exactly once.
            HxAmplitude3D_tabPage.Tag = TabTagViewType.HxAmplitude3D;
            HxAmplitude2D_tabPage.Tag = TabTagViewType.HxAmplitude2D;
            HyAmplitude3D_tabPage.Tag = TabTagViewType.HyAmplitude3D;
            HyAmplitude2D_tabPage.Tag = TabTagViewType.HyAmplitude2D;
            HxPhase3D_tabPage.Tag = TabTagViewType.HxPhase3D;
            HxPhase2D_tabPage.Tag = TabTagViewType.HxPhase2D;
            HyPhase3D_tabPage.Tag = TabTagViewType.HyPhase3D;
            HyPhase2D_tabPage.Tag = TabTagViewType.HyPhase2D;
            LinearCombined3D_tabPage.Tag = TabTagViewType.LinearCombined3D;
            Theta3D_tabPage.Tag = TabTagViewType.Theta3D;
            Phi3D_tabPage.Tag = TabTagViewType.Phi3D;
            LinearCombined2D_tabPage.Tag = TabTagViewType.LinearCombined2D;
            Theta2D_tabPage.Tag = TabTagViewType.Theta2D;
            Phi2D_tabPage.Tag = TabTagViewType.Phi2D;
            BiSectionLinear_00_tabPage.Tag = TabTagViewType.BiSectionLinear_00;
            BiSectionLinear_90_tabPage.Tag = TabTagViewType.BiSectionLinear_90;
            CircularCombined3D_tabPage.Tag = TabTagViewType.CircularCombined3D;
            RHCP3D_tabPage.Tag = TabTagViewType.RHCP3D;
            LHCP3D_tabPage.Tag = TabTagViewType.LHCP3D;
            AxialRatio3D_tabPage.Tag = TabTagViewType.AxialRatio3D;
            CircularCombined2D_tabPage.Tag = TabTagViewType.CircularCombined2D;
            RHCP2D_tabPage.Tag = TabTagViewType.RHCP2D;
            LHCP2D_tabPage.Tag = TabTagViewType.LHCP2D;
            AxialRatio2D_tabPage.Tag = TabTagViewType.AxialRatio2D;
            BiSectionCircular_00_tabPage.Tag = TabTagViewType.BiSectionCircular_00;
            BiSectionCircular_90_tabPage.Tag = TabTagViewType.BiSectionCircular_90;
        }

        /// <summary>
        /// Restores each pane's last chosen tab after UpdateTabControls has refilled the tab pages.
        /// A remembered page that does not belong to the current display mode is not in the
        /// control, so the pane falls back to its first tab.
        /// </summary>
        private void SetLastSelectedTab()
        {
            // Example: after far-field linear with the theta page remembered, switching to near
            // field leaves only the two Hx amplitude pages here, so index 0 (3D Hx amplitude) is
            // chosen. The handler call below then records that page, so the theta memory is lost
            // and a later far-field switch shows the combined page.
            if (TopLeft_tabControl.TabPages.Contains(_topLeftLastSelectedTab))
            {
                TopLeft_tabControl.SelectedTab = _topLeftLastSelectedTab;
            }
            else
            {
                TopLeft_tabControl.SelectedIndex = 0;
            }

            // The SelectedIndexChanged handler is called directly because assigning SelectedTab to
            // the tab that is already selected raises no event, and the views would otherwise keep
            // stale data after a mode change. The handler works only on its sender, so passing
            // each tab control here refreshes that control alone.
            TopLeft_tabControl_SelectedIndexChanged(TopLeft_tabControl, null);

            if (TopRight_tabControl.TabPages.Contains(_topRightLastSelectedTab))
            {
                TopRight_tabControl.SelectedTab = _topRightLastSelectedTab;
            }
            else
            {
                TopRight_tabControl.SelectedIndex = 0;
            }

            // All four panes use the same handler: the designer wires each tab control's
            // SelectedIndexChanged to it, and the sender tells it which pane to fill.
            TopLeft_tabControl_SelectedIndexChanged(TopRight_tabControl, null);

            if (BottomLeft_tabControl.TabPages.Contains(_bottomLeftLastSelectedTab))
            {
                BottomLeft_tabControl.SelectedTab = _bottomLeftLastSelectedTab;
            }
            else
            {
                BottomLeft_tabControl.SelectedIndex = 0;
            }

            TopLeft_tabControl_SelectedIndexChanged(BottomLeft_tabControl, null);

            if (BottomRight_tabControl.TabPages.Contains(_bottomRightLastSelectedTab))
            {
                BottomRight_tabControl.SelectedTab = _bottomRightLastSelectedTab;
            }
            else
            {
                BottomRight_tabControl.SelectedIndex = 0;
            }

            TopLeft_tabControl_SelectedIndexChanged(BottomRight_tabControl, null);

        }

        /// <summary>
        /// Rebuilds all four panes from the fixed set of tab pages for the current display mode.
        /// Pages are only moved in and out of the TabPages collections, never created, so their
        /// controls, tags and data survive a mode switch.
        /// </summary>
        private void UpdateTabControls()
        {
            // Every pane is emptied first so pages from the previous mode never stay next to pages
            // of the new one; clearing can change SelectedIndex and fire UpdateTabViews on a
            // control with fewer or no pages.
            TopLeft_tabControl.TabPages.Clear();
            TopRight_tabControl.TabPages.Clear();
            BottomLeft_tabControl.TabPages.Clear();
            BottomRight_tabControl.TabPages.Clear();

            switch (_displayMode)
            {
                case DisplayMode.NearField:
                    TopLeft_tabControl.TabPages.Add(HxAmplitude3D_tabPage);
                    TopLeft_tabControl.TabPages.Add(HxAmplitude2D_tabPage);
                    TopRight_tabControl.TabPages.Add(HyAmplitude3D_tabPage);
                    TopRight_tabControl.TabPages.Add(HyAmplitude2D_tabPage);

                    BottomLeft_tabControl.TabPages.Add(HxPhase3D_tabPage);
                    BottomLeft_tabControl.TabPages.Add(HxPhase2D_tabPage);
                    BottomRight_tabControl.TabPages.Add(HyPhase3D_tabPage);
                    BottomRight_tabControl.TabPages.Add(HyPhase2D_tabPage);

                    // Each mode ends by restoring the remembered pages and refreshing all four
                    // panes, whether or not their selection changed.
                    SetLastSelectedTab();
                    break;

                case DisplayMode.FarFieldLinear:
                    TopLeft_tabControl.TabPages.Add(LinearCombined3D_tabPage);
                    TopLeft_tabControl.TabPages.Add(Theta3D_tabPage);
                    TopLeft_tabControl.TabPages.Add(Phi3D_tabPage);
                    TopRight_tabControl.TabPages.Add(LinearCombined2D_tabPage);
                    TopRight_tabControl.TabPages.Add(Theta2D_tabPage);
                    TopRight_tabControl.TabPages.Add(Phi2D_tabPage);

                    BottomLeft_tabControl.TabPages.Add(BiSectionLinear_00_tabPage);
                    BottomRight_tabControl.TabPages.Add(BiSectionLinear_90_tabPage);

                    SetLastSelectedTab();
                    break;

                case DisplayMode.FarFieldCircular:
                    TopLeft_tabControl.TabPages.Add(CircularCombined3D_tabPage);
                    TopLeft_tabControl.TabPages.Add(RHCP3D_tabPage);
                    TopLeft_tabControl.TabPages.Add(LHCP3D_tabPage);
                    TopLeft_tabControl.TabPages.Add(AxialRatio3D_tabPage);
                    TopRight_tabControl.TabPages.Add(CircularCombined2D_tabPage);
                    TopRight_tabControl.TabPages.Add(RHCP2D_tabPage);
                    TopRight_tabControl.TabPages.Add(LHCP2D_tabPage);
                    TopRight_tabControl.TabPages.Add(AxialRatio2D_tabPage);

                    BottomLeft_tabControl.TabPages.Add(BiSectionCircular_00_tabPage);
                    BottomRight_tabControl.TabPages.Add(BiSectionCircular_90_tabPage);

                    SetLastSelectedTab();

                    break;
            }
        }
        #endregion ***** Private Methods ***********************************************************

        #region Form Controls Events ==============================================================

        /// <summary>
        /// Handles scan events raised by the scan, marshalled onto the UI thread because the
        /// handler touches controls. Invoke blocks the raising thread until the UI thread has
        /// handled the event.
        /// </summary>
        private void OnInstrumentUpdateEvent(object sender, EventArgs e)
        {
            // InvokeRequired is true when the event is raised on a thread other than the one that
            // created this form's handle.
            if (this.InvokeRequired)
            {
                // Re-enters this method on the UI thread with the same arguments; there
                // InvokeRequired is false and the event is handled below.
                this.Invoke(new InstrumentUpdateEventDelegate(OnInstrumentUpdateEvent), new object[] { sender, e });
                return;
            }

            // Precondition: the scan must raise ScanEventArgs here, as a direct cast is used
            // rather than a type test.
            var scanEventArgs = (ScanEventArgs)e;

            // Only near-field and far-field scans are handled; events from any other scan type are
            // ignored.
            switch (_scan.TypeOfScan)
            {
                case Scan.ScanType.NearField:
                case Scan.ScanType.FarField:

                    switch (scanEventArgs.EventType)
                    {
                        case ScanEventArgs.ScanEventType.StateUpdate:
                            // State updates, completion and errors are forwarded to listeners
                            // through InstrumentUpdateEvent with this form as sender; logger
                            // messages are dropped.
                            InstrumentUpdateEvent?.Invoke(this, e);
                            break;

                        case ScanEventArgs.ScanEventType.Logger:
                            break;

                        // The position of the default label does not matter in C#: Completed and
                        // ScanError below still match their own cases, and only unlisted event
                        // types fall to default.
                        default:
                            break;

                        case ScanEventArgs.ScanEventType.Completed:
                            // On completion the newest result is shown; Last throws if the scan
                            // has no results. UpdateViewResults changes nothing when that result
                            // is already shown.
                            UpdateViewResults(_scan.ScanResults.Last(), _scan.ScanResults.Last().ID);
                            // BringToFront raises this window above its siblings so the finished
                            // scan's results are in view before listeners are told.
                            BringToFront();
                            InstrumentUpdateEvent?.Invoke(this, e);
                            break;

                        case ScanEventArgs.ScanEventType.ScanError:
                            InstrumentUpdateEvent?.Invoke(this, e);
                            break;
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles result updates raised from the result objects, possibly on another thread.
        /// ObjectDisposedException is swallowed because events can still arrive after the form is
        /// disposed and closing must not fail on them.
        /// </summary>
        private void OnResultsUpdateEvent(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new ResultsUpdateEventDelegate(OnResultsUpdateEvent), new object[] { sender, e });
                }

                catch (ObjectDisposedException)
                {

                }
                return;
            }

            // A type test rather than a cast: any other EventArgs type is ignored without an
            // exception.
            if (e is DaqScanResults.ResultsEventArgs scanEventArgs)
            {
                switch (_scan.TypeOfScan)
                {
                    case Scan.ScanType.FarField:
                    case Scan.ScanType.NearField:

                        switch (scanEventArgs.EventType)
                        {
                            // Command and start events cause no redraw in this form and are
                            // ignored.
                            case DaqScanResults.ResultsEventArgs.ResultsEventType.DaqProbePulsesReadCommand:
                                break;

                            case DaqScanResults.ResultsEventArgs.ResultsEventType.DaqProbePulsesUpdateCommand:
                                break;

                            case DaqScanResults.ResultsEventArgs.ResultsEventType.DaqTriggerConfigureCommand:
                                break;

                            case DaqScanResults.ResultsEventArgs.ResultsEventType.DaqProbePulsesConfigureCommand:
                                break;

                            case DaqScanResults.ResultsEventArgs.ResultsEventType.RecalculateScanResults:
                                // Only recalculations of the result currently on screen trigger a
                                // redraw; updates for other results of the scan are ignored.
                                if (sender is DaqScanResults daqScanResults && daqScanResults.Owner.ID == _currentDisplyedResultId)
                                {
                                    UpdateAllViews();
                                }

                                break;

                            case DaqScanResults.ResultsEventArgs.ResultsEventType.ScanStarted:
                                break;

                            case DaqScanResults.ResultsEventArgs.ResultsEventType.FarFieldTransformationUpdated:
                                // Transformation changes redraw just like recalculations, and
                                // again only for the result on screen.
                                if (sender is DaqScanResults daqSr && daqSr.Owner.ID == _currentDisplyedResultId)
                                {
                                    UpdateAllViews();
                                }

                                break;
                        }
                        break;
                }
            }
        }

        private void RFScanFrom_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clears the tree node's reference so the node no longer points at this closed form.
            _treeViewNodeTag.NodeForm = null;
        }

        /// <summary>
        /// Unsubscribes from all current results before closing so they stop raising events into
        /// this form.
        /// </summary>
        private void RFScanForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The scan's event is removed as well, so a scan still running stops calling into this
            // form. Results registered later in UpdateViewResults are in the scan's list too, so
            // the loop unregisters them as well.
            _scan.InstrumentUpdateEvent -= OnInstrumentUpdateEvent;
            foreach (var results in _scan.ScanResults)
            {
                results.RFScanValues.ScanResults.UnregisterResultsUpdateEvent(OnResultsUpdateEvent);
            }
        }

        #endregion ***** Form Controls Events *******************************************************

        private void RFScanForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Title-bar click handler: brings the form forward and syncs the tree view and the results
        /// list to this scan, but only when the form is not TopMost.
        /// </summary>
        protected void OnTitlebarClick(Point pos)
        {
            if (!this.TopMost)
            {
                BringToFront();

                // Assigning SelectedNode selects this scan's node in its tree and raises that
                // tree's selection events.
                _treeViewNodeTag.Node.TreeView.SelectedNode = _treeViewNodeTag.Node;
                // Searching an empty list is skipped; FindItemWithText may return null when
                // ItemText matches nothing, so the item is checked before selecting it.
                if (_treeViewNodeTag.ResultsListView != null && _treeViewNodeTag.ResultsListView.Items.Count > 0)
                {
                    // FindItemWithText returns the first item whose text begins with ItemText, so
                    // a text that is a prefix of another item's text can select that other item.
                    var item = _treeViewNodeTag.ResultsListView.FindItemWithText(_treeViewNodeTag.ItemText);
                    if (item != null)
                    {
                        item.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Non-client mouse messages (WM_NCLBUTTONDOWN and WM_NCRBUTTONDOWN) are watched so a click
        /// on the title bar or frame selects this scan's tree node and result item; base.WndProc
        /// still runs afterwards, so dragging and the system menu keep working.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0xa1 || m.Msg == 0xa4)
            {
                // LParam packs the screen position as x in the low word and y in the high word,
                // which the Point(int) constructor unpacks.
                Point pos = new Point(m.LParam.ToInt32());
                // Runs before base.WndProc, so the node and item are selected before the system
                // starts a drag or opens the system menu.
                this.OnTitlebarClick(pos);
            }

            base.WndProc(ref m);
        }

        private void Interpolation_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item has CheckOnClick set, so Checked has already been toggled when Click runs;
            // the new state is applied to the four near-field 2D views only.
            HxAmplitude_rfScanView.InterpolationView = this.Interpolation_ToolStripMenuItem.Checked;
            HyAmplitude_rfScanView.InterpolationView = this.Interpolation_ToolStripMenuItem.Checked;
            HxPhase_rfScanView.InterpolationView = this.Interpolation_ToolStripMenuItem.Checked;
            HyPhase_rfScanView.InterpolationView = this.Interpolation_ToolStripMenuItem.Checked;

            // Each view is redrawn explicitly so the interpolation change shows at once.
            HxAmplitude_rfScanView.Redraw();
            HyAmplitude_rfScanView.Redraw();
            HxPhase_rfScanView.Redraw();
            HyPhase_rfScanView.Redraw();
        }

        /// <summary>
        /// Shows all four panes again and splits the client area in half both ways, e.g. a 1444 by
        /// 819 client gives a vertical split at 722 and a horizontal one at 409.
        /// </summary>
        private void ResetSpliters()
        {
            // All six panels are shown again first, undoing any maximise made by the caption
            // double-click handlers, and then the three splitters are centred.
            this.H_splitContainer.Panel1Collapsed = false;
            this.H_splitContainer.Panel2Collapsed = false;
            this.VTop_splitContainer.Panel1Collapsed = false;
            this.VTop_splitContainer.Panel2Collapsed = false;
            this.VBottom_splitContainer.Panel1Collapsed = false;
            this.VBottom_splitContainer.Panel2Collapsed = false;
            this.H_splitContainer.SplitterDistance = this.ClientRectangle.Height / 2;
            this.VTop_splitContainer.SplitterDistance = this.ClientRectangle.Width / 2;
            this.VBottom_splitContainer.SplitterDistance = this.ClientRectangle.Width / 2;
        }

        /// <summary>
        /// Double-clicking a caption maximises that pane by collapsing the other row and the other
        /// column; a second double-click while maximised restores the even split.
        /// </summary>
        private void TopLeftCaption_panel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Top-left is maximised when the bottom row and the right panel of the top row are
            // collapsed; only that exact state restores the split, any other state maximises this
            // pane.
            if (this.H_splitContainer.Panel2Collapsed == true && this.VTop_splitContainer.Panel2Collapsed == true)
            {
                ResetSpliters();
            }
            else
            {
                this.H_splitContainer.Panel2Collapsed = true;
                this.VTop_splitContainer.Panel2Collapsed = true;
            }
        }

        private void TopRightCaption_panel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Top-right is maximised when the bottom row and the top-left panel are collapsed.
            if (this.H_splitContainer.Panel2Collapsed == true && this.VTop_splitContainer.Panel1Collapsed == true)
            {
                ResetSpliters();
            }
            else
            {
                this.H_splitContainer.Panel2Collapsed = true;
                this.VTop_splitContainer.Panel1Collapsed = true;
            }
        }

        private void BottomLeftCaption_panel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Bottom-left is maximised when the top row and the bottom-right panel are collapsed.
            if (this.H_splitContainer.Panel1Collapsed == true && this.VBottom_splitContainer.Panel2Collapsed == true)
            {
                ResetSpliters();
            }
            else
            {
                this.H_splitContainer.Panel1Collapsed = true;
                this.VBottom_splitContainer.Panel2Collapsed = true;
            }
        }

        /// <summary>
        /// Same maximise and restore toggle as the other captions, for the bottom-right pane.
        /// </summary>
        private void BottpmRoghtCaption_panel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.H_splitContainer.Panel1Collapsed == true && this.VBottom_splitContainer.Panel1Collapsed == true)
            {
                ResetSpliters();
            }
            else
            {
                this.H_splitContainer.Panel1Collapsed = true;
                this.VBottom_splitContainer.Panel1Collapsed = true;
            }
        }

        private void ResetPositionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reads the view from the owning strip's Tag, whereas the Properties and Define Cuts
            // handlers use the strip's SourceControl.
            if (sender is ToolStripMenuItem toolStripMenuItem)
            {
                // The item acts on the view stored in the strip's Tag; with any other Tag nothing
                // happens.
                if (toolStripMenuItem.Owner.Tag is RFScanView3D rfScanView)
                {
                    rfScanView.ResetPosition();
                    rfScanView.Refresh();
                }
            }
        }

        /// <summary>
        /// Copies whichever control is stored in the strip's Tag.
        /// </summary>
        private void CopyImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem toolStripMenuItem)
            {
                // Any Control in Tag is copied, so 2D views work here as well as 3D ones.
                if (toolStripMenuItem.Owner.Tag is Control control)
                {
                    Utils.CopyImageToClipboard(control);
                }
            }
        }

        private void RFScanForm_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        private void RFScanForm_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pushes the current result's data into whichever view the sender's selected tab shows and
        /// records that tab as the pane's last selection. It is called per tab control, so only
        /// visible views are filled; hidden tabs are filled when they are selected.
        /// </summary>
        private void UpdateTabViews(object sender)
        {

            // Any sender other than a TabControl is ignored, which lets this method serve as a
            // shared event handler.
            if (sender is TabControl tabControl)
            {
                // With no result loaded the far-field and phase cases are skipped entirely; only
                // the near-field amplitude views get their legend unit and a repaint in the branch
                // further down.
                if (_scanResults != null && _scanResults.RFScanValues != null)
                {
                    // Aggregates are optional: the null-conditional reads leave these null when an
                    // aggregate is missing, and only the combined linear 3D case looks at them.
                    var rfScanValues = _scanResults.RFScanValues;
                    var rfsAggregate1 = _scanResults.Aggregate1?.RFScanValues;
                    var rfsAggregate2 = _scanResults.Aggregate2?.RFScanValues;

                    // The cut indices are written into the results before any view is filled, so
                    // the cut chart data read below match the angles chosen with the track bars.
                    rfScanValues.ScanResults.Cut1Index = _firtsCutAngleIndex;
                    rfScanValues.ScanResults.Cut2Index = _secondCutAngleIndex;

                    // The reference antenna name only appears in the 3D Hx amplitude caption.
                    var refAntenna = rfScanValues.ScanResults.GetRefAntenna();

                    // Tabs are told apart by their Tag, set in SetTabTags, not by index, because
                    // the same page can sit at different positions in different modes.
                    if (tabControl.SelectedTab?.Tag is TabTagViewType tabTagViewType)
                    {
                        switch (tabTagViewType)
                        {
                            case TabTagViewType.HxAmplitude3D:

                                // Only this caption carries the reference antenna; the no-data
                                // branch resets it to plain "Hx Amplitude".
                                TopLeftCaption_label.Text = $"Hx Amplitude ({refAntenna})";

                                // Each case records the selected page so SetLastSelectedTab can
                                // bring it back after the display mode changes.
                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                HxAmplitude_rfScanView3D.MinDataValue = rfScanValues.ScanResults.MinAdjustedAmplitudeDataValue_Units;
                                HxAmplitude_rfScanView3D.MaxDataValue = rfScanValues.ScanResults.MaxAdjustedAmplitudeDataValue_Units;
                                HxAmplitude_rfScanView3D.LegendUnits = _displayUnit;
                                // 3D views receive data through Data1, the 2D views below through
                                // Data; the data are read back on the next line to decide whether
                                // to refresh.
                                HxAmplitude_rfScanView3D.Data1 = rfScanValues.ScanResults.AdjustedAmplitudeDataHx_Units;
                                // A refresh is requested only when there is data; an empty value
                                // array is left as it was drawn.
                                if (HxAmplitude_rfScanView3D.Data1.Values.Length != 0)
                                {
                                    HxAmplitude_rfScanView3D.Refresh();
                                }

                                break;

                            // Mirrors the 3D case with a plain caption; it writes the same
                            // remembered-page field because both pages sit in the top-left pane.
                            case TabTagViewType.HxAmplitude2D:
                                TopLeftCaption_label.Text = "Hx Amplitude";
                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                HxAmplitude_rfScanView.MinDataValue = rfScanValues.ScanResults.MinAdjustedAmplitudeDataValue_Units;
                                HxAmplitude_rfScanView.MaxDataValue = rfScanValues.ScanResults.MaxAdjustedAmplitudeDataValue_Units;
                                HxAmplitude_rfScanView.LegendUnits = _displayUnit;
                                HxAmplitude_rfScanView.Data = rfScanValues.ScanResults.AdjustedAmplitudeDataHx_Units;
                                if (HxAmplitude_rfScanView.Data.Values.Length != 0)
                                {
                                    HxAmplitude_rfScanView.Refresh();
                                }

                                break;

                            // The Hy captions carry no antenna name in either branch.
                            case TabTagViewType.HyAmplitude3D:
                                TopRightCaption_label.Text = $"Hy Amplitude";
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                HyAmplitude_rfScanView3D.MinDataValue = rfScanValues.ScanResults.MinAdjustedAmplitudeDataValue_Units;
                                HyAmplitude_rfScanView3D.MaxDataValue = rfScanValues.ScanResults.MaxAdjustedAmplitudeDataValue_Units;
                                HyAmplitude_rfScanView3D.LegendUnits = _displayUnit;
                                HyAmplitude_rfScanView3D.Data1 = rfScanValues.ScanResults.AdjustedAmplitudeDataHy_Units;
                                if (HyAmplitude_rfScanView3D.Data1.Values.Length != 0)
                                {
                                    HyAmplitude_rfScanView3D.Refresh();
                                }

                                break;

                            case TabTagViewType.HyAmplitude2D:

                                TopRightCaption_label.Text = $"Hy Amplitude";
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                HyAmplitude_rfScanView.MinDataValue = rfScanValues.ScanResults.MinAdjustedAmplitudeDataValue_Units;
                                HyAmplitude_rfScanView.MaxDataValue = rfScanValues.ScanResults.MaxAdjustedAmplitudeDataValue_Units;
                                HyAmplitude_rfScanView.LegendUnits = _displayUnit;
                                HyAmplitude_rfScanView.Data = rfScanValues.ScanResults.AdjustedAmplitudeDataHy_Units;
                                if (HyAmplitude_rfScanView.Data.Values.Length != 0)
                                {
                                    HyAmplitude_rfScanView.Refresh();
                                }

                                break;

                            case TabTagViewType.HxPhase3D:
                                BottomLeftCaption_label.Text = "Hx Phase";
                                _bottomLeftLastSelectedTab = tabControl.SelectedTab;
                                // Phase views get their own Hx or Hy range in degrees, while both
                                // amplitude components share one range in the chosen display unit,
                                // so Hx and Hy amplitude colours compare directly.
                                HxPhase_rfScanView3D.MinDataValue = rfScanValues.ScanResults.MinAdjustedPhaseDataValueHx_Degrees;
                                HxPhase_rfScanView3D.MaxDataValue = rfScanValues.ScanResults.MaxAdjustedPhaseDataValueHx_Degrees;
                                // Phase legends are always in degrees, whatever display unit is
                                // chosen for amplitude.
                                HxPhase_rfScanView3D.LegendUnits = Shared.Utils.DisplayUnits.Units.Deg;
                                HxPhase_rfScanView3D.Data1 = rfScanValues.ScanResults.AdjustedPhaseDataHx_Degrees;
                                if (HxPhase_rfScanView3D.Data1.Values.Length != 0)
                                {
                                    HxPhase_rfScanView3D.Refresh();
                                }

                                break;

                            case TabTagViewType.HxPhase2D:
                                BottomLeftCaption_label.Text = "Hx Phase";
                                _bottomLeftLastSelectedTab = tabControl.SelectedTab;
                                HxPhase_rfScanView.MinDataValue = rfScanValues.ScanResults.MinAdjustedPhaseDataValueHx_Degrees;
                                HxPhase_rfScanView.MaxDataValue = rfScanValues.ScanResults.MaxAdjustedPhaseDataValueHx_Degrees;
                                HxPhase_rfScanView.LegendUnits = Shared.Utils.DisplayUnits.Units.Deg;
                                HxPhase_rfScanView.Data = rfScanValues.ScanResults.AdjustedPhaseDataHx_Degrees;
                                if (HxPhase_rfScanView.Data.Values.Length != 0)
                                {
                                    HxPhase_rfScanView.Refresh();
                                }

                                break;

                            case TabTagViewType.HyPhase3D:

                                BottomRightCaption_label.Text = "Hy Phase";
                                _bottomRightLastSelectedTab = tabControl.SelectedTab;
                                HyPhase_rfScanView3D.MinDataValue = rfScanValues.ScanResults.MinAdjustedPhaseDataValueHy_Degrees;
                                HyPhase_rfScanView3D.MaxDataValue = rfScanValues.ScanResults.MaxAdjustedPhaseDataValueHy_Degrees;
                                HyPhase_rfScanView3D.LegendUnits = Shared.Utils.DisplayUnits.Units.Deg;
                                HyPhase_rfScanView3D.Data1 = rfScanValues.ScanResults.AdjustedPhaseDataHy_Degrees;
                                if (HyPhase_rfScanView3D.Data1.Values.Length != 0)
                                {
                                    HyPhase_rfScanView3D.Refresh();
                                }

                                break;

                            case TabTagViewType.HyPhase2D:
                                BottomRightCaption_label.Text = "Hy Phase";
                                _bottomRightLastSelectedTab = tabControl.SelectedTab;
                                HyPhase_rfScanView.MinDataValue = rfScanValues.ScanResults.MinAdjustedPhaseDataValueHy_Degrees;
                                HyPhase_rfScanView.MaxDataValue = rfScanValues.ScanResults.MaxAdjustedPhaseDataValueHy_Degrees;
                                HyPhase_rfScanView.LegendUnits = Shared.Utils.DisplayUnits.Units.Deg;
                                HyPhase_rfScanView.Data = rfScanValues.ScanResults.AdjustedPhaseDataHy_Degrees;
                                if (HyPhase_rfScanView.Data.Values.Length != 0)
                                {
                                    HyPhase_rfScanView.Refresh();
                                }

                                break;

                            // The six far-field 3D tabs share one FarField_rfScanView3D and one
                            // CutsControl_panel; each case moves them into the selected page by
                            // setting Parent, so only one far-field 3D page can show content at a
                            // time.
                            case TabTagViewType.LinearCombined3D:
                                // Without phi coordinates there is nothing to draw and the track
                                // bar maximum below would be -1, so the case stops before touching
                                // the shared view.
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length == 0)
                                {
                                    break;
                                }

                                // When both aggregate results exist the view gets two data sets to
                                // draw together; otherwise only this result is shown and the
                                // second set is cleared to null so a pair from an earlier result
                                // is not drawn.
                                if (rfsAggregate1 != null && rfsAggregate2 != null)
                                {
                                    // Aggregate data take the place of this result's own data only
                                    // when both aggregates exist; one aggregate on its own is
                                    // ignored.
                                    FarField_rfScanView3D.Angles1 = rfsAggregate1.ScanResults.ThetaCoordinate;
                                    FarField_rfScanView3D.Cuts1 = rfsAggregate1.ScanResults.PhiCoordinate;
                                    FarField_rfScanView3D.Data1 = rfsAggregate1.ScanResults.CombinedLinear;

                                    FarField_rfScanView3D.Angles2 = rfsAggregate2.ScanResults.ThetaCoordinate;
                                    FarField_rfScanView3D.Cuts2 = rfsAggregate2.ScanResults.PhiCoordinate;
                                    FarField_rfScanView3D.Data2 = rfsAggregate2.ScanResults.CombinedLinear;

                                }
                                else
                                {
                                    FarField_rfScanView3D.Angles1 = rfScanValues.ScanResults.ThetaCoordinate;
                                    FarField_rfScanView3D.Cuts1 = rfScanValues.ScanResults.PhiCoordinate;
                                    FarField_rfScanView3D.Data1 = rfScanValues.ScanResults.CombinedLinear;

                                    FarField_rfScanView3D.Angles2 = null;
                                    FarField_rfScanView3D.Cuts2 = null;
                                    FarField_rfScanView3D.Data2 = null;

                                }


                                // The cut indices come from the form's fields, so the 3D cut lines
                                // follow the track bars rather than anything stored on the
                                // results.
                                FarField_rfScanView3D.FirstCutAngleIndex = _firtsCutAngleIndex;
                                FarField_rfScanView3D.SecondCutAngleIndex = _secondCutAngleIndex;
                                // CutsControl_panel is moved before the view so both end up in the
                                // newly selected page; the panel itself stays hidden as set in the
                                // designer.
                                CutsControl_panel.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.Parent = tabControl.SelectedTab;
                                // Each far-field 3D case sets its own ScanDataName, so the shared
                                // view's name always follows the page it was last filled for.
                                FarField_rfScanView3D.ScanDataName = "Combined (Normalized to 0 dB)";

                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                TopLeftCaption_label.Text = "Far-Field Combined";

                                // Track bar ranges follow the number of phi samples: with 73 phi
                                // values both bars run from 0 to 72. Minimum and Maximum are set
                                // before Value so the assignment falls inside the new range.
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length != 0)
                                {
                                    Cut1Value_trackBar.Minimum = 0;
                                    Cut1Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut2Value_trackBar.Minimum = 0;
                                    Cut2Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;

                                    // TrackBar.Value throws ArgumentOutOfRangeException when the
                                    // stored index is above Maximum, so a result with fewer phi
                                    // samples than the stored cut index fails here.
                                    Cut1Value_trackBar.Value = _firtsCutAngleIndex;
                                    Cut2Value_trackBar.Value = _secondCutAngleIndex;

                                    // The cut angle texts are taken from the phi value at each cut
                                    // index, e.g. phi 90 becomes "90.00", and appear in the
                                    // bi-section chart captions. Only this case updates them, so
                                    // the captions keep older text until the combined linear view
                                    // is shown again.
                                    _cut1ValueText = rfScanValues.ScanResults.PhiCoordinate.Values[Cut1Value_trackBar.Value].ToString("0.00");
                                    _cut2ValueText = rfScanValues.ScanResults.PhiCoordinate.Values[Cut2Value_trackBar.Value].ToString("0.00");
                                }


                                break;

                            case TabTagViewType.Theta3D:
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length == 0)
                                {
                                    break;
                                }

                                // Only the first data set is assigned here; Angles2, Cuts2 and
                                // Data2 keep whatever the combined case last gave them.
                                FarField_rfScanView3D.Angles1 = rfScanValues.ScanResults.ThetaCoordinate;
                                FarField_rfScanView3D.Cuts1 = rfScanValues.ScanResults.PhiCoordinate;
                                FarField_rfScanView3D.Data1 = rfScanValues.ScanResults.ThetaAmplitude;
                                FarField_rfScanView3D.FirstCutAngleIndex = _firtsCutAngleIndex;
                                FarField_rfScanView3D.SecondCutAngleIndex = _secondCutAngleIndex;
                                CutsControl_panel.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.ScanDataName = "Theta Amplitude (Normalized to 0 dB)";

                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                TopLeftCaption_label.Text = "Far-Field Theta Amplitude";
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length != 0)
                                {
                                    Cut1Value_trackBar.Minimum = 0;
                                    Cut1Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut2Value_trackBar.Minimum = 0;
                                    Cut2Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut1Value_trackBar.Value = _firtsCutAngleIndex;
                                    Cut2Value_trackBar.Value = _secondCutAngleIndex;
                                }

                                break;

                            case TabTagViewType.Phi3D:
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length == 0)
                                {
                                    break;
                                }

                                FarField_rfScanView3D.Angles1 = rfScanValues.ScanResults.ThetaCoordinate;
                                FarField_rfScanView3D.Cuts1 = rfScanValues.ScanResults.PhiCoordinate;
                                FarField_rfScanView3D.Data1 = rfScanValues.ScanResults.PhiAmplitude;
                                FarField_rfScanView3D.FirstCutAngleIndex = _firtsCutAngleIndex;
                                FarField_rfScanView3D.SecondCutAngleIndex = _secondCutAngleIndex;
                                CutsControl_panel.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.ScanDataName = "Phi Amplitude (Normalized to 0 dB)";

                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                TopLeftCaption_label.Text = "Far-Field Phi Amplitude";
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length != 0)
                                {
                                    Cut1Value_trackBar.Minimum = 0;
                                    Cut1Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut2Value_trackBar.Minimum = 0;
                                    Cut2Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut1Value_trackBar.Value = _firtsCutAngleIndex;
                                    Cut2Value_trackBar.Value = _secondCutAngleIndex;
                                }

                                break;

                            // The 2D cases share FarField_chartView across pages in the same way
                            // and are skipped when their chart list is null or empty, leaving the
                            // previous chart in place.
                            case TabTagViewType.LinearCombined2D:
                                // The negated test breaks both when the list is null, since null
                                // compared with 0 is false, and when it holds no entries.
                                if (!(rfScanValues.ScanResults.LinearCombinedAmplitudeChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                // The chart is cleared before adding series, otherwise series from
                                // the previous tab or result would pile up.
                                FarField_chartView.Clear();
                                if (rfScanValues.ScanResults.LinearCombinedAmplitudeChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.LinearCombinedAmplitudeChartInfo)
                                    {
                                        // Entries are added one by one in list order.
                                        FarField_chartView.Add(chartInfo);
                                    }
                                }
                                // Re-parenting moves the single chart control into this page; the
                                // page it left is empty until that page is selected and filled
                                // again.
                                FarField_chartView.Parent = tabControl.SelectedTab;
                                // The chart is reused by every 2D far-field page, so each case
                                // sets its own caption and XTick again.
                                FarField_chartView.Caption = "Bis Combined (Normalized to 0 dB)";
                                // An X tick of 1 overrides the designer value of 10 for all
                                // far-field charts.
                                FarField_chartView.XTick = 1;
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                TopRightCaption_label.Text = "Bi-Section Combined";
                                break;

                            case TabTagViewType.Theta2D:
                                if (!(rfScanValues.ScanResults.ThetaAmplitudeChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField_chartView.Clear();
                                if (rfScanValues.ScanResults.ThetaAmplitudeChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.ThetaAmplitudeChartInfo)
                                    {
                                        FarField_chartView.Add(chartInfo);
                                    }
                                }
                                FarField_chartView.Parent = tabControl.SelectedTab;
                                FarField_chartView.Caption = "BiS Theta Amplitude (Normalized to 0 dB)";
                                FarField_chartView.XTick = 1;
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                TopRightCaption_label.Text = "Bi-Section Theta Amplitude";
                                break;

                            case TabTagViewType.Phi2D:
                                if (!(rfScanValues.ScanResults.PhiAmplitudeChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField_chartView.Clear();
                                if (rfScanValues.ScanResults.PhiAmplitudeChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.PhiAmplitudeChartInfo)
                                    {
                                        FarField_chartView.Add(chartInfo);
                                    }
                                }
                                FarField_chartView.Parent = tabControl.SelectedTab;
                                FarField_chartView.Caption = "BiS Phi Amplitude (Normalized to 0 dB)";
                                FarField_chartView.XTick = 1;
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                TopRightCaption_label.Text = "Bi-Section Phi Amplitude";
                                break;

                            // The bi-section charts use the two cut indices written into the
                            // results at the top of the method; the 00 and 90 names are only the
                            // default cut angles.
                            case TabTagViewType.BiSectionLinear_00:
                                // Nothing is cleared when the first-cut list is null or empty, so
                                // the chart keeps the previous cut until data arrive.
                                if (!(rfScanValues.ScanResults.LinearBiSCut1ChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField00_chartView.Clear();
                                if (rfScanValues.ScanResults.LinearBiSCut1ChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.LinearBiSCut1ChartInfo)
                                    {
                                        FarField00_chartView.Add(chartInfo);
                                    }
                                }
                                FarField00_chartView.Parent = tabControl.SelectedTab;
                                // The caption uses the cut angle text kept from the last combined
                                // linear 3D update, or the default "00.00" and "90.00" from the
                                // constructor.
                                FarField00_chartView.Caption = "Bi-section " + _cut1ValueText + " Ammplitude Cut (Normalized to 0 dB)";
                                FarField00_chartView.XTick = 1;
                                _bottomLeftLastSelectedTab = tabControl.SelectedTab;
                                BottomLeftCaption_label.Text = "Bi-section Amplitude Cut";
                                break;

                            case TabTagViewType.BiSectionLinear_90:
                                if (!(rfScanValues.ScanResults.LinearBiSCut2ChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField90_chartView.Clear();
                                if (rfScanValues.ScanResults.LinearBiSCut2ChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.LinearBiSCut2ChartInfo)
                                    {
                                        FarField90_chartView.Add(chartInfo);
                                    }
                                }
                                FarField90_chartView.Parent = tabControl.SelectedTab;
                                // Same caption pattern for the second cut, using _cut2ValueText.
                                FarField90_chartView.Caption = "Bi-section " + _cut2ValueText + " Ammplitude Cut (Normalized to 0 dB)";
                                FarField90_chartView.XTick = 1;

                                _bottomRightLastSelectedTab = tabControl.SelectedTab;
                                BottomRightCaption_label.Text = "Bi-section Amplitude Cut";

                                break;

                            // Circular mode reuses the same 3D view and cut controls as linear
                            // mode, so switching modes re-parents them again.
                            case TabTagViewType.CircularCombined3D:
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length == 0)
                                {
                                    break;
                                }

                                // Circular combined shows CombinedLinear, the same data as the
                                // linear combined page, but without the aggregate branch.
                                FarField_rfScanView3D.Angles1 = rfScanValues.ScanResults.ThetaCoordinate;
                                FarField_rfScanView3D.Cuts1 = rfScanValues.ScanResults.PhiCoordinate;
                                FarField_rfScanView3D.Data1 = rfScanValues.ScanResults.CombinedLinear;
                                FarField_rfScanView3D.FirstCutAngleIndex = _firtsCutAngleIndex;
                                FarField_rfScanView3D.SecondCutAngleIndex = _secondCutAngleIndex;
                                CutsControl_panel.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.ScanDataName = "Combined (Normalized to 0 dB)";
                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                TopLeftCaption_label.Text = "Far-Field Combined";

                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length != 0)
                                {
                                    Cut1Value_trackBar.Minimum = 0;
                                    Cut1Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut2Value_trackBar.Minimum = 0;
                                    Cut2Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut1Value_trackBar.Value = _firtsCutAngleIndex;
                                    Cut2Value_trackBar.Value = _secondCutAngleIndex;
                                }

                                break;

                            case TabTagViewType.RHCP3D:
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length == 0)
                                {
                                    break;
                                }

                                FarField_rfScanView3D.Angles1 = rfScanValues.ScanResults.ThetaCoordinate;
                                FarField_rfScanView3D.Cuts1 = rfScanValues.ScanResults.PhiCoordinate;
                                FarField_rfScanView3D.Data1 = rfScanValues.ScanResults.RHCP;
                                FarField_rfScanView3D.FirstCutAngleIndex = _firtsCutAngleIndex;
                                FarField_rfScanView3D.SecondCutAngleIndex = _secondCutAngleIndex;
                                CutsControl_panel.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.ScanDataName = "RHCP (Normalized to 0 dB)";
                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                TopLeftCaption_label.Text = "Far-Field RHCP";

                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length != 0)
                                {
                                    Cut1Value_trackBar.Minimum = 0;
                                    Cut1Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut2Value_trackBar.Minimum = 0;
                                    Cut2Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut1Value_trackBar.Value = _firtsCutAngleIndex;
                                    Cut2Value_trackBar.Value = _secondCutAngleIndex;
                                }

                                break;

                            case TabTagViewType.LHCP3D:
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length == 0)
                                {
                                    break;
                                }

                                FarField_rfScanView3D.Angles1 = rfScanValues.ScanResults.ThetaCoordinate;
                                FarField_rfScanView3D.Cuts1 = rfScanValues.ScanResults.PhiCoordinate;
                                FarField_rfScanView3D.Data1 = rfScanValues.ScanResults.LHCP;
                                FarField_rfScanView3D.FirstCutAngleIndex = _firtsCutAngleIndex;
                                FarField_rfScanView3D.SecondCutAngleIndex = _secondCutAngleIndex;
                                CutsControl_panel.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.ScanDataName = "LHCP (Normalized to 0 dB)";
                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                TopLeftCaption_label.Text = "Far-Field LHCP";

                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length != 0)
                                {
                                    Cut1Value_trackBar.Minimum = 0;
                                    Cut1Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut2Value_trackBar.Minimum = 0;
                                    Cut2Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut1Value_trackBar.Value = _firtsCutAngleIndex;
                                    Cut2Value_trackBar.Value = _secondCutAngleIndex;
                                }

                                break;

                            case TabTagViewType.AxialRatio3D:
                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length == 0)
                                {
                                    break;
                                }

                                FarField_rfScanView3D.Angles1 = rfScanValues.ScanResults.ThetaCoordinate;
                                FarField_rfScanView3D.Cuts1 = rfScanValues.ScanResults.PhiCoordinate;
                                FarField_rfScanView3D.Data1 = rfScanValues.ScanResults.AxialRatio;
                                FarField_rfScanView3D.FirstCutAngleIndex = _firtsCutAngleIndex;
                                FarField_rfScanView3D.SecondCutAngleIndex = _secondCutAngleIndex;
                                CutsControl_panel.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.Parent = tabControl.SelectedTab;
                                FarField_rfScanView3D.ScanDataName = "Axial Ratio";
                                _topLeftLastSelectedTab = tabControl.SelectedTab;
                                TopLeftCaption_label.Text = "Far-Field Axial Ratio";

                                if (rfScanValues.ScanResults.PhiCoordinate.Values.Length != 0)
                                {
                                    Cut1Value_trackBar.Minimum = 0;
                                    Cut1Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut2Value_trackBar.Minimum = 0;
                                    Cut2Value_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                                    Cut1Value_trackBar.Value = _firtsCutAngleIndex;
                                    Cut2Value_trackBar.Value = _secondCutAngleIndex;
                                }

                                break;

                            case TabTagViewType.CircularCombined2D:
                                if (!(rfScanValues.ScanResults.CircularCombinedAmplitudeChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField_chartView.Clear();
                                if (rfScanValues.ScanResults.CircularCombinedAmplitudeChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.CircularCombinedAmplitudeChartInfo)
                                    {
                                        FarField_chartView.Add(chartInfo);
                                    }
                                }
                                FarField_chartView.Parent = tabControl.SelectedTab;
                                FarField_chartView.Caption = "BiS Combined (Normalized to 0 dB)";
                                FarField_chartView.XTick = 1;
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                TopRightCaption_label.Text = "Bi-Section Combined";
                                break;

                            case TabTagViewType.RHCP2D:
                                if (!(rfScanValues.ScanResults.RHCPChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField_chartView.Clear();
                                if (rfScanValues.ScanResults.RHCPChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.RHCPChartInfo)
                                    {
                                        FarField_chartView.Add(chartInfo);
                                    }
                                }
                                FarField_chartView.Parent = tabControl.SelectedTab;
                                FarField_chartView.Caption = "BiS RHCP (Normalized to 0 dB)";
                                FarField_chartView.XTick = 1;
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                TopRightCaption_label.Text = "Bi-Section RHCP";
                                break;

                            case TabTagViewType.LHCP2D:
                                if (!(rfScanValues.ScanResults.LHCPChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField_chartView.Clear();
                                if (rfScanValues.ScanResults.LHCPChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.LHCPChartInfo)
                                    {
                                        FarField_chartView.Add(chartInfo);
                                    }
                                }
                                FarField_chartView.Parent = tabControl.SelectedTab;
                                FarField_chartView.Caption = "BiS LHCP (Normalized to 0 dB)";
                                FarField_chartView.XTick = 1;
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                TopRightCaption_label.Text = "Bi-Section LHCP";
                                break;

                            case TabTagViewType.AxialRatio2D:
                                if (!(rfScanValues.ScanResults.AxialRatioChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField_chartView.Clear();
                                if (rfScanValues.ScanResults.AxialRatioChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.AxialRatioChartInfo)
                                    {
                                        FarField_chartView.Add(chartInfo);
                                    }
                                }
                                FarField_chartView.Parent = tabControl.SelectedTab;
                                FarField_chartView.Caption = "BiS Axial Ratio";
                                FarField_chartView.XTick = 1;
                                _topRightLastSelectedTab = tabControl.SelectedTab;
                                TopRightCaption_label.Text = "Bi-Section Axial Ratio";
                                break;

                            case TabTagViewType.BiSectionCircular_00:
                                if (!(rfScanValues.ScanResults.CircularBiSCut1ChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField00_chartView.Clear();
                                if (rfScanValues.ScanResults.CircularBiSCut1ChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.CircularBiSCut1ChartInfo)
                                    {
                                        FarField00_chartView.Add(chartInfo);
                                    }
                                }
                                FarField00_chartView.Parent = tabControl.SelectedTab;
                                // Circular cut captions reuse the texts set by the linear combined
                                // 3D case, so in circular mode they keep the values from the last
                                // linear update or the defaults.
                                FarField00_chartView.Caption = "Bi-section " + _cut1ValueText + " Ammplitude Cut (Normalized to 0 dB)";
                                FarField00_chartView.XTick = 1;
                                _bottomLeftLastSelectedTab = tabControl.SelectedTab;
                                BottomLeftCaption_label.Text = "Bi-section Amplitude Cut";
                                break;

                            case TabTagViewType.BiSectionCircular_90:
                                if (!(rfScanValues.ScanResults.CircularBiSCut2ChartInfo?.Count > 0))
                                {
                                    break;
                                }

                                FarField90_chartView.Clear();
                                if (rfScanValues.ScanResults.CircularBiSCut2ChartInfo?.Count > 0)
                                {
                                    foreach (var chartInfo in rfScanValues.ScanResults.CircularBiSCut2ChartInfo)
                                    {
                                        FarField90_chartView.Add(chartInfo);
                                    }
                                }
                                FarField90_chartView.Parent = tabControl.SelectedTab;
                                FarField90_chartView.Caption = "Bi-section " + _cut2ValueText + " Ammplitude Cut (Normalized to 0 dB)";
                                FarField90_chartView.XTick = 1;
                                _bottomRightLastSelectedTab = tabControl.SelectedTab;
                                BottomRightCaption_label.Text = "Bi-section Amplitude Cut";
                                break;
                        }
                    }
                }
                else if (tabControl.SelectedTab?.Tag is TabTagViewType)
                {
                    // Branch for when no result is loaded: it only refreshes the near-field
                    // amplitude views with the current legend unit; every other tab keeps what it
                    // showed.
                    switch (((TabTagViewType)tabControl.SelectedTab.Tag))
                    {
                        case TabTagViewType.HxAmplitude3D:
                            // No results are loaded, so the caption drops the reference antenna.
                            TopLeftCaption_label.Text = "Hx Amplitude";
                            _topLeftLastSelectedTab = tabControl.SelectedTab;
                            // Only the legend unit changes: the view keeps its last data and
                            // repaints it under the new unit label.
                            HxAmplitude_rfScanView3D.LegendUnits = _displayUnit;
                            HxAmplitude_rfScanView3D.Refresh();
                            break;

                        case TabTagViewType.HxAmplitude2D:
                            TopLeftCaption_label.Text = "Hx Amplitude";
                            _topLeftLastSelectedTab = tabControl.SelectedTab;
                            HxAmplitude_rfScanView.LegendUnits = _displayUnit;
                            HxAmplitude_rfScanView.Refresh();
                            break;

                        case TabTagViewType.HyAmplitude3D:
                            TopRightCaption_label.Text = $"Hy Amplitude";
                            _topRightLastSelectedTab = tabControl.SelectedTab;
                            HyAmplitude_rfScanView3D.LegendUnits = _displayUnit;
                            HyAmplitude_rfScanView3D.Refresh();
                            break;

                        case TabTagViewType.HyAmplitude2D:

                            TopRightCaption_label.Text = $"Hy Amplitude";
                            _topRightLastSelectedTab = tabControl.SelectedTab;
                            HyAmplitude_rfScanView.LegendUnits = _displayUnit;
                            HyAmplitude_rfScanView.Refresh();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Also called directly by SetLastSelectedTab with null event arguments, which this handler
        /// never reads.
        /// </summary>
        private void TopLeft_tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTabViews(sender);
        }

        private void TopLeft_tabControl_Selecting(object sender, TabControlCancelEventArgs e)
        {
        }

        private void TopLeft_tabControl_SizeChanged(object sender, EventArgs e)
        {
        }

        private void TopLeft_tabControl_Selected(object sender, TabControlEventArgs e)
        {
        }

        /// <summary>
        /// Adjusts the shared context menu to the kind of view in its Tag: 3D views get Reset
        /// Position and Copy Image, plus Define Cuts for far-field views or Properties otherwise;
        /// 2D views get Copy Image and Properties. With no view in Tag the menu is not opened.
        /// </summary>
        private void ScanView_contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (sender is ContextMenuStrip contextMenuStrip)
            {
                if (contextMenuStrip.Tag is RFScanView3D view3d)
                {
                    // Items are cleared for 3D views, so the Contains checks that follow always
                    // find an empty menu there.
                    contextMenuStrip.Items.Clear();
                    if (!contextMenuStrip.Items.Contains(ResetPosition_ToolStripMenuItem))
                    {
                        contextMenuStrip.Items.Add(ResetPosition_ToolStripMenuItem);
                    }

                    if (!contextMenuStrip.Items.Contains(CopyImage_ToolStripMenuItem))
                    {
                        contextMenuStrip.Items.Add(CopyImage_ToolStripMenuItem);
                    }

                    // Interpolation is never offered; it is also hidden in the designer.
                    if (contextMenuStrip.Items.Contains(Interpolation_ToolStripMenuItem))
                    {
                        contextMenuStrip.Items.Remove(Interpolation_ToolStripMenuItem);
                    }

                    // Only a 3D view of type LinearRealEvenXEvenY, which the constructor sets on
                    // the far-field view, gets Define Cuts instead of Properties.
                    if (view3d.ScanViewType == RFScanView3D.RFScanViewType.LinearRealEvenXEvenY)
                    {
                        if (contextMenuStrip.Items.Contains(Properties_ToolStripMenuItem))
                        {
                            contextMenuStrip.Items.Remove(Properties_ToolStripMenuItem);
                        }

                        if (!contextMenuStrip.Items.Contains(DefineCuts_ToolStripMenuItem))
                        {
                            contextMenuStrip.Items.Add(DefineCuts_ToolStripMenuItem);
                        }
                    }
                    else
                    {
                        if (!contextMenuStrip.Items.Contains(Properties_ToolStripMenuItem))
                        {
                            contextMenuStrip.Items.Add(Properties_ToolStripMenuItem);
                        }

                        if (contextMenuStrip.Items.Contains(DefineCuts_ToolStripMenuItem))
                        {
                            contextMenuStrip.Items.Remove(DefineCuts_ToolStripMenuItem);
                        }
                    }
                }

                else if (contextMenuStrip.Tag is RFScanView rfScanView)
                {
                    // For 2D views the items are adjusted in place instead of cleared, so Reset
                    // Position and Define Cuts left from a 3D opening are removed and Copy Image
                    // and Properties added when absent.
                    if (contextMenuStrip.Items.Contains(ResetPosition_ToolStripMenuItem))
                    {
                        contextMenuStrip.Items.Remove(ResetPosition_ToolStripMenuItem);
                    }

                    if (!contextMenuStrip.Items.Contains(CopyImage_ToolStripMenuItem))
                    {
                        contextMenuStrip.Items.Add(CopyImage_ToolStripMenuItem);
                    }

                    if (contextMenuStrip.Items.Contains(Interpolation_ToolStripMenuItem))
                    {
                        contextMenuStrip.Items.Remove(Interpolation_ToolStripMenuItem);
                    }

                    if (contextMenuStrip.Items.Contains(DefineCuts_ToolStripMenuItem))
                    {
                        contextMenuStrip.Items.Remove(DefineCuts_ToolStripMenuItem);
                    }

                    if (!contextMenuStrip.Items.Contains(Properties_ToolStripMenuItem))
                    {
                        contextMenuStrip.Items.Add(Properties_ToolStripMenuItem);
                    }
                }
                else
                {
                    // Cancelling keeps the menu closed when Tag holds neither an RFScanView3D nor
                    // an RFScanView.
                    e.Cancel = true;
                }


            }
        }

        private void FarField_chartViewCopyImage(object sender, EventArgs e)
        {
        }

        private void CutsControl_panel_Resize(object sender, EventArgs e)
        {
        }

        private void Cut1Value_trackBar_Scroll(object sender, EventArgs e)
        {
        }

        private void Cut2Value_trackBar_Scroll(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Cut index changes only apply once a result is loaded, because the new index is used at
        /// once to redraw every pane.
        /// </summary>
        private void FirstCutAngle_trackBar_Scroll(object sender, EventArgs e)
        {
            if (sender is TrackBar trackBar)
            {
                if (_scanResults != null && _scanResults.RFScanValues != null)
                {
                    // The track bar value is taken as the new phi index directly; UpdateAllViews
                    // then writes it into the results, redraws the cut lines and sets the pane's
                    // track bars to it.
                    _firtsCutAngleIndex = trackBar.Value;
                    UpdateAllViews();
                }
            }
        }

        private void SecondCutAngle_trackBar_Scroll(object sender, EventArgs e)
        {
            if (sender is TrackBar trackBar)
            {
                if (_scanResults != null && _scanResults.RFScanValues != null)
                {
                    // Same path as the first cut, for the second index.
                    _secondCutAngleIndex = trackBar.Value;
                    UpdateAllViews();
                }
            }
        }

        /// <summary>
        /// Opens the scale dialog for the view the menu was opened on and applies Auto, XyAuto or a
        /// manual range. Auto is checked first, so it wins when the dialog reports both Auto and
        /// XyAuto.
        /// </summary>
        private void PropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripItem toolStripItem)
            {
                if (toolStripItem.Owner is ContextMenuStrip contextMenuStrip)
                {
                    // SourceControl is the control the menu was opened on, so this handler does
                    // not rely on the strip's Tag.
                    if (contextMenuStrip.SourceControl is RFScanView3D rfScanView3D)
                    {
                        // The dialog starts from the view's current data range; the decimal
                        // conversion throws OverflowException for NaN or infinite values.
                        var form = new ChartViewPropertiesForm
                        {
                            Auto = rfScanView3D.TheViewScaleMode == RFScanView3D.ViewScaleMode.Auto,
                            XyAuto = rfScanView3D.TheViewScaleMode == RFScanView3D.ViewScaleMode.XyAuto,
                            MinValue = (decimal)rfScanView3D.MinDataValue,
                            MaxValue = (decimal)rfScanView3D.MaxDataValue
                        };

                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            if (form.Auto)
                            {
                                rfScanView3D.TheViewScaleMode = RFScanView3D.ViewScaleMode.Auto;
                            }
                            else if (form.XyAuto)
                            {
                                rfScanView3D.TheViewScaleMode = RFScanView3D.ViewScaleMode.XyAuto;
                            }
                            else
                            {
                                rfScanView3D.TheViewScaleMode = RFScanView3D.ViewScaleMode.Manual;
                                // Manual limits are kept on the view as doubles; nothing here
                                // checks that the minimum is below the maximum.
                                rfScanView3D.ManualScalMinValue = (double)form.MinValue;
                                rfScanView3D.ManualScalMaxValue = (double)form.MaxValue;
                            }

                            rfScanView3D.LegendUnits = _displayUnit;
                            // Invalidate only queues a repaint, so the new scale shows on the
                            // view's next paint.
                            rfScanView3D.Invalidate();
                        }
                    }

                    // 2D near-field views get the same dialog, mapped onto RFScanView's own scale
                    // mode enum.
                    if (contextMenuStrip.SourceControl is RFScanView rfScanView)
                    {
                        var form = new ChartViewPropertiesForm()
                        {
                            Auto = rfScanView.TheViewScaleMode == RFScanView.ViewScaleMode.Auto,
                            XyAuto = rfScanView.TheViewScaleMode == RFScanView.ViewScaleMode.XyAuto,
                            MinValue = (decimal)rfScanView.MinDataValue,
                            MaxValue = (decimal)rfScanView.MaxDataValue
                        };

                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            if (form.Auto)
                            {
                                rfScanView.TheViewScaleMode = RFScanView.ViewScaleMode.Auto;
                            }
                            else if (form.XyAuto)
                            {
                                rfScanView.TheViewScaleMode = RFScanView.ViewScaleMode.XyAuto;
                            }
                            else
                            {
                                rfScanView.TheViewScaleMode = RFScanView.ViewScaleMode.Manual;
                                rfScanView.ManualScalMinValue = (double)form.MinValue;
                                rfScanView.ManualScalMaxValue = (double)form.MaxValue;
                            }

                            rfScanView.LegendUnits = _displayUnit;
                            rfScanView.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the cut-angle form for the far-field view when a result is loaded. Its track bars
        /// run over the phi sample indices, e.g. 0 to 72 for 73 phi values; Minimum and Maximum are
        /// set before Value so the stored index fits the new range.
        /// </summary>
        private void DefineCuts_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripItem toolStripItem)
            {
                if (toolStripItem.Owner is ContextMenuStrip contextMenuStrip)
                {
                    if (contextMenuStrip.SourceControl is RFScanView3D rfScanView3D)
                    {
                        // Requires the far-field view type and a loaded result; otherwise the item
                        // does nothing.
                        if (rfScanView3D.ScanViewType == RFScanView3D.RFScanViewType.LinearRealEvenXEvenY && _scanResults != null && _scanResults.RFScanValues != null)
                        {
                            var rfScanValues = _scanResults.RFScanValues;

                            _farFieldCutsAngleForm.PhiCoordinate = rfScanValues.ScanResults.PhiCoordinate;

                            _farFieldCutsAngleForm.FirstCutAngle_trackBar.Minimum = 0;
                            _farFieldCutsAngleForm.FirstCutAngle_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                            // Assigning Value from code raises ValueChanged, not Scroll, so
                            // opening the form does not trigger a redraw through the scroll
                            // handlers.
                            _farFieldCutsAngleForm.FirstCutAngle_trackBar.Value = _firtsCutAngleIndex;

                            _farFieldCutsAngleForm.SecondCutAngle_trackBar.Minimum = 0;
                            _farFieldCutsAngleForm.SecondCutAngle_trackBar.Maximum = rfScanValues.ScanResults.PhiCoordinate.Values.Length - 1;
                            _farFieldCutsAngleForm.SecondCutAngle_trackBar.Value = _secondCutAngleIndex;

                            // Show, not ShowDialog: the form stays open beside this one and its
                            // scroll events redraw the panes while the user moves the bars.
                            _farFieldCutsAngleForm.Show();
                        }
                    }
                }
            }
        }

        private void RFScanForm_Shown(object sender, EventArgs e)
        {
        }

        #region Windows Form Designer generated code ==============================================

        /// <summary>
        /// Container for designer components that need disposing, such as the context menu strip.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes designer components such as the context menu when the form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent always creates components, so when disposing, both the designer
            // components and the cut-angle form are released.
            if (disposing && (components != null))
            {
                components.Dispose();
                _farFieldCutsAngleForm.Dispose();
            }
            // Runs on both paths, whether called from Dispose or from the finalizer.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a horizontal split container holding two vertical ones, each half with a caption
        /// panel and a tab control. Every page of every mode is created and added here;
        /// UpdateTabControls later removes the pages the current mode does not use.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RFScanForm));
            this.ScanView_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ResetPosition_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyImage_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Interpolation_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Properties_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DefineCuts_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.H_splitContainer = new System.Windows.Forms.SplitContainer();
            this.VTop_splitContainer = new System.Windows.Forms.SplitContainer();
            this.TopLeft_tabControl = new System.Windows.Forms.TabControl();
            this.HxAmplitude3D_tabPage = new System.Windows.Forms.TabPage();
            this.HxAmplitude_rfScanView3D = new SharedControls.RFScanView3D();
            this.HxAmplitude2D_tabPage = new System.Windows.Forms.TabPage();
            this.HxAmplitude_rfScanView = new SharedControls.RFScanView();
            this.LinearCombined3D_tabPage = new System.Windows.Forms.TabPage();
            this.CutsControl_panel = new System.Windows.Forms.Panel();
            this.Cut2Value_trackBar = new System.Windows.Forms.TrackBar();
            this.Cut2Value_label = new System.Windows.Forms.Label();
            this.Cut2_label = new System.Windows.Forms.Label();
            this.Cut1Value_trackBar = new System.Windows.Forms.TrackBar();
            this.Cut1Value_label = new System.Windows.Forms.Label();
            this.Cut1_label = new System.Windows.Forms.Label();
            this.FarField_rfScanView3D = new SharedControls.RFScanView3D();
            this.Theta3D_tabPage = new System.Windows.Forms.TabPage();
            this.Phi3D_tabPage = new System.Windows.Forms.TabPage();
            this.CircularCombined3D_tabPage = new System.Windows.Forms.TabPage();
            this.RHCP3D_tabPage = new System.Windows.Forms.TabPage();
            this.LHCP3D_tabPage = new System.Windows.Forms.TabPage();
            this.AxialRatio3D_tabPage = new System.Windows.Forms.TabPage();
            this.TopLeftCaption_panel = new System.Windows.Forms.Panel();
            this.TopLeftCaption_label = new System.Windows.Forms.Label();
            this.TopRight_tabControl = new System.Windows.Forms.TabControl();
            this.HyAmplitude3D_tabPage = new System.Windows.Forms.TabPage();
            this.HyAmplitude_rfScanView3D = new SharedControls.RFScanView3D();
            this.HyAmplitude2D_tabPage = new System.Windows.Forms.TabPage();
            this.HyAmplitude_rfScanView = new SharedControls.RFScanView();
            this.LinearCombined2D_tabPage = new System.Windows.Forms.TabPage();
            this.FarField_chartView = new SharedControls.Controls.ChartView();
            this.Theta2D_tabPage = new System.Windows.Forms.TabPage();
            this.Phi2D_tabPage = new System.Windows.Forms.TabPage();
            this.CircularCombined2D_tabPage = new System.Windows.Forms.TabPage();
            this.RHCP2D_tabPage = new System.Windows.Forms.TabPage();
            this.LHCP2D_tabPage = new System.Windows.Forms.TabPage();
            this.AxialRatio2D_tabPage = new System.Windows.Forms.TabPage();
            this.TopRightCaption_panel = new System.Windows.Forms.Panel();
            this.TopRightCaption_label = new System.Windows.Forms.Label();
            this.VBottom_splitContainer = new System.Windows.Forms.SplitContainer();
            this.BottomLeft_tabControl = new System.Windows.Forms.TabControl();
            this.HxPhase3D_tabPage = new System.Windows.Forms.TabPage();
            this.HxPhase_rfScanView3D = new SharedControls.RFScanView3D();
            this.HxPhase2D_tabPage = new System.Windows.Forms.TabPage();
            this.HxPhase_rfScanView = new SharedControls.RFScanView();
            this.BiSectionLinear_00_tabPage = new System.Windows.Forms.TabPage();
            this.FarField00_chartView = new SharedControls.Controls.ChartView();
            this.BiSectionCircular_00_tabPage = new System.Windows.Forms.TabPage();
            this.BottomLeftCaption_panel = new System.Windows.Forms.Panel();
            this.BottomLeftCaption_label = new System.Windows.Forms.Label();
            this.BottomRight_tabControl = new System.Windows.Forms.TabControl();
            this.HyPhase3D_tabPage = new System.Windows.Forms.TabPage();
            this.HyPhase_rfScanView3D = new SharedControls.RFScanView3D();
            this.HyPhase2D_tabPage = new System.Windows.Forms.TabPage();
            this.HyPhase_rfScanView = new SharedControls.RFScanView();
            this.BiSectionLinear_90_tabPage = new System.Windows.Forms.TabPage();
            this.FarField90_chartView = new SharedControls.Controls.ChartView();
            this.BiSectionCircular_90_tabPage = new System.Windows.Forms.TabPage();
            this.BottpmRoghtCaption_panel = new System.Windows.Forms.Panel();
            this.BottomRightCaption_label = new System.Windows.Forms.Label();
            this.ExportProgressBar = new System.Windows.Forms.ProgressBar();
            this.ScanView_contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.H_splitContainer)).BeginInit();
            this.H_splitContainer.Panel1.SuspendLayout();
            this.H_splitContainer.Panel2.SuspendLayout();
            this.H_splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VTop_splitContainer)).BeginInit();
            this.VTop_splitContainer.Panel1.SuspendLayout();
            this.VTop_splitContainer.Panel2.SuspendLayout();
            this.VTop_splitContainer.SuspendLayout();
            this.TopLeft_tabControl.SuspendLayout();
            this.HxAmplitude3D_tabPage.SuspendLayout();
            this.HxAmplitude2D_tabPage.SuspendLayout();
            this.LinearCombined3D_tabPage.SuspendLayout();
            this.CutsControl_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Cut2Value_trackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Cut1Value_trackBar)).BeginInit();
            this.TopLeftCaption_panel.SuspendLayout();
            this.TopRight_tabControl.SuspendLayout();
            this.HyAmplitude3D_tabPage.SuspendLayout();
            this.HyAmplitude2D_tabPage.SuspendLayout();
            this.LinearCombined2D_tabPage.SuspendLayout();
            this.TopRightCaption_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VBottom_splitContainer)).BeginInit();
            this.VBottom_splitContainer.Panel1.SuspendLayout();
            this.VBottom_splitContainer.Panel2.SuspendLayout();
            this.VBottom_splitContainer.SuspendLayout();
            this.BottomLeft_tabControl.SuspendLayout();
            this.HxPhase3D_tabPage.SuspendLayout();
            this.HxPhase2D_tabPage.SuspendLayout();
            this.BiSectionLinear_00_tabPage.SuspendLayout();
            this.BottomLeftCaption_panel.SuspendLayout();
            this.BottomRight_tabControl.SuspendLayout();
            this.HyPhase3D_tabPage.SuspendLayout();
            this.HyPhase2D_tabPage.SuspendLayout();
            this.BiSectionLinear_90_tabPage.SuspendLayout();
            this.BottpmRoghtCaption_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ScanView_contextMenuStrip
            // 
            this.ScanView_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ResetPosition_ToolStripMenuItem,
            this.CopyImage_ToolStripMenuItem,
            this.Interpolation_ToolStripMenuItem,
            this.Properties_ToolStripMenuItem,
            this.DefineCuts_ToolStripMenuItem});
            this.ScanView_contextMenuStrip.Name = "RFView_contextMenuStrip";
            this.ScanView_contextMenuStrip.Size = new System.Drawing.Size(149, 114);
            this.ScanView_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ScanView_contextMenuStrip_Opening);
            // 
            // ResetPosition_ToolStripMenuItem
            // 
            this.ResetPosition_ToolStripMenuItem.Name = "ResetPosition_ToolStripMenuItem";
            this.ResetPosition_ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.ResetPosition_ToolStripMenuItem.Text = "Reset Position";
            this.ResetPosition_ToolStripMenuItem.Click += new System.EventHandler(this.ResetPositionToolStripMenuItem_Click);
            // 
            // CopyImage_ToolStripMenuItem
            // 
            this.CopyImage_ToolStripMenuItem.Name = "CopyImage_ToolStripMenuItem";
            this.CopyImage_ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.CopyImage_ToolStripMenuItem.Text = "Copy Image";
            this.CopyImage_ToolStripMenuItem.Click += new System.EventHandler(this.CopyImageToolStripMenuItem_Click);
            // 
            // Interpolation_ToolStripMenuItem
            // 
            this.Interpolation_ToolStripMenuItem.CheckOnClick = true;
            this.Interpolation_ToolStripMenuItem.Name = "Interpolation_ToolStripMenuItem";
            this.Interpolation_ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.Interpolation_ToolStripMenuItem.Text = "Interpolation";
            this.Interpolation_ToolStripMenuItem.Visible = false;
            this.Interpolation_ToolStripMenuItem.Click += new System.EventHandler(this.Interpolation_ToolStripMenuItem_Click);
            // 
            // Properties_ToolStripMenuItem
            // 
            this.Properties_ToolStripMenuItem.Name = "Properties_ToolStripMenuItem";
            this.Properties_ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.Properties_ToolStripMenuItem.Text = "Properties...";
            this.Properties_ToolStripMenuItem.Click += new System.EventHandler(this.PropertiesToolStripMenuItem_Click);
            // 
            // DefineCuts_ToolStripMenuItem
            // 
            this.DefineCuts_ToolStripMenuItem.Name = "DefineCuts_ToolStripMenuItem";
            this.DefineCuts_ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.DefineCuts_ToolStripMenuItem.Text = "Define Cuts...";
            this.DefineCuts_ToolStripMenuItem.Click += new System.EventHandler(this.DefineCuts_ToolStripMenuItem_Click);
            // 
            // H_splitContainer
            // 
            this.H_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.H_splitContainer.ForeColor = System.Drawing.SystemColors.Control;
            this.H_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.H_splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.H_splitContainer.Name = "H_splitContainer";
            this.H_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.H_splitContainer.Panel1.Controls.Add(this.VTop_splitContainer);
            this.H_splitContainer.Panel2.Controls.Add(this.VBottom_splitContainer);
            this.H_splitContainer.Size = new System.Drawing.Size(1444, 819);
            this.H_splitContainer.SplitterDistance = 401;
            this.H_splitContainer.TabIndex = 2;
            // 
            // VTop_splitContainer
            // 
            this.VTop_splitContainer.BackColor = System.Drawing.SystemColors.Control;
            this.VTop_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VTop_splitContainer.ForeColor = System.Drawing.SystemColors.Control;
            this.VTop_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.VTop_splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.VTop_splitContainer.Name = "VTop_splitContainer";
            this.VTop_splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.VTop_splitContainer.Panel1.Controls.Add(this.TopLeft_tabControl);
            this.VTop_splitContainer.Panel1.Controls.Add(this.TopLeftCaption_panel);
            this.VTop_splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.VTop_splitContainer.Panel2.Controls.Add(this.TopRight_tabControl);
            this.VTop_splitContainer.Panel2.Controls.Add(this.TopRightCaption_panel);
            this.VTop_splitContainer.Size = new System.Drawing.Size(1444, 401);
            this.VTop_splitContainer.SplitterDistance = 619;
            this.VTop_splitContainer.TabIndex = 0;
            // 
            // TopLeft_tabControl
            // 
            this.TopLeft_tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.TopLeft_tabControl.Controls.Add(this.HxAmplitude3D_tabPage);
            this.TopLeft_tabControl.Controls.Add(this.HxAmplitude2D_tabPage);
            this.TopLeft_tabControl.Controls.Add(this.LinearCombined3D_tabPage);
            this.TopLeft_tabControl.Controls.Add(this.Theta3D_tabPage);
            this.TopLeft_tabControl.Controls.Add(this.Phi3D_tabPage);
            this.TopLeft_tabControl.Controls.Add(this.CircularCombined3D_tabPage);
            this.TopLeft_tabControl.Controls.Add(this.RHCP3D_tabPage);
            this.TopLeft_tabControl.Controls.Add(this.LHCP3D_tabPage);
            this.TopLeft_tabControl.Controls.Add(this.AxialRatio3D_tabPage);
            this.TopLeft_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TopLeft_tabControl.Location = new System.Drawing.Point(0, 24);
            this.TopLeft_tabControl.Margin = new System.Windows.Forms.Padding(0);
            this.TopLeft_tabControl.Name = "TopLeft_tabControl";
            this.TopLeft_tabControl.Padding = new System.Drawing.Point(0, 0);
            this.TopLeft_tabControl.SelectedIndex = 0;
            this.TopLeft_tabControl.Size = new System.Drawing.Size(619, 377);
            this.TopLeft_tabControl.TabIndex = 2;
            this.TopLeft_tabControl.SelectedIndexChanged += new System.EventHandler(this.TopLeft_tabControl_SelectedIndexChanged);
            this.TopLeft_tabControl.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.TopLeft_tabControl_Selecting);
            this.TopLeft_tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.TopLeft_tabControl_Selected);
            this.TopLeft_tabControl.SizeChanged += new System.EventHandler(this.TopLeft_tabControl_SizeChanged);
            // 
            // HxAmplitude3D_tabPage
            // 
            this.HxAmplitude3D_tabPage.Controls.Add(this.HxAmplitude_rfScanView3D);
            this.HxAmplitude3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.HxAmplitude3D_tabPage.Margin = new System.Windows.Forms.Padding(0);
            this.HxAmplitude3D_tabPage.Name = "HxAmplitude3D_tabPage";
            this.HxAmplitude3D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.HxAmplitude3D_tabPage.TabIndex = 0;
            this.HxAmplitude3D_tabPage.Text = "3D Hx Amplitude";
            this.HxAmplitude3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // HxAmplitude_rfScanView3D
            // 
            this.HxAmplitude_rfScanView3D.Angles1 = null;
            this.HxAmplitude_rfScanView3D.Angles2 = null;
            this.HxAmplitude_rfScanView3D.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HxAmplitude_rfScanView3D.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.HxAmplitude_rfScanView3D.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HxAmplitude_rfScanView3D.Columns = 16;
            this.HxAmplitude_rfScanView3D.Cuts1 = null;
            this.HxAmplitude_rfScanView3D.Cuts2 = null;
            this.HxAmplitude_rfScanView3D.Data1 = null;
            this.HxAmplitude_rfScanView3D.Data2 = null;
            this.HxAmplitude_rfScanView3D.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HxAmplitude_rfScanView3D.FirstCutAngleIndex = 0;
            this.HxAmplitude_rfScanView3D.LabelsSpread = 3;
            this.HxAmplitude_rfScanView3D.LegendUnits = Shared.Utils.DisplayUnits.Units.dBm;
            this.HxAmplitude_rfScanView3D.Location = new System.Drawing.Point(0, 0);
            this.HxAmplitude_rfScanView3D.ManualScalMaxValue = 0D;
            this.HxAmplitude_rfScanView3D.ManualScalMinValue = 0D;
            this.HxAmplitude_rfScanView3D.MaxDataValue = 0D;
            this.HxAmplitude_rfScanView3D.MinDataValue = 0D;
            this.HxAmplitude_rfScanView3D.Name = "HxAmplitude_rfScanView3D";
            this.HxAmplitude_rfScanView3D.Rows = 24;
            this.HxAmplitude_rfScanView3D.ScanDataName = "Hx Amplitude";
            this.HxAmplitude_rfScanView3D.ScanViewType = SharedControls.RFScanView3D.RFScanViewType.NearField;
            this.HxAmplitude_rfScanView3D.SecondCutAngleIndex = 0;
            this.HxAmplitude_rfScanView3D.Size = new System.Drawing.Size(611, 351);
            this.HxAmplitude_rfScanView3D.TabIndex = 0;
            this.HxAmplitude_rfScanView3D.TheViewScaleMode = SharedControls.RFScanView3D.ViewScaleMode.Auto;
            // 
            // HxAmplitude2D_tabPage
            // 
            this.HxAmplitude2D_tabPage.Controls.Add(this.HxAmplitude_rfScanView);
            this.HxAmplitude2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.HxAmplitude2D_tabPage.Margin = new System.Windows.Forms.Padding(0);
            this.HxAmplitude2D_tabPage.Name = "HxAmplitude2D_tabPage";
            this.HxAmplitude2D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.HxAmplitude2D_tabPage.TabIndex = 1;
            this.HxAmplitude2D_tabPage.Text = "2D Hx Amplitude";
            this.HxAmplitude2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // HxAmplitude_rfScanView
            // 
            this.HxAmplitude_rfScanView.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HxAmplitude_rfScanView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.HxAmplitude_rfScanView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HxAmplitude_rfScanView.Columns = 16;
            this.HxAmplitude_rfScanView.Data = null;
            this.HxAmplitude_rfScanView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HxAmplitude_rfScanView.InterpolationView = false;
            this.HxAmplitude_rfScanView.LabelsSpread = 3;
            this.HxAmplitude_rfScanView.LegendUnits = Shared.Utils.DisplayUnits.Units.dBm;
            this.HxAmplitude_rfScanView.Location = new System.Drawing.Point(0, 0);
            this.HxAmplitude_rfScanView.ManualScalMaxValue = 0D;
            this.HxAmplitude_rfScanView.ManualScalMinValue = 0D;
            this.HxAmplitude_rfScanView.Margin = new System.Windows.Forms.Padding(1);
            this.HxAmplitude_rfScanView.MaxDataValue = 0D;
            this.HxAmplitude_rfScanView.MinDataValue = 0D;
            this.HxAmplitude_rfScanView.Name = "HxAmplitude_rfScanView";
            this.HxAmplitude_rfScanView.Rows = 24;
            this.HxAmplitude_rfScanView.ScanDataName = "Hx Amplitude";
            this.HxAmplitude_rfScanView.Size = new System.Drawing.Size(611, 351);
            this.HxAmplitude_rfScanView.TabIndex = 1;
            this.HxAmplitude_rfScanView.TheViewScaleMode = SharedControls.RFScanView.ViewScaleMode.Auto;
            // 
            // LinearCombined3D_tabPage
            // 
            this.LinearCombined3D_tabPage.Controls.Add(this.CutsControl_panel);
            this.LinearCombined3D_tabPage.Controls.Add(this.FarField_rfScanView3D);
            this.LinearCombined3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.LinearCombined3D_tabPage.Name = "LinearCombined3D_tabPage";
            this.LinearCombined3D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.LinearCombined3D_tabPage.TabIndex = 2;
            this.LinearCombined3D_tabPage.Text = "Combined";
            this.LinearCombined3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // CutsControl_panel
            // 
            this.CutsControl_panel.BackColor = System.Drawing.Color.MidnightBlue;
            this.CutsControl_panel.Controls.Add(this.Cut2Value_trackBar);
            this.CutsControl_panel.Controls.Add(this.Cut2Value_label);
            this.CutsControl_panel.Controls.Add(this.Cut2_label);
            this.CutsControl_panel.Controls.Add(this.Cut1Value_trackBar);
            this.CutsControl_panel.Controls.Add(this.Cut1Value_label);
            this.CutsControl_panel.Controls.Add(this.Cut1_label);
            this.CutsControl_panel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.CutsControl_panel.Location = new System.Drawing.Point(0, 318);
            this.CutsControl_panel.Name = "CutsControl_panel";
            this.CutsControl_panel.Size = new System.Drawing.Size(611, 33);
            this.CutsControl_panel.TabIndex = 2;
            this.CutsControl_panel.Visible = false;
            this.CutsControl_panel.Resize += new System.EventHandler(this.CutsControl_panel_Resize);
            // 
            // Cut2Value_trackBar
            // 
            this.Cut2Value_trackBar.BackColor = System.Drawing.Color.MidnightBlue;
            this.Cut2Value_trackBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.Cut2Value_trackBar.Location = new System.Drawing.Point(375, 0);
            this.Cut2Value_trackBar.Margin = new System.Windows.Forms.Padding(0);
            this.Cut2Value_trackBar.Name = "Cut2Value_trackBar";
            this.Cut2Value_trackBar.Size = new System.Drawing.Size(104, 33);
            this.Cut2Value_trackBar.TabIndex = 7;
            this.Cut2Value_trackBar.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.Cut2Value_trackBar.Value = 5;
            this.Cut2Value_trackBar.Scroll += new System.EventHandler(this.Cut2Value_trackBar_Scroll);
            // 
            // Cut2Value_label
            // 
            this.Cut2Value_label.Dock = System.Windows.Forms.DockStyle.Left;
            this.Cut2Value_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cut2Value_label.Location = new System.Drawing.Point(340, 0);
            this.Cut2Value_label.Name = "Cut2Value_label";
            this.Cut2Value_label.Size = new System.Drawing.Size(35, 33);
            this.Cut2Value_label.TabIndex = 6;
            this.Cut2Value_label.Text = "90";
            this.Cut2Value_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Cut2_label
            // 
            this.Cut2_label.Dock = System.Windows.Forms.DockStyle.Left;
            this.Cut2_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cut2_label.Location = new System.Drawing.Point(236, 0);
            this.Cut2_label.Name = "Cut2_label";
            this.Cut2_label.Size = new System.Drawing.Size(104, 33);
            this.Cut2_label.TabIndex = 5;
            this.Cut2_label.Text = "   2nd Cut Angle:";
            this.Cut2_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Cut1Value_trackBar
            // 
            this.Cut1Value_trackBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.Cut1Value_trackBar.Location = new System.Drawing.Point(132, 0);
            this.Cut1Value_trackBar.Margin = new System.Windows.Forms.Padding(0);
            this.Cut1Value_trackBar.Name = "Cut1Value_trackBar";
            this.Cut1Value_trackBar.Size = new System.Drawing.Size(104, 33);
            this.Cut1Value_trackBar.TabIndex = 4;
            this.Cut1Value_trackBar.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.Cut1Value_trackBar.Value = 5;
            this.Cut1Value_trackBar.Scroll += new System.EventHandler(this.Cut1Value_trackBar_Scroll);
            // 
            // Cut1Value_label
            // 
            this.Cut1Value_label.Dock = System.Windows.Forms.DockStyle.Left;
            this.Cut1Value_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cut1Value_label.ForeColor = System.Drawing.Color.White;
            this.Cut1Value_label.Location = new System.Drawing.Point(100, 0);
            this.Cut1Value_label.Name = "Cut1Value_label";
            this.Cut1Value_label.Size = new System.Drawing.Size(32, 33);
            this.Cut1Value_label.TabIndex = 3;
            this.Cut1Value_label.Text = "90";
            this.Cut1Value_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Cut1_label
            // 
            this.Cut1_label.Dock = System.Windows.Forms.DockStyle.Left;
            this.Cut1_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cut1_label.ForeColor = System.Drawing.Color.White;
            this.Cut1_label.Location = new System.Drawing.Point(0, 0);
            this.Cut1_label.Name = "Cut1_label";
            this.Cut1_label.Size = new System.Drawing.Size(100, 33);
            this.Cut1_label.TabIndex = 0;
            this.Cut1_label.Text = "1st Cut Angle:";
            this.Cut1_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FarField_rfScanView3D
            // 
            this.FarField_rfScanView3D.Angles1 = null;
            this.FarField_rfScanView3D.Angles2 = null;
            this.FarField_rfScanView3D.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.FarField_rfScanView3D.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.FarField_rfScanView3D.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.FarField_rfScanView3D.Columns = 16;
            this.FarField_rfScanView3D.Cuts1 = null;
            this.FarField_rfScanView3D.Cuts2 = null;
            this.FarField_rfScanView3D.Data1 = null;
            this.FarField_rfScanView3D.Data2 = null;
            this.FarField_rfScanView3D.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FarField_rfScanView3D.FirstCutAngleIndex = 0;
            this.FarField_rfScanView3D.LabelsSpread = 3;
            this.FarField_rfScanView3D.LegendUnits = Shared.Utils.DisplayUnits.Units.dB;
            this.FarField_rfScanView3D.Location = new System.Drawing.Point(0, 0);
            this.FarField_rfScanView3D.ManualScalMaxValue = 0D;
            this.FarField_rfScanView3D.ManualScalMinValue = 0D;
            this.FarField_rfScanView3D.MaxDataValue = 0D;
            this.FarField_rfScanView3D.MinDataValue = 0D;
            this.FarField_rfScanView3D.Name = "FarField_rfScanView3D";
            this.FarField_rfScanView3D.Rows = 24;
            this.FarField_rfScanView3D.ScanDataName = "Hx Amplitude";
            this.FarField_rfScanView3D.ScanViewType = SharedControls.RFScanView3D.RFScanViewType.NearField;
            this.FarField_rfScanView3D.SecondCutAngleIndex = 0;
            this.FarField_rfScanView3D.Size = new System.Drawing.Size(611, 351);
            this.FarField_rfScanView3D.TabIndex = 0;
            this.FarField_rfScanView3D.TheViewScaleMode = SharedControls.RFScanView3D.ViewScaleMode.Auto;
            // 
            // Theta3D_tabPage
            // 
            this.Theta3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.Theta3D_tabPage.Name = "Theta3D_tabPage";
            this.Theta3D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.Theta3D_tabPage.TabIndex = 3;
            this.Theta3D_tabPage.Text = "Theta";
            this.Theta3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // Phi3D_tabPage
            // 
            this.Phi3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.Phi3D_tabPage.Name = "Phi3D_tabPage";
            this.Phi3D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.Phi3D_tabPage.TabIndex = 4;
            this.Phi3D_tabPage.Text = "Phi";
            this.Phi3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // CircularCombined3D_tabPage
            // 
            this.CircularCombined3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.CircularCombined3D_tabPage.Name = "CircularCombined3D_tabPage";
            this.CircularCombined3D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.CircularCombined3D_tabPage.TabIndex = 5;
            this.CircularCombined3D_tabPage.Text = "Combined";
            this.CircularCombined3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // RHCP3D_tabPage
            // 
            this.RHCP3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.RHCP3D_tabPage.Name = "RHCP3D_tabPage";
            this.RHCP3D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.RHCP3D_tabPage.TabIndex = 6;
            this.RHCP3D_tabPage.Text = "RHCP";
            this.RHCP3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // LHCP3D_tabPage
            // 
            this.LHCP3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.LHCP3D_tabPage.Name = "LHCP3D_tabPage";
            this.LHCP3D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.LHCP3D_tabPage.TabIndex = 7;
            this.LHCP3D_tabPage.Text = "LHCP";
            this.LHCP3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // AxialRatio3D_tabPage
            // 
            this.AxialRatio3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.AxialRatio3D_tabPage.Name = "AxialRatio3D_tabPage";
            this.AxialRatio3D_tabPage.Size = new System.Drawing.Size(611, 351);
            this.AxialRatio3D_tabPage.TabIndex = 8;
            this.AxialRatio3D_tabPage.Text = "Axial Ratio";
            this.AxialRatio3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // TopLeftCaption_panel
            // 
            this.TopLeftCaption_panel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.TopLeftCaption_panel.Controls.Add(this.TopLeftCaption_label);
            this.TopLeftCaption_panel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopLeftCaption_panel.Location = new System.Drawing.Point(0, 0);
            this.TopLeftCaption_panel.Name = "TopLeftCaption_panel";
            this.TopLeftCaption_panel.Size = new System.Drawing.Size(619, 24);
            this.TopLeftCaption_panel.TabIndex = 1;
            this.TopLeftCaption_panel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TopLeftCaption_panel_MouseDoubleClick);
            // 
            // TopLeftCaption_label
            // 
            this.TopLeftCaption_label.AutoSize = true;
            this.TopLeftCaption_label.Location = new System.Drawing.Point(12, 5);
            this.TopLeftCaption_label.Name = "TopLeftCaption_label";
            this.TopLeftCaption_label.Size = new System.Drawing.Size(69, 13);
            this.TopLeftCaption_label.TabIndex = 0;
            this.TopLeftCaption_label.Text = "Hx Amplitude";
            // 
            // TopRight_tabControl
            // 
            this.TopRight_tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.TopRight_tabControl.Controls.Add(this.HyAmplitude3D_tabPage);
            this.TopRight_tabControl.Controls.Add(this.HyAmplitude2D_tabPage);
            this.TopRight_tabControl.Controls.Add(this.LinearCombined2D_tabPage);
            this.TopRight_tabControl.Controls.Add(this.Theta2D_tabPage);
            this.TopRight_tabControl.Controls.Add(this.Phi2D_tabPage);
            this.TopRight_tabControl.Controls.Add(this.CircularCombined2D_tabPage);
            this.TopRight_tabControl.Controls.Add(this.RHCP2D_tabPage);
            this.TopRight_tabControl.Controls.Add(this.LHCP2D_tabPage);
            this.TopRight_tabControl.Controls.Add(this.AxialRatio2D_tabPage);
            this.TopRight_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TopRight_tabControl.Location = new System.Drawing.Point(0, 24);
            this.TopRight_tabControl.Margin = new System.Windows.Forms.Padding(0);
            this.TopRight_tabControl.Name = "TopRight_tabControl";
            this.TopRight_tabControl.Padding = new System.Drawing.Point(0, 0);
            this.TopRight_tabControl.SelectedIndex = 0;
            this.TopRight_tabControl.Size = new System.Drawing.Size(821, 377);
            this.TopRight_tabControl.TabIndex = 3;
            this.TopRight_tabControl.SelectedIndexChanged += new System.EventHandler(this.TopLeft_tabControl_SelectedIndexChanged);
            // 
            // HyAmplitude3D_tabPage
            // 
            this.HyAmplitude3D_tabPage.Controls.Add(this.HyAmplitude_rfScanView3D);
            this.HyAmplitude3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.HyAmplitude3D_tabPage.Margin = new System.Windows.Forms.Padding(0);
            this.HyAmplitude3D_tabPage.Name = "HyAmplitude3D_tabPage";
            this.HyAmplitude3D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.HyAmplitude3D_tabPage.TabIndex = 0;
            this.HyAmplitude3D_tabPage.Text = "3D Hy Amplitude";
            this.HyAmplitude3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // HyAmplitude_rfScanView3D
            // 
            this.HyAmplitude_rfScanView3D.Angles1 = null;
            this.HyAmplitude_rfScanView3D.Angles2 = null;
            this.HyAmplitude_rfScanView3D.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HyAmplitude_rfScanView3D.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.HyAmplitude_rfScanView3D.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HyAmplitude_rfScanView3D.Columns = 16;
            this.HyAmplitude_rfScanView3D.Cuts1 = null;
            this.HyAmplitude_rfScanView3D.Cuts2 = null;
            this.HyAmplitude_rfScanView3D.Data1 = null;
            this.HyAmplitude_rfScanView3D.Data2 = null;
            this.HyAmplitude_rfScanView3D.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HyAmplitude_rfScanView3D.FirstCutAngleIndex = 0;
            this.HyAmplitude_rfScanView3D.LabelsSpread = 3;
            this.HyAmplitude_rfScanView3D.LegendUnits = Shared.Utils.DisplayUnits.Units.dBm;
            this.HyAmplitude_rfScanView3D.Location = new System.Drawing.Point(0, 0);
            this.HyAmplitude_rfScanView3D.ManualScalMaxValue = 0D;
            this.HyAmplitude_rfScanView3D.ManualScalMinValue = 0D;
            this.HyAmplitude_rfScanView3D.MaxDataValue = 0D;
            this.HyAmplitude_rfScanView3D.MinDataValue = 0D;
            this.HyAmplitude_rfScanView3D.Name = "HyAmplitude_rfScanView3D";
            this.HyAmplitude_rfScanView3D.Rows = 24;
            this.HyAmplitude_rfScanView3D.ScanDataName = "Hy Amplitude";
            this.HyAmplitude_rfScanView3D.ScanViewType = SharedControls.RFScanView3D.RFScanViewType.NearField;
            this.HyAmplitude_rfScanView3D.SecondCutAngleIndex = 0;
            this.HyAmplitude_rfScanView3D.Size = new System.Drawing.Size(813, 351);
            this.HyAmplitude_rfScanView3D.TabIndex = 0;
            this.HyAmplitude_rfScanView3D.TheViewScaleMode = SharedControls.RFScanView3D.ViewScaleMode.Auto;
            // 
            // HyAmplitude2D_tabPage
            // 
            this.HyAmplitude2D_tabPage.Controls.Add(this.HyAmplitude_rfScanView);
            this.HyAmplitude2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.HyAmplitude2D_tabPage.Margin = new System.Windows.Forms.Padding(0);
            this.HyAmplitude2D_tabPage.Name = "HyAmplitude2D_tabPage";
            this.HyAmplitude2D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.HyAmplitude2D_tabPage.TabIndex = 1;
            this.HyAmplitude2D_tabPage.Text = "2D Hy Amplitude";
            this.HyAmplitude2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // HyAmplitude_rfScanView
            // 
            this.HyAmplitude_rfScanView.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HyAmplitude_rfScanView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.HyAmplitude_rfScanView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HyAmplitude_rfScanView.Columns = 16;
            this.HyAmplitude_rfScanView.Data = null;
            this.HyAmplitude_rfScanView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HyAmplitude_rfScanView.InterpolationView = false;
            this.HyAmplitude_rfScanView.LabelsSpread = 4;
            this.HyAmplitude_rfScanView.LegendUnits = Shared.Utils.DisplayUnits.Units.dBm;
            this.HyAmplitude_rfScanView.Location = new System.Drawing.Point(0, 0);
            this.HyAmplitude_rfScanView.ManualScalMaxValue = 0D;
            this.HyAmplitude_rfScanView.ManualScalMinValue = 0D;
            this.HyAmplitude_rfScanView.Margin = new System.Windows.Forms.Padding(1);
            this.HyAmplitude_rfScanView.MaxDataValue = 0D;
            this.HyAmplitude_rfScanView.MinDataValue = 0D;
            this.HyAmplitude_rfScanView.Name = "HyAmplitude_rfScanView";
            this.HyAmplitude_rfScanView.Rows = 24;
            this.HyAmplitude_rfScanView.ScanDataName = "Hy Amplitude";
            this.HyAmplitude_rfScanView.Size = new System.Drawing.Size(813, 351);
            this.HyAmplitude_rfScanView.TabIndex = 1;
            this.HyAmplitude_rfScanView.TheViewScaleMode = SharedControls.RFScanView.ViewScaleMode.Auto;
            // 
            // LinearCombined2D_tabPage
            // 
            this.LinearCombined2D_tabPage.Controls.Add(this.FarField_chartView);
            this.LinearCombined2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.LinearCombined2D_tabPage.Name = "LinearCombined2D_tabPage";
            this.LinearCombined2D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.LinearCombined2D_tabPage.TabIndex = 2;
            this.LinearCombined2D_tabPage.Text = "Combined";
            this.LinearCombined2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // FarField_chartView
            // 
            this.FarField_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 9F);
            this.FarField_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.FarField_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.FarField_chartView.Caption = "Chart";
            this.FarField_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FarField_chartView.ChartFillColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.FarField_chartView.ChartLineColor = System.Drawing.Color.FromArgb(0, 120, 170);
            this.FarField_chartView.ChartLineWidth = 0.1F;
            this.FarField_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
            this.FarField_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FarField_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FarField_chartView.Location = new System.Drawing.Point(0, 0);
            this.FarField_chartView.Name = "FarField_chartView";
            this.FarField_chartView.Size = new System.Drawing.Size(813, 351);
            this.FarField_chartView.TabIndex = 0;
            this.FarField_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Line;
            this.FarField_chartView.XLabelText = "Angle";
            this.FarField_chartView.XLabelUnits = "";
            this.FarField_chartView.XMax = 100F;
            this.FarField_chartView.XMin = 0F;
            this.FarField_chartView.XTick = 10F;
            this.FarField_chartView.XTickFormat = "0.0";
            this.FarField_chartView.YLabelText = "";
            this.FarField_chartView.YLabelUnits = "dBi";
            this.FarField_chartView.YMax = 100F;
            this.FarField_chartView.YMin = 0F;
            this.FarField_chartView.YTick = 10F;
            this.FarField_chartView.YTickFormat = "0.00";
            // 
            // Theta2D_tabPage
            // 
            this.Theta2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.Theta2D_tabPage.Name = "Theta2D_tabPage";
            this.Theta2D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.Theta2D_tabPage.TabIndex = 3;
            this.Theta2D_tabPage.Text = "Theta";
            this.Theta2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // Phi2D_tabPage
            // 
            this.Phi2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.Phi2D_tabPage.Name = "Phi2D_tabPage";
            this.Phi2D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.Phi2D_tabPage.TabIndex = 4;
            this.Phi2D_tabPage.Text = "Phi";
            this.Phi2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // CircularCombined2D_tabPage
            // 
            this.CircularCombined2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.CircularCombined2D_tabPage.Name = "CircularCombined2D_tabPage";
            this.CircularCombined2D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.CircularCombined2D_tabPage.TabIndex = 5;
            this.CircularCombined2D_tabPage.Text = "Combined";
            this.CircularCombined2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // RHCP2D_tabPage
            // 
            this.RHCP2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.RHCP2D_tabPage.Name = "RHCP2D_tabPage";
            this.RHCP2D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.RHCP2D_tabPage.TabIndex = 6;
            this.RHCP2D_tabPage.Text = "RHCP";
            this.RHCP2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // LHCP2D_tabPage
            // 
            this.LHCP2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.LHCP2D_tabPage.Name = "LHCP2D_tabPage";
            this.LHCP2D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.LHCP2D_tabPage.TabIndex = 7;
            this.LHCP2D_tabPage.Text = "LHCP";
            this.LHCP2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // AxialRatio2D_tabPage
            // 
            this.AxialRatio2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.AxialRatio2D_tabPage.Name = "AxialRatio2D_tabPage";
            this.AxialRatio2D_tabPage.Size = new System.Drawing.Size(813, 351);
            this.AxialRatio2D_tabPage.TabIndex = 8;
            this.AxialRatio2D_tabPage.Text = "Axial Ratio";
            this.AxialRatio2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // TopRightCaption_panel
            // 
            this.TopRightCaption_panel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.TopRightCaption_panel.Controls.Add(this.TopRightCaption_label);
            this.TopRightCaption_panel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopRightCaption_panel.Location = new System.Drawing.Point(0, 0);
            this.TopRightCaption_panel.Name = "TopRightCaption_panel";
            this.TopRightCaption_panel.Size = new System.Drawing.Size(821, 24);
            this.TopRightCaption_panel.TabIndex = 2;
            this.TopRightCaption_panel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TopRightCaption_panel_MouseDoubleClick);
            // 
            // TopRightCaption_label
            // 
            this.TopRightCaption_label.AutoSize = true;
            this.TopRightCaption_label.Location = new System.Drawing.Point(18, 5);
            this.TopRightCaption_label.Name = "TopRightCaption_label";
            this.TopRightCaption_label.Size = new System.Drawing.Size(69, 13);
            this.TopRightCaption_label.TabIndex = 1;
            this.TopRightCaption_label.Text = "Hx Amplitude";
            // 
            // VBottom_splitContainer
            // 
            this.VBottom_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VBottom_splitContainer.ForeColor = System.Drawing.SystemColors.Control;
            this.VBottom_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.VBottom_splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.VBottom_splitContainer.Name = "VBottom_splitContainer";
            this.VBottom_splitContainer.Panel1.Controls.Add(this.BottomLeft_tabControl);
            this.VBottom_splitContainer.Panel1.Controls.Add(this.BottomLeftCaption_panel);
            this.VBottom_splitContainer.Panel2.Controls.Add(this.BottomRight_tabControl);
            this.VBottom_splitContainer.Panel2.Controls.Add(this.BottpmRoghtCaption_panel);
            this.VBottom_splitContainer.Size = new System.Drawing.Size(1444, 414);
            this.VBottom_splitContainer.SplitterDistance = 620;
            this.VBottom_splitContainer.TabIndex = 0;
            // 
            // BottomLeft_tabControl
            // 
            this.BottomLeft_tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.BottomLeft_tabControl.Controls.Add(this.HxPhase3D_tabPage);
            this.BottomLeft_tabControl.Controls.Add(this.HxPhase2D_tabPage);
            this.BottomLeft_tabControl.Controls.Add(this.BiSectionLinear_00_tabPage);
            this.BottomLeft_tabControl.Controls.Add(this.BiSectionCircular_00_tabPage);
            this.BottomLeft_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BottomLeft_tabControl.Location = new System.Drawing.Point(0, 24);
            this.BottomLeft_tabControl.Margin = new System.Windows.Forms.Padding(0);
            this.BottomLeft_tabControl.Name = "BottomLeft_tabControl";
            this.BottomLeft_tabControl.Padding = new System.Drawing.Point(0, 0);
            this.BottomLeft_tabControl.SelectedIndex = 0;
            this.BottomLeft_tabControl.Size = new System.Drawing.Size(620, 390);
            this.BottomLeft_tabControl.TabIndex = 3;
            this.BottomLeft_tabControl.SelectedIndexChanged += new System.EventHandler(this.TopLeft_tabControl_SelectedIndexChanged);
            // 
            // HxPhase3D_tabPage
            // 
            this.HxPhase3D_tabPage.Controls.Add(this.HxPhase_rfScanView3D);
            this.HxPhase3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.HxPhase3D_tabPage.Margin = new System.Windows.Forms.Padding(0);
            this.HxPhase3D_tabPage.Name = "HxPhase3D_tabPage";
            this.HxPhase3D_tabPage.Size = new System.Drawing.Size(612, 364);
            this.HxPhase3D_tabPage.TabIndex = 0;
            this.HxPhase3D_tabPage.Text = "3D Hx Phase";
            this.HxPhase3D_tabPage.UseVisualStyleBackColor = true;
            // 
            // HxPhase_rfScanView3D
            // 
            this.HxPhase_rfScanView3D.Angles1 = null;
            this.HxPhase_rfScanView3D.Angles2 = null;
            this.HxPhase_rfScanView3D.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HxPhase_rfScanView3D.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.HxPhase_rfScanView3D.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HxPhase_rfScanView3D.Columns = 16;
            this.HxPhase_rfScanView3D.Cuts1 = null;
            this.HxPhase_rfScanView3D.Cuts2 = null;
            this.HxPhase_rfScanView3D.Data1 = null;
            this.HxPhase_rfScanView3D.Data2 = null;
            this.HxPhase_rfScanView3D.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HxPhase_rfScanView3D.FirstCutAngleIndex = 0;
            this.HxPhase_rfScanView3D.LabelsSpread = 3;
            this.HxPhase_rfScanView3D.LegendUnits = Shared.Utils.DisplayUnits.Units.Deg;
            this.HxPhase_rfScanView3D.Location = new System.Drawing.Point(0, 0);
            this.HxPhase_rfScanView3D.ManualScalMaxValue = 0D;
            this.HxPhase_rfScanView3D.ManualScalMinValue = 0D;
            this.HxPhase_rfScanView3D.MaxDataValue = 0D;
            this.HxPhase_rfScanView3D.MinDataValue = 0D;
            this.HxPhase_rfScanView3D.Name = "HxPhase_rfScanView3D";
            this.HxPhase_rfScanView3D.Rows = 24;
            this.HxPhase_rfScanView3D.ScanDataName = "Hx Phase";
            this.HxPhase_rfScanView3D.ScanViewType = SharedControls.RFScanView3D.RFScanViewType.NearField;
            this.HxPhase_rfScanView3D.SecondCutAngleIndex = 0;
            this.HxPhase_rfScanView3D.Size = new System.Drawing.Size(612, 364);
            this.HxPhase_rfScanView3D.TabIndex = 0;
            this.HxPhase_rfScanView3D.TheViewScaleMode = SharedControls.RFScanView3D.ViewScaleMode.Auto;
            // 
            // HxPhase2D_tabPage
            // 
            this.HxPhase2D_tabPage.Controls.Add(this.HxPhase_rfScanView);
            this.HxPhase2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.HxPhase2D_tabPage.Margin = new System.Windows.Forms.Padding(0);
            this.HxPhase2D_tabPage.Name = "HxPhase2D_tabPage";
            this.HxPhase2D_tabPage.Size = new System.Drawing.Size(612, 364);
            this.HxPhase2D_tabPage.TabIndex = 1;
            this.HxPhase2D_tabPage.Text = "2D Hx Phase";
            this.HxPhase2D_tabPage.UseVisualStyleBackColor = true;
            // 
            // HxPhase_rfScanView
            // 
            this.HxPhase_rfScanView.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HxPhase_rfScanView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.HxPhase_rfScanView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HxPhase_rfScanView.Columns = 16;
            this.HxPhase_rfScanView.Data = null;
            this.HxPhase_rfScanView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HxPhase_rfScanView.InterpolationView = false;
            this.HxPhase_rfScanView.LabelsSpread = 3;
            this.HxPhase_rfScanView.LegendUnits = Shared.Utils.DisplayUnits.Units.Deg;
            this.HxPhase_rfScanView.Location = new System.Drawing.Point(0, 0);
            this.HxPhase_rfScanView.ManualScalMaxValue = 0D;
            this.HxPhase_rfScanView.ManualScalMinValue = 0D;
            this.HxPhase_rfScanView.MaxDataValue = 0D;
            this.HxPhase_rfScanView.MinDataValue = 0D;
            this.HxPhase_rfScanView.Name = "HxPhase_rfScanView";
            this.HxPhase_rfScanView.Rows = 24;
            this.HxPhase_rfScanView.ScanDataName = "Hx Phase";
            this.HxPhase_rfScanView.Size = new System.Drawing.Size(612, 364);
            this.HxPhase_rfScanView.TabIndex = 1;
            this.HxPhase_rfScanView.TheViewScaleMode = SharedControls.RFScanView.ViewScaleMode.Auto;
            // 
            // BiSectionLinear_00_tabPage
            // 
            this.BiSectionLinear_00_tabPage.Controls.Add(this.FarField00_chartView);
            this.BiSectionLinear_00_tabPage.Location = new System.Drawing.Point(4, 4);
            this.BiSectionLinear_00_tabPage.Name = "BiSectionLinear_00_tabPage";
            this.BiSectionLinear_00_tabPage.Size = new System.Drawing.Size(612, 364);
            this.BiSectionLinear_00_tabPage.TabIndex = 2;
            this.BiSectionLinear_00_tabPage.Text = "Bi-section Linear 0.00";
            this.BiSectionLinear_00_tabPage.UseVisualStyleBackColor = true;
            // 
            // FarField00_chartView
            // 
            this.FarField00_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 9F);
            this.FarField00_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.FarField00_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.FarField00_chartView.Caption = "Chart";
            this.FarField00_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FarField00_chartView.ChartFillColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.FarField00_chartView.ChartLineColor = System.Drawing.Color.FromArgb(0, 120, 170);
            this.FarField00_chartView.ChartLineWidth = 0.1F;
            this.FarField00_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
            this.FarField00_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FarField00_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FarField00_chartView.Location = new System.Drawing.Point(0, 0);
            this.FarField00_chartView.Name = "FarField00_chartView";
            this.FarField00_chartView.Size = new System.Drawing.Size(612, 364);
            this.FarField00_chartView.TabIndex = 0;
            this.FarField00_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Line;
            this.FarField00_chartView.XLabelText = "Angle";
            this.FarField00_chartView.XLabelUnits = "";
            this.FarField00_chartView.XMax = 100F;
            this.FarField00_chartView.XMin = 0F;
            this.FarField00_chartView.XTick = 10F;
            this.FarField00_chartView.XTickFormat = "0.0";
            this.FarField00_chartView.YLabelText = "";
            this.FarField00_chartView.YLabelUnits = "dBi";
            this.FarField00_chartView.YMax = 100F;
            this.FarField00_chartView.YMin = 0F;
            this.FarField00_chartView.YTick = 10F;
            this.FarField00_chartView.YTickFormat = "0.00";
            // 
            // BiSectionCircular_00_tabPage
            // 
            this.BiSectionCircular_00_tabPage.Location = new System.Drawing.Point(4, 4);
            this.BiSectionCircular_00_tabPage.Name = "BiSectionCircular_00_tabPage";
            this.BiSectionCircular_00_tabPage.Size = new System.Drawing.Size(612, 364);
            this.BiSectionCircular_00_tabPage.TabIndex = 3;
            this.BiSectionCircular_00_tabPage.Text = "Bi-section Circular 0.00";
            this.BiSectionCircular_00_tabPage.UseVisualStyleBackColor = true;
            // 
            // BottomLeftCaption_panel
            // 
            this.BottomLeftCaption_panel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.BottomLeftCaption_panel.Controls.Add(this.BottomLeftCaption_label);
            this.BottomLeftCaption_panel.Dock = System.Windows.Forms.DockStyle.Top;
            this.BottomLeftCaption_panel.Location = new System.Drawing.Point(0, 0);
            this.BottomLeftCaption_panel.Name = "BottomLeftCaption_panel";
            this.BottomLeftCaption_panel.Size = new System.Drawing.Size(620, 24);
            this.BottomLeftCaption_panel.TabIndex = 2;
            this.BottomLeftCaption_panel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.BottomLeftCaption_panel_MouseDoubleClick);
            // 
            // BottomLeftCaption_label
            // 
            this.BottomLeftCaption_label.AutoSize = true;
            this.BottomLeftCaption_label.Location = new System.Drawing.Point(12, 6);
            this.BottomLeftCaption_label.Name = "BottomLeftCaption_label";
            this.BottomLeftCaption_label.Size = new System.Drawing.Size(69, 13);
            this.BottomLeftCaption_label.TabIndex = 1;
            this.BottomLeftCaption_label.Text = "Hx Amplitude";
            // 
            // BottomRight_tabControl
            // 
            this.BottomRight_tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.BottomRight_tabControl.Controls.Add(this.HyPhase3D_tabPage);
            this.BottomRight_tabControl.Controls.Add(this.HyPhase2D_tabPage);
            this.BottomRight_tabControl.Controls.Add(this.BiSectionLinear_90_tabPage);
            this.BottomRight_tabControl.Controls.Add(this.BiSectionCircular_90_tabPage);
            this.BottomRight_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BottomRight_tabControl.Location = new System.Drawing.Point(0, 24);
            this.BottomRight_tabControl.Margin = new System.Windows.Forms.Padding(0);
            this.BottomRight_tabControl.Name = "BottomRight_tabControl";
            this.BottomRight_tabControl.Padding = new System.Drawing.Point(0, 0);
            this.BottomRight_tabControl.SelectedIndex = 0;
            this.BottomRight_tabControl.Size = new System.Drawing.Size(820, 390);
            this.BottomRight_tabControl.TabIndex = 3;
            this.BottomRight_tabControl.SelectedIndexChanged += new System.EventHandler(this.TopLeft_tabControl_SelectedIndexChanged);
            // 
            // HyPhase3D_tabPage
            // 
            this.HyPhase3D_tabPage.BackColor = System.Drawing.Color.Transparent;
            this.HyPhase3D_tabPage.Controls.Add(this.HyPhase_rfScanView3D);
            this.HyPhase3D_tabPage.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.HyPhase3D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.HyPhase3D_tabPage.Margin = new System.Windows.Forms.Padding(0);
            this.HyPhase3D_tabPage.Name = "HyPhase3D_tabPage";
            this.HyPhase3D_tabPage.Size = new System.Drawing.Size(812, 364);
            this.HyPhase3D_tabPage.TabIndex = 0;
            this.HyPhase3D_tabPage.Text = "3D Hy Phase";
            // 
            // HyPhase_rfScanView3D
            // 
            this.HyPhase_rfScanView3D.Angles1 = null;
            this.HyPhase_rfScanView3D.Angles2 = null;
            this.HyPhase_rfScanView3D.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HyPhase_rfScanView3D.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.HyPhase_rfScanView3D.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HyPhase_rfScanView3D.Columns = 16;
            this.HyPhase_rfScanView3D.Cuts1 = null;
            this.HyPhase_rfScanView3D.Cuts2 = null;
            this.HyPhase_rfScanView3D.Data1 = null;
            this.HyPhase_rfScanView3D.Data2 = null;
            this.HyPhase_rfScanView3D.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HyPhase_rfScanView3D.FirstCutAngleIndex = 0;
            this.HyPhase_rfScanView3D.LabelsSpread = 3;
            this.HyPhase_rfScanView3D.LegendUnits = Shared.Utils.DisplayUnits.Units.Deg;
            this.HyPhase_rfScanView3D.Location = new System.Drawing.Point(0, 0);
            this.HyPhase_rfScanView3D.ManualScalMaxValue = 0D;
            this.HyPhase_rfScanView3D.ManualScalMinValue = 0D;
            this.HyPhase_rfScanView3D.MaxDataValue = 0D;
            this.HyPhase_rfScanView3D.MinDataValue = 0D;
            this.HyPhase_rfScanView3D.Name = "HyPhase_rfScanView3D";
            this.HyPhase_rfScanView3D.Rows = 24;
            this.HyPhase_rfScanView3D.ScanDataName = "Hy Phase";
            this.HyPhase_rfScanView3D.ScanViewType = SharedControls.RFScanView3D.RFScanViewType.NearField;
            this.HyPhase_rfScanView3D.SecondCutAngleIndex = 0;
            this.HyPhase_rfScanView3D.Size = new System.Drawing.Size(812, 364);
            this.HyPhase_rfScanView3D.TabIndex = 0;
            this.HyPhase_rfScanView3D.TheViewScaleMode = SharedControls.RFScanView3D.ViewScaleMode.Auto;
            // 
            // HyPhase2D_tabPage
            // 
            this.HyPhase2D_tabPage.BackColor = System.Drawing.Color.Transparent;
            this.HyPhase2D_tabPage.Controls.Add(this.HyPhase_rfScanView);
            this.HyPhase2D_tabPage.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.HyPhase2D_tabPage.Location = new System.Drawing.Point(4, 4);
            this.HyPhase2D_tabPage.Margin = new System.Windows.Forms.Padding(0);
            this.HyPhase2D_tabPage.Name = "HyPhase2D_tabPage";
            this.HyPhase2D_tabPage.Size = new System.Drawing.Size(812, 364);
            this.HyPhase2D_tabPage.TabIndex = 1;
            this.HyPhase2D_tabPage.Text = "2D Hy Phase";
            // 
            // HyPhase_rfScanView
            // 
            this.HyPhase_rfScanView.BackColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HyPhase_rfScanView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.HyPhase_rfScanView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HyPhase_rfScanView.Columns = 16;
            this.HyPhase_rfScanView.Data = null;
            this.HyPhase_rfScanView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HyPhase_rfScanView.InterpolationView = false;
            this.HyPhase_rfScanView.LabelsSpread = 3;
            this.HyPhase_rfScanView.LegendUnits = Shared.Utils.DisplayUnits.Units.Deg;
            this.HyPhase_rfScanView.Location = new System.Drawing.Point(0, 0);
            this.HyPhase_rfScanView.ManualScalMaxValue = 0D;
            this.HyPhase_rfScanView.ManualScalMinValue = 0D;
            this.HyPhase_rfScanView.Margin = new System.Windows.Forms.Padding(0);
            this.HyPhase_rfScanView.MaxDataValue = 0D;
            this.HyPhase_rfScanView.MinDataValue = 0D;
            this.HyPhase_rfScanView.Name = "HyPhase_rfScanView";
            this.HyPhase_rfScanView.Rows = 24;
            this.HyPhase_rfScanView.ScanDataName = "Hy Phase";
            this.HyPhase_rfScanView.Size = new System.Drawing.Size(812, 364);
            this.HyPhase_rfScanView.TabIndex = 1;
            this.HyPhase_rfScanView.TheViewScaleMode = SharedControls.RFScanView.ViewScaleMode.Auto;
            // 
            // BiSectionLinear_90_tabPage
            // 
            this.BiSectionLinear_90_tabPage.Controls.Add(this.FarField90_chartView);
            this.BiSectionLinear_90_tabPage.Location = new System.Drawing.Point(4, 4);
            this.BiSectionLinear_90_tabPage.Name = "BiSectionLinear_90_tabPage";
            this.BiSectionLinear_90_tabPage.Size = new System.Drawing.Size(812, 364);
            this.BiSectionLinear_90_tabPage.TabIndex = 2;
            this.BiSectionLinear_90_tabPage.Text = "Bi-section Linear 90.00";
            this.BiSectionLinear_90_tabPage.UseVisualStyleBackColor = true;
            // 
            // FarField90_chartView
            // 
            this.FarField90_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 9F);
            this.FarField90_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
            this.FarField90_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.FarField90_chartView.Caption = "Chart";
            this.FarField90_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.FarField90_chartView.ChartFillColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.FarField90_chartView.ChartLineColor = System.Drawing.Color.FromArgb(0, 120, 170);
            this.FarField90_chartView.ChartLineWidth = 0.1F;
            this.FarField90_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
            this.FarField90_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FarField90_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FarField90_chartView.Location = new System.Drawing.Point(0, 0);
            this.FarField90_chartView.Name = "FarField90_chartView";
            this.FarField90_chartView.Size = new System.Drawing.Size(812, 364);
            this.FarField90_chartView.TabIndex = 0;
            this.FarField90_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Line;
            this.FarField90_chartView.XLabelText = "Angle";
            this.FarField90_chartView.XLabelUnits = "";
            this.FarField90_chartView.XMax = 100F;
            this.FarField90_chartView.XMin = 0F;
            this.FarField90_chartView.XTick = 10F;
            this.FarField90_chartView.XTickFormat = "0.0";
            this.FarField90_chartView.YLabelText = "";
            this.FarField90_chartView.YLabelUnits = "dBi";
            this.FarField90_chartView.YMax = 100F;
            this.FarField90_chartView.YMin = 0F;
            this.FarField90_chartView.YTick = 10F;
            this.FarField90_chartView.YTickFormat = "0.00";
            // 
            // BiSectionCircular_90_tabPage
            // 
            this.BiSectionCircular_90_tabPage.Location = new System.Drawing.Point(4, 4);
            this.BiSectionCircular_90_tabPage.Name = "BiSectionCircular_90_tabPage";
            this.BiSectionCircular_90_tabPage.Size = new System.Drawing.Size(812, 364);
            this.BiSectionCircular_90_tabPage.TabIndex = 3;
            this.BiSectionCircular_90_tabPage.Text = "Bi-section Circular 90.0";
            this.BiSectionCircular_90_tabPage.UseVisualStyleBackColor = true;
            // 
            // BottpmRoghtCaption_panel
            // 
            this.BottpmRoghtCaption_panel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.BottpmRoghtCaption_panel.Controls.Add(this.BottomRightCaption_label);
            this.BottpmRoghtCaption_panel.Dock = System.Windows.Forms.DockStyle.Top;
            this.BottpmRoghtCaption_panel.Location = new System.Drawing.Point(0, 0);
            this.BottpmRoghtCaption_panel.Name = "BottpmRoghtCaption_panel";
            this.BottpmRoghtCaption_panel.Size = new System.Drawing.Size(820, 24);
            this.BottpmRoghtCaption_panel.TabIndex = 2;
            this.BottpmRoghtCaption_panel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.BottpmRoghtCaption_panel_MouseDoubleClick);
            // 
            // BottomRightCaption_label
            // 
            this.BottomRightCaption_label.AutoSize = true;
            this.BottomRightCaption_label.Location = new System.Drawing.Point(18, 6);
            this.BottomRightCaption_label.Name = "BottomRightCaption_label";
            this.BottomRightCaption_label.Size = new System.Drawing.Size(69, 13);
            this.BottomRightCaption_label.TabIndex = 1;
            this.BottomRightCaption_label.Text = "Hx Amplitude";
            // 
            // ExportProgressBar
            // 
            this.ExportProgressBar.BackColor = System.Drawing.SystemColors.Control;
            this.ExportProgressBar.Location = new System.Drawing.Point(-60, 1);
            this.ExportProgressBar.Name = "ExportProgressBar";
            this.ExportProgressBar.Size = new System.Drawing.Size(100, 23);
            this.ExportProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ExportProgressBar.TabIndex = 1;
            // 
            // RFScanForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1444, 819);
            this.Controls.Add(this.ExportProgressBar);
            this.Controls.Add(this.H_splitContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RFScanForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
            this.Text = "RFScanFrom";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RFScanForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RFScanFrom_FormClosed);
            this.Load += new System.EventHandler(this.RFScanForm_Load);
            this.Shown += new System.EventHandler(this.RFScanForm_Shown);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.RFScanForm_MouseDoubleClick);
            this.Resize += new System.EventHandler(this.RFScanForm_Resize);
            this.ScanView_contextMenuStrip.ResumeLayout(false);
            this.H_splitContainer.Panel1.ResumeLayout(false);
            this.H_splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.H_splitContainer)).EndInit();
            this.H_splitContainer.ResumeLayout(false);
            this.VTop_splitContainer.Panel1.ResumeLayout(false);
            this.VTop_splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.VTop_splitContainer)).EndInit();
            this.VTop_splitContainer.ResumeLayout(false);
            this.TopLeft_tabControl.ResumeLayout(false);
            this.HxAmplitude3D_tabPage.ResumeLayout(false);
            this.HxAmplitude2D_tabPage.ResumeLayout(false);
            this.LinearCombined3D_tabPage.ResumeLayout(false);
            this.CutsControl_panel.ResumeLayout(false);
            this.CutsControl_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Cut2Value_trackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Cut1Value_trackBar)).EndInit();
            this.TopLeftCaption_panel.ResumeLayout(false);
            this.TopLeftCaption_panel.PerformLayout();
            this.TopRight_tabControl.ResumeLayout(false);
            this.HyAmplitude3D_tabPage.ResumeLayout(false);
            this.HyAmplitude2D_tabPage.ResumeLayout(false);
            this.LinearCombined2D_tabPage.ResumeLayout(false);
            this.TopRightCaption_panel.ResumeLayout(false);
            this.TopRightCaption_panel.PerformLayout();
            this.VBottom_splitContainer.Panel1.ResumeLayout(false);
            this.VBottom_splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.VBottom_splitContainer)).EndInit();
            this.VBottom_splitContainer.ResumeLayout(false);
            this.BottomLeft_tabControl.ResumeLayout(false);
            this.HxPhase3D_tabPage.ResumeLayout(false);
            this.HxPhase2D_tabPage.ResumeLayout(false);
            this.BiSectionLinear_00_tabPage.ResumeLayout(false);
            this.BottomLeftCaption_panel.ResumeLayout(false);
            this.BottomLeftCaption_panel.PerformLayout();
            this.BottomRight_tabControl.ResumeLayout(false);
            this.HyPhase3D_tabPage.ResumeLayout(false);
            this.HyPhase2D_tabPage.ResumeLayout(false);
            this.BiSectionLinear_90_tabPage.ResumeLayout(false);
            this.BottpmRoghtCaption_panel.ResumeLayout(false);
            this.BottpmRoghtCaption_panel.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Shared by all near-field views and the far-field 3D view; the Opening handler rearranges
        /// its items for the view it opens on.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip ScanView_contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem Interpolation_ToolStripMenuItem;
        /// <summary>
        /// Splits the form into top and bottom rows; its collapse flags form half of each pane's
        /// maximised state.
        /// </summary>
        private System.Windows.Forms.SplitContainer H_splitContainer;
        /// <summary>
        /// Splits the top row into the top-left and top-right panes.
        /// </summary>
        private System.Windows.Forms.SplitContainer VTop_splitContainer;
        /// <summary>
        /// Holds the Hx amplitude pages in near field or the far-field 3D pages in the far-field
        /// modes.
        /// </summary>
        private System.Windows.Forms.TabControl TopLeft_tabControl;
        private System.Windows.Forms.TabPage HxAmplitude3D_tabPage;
        private System.Windows.Forms.TabPage HxAmplitude2D_tabPage;
        /// <summary>
        /// Near-field 2D views; InitNearFieldControls replaces their designer Rows and Columns with
        /// the scanner's.
        /// </summary>
        private SharedControls.RFScanView HxAmplitude_rfScanView;
        private System.Windows.Forms.Panel TopLeftCaption_panel;
        private System.Windows.Forms.Label TopLeftCaption_label;
        /// <summary>
        /// Holds the Hy amplitude pages in near field or the far-field 2D chart pages in the
        /// far-field modes.
        /// </summary>
        private System.Windows.Forms.TabControl TopRight_tabControl;
        private System.Windows.Forms.TabPage HyAmplitude3D_tabPage;
        private System.Windows.Forms.TabPage HyAmplitude2D_tabPage;
        private SharedControls.RFScanView HyAmplitude_rfScanView;
        private System.Windows.Forms.Panel TopRightCaption_panel;
        private System.Windows.Forms.Label TopRightCaption_label;
        /// <summary>
        /// Splits the bottom row into the bottom-left and bottom-right panes.
        /// </summary>
        private System.Windows.Forms.SplitContainer VBottom_splitContainer;
        /// <summary>
        /// Holds the Hx phase pages in near field or one first-cut bi-section page in the far-field
        /// modes.
        /// </summary>
        private System.Windows.Forms.TabControl BottomLeft_tabControl;
        private System.Windows.Forms.TabPage HxPhase3D_tabPage;
        private System.Windows.Forms.TabPage HxPhase2D_tabPage;
        private SharedControls.RFScanView HxPhase_rfScanView;
        private System.Windows.Forms.Panel BottomLeftCaption_panel;
        private System.Windows.Forms.Label BottomLeftCaption_label;
        /// <summary>
        /// Holds the Hy phase pages in near field or one second-cut bi-section page in the
        /// far-field modes.
        /// </summary>
        private System.Windows.Forms.TabControl BottomRight_tabControl;
        private System.Windows.Forms.TabPage HyPhase3D_tabPage;
        private System.Windows.Forms.TabPage HyPhase2D_tabPage;
        private SharedControls.RFScanView HyPhase_rfScanView;
        private System.Windows.Forms.Panel BottpmRoghtCaption_panel;
        private System.Windows.Forms.Label BottomRightCaption_label;
        private System.Windows.Forms.ProgressBar ExportProgressBar;
        /// <summary>
        /// In the designer this page alone holds CutsControl_panel and FarField_rfScanView3D; the
        /// other far-field 3D pages start empty and receive both by re-parenting.
        /// </summary>
        private System.Windows.Forms.TabPage LinearCombined3D_tabPage;
        private System.Windows.Forms.TabPage Theta3D_tabPage;
        private System.Windows.Forms.TabPage Phi3D_tabPage;
        private System.Windows.Forms.TabPage CircularCombined3D_tabPage;
        private System.Windows.Forms.TabPage RHCP3D_tabPage;
        private System.Windows.Forms.TabPage LHCP3D_tabPage;
        private System.Windows.Forms.TabPage AxialRatio3D_tabPage;
        /// <summary>
        /// Designer parent of FarField_chartView; the other 2D far-field pages start empty.
        /// </summary>
        private System.Windows.Forms.TabPage LinearCombined2D_tabPage;
        private System.Windows.Forms.TabPage Theta2D_tabPage;
        private System.Windows.Forms.TabPage Phi2D_tabPage;
        private System.Windows.Forms.TabPage CircularCombined2D_tabPage;
        private System.Windows.Forms.TabPage RHCP2D_tabPage;
        private System.Windows.Forms.TabPage LHCP2D_tabPage;
        private System.Windows.Forms.TabPage AxialRatio2D_tabPage;
        /// <summary>
        /// Designer parent of FarField00_chartView; the circular first-cut page receives it by
        /// re-parenting.
        /// </summary>
        private System.Windows.Forms.TabPage BiSectionLinear_00_tabPage;
        /// <summary>
        /// Designer parent of FarField90_chartView; the circular second-cut page receives it by
        /// re-parenting.
        /// </summary>
        private System.Windows.Forms.TabPage BiSectionLinear_90_tabPage;
        private SharedControls.Controls.ChartView FarField_chartView;
        private SharedControls.Controls.ChartView FarField00_chartView;
        private SharedControls.Controls.ChartView FarField90_chartView;
        private System.Windows.Forms.TabPage BiSectionCircular_90_tabPage;
        private System.Windows.Forms.TabPage BiSectionCircular_00_tabPage;
        private System.Windows.Forms.Panel CutsControl_panel;
        private System.Windows.Forms.Label Cut1_label;
        private System.Windows.Forms.TrackBar Cut2Value_trackBar;
        private System.Windows.Forms.Label Cut2Value_label;
        private System.Windows.Forms.Label Cut2_label;
        /// <summary>
        /// Its range and value are set from the phi sample count in UpdateTabViews; cut changes
        /// made by the user arrive through the cut-angle form's track bars.
        /// </summary>
        private System.Windows.Forms.TrackBar Cut1Value_trackBar;
        private System.Windows.Forms.Label Cut1Value_label;
        /// <summary>
        /// Offered for both 3D and 2D views by the Opening handler.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem CopyImage_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ResetPosition_ToolStripMenuItem;
        /// <summary>
        /// Near-field 3D views, sized from the scanner and initialised in InitNearFieldControls.
        /// </summary>
        private SharedControls.RFScanView3D HxAmplitude_rfScanView3D;
        private SharedControls.RFScanView3D HyAmplitude_rfScanView3D;
        private SharedControls.RFScanView3D HxPhase_rfScanView3D;
        private SharedControls.RFScanView3D HyPhase_rfScanView3D;
        /// <summary>
        /// Shared far-field 3D view, moved among the far-field 3D pages; the constructor sets its
        /// ScanViewType to LinearRealEvenXEvenY.
        /// </summary>
        private SharedControls.RFScanView3D FarField_rfScanView3D;
        private System.Windows.Forms.ToolStripMenuItem Properties_ToolStripMenuItem;
        /// <summary>
        /// Offered only for 3D views of type LinearRealEvenXEvenY.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem DefineCuts_ToolStripMenuItem;

        #endregion ***** Windows Form Designer generated code ***************************************
    }
}

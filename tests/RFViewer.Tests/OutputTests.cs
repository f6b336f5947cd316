/*
 * Tests CSV and spreadsheet export and report generation against one running program, shared
 * through the xUnit class fixture Session. Session answers the startup dialogs, creates a project,
 * and adds and runs two RF scans, A and B. Tests reach private menu items, controls and fields by
 * reflection through Field. They click items through Session.Click once the items are enabled,
 * fill the file dialog with FileDialog, and wait for ExportResultsForm to close before reading the
 * output. Csv and Excel parse both formats into "sheet name -> rows" so results can be compared.
 * Because the program is shared, each test first selects the tree node it needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using RFViewer.Forms;
using Shared;
using SharedControls.Forms;
using Xunit;
using ExportItem = SharedControls.Forms.ExportResultsForm.ExportItem;

namespace RFViewer.Tests
{
    /// <summary>
    /// Export (J33) and report generator (J34) on one program whose project holds two run RF scans,
    /// "A" and "B". Each test selects the node it needs.
    /// </summary>
    public class OutputTests : IClassFixture<OutputTests.Session>
    {
        /// <summary>
        /// xUnit creates one Session for the class and hands the same instance to every test.
        /// </summary>
        private readonly Session _s;

        public OutputTests(Session session)
        {
            _s = session;
        }

        [Fact]
        public void ExportScan_FromTheScanMenu_HoldsTheGridsMapsAndCuts()
        {
            _s.Select(_s.A);
            // The scan menu export runs on the selected scan A.
            Dictionary<string, List<string>> sheets = Csv(Export(_s.Main, "ScanExporttoCSV_ToolStripMenuItem", "scan.csv"));

            // Expected values come from A's first result set, read directly from the scan.
            var values = _s.A.ScanResults[0].RFScanValues.ScanResults;
            Assert.Equal(20, sheets.Count);
            // The first row starts with its row header "1" and then the first Hx amplitude value.
            // The trailing comma makes the match cover the whole field.
            Assert.StartsWith("1," + values.AdjustedAmplitudeDataHx_Units.Values[0] + ",", sheets["Amplitude Hx 1(dBuA_m)"][0]);
            // Appending a comma lets the value match as a whole field even when it ends the row.
            Assert.Contains("," + values.CombinedLinear.Values[0] + ",", sheets["Combined 1"][0] + ",");
            // The number of rows must equal the number of theta amplitude chart entries.
            Assert.Equal(values.ThetaAmplitudeChartInfo.Count, sheets["Theta Amplitude Cuts 1"].Count);
            // The field count is the first cut's point count plus one for the row header.
            Assert.Equal(values.LinearBiSCut1ChartInfo[0].Count + 1, sheets["Linear BiSCut1 1"][0].Split(',').Length);
        }

        [Fact]
        public void ExportScan_ToCsvAndToExcel_HoldTheSameValues()
        {
            // These items mix near-field and far-field kinds, including cuts.
            ExportItem[] items = { ExportItem.NF_PhaseHy, ExportItem.FF_RHCP, ExportItem.FF_AxialRatioCuts, ExportItem.FF_CircularBiSCut1 };
            // The callback sets ScanToExport on the form before ShowDialog, so only scan B is
            // exported, in each format.
            Dictionary<string, List<string>> csv = Csv(ExportThroughTheForm(true, "same.csv", items, f => f.ScanToExport = _s.B));
            Dictionary<string, List<string>> excel = Excel(ExportThroughTheForm(false, "same.xlsx", items, f => f.ScanToExport = _s.B));

            // Sheet names follow the item order, each with the scan number "1".
            Assert.Equal(new[] { "Phase Hy 1", "RHCP 1", "Axial Ratio Cuts 1", "Circular BiSCut1 1" }, csv.Keys);
            Assert.Equal(csv.Keys, excel.Keys);
            // Every sheet's rows must match. Excel turns tabs into commas so both formats compare
            // as text.
            Assert.All(csv.Keys, sheet => Assert.Equal(csv[sheet], excel[sheet]));
        }

        [Fact]
        public void ExportProjectAndResultsList_PrefixEachScansSheetsAndCopyTheListRows()
        {
            // A project export over both scans prefixes each sheet with its scan name.
            Dictionary<string, List<string>> project = Csv(ExportThroughTheForm(true, "project.csv", new[] { ExportItem.NF_AmplitudeHx }, f => f.ProjectToExport = _s.EMProject));
            _s.Select(_s.B);
            // The list view export belongs to the project form, so the owner is _s.Project rather
            // than the main form.
            string listFile = Export(_s.Project, "ListViewExporttoCSV_ToolStripMenuItem", "list.csv");
            Dictionary<string, List<string>> list = Csv(listFile);

            Assert.Equal(new[] { "A_Amplitude Hx 1(dBuA_m)", "B_Amplitude Hx 1(dBuA_m)" }, project.Keys);
            string[] row = _s.Ui(() => _s.Project.ResultsListView.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray());
            // The list sheet is named "xxx". Its one row is the row header "1" followed by every
            // sub-item's text.
            Assert.Equal(new[] { "1," + string.Join(",", row) }, list["xxx"]);
            // Each column header sits over its value: the header line leaves the row-header field empty too.
            string[][] lines = File.ReadAllLines(listFile, Encoding.GetEncoding(1254)).Select(l => l.Split(',')).ToArray();
            string[] columns = _s.Ui(() => _s.Project.ResultsListView.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray());
            // Each header's position in the first line picks the same field of the second line.
            // The raw lines are used because Csv takes a line's first field as a sheet name.
            Assert.Equal(row, columns.Select(c => lines[1][Array.IndexOf(lines[0], c)]));
        }

        [Fact]
        public void ExportProject_OpenedAgainBeforeItsFarFieldIsComputed_ShowsTheErrorAndTheProgramLives()
        {
            // Saved and opened again: opening lists only the first scan, so B's far field is not computed.
            string file = Path.Combine(Path.GetTempPath(), "Project 1.erf");
            // Deleting first makes File.Exists below prove a new save.
            File.Delete(file);
            // Selecting the root node makes Save As save the whole project.
            _s.Ui(() => _s.Project.ProjectTreeView.SelectedNode = _s.Project.ProjectTreeView.Nodes[0]);
            _s.Click(_s.Main, "SaveProjectAs_ToolStripMenuItem");
            FileDialog(file, "Save");
            // The save has ended once the file exists and the project is no longer marked
            // modified.
            ProgramHarness.WaitFor(() => File.Exists(file) && !_s.Ui(() => _s.Project.Modified) ? "" : null);
            _s.Click(_s.Main, "OpenProject_ToolStripMenuItem");
            FileDialog(file, "Open");
            // The reopened project is the other visible ProjectForm among the MDI children.
            ProjectForm opened = ProgramHarness.WaitFor(() => _s.Ui(() => _s.Main.MdiChildren.OfType<ProjectForm>().FirstOrDefault(f => f != _s.Project && f.Visible)));
            // This waits up to 60 s until no far-field transformation is in progress and a child
            // node is selected.
            ProgramHarness.WaitFor(() => _s.Ui(() => opened.FarFieldTransformationTypeInProgressCount == 0 && opened.ProjectTreeView.SelectedNode?.Parent != null) ? "" : null, 60000);
            _s.Ui(() => opened.ProjectTreeView.SelectedNode = opened.ProjectTreeView.Nodes[0]);
            _s.Click(_s.Main, "ProjectExportToCSV_ToolStripMenuItem");
            FileDialog(Path.Combine(Path.GetTempPath(), "opened.csv"), "Save");
            // The export must end in a form titled "Error exporting data".
            ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Text == "Error exporting data"), 60000);
            ProgramHarness.Click("OK");
            // After OK, the export form must close on its own.
            ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ExportResultsForm>().Any() ? null : "");

            _s.Click(_s.Main, "CloseProject_ToolStripMenuItem");
            ProgramHarness.WaitFor(() => opened.IsDisposed ? "" : null);
            // Closing the reopened project makes the first project active again, so the program
            // still runs.
            Assert.Same(_s.Project, _s.Ui(() => _s.Main.ActiveMdiChild));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExportFromTheTree_CancelledInTheFileDialogOrWhileWriting_WritesNothing(bool whileWriting)
        {
            _s.Select(_s.A);
            string path = Path.Combine(Path.GetTempPath(), "cancelled.xlsx");
            // Deleting first means the final assertion proves the export wrote nothing.
            File.Delete(path);

            _s.Click(_s.Project, "TreeViewExportToExcel_ToolStripMenuItem");
            FileDialog(path, whileWriting ? "Save" : "Cancel");
            if (whileWriting)
            {
                ExportResultsForm form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ExportResultsForm>().FirstOrDefault());
                // Waiting for the progress bar to pass 0 puts the Cancel click in the middle of
                // writing.
                ProgramHarness.WaitFor(() => _s.Ui(() => Field<ProgressBar>(form, "ExportSub_progressBar").Value) > 0 ? "" : null);
                ProgramHarness.Click("Cancel");
            }
            ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ExportResultsForm>().Any() ? null : "");

            Assert.False(File.Exists(path));
        }

        [Fact]
        public void ReportGenerator_FromTheProjectMenu_HoldsASectionPerScanWithItsTableAndPictures()
        {
            // Selecting the root node makes the report cover the whole project.
            _s.Ui(() => _s.Project.ProjectTreeView.SelectedNode = _s.Project.ProjectTreeView.Nodes[0]);
            _s.Click(_s.Main, "ReportGenerator_ToolStripMenuItem");
            string[] report = Generate("project.docx", "BasicChartAll_checkBox", "NearFieldAll_checkBox");

            // The header line names the project.
            Assert.Equal("Header: RFViewer Report of \"Project 1\" Project", report[0]);
            // Each scan has its own top-level heading, in scan order.
            Assert.Equal(new[] { "# SCAN - A:", "# SCAN - B:" }, report.Where(l => l.StartsWith("# ")));
            // Each scan's table is found by its header line, which starts with "ID" then a tab.
            Assert.Equal(2, report.Count(l => l.StartsWith("ID\tFrequency (MHz)")));
            // Per scan: radiated power, gain and efficiency charts, then the four near-field maps.
            Assert.Equal(2 * (3 + 4), report.Count(l => Regex.IsMatch(l, @"^\[Picture [1-9]\d* x [1-9]\d*\]$")));
        }

        [Fact]
        public void ReportGenerator_FromTheToolbar_CoversOnlyTheSelectedScan()
        {
            _s.Select(_s.B);
            _s.Click(_s.Main, "ReportGenerator_toolStripButton");
            string[] report = Generate("scan.docx");

            // With B selected, the toolbar report names the scan, not the project.
            Assert.Equal("Header: RFViewer Report of \"B\" Scan", report[0]);
            // Only B's heading and its single "## Scan 1:" heading appear.
            Assert.Equal(new[] { "# SCAN - B:", "## Scan 1:" }, report.Where(l => l.StartsWith("#")));
        }

        /// <summary>Clicks an export item, saves under this name and waits for the export to end.</summary>
        private string Export(object owner, string item, string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            // Deleting first means a stale file from an earlier run cannot pass for this export.
            File.Delete(path);
            _s.Click(owner, item);
            FileDialog(path, "Save");
            // This waits up to 300 000 ms for the export form to close. The path is returned
            // whether or not a file was written.
            ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ExportResultsForm>().Any() ? null : "", 300000);
            return path;
        }

        /// <summary>
        /// Shows ExportResultsForm the way ProjectForm.ExportTo does, with only these items, and
        /// saves under this name.
        /// </summary>
        private string ExportThroughTheForm(bool csv, string name, ExportItem[] items, Action<ExportResultsForm> source)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Delete(path);
            // ShowDialog blocks, so the form is built and shown on the UI thread through
            // BeginInvoke while the test thread answers the file dialog.
            _s.Main.BeginInvoke(new Action(() =>
            {
                // CsvFile selects the output format, and ExportItemList limits the sheets to these
                // items.
                ExportResultsForm form = new ExportResultsForm { CsvFile = csv, ExportItemList = items.ToList() };
                source(form);
                form.ShowDialog();
            }));
            FileDialog(path, "Save");
            ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ExportResultsForm>().Any() ? null : "", 120000);
            return path;
        }

        /// <summary>Ticks these boxes, generates the report under this name, closes the form and returns the report's lines.</summary>
        private string[] Generate(string name, params string[] boxes)
        {
            ReportGeneratorForm form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ReportGeneratorForm>().FirstOrDefault(f => f.Visible));
            foreach (string box in boxes)
            {
                CheckBox checkBox = Field<CheckBox>(form, box);
                // Control.OnClick is protected, so it is invoked by reflection on the UI thread.
                // Invoke dispatches virtually, so the CheckBox's own OnClick runs.
                _s.Ui(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(checkBox, new object[] { EventArgs.Empty }));
            }
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Delete(path);
            ProgramHarness.Click("Generate");
            FileDialog(path, "Save");
            // Under Mono no program opens the saved file, so the program says where it is and stays open.
            Form message = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm"), 120000);
            // The message text is read from the message form's private field.
            Assert.Equal("Report saved at '" + path + "' but could not be opened.", Field<string>(message, "msgbox_text"));
            ProgramHarness.Click("OK");
            // The report is done once the file exists and the Close button is enabled again.
            ProgramHarness.WaitFor(() => File.Exists(path) && _s.Ui(() => Field<Button>(form, "Close_button").Enabled) ? "" : null);
            ProgramHarness.Click("Close");
            // Empty lines are dropped, so report[0] is the header line.
            return File.ReadAllLines(path).Where(l => l.Length > 0).ToArray();
        }

        /// <summary>Sheet name -> rows ("row header,value,...") of a CSV export in code page 1254.</summary>
        private static Dictionary<string, List<string>> Csv(string path)
        {
            var sheets = new Dictionary<string, List<string>>();
            List<string> rows = null;
            // Rows are split on CRLF only, and empty entries are removed.
            foreach (string line in File.ReadAllText(path, Encoding.GetEncoding(1254)).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A line not starting with a comma starts a new sheet keyed by its first field.
                // Add throws on a repeated sheet name.
                if (line[0] != ',')
                    sheets.Add(line.Split(',')[0], rows = new List<string>());
                else
                    rows.Add(line.Substring(1, line.Length - 2));
            }
            return sheets;
        }

        /// <summary>The same for the Excel stand-in's text: a sheet line, its header row, then rows.</summary>
        private static Dictionary<string, List<string>> Excel(string path)
        {
            var sheets = new Dictionary<string, List<string>>();
            List<string> rows = null;
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("Sheet: "))
                    sheets.Add(lines[i++].Substring(7), rows = new List<string>());
                else
                    rows.Add(lines[i].Replace('\t', ','));
            }
            return sheets;
        }

        private static void FileDialog(string path, string button)
        {
            // The dialog is found by its "File name:" label rather than by type.
            Form dialog = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Controls.OfType<Label>().Any(l => l.Text == "File name:")));
            Label label = dialog.Controls.OfType<Label>().First(l => l.Text == "File name:");
            // The name box is the ComboBox whose top is closest to the label's.
            ComboBox name = dialog.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First();
            // The text is set on the control's UI thread before the button is clicked by its text.
            name.Invoke(new Action(() => name.Text = path));
            ProgramHarness.Click(button);
        }

        /// <summary>
        /// This reads a private instance field by name. If no such field exists, GetField returns
        /// null and the call throws.
        /// </summary>
        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        public sealed class Session : IDisposable
        {
            internal readonly ProgramHarness Program = new ProgramHarness();
            internal readonly ProjectForm Project;
            internal readonly Scan A;
            internal readonly Scan B;

            public Session()
            {
                // The configuration download is offered only while none is stored; then the licence message.
                Button first = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.Where(f => f.Visible).SelectMany(Descendants).OfType<Button>()
                    .FirstOrDefault(b => b.Visible && (b.Text.Replace("&", "") == "Yes" || b.Text == "OK")));
                // When Yes is present, it and its following OK are answered before the final OK;
                // otherwise only the final OK is needed.
                if (first.Text.Replace("&", "") == "Yes")
                {
                    ProgramHarness.Click("Yes");
                    ProgramHarness.Click("OK");
                }
                ProgramHarness.Click("OK");
                Click(Main, "NewProject_ToolStripMenuItem");
                // The new project becomes the main form's active MDI child.
                Project = ProgramHarness.WaitFor(() => Ui(() => Main.ActiveMdiChild as ProjectForm));
                A = AddRfScan("A");
                // A is added before B, so they are Scans[0] and Scans[1]. Select relies on this
                // order matching the tree's child nodes.
                B = AddRfScan("B");
            }

            internal MainForm Main => Program.Main;

            internal EMProject EMProject => Field<EMProject>(Project, "_emProject");

            internal T Ui<T>(Func<T> function) => Program.Ui(function);

            /// <summary>
            /// This picks the root's child at the scan's index in EMProject.Scans.
            /// </summary>
            internal void Select(Scan scan) => Ui(() => Project.ProjectTreeView.SelectedNode = Project.ProjectTreeView.Nodes[0].Nodes[EMProject.Scans.IndexOf(scan)]);

            /// <summary>Clicks a menu or toolbar item once the program has enabled it.</summary>
            internal void Click(object owner, string item)
            {
                ToolStripItem menuItem = Field<ToolStripItem>(owner, item);
                // This waits up to 30 s for the item to be enabled.
                ProgramHarness.WaitFor(() => Ui(() => menuItem.Enabled) ? "" : null, 30000);
                // BeginInvoke keeps the test thread free to answer any modal form the click opens.
                Main.BeginInvoke(new Action(menuItem.PerformClick));
                // The pause gives the click handler time to start before the caller looks for
                // forms.
                Thread.Sleep(300);
            }

            /// <summary>
            /// Adds a fixed-frequency scan from the Scan menu and runs it the way RFScanForm.Run
            /// does once its licence check passes, which the stand-in scanner (no licence) never
            /// lets it reach.
            /// </summary>
            private Scan AddRfScan(string name)
            {
                // The count before adding lets Skip(count) find the new scan.
                int count = EMProject.Scans.Count;
                // Selecting the root node makes the Scan menu add to the project.
                Ui(() => Project.ProjectTreeView.SelectedNode = Project.ProjectTreeView.Nodes[0]);
                Click(Main, "AddFixedFrequencyScan_ToolStripMenuItem");
                RFPropertiesForm form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<RFPropertiesForm>().FirstOrDefault(f => f.Visible));
                Ui(() => form.ScanName = name);
                ProgramHarness.Click("OK");
                Scan scan = ProgramHarness.WaitFor(() => EMProject.Scans.Skip(count).FirstOrDefault());
                // The selected node's tag carries the scan's form.
                RFScanForm view = (RFScanForm)Ui(() => ((TreeViewNodeTag)Project.ProjectTreeView.SelectedNode.Tag).NodeForm);
                // This binds the form's non-public OnInstrumentUpdateEvent to the scan's event.
                // The method must match EventHandler's signature.
                scan.InstrumentUpdateEvent += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), view, "OnInstrumentUpdateEvent");
                // Setup must succeed before Start.
                Assert.True(scan.Setup(false));
                scan.Start();
                // The scan has finished once its thread has ended and one result set exists,
                // within 60 s.
                ProgramHarness.WaitFor(() => !scan.IsAlive && scan.ScanResults.Count == 1 ? "" : null, 60000);
                return scan;
            }

            /// <summary>
            /// The walk is depth-first: each child comes before its own descendants.
            /// </summary>
            private static IEnumerable<Control> Descendants(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => Descendants(c).Prepend(c));

            public void Dispose()
            {
                Ui(() => Project.Modified = false);
                Program.Dispose();
            }
        }
    }
}

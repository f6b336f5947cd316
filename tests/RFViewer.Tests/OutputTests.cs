using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RFViewer.Forms;
using Shared;
using SharedControls.Forms;
using Xunit;

namespace RFViewer.Tests
{
    public class OutputTests
    {
        [Fact]
        public void ExportScan_ToCsvAndExcel_HoldsTheGridsMapsAndCutsWithTheSameValues()
        {
            using (ProgramHarness program = Start(out ProjectForm project))
            {
                Scan scan = AddRfScan(program, project, "A");
                Dictionary<string, List<string>> csv = Csv(Export(program, program.Main, "ScanExporttoCSV_ToolStripMenuItem", "scan.csv"));
                Dictionary<string, List<string>> excel = Excel(Export(program, program.Main, "ScanExporttoExcel_ToolStripMenuItem", "scan.xlsx"));

                var values = scan.ScanResults[0].RFScanValues.ScanResults;
                Assert.StartsWith("1," + values.AdjustedAmplitudeDataHx_Units.Values[0] + ",", csv["Amplitude Hx 1(dBuA_m)"][0]);
                Assert.Contains("," + values.CombinedLinear.Values[0] + ",", csv["Combined 1"][0] + ",");
                Assert.Equal(values.ThetaAmplitudeChartInfo.Count, csv["Theta Amplitude Cuts 1"].Count);
                Assert.Equal(values.LinearBiSCut1ChartInfo[0].Count + 1, csv["Linear BiSCut1 1"][0].Split(',').Length);
                Assert.Equal(csv.Keys, excel.Keys);
                Assert.All(csv.Keys, sheet => Assert.Equal(csv[sheet], excel[sheet]));
                program.Ui(() => project.Modified = false);
            }
        }

        [Fact]
        public void ExportProjectAndResultsList_ToCsv_PrefixEachScansSheetsAndCopyTheListRows()
        {
            using (ProgramHarness program = Start(out ProjectForm project))
            {
                AddRfScan(program, project, "A");
                AddRfScan(program, project, "B");
                program.Ui(() => project.ProjectTreeView.SelectedNode = project.ProjectTreeView.Nodes[0]);
                Dictionary<string, List<string>> sheets = Csv(Export(program, program.Main, "ProjectExportToCSV_ToolStripMenuItem", "project.csv"));
                program.Ui(() => project.ProjectTreeView.SelectedNode = project.ProjectTreeView.Nodes[0].Nodes[1]);
                Dictionary<string, List<string>> list = Csv(Export(program, project, "ListViewExporttoCSV_ToolStripMenuItem", "list.csv"));

                Assert.Equal(20, sheets.Keys.Count(k => k.StartsWith("A_")));
                Assert.Equal(sheets.Keys.Where(k => k.StartsWith("A_")).Select(k => k.Substring(2)), sheets.Keys.Where(k => k.StartsWith("B_")).Select(k => k.Substring(2)));
                string[] row = program.Ui(() => project.ResultsListView.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray());
                Assert.Equal(new[] { "1," + string.Join(",", row) }, list["xxx"]);
                program.Ui(() => project.Modified = false);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExportFromTheTree_CancelledInTheFileDialogOrWhileWriting_WritesNothing(bool whileWriting)
        {
            using (ProgramHarness program = Start(out ProjectForm project))
            {
                AddRfScan(program, project, "A");
                string path = Path.Combine(Path.GetTempPath(), "cancelled.xlsx");
                File.Delete(path);

                Click(program, project, "TreeViewExportToExcel_ToolStripMenuItem");
                FileDialog(path, whileWriting ? "Save" : "Cancel");
                if (whileWriting)
                {
                    ExportResultsForm form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ExportResultsForm>().FirstOrDefault());
                    ProgramHarness.WaitFor(() => program.Ui(() => Field<ProgressBar>(form, "ExportSub_progressBar").Value) > 0 ? "" : null);
                    ProgramHarness.Click("Cancel");
                }
                ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ExportResultsForm>().Any() ? null : "");

                Assert.False(File.Exists(path));
                program.Ui(() => project.Modified = false);
            }
        }

        [Fact]
        public void ReportGenerator_FromTheProjectMenu_HoldsASectionPerScanWithItsTableAndPictures()
        {
            using (ProgramHarness program = Start(out ProjectForm project))
            {
                AddRfScan(program, project, "A");
                AddRfScan(program, project, "B");
                program.Ui(() => project.ProjectTreeView.SelectedNode = project.ProjectTreeView.Nodes[0]);

                Click(program, program.Main, "ReportGenerator_ToolStripMenuItem");
                string[] report = Generate(program, "project.docx", "BasicChartAll_checkBox", "NearFieldAll_checkBox");

                Assert.Equal("Header: RFViewer Report of \"Project 1\" Project", report[0]);
                Assert.Equal(new[] { "# SCAN - A:", "# SCAN - B:" }, report.Where(l => l.StartsWith("# ")));
                Assert.Equal(2, report.Count(l => l.StartsWith("ID\tFrequency (MHz)")));
                Assert.Equal(2 * (3 + 4), report.Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^\[Picture [1-9]\d* x [1-9]\d*\]$")));
                program.Ui(() => project.Modified = false);
            }
        }

        [Fact]
        public void ReportGenerator_FromTheToolbar_CoversOnlyTheSelectedScan()
        {
            using (ProgramHarness program = Start(out ProjectForm project))
            {
                AddRfScan(program, project, "A");
                AddRfScan(program, project, "B");

                Click(program, program.Main, "ReportGenerator_toolStripButton");
                string[] report = Generate(program, "scan.docx");

                Assert.Equal("Header: RFViewer Report of \"B\" Scan", report[0]);
                Assert.Equal(new[] { "# SCAN - B:", "## Scan 1:" }, report.Where(l => l.StartsWith("#")));
                program.Ui(() => project.Modified = false);
            }
        }

        /// <summary>
        /// Starts the program, answers its start-up questions and opens a new project.
        /// </summary>
        private static ProgramHarness Start(out ProjectForm project)
        {
            ProgramHarness program = new ProgramHarness();
            Button first = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.Where(f => f.Visible).SelectMany(Descendants).OfType<Button>()
                .FirstOrDefault(b => b.Visible && (b.Text.Replace("&", "") == "Yes" || b.Text == "OK")));
            if (first.Text.Replace("&", "") == "Yes")
            {
                ProgramHarness.Click("Yes");
                ProgramHarness.Click("OK");
            }
            ProgramHarness.Click("OK");
            Click(program, program.Main, "NewProject_ToolStripMenuItem");
            project = ProgramHarness.WaitFor(() => program.Ui(() => program.Main.ActiveMdiChild as ProjectForm));
            return program;
        }

        /// <summary>
        /// Adds a fixed-frequency scan from the Scan menu and runs it the way RFScanForm.Run does
        /// once its licence check passes, which the stand-in scanner (no licence) never lets it reach.
        /// </summary>
        private static Scan AddRfScan(ProgramHarness program, ProjectForm project, string name)
        {
            EMProject emProject = Field<EMProject>(project, "_emProject");
            int count = emProject.Scans.Count;
            program.Ui(() => project.ProjectTreeView.SelectedNode = project.ProjectTreeView.Nodes[0]);
            Click(program, program.Main, "AddFixedFrequencyScan_ToolStripMenuItem");
            RFPropertiesForm form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<RFPropertiesForm>().FirstOrDefault(f => f.Visible));
            program.Ui(() => form.ScanName = name);
            ProgramHarness.Click("OK");
            Scan scan = ProgramHarness.WaitFor(() => emProject.Scans.Skip(count).FirstOrDefault());
            RFScanForm view = (RFScanForm)program.Ui(() => ((TreeViewNodeTag)project.ProjectTreeView.SelectedNode.Tag).NodeForm);
            scan.InstrumentUpdateEvent += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), view, "OnInstrumentUpdateEvent");
            Assert.True(scan.Setup(false));
            scan.Start();
            ProgramHarness.WaitFor(() => !scan.IsAlive && scan.ScanResults.Count == 1 ? "" : null, 60000);
            return scan;
        }

        /// <summary>Clicks an export item, saves under this name and waits for the export to end.</summary>
        private static string Export(ProgramHarness program, object owner, string item, string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Delete(path);
            Click(program, owner, item);
            FileDialog(path, "Save");
            ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ExportResultsForm>().Any() ? null : "", 120000);
            return path;
        }

        /// <summary>Ticks these boxes, generates the report under this name and returns its lines.</summary>
        private static string[] Generate(ProgramHarness program, string name, params string[] boxes)
        {
            ReportGeneratorForm form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ReportGeneratorForm>().FirstOrDefault(f => f.Visible));
            foreach (string box in boxes)
            {
                CheckBox checkBox = Field<CheckBox>(form, box);
                program.Ui(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(checkBox, new object[] { EventArgs.Empty }));
            }
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Delete(path);
            ProgramHarness.Click("Generate");
            FileDialog(path, "Save");
            ProgramHarness.WaitFor(() => File.Exists(path) && program.Ui(() => Field<Button>(form, "Close_button").Enabled) ? "" : null, 120000);
            return File.ReadAllLines(path).Where(l => l.Length > 0).ToArray();
        }

        /// <summary>Sheet name -> rows ("row header,value,...") of a CSV export in code page 1254.</summary>
        private static Dictionary<string, List<string>> Csv(string path)
        {
            var sheets = new Dictionary<string, List<string>>();
            List<string> rows = null;
            foreach (string line in File.ReadAllText(path, Encoding.GetEncoding(1254)).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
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
            Form dialog = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Controls.OfType<Label>().Any(l => l.Text == "File name:")));
            Label label = dialog.Controls.OfType<Label>().First(l => l.Text == "File name:");
            ComboBox name = dialog.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First();
            name.Invoke(new Action(() => name.Text = path));
            ProgramHarness.Click(button);
        }

        /// <summary>Clicks a menu or toolbar item once the program has enabled it.</summary>
        private static void Click(ProgramHarness program, object owner, string item)
        {
            ToolStripItem menuItem = Field<ToolStripItem>(owner, item);
            ProgramHarness.WaitFor(() => program.Ui(() => menuItem.Enabled) ? "" : null, 30000);
            program.Main.BeginInvoke(new Action(menuItem.PerformClick));
            Thread.Sleep(300);
        }

        private static IEnumerable<Control> Descendants(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => Descendants(c).Prepend(c));

        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}

using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Shared;
using Shared.Utils;
using Xunit;

namespace RFViewer.Tests
{
    public class ProjectTests
    {
        static void Log(string s) => File.AppendAllText("/tmp/p6.log", s + "\n");

        static ParametersDictionary Parameters(params string[] nameTypeValue)
        {
            var parameters = new ParametersDictionary("test");
            for (int i = 0; i < nameTypeValue.Length; i += 3)
            {
                parameters.Add(nameTypeValue[i], Parameter.CreateParameter(nameTypeValue[i], nameTypeValue[i + 1], nameTypeValue[i + 2]));
            }
            return parameters;
        }

        /// <summary>
        /// Saves, with the program's own project classes, a project holding an RF scan with two
        /// scanner measurements and an S11 scan of the VNA with two points.
        /// </summary>
        static string SaveSampleProject(Daq daq, string name)
        {
            var project = new EMProject(name, EMNodeType.Project, DisplayUnits.Units.dBuAm, 64, Shared.FarField.FarField.TransformationType.PlaneWave);
            Scan rf = project.AddNewScan(EMNodeType.FixedFrequency, "RF", "rf scan", Parameters("SetFrequency", "Long", "2450000000"), null, null, daq, Scanner.ScannerType.None);
            foreach (long frequency in new[] { 2400000000L, 2450000000L })
            {
                var config = new ScanConfiguration { Frequency = frequency };
                daq.SetFixFrequencyScan(ref config);
                daq.RunFixFrequencyScan(ref config);
                var results = new ScanResults(rf.ScanResults.Count + 1, rf) { Description = "run" };
                ParametersDictionary measured = Parameters("SetFrequency", "Long", frequency.ToString());
                measured.Add("FullScanMeasurements", new Parameter("FullScanMeasurements", Parameter.ParamTypeDef.UShortArray, config.ScanResult));
                results.Add(new RFSScanValues(results, measured));
                rf.ScanResults.Add(results);
            }
            Instrument vna = InstrumentManager.GetInstrumentManager().InstrumentList.First(i => i.XmlInstrumentMode == "VNA");
            Scan s11 = project.AddNewScan(EMNodeType.S11, "S11", "s11 scan", Parameters("FrequencyList", "LongArray", "2400000000,2450000000"), vna, null, null, Scanner.ScannerType.None);
            var s11Results = new ScanResults(1, s11);
            foreach (string frequency in new[] { "2400000000", "2450000000" })
            {
                s11Results.Add(new S11ScanValues(s11Results, Parameters("SetFrequency", "Long", frequency, "S11S11Value", "String", "0.5,30,")) { ID = s11Results.Count + 1 });
            }
            s11.ScanResults.Add(s11Results);
            string path = Path.Combine(Path.GetTempPath(), name + ".erf");
            project.Save(path);
            return path;
        }

        static void FileDialog(string path, string button)
        {
            Form dialog = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Controls.OfType<Label>().Any(l => l.Text == "File name:")));
            Label label = dialog.Controls.OfType<Label>().First(l => l.Text == "File name:");
            ComboBox name = dialog.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First();
            name.Invoke(new Action(() => name.Text = path));
            ProgramHarness.Click(button);
        }

        /// <summary>
        /// The program of one test: "No" to the configuration download and OK to the licence
        /// message, then the scanner's calibration tables, which RF traces need, are downloaded.
        /// Closing leaves the projects unmodified, so the program exits without asking, and forgets
        /// the configuration, so the next start asks again.
        /// </summary>
        private sealed class Session : IDisposable
        {
            public readonly ProgramHarness Program = new ProgramHarness("No", "OK");
            public readonly Daq Daq = DaqManager.GetDaqManager().DaqList[0];

            public Session()
            {
                Assert.True(Daq.GetConfigurationFile());
            }

            public MainForm Main => Program.Main;

            public ProjectForm Project => Program.Ui(() => Main.ActiveMdiChild as ProjectForm);

            public T Ui<T>(Func<T> function) => Program.Ui(function);

            public void Ui(Action action) => Program.Ui(action);

            /// <summary>Clicks a menu item of the main menu, e.g. "File", "Open Project...".</summary>
            public void Menu(params string[] path)
            {
                ToolStripItem item = Ui(() =>
                {
                    ToolStripItemCollection items = Main.Controls.OfType<MenuStrip>().Single().Items;
                    ToolStripItem found = null;
                    foreach (string text in path)
                    {
                        found = items.Cast<ToolStripItem>().First(i => i.Text?.Replace("&", "") == text);
                        items = (found as ToolStripMenuItem)?.DropDownItems;
                    }
                    return found;
                });
                Main.BeginInvoke(new Action(item.PerformClick));
                Thread.Sleep(300);
            }

            public ProjectForm Open(string file)
            {
                Menu("File", "Open Project...");
                FileDialog(file, "Open");
                return ProgramHarness.WaitFor(() => Ui(() => Main.MdiChildren.OfType<ProjectForm>().FirstOrDefault(f => f.Visible && f.ProjectFileName == file)));
            }

            public TreeNode Node(ProjectForm project, string path)
            {
                return Ui(() =>
                {
                    TreeNode node = project.ProjectTreeView.Nodes[0];
                    foreach (string text in path.Split('/').Skip(1))
                    {
                        node = node.Nodes.Cast<TreeNode>().First(n => n.Text == text);
                    }
                    return node;
                });
            }

            public void Select(ProjectForm project, string path)
            {
                TreeNode node = Node(project, path);
                Ui(() => project.ProjectTreeView.SelectedNode = node);
            }

            public void Dispose()
            {
                Ui(() => Main.MdiChildren.OfType<ProjectForm>().ToList().ForEach(f => f.Modified = false));
                Program.Dispose();
                string folder = EMPaths.ApplicationDataConfigFolder(Daq.EID, "", false);
                Directory.Delete(folder, true);
                Directory.Delete(EMPaths.ApplicationDataConfigFolder(0, "", false), true);
            }
        }

        [Fact]
        public void Explore()
        {
            using (var session = new Session())
            {
                string file = SaveSampleProject(session.Daq, "Sample");
                ProjectForm pf = session.Open(file);
                Log("opened " + session.Ui(() => pf.Text + " nodes " + string.Join(",", pf.ProjectTreeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text)) + " sel " + pf.ProjectTreeView.SelectedNode?.Text + " rows " + pf.ResultsListView.Items.Count));
                // header menu
                ListView lv = pf.ResultsListView;
                Rectangle r = session.Ui(() => lv.RectangleToScreen(new Rectangle(0, 0, lv.Width, 10)));
                session.Ui(() => Cursor.Position = new Point(r.Left + 40, r.Top + 5));
                Thread.Sleep(300);
                Log("mouse " + session.Ui(() => Control.MousePosition) + " target " + r);
                session.Ui(() => lv.ContextMenuStrip.Show(lv, new Point(40, 5)));
                Thread.Sleep(300);
                Log("menu vis " + session.Ui(() => lv.ContextMenuStrip.Visible + " items " + string.Join(",", lv.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text))));
                session.Ui(() => lv.ContextMenuStrip.Close());
                session.Ui(() => Cursor.Position = new Point(r.Left + 40, r.Top + 30));
                Thread.Sleep(300);
                session.Ui(() => lv.ContextMenuStrip.Show(lv, new Point(40, 30)));
                Thread.Sleep(300);
                Log("menu vis " + session.Ui(() => lv.ContextMenuStrip.Visible + " items " + string.Join(",", lv.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text))));
                session.Ui(() => lv.ContextMenuStrip.Close());
                // tabs / windows
                session.Menu("File", "New Project");
                Log("active " + session.Ui(() => session.Main.ActiveMdiChild.Text));
                TabControl tabs = session.Ui(() => session.Main.Controls.OfType<TabControl>().Single());
                session.Ui(() => tabs.SelectedIndex = 0);
                Thread.Sleep(300);
                Log("active after tab0 " + session.Ui(() => session.Main.ActiveMdiChild.Text + " tab " + tabs.SelectedIndex));
                Log("windows " + session.Ui(() => string.Join(",", ((ToolStripMenuItem)session.Main.Controls.OfType<MenuStrip>().Single().MdiWindowListItem).DropDownItems.Cast<ToolStripItem>().Select(i => i.Text))));
                // label edit
                TreeNode rfNode = session.Node(pf, "Sample/RF");
                session.Ui(() => { pf.ProjectTreeView.SelectedNode = rfNode; rfNode.BeginEdit(); });
                Thread.Sleep(300);
                Log("tree children " + session.Ui(() => string.Join(",", pf.ProjectTreeView.Controls.Cast<Control>().Select(c => c.GetType().Name + ":" + c.Text))));
                System.Diagnostics.Process.Start("import", "-window root -display " + Environment.GetEnvironmentVariable("DISPLAY") + " /tmp/p6shot.png").WaitForExit();
            }
        }
    }
}

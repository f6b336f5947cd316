/*
 * Runs the project jobs through the live program. Each test opens a Session, which starts the
 * program, answers its start questions and downloads the DAQ configuration. Sample projects are
 * built with the program's own project classes and saved as temporary .erf files, then opened
 * through the File menu and its file dialog. Session's helpers run reads on the UI thread with
 * Invoke and post clicks with BeginInvoke, so a modal dialog opened by a click cannot block the
 * test thread. Settle waits for far-field refreshes before rows are read, and Dispose clears
 * Modified flags, exits and deletes the configuration folders so the next test starts fresh.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Shared;
using Shared.Utils;
using RFViewer.Forms;
using SharedControls.Controls;
using Xunit;

namespace RFViewer.Tests
{
    /// <summary>
    /// Jobs J4-J9, J11, J16, J18-J26: projects, their scans and the results list, played through
    /// the program's menus, dialogs and the project window.
    /// </summary>
    public class ProjectTests
    {
        /// <summary>
        /// Two new projects get tabs in creation order. A tab, the Windows menu or activating a
        /// form each switch the active project, and a project opened from file takes the size of a
        /// new one.
        /// </summary>
        [Fact]
        public void J4_J9_NewProjectsGetTabsAndAreSwitchedByTabWindowsMenuAndActivation()
        {
            using (var session = new Session())
            {
                session.Menu("File", "New Project");
                session.Menu("File", "New Project");
                // Sorted by title so that index 0 is "Project 1" whatever order MdiChildren
                // reports.
                ProjectForm[] projects = session.Ui(() => session.Main.MdiChildren.OfType<ProjectForm>().OrderBy(f => f.Text).ToArray());
                TabControl tabs = session.Ui(() => session.Main.Controls.OfType<TabControl>().Single());
                Assert.Equal(new[] { "Project 1", "Project 2" }, session.Ui(() => tabs.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray()));
                Assert.Equal("Project 1", session.Ui(() => projects[0].ProjectTreeView.Nodes.Cast<TreeNode>().Single().Text));
                // The last project created is the active one.
                Assert.Same(projects[1], session.Project);

                session.Ui(() => tabs.SelectedIndex = 0);
                Assert.Same(projects[0], session.Project);
                // "2 Project 2" is the Windows menu's numbered entry for the second child window.
                session.Menu("Windows", "2 Project 2");
                Assert.Same(projects[1], session.Project);
                // Polled rather than asserted at once, so the tab may follow the activation a
                // little after the click is handled.
                Until(() => session.Ui(() => tabs.SelectedIndex == 1));
                session.Ui(() => projects[0].Activate());
                Assert.Equal(0, session.Ui(() => tabs.SelectedIndex));

                ProjectForm opened = session.Open(SaveSampleProject(session.Daq, "P6Switch"));
                session.Menu("File", "New Project");
                // Tabs follow the order the projects arrived in: Project 1, Project 2, the opened
                // file, then the third new project. Index 2 is therefore the opened one.
                session.Ui(() => tabs.SelectedIndex = 2);
                Assert.Same(opened, session.Project);
                // The opened project is expected to take the same size as a new project.
                Assert.Equal(session.Ui(() => projects[0].Size), session.Ui(() => opened.Size));
            }
        }

        /// <summary>
        /// Save then load gives back every scan, parameter and result: the opened project, with a
        /// golden sample and an aggregate added, is saved as a new file, reopened and saved again.
        /// </summary>
        [Fact]
        public void J5_J7_OpenedProjectShowsItsScansAndSaveAsThenOpenGivesItAllBack()
        {
            using (var session = new Session())
            {
                // Opening selects the first scan, so the list already shows RF's rows.
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Sample"));
                // The window title is the file name, extension included.
                Assert.Equal("P6Sample.erf", session.Ui(() => project.Text));
                Assert.Equal(new[] { "RF", "S11" }, session.Ui(() => project.ProjectTreeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
                Assert.Equal("RF", session.Ui(() => project.ProjectTreeView.SelectedNode.Text));
                // Column 1 shows the frequency in MHz with two decimals: the saved 2400000000 Hz
                // reads "2400.00".
                Assert.Equal(new[] { "2400.00", "2450.00" }, session.Rows(project).Select(r => r[1]));

                // Right-click on row 0 of RF, then mark that result golden, which adds a "Golden
                // RF" child under RF.
                session.Choose(session.ListMenu(project, false), "Mark as Golden Sample");
                session.Select(project, "P6Sample/RF");
                session.Ui(project.CopyScan);
                session.Select(project, "P6Sample");
                // With the project node selected, this adds an "Aggregate" child to it.
                session.Menu("Project", "Add Aggregate Node");
                session.Ui(project.Paste);
                session.Select(project, "P6Sample/Aggregate");
                // The second paste is made with the aggregate selected. After reopening, the
                // aggregate is expected to hold two aggregated results.
                session.Ui(project.Paste);

                // Save As gives the project the file's name, so later paths start with "P6Saved".
                string saved = session.SaveAs(project, "P6Saved.erf");
                // The tree is captured before closing and compared with the reopened project's
                // tree.
                string tree = Tree(session, project);
                session.Menu("File", "Close Project");

                ProjectForm reopened = session.Open(saved);
                Assert.Equal(tree, Tree(session, reopened));
                // Only results flagged IsAggregated are counted, so the aggregate's inputs must
                // have survived the load.
                Assert.Equal(2, session.Ui(() => ((TreeViewNodeTag)session.Node(reopened, "P6Saved/Aggregate").Tag).NodeScan.ScanResults.Count(r => r.IsAggregated)));
                string again = session.SaveAs(reopened, "P6Again.erf");
                // A second save differs from the first only by the name. This shows that a load
                // followed by a save loses nothing.
                Assert.Equal(File.ReadAllText(saved).Replace("P6Saved", "P6Again"), File.ReadAllText(again));
            }
        }

        /// <summary>
        /// Both a cancelled load and a file that is not a project must leave no window and no tab
        /// behind.
        /// </summary>
        [Fact]
        public void J5_CancelledLoadLeavesNoProjectOpen()
        {
            using (var session = new Session())
            {
                // A hundred measurements make the file large enough for the load to be cancelled
                // while it runs. Cancel is clicked during the load, then OK on the message that
                // follows.
                string file = SaveSampleProject(session.Daq, "P6Big", 100);
                session.Menu("File", "Open Project...");
                FileDialog(file, "Open");
                ProgramHarness.Click("Cancel");
                ProgramHarness.Click("OK");
                // Polled, because the partly loaded form may close only after the message is
                // dismissed.
                Until(() => session.Ui(() => session.Main.MdiChildren.Length == 0));
                Assert.Equal(0, session.Ui(() => session.Main.Controls.OfType<TabControl>().Single().TabCount));

                // A file that is not a project fails the same way.
                File.WriteAllText(file, "not a project");
                session.Menu("File", "Open Project...");
                FileDialog(file, "Open");
                // Answer also waits for the error message to close before the checks below.
                session.Answer("OK");
                Until(() => session.Ui(() => session.Main.MdiChildren.Length == 0));
                Assert.Equal(0, session.Ui(() => session.Main.Controls.OfType<TabControl>().Single().TabCount));
            }
        }

        /// <summary>
        /// Run one exits with two projects open so the recent list is written. Run two opens one
        /// entry whose file was deleted in between.
        /// </summary>
        [Fact]
        public void J6_RecentListIsWrittenOnExitAndReadAtStartAndAMissingFileOnlyShowsAnError()
        {
            // Declared outside the first session so the second session can use the same paths.
            string kept, missing;
            using (var session = new Session())
            {
                kept = SaveSampleProject(session.Daq, "P6Kept");
                missing = SaveSampleProject(session.Daq, "P6Missing");
                session.Open(kept);
                session.Open(missing);
                session.Menu("File", "Exit");
            }
            // The recent list is a text file in the application data folder, one full path per
            // line.
            Assert.Contains(kept, File.ReadAllLines(EMPaths.ApplicationDataFolder("RFViewerRecentFiles.lst")));
            // Deleted only after the first run has exited, so the recent entry now points at a
            // missing file.
            File.Delete(missing);
            using (var session = new Session())
            {
                // The Open Recent submenu items are titled with the full path.
                session.Menu("File", "Open Recent", kept);
                // Waits for the kept project to be shown before the next menu click.
                ProgramHarness.WaitFor(() => session.Ui(() => session.Main.MdiChildren.OfType<ProjectForm>().FirstOrDefault(f => f.Visible)));
                session.Menu("File", "Open Recent", missing);
                // OK dismisses the error about the missing file; no project window is expected for
                // it.
                ProgramHarness.Click("OK");
                Assert.Equal(new[] { kept }, session.Ui(() => session.Main.MdiChildren.OfType<ProjectForm>().Select(f => f.ProjectFileName).ToArray()));
            }
        }

        /// <summary>
        /// Ten open projects fill the recent list on exit, so an older entry from the last run is
        /// dropped.
        /// </summary>
        [Fact]
        public void J6_ExitWithTenProjectsOpenWritesThoseTenAsTheRecentList()
        {
            string list = EMPaths.ApplicationDataFolder("RFViewerRecentFiles.lst");
            string[] files;
            using (var session = new Session())
            {
                // Eleven files are saved: file 0 is opened in the first run, the other ten in the
                // second.
                files = Enumerable.Range(0, 11).Select(i => SaveSampleProject(session.Daq, "P6Recent" + i)).ToArray();
                session.Open(files[0]);
                session.Menu("File", "Exit");
            }
            Assert.Contains(files[0], File.ReadAllLines(list));
            using (var session = new Session())
            {
                foreach (string file in files.Skip(1))
                {
                    session.Open(file);
                }
                session.Menu("File", "Exit");
                // The list is read only after the main window has gone, so the exit has finished
                // writing it.
                Until(() => session.Main.IsDisposed);
            }
            // Order is ignored. The list must be exactly the ten, so file 0 from the earlier run
            // has been dropped.
            Assert.Equal(files.Skip(1).OrderBy(f => f), File.ReadAllLines(list).OrderBy(f => f));
        }

        [Fact]
        public void J7_SavingANewProjectAsksForItsFileAndSaveAllThenSavesWithoutAsking()
        {
            using (var session = new Session())
            {
                session.Menu("File", "New Project");
                ProjectForm project = session.Project;
                session.Select(project, "Project 1");
                // "Save Project" on a project that was never saved opens the Save dialog, so
                // SaveAs is given that item instead of Save As.
                string file = session.SaveAs(project, "P6New.erf", "Save Project");
                // The tab text follows the new file name.
                Assert.Equal("P6New.erf", session.Ui(() => project.TabPageObject.Text));
                // The stored project name is taken from the file name, without the extension.
                Assert.Contains("<Name>P6New</Name>", File.ReadAllText(file));

                session.Menu("Project", "Add Aggregate Node");
                // Adding a node marks the project modified, which Save All must then clear.
                Assert.True(session.Ui(() => project.Modified));
                session.Menu("File", "Save All...");
                // Save All writes to the known file without a dialog; the test waits for Modified
                // to drop.
                Until(() => session.Ui(() => !project.Modified));
                Assert.Contains("<Name>Aggregate</Name>", File.ReadAllText(file));
                // Title and tab agree and carry no "*" once the project is saved.
                Assert.Equal(new[] { "P6New.erf", "P6New.erf" }, session.Ui(() => new[] { project.Text, project.TabPageObject.Text }));
            }
        }

        /// <summary>
        /// Cancel keeps the project open and unsaved, No closes it without saving, Yes saves and
        /// then closes.
        /// </summary>
        [Theory]
        [InlineData("Cancel", true, false)]
        [InlineData("No", false, false)]
        [InlineData("Yes", false, true)]
        public void J8_ClosingAModifiedProjectAsksToSave(string answer, bool staysOpen, bool saved)
        {
            using (var session = new Session())
            {
                // The file name includes the answer, so each case of the theory uses its own file.
                string file = SaveSampleProject(session.Daq, "P6Close" + answer);
                ProjectForm project = session.Open(file);
                session.Select(project, "P6Close" + answer);
                session.Menu("Project", "Add Aggregate Node");
                session.Select(project, "P6Close" + answer + "/S11");
                session.Menu("File", "Close Project");
                ProgramHarness.Click(answer);
                // Polled, because the close follows the posted click on the save prompt.
                Until(() => session.Ui(() => session.Main.MdiChildren.Contains(project) == staysOpen));
                // The aggregate added in this run reaches the file only when the answer was Yes.
                Assert.Equal(saved, File.ReadAllText(file).Contains("<Name>Aggregate</Name>"));
            }
        }

        /// <summary>
        /// An aggregate built from two pastes of RF lists both as inputs and pairs their results
        /// one by one.
        /// </summary>
        [Fact]
        public void J11_TwoScansPastedIntoAnAggregateBecomeItsInputsAndAreAggregated()
        {
            using (var session = new Session())
            {
                // RF is selected on opening, so CopyScan copies RF.
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Aggregate"));
                session.Ui(project.CopyScan);
                session.Select(project, "P6Aggregate");
                session.Menu("Project", "Add Aggregate Node");
                // Pastes through the Scan menu, unlike the direct Paste calls in the other tests.
                session.Menu("Scan", "Paste");
                session.Select(project, "P6Aggregate/Aggregate");
                session.Menu("Scan", "Paste");

                TreeNode node = session.Node(project, "P6Aggregate/Aggregate");
                Scan aggregate = ((TreeViewNodeTag)node.Tag).NodeScan;
                // Each pasted input appears under the aggregate as "Data from RF".
                Assert.Equal(new[] { "Data from RF", "Data from RF" }, session.Ui(() => node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
                Assert.Equal(2, aggregate.ScanResults.Count);
                for (int i = 0; i < 2; i++)
                {
                    // Aggregate result i refers to result i of each input. RF has two results, so
                    // there are two pairs.
                    Assert.Same(aggregate.AggregateScan1.ScanResults[i], aggregate.ScanResults[i].Aggregate1);
                    Assert.Same(aggregate.AggregateScan2.ScanResults[i], aggregate.ScanResults[i].Aggregate2);
                }
                Assert.Same(node, session.Ui(() => project.ProjectTreeView.SelectedNode));
                // The aggregate stays selected, and its view is an RF scan form that is shown.
                Assert.True(session.Ui(() => ((TreeViewNodeTag)node.Tag).NodeForm is RFScanForm form && form.Visible));
            }
        }

        /// <summary>
        /// Cases: RF pasted on the project becomes an editable "Copy of RF" with both results.
        /// Golden RF pasted on S11 becomes S11's read-only golden "Golden Golden RF" with one
        /// result. RF pasted on the aggregate becomes a read-only "Data from RF" with two results.
        /// </summary>
        [Theory]
        [InlineData("RF", "", "Copy of RF", 2, false)]
        [InlineData("RF/Golden RF", "S11", "S11/Golden Golden RF", 1, true)]
        [InlineData("RF", "Aggregate", "Aggregate/Data from RF", 2, true)]
        public void J16_PastingOntoEachNodeKind(string copied, string target, string added, int results, bool readOnly)
        {
            using (var session = new Session())
            {
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Paste"));
                session.Choose(session.ListMenu(project, false), "Mark as Golden Sample");
                session.Select(project, "P6Paste");
                session.Menu("Project", "Add Aggregate Node");
                session.Select(project, "P6Paste/" + copied);
                session.Ui(project.CopyScan);
                // TrimEnd drops the slash that an empty target leaves, so the project node itself
                // is selected.
                session.Select(project, ("P6Paste/" + target).TrimEnd('/'));
                session.Ui(project.Paste);

                Scan scan = ((TreeViewNodeTag)session.Node(project, "P6Paste/" + added).Tag).NodeScan;
                Assert.Equal((results, readOnly), (scan.ScanResults.Count, scan.ReadOnly));
                // The root node's tag is the EMProject; scan nodes carry a TreeViewNodeTag.
                object parent = session.Node(project, ("P6Paste/" + target).TrimEnd('/')).Tag;
                // Under a scan node, the pasted scan must be the golden scan or the first
                // aggregate input.
                Scan[] children = parent is EMProject p ? p.Scans.ToArray()
                    : new[] { ((TreeViewNodeTag)parent).NodeScan.GoldenScan, ((TreeViewNodeTag)parent).NodeScan.AggregateScan1 };
                Assert.Contains(scan, children);
            }
        }

        /// <summary>
        /// Deleting the golden child clears RF's GoldenScan. A scan is deleted only after Yes; No
        /// leaves it in place.
        /// </summary>
        [Fact]
        public void J18_DeletingAGoldenChildAndAScanAfterConfirmation()
        {
            using (var session = new Session())
            {
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Delete"));
                session.Choose(session.ListMenu(project, false), "Mark as Golden Sample");
                Scan rf = ((TreeViewNodeTag)session.Node(project, "P6Delete/RF").Tag).NodeScan;
                session.Select(project, "P6Delete/RF/Golden RF");
                session.Menu("Scan", "Delete");
                session.Answer("Yes");
                // Polled, because the deletion happens after the posted Yes is handled.
                Until(() => rf.GoldenScan == null);
                Assert.Equal(0, session.Ui(() => session.Node(project, "P6Delete/RF").Nodes.Count));

                session.Select(project, "P6Delete/S11");
                session.Menu("Scan", "Delete");
                // With No the S11 scan stays, so the same Delete is repeated and then confirmed.
                session.Answer("No");
                session.Menu("Scan", "Delete");
                session.Answer("Yes");
                Until(() => session.Ui(() => project.ProjectTreeView.Nodes[0].Nodes.Count == 1));
                Assert.Equal("RF", session.Ui(() => project.ProjectTreeView.Nodes[0].Nodes[0].Text));
                // The project's own scan list must now hold RF alone.
                Assert.Equal(new[] { rf }, ((EMProject)session.Node(project, "P6Delete").Tag).Scans);
            }
        }

        /// <summary>
        /// "Antenna A" is accepted. "Antenna.A" is refused and the scan keeps the name RF.
        /// </summary>
        [Theory]
        [InlineData("Antenna A", "Antenna A")]
        [InlineData("Antenna.A", "RF")]
        public void J19_RenamingAScanByEditingItsLabelRejectsPunctuation(string label, string name)
        {
            using (var session = new Session())
            {
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Rename"));
                TreeNode node = session.Node(project, "P6Rename/RF");
                session.Ui(node.BeginEdit);
                // The label editor is a TextBox inside the tree view, found by the current label
                // "RF".
                TextBox edit = ProgramHarness.WaitFor(() => session.Ui(() => project.ProjectTreeView.Controls.OfType<TextBox>().FirstOrDefault(t => t.Visible && t.Text == "RF")));
                session.Ui(() => edit.Text = label);
                // EndEdit is posted, not invoked: a refusal message box is modal, and a waiting
                // Invoke would block the test until it closed.
                session.Ui(() => project.BeginInvoke(new Action(() => node.EndEdit(false))));
                if (label != name)
                {
                    // The invalid name is refused with a message, then the label is edited again.
                    session.Answer("OK");
                    // Cancels the edit that opens again after the refusal, so the label stays RF.
                    session.Ui(() => node.EndEdit(true));
                }
                Until(() => session.Ui(() => !node.IsEditing));
                Assert.Equal(name, session.Ui(() => node.Text));
                Assert.Equal(name, ((TreeViewNodeTag)node.Tag).NodeScan.Name);
                // Only an accepted rename marks the project modified and adds "*" to its title.
                Assert.Equal(label == name, session.Ui(() => project.Modified && project.Text.EndsWith("*")));
            }
        }

        /// <summary>
        /// Selecting RF shows the chart tabs and its RF view. Selecting S11 hides the charts, lists
        /// its points, opens its S11 view and names the VNA in the status bar.
        /// </summary>
        [Fact]
        public void J20_SelectingScansShowsTheirRowsChartsViewAndInstrument()
        {
            using (var session = new Session())
            {
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Browse"));
                // Field reads the form's private control fields through reflection.
                TabControl charts = Field<TabControl>(project, "ResultsCharts_tabControl");
                ChartView power = Field<ChartView>(project, "RadiatedPower_chartView");
                Assert.True(session.Ui(() => charts.Visible));
                // The power chart's X axis is labelled "Scan" and is expected to span 1 to 2 for
                // the two RF results.
                Assert.Equal(("Scan", 1f, 2f), session.Ui(() => (power.XLabelText, power.XMin, power.XMax)));
                Assert.True(session.Ui(() => ((TreeViewNodeTag)session.Node(project, "P6Browse/RF").Tag).NodeForm is RFScanForm form && form.Visible));

                session.Select(project, "P6Browse/S11");
                Assert.False(session.Ui(() => charts.Visible));
                // Only the first four columns are compared: index, frequency and two measured
                // values per point.
                Assert.Equal(new[] { "1 2400.00 -6.02 30.00", "2 2450.00 -6.02 30.00" }, session.Rows(project).Select(r => string.Join(" ", r.Take(4))));
                session.SelectRow(project, 1);
                Assert.True(session.Ui(() => ((TreeViewNodeTag)session.Node(project, "P6Browse/S11").Tag).NodeForm is S11ScanForm form && form.Visible));
                string vna = InstrumentManager.GetInstrumentManager().InstrumentList.First(i => i.XmlInstrumentMode == "VNA").Name;
                // The status text names the VNA found the same way as in SaveSampleProject.
                Assert.Equal("RFS Connected, VNA: " + vna, session.Ui(() => session.Main.Controls.OfType<StatusStrip>().Single().Items["Status_toolStripStatusLabel"].Text));
            }
        }

        /// <summary>
        /// An S11 scan saved before it ran gets its S11 view at the first double-click, keeps it at
        /// the next, and runs from it.
        /// </summary>
        [Fact]
        public void J20_DoubleClickingAnS11ScanWithoutResultsGivesItsS11ViewWhichRuns()
        {
            using (var session = new Session())
            {
                // Built here rather than by SaveSampleProject, because this S11 scan must have no
                // results.
                var saved = new EMProject("P6S11", EMNodeType.Project, DisplayUnits.Units.dBuAm, 64, Shared.FarField.FarField.TransformationType.PlaneWave);
                Instrument vna = InstrumentManager.GetInstrumentManager().InstrumentList.First(i => i.XmlInstrumentMode == "VNA");
                saved.AddNewScan(EMNodeType.S11, "S11", "s11 scan", Parameters("FrequencyList", "LongArray", "2400000000,2450000000"), vna, null, null, Scanner.ScannerType.None);
                string path = TempFile("P6S11.erf");
                saved.Save(path);
                ProjectForm project = session.Open(path);
                session.Select(project, "P6S11/S11");
                TreeNode node = session.Node(project, "P6S11/S11");
                TreeViewNodeTag tag = (TreeViewNodeTag)node.Tag;
                // Two clicks with the left button, as a double-click event carries.
                var doubleClick = new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0);
                // The protected OnNodeMouseDoubleClick is called through reflection to raise the
                // event without moving the pointer.
                MethodInfo onDoubleClick = typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);

                session.Ui(() => onDoubleClick.Invoke(project.ProjectTreeView, new object[] { doubleClick }));
                Form view = session.Ui(() => tag.NodeForm);
                Assert.IsType<S11ScanForm>(view);
                session.Ui(() => onDoubleClick.Invoke(project.ProjectTreeView, new object[] { doubleClick }));
                // The second double-click must reuse the same view rather than make another one.
                Assert.Same(view, session.Ui(() => tag.NodeForm));

                session.Menu("Scan", "Run Once");
                // The analyzer was last owned by the scan saved above.
                ProgramHarness.Click("OK");
                // One run of two frequencies gives one result of two points, hence two rows.
                // IsAlive false means the run has ended.
                Until(() => tag.NodeScan.ScanResults.Count == 1 && !tag.NodeScan.IsAlive && session.Rows(project).Length == 2);
            }
        }

        /// <summary>
        /// Choosing TRP in the header menu sets its column's width to 0. The column stays hidden
        /// across a change of scan, and choosing TRP again brings it back.
        /// </summary>
        [Fact]
        public void J21_TheListHeaderMenuHidesAndShowsAColumn()
        {
            using (var session = new Session())
            {
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Columns"));
                // Header menu entries are short titles; the TRP entry controls the column headed
                // "PRAD (dBm)".
                ToolStripItem[] menu = session.ListMenu(project, true);
                Assert.Equal(new[] { "Index", "Frequency", "Antenna Efficiency", "Radiation Efficiency", "Gain", "Realized Gain", "TRP", "EIRP" }, menu.Select(i => i.Text));
                ColumnHeader trp = session.Ui(() => project.ResultsListView.Columns.Cast<ColumnHeader>().Single(c => c.Text == "PRAD (dBm)"));
                session.Choose(menu, "TRP");
                Assert.Equal(0, session.Ui(() => trp.Width));
                // Going to S11 and back to RF must not restore the hidden width.
                session.Select(project, "P6Columns/S11");
                session.Select(project, "P6Columns/RF");
                Assert.Equal(0, session.Ui(() => trp.Width));
                session.Choose(session.ListMenu(project, true), "TRP");
                Assert.Equal(94, session.Ui(() => trp.Width));
            }
        }

        /// <summary>
        /// Deleting row 0 of RF leaves the 2450 MHz result. Deleting S11's row 1 leaves its 2400
        /// MHz row.
        /// </summary>
        [Theory]
        [InlineData("RF", 0, "2450.00")]
        [InlineData("S11", 1, "2400.00")]
        public void J22_DeletingARowRemovesThatResult(string scan, int row, string remaining)
        {
            using (var session = new Session())
            {
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Rows"));
                session.Select(project, "P6Rows/" + scan);
                session.SelectRow(project, row);
                session.Choose(session.ListMenu(project, false, row), "Delete");
                // The remaining row is numbered 1 again in the index column.
                Assert.Equal(new[] { "1 " + remaining }, session.Rows(project).Select(r => r[0] + " " + r[1]));
            }
        }

        /// <summary>
        /// A note is typed into the note dialog. It lands on the result behind the clicked row,
        /// shows in the last column, and then turns the menu entry into Edit Note.
        /// </summary>
        [Fact]
        public void J23_ANoteIsAddedToTheSelectedResultAndThenOfferedForEditing()
        {
            using (var session = new Session())
            {
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Note"));
                // Right-clicks the given row, waits for the note dialog, types the note and
                // presses OK.
                void AddNote(int row, string note)
                {
                    session.Choose(session.ListMenu(project, false, row), "Add Note");
                    TextBox text = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<NoteForm>().FirstOrDefault(f => f.Visible))
                        .Controls.OfType<TextBox>().Single();
                    session.Ui(() => text.Text = note);
                    ProgramHarness.Click("OK");
                }
                AddNote(0, "reference antenna");
                Scan rf = ((TreeViewNodeTag)session.Node(project, "P6Note/RF").Tag).NodeScan;
                // Polled, because OK is posted; the second result's note must stay empty.
                Until(() => rf.ScanResults[0].Note != "");
                Assert.Equal(new[] { "reference antenna", "" }, rf.ScanResults.Select(r => r.Note));
                Assert.Equal("reference antenna", session.Rows(project)[0].Last());
                // ListMenu's default row 0 is the row just noted, so its menu now offers Edit
                // Note.
                Assert.Contains(session.ListMenu(project, false), i => i.Text == "Edit Note");

                // The second S11 row shows point 2 of result 1: the note goes to that result.
                session.Select(project, "P6Note/S11");
                session.SelectRow(project, 1);
                AddNote(1, "matched");
                Scan s11 = ((TreeViewNodeTag)session.Node(project, "P6Note/S11").Tag).NodeScan;
                Until(() => s11.ScanResults[0].Note == "matched");
                Assert.Equal("matched", session.Rows(project)[1].Last());
            }
        }

        /// <summary>
        /// The golden sample is a read-only copy holding the chosen result as ID 1; comparison mode
        /// then gives each result minus the golden one and marks the value headers with a delta.
        /// </summary>
        [Fact]
        public void J24_J25_GoldenSampleAndComparisonValues()
        {
            using (var session = new Session())
            {
                // Row 1 of RF (2450 MHz) is the one later marked golden.
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Golden"));
                session.SelectRow(project, 1);
                // Before a golden sample exists, the row menu does not offer Comparison Mode.
                Assert.DoesNotContain(session.ListMenu(project, false, 1), i => i.Text == "Comparison Mode");
                session.Choose(session.ListMenu(project, false, 1), "Mark as Golden Sample");
                Scan rf = ((TreeViewNodeTag)session.Node(project, "P6Golden/RF").Tag).NodeScan;
                Assert.Equal("Golden RF", session.Ui(() => session.Node(project, "P6Golden/RF").Nodes.Cast<TreeNode>().Single().Text));
                Assert.True(rf.GoldenScan.Golden && rf.GoldenScan.ReadOnly);
                // The golden copy holds just the chosen result, renumbered to ID 1.
                Assert.Equal(2450000000L, rf.GoldenScan.ScanResults.Single().RFScanValues.Frequency);
                Assert.Equal(1, rf.GoldenScan.ScanResults.Single().ID);

                session.Select(project, "P6Golden/RF");
                session.Choose(session.ListMenu(project, false), "Comparison Mode");
                // In comparison mode the value headers get the prefix U+0394.
                Assert.Equal("\u0394PRAD (dBm)", session.Ui(() => project.ResultsListView.Columns.Cast<ColumnHeader>().Single(c => c.Text.EndsWith("PRAD (dBm)")).Text));
                // The indexer gives the stored values, while RFScanValues gives the compared
                // values when comparison mode is on.
                DaqScanResults own = ((RFSScanValues)rf.ScanResults[0][0]).ScanResults;
                DaqScanResults golden = ((RFSScanValues)rf.GoldenScan.ScanResults[0][0]).ScanResults;
                DaqScanResults compared = rf.ScanResults[0].RFScanValues.ScanResults;
                // Each side is widened to int, subtracted and cast back to ushort, so negative
                // differences wrap: 5 - 7 gives 65534.
                Assert.Equal(own.AmplitudeDataArray.Zip(golden.AmplitudeDataArray, (a, b) => (ushort)(a - b)), compared.AmplitudeDataArray);
                // Row 0 (2400 MHz) minus the 2450 MHz golden is expected to be non-zero, so the
                // check above is not met by zeros alone.
                Assert.Contains(compared.AmplitudeDataArray, v => v != 0);
                // Rounded to six decimals on both sides so that floating-point noise in the
                // subtraction does not fail the comparison.
                double[] difference = own.AdjustedAmplitudeDataHx_Units.Values.Zip(golden.AdjustedAmplitudeDataHx_Units.Values, (a, b) => Math.Round(a - b, 6)).ToArray();
                Assert.NotEmpty(compared.AdjustedAmplitudeDataHx_Units.Values);
                Assert.Equal(difference, compared.AdjustedAmplitudeDataHx_Units.Values.Select(v => Math.Round(v, 6)));
                ToolStripMenuItem comparison = Field<ToolStripMenuItem>(project, "ComparisonMode_ToolStripMenuItem");
                session.Select(project, "P6Golden/S11");
                // S11 shows no comparison: the menu item is unchecked and no header carries the
                // delta.
                Assert.False(session.Ui(() => comparison.Checked || project.ResultsListView.Columns.Cast<ColumnHeader>().Any(c => c.Text.StartsWith("\u0394"))));
                session.Select(project, "P6Golden/RF");
                // Back on RF, the mode and its headers return.
                Assert.True(session.Ui(() => comparison.Checked && project.ResultsListView.Columns.Cast<ColumnHeader>().Any(c => c.Text == "\u0394PRAD (dBm)")));

                session.Choose(session.ListMenu(project, false), "Comparison Mode");
                // Choosing the item again turns comparison off, so RFScanValues is again the
                // stored first value.
                Assert.Same(rf.ScanResults[0][0], rf.ScanResults[0].RFScanValues);
                Assert.Contains(session.Ui(() => project.ResultsListView.Columns.Cast<ColumnHeader>().Select(c => c.Text).ToArray()), t => t == "PRAD (dBm)");
            }
        }

        /// <summary>
        /// A golden S11 pasted onto the RF scan holds no RF values: comparison mode then lists the
        /// RF scan's own values.
        /// </summary>
        [Fact]
        public void J24_AnS11GoldenPastedOntoTheRFScanLeavesItsOwnValuesInComparison()
        {
            using (var session = new Session())
            {
                // This case marks the S11 scan golden and pastes that golden copy onto RF.
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6GoldenS11"));
                session.Select(project, "P6GoldenS11/S11");
                session.Choose(session.ListMenu(project, false), "Mark as Golden Sample");
                session.Select(project, "P6GoldenS11/S11/Golden S11");
                session.Ui(project.CopyScan);
                session.Select(project, "P6GoldenS11/RF");
                session.Ui(project.Paste);
                Scan rf = ((TreeViewNodeTag)session.Node(project, "P6GoldenS11/RF").Tag).NodeScan;
                // The S11 copy becomes RF's golden scan even though it holds no RF values.
                Assert.Equal(Scan.ScanType.S11, rf.GoldenScan.TypeOfScan);

                session.Select(project, "P6GoldenS11/RF");
                session.Choose(session.ListMenu(project, false), "Comparison Mode");
                // The program must survive turning on comparison with such a golden scan.
                Assert.False(session.Main.IsDisposed);
                Assert.True(session.Ui(() => rf.ComparisonMode));
                // RF still lists its own frequencies.
                Assert.Equal(new[] { "2400.00", "2450.00" }, session.Rows(project).Select(r => r[1]));
                Assert.Same(rf.ScanResults[0][0], rf.ScanResults[0].RFScanValues);
            }
        }

        /// <summary>
        /// RF2 gets no view before it is selected: SRM must still reach its rows, and the switch
        /// back to PW must end.
        /// </summary>
        [Fact]
        public void J26_TheTransformationReachesAnRFScanWithoutAView()
        {
            using (var session = new Session())
            {
                // One measurement for each of two RF scans. RF2 is not selected on opening, so it
                // has no view yet.
                ProjectForm project = session.Open(SaveSampleProject(session.Daq, "P6Far", 1, "RF2"));
                ToolStripComboBox combo = Field<ToolStripComboBox>(session.Main, "FarFieldTransformation_toolStripComboBox");
                // Index 1 is the SRM transformation and index 0 is PW.
                session.Ui(() => combo.SelectedIndex = 1);
                // Settle waits until no project form still counts a transformation in progress.
                session.Settle();
                session.Select(project, "P6Far/RF2");
                // Column 6 holds a transformed value, so it must differ between SRM and PW.
                string[] srm = session.Rows(project).Select(r => r[6]).ToArray();
                session.Ui(() => combo.SelectedIndex = 0);
                session.Settle();
                Assert.NotEqual(srm, session.Rows(project).Select(r => r[6]));
                // The combo box is expected to be enabled again once the switch back has ended.
                Until(() => session.Ui(() => combo.Enabled));
            }
        }

        /// <summary>
        /// Maps true to a non-null string so that WaitFor treats it as found; false stays null, and
        /// the wait times out after WaitFor's default 20000 ms.
        /// </summary>
        static void Until(Func<bool> condition) => ProgramHarness.WaitFor(() => condition() ? "" : null);

        static string TempFile(string name)
        {
            // The file is deleted first so that a file left by an earlier run cannot satisfy a
            // wait on the new one.
            string file = Path.Combine(Path.GetTempPath(), name);
            File.Delete(file);
            return file;
        }

        /// <summary>
        /// Takes name, type and value triples: ("SetFrequency", "Long", "2450000000") gives one
        /// parameter. A length that is not a multiple of three throws IndexOutOfRangeException.
        /// </summary>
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
        /// Saves, with the program's own project classes, a project holding an RF scan with
        /// scanner measurements at 2400 and 2450 MHz (or many at 2450 MHz) and an S11 scan of the
        /// VNA with two points.
        /// </summary>
        static string SaveSampleProject(Daq daq, string name, int measurements = 2, string secondRF = null)
        {
            // Both RF scans and the S11 scan go into one project; a null secondRF is filtered out
            // below.
            var project = new EMProject(name, EMNodeType.Project, DisplayUnits.Units.dBuAm, 64, Shared.FarField.FarField.TransformationType.PlaneWave);
            foreach (string rfName in new[] { "RF", secondRF }.Where(n => n != null))
            {
                Scan rf = project.AddNewScan(EMNodeType.FixedFrequency, rfName, "rf scan", Parameters("SetFrequency", "Long", "2450000000", "SeparationValue", "Float", "0"), null, null, daq, Scanner.ScannerType.None);
                for (int i = 0; i < measurements; i++)
                {
                    // With two measurements the first is at 2400000000 Hz and the second at
                    // 2450000000 Hz. With any other count, all are at 2450000000 Hz; 100 gives 100
                    // results at 2450 MHz.
                    var config = new ScanConfiguration { Frequency = measurements == 2 && i == 0 ? 2400000000L : 2450000000L };
                    // Set then run on the DAQ. The run fills config.ScanResult, which is stored as
                    // FullScanMeasurements.
                    daq.SetFixFrequencyScan(ref config);
                    daq.RunFixFrequencyScan(ref config);
                    // Result IDs start at 1.
                    var results = new ScanResults(i + 1, rf) { Description = "run" };
                    ParametersDictionary measured = Parameters("SetFrequency", "Long", config.Frequency.ToString());
                    measured.Add("FullScanMeasurements", new Parameter("FullScanMeasurements", Parameter.ParamTypeDef.UShortArray, config.ScanResult));
                    results.Add(new RFSScanValues(results, measured));
                    rf.ScanResults.Add(results);
                }
            }
            // The first instrument whose mode is "VNA".
            Instrument vna = InstrumentManager.GetInstrumentManager().InstrumentList.First(i => i.XmlInstrumentMode == "VNA");
            Scan s11 = project.AddNewScan(EMNodeType.S11, "S11", "s11 scan", Parameters("FrequencyList", "LongArray", "2400000000,2450000000"), vna, null, null, Scanner.ScannerType.None);
            var s11Results = new ScanResults(1, s11);
            foreach (string frequency in new[] { "2400000000", "2450000000" })
            {
                // Count is read before Add, so the two points get IDs 1 and 2.
                s11Results.Add(new S11ScanValues(s11Results, Parameters("SetFrequency", "Long", frequency, "S11S11Value", "String", "0.5,30,")) { ID = s11Results.Count + 1 });
            }
            s11.ScanResults.Add(s11Results);
            // Saved under the temp folder as the given name plus ".erf".
            string path = TempFile(name + ".erf");
            project.Save(path);
            return path;
        }

        /// <summary>Types a path into the open or save file dialog and presses its button.</summary>
        static void FileDialog(string path, string button)
        {
            // The dialog is recognised by its "File name:" label.
            Form dialog = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Controls.OfType<Label>().Any(l => l.Text == "File name:")));
            Label label = dialog.Controls.OfType<Label>().First(l => l.Text == "File name:");
            // The file name box is the ComboBox whose top is nearest to the label's.
            ComboBox name = dialog.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First();
            // Set on the dialog's own thread through Invoke.
            name.Invoke(new Action(() => name.Text = path));
            ProgramHarness.Click(button);
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// call throws.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>The project tree as indented lines of node texts.</summary>
        static string Tree(Session session, ProjectForm project)
        {
            return session.Ui(() => Lines(project.ProjectTreeView.Nodes[0], ""));
        }

        /// <summary>
        /// Two more spaces for each depth, one node per line: "P6\n  RF\n    Golden RF\n".
        /// </summary>
        static string Lines(TreeNode node, string indent)
        {
            return indent + node.Text + "\n" + string.Concat(node.Nodes.Cast<TreeNode>().Select(n => Lines(n, indent + "  ")));
        }

        /// <summary>
        /// The program of one test: "No" to the configuration download and OK to the licence
        /// message, then the scanner's calibration tables, which RF traces need, are downloaded.
        /// Closing leaves the projects unmodified, so the program exits without asking, and forgets
        /// the configuration, so the next start asks again.
        /// </summary>
        private sealed class Session : IDisposable
        {
            /// <summary>
            /// Each answer is clicked when its question comes within 8000 ms and skipped otherwise.
            /// </summary>
            public readonly ProgramHarness Program = new ProgramHarness("No", "OK");
            /// <summary>
            /// The first DAQ the manager lists.
            /// </summary>
            public readonly Daq Daq = DaqManager.GetDaqManager().DaqList[0];

            public Session()
            {
                // Fails the test at once if the configuration download does not succeed.
                Assert.True(Daq.GetConfigurationFile());
            }

            public MainForm Main => Program.Main;

            /// <summary>
            /// Null when the active child window is not a project form.
            /// </summary>
            public ProjectForm Project => Ui(() => Main.ActiveMdiChild as ProjectForm);

            public T Ui<T>(Func<T> function) => Program.Ui(function);

            public void Ui(Action action) => Program.Ui(action);

            /// <summary>Clicks an item of the main menu, e.g. "File", "Open Project...".</summary>
            public void Menu(params string[] path)
            {
                // Walks the path through each item's DropDownItems with "&" stripped; First throws
                // if an entry is missing.
                ToolStripItem item = Ui(() =>
                {
                    ToolStripItemCollection items = Main.MainMenuStrip.Items;
                    ToolStripItem found = null;
                    foreach (string text in path)
                    {
                        found = items.Cast<ToolStripItem>().First(i => i.Text?.Replace("&", "") == text);
                        items = (found as ToolStripMenuItem)?.DropDownItems;
                    }
                    return found;
                });
                // Posted rather than invoked, so a modal dialog opened by the click does not block
                // the test thread; the sleep gives the handler time to start.
                Main.BeginInvoke(new Action(item.PerformClick));
                Thread.Sleep(300);
            }

            public ProjectForm Open(string file)
            {
                Menu("File", "Open Project...");
                FileDialog(file, "Open");
                // Waits for the form showing exactly this file, then lets its rows settle.
                ProjectForm project = ProgramHarness.WaitFor(() => Ui(() => Main.MdiChildren.OfType<ProjectForm>().FirstOrDefault(f => f.Visible && f.ProjectFileName == file)));
                Settle();
                return project;
            }

            /// <summary>
            /// Waits for the far-field refreshes that listing RF rows starts: when they end, the
            /// program reselects its remembered row.
            /// </summary>
            public void Settle()
            {
                // Summed over all project forms, waiting up to 60000 ms. The pause that follows
                // leaves time for the remembered row to be reselected.
                ProgramHarness.WaitFor(() => Ui(() => Main.MdiChildren.OfType<ProjectForm>().Sum(f => f.FarFieldTransformationTypeInProgressCount) == 0 ? "" : null), 60000);
                Thread.Sleep(100);
            }

            /// <summary>Saves through the menu item's file dialog, as a new temporary file.</summary>
            public string SaveAs(ProjectForm project, string name, string menuItem = "Save Project As...")
            {
                // The target is deleted first, so the Save dialog asks no overwrite question.
                string file = TempFile(name);
                Menu("File", menuItem);
                FileDialog(file, "Save");
                // Done when the title equals the file name, which also means no "*" is left.
                ProgramHarness.WaitFor(() => Ui(() => project.Text == name ? "" : null));
                return file;
            }

            /// <summary>The tree node at a path of node texts, e.g. "Project/RF/Golden RF".</summary>
            public TreeNode Node(ProjectForm project, string path)
            {
                // The first segment names the root, Nodes[0], and is skipped. "P6/RF/Golden RF"
                // goes root, then RF, then Golden RF, and First throws on a missing text.
                return Ui(() => path.Split('/').Skip(1).Aggregate(project.ProjectTreeView.Nodes[0], (node, text) => node.Nodes.Cast<TreeNode>().First(n => n.Text == text)));
            }

            public void Select(ProjectForm project, string path)
            {
                TreeNode node = Node(project, path);
                Ui(() => project.ProjectTreeView.SelectedNode = node);
                // Selecting a scan refills the list and may start far-field refreshes, so the
                // helper settles.
                Settle();
            }

            public string[][] Rows(ProjectForm project)
            {
                // Each row as its sub-item texts; the first sub-item is the item's own text.
                return Ui(() => project.ResultsListView.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
            }

            /// <summary>Clicks a row of the results list: it becomes the only one selected.</summary>
            public void SelectRow(ProjectForm project, int row)
            {
                // Every other row is deselected.
                Ui(() => project.ResultsListView.Items.Cast<ListViewItem>().ToList().ForEach(i => i.Selected = i.Index == row));
            }

            /// <summary>
            /// Right-clicks the results list as a user does, on its header or on a row: the pointer
            /// is moved there and the list's menu opens. Returns the items shown, none when the
            /// menu is refused.
            /// </summary>
            public ToolStripItem[] ListMenu(ProjectForm project, bool header, int row = 0)
            {
                ListView list = project.ResultsListView;
                // Offset 40,5 lies in the header strip at the list's top; a row point is offset
                // 40,3 inside that row's bounds.
                Point at = Ui(() => header ? new Point(40, 5) : list.Items[row].Bounds.Location + new Size(40, 3));
                // The pointer is moved first, so the menu's opening logic sees the header or the
                // row under it.
                Ui(() => Cursor.Position = list.PointToScreen(at));
                Thread.Sleep(200);
                Ui(() => list.ContextMenuStrip.Show(list, at));
                // Items with empty text, such as separators, are left out. A menu that did not
                // open gives an empty array.
                ToolStripItem[] items = Ui(() => list.ContextMenuStrip.Visible ? list.ContextMenuStrip.Items.Cast<ToolStripItem>().Where(i => i.Text != "").ToArray() : new ToolStripItem[0]);
                // Closed again so the menu does not stay open over later steps.
                Ui(() => list.ContextMenuStrip.Close());
                return items;
            }

            /// <summary>Answers a message box and waits for it to close.</summary>
            public void Answer(string button)
            {
                // The box is recognised by a visible window holding a button with this text.
                Form box = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Controls.OfType<Button>().Any(b => b.Text.Replace("&", "") == button)));
                ProgramHarness.Click(button);
                // Waits for the box to go so that later steps do not find it again.
                Until(() => !box.Visible);
            }

            public void Choose(ToolStripItem[] items, string text)
            {
                // First throws if the menu lacked the entry.
                ToolStripItem item = items.First(i => i.Text == text);
                Main.BeginInvoke(new Action(item.PerformClick));
                Thread.Sleep(300);
                // Posted like Menu, then settled, because some items refill the rows.
                Settle();
            }

            public void Dispose()
            {
                if (!Main.IsDisposed)
                {
                    // Clearing Modified on every project lets the exit go ahead without save
                    // prompts; skipped if the program has already closed.
                    Ui(() => Main.MdiChildren.OfType<ProjectForm>().ToList().ForEach(f => f.Modified = false));
                }
                Program.Dispose();
                // Both the DAQ's own configuration folder and the one for EID 0 are deleted, so
                // the next start asks about the download again.
                foreach (uint eid in new[] { Daq.EID, 0u })
                {
                    string folder = EMPaths.ApplicationDataConfigFolder(eid, "", false);
                    if (Directory.Exists(folder))
                    {
                        Directory.Delete(folder, true);
                    }
                }
            }
        }
    }
}

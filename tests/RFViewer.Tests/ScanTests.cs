using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RFViewer.Forms;
using Shared;
using Xunit;

namespace RFViewer.Tests
{
    public class ScanTests
    {
        [Fact]
        public void AddScan_FromMenuToolbarAndTreeMenu_TakesTheScriptParameters()
        {
            using (Session session = Start())
            {
                Scan fixedScan = session.AddScan(session.Main, "AddFixedFrequencyScan_ToolStripMenuItem", "SetFrequency", "SetRefAntenna", "FullScanMeasurements");
                Scan sweepScan = session.AddScan(session.Main, "AddSweepFrequencyScan_toolStripButton");
                Scan s11Scan = session.AddScan(session.Project, "AddS11Scan_ToolStripMenuItem", "FrequencyList", "SetFrequency", "VNAOutputPower", "S11S11Value");

                Assert.Equal(new[] { Scan.ScanType.FixedFrequency, Scan.ScanType.SweepFrequency, Scan.ScanType.S11 }, new[] { fixedScan.TypeOfScan, sweepScan.TypeOfScan, s11Scan.TypeOfScan });
                Assert.Equal(2450000000L, fixedScan.Parameters[Parameter.SetFrequency].ParamValue);
                Assert.Equal(new[] { 2400000000L, 2450000000L, 2500000000L }, sweepScan.Parameters[Parameter.FrequencyList].ParamValue);
                Assert.True(s11Scan.Instrument.IsVNA);
                Assert.Equal(3, session.Ui(() => session.Tree.Nodes[0].Nodes.Count));
            }
        }

        [Fact]
        public void EditSettings_ShowsCurrentValuesAndMergesTheEdits()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Project, "AddFixedFrequencyScan_ToolStripMenuItem");
                Parameter setFrequency = scan.Parameters[Parameter.SetFrequency];
                setFrequency.ParamValue = 2400000000L;

                session.Click(session.Main, "ScanSettings_ToolStripMenuItem");
                RFPropertiesForm form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<RFPropertiesForm>().FirstOrDefault(f => f.Visible));
                session.Ui(() =>
                {
                    DataGridViewRow row = Field<DataGridView>(form, "Parameters_dataGridView").Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == Parameter.SetFrequency);
                    Assert.Equal("2400000000", row.Cells[1].Value);
                    row.Cells[1].Value = "2500000000";
                    form.ScanName = "Edited";
                    Field<ComboBox>(form, "PowerMeter_comboBox").SelectedIndex = 0;
                    Field<ComboBox>(form, "Daq_comboBox").SelectedIndex = 0;
                    Field<ComboBox>(form, "ScannerType_comboBox").SelectedItem = Scanner.ScannerType.EMScanner;
                });
                ProgramHarness.Click("OK");

                Until(() => scan.Name == "Edited");
                Assert.Same(setFrequency, scan.Parameters[Parameter.SetFrequency]);
                Assert.Equal(2500000000L, setFrequency.ParamValue);
                Assert.Equal("Edited", session.Ui(() => session.Tree.SelectedNode.Text));
                Assert.Null(scan.PowerMeter);
                Assert.Equal(Scanner.ScannerType.EMScanner, scan.ScannerType);
            }
        }

        [Fact]
        public void AddWithCopiedSettings_AddsAnEmptyScanWithTheCopiedSettings()
        {
            using (Session session = Start())
            {
                Scan source = session.AddScan(session.Project, "AddS11Scan_ToolStripMenuItem");
                source.Parameters[Parameter.FrequencyList].ParamValue = new[] { 1000000000L, 1100000000L };
                session.Click(session.Main, "Run_ToolStripMenuItem");
                Until(() => !source.IsAlive && source.ScanResults.Count == 1 && source.ScanResults[0].Count == 2);

                session.Click(session.Project, "Copy_ToolStripMenuItem");
                session.Ui(() => session.Tree.SelectedNode = session.Tree.Nodes[0]);
                session.Click(session.Main, "AddWithCopiedSettings_ToolStripMenuItem");

                Scan copy = ProgramHarness.WaitFor(() => Scans(session.Project).Skip(1).FirstOrDefault());
                Assert.Equal("Copy of " + source.Name, copy.Name);
                Assert.Equal(Scan.ScanType.S11, copy.TypeOfScan);
                Assert.Same(source.Instrument, copy.Instrument);
                Assert.Equal(new[] { 1000000000L, 1100000000L }, copy.Parameters[Parameter.FrequencyList].ParamValue);
                Assert.Empty(copy.ScanResults);
                Assert.Equal(2, session.Ui(() => session.Tree.Nodes[0].Nodes.Count));
            }
        }

        [Fact]
        public void RunOnce_S11_ShowsEachPointLiveAndUnlocksTheMenus()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Project, "AddS11Scan_ToolStripMenuItem");
                ListView list = Field<ListView>(session.Project, "ScansResults_listView");
                List<int> rowsBeforeEachPoint = new List<int>();
                scan.InstrumentUpdateEvent += (s, e) =>
                {
                    if (((ScanEventArgs)e).EventType == ScanEventArgs.ScanEventType.ScanResultsUpdated)
                        rowsBeforeEachPoint.Add(session.Ui(() => list.Items.Count));
                };
                ToolStripItem run = Field<ToolStripItem>(session.Main, "Run_ToolStripMenuItem");

                session.Click(session.Main, "Run_ToolStripMenuItem");
                Until(() => !scan.IsAlive && session.Ui(() => run.Enabled));

                Assert.Equal(new[] { 0, 1, 2 }, rowsBeforeEachPoint);
                Assert.Equal(3, session.Ui(() => list.Items.Count));
                S11ScanForm view = (S11ScanForm)session.Ui(() => ((TreeViewNodeTag)session.Tree.SelectedNode.Tag).NodeForm);
                Assert.Equal(3, Field<IList>(Field<Control>(view, "S11Amplitude_chartView"), "_data").Cast<SharedControls.Controls.ChartView.ChartInfo>().First().Count);

                // The view closed from its caption, a second run opens a new view and lists the new points.
                ScanResults first = scan.ScanResults[0];
                session.Ui(view.Close);
                session.Click(session.Main, "Run_ToolStripMenuItem");
                Until(() => !scan.IsAlive && session.Ui(() => run.Enabled) && scan.ScanResults.Count == 1 && scan.ScanResults[0] != first && session.Ui(() => list.Items.Count) == 3);

                Assert.All(session.Ui(() => list.Items.Cast<ListViewItem>().Select(i => ((ListViewNodeTag)i.Tag).Results).ToArray()), r => Assert.Same(scan.ScanResults[0], r));
                Assert.NotSame(view, session.Ui(() => ((TreeViewNodeTag)session.Tree.SelectedNode.Tag).NodeForm));
            }
        }

        [Fact]
        public void RunOnce_S11_WithTheProjectSelected_EndsTheRunSoTheProjectCloses()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Project, "AddS11Scan_ToolStripMenuItem");
                scan.InstrumentUpdateEvent += (s, e) =>
                {
                    if (((ScanEventArgs)e).EventType == ScanEventArgs.ScanEventType.ScanResultsUpdated)
                        session.Ui(() => session.Tree.SelectedNode = session.Tree.Nodes[0]);
                };

                session.Click(session.Main, "Run_ToolStripMenuItem");
                Until(() => !scan.IsAlive && scan.ScanResults.Count == 1);
                Thread.Sleep(500);

                Assert.False(session.Ui(() => session.Project.ScanIsRunning));
            }
        }

        [Fact]
        public void RunOnce_S11_OutsideTheChartsUsualBand_ListsEachPointAndScalesTheChartToIt()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Project, "AddS11Scan_ToolStripMenuItem");
                ListView list = Field<ListView>(session.Project, "ScansResults_listView");
                scan.Parameters[Parameter.FrequencyList].ParamValue = new[] { 10500000000L, 11000000000L };
                session.Click(session.Main, "Run_ToolStripMenuItem");
                Until(() => !scan.IsAlive && scan.ScanResults.Count == 1 && session.Ui(() => list.Items.Count) == 2);

                Control chart = Field<Control>(session.Ui(() => ((TreeViewNodeTag)session.Tree.SelectedNode.Tag).NodeForm), "VSWR_chartView");
                Assert.Equal(10500f, session.Ui(() => Field<float>(chart, "_xMin")));

                // Far below resonance the analyzer reads a full reflection, a magnitude of 1.
                scan.Parameters[Parameter.FrequencyList].ParamValue = new[] { 10000000L };
                session.Click(session.Main, "Run_ToolStripMenuItem");
                Until(() => !scan.IsAlive && scan.ScanResults.Count == 1 && scan.ScanResults[0].Count == 1 && session.Ui(() => list.Items.Count) == 1);
                Assert.Equal(0, ((S11ScanValues)scan.ScanResults[0][0]).DBAmplitude);
            }
        }

        [Fact]
        public void RunOnce_RF_IsRefusedWithoutLicence_AndTheScanBehindItFillsListAndMaps()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Main, "AddSweepFrequencyScan_ToolStripMenuItem");

                session.Click(session.Main, "RunScan_toolStripButton");
                ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Text == "License Error"));
                ProgramHarness.Click("OK");
                Assert.False(scan.IsAlive);
                Assert.Empty(scan.ScanResults);

                scan.Parameters[Parameter.FrequencyList].ParamValue = new[] { 2400000000L, 2400500000L, 2500000000L };
                RFScanForm view = StartBehindTheLicenceCheck(session, scan, false);
                ListView list = Field<ListView>(session.Project, "ScansResults_listView");
                Until(() => !scan.IsAlive && session.Ui(() => list.Items.Count) == 3);

                Assert.Equal(new[] { 1, 2, 3 }, scan.ScanResults.Select(r => r.ID));
                Assert.Equal(3, Field<int>(view, "_currentDisplyedResultId"));
                var power = Field<SharedControls.Controls.ChartView.ChartInfo>(session.Project, "_chartInfoPRAD");
                Assert.Equal(new[] { 2400f, 2400.5f, 2500f }, session.Ui(() => Enumerable.Range(0, power.Count).Select(i => power[i].XY.X).ToArray()));
            }
        }

        [Fact]
        public void RunContinuously_RepeatsUntilStopped()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Project, "AddS11Scan_ToolStripMenuItem");
                int passes = 0;
                scan.InstrumentUpdateEvent += (s, e) => passes += ((ScanEventArgs)e).EventType == ScanEventArgs.ScanEventType.ScanResultsCleared ? 1 : 0;

                session.Click(session.Project, "RunContinously_ToolStripMenuItem");
                Until(() => passes >= 3);
                Assert.True(scan.IsAlive);

                session.Click(session.Main, "Stop_toolStripButton");
                Until(() => !scan.IsAlive);
                int stoppedAt = passes;
                Thread.Sleep(500);
                Assert.Equal(stoppedAt, passes);
                Until(() => session.Ui(() => Field<ToolStripItem>(session.Main, "RunContinuously_ToolStripMenuItem").Enabled));
            }
        }

        [Fact]
        public void RunRightAfterStop_WaitsForTheStoppedPassThenRunsOnce()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Project, "AddS11Scan_ToolStripMenuItem");
                var events = new List<ScanEventArgs.ScanEventType>();
                scan.InstrumentUpdateEvent += (s, e) =>
                {
                    ScanEventArgs.ScanEventType type = ((ScanEventArgs)e).EventType;
                    if (type == ScanEventArgs.ScanEventType.ScanBegin || type == ScanEventArgs.ScanEventType.ScanCompleted)
                    {
                        lock (events) events.Add(type);
                    }
                };

                session.Click(session.Project, "RunContinously_ToolStripMenuItem");
                Until(() => events.Count == 1);
                // Run is pressed while the stopped pass is still ending.
                session.Main.BeginInvoke(new Action(() => { session.Project.StopSelectedScan(); session.Project.RunSelectedScan(); }));

                Until(() => events.Count == 4 && !scan.IsAlive);
                Thread.Sleep(1000);
                Assert.Equal("ScanBegin ScanCompleted ScanBegin ScanCompleted", string.Join(" ", events));
                Assert.False(scan.IsAlive);
            }
        }

        [Fact]
        public void DetachingTheScanner_StopsARunningRFScan()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Main, "AddFixedFrequencyScan_ToolStripMenuItem");
                // Detached between two passes of a continuous run, when no scanner reply is pending.
                scan.InstrumentUpdateEvent += (s, e) =>
                {
                    if (((ScanEventArgs)e).EventType == ScanEventArgs.ScanEventType.ScanResultsUpdated)
                    {
                        UsbLibrary.UsbHidCommunication.Attached = false;
                        session.Ui(() => session.Main.DaqManagerEventsHandler(null, EventArgs.Empty));
                    }
                };
                try
                {
                    StartBehindTheLicenceCheck(session, scan, true);
                    Until(() => !scan.IsAlive);
                    Assert.Single(scan.ScanResults);
                    Assert.StartsWith("RFS Not Connected", session.Ui(() => Field<ToolStripItem>(session.Main, "Status_toolStripStatusLabel").Text));
                }
                finally
                {
                    UsbLibrary.UsbHidCommunication.Attached = true;
                }
            }
        }

        [Theory]
        [InlineData(EMNodeType.FixedFrequency, Parameter.SetRefAntenna)]
        [InlineData(EMNodeType.SweepFrequency, Parameter.SetFrequency)]
        public void AddNewScan_RefusesAScanWithoutItsFrequency(EMNodeType type, string onlyParameter)
        {
            EMProject project = new EMProject("Project", EMNodeType.Project, Shared.Utils.DisplayUnits.Units.dBuA_m, 0, Shared.FarField.FarField.TransformationType.PlaneWave);
            ParametersDictionary parameters = new ParametersDictionary("Scan") { [onlyParameter] = new Parameter(onlyParameter, Parameter.ParamTypeDef.Long, 2450000000L) };

            Assert.Null(project.AddNewScan(type, "Scan", "", parameters, null, null, null, Scanner.ScannerType.None));
            Assert.Empty(project.Scans);
        }

        [Fact]
        public void FrequencyNotAMultipleOf100kHz_AbortsTheRun()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Main, "AddFixedFrequencyScan_ToolStripMenuItem");
                scan.Parameters[Parameter.SetFrequency].ParamValue = 2450050000L;

                // Continuous: only an abort ends it.
                Assert.True(scan.Setup(true));
                scan.Start();
                Until(() => !scan.IsAlive);
                Assert.Empty(scan.ScanResults);
            }
        }

        [Fact]
        public void ScriptCommandNamingAMissingParameter_IsSkipped()
        {
            using (Session session = Start())
            {
                Scan scan = session.AddScan(session.Project, "AddS11Scan_ToolStripMenuItem");
                Assert.True(scan.Setup(false));
                // The script's SETOUTPUTPOWER now names a parameter the scan does not hold.
                Field<InstrumentScan>(scan, "_instrumentScan").Parameters.Remove(Parameter.VNAOutputPower);

                scan.Start();
                Until(() => !scan.IsAlive);
                Assert.Equal(3, scan.ScanResults.Single().Count);
            }
        }

        /// <summary>
        /// Starts the program, answers its start-up questions (the scanner's configuration, which
        /// RF results need, is downloaded while none is stored; then the licence message) and
        /// opens a new project.
        /// </summary>
        private static Session Start()
        {
            Session session = new Session { Program = new ProgramHarness() };
            Button first = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.Where(f => f.Visible).SelectMany(Descendants).OfType<Button>()
                .FirstOrDefault(b => b.Visible && (b.Text.Replace("&", "") == "Yes" || b.Text == "OK")));
            session.Downloaded = first.Text.Replace("&", "") == "Yes";
            if (session.Downloaded)
            {
                ProgramHarness.Click("Yes");
                ProgramHarness.Click("OK");
            }
            ProgramHarness.Click("OK");
            session.Click(session.Main, "NewProject_ToolStripMenuItem");
            session.Project = ProgramHarness.WaitFor(() => session.Ui(() => session.Main.ActiveMdiChild as ProjectForm));
            return session;
        }

        /// <summary>
        /// The program of one test with its project. Closing stops the project's scans and leaves
        /// it unmodified first, so the program closes without asking even after a failed step; a
        /// configuration it downloaded is removed again, as before a first start.
        /// </summary>
        private sealed class Session : IDisposable
        {
            public ProgramHarness Program;
            public ProjectForm Project;
            public bool Downloaded;

            public MainForm Main => Program.Main;

            public TreeView Tree => Field<TreeView>(Project, "Project_treeView");

            public T Ui<T>(Func<T> function) => Program.Ui(function);

            public void Ui(Action action) => Program.Ui(action);

            /// <summary>Clicks a menu, toolbar or tree-menu item of the main window or the project.</summary>
            public void Click(Form owner, string item)
            {
                Main.BeginInvoke(new Action(Field<ToolStripItem>(owner, item).PerformClick));
                Thread.Sleep(300);
            }

            /// <summary>
            /// Selects the project, clicks an add item, checks the dialog lists these parameters of
            /// the script, confirms it and returns the new scan.
            /// </summary>
            public Scan AddScan(Form owner, string item, params string[] parameters)
            {
                int count = Scans(Project).Length;
                Ui(() => Tree.SelectedNode = Tree.Nodes[0]);
                Click(owner, item);
                RFPropertiesForm form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<RFPropertiesForm>().FirstOrDefault(f => f.Visible));
                Assert.Subset(Ui(() => new HashSet<string>(Field<DataGridView>(form, "Parameters_dataGridView").Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value))), new HashSet<string>(parameters));
                ProgramHarness.Click("OK");
                return ProgramHarness.WaitFor(() => Scans(Project).Skip(count).FirstOrDefault());
            }

            public void Dispose()
            {
                if (Project != null)
                {
                    Array.ForEach(Scans(Project), s => s.KeepRunning = false);
                    Until(() => Scans(Project).All(s => !s.IsAlive));
                    Ui(() => Project.Modified = false);
                }
                Program.Dispose();
                foreach (uint eid in Downloaded ? new[] { DaqManager.GetDaqManager().DaqList[0].EID, 0u } : new uint[0])
                {
                    System.IO.Directory.Delete(EMPaths.ApplicationDataConfigFolder(eid, "", false), true);
                }
            }
        }

        /// <summary>
        /// What RFScanForm.Run does once CanRun passes, which the stand-in's unit (no licence) never
        /// lets it reach.
        /// </summary>
        private static RFScanForm StartBehindTheLicenceCheck(Session session, Scan scan, bool continuance)
        {
            RFScanForm view = (RFScanForm)session.Ui(() => ((TreeViewNodeTag)session.Tree.SelectedNode.Tag).NodeForm);
            scan.InstrumentUpdateEvent += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), view, "OnInstrumentUpdateEvent");
            Assert.True(scan.Setup(continuance));
            scan.Start();
            return view;
        }

        private static Scan[] Scans(ProjectForm project) => Field<EMProject>(project, "_emProject").Scans.ToArray();

        private static void Until(Func<bool> condition) => ProgramHarness.WaitFor(() => condition() ? "" : null, 30000);

        private static IEnumerable<Control> Descendants(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => Descendants(c).Prepend(c));

        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}

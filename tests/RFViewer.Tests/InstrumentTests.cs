/*
 * Tests instrument discovery, the exclude-list editor and the XML round trip of scan results.
 * Discovery tests build a fresh InstrumentManager by reflection, passing a progress handler and an
 * exclude list, then check the progress trace, the listed instruments and the connections tried.
 * The UI tests drive a running program through ProgramHarness. Ui runs a function on the UI thread
 * and returns its result, BeginInvoke queues clicks so the test thread is not blocked, and WaitFor
 * polls until its function returns non-null. Tests that rename a definition file or change the
 * stored exclude list put it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Shared;
using Xunit;

namespace RFViewer.Tests
{
    public class InstrumentTests
    {
        /// <summary>A new manager, made as the first GetInstrumentManager call makes it.</summary>
        static InstrumentManager Discover(List<string> exclude, EventHandler progress = null)
        {
            // CreateInstance with NonPublic reaches the non-public constructor; the argument order
            // (progress, exclude) must match its parameters. Each call yields a new manager
            // object, so every test runs its own search.
            return (InstrumentManager)Activator.CreateInstance(typeof(InstrumentManager), BindingFlags.Instance | BindingFlags.NonPublic,
                null, new object[] { progress, exclude }, null);
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // Passing true to Find searches nested containers such as tab pages. Single throws if
            // the name is missing or occurs twice.
            return (T)form.Controls.Find(name, true).Single();
        }

        static string[] Items(ProgramHarness program, ListBox list)
        {
            // The items are read on the UI thread. Cast<string> throws if any item is not a
            // string.
            return program.Ui(() => list.Items.Cast<string>().ToArray());
        }

        [Fact]
        public void SplashSearchReportsEachConnectionAndListsBothInstrumentsPlusVoid()
        {
            var exclude = new List<string>();
            // The expected trace below holds only if the stored list excludes neither GPIB
            // connection.
            ApplicationPreferences.Get(ApplicationPreferences.InstrumentExcludeList, ref exclude);
            var progress = new List<string>();
            // Each event is recorded as "Text:Code". The cast assumes every event carries
            // InstrumentManagerEventArgs.
            InstrumentManager manager = Discover(exclude, (s, e) => progress.Add(((InstrumentManagerEventArgs)e).Text + ":" + ((InstrumentManagerEventArgs)e).Code));

            // The comparison is ordered: START, then two entries for address 16 before two for
            // address 13, then END. That makes six events, the count the refresh test waits for.
            Assert.Equal(new[] { "START:2", "GPIB0::16::INSTR:1", "GPIB0::16::INSTR:2", "GPIB0::13::INSTR:2", "GPIB0::13::INSTR:3", "END:0" }, progress);
            // VOID comes after the discovered instruments.
            Assert.Equal(new[] { "VNA-100", "PM-200", "VOID" }, manager.InstrumentList.Select(i => i.Name));
            Assert.True(manager.GetByName("VNA-100").IsVNA && manager.GetByName("PM-200").IsPM && manager.GetByName("VOID").IsVoid);
            // The VNA definition maps SETFREQUENCY to a format string with one {0} placeholder.
            Assert.Equal("SENS:FREQ:CW {0}", manager.GetByName("VNA-100").GetCommandSyntax("SETFREQUENCY"));
        }

        /// <summary>
        /// The first case excludes address 13, so only 16 is tried. The second case hides PM-200's
        /// definition, so both addresses are tried but PM-200 is not listed. Both cases expect the
        /// same listed names.
        /// </summary>
        [Theory]
        [InlineData("GPIB0::13::INSTR", null, "GPIB0::16::INSTR")]
        [InlineData(null, "PM-200.xml", "GPIB0::16::INSTR,GPIB0::13::INSTR")]
        public void AnExcludedConnectionIsNotTriedAndAnInstrumentWithoutDefinitionIsNotListed(string excluded, string hiddenDefinition, string triedConnections)
        {
            string definition = hiddenDefinition == null ? null : EMPaths.InstrumentsDataFolder(hiddenDefinition);
            if (definition != null)
            {
                // Renaming hides the definition. The finally block renames it back even if an
                // assertion fails, so later tests still find PM-200.
                File.Move(definition, definition + ".hidden");
            }
            try
            {
                // When nothing is excluded, the manager gets a null list rather than an empty one.
                InstrumentManager manager = Discover(excluded == null ? null : new List<string> { excluded });

                Assert.Equal(new[] { "VNA-100", "VOID" }, manager.InstrumentList.Select(i => i.Name));
                // Tried connections are compared in order against the comma-split expectation.
                Assert.Equal(triedConnections.Split(','), manager.IOManagerinstrumentIDList);
            }
            finally
            {
                if (definition != null)
                {
                    File.Move(definition + ".hidden", definition);
                }
            }
        }

        [Fact]
        public void RefreshButtonSearchesAgainOnATaskWithoutListingAnInstrumentTwice()
        {
            using (var program = new ProgramHarness("No", "OK"))
            {
                InstrumentManager manager = InstrumentManager.GetInstrumentManager();
                var threads = new List<int>();
                // Events are raised off the test thread while WaitFor reads the count, so both
                // sides share the list under a lock.
                EventHandler probe = (s, e) => { lock (threads) threads.Add(Thread.CurrentThread.ManagedThreadId); };
                manager.LoadingProgressEvent += probe;
                try
                {
                    // The UI thread's id is captured to prove below that the search did not run on
                    // it.
                    int uiThread = program.Ui(() => Thread.CurrentThread.ManagedThreadId);
                    ToolStripSplitButton button = program.Ui(() => program.Main.Controls.OfType<StatusStrip>().SelectMany(s => s.Items.OfType<ToolStripSplitButton>()).Single(b => b.Name == "RefereshInstruments_toolStripSplitButton"));
                    // BeginInvoke queues the click, so the test thread keeps polling while the
                    // click handler runs.
                    program.Main.BeginInvoke(new Action(button.PerformButtonClick));

                    // The button comes back once the awaited search has ended.
                    ProgramHarness.WaitFor(() => threads.Count == 6 && program.Ui(() => button.Enabled) ? threads : null);
                    // No progress event came from the UI thread, so the search ran on another
                    // thread.
                    Assert.DoesNotContain(uiThread, threads);
                    // The same three names as a fresh search, so refreshing replaces the list
                    // instead of appending to it.
                    Assert.Equal(new[] { "VNA-100", "PM-200", "VOID" }, manager.InstrumentList.Select(i => i.Name));
                }
                finally
                {
                    // Unsubscribing keeps the probe off the program's manager after the test.
                    manager.LoadingProgressEvent -= probe;
                }
            }
        }

        [Fact]
        public void InstrumentsTabMovesAConnectionBetweenTheListsAndOkSavesTheExcludeList()
        {
            var saved = new List<string>();
            // A copy of the stored list is kept so the finally block can restore it.
            ApplicationPreferences.Get(ApplicationPreferences.InstrumentExcludeList, ref saved);
            using (var program = new ProgramHarness("No", "OK"))
            {
                try
                {
                    // Each step is {button, include items comma-joined, exclude items
                    // comma-joined}. ">" moves address 13 into the exclude list. "<" moves it
                    // back, leaving the exclude list empty. The second step relies on the first
                    // one having saved.
                    foreach (string[] step in new[] { new[] { ">", "GPIB0::16::INSTR", "GPIB0::13::INSTR" }, new[] { "<", "GPIB0::16::INSTR,GPIB0::13::INSTR", "" } })
                    {
                        // Ampersands are stripped because they mark mnemonics in menu texts.
                        ToolStripMenuItem settings = program.Ui(() => program.Main.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripMenuItem>().Single(i => i.Text.Replace("&", "") == "Settings"));
                        ToolStripItem preferences = program.Ui(() => settings.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text.Replace("&", "") == "Preferences"));
                        program.Main.BeginInvoke(new Action(preferences.PerformClick));
                        Form form = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ApplicationPreferencesForm>().FirstOrDefault(f => f.Visible));
                        ListBox include = Find<ListBox>(form, "Includes_listBox");
                        ListBox exclude = Find<ListBox>(form, "Excludes_listBox");
                        // The Instruments tab is selected before its list boxes are used.
                        program.Ui(() => Find<TabControl>(form, "Preferences_tabControl").SelectedTab = Find<TabPage>(form, "Instruments_tabPage"));
                        // The source list follows the button's direction.
                        ListBox from = step[0] == ">" ? include : exclude;
                        program.Ui(() => from.SelectedItem = "GPIB0::13::INSTR");
                        ProgramHarness.Click(step[0]);

                        Assert.Equal(step[1].Split(','), Items(program, include));
                        Assert.Equal(step[2], string.Join(",", Items(program, exclude)));
                        // OK must write the exclude list to preferences: the list read back must
                        // match the exclude box. For the second step an empty list joins to "".
                        ProgramHarness.Click("OK");
                        var list = new List<string>();
                        ApplicationPreferences.Get(ApplicationPreferences.InstrumentExcludeList, ref list);
                        Assert.Equal(step[2], string.Join(",", list));
                    }
                }
                finally
                {
                    // The saved list is written back to the file, so later discovery runs see the
                    // original exclusions.
                    ApplicationPreferences.Set(ApplicationPreferences.InstrumentExcludeList, saved);
                    ApplicationPreferences.SaveToFile();
                }
            }
        }

        [Fact]
        public void TraceResultsSurviveAScanSaveAndLoad()
        {
            var scan = new Scan(Scan.ScanType.Spectral, 1, "SA", "trace", Scanner.ScannerType.None);
            // The trace is built from one comma-separated string, which here includes an exponent
            // value.
            var trace = new ViTraceResults("-40.5,-61.25,1E-07");
            scan.AddResult(new ProbeLocation { Row = 3, Col = 7 }, trace);
            var doc = new XmlDocument();
            XmlNode project = doc.CreateElement("Project");
            // ToXml appends the scan's element under the project node, so project.FirstChild is
            // that element.
            scan.ToXml(ref doc, ref project);

            var loaded = new Scan(2);
            // FromXml returns true when the element was read.
            Assert.True(loaded.FromXml(project.FirstChild));
            // One result set holding one probe value is expected; the cast assumes it is a
            // SingleProbeValues.
            var values = (SingleProbeValues)loaded.ScanResults.Single().Single();
            Assert.Equal(trace.Data, values.Results.Data);
            Assert.Equal(3, values.Location.Row);
            Assert.Equal(7, values.Location.Col);
        }
    }
}

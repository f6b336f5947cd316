/*
 * Tests the preferences dialog, the Preferences file store, Trace logging with the log viewer
 * menu, and the About box. Menu walks the main MenuStrip by item texts, and Open clicks the found
 * item through BeginInvoke and waits for the visible form. ReadLog opens Trace's current file for
 * shared reading, so it works while the log is held open for writing. Trace state is static and
 * the app-data folder is shared, so tests switch logging and stored settings back off in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared;
using SharedControls.Forms;
using Xunit;

namespace RFViewer.Tests
{
    public class PreferencesTests
    {
        static ToolStripItem Menu(ProgramHarness program, params string[] path)
        {
            return program.Ui(() =>
            {
                ToolStripItem found = null;
                ToolStripItemCollection items = program.Main.Controls.OfType<MenuStrip>().Single().Items;
                foreach (string text in path)
                {
                    // Each path element must match an item's text with ampersands removed; First
                    // throws if none does.
                    found = items.Cast<ToolStripItem>().First(i => i.Text.Replace("&", "") == text);
                    // Each step descends into the found item's drop-down. A non-menu item gives
                    // null, so it may only end the path.
                    items = (found as ToolStripMenuItem)?.DropDownItems;
                }
                return found;
            });
        }

        static T Open<T>(ProgramHarness program, params string[] path) where T : Form
        {
            ToolStripItem item = Menu(program, path);
            program.Main.BeginInvoke(new Action(item.PerformClick));
            return ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible));
        }

        static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        static string ReadLog()
        {
            // FileShare.ReadWrite allows opening the file while Trace still has it open for
            // writing.
            using (var stream = new FileStream(Trace.CurrentFileName(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new StreamReader(stream).ReadToEnd();
            }
        }

        [Fact]
        public void PreferencesOkSavesAndStartsLoggingCancelKeepsTheSavedValues()
        {
            string file = EMPaths.ApplicationDataFolder("RFViewer.xml");
            using (var program = new ProgramHarness("No", "OK"))
            {
                try
                {
                    Form form = Open<ApplicationPreferencesForm>(program, "Settings", "Preferences");
                    program.Ui(() =>
                    {
                        Control<CheckBox>(form, "EnableLogging_checkBox").Checked = true;
                        ComboBox level = Control<ComboBox>(form, "TraceLevel_comboBox");
                        // The last level in the combo box is asserted below as RELEASE.
                        level.SelectedIndex = level.Items.Count - 1;
                        Control<CheckBox>(form, "InstrumentColtrollerOwnership_checkBox").Checked = true;
                        Control<CheckBox>(form, "FarFieldResfresh_checkBox").Checked = true;
                    });
                    ProgramHarness.Click("OK");
                    // The empty call acts as a barrier with the UI thread before the file is read.
                    program.Ui(() => { });

                    // The next start reads the file as Program.Main does.
                    var saved = new Preferences(file);
                    saved.Load();
                    bool logging = false, ownership = false, refresh = false;
                    int level = -1;
                    // Each Get must both find the key and return the value that was set.
                    Assert.True(saved.Get(ApplicationPreferences.EnableLogging, ref logging) && logging);
                    Assert.True(saved.Get(ApplicationPreferences.LoggingLevel, ref level) && level == (int)Trace.TraceLevel.RELEASE);
                    Assert.True(saved.Get(ApplicationPreferences.AlwaysSetOwnershipForCurrentRunningScan, ref ownership) && ownership);
                    Assert.True(saved.Get(ApplicationPreferences.AlwaysRefreshFarFieldWhenSmoothingChange, ref refresh) && refresh);
                    // A RELEASE entry is written but a DEBUG entry is not, so the saved level
                    // filters entries.
                    Trace.Log("written at release level", Trace.TraceLevel.RELEASE);
                    Trace.Log("below the level", Trace.TraceLevel.DEBUG);
                    Assert.Contains("written at release level", ReadLog());
                    Assert.DoesNotContain("below the level", ReadLog());

                    // The file text is kept so Cancel can be checked to leave it unchanged.
                    string text = File.ReadAllText(file);
                    form = Open<ApplicationPreferencesForm>(program, "Settings", "Preferences");
                    // The reopened form shows the saved values.
                    Assert.True(program.Ui(() => Control<CheckBox>(form, "EnableLogging_checkBox").Checked && Control<CheckBox>(form, "FarFieldResfresh_checkBox").Checked));
                    Assert.Equal("RELEASE", program.Ui(() => Control<ComboBox>(form, "TraceLevel_comboBox").Text));
                    program.Ui(() => Control<CheckBox>(form, "FarFieldResfresh_checkBox").Checked = false);
                    ProgramHarness.Click("Cancel");
                    program.Ui(() => { });
                    // Cancel after an edit must leave the file exactly as it was.
                    Assert.Equal(text, File.ReadAllText(file));
                }
                finally
                {
                    Form form = Open<ApplicationPreferencesForm>(program, "Settings", "Preferences");
                    // Switched back off, so tests sharing the app-data folder see the defaults.
                    program.Ui(() =>
                    {
                        foreach (string name in new[] { "EnableLogging_checkBox", "InstrumentColtrollerOwnership_checkBox", "FarFieldResfresh_checkBox" })
                        {
                            // Clearing only the check boxes leaves the trace level as it was
                            // saved.
                            Control<CheckBox>(form, name).Checked = false;
                        }
                    });
                    ProgramHarness.Click("OK");
                }
            }
            Trace.Log("after logging was switched off");
            // After the program closes with logging switched off, new entries are not written.
            Assert.DoesNotContain("after logging was switched off", ReadLog());
        }

        [Fact]
        public void PreferenceIsReadBackWithItsTypeAndAMissingOneKeepsTheDefault()
        {
            // Each Preferences object is tied to one file, and a second instance reads back what
            // the first saved.
            string file = Path.GetTempFileName();
            var preferences = new Preferences(file);
            preferences.Set("Flag", true);
            preferences.Set("Level", 2);
            // A bool, an int and a string list check that each type comes back as itself.
            preferences.Set("List", new List<string> { "VNA-100", "PM-200" });
            preferences.Save();

            var read = new Preferences(file);
            read.Load();
            bool flag = false;
            int level = 0, missing = 7;
            var list = new List<string>();
            Assert.True(read.Get("Flag", ref flag) && flag);
            Assert.True(read.Get("Level", ref level) && level == 2);
            Assert.True(read.Get("List", ref list));
            Assert.Equal(new[] { "VNA-100", "PM-200" }, list);
            // A missing key returns false and leaves the ref value at its default, 7.
            Assert.False(read.Get("Missing", ref missing));
            Assert.Equal(7, missing);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ClearLogEmptiesTheLogAndNothingIsWrittenWhileLoggingIsOff(bool logging)
        {
            // Logging starts at DEBUG so the entry before clearing is written; in the false case
            // it is stopped before clearing.
            Trace.StartLogging(Trace.TraceLevel.DEBUG);
            Trace.Log("before clearing");
            if (!logging)
            {
                Trace.StopLogging();
            }
            try
            {
                // Clearing must empty the file whether or not logging is on.
                Trace.ClearLogFile();
                Assert.Equal("", ReadLog());
                Trace.Log("after clearing");
                // After clearing, an entry appears only while logging is on.
                Assert.Equal(logging, ReadLog().Contains("after clearing"));
            }
            finally
            {
                // Stopping leaves the static Trace off for other tests.
                Trace.StopLogging();
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LogMenuIsEnabledOnlyWhenTheLogExistsAndShowsIt(bool logExists)
        {
            // Deleting the log makes the menu state depend only on this test's setup.
            File.Delete(Trace.CurrentFileName());
            if (logExists)
            {
                // Starting, logging and stopping leaves a log file holding one entry.
                Trace.StartLogging(Trace.TraceLevel.DEBUG);
                Trace.Log("shown in the viewer");
                Trace.StopLogging();
            }
            using (var program = new ProgramHarness("No", "OK"))
            {
                ToolStripItem log = Menu(program, "View", "Log");
                // The Log menu is enabled exactly when the file exists.
                Assert.Equal(logExists, program.Ui(() => log.Enabled));
                if (logExists)
                {
                    LogViewerForm viewer = Open<LogViewerForm>(program, "View", "Log");
                    // The viewer's first control shows the log text.
                    Assert.Contains("shown in the viewer", program.Ui(() => viewer.Controls[0].Text));
                }
            }
        }

        [Fact]
        public void AboutShowsTheBuildsAssemblyAttributes()
        {
            // ApplicationInfo supplies the assembly attributes that the About box is expected to
            // show.
            var info = new ApplicationInfo();
            using (var program = new ProgramHarness("No", "OK"))
            {
                AboutBox about = Open<AboutBox>(program, "Help", "About");
                // The window title is "About " followed by the assembly title.
                Assert.Equal("About " + info.AssemblyTitle, program.Ui(() => about.Text));
                Assert.Equal("RFViewer", program.Ui(() => Control<Label>(about, "ProductName_label").Text));
                // The version label prefixes the assembly version with "Version ".
                Assert.Equal("Version " + info.AssemblyVersion, program.Ui(() => Control<Label>(about, "Version_label").Text));
                Assert.Equal(info.AssemblyDescription, program.Ui(() => Control<TextBox>(about, "Description_textBox").Text));
                ProgramHarness.Click("OK");
            }
        }
    }
}

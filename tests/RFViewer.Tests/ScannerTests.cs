/*
 * Exercises an attached scanner two ways: directly through the DAQ manager, and through the
 * running program by way of ProgramHarness. The tests cover the start-up status, downloading and
 * loading the configuration, the RFS tab in preferences, licence handling and fixed-frequency
 * scans. All tests but the last first take the manager's first unit through Scanner, so they need
 * a unit plugged in. The tests that depend on stored configurations clear the unit's and the
 * default folders before and after, in finally blocks, so each start sees the state its name
 * describes. The program's dialogs are answered through the answer list given to each harness.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Shared;
using SharedControls.Forms;
using UsbLibrary;
using Xunit;

namespace RFViewer.Tests
{
    public class ScannerTests
    {
        /// <summary>The scanner the DAQ manager holds, with its version and unit info read.</summary>
        static Daq Scanner()
        {
            // The manager is shared, so the test and the running program see the same DaqList;
            // indexing element 0 fails when the rescan finds no unit.
            DaqManager manager = DaqManager.GetDaqManager();
            manager.RescanForDaq();
            Daq daq = manager.DaqList[0];
            daq.ReadVersion();
            // The result is ignored here; on the test unit it reports no licence, as the end of
            // J36 asserts.
            daq.ReadLicesne();
            return daq;
        }

        /// <summary>Removes the unit's and the default configuration folders, as before a first start.</summary>
        static void ForgetConfigurations(uint eid)
        {
            // Both the unit's folder and the one for id 0, which the tests use as the default
            // configuration, are removed.
            foreach (uint id in new[] { eid, 0u })
            {
                // With an empty file name the result is used as the folder itself; elsewhere a
                // table name gives a file inside it.
                string folder = EMPaths.ApplicationDataConfigFolder(id, "", false);
                if (Directory.Exists(folder))
                {
                    // A recursive delete removes the tables and the zip together; a missing folder
                    // is skipped, so cleaning up twice does not throw.
                    Directory.Delete(folder, true);
                }
            }
        }

        static string Status(ProgramHarness program)
        {
            // Read on the UI thread; Single fails unless the main form holds exactly one
            // StatusStrip. The label text keeps its trailing comma, e.g. "RFS Connected,".
            return program.Ui(() => program.Main.Controls.OfType<StatusStrip>().Single().Items["Status_toolStripStatusLabel"].Text);
        }

        /// <summary>
        /// WaitFor accepts only reference types and treats null as "not yet", so true maps to an
        /// empty string and false to null; it gives up with a TimeoutException after its default 20
        /// seconds.
        /// </summary>
        static void Until(Func<bool> condition) => ProgramHarness.WaitFor(() => condition() ? "" : null);

        static Form OpenPreferences(ProgramHarness program)
        {
            // The & mnemonic is stripped from "Settings", but "Preferences" must match exactly.
            ToolStripItem item = program.Ui(() => program.Main.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripMenuItem>()
                .Single(i => i.Text.Replace("&", "") == "Settings").DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Preferences"));
            // Posted rather than invoked, so the test thread does not wait on a click handler that
            // might not return while a dialog it shows is open.
            program.Main.BeginInvoke(new Action(item.PerformClick));
            return ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ApplicationPreferencesForm>().FirstOrDefault(f => f.Visible));
        }

        static void ClickOn(Form form, string buttonText)
        {
            // Only the form's direct controls and their children are searched, two levels deep.
            // Text must match exactly, & included. Unlike ProgramHarness.Click, it neither waits
            // nor checks whether the button is visible or enabled.
            Button button = form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Prepend(c)).OfType<Button>().First(b => b.Text == buttonText);
            // Returns at once, before the click takes effect, so callers wait for its outcome
            // themselves (see Until(() => !error.Visible)).
            button.BeginInvoke(new Action(button.PerformClick));
        }

        [Fact]
        public void J2_StartFindsTheScannerReadsItAndShowsItConnected()
        {
            Daq daq = Scanner();
            // "No" declines a download question and "OK" acknowledges the next message; an answer
            // whose question never comes is skipped after the harness's wait.
            using (var program = new ProgramHarness("No", "OK"))
            {
                Assert.Equal("RFS Connected,", Status(program));
                Assert.Equal("RFScanner 24X16", daq.Name);
                Assert.NotEqual(0u, daq.EID);
                // The unit holds no licence: its read fails after the unit info.
                Assert.Equal(Daq.DaqProgrammingStatus.UnitInfo, daq.ProgrammingStatus);
                Assert.False(daq.License.Valid);
            }
        }

        [Fact]
        public void J2_WithoutScannerTheDefaultConfigurationIsLoadedAndAttachingLaterConnects()
        {
            Daq daq = Scanner();
            uint eid = daq.EID;
            ForgetConfigurations(eid);
            // A download keeps the unit's configuration and a copy as the default one.
            Assert.True(daq.GetConfigurationFile());
            // Emptying the list and marking USB as detached makes the program's start find no
            // unit.
            DaqManager.GetDaqManager().DaqList.Clear();
            UsbHidCommunication.Attached = false;
            try
            {
                // OK to "No RFS found ...".
                using (var program = new ProgramHarness("OK"))
                {
                    // With no unit, the parameterless configuration is polled until loaded; it can
                    // only come from the default copy written by the download above.
                    Until(() => DaqConfigurationFile.GetDaqConfigurationFile().IsLoaded());
                    Assert.Equal("RFS Not Connected,", Status(program));
                    Assert.Empty(DaqManager.GetDaqManager().DaqList);

                    UsbHidCommunication.Attached = true;
                    // The rescan timer finds it; the configuration is there, so only the licence message follows.
                    ProgramHarness.Click("OK");
                    // Polled, because the rescan runs on the program's own timer.
                    Until(() => Status(program) == "RFS Connected,");
                    Assert.Equal(eid, DaqManager.GetDaqManager().DaqList.Single().EID);
                    // Configuration here, against UnitInfo in the first test, shows that the
                    // stored configuration was taken up for the re-attached unit.
                    Assert.Equal(Daq.DaqProgrammingStatus.Configuration, DaqManager.GetDaqManager().DaqList[0].ProgrammingStatus);
                }
            }
            finally
            {
                // Restored even when an assert fails, so later tests see the unit attached and no
                // stored configuration.
                UsbHidCommunication.Attached = true;
                ForgetConfigurations(eid);
            }
        }

        [Fact]
        public void J3_FirstStartDownloadsTheConfigurationAndTheNextStartLoadsItWithoutAsking()
        {
            Daq daq = Scanner();
            ForgetConfigurations(daq.EID);
            // The four table files that a download writes into both the unit's folder and the
            // default folder.
            string[] tables =
            {
                DaqConfigurationFile.ConfigurationFileNameA, DaqConfigurationFile.ConfigurationFileNameB,
                DaqConfigurationFile.ConfigurationFileNameBK, DaqConfigurationFile.ConfigurationFileNameAF
            };
            try
            {
                // Yes to the download, OK to "Configuration Updated Successfully!", OK to the licence message.
                using (new ProgramHarness("Yes", "OK", "OK"))
                {
                    // Waits for all eight files and for the unit's configuration to load before
                    // the program is closed.
                    Until(() => tables.All(t => File.Exists(EMPaths.ApplicationDataConfigFolder(daq.EID, t)) && File.Exists(EMPaths.ApplicationDataConfigFolder(0, t)))
                        && DaqConfigurationFile.GetDaqConfigurationFile(daq.EID).IsLoaded());
                    // The downloaded zip itself is also kept in the unit's folder.
                    Assert.True(File.Exists(EMPaths.ApplicationDataConfigFolder(daq.EID, DaqConfigurationFile.ConfigurationFileName)));
                }
                // Only the licence message: no question, no download.
                using (new ProgramHarness("OK"))
                {
                    Assert.Equal(Daq.DaqProgrammingStatus.Configuration, daq.ProgrammingStatus);
                    // No update form is open, so no download was asked for.
                    Assert.DoesNotContain(ProgramHarness.OpenForms, f => f is RFSConfigurationUpdateForm);
                }
            }
            finally
            {
                ForgetConfigurations(daq.EID);
            }
        }

        [Fact]
        public void J35_RfsTabListsTheScannerWithItsInformation()
        {
            Daq daq = Scanner();
            using (var program = new ProgramHarness("No", "OK"))
            {
                Form preferences = OpenPreferences(program);
                // The list must hold exactly one item, equal to the object the manager holds.
                Assert.Equal(new object[] { daq }, program.Ui(() => ((ListBox)preferences.Controls.Find("DaqsInfo_listBox", true).Single()).Items.Cast<object>().ToArray()));
                string information = program.Ui(() => preferences.Controls.Find("DaqInfo_label", true).Single().Text);
                // The label's lines are joined with "\n"; the first, a firmware line and the last
                // line are checked.
                Assert.StartsWith("Scanner : RFScanner 24X16\n", information);
                Assert.Contains("Firmware Versions : USB : 1.2, CTL : 1.3", information);
                Assert.EndsWith("License Type: Light", information);
                // Closes preferences before the harness shuts the program down.
                ClickOn(preferences, "Cancel");
            }
        }

        [Fact]
        public void J36_UpdateLicenseWithAFileThatIsNotALicenceEndsInTheCrcErrorAndWritesNothing()
        {
            Daq daq = Scanner();
            string file = Path.Combine(Path.GetTempPath(), "not-a-licence.lic");
            // Plain text with no licence structure, written to the temp folder.
            File.WriteAllText(file, "This file holds no licence.");
            using (var program = new ProgramHarness("No", "OK"))
            {
                Form preferences = OpenPreferences(program);
                ProgramHarness.Click("Update License...");
                Form dialog = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Text == "Controller License"));
                // The file name box is found as the only combo box in the dialog that accepts
                // typed text; it is set on its own UI thread.
                ComboBox name = dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Invoke(new Action(() => name.Text = file));
                // Click waits for a visible, enabled "Open" button on any open form, which here is
                // the file dialog's.
                ProgramHarness.Click("Open");
                Form error = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.FirstOrDefault(f => f.Visible && f.Text == "Error"));
                ClickOn(error, "OK");
                // Waits until the error is hidden, then checks that preferences is still open
                // behind it.
                Until(() => !error.Visible);
                Assert.True(preferences.Visible);
                ClickOn(preferences, "Cancel");
            }
            Assert.False(daq.License.Valid);
            // The unit still holds no licence.
            Assert.False(daq.ReadLicesne());
        }

        [Fact]
        public void FullScanGives1920WordsAndTheNearFieldMapsDifferWithFrequency()
        {
            Daq daq = Scanner();
            ForgetConfigurations(daq.EID);
            try
            {
                Assert.True(daq.GetConfigurationFile());
                // Describes a fixed-frequency scan, used only as context for each ScanResults.
                var scan = new Scan(Scan.ScanType.FixedFrequency, 1, "RF", "", Shared.Scanner.ScannerType.RFScanner);
                // Sets the frequency, runs the scan and wraps the returned words and the
                // frequency, under the names SetFrequency and FullScanMeasurements, as scan
                // results.
                DaqScanResults Measure(long frequency)
                {
                    object result = null;
                    // Execute reports success as a bool and fills result by reference; RUN
                    // overwrites whatever SET left there.
                    Assert.True(daq.Execute(new DaqCommand("SETFIXEDFREQUENCYSCAN"), new Parameter("SetFrequency", Parameter.ParamTypeDef.Long, frequency), ref result));
                    Assert.True(daq.Execute(new DaqCommand("RUNFIXEDFREQUENCYSCAN"), null, ref result));
                    Assert.Equal(1920, ((ushort[])result).Length);
                    var measured = new ParametersDictionary("scan")
                    {
                        { "SetFrequency", new Parameter("SetFrequency", Parameter.ParamTypeDef.Long, frequency) },
                        { "FullScanMeasurements", new Parameter("FullScanMeasurements", Parameter.ParamTypeDef.UShortArray, result) }
                    };
                    return new DaqScanResults(new ScanResults(1, scan), measured);
                }
                DaqScanResults low = Measure(900000000), high = Measure(2400000000);
                // Louder by 20 log(f2/f1) at the hot spot over the board's centre, with another phase.
                Assert.Equal(20 * Math.Log10(2.4 / 0.9), high.MaxAdjustedAmplitudeDataValue_Units - low.MaxAdjustedAmplitudeDataValue_Units, 1);
                double[] map = high.AdjustedAmplitudeDataHx_Units.Values;
                // Integer division by 16 gives the row of the maximum; for example, index 185
                // gives row 11, inside 10 to 13.
                Assert.InRange(Array.IndexOf(map, map.Max()) / 16, 10, 13);
                // The phase maps must differ in at least one value.
                Assert.NotEqual(low.AdjustedPhaseDataHx_Degrees.Values, high.AdjustedPhaseDataHx_Degrees.Values);
            }
            finally
            {
                ForgetConfigurations(daq.EID);
            }
        }

        [Fact]
        public void ConfigurationZipFromTheScannerIsKeptUnpackedAndLoadedWithItsHeader()
        {
            Daq daq = Scanner();
            ForgetConfigurations(daq.EID);
            try
            {
                Assert.True(daq.GetConfigurationFile());
                using (ZipArchive archive = ZipFile.OpenRead(EMPaths.ApplicationDataConfigFolder(daq.EID, DaqConfigurationFile.ConfigurationFileName)))
                {
                    // The zip holds four entries, one per table.
                    Assert.Equal(4, archive.Entries.Count);
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // entry.Length is the uncompressed size, so the whole unpacked entry is
                        // read.
                        byte[] packed = new BinaryReader(entry.Open()).ReadBytes((int)entry.Length);
                        // Each entry must be byte-identical to its unpacked copy in the unit's
                        // folder and in the default folder.
                        Assert.Equal(packed, File.ReadAllBytes(EMPaths.ApplicationDataConfigFolder(daq.EID, entry.Name)));
                        Assert.Equal(packed, File.ReadAllBytes(EMPaths.ApplicationDataConfigFolder(0, entry.Name)));
                    }
                }
                DaqConfigurationFile configuration = DaqConfigurationFile.GetDaqConfigurationFile(daq.EID);
                Assert.True(configuration.IsLoaded());
                var index = new DaqConfigurationFile.FrequencyIndex();
                // index is filled by reference; for 2.45 GHz with RF1Antenna386 the expected
                // values are upper 21, lower 22 and reference antenna 1.
                configuration.GetFrequencyIndex(2450000000, Daq.ReferenceAntenna.RF1Antenna386, ref index);
                Assert.Equal(new[] { 21, 22, 1 }, new[] { index.UpperFrequencyIndex, index.LowerFrequencyIndex, index.RefAntennaIndex });
                // The unit's tables hold no corrections.
                Assert.Equal(configuration.Adc2dBuV(2000), configuration.Adc2dBuVWithAdjustmentMeas(2000, 383, index));
            }
            finally
            {
                ForgetConfigurations(daq.EID);
            }
        }

        [Fact]
        public void NoLicenceIsAccepted()
        {
            var license = new SoftwareLicense();
            byte[] text = Encoding.ASCII.GetBytes(",#001,0,0,0,0,0,");
            // Read as a licence file, its last four bytes are a wrong checksum.
            Assert.False(license.SetLicenseFromFile(text));
            // With the right checksum the cipher, which can't be had, refuses it.
            byte[] file = text.Concat(BitConverter.GetBytes(Crc.CalculateCrc32(ref text, 0, (uint)text.Length))).ToArray();
            Assert.Throws<NotSupportedException>(() => license.SetLicenseFromFile(file));
            // After the exception the licence object is still invalid.
            Assert.False(license.Valid);
        }
    }
}

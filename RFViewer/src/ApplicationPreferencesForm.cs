/*
 * Shows and edits application preferences in a tabbed dialog: logging on or off, the trace level,
 * two scan options, which instrument IDs to exclude, and per-DAQ information with a license
 * update. The constructor fills the trace-level list, then LoadPreferences copies stored values
 * into the controls. Only after that are the reported instrument IDs split between the include and
 * exclude lists. Edits stay in the controls until OK calls SavePreferences, which writes them
 * through ApplicationPreferences, saves to file and starts or stops tracing; Cancel just closes.
 * License updates act on the selected DAQ at once, whether or not OK is pressed.
 */
using Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RFViewer
{
    public partial class ApplicationPreferencesForm : Form
    {
        public ApplicationPreferencesForm()
        {
            InitializeComponent();


            // Create the Trace Level options
            // Distinct: the aliases (info, Info) share LEVEL1's value, and the index is saved as the level.
            foreach ( Shared.Trace.TraceLevel level in Enum.GetValues(typeof (Shared.Trace.TraceLevel)).Cast<Shared.Trace.TraceLevel>().Distinct() )
            {
                TraceLevel_comboBox.Items.Add(level);
            }
            // Index 2 is the fallback level until LoadPreferences replaces it. The index equals
            // the enum value only when the distinct values run 0, 1, 2 and so on in order, since
            // Enum.GetValues sorts by value.
            TraceLevel_comboBox.SelectedIndex = 2;

            // Must run before the loop below, which reads Excludes_listBox to decide what goes
            // into Includes_listBox.
            LoadPreferences();

            List<string> instruments_ids = Shared.InstrumentManager.GetInstrumentManager(null, null).IOManagerinstrumentIDList;
            foreach (string id in instruments_ids)
            {
                // Each reported ID goes to Includes only if it is absent from the exclude list.
                // Example: reported A, B, C with stored excludes B, D gives Includes A, C and
                // Excludes B, D, so stored IDs not currently reported still appear as excluded.
                bool alreadyAdd = false;
                foreach(Object item in Excludes_listBox.Items)
                {
                    if((string)item == id)
                    {
                        alreadyAdd = true;
                        break;
                    }
                }
                if(!alreadyAdd)
                {
                    Includes_listBox.Items.Add(id);
                }
            }
        }

        public void SavePreferences()
        {
            // The combo index is cast straight to the level, the reverse of the mapping
            // LoadPreferences uses.
            Shared.Trace.TraceLevel traceLevel = (Shared.Trace.TraceLevel)TraceLevel_comboBox.SelectedIndex;
            ApplicationPreferences.Set(ApplicationPreferences.EnableLogging, EnableLogging_checkBox.Checked);
            ApplicationPreferences.Set(ApplicationPreferences.LoggingLevel, (int)traceLevel);
            ApplicationPreferences.Set(ApplicationPreferences.AlwaysSetOwnershipForCurrentRunningScan, InstrumentColtrollerOwnership_checkBox.Checked);
            ApplicationPreferences.Set(ApplicationPreferences.AlwaysRefreshFarFieldWhenSmoothingChange, FarFieldResfresh_checkBox.Checked);

            // Only the exclude list is persisted; the include list is rebuilt from the reported
            // IDs each time the form opens.
            List<string> instrumentExcludeList = new List<string>();
            foreach (Object item in Excludes_listBox.Items)
            {
                instrumentExcludeList.Add((string)item);
            }
            ApplicationPreferences.Set(ApplicationPreferences.InstrumentExcludeList, instrumentExcludeList);

            ApplicationPreferences.SaveToFile();

            // Logging is switched after the file is saved, using the level just chosen, so the
            // change applies without reopening the dialog.
            if (EnableLogging_checkBox.Checked == true)
            {
                Shared.Trace.StartLogging(traceLevel);
            }
            else
            {
                Shared.Trace.StopLogging();
            }
        }

        void LoadPreferences()
        {
            bool enableLogging = false;
            ApplicationPreferences.Get(ApplicationPreferences.EnableLogging, ref enableLogging);
            EnableLogging_checkBox.Checked = enableLogging;
            int traceLevel = 2;
            ApplicationPreferences.Get(ApplicationPreferences.LoggingLevel, ref traceLevel);
            // ComboBox.SelectedIndex throws ArgumentOutOfRangeException for values outside -1 to
            // Count-1, so a stored level of, say, 9 with fewer options falls back to index 2.
            try
            {
                TraceLevel_comboBox.SelectedIndex = traceLevel;
            }
            catch
            {
                TraceLevel_comboBox.SelectedIndex = 2;
            }

            bool ownership_typical = false;
            ApplicationPreferences.Get(ApplicationPreferences.AlwaysSetOwnershipForCurrentRunningScan, ref ownership_typical);
            InstrumentColtrollerOwnership_checkBox.Checked = ownership_typical;

            bool farfieldRefreshAlways = false;
            ApplicationPreferences.Get(ApplicationPreferences.AlwaysRefreshFarFieldWhenSmoothingChange, ref farfieldRefreshAlways);
            FarFieldResfresh_checkBox.Checked = farfieldRefreshAlways;

            List<string> instrumentExcludeList = new List<string>();
            // Cleared first so the list holds exactly the stored IDs.
            Excludes_listBox.Items.Clear();
            ApplicationPreferences.Get(ApplicationPreferences.InstrumentExcludeList, ref instrumentExcludeList);
            foreach(string id in instrumentExcludeList)
            {
                Excludes_listBox.Items.Add(id);
            }
           
            foreach (Shared.Daq daq in Shared.DaqManager.GetDaqManager(null).DaqList)
            {
                DaqsInfo_listBox.Items.Add(daq);
            }
            // Selecting the first DAQ raises SelectedIndexChanged, which fills DaqInfo_label; with
            // no DAQs the label stays empty.
            if(DaqsInfo_listBox.Items.Count > 0)
            {
                DaqsInfo_listBox.SelectedIndex = 0;
            }

        }

        void OK_button_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;

            SavePreferences();

            this.Close();
        }

        void Cancel_button_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        void Exclude_button_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so the click does nothing; a moved ID
            // is appended to the end of the other list.
            int index = Includes_listBox.SelectedIndex;
            if(index >= 0)
            {
                string instrumentID = (string)Includes_listBox.Items[index];
                Includes_listBox.Items.RemoveAt(index);
                Excludes_listBox.Items.Add(instrumentID);
            }
        }

        void Include_button_Click(object sender, EventArgs e)
        {
            int index = Excludes_listBox.SelectedIndex;
            if (index >= 0)
            {
                string instrumentID = (string)Excludes_listBox.Items[index];
                Excludes_listBox.Items.RemoveAt(index);
                Includes_listBox.Items.Add(instrumentID);
            }
        }

        void InstrumentColtrollerOwnership_checkBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        void FarFieldResfresh_checkBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        void EnableLogging_checkBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        void ClearLogFile_button_Click(object sender, EventArgs e)
        {
            Shared.Trace.ClearLogFile();
        }

        void ControllersInfo_listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as cast gives null when nothing is selected, leaving the label as it was.
            Shared.Daq daq = DaqsInfo_listBox.SelectedItem as Shared.Daq;
            if ( daq != null )
            {
                DaqInfo_label.Text = daq.GetScannerInformation();
            }
        }

        void UpdateLicense_button_Click(object sender, EventArgs e)
        {
            Shared.Daq daq = DaqsInfo_listBox.SelectedItem as Shared.Daq;
            if (daq != null)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog() { Title = "Controller License", Filter = "License Files(*.lic)|*.lic|All(*.*)|*" };
                if ( openFileDialog.ShowDialog() == DialogResult.OK )
                {
                    // read the license file
                    var contents = File.ReadAllBytes( openFileDialog.FileName );

                    // check if the license is valid
                    if (!daq.License.SetLicenseFromFile(contents, true))
                    {
                        // A license that SetLicenseFromFile rejects ends the update silently, with
                        // nothing written to the unit.
                        return;
                    }
                    // The EID text in the license is parsed as an unsigned number and must equal
                    // the unit's EID before anything is written.
                    if (UInt32.Parse(daq.License.EID) != daq.EID)
                    {
                        MessageBox.Show(this, "EID on the license do not match the unit EID! ", "EID Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // WriteLicense runs only after both checks pass; on success the label is
                    // refreshed to show the DAQ's updated information.
                    if (daq.WriteLicense() == true)
                    {
                        MessageBox.Show(this, "License Updated Successfully!", "License Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DaqInfo_label.Text = daq.GetScannerInformation();
                    }
                    else
                    {
                        MessageBox.Show(this, "Error Updating License! ", "Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
}

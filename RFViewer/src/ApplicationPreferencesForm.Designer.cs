namespace RFViewer
{
    partial class ApplicationPreferencesForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationPreferencesForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.Cancel_button = new System.Windows.Forms.Button();
            this.OK_button = new System.Windows.Forms.Button();
            this.Preferences_tabControl = new System.Windows.Forms.TabControl();
            this.RFSs_tabPage = new System.Windows.Forms.TabPage();
            this.UpdateLicense_button = new System.Windows.Forms.Button();
            this.DaqInfo_label = new System.Windows.Forms.Label();
            this.DaqsInfo_listBox = new System.Windows.Forms.ListBox();
            this.Scan_tabPage = new System.Windows.Forms.TabPage();
            this.InstrumentColtrollerOwnership_checkBox = new System.Windows.Forms.CheckBox();
            this.Instruments_tabPage = new System.Windows.Forms.TabPage();
            this.Include_button = new System.Windows.Forms.Button();
            this.Exclude_button = new System.Windows.Forms.Button();
            this.Excludes_listBox = new System.Windows.Forms.ListBox();
            this.Includes_listBox = new System.Windows.Forms.ListBox();
            this.InstrumentsToExclude_label = new System.Windows.Forms.Label();
            this.InstrumentsToInclude_label = new System.Windows.Forms.Label();
            this.InstrumentSelect_label = new System.Windows.Forms.Label();
            this.General_tabPage = new System.Windows.Forms.TabPage();
            this.Logging_groupBox = new System.Windows.Forms.GroupBox();
            this.ClearLogFile_button = new System.Windows.Forms.Button();
            this.TraceLevel_comboBox = new System.Windows.Forms.ComboBox();
            this.TraceLevel_label = new System.Windows.Forms.Label();
            this.EnableLogging_checkBox = new System.Windows.Forms.CheckBox();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.FarFieldResfresh_checkBox = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.Preferences_tabControl.SuspendLayout();
            this.RFSs_tabPage.SuspendLayout();
            this.Scan_tabPage.SuspendLayout();
            this.Instruments_tabPage.SuspendLayout();
            this.General_tabPage.SuspendLayout();
            this.Logging_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.Cancel_button);
            this.panel1.Controls.Add(this.OK_button);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 373);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(466, 32);
            this.panel1.TabIndex = 0;
            // 
            // Cancel_button
            // 
            this.Cancel_button.Location = new System.Drawing.Point(367, 5);
            this.Cancel_button.Margin = new System.Windows.Forms.Padding(2);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new System.Drawing.Size(75, 24);
            this.Cancel_button.TabIndex = 1;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            this.Cancel_button.Click += new System.EventHandler(this.Cancel_button_Click);
            // 
            // OK_button
            // 
            this.OK_button.Location = new System.Drawing.Point(265, 3);
            this.OK_button.Margin = new System.Windows.Forms.Padding(2);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(75, 24);
            this.OK_button.TabIndex = 0;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
            // 
            // Preferences_tabControl
            // 
            this.Preferences_tabControl.Controls.Add(this.RFSs_tabPage);
            this.Preferences_tabControl.Controls.Add(this.Scan_tabPage);
            this.Preferences_tabControl.Controls.Add(this.Instruments_tabPage);
            this.Preferences_tabControl.Controls.Add(this.General_tabPage);
            this.Preferences_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Preferences_tabControl.ItemSize = new System.Drawing.Size(115, 19);
            this.Preferences_tabControl.Location = new System.Drawing.Point(0, 0);
            this.Preferences_tabControl.Margin = new System.Windows.Forms.Padding(2);
            this.Preferences_tabControl.Name = "Preferences_tabControl";
            this.Preferences_tabControl.SelectedIndex = 0;
            this.Preferences_tabControl.Size = new System.Drawing.Size(466, 373);
            this.Preferences_tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.Preferences_tabControl.TabIndex = 1;
            // 
            // RFSs_tabPage
            // 
            this.RFSs_tabPage.Controls.Add(this.UpdateLicense_button);
            this.RFSs_tabPage.Controls.Add(this.DaqInfo_label);
            this.RFSs_tabPage.Controls.Add(this.DaqsInfo_listBox);
            this.RFSs_tabPage.Location = new System.Drawing.Point(4, 23);
            this.RFSs_tabPage.Margin = new System.Windows.Forms.Padding(2);
            this.RFSs_tabPage.Name = "RFSs_tabPage";
            this.RFSs_tabPage.Padding = new System.Windows.Forms.Padding(2);
            this.RFSs_tabPage.Size = new System.Drawing.Size(458, 346);
            this.RFSs_tabPage.TabIndex = 3;
            this.RFSs_tabPage.Text = "RFS";
            this.RFSs_tabPage.UseVisualStyleBackColor = true;
            // 
            // UpdateLicense_button
            // 
            this.UpdateLicense_button.Location = new System.Drawing.Point(14, 272);
            this.UpdateLicense_button.Margin = new System.Windows.Forms.Padding(2);
            this.UpdateLicense_button.Name = "UpdateLicense_button";
            this.UpdateLicense_button.Size = new System.Drawing.Size(99, 19);
            this.UpdateLicense_button.TabIndex = 3;
            this.UpdateLicense_button.Text = "Update License...";
            this.UpdateLicense_button.UseVisualStyleBackColor = true;
            this.UpdateLicense_button.Click += new System.EventHandler(this.UpdateLicense_button_Click);
            // 
            // DaqInfo_label
            // 
            this.DaqInfo_label.Location = new System.Drawing.Point(188, 56);
            this.DaqInfo_label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.DaqInfo_label.MaximumSize = new System.Drawing.Size(250, 212);
            this.DaqInfo_label.MinimumSize = new System.Drawing.Size(250, 212);
            this.DaqInfo_label.Name = "DaqInfo_label";
            this.DaqInfo_label.Size = new System.Drawing.Size(250, 212);
            this.DaqInfo_label.TabIndex = 1;
            // 
            // DaqsInfo_listBox
            // 
            this.DaqsInfo_listBox.FormattingEnabled = true;
            this.DaqsInfo_listBox.Location = new System.Drawing.Point(14, 56);
            this.DaqsInfo_listBox.Margin = new System.Windows.Forms.Padding(2);
            this.DaqsInfo_listBox.Name = "DaqsInfo_listBox";
            this.DaqsInfo_listBox.Size = new System.Drawing.Size(164, 212);
            this.DaqsInfo_listBox.TabIndex = 0;
            this.DaqsInfo_listBox.SelectedIndexChanged += new System.EventHandler(this.ControllersInfo_listBox_SelectedIndexChanged);
            // 
            // Scan_tabPage
            // 
            this.Scan_tabPage.Controls.Add(this.FarFieldResfresh_checkBox);
            this.Scan_tabPage.Controls.Add(this.InstrumentColtrollerOwnership_checkBox);
            this.Scan_tabPage.Location = new System.Drawing.Point(4, 23);
            this.Scan_tabPage.Margin = new System.Windows.Forms.Padding(2);
            this.Scan_tabPage.Name = "Scan_tabPage";
            this.Scan_tabPage.Padding = new System.Windows.Forms.Padding(2);
            this.Scan_tabPage.Size = new System.Drawing.Size(458, 346);
            this.Scan_tabPage.TabIndex = 1;
            this.Scan_tabPage.Text = "Scan";
            this.Scan_tabPage.UseVisualStyleBackColor = true;
            // 
            // InstrumentColtrollerOwnership_checkBox
            // 
            this.InstrumentColtrollerOwnership_checkBox.AutoSize = true;
            this.InstrumentColtrollerOwnership_checkBox.Location = new System.Drawing.Point(30, 28);
            this.InstrumentColtrollerOwnership_checkBox.Margin = new System.Windows.Forms.Padding(2);
            this.InstrumentColtrollerOwnership_checkBox.Name = "InstrumentColtrollerOwnership_checkBox";
            this.InstrumentColtrollerOwnership_checkBox.Size = new System.Drawing.Size(392, 17);
            this.InstrumentColtrollerOwnership_checkBox.TabIndex = 0;
            this.InstrumentColtrollerOwnership_checkBox.Text = "Always set ownership of Instrument and Controller to the current running scan.";
            this.InstrumentColtrollerOwnership_checkBox.UseVisualStyleBackColor = true;
            this.InstrumentColtrollerOwnership_checkBox.CheckedChanged += new System.EventHandler(this.InstrumentColtrollerOwnership_checkBox_CheckedChanged);
            // 
            // Instruments_tabPage
            // 
            this.Instruments_tabPage.Controls.Add(this.Include_button);
            this.Instruments_tabPage.Controls.Add(this.Exclude_button);
            this.Instruments_tabPage.Controls.Add(this.Excludes_listBox);
            this.Instruments_tabPage.Controls.Add(this.Includes_listBox);
            this.Instruments_tabPage.Controls.Add(this.InstrumentsToExclude_label);
            this.Instruments_tabPage.Controls.Add(this.InstrumentsToInclude_label);
            this.Instruments_tabPage.Controls.Add(this.InstrumentSelect_label);
            this.Instruments_tabPage.Location = new System.Drawing.Point(4, 23);
            this.Instruments_tabPage.Margin = new System.Windows.Forms.Padding(2);
            this.Instruments_tabPage.Name = "Instruments_tabPage";
            this.Instruments_tabPage.Size = new System.Drawing.Size(458, 346);
            this.Instruments_tabPage.TabIndex = 2;
            this.Instruments_tabPage.Text = "Instruments";
            this.Instruments_tabPage.UseVisualStyleBackColor = true;
            // 
            // Include_button
            // 
            this.Include_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Include_button.Location = new System.Drawing.Point(212, 179);
            this.Include_button.Margin = new System.Windows.Forms.Padding(2);
            this.Include_button.Name = "Include_button";
            this.Include_button.Size = new System.Drawing.Size(37, 19);
            this.Include_button.TabIndex = 6;
            this.Include_button.Text = "<";
            this.Include_button.UseVisualStyleBackColor = true;
            this.Include_button.Click += new System.EventHandler(this.Include_button_Click);
            // 
            // Exclude_button
            // 
            this.Exclude_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Exclude_button.Location = new System.Drawing.Point(212, 143);
            this.Exclude_button.Margin = new System.Windows.Forms.Padding(2);
            this.Exclude_button.Name = "Exclude_button";
            this.Exclude_button.Size = new System.Drawing.Size(37, 19);
            this.Exclude_button.TabIndex = 5;
            this.Exclude_button.Text = ">";
            this.Exclude_button.UseVisualStyleBackColor = true;
            this.Exclude_button.Click += new System.EventHandler(this.Exclude_button_Click);
            // 
            // Excludes_listBox
            // 
            this.Excludes_listBox.FormattingEnabled = true;
            this.Excludes_listBox.Location = new System.Drawing.Point(261, 85);
            this.Excludes_listBox.Margin = new System.Windows.Forms.Padding(2);
            this.Excludes_listBox.Name = "Excludes_listBox";
            this.Excludes_listBox.Size = new System.Drawing.Size(188, 225);
            this.Excludes_listBox.TabIndex = 4;
            // 
            // Includes_listBox
            // 
            this.Includes_listBox.FormattingEnabled = true;
            this.Includes_listBox.Location = new System.Drawing.Point(13, 85);
            this.Includes_listBox.Margin = new System.Windows.Forms.Padding(2);
            this.Includes_listBox.Name = "Includes_listBox";
            this.Includes_listBox.Size = new System.Drawing.Size(188, 225);
            this.Includes_listBox.TabIndex = 3;
            // 
            // InstrumentsToExclude_label
            // 
            this.InstrumentsToExclude_label.AutoSize = true;
            this.InstrumentsToExclude_label.Location = new System.Drawing.Point(272, 63);
            this.InstrumentsToExclude_label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.InstrumentsToExclude_label.Name = "InstrumentsToExclude_label";
            this.InstrumentsToExclude_label.Size = new System.Drawing.Size(116, 13);
            this.InstrumentsToExclude_label.TabIndex = 2;
            this.InstrumentsToExclude_label.Text = "Instruments to exclude:";
            // 
            // InstrumentsToInclude_label
            // 
            this.InstrumentsToInclude_label.AutoSize = true;
            this.InstrumentsToInclude_label.Location = new System.Drawing.Point(22, 63);
            this.InstrumentsToInclude_label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.InstrumentsToInclude_label.Name = "InstrumentsToInclude_label";
            this.InstrumentsToInclude_label.Size = new System.Drawing.Size(113, 13);
            this.InstrumentsToInclude_label.TabIndex = 1;
            this.InstrumentsToInclude_label.Text = "Instruments to include:";
            // 
            // InstrumentSelect_label
            // 
            this.InstrumentSelect_label.AutoSize = true;
            this.InstrumentSelect_label.Location = new System.Drawing.Point(38, 26);
            this.InstrumentSelect_label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.InstrumentSelect_label.Name = "InstrumentSelect_label";
            this.InstrumentSelect_label.Size = new System.Drawing.Size(95, 13);
            this.InstrumentSelect_label.TabIndex = 0;
            this.InstrumentSelect_label.Text = "Instruments select:";
            // 
            // General_tabPage
            // 
            this.General_tabPage.Controls.Add(this.Logging_groupBox);
            this.General_tabPage.Location = new System.Drawing.Point(4, 23);
            this.General_tabPage.Margin = new System.Windows.Forms.Padding(2);
            this.General_tabPage.Name = "General_tabPage";
            this.General_tabPage.Padding = new System.Windows.Forms.Padding(2);
            this.General_tabPage.Size = new System.Drawing.Size(458, 346);
            this.General_tabPage.TabIndex = 0;
            this.General_tabPage.Text = "General";
            this.General_tabPage.UseVisualStyleBackColor = true;
            // 
            // Logging_groupBox
            // 
            this.Logging_groupBox.Controls.Add(this.ClearLogFile_button);
            this.Logging_groupBox.Controls.Add(this.TraceLevel_comboBox);
            this.Logging_groupBox.Controls.Add(this.TraceLevel_label);
            this.Logging_groupBox.Controls.Add(this.EnableLogging_checkBox);
            this.Logging_groupBox.Location = new System.Drawing.Point(14, 20);
            this.Logging_groupBox.Margin = new System.Windows.Forms.Padding(2);
            this.Logging_groupBox.Name = "Logging_groupBox";
            this.Logging_groupBox.Padding = new System.Windows.Forms.Padding(2);
            this.Logging_groupBox.Size = new System.Drawing.Size(424, 72);
            this.Logging_groupBox.TabIndex = 4;
            this.Logging_groupBox.TabStop = false;
            this.Logging_groupBox.Text = "Logging";
            // 
            // ClearLogFile_button
            // 
            this.ClearLogFile_button.Location = new System.Drawing.Point(296, 25);
            this.ClearLogFile_button.Margin = new System.Windows.Forms.Padding(2);
            this.ClearLogFile_button.Name = "ClearLogFile_button";
            this.ClearLogFile_button.Size = new System.Drawing.Size(78, 20);
            this.ClearLogFile_button.TabIndex = 7;
            this.ClearLogFile_button.Text = "Clear Log ";
            this.ClearLogFile_button.UseVisualStyleBackColor = true;
            this.ClearLogFile_button.Click += new System.EventHandler(this.ClearLogFile_button_Click);
            // 
            // TraceLevel_comboBox
            // 
            this.TraceLevel_comboBox.FormattingEnabled = true;
            this.TraceLevel_comboBox.Location = new System.Drawing.Point(191, 25);
            this.TraceLevel_comboBox.Margin = new System.Windows.Forms.Padding(2);
            this.TraceLevel_comboBox.Name = "TraceLevel_comboBox";
            this.TraceLevel_comboBox.Size = new System.Drawing.Size(92, 21);
            this.TraceLevel_comboBox.TabIndex = 6;
            // 
            // TraceLevel_label
            // 
            this.TraceLevel_label.AutoSize = true;
            this.TraceLevel_label.Location = new System.Drawing.Point(124, 28);
            this.TraceLevel_label.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.TraceLevel_label.Name = "TraceLevel_label";
            this.TraceLevel_label.Size = new System.Drawing.Size(67, 13);
            this.TraceLevel_label.TabIndex = 5;
            this.TraceLevel_label.Text = "Trace Level:";
            // 
            // EnableLogging_checkBox
            // 
            this.EnableLogging_checkBox.AutoSize = true;
            this.EnableLogging_checkBox.Location = new System.Drawing.Point(20, 27);
            this.EnableLogging_checkBox.Margin = new System.Windows.Forms.Padding(2);
            this.EnableLogging_checkBox.Name = "EnableLogging_checkBox";
            this.EnableLogging_checkBox.Size = new System.Drawing.Size(100, 17);
            this.EnableLogging_checkBox.TabIndex = 4;
            this.EnableLogging_checkBox.Text = "Enable Logging";
            this.EnableLogging_checkBox.UseVisualStyleBackColor = true;
            // 
            // FarFieldResfresh_checkBox
            // 
            this.FarFieldResfresh_checkBox.AutoSize = true;
            this.FarFieldResfresh_checkBox.Location = new System.Drawing.Point(30, 67);
            this.FarFieldResfresh_checkBox.Margin = new System.Windows.Forms.Padding(2);
            this.FarFieldResfresh_checkBox.Name = "FarFieldResfresh_checkBox";
            this.FarFieldResfresh_checkBox.Size = new System.Drawing.Size(140, 17);
            this.FarFieldResfresh_checkBox.TabIndex = 1;
            this.FarFieldResfresh_checkBox.Text = "Always refresh Far-Field.";
            this.FarFieldResfresh_checkBox.UseVisualStyleBackColor = true;
            this.FarFieldResfresh_checkBox.CheckedChanged += new System.EventHandler(this.FarFieldResfresh_checkBox_CheckedChanged);
            // 
            // ApplicationPreferencesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(466, 405);
            this.Controls.Add(this.Preferences_tabControl);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ApplicationPreferencesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preferences";
            this.panel1.ResumeLayout(false);
            this.Preferences_tabControl.ResumeLayout(false);
            this.RFSs_tabPage.ResumeLayout(false);
            this.Scan_tabPage.ResumeLayout(false);
            this.Scan_tabPage.PerformLayout();
            this.Instruments_tabPage.ResumeLayout(false);
            this.Instruments_tabPage.PerformLayout();
            this.General_tabPage.ResumeLayout(false);
            this.Logging_groupBox.ResumeLayout(false);
            this.Logging_groupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button Cancel_button;
        private System.Windows.Forms.Button OK_button;
        private System.Windows.Forms.TabControl Preferences_tabControl;
        private System.Windows.Forms.TabPage General_tabPage;
        private System.Windows.Forms.TabPage Scan_tabPage;
        private System.Windows.Forms.TabPage Instruments_tabPage;
        private System.Windows.Forms.CheckBox InstrumentColtrollerOwnership_checkBox;
        private System.Windows.Forms.Button Include_button;
        private System.Windows.Forms.Button Exclude_button;
        private System.Windows.Forms.ListBox Excludes_listBox;
        private System.Windows.Forms.ListBox Includes_listBox;
        private System.Windows.Forms.Label InstrumentsToExclude_label;
        private System.Windows.Forms.Label InstrumentsToInclude_label;
        private System.Windows.Forms.Label InstrumentSelect_label;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.GroupBox Logging_groupBox;
        private System.Windows.Forms.Button ClearLogFile_button;
        private System.Windows.Forms.ComboBox TraceLevel_comboBox;
        private System.Windows.Forms.Label TraceLevel_label;
        private System.Windows.Forms.CheckBox EnableLogging_checkBox;
        private System.Windows.Forms.TabPage RFSs_tabPage;
        private System.Windows.Forms.Label DaqInfo_label;
        private System.Windows.Forms.ListBox DaqsInfo_listBox;
        private System.Windows.Forms.Button UpdateLicense_button;
        private System.Windows.Forms.CheckBox FarFieldResfresh_checkBox;
    }
}

namespace RFViewer
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.Main_menuStrip = new System.Windows.Forms.MenuStrip();
            this.File_toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NewProject_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenProject_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenRecent_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseProject_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveProject_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveProjectAs_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveAll_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.Exit_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.View_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Project_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddFixedFrequencyScan_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddSweepFrequencyScan_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddS11Scan_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AggregateNode_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.Paste_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddWithCopiedSettings_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.ProjectExport_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ProjectExportToExcel_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ProjectExportToCSV_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReportGenerator_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Scan_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScanSettings_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.Run_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RunContinuously_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Stop_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.ScanCopy_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScanPaste_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.ScanExportTo_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScanExporttoExcel_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScanExporttoCSV_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.ScanDelete_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Settings_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Preferences_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Help_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.About_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Main_statusStrip = new System.Windows.Forms.StatusStrip();
            this.NumberOfScans_toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.Status_toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressBar_toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.RefereshInstruments_toolStripSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.DaqStatus_toolStripSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripStatusLabel__ = new System.Windows.Forms.ToolStripStatusLabel();
            this.Main_toolStrip = new System.Windows.Forms.ToolStrip();
            this.NewProject_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.OpenProject_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SaveProject_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SaveWithFF_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.RunScan_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.RunContinously_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Stop_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.AddFixedFrequencyScan_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AddSweepFrequencyScan_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AddS11Scan_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AggregateNode_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ReportGenerator_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.Settings_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.Preferences_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.Unit_toolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.Unit_toolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.Smoothing_toolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.Smoothing_toolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.NearField_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.FarFieldTransformation_toolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.FarFieldTransformation_toolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.FarFieldLinear_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.FarFieldCircular_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.MainForm_imageList = new System.Windows.Forms.ImageList(this.components);
            this.Windows_tabControl = new System.Windows.Forms.TabControl();
            this.Main_menuStrip.SuspendLayout();
            this.Main_statusStrip.SuspendLayout();
            this.Main_toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_menuStrip
            // 
            this.Main_menuStrip.AutoSize = false;
            this.Main_menuStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.Main_menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.File_toolStripMenuItem,
            this.View_ToolStripMenuItem,
            this.Project_ToolStripMenuItem,
            this.Scan_ToolStripMenuItem,
            this.Settings_ToolStripMenuItem,
            this.windowsToolStripMenuItem,
            this.Help_ToolStripMenuItem});
            this.Main_menuStrip.Location = new System.Drawing.Point(0, 0);
            this.Main_menuStrip.MdiWindowListItem = this.windowsToolStripMenuItem;
            this.Main_menuStrip.Name = "Main_menuStrip";
            this.Main_menuStrip.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.Main_menuStrip.Size = new System.Drawing.Size(1640, 24);
            this.Main_menuStrip.TabIndex = 1;
            this.Main_menuStrip.Text = "menuStrip1";
            // 
            // File_toolStripMenuItem
            // 
            this.File_toolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewProject_ToolStripMenuItem,
            this.OpenProject_ToolStripMenuItem,
            this.OpenRecent_ToolStripMenuItem,
            this.CloseProject_ToolStripMenuItem,
            this.SaveProject_ToolStripMenuItem,
            this.SaveProjectAs_ToolStripMenuItem,
            this.SaveAll_ToolStripMenuItem,
            this.toolStripMenuItem4,
            this.Exit_ToolStripMenuItem});
            this.File_toolStripMenuItem.Name = "File_toolStripMenuItem";
            this.File_toolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.File_toolStripMenuItem.Text = "&File";
            // 
            // NewProject_ToolStripMenuItem
            // 
            this.NewProject_ToolStripMenuItem.Name = "NewProject_ToolStripMenuItem";
            this.NewProject_ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.NewProject_ToolStripMenuItem.Text = "&New Project";
            this.NewProject_ToolStripMenuItem.Click += new System.EventHandler(this.NewProject_ToolStripMenuItem_Click);
            // 
            // OpenProject_ToolStripMenuItem
            // 
            this.OpenProject_ToolStripMenuItem.Name = "OpenProject_ToolStripMenuItem";
            this.OpenProject_ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.OpenProject_ToolStripMenuItem.Text = "&Open Project...";
            this.OpenProject_ToolStripMenuItem.Click += new System.EventHandler(this.OpenProject_ToolStripMenuItem_Click);
            // 
            // OpenRecent_ToolStripMenuItem
            // 
            this.OpenRecent_ToolStripMenuItem.Name = "OpenRecent_ToolStripMenuItem";
            this.OpenRecent_ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.OpenRecent_ToolStripMenuItem.Text = "Open &Recent";
            // 
            // CloseProject_ToolStripMenuItem
            // 
            this.CloseProject_ToolStripMenuItem.Name = "CloseProject_ToolStripMenuItem";
            this.CloseProject_ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.CloseProject_ToolStripMenuItem.Text = "Close Project";
            this.CloseProject_ToolStripMenuItem.Click += new System.EventHandler(this.CloseProject_ToolStripMenuItem_Click);
            // 
            // SaveProject_ToolStripMenuItem
            // 
            this.SaveProject_ToolStripMenuItem.Name = "SaveProject_ToolStripMenuItem";
            this.SaveProject_ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.SaveProject_ToolStripMenuItem.Text = "Save Project";
            this.SaveProject_ToolStripMenuItem.Click += new System.EventHandler(this.SaveProject_ToolStripMenuItem_Click);
            // 
            // SaveProjectAs_ToolStripMenuItem
            // 
            this.SaveProjectAs_ToolStripMenuItem.Name = "SaveProjectAs_ToolStripMenuItem";
            this.SaveProjectAs_ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.SaveProjectAs_ToolStripMenuItem.Text = "Save Project As...";
            this.SaveProjectAs_ToolStripMenuItem.Click += new System.EventHandler(this.SaveProjectAs_ToolStripMenuItem_Click);
            // 
            // SaveAll_ToolStripMenuItem
            // 
            this.SaveAll_ToolStripMenuItem.Name = "SaveAll_ToolStripMenuItem";
            this.SaveAll_ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.SaveAll_ToolStripMenuItem.Text = "Save All...";
            this.SaveAll_ToolStripMenuItem.Click += new System.EventHandler(this.SaveAll_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(160, 6);
            // 
            // Exit_ToolStripMenuItem
            // 
            this.Exit_ToolStripMenuItem.Name = "Exit_ToolStripMenuItem";
            this.Exit_ToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.Exit_ToolStripMenuItem.Text = "E&xit";
            this.Exit_ToolStripMenuItem.Click += new System.EventHandler(this.Exit_ToolStripMenuItem_Click);
            // 
            // View_ToolStripMenuItem
            // 
            this.View_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LogToolStripMenuItem});
            this.View_ToolStripMenuItem.Name = "View_ToolStripMenuItem";
            this.View_ToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.View_ToolStripMenuItem.Text = "&View";
            // 
            // LogToolStripMenuItem
            // 
            this.LogToolStripMenuItem.Name = "LogToolStripMenuItem";
            this.LogToolStripMenuItem.Size = new System.Drawing.Size(94, 22);
            this.LogToolStripMenuItem.Text = "&Log";
            this.LogToolStripMenuItem.Click += new System.EventHandler(this.LogToolStripMenuItem_Click);
            // 
            // Project_ToolStripMenuItem
            // 
            this.Project_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddFixedFrequencyScan_ToolStripMenuItem,
            this.AddSweepFrequencyScan_ToolStripMenuItem,
            this.AddS11Scan_ToolStripMenuItem,
            this.AggregateNode_ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.Paste_ToolStripMenuItem,
            this.AddWithCopiedSettings_ToolStripMenuItem,
            this.toolStripMenuItem2,
            this.ProjectExport_ToolStripMenuItem,
            this.ReportGenerator_ToolStripMenuItem});
            this.Project_ToolStripMenuItem.Name = "Project_ToolStripMenuItem";
            this.Project_ToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.Project_ToolStripMenuItem.Text = "&Project";
            // 
            // AddFixedFrequencyScan_ToolStripMenuItem
            // 
            this.AddFixedFrequencyScan_ToolStripMenuItem.Name = "AddFixedFrequencyScan_ToolStripMenuItem";
            this.AddFixedFrequencyScan_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AddFixedFrequencyScan_ToolStripMenuItem.Text = "Add &Fixed Frequency Scan";
            this.AddFixedFrequencyScan_ToolStripMenuItem.Click += new System.EventHandler(this.AddFixedFrequencyScan_ToolStripMenuItem_Click);
            // 
            // AddSweepFrequencyScan_ToolStripMenuItem
            // 
            this.AddSweepFrequencyScan_ToolStripMenuItem.Name = "AddSweepFrequencyScan_ToolStripMenuItem";
            this.AddSweepFrequencyScan_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AddSweepFrequencyScan_ToolStripMenuItem.Text = "Add &Sweep Frequency Scan";
            this.AddSweepFrequencyScan_ToolStripMenuItem.Click += new System.EventHandler(this.AddSweepFrequencyScan_toolStripButton_Click);
            // 
            // AddS11Scan_ToolStripMenuItem
            // 
            this.AddS11Scan_ToolStripMenuItem.Name = "AddS11Scan_ToolStripMenuItem";
            this.AddS11Scan_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AddS11Scan_ToolStripMenuItem.Text = "Add S&11 Scan";
            this.AddS11Scan_ToolStripMenuItem.Click += new System.EventHandler(this.AddS11Scan_toolStripButton_Click);
            // 
            // AggregateNode_ToolStripMenuItem
            // 
            this.AggregateNode_ToolStripMenuItem.Name = "AggregateNode_ToolStripMenuItem";
            this.AggregateNode_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AggregateNode_ToolStripMenuItem.Text = "Add Aggregate Node";
            this.AggregateNode_ToolStripMenuItem.Click += new System.EventHandler(this.AggregateNode_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(216, 6);
            // 
            // Paste_ToolStripMenuItem
            // 
            this.Paste_ToolStripMenuItem.Name = "Paste_ToolStripMenuItem";
            this.Paste_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.Paste_ToolStripMenuItem.Text = "Paste";
            this.Paste_ToolStripMenuItem.Click += new System.EventHandler(this.Paste_ToolStripMenuItem_Click);
            // 
            // AddWithCopiedSettings_ToolStripMenuItem
            // 
            this.AddWithCopiedSettings_ToolStripMenuItem.Name = "AddWithCopiedSettings_ToolStripMenuItem";
            this.AddWithCopiedSettings_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AddWithCopiedSettings_ToolStripMenuItem.Text = "Add With Copied Settings";
            this.AddWithCopiedSettings_ToolStripMenuItem.Click += new System.EventHandler(this.AddWithCopiedSettings_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(216, 6);
            // 
            // ProjectExport_ToolStripMenuItem
            // 
            this.ProjectExport_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ProjectExportToExcel_ToolStripMenuItem,
            this.ProjectExportToCSV_ToolStripMenuItem});
            this.ProjectExport_ToolStripMenuItem.Name = "ProjectExport_ToolStripMenuItem";
            this.ProjectExport_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.ProjectExport_ToolStripMenuItem.Text = "Export to";
            // 
            // ProjectExportToExcel_ToolStripMenuItem
            // 
            this.ProjectExportToExcel_ToolStripMenuItem.Name = "ProjectExportToExcel_ToolStripMenuItem";
            this.ProjectExportToExcel_ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.ProjectExportToExcel_ToolStripMenuItem.Text = "Excel";
            this.ProjectExportToExcel_ToolStripMenuItem.Click += new System.EventHandler(this.ExportToExcel_ToolStripMenuItem_Click);
            // 
            // ProjectExportToCSV_ToolStripMenuItem
            // 
            this.ProjectExportToCSV_ToolStripMenuItem.Name = "ProjectExportToCSV_ToolStripMenuItem";
            this.ProjectExportToCSV_ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.ProjectExportToCSV_ToolStripMenuItem.Text = "CSV";
            this.ProjectExportToCSV_ToolStripMenuItem.Click += new System.EventHandler(this.ExportToCSV_ToolStripMenuItem_Click);
            // 
            // ReportGenerator_ToolStripMenuItem
            // 
            this.ReportGenerator_ToolStripMenuItem.Name = "ReportGenerator_ToolStripMenuItem";
            this.ReportGenerator_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.ReportGenerator_ToolStripMenuItem.Text = "Report Generator...";
            this.ReportGenerator_ToolStripMenuItem.Click += new System.EventHandler(this.ReportGenerator_ToolStripMenuItem_Click);
            // 
            // Scan_ToolStripMenuItem
            // 
            this.Scan_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ScanSettings_ToolStripMenuItem,
            this.toolStripMenuItem3,
            this.Run_ToolStripMenuItem,
            this.RunContinuously_ToolStripMenuItem,
            this.Stop_ToolStripMenuItem,
            this.toolStripMenuItem5,
            this.ScanCopy_ToolStripMenuItem,
            this.ScanPaste_ToolStripMenuItem,
            this.toolStripMenuItem7,
            this.ScanExportTo_ToolStripMenuItem,
            this.toolStripMenuItem6,
            this.ScanDelete_ToolStripMenuItem});
            this.Scan_ToolStripMenuItem.Name = "Scan_ToolStripMenuItem";
            this.Scan_ToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.Scan_ToolStripMenuItem.Text = "&Scan";
            // 
            // ScanSettings_ToolStripMenuItem
            // 
            this.ScanSettings_ToolStripMenuItem.Name = "ScanSettings_ToolStripMenuItem";
            this.ScanSettings_ToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.ScanSettings_ToolStripMenuItem.Text = "Settings...";
            this.ScanSettings_ToolStripMenuItem.Click += new System.EventHandler(this.ScanSettings_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(159, 6);
            // 
            // Run_ToolStripMenuItem
            // 
            this.Run_ToolStripMenuItem.Name = "Run_ToolStripMenuItem";
            this.Run_ToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.Run_ToolStripMenuItem.Text = "&Run Once";
            this.Run_ToolStripMenuItem.Click += new System.EventHandler(this.Run_ToolStripMenuItem_Click);
            // 
            // RunContinuously_ToolStripMenuItem
            // 
            this.RunContinuously_ToolStripMenuItem.Name = "RunContinuously_ToolStripMenuItem";
            this.RunContinuously_ToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.RunContinuously_ToolStripMenuItem.Text = "Run Continously";
            this.RunContinuously_ToolStripMenuItem.Click += new System.EventHandler(this.RunContinuously_ToolStripMenuItem_Click);
            // 
            // Stop_ToolStripMenuItem
            // 
            this.Stop_ToolStripMenuItem.Name = "Stop_ToolStripMenuItem";
            this.Stop_ToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.Stop_ToolStripMenuItem.Text = "S&top";
            this.Stop_ToolStripMenuItem.Click += new System.EventHandler(this.Stop_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(159, 6);
            // 
            // ScanCopy_ToolStripMenuItem
            // 
            this.ScanCopy_ToolStripMenuItem.Name = "ScanCopy_ToolStripMenuItem";
            this.ScanCopy_ToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.ScanCopy_ToolStripMenuItem.Text = "Copy";
            this.ScanCopy_ToolStripMenuItem.Click += new System.EventHandler(this.ScanCopy_ToolStripMenuItem_Click);
            // 
            // ScanPaste_ToolStripMenuItem
            // 
            this.ScanPaste_ToolStripMenuItem.Name = "ScanPaste_ToolStripMenuItem";
            this.ScanPaste_ToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.ScanPaste_ToolStripMenuItem.Text = "Paste";
            this.ScanPaste_ToolStripMenuItem.Click += new System.EventHandler(this.ScanPaste_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(159, 6);
            // 
            // ScanExportTo_ToolStripMenuItem
            // 
            this.ScanExportTo_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ScanExporttoExcel_ToolStripMenuItem,
            this.ScanExporttoCSV_ToolStripMenuItem});
            this.ScanExportTo_ToolStripMenuItem.Name = "ScanExportTo_ToolStripMenuItem";
            this.ScanExportTo_ToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.ScanExportTo_ToolStripMenuItem.Text = "Export to";
            // 
            // ScanExporttoExcel_ToolStripMenuItem
            // 
            this.ScanExporttoExcel_ToolStripMenuItem.Name = "ScanExporttoExcel_ToolStripMenuItem";
            this.ScanExporttoExcel_ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.ScanExporttoExcel_ToolStripMenuItem.Text = "Excel";
            this.ScanExporttoExcel_ToolStripMenuItem.Click += new System.EventHandler(this.ScanExporttoExcel_ToolStripMenuItem_Click);
            // 
            // ScanExporttoCSV_ToolStripMenuItem
            // 
            this.ScanExporttoCSV_ToolStripMenuItem.Name = "ScanExporttoCSV_ToolStripMenuItem";
            this.ScanExporttoCSV_ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.ScanExporttoCSV_ToolStripMenuItem.Text = "CSV";
            this.ScanExporttoCSV_ToolStripMenuItem.Click += new System.EventHandler(this.ScanExporttoCSV_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(159, 6);
            // 
            // ScanDelete_ToolStripMenuItem
            // 
            this.ScanDelete_ToolStripMenuItem.Name = "ScanDelete_ToolStripMenuItem";
            this.ScanDelete_ToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.ScanDelete_ToolStripMenuItem.Text = "Delete";
            this.ScanDelete_ToolStripMenuItem.Click += new System.EventHandler(this.ScanDelete_ToolStripMenuItem_Click);
            // 
            // Settings_ToolStripMenuItem
            // 
            this.Settings_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Preferences_ToolStripMenuItem});
            this.Settings_ToolStripMenuItem.Name = "Settings_ToolStripMenuItem";
            this.Settings_ToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.Settings_ToolStripMenuItem.Text = "Se&ttings";
            // 
            // Preferences_ToolStripMenuItem
            // 
            this.Preferences_ToolStripMenuItem.Name = "Preferences_ToolStripMenuItem";
            this.Preferences_ToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
            this.Preferences_ToolStripMenuItem.Text = "Preferences";
            this.Preferences_ToolStripMenuItem.Click += new System.EventHandler(this.Preferences_ToolStripMenuItem_Click);
            // 
            // windowsToolStripMenuItem
            // 
            this.windowsToolStripMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.windowsToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.windowsToolStripMenuItem.Name = "windowsToolStripMenuItem";
            this.windowsToolStripMenuItem.Size = new System.Drawing.Size(68, 20);
            this.windowsToolStripMenuItem.Text = "&Windows";
            // 
            // Help_ToolStripMenuItem
            // 
            this.Help_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.About_ToolStripMenuItem});
            this.Help_ToolStripMenuItem.Name = "Help_ToolStripMenuItem";
            this.Help_ToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.Help_ToolStripMenuItem.Text = "&Help";
            // 
            // About_ToolStripMenuItem
            // 
            this.About_ToolStripMenuItem.Name = "About_ToolStripMenuItem";
            this.About_ToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.About_ToolStripMenuItem.Text = "About";
            this.About_ToolStripMenuItem.Click += new System.EventHandler(this.About_ToolStripMenuItem_Click);
            // 
            // Main_statusStrip
            // 
            this.Main_statusStrip.AutoSize = false;
            this.Main_statusStrip.BackColor = System.Drawing.Color.DarkOrange;
            this.Main_statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NumberOfScans_toolStripStatusLabel,
            this.Status_toolStripStatusLabel,
            this.ProgressBar_toolStripStatusLabel,
            this.toolStripProgressBar,
            this.toolStripStatusLabel,
            this.RefereshInstruments_toolStripSplitButton,
            this.DaqStatus_toolStripSplitButton,
            this.toolStripStatusLabel__});
            this.Main_statusStrip.Location = new System.Drawing.Point(0, 628);
            this.Main_statusStrip.Name = "Main_statusStrip";
            this.Main_statusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.Main_statusStrip.Size = new System.Drawing.Size(1640, 20);
            this.Main_statusStrip.TabIndex = 4;
            this.Main_statusStrip.Text = "statusStrip2";
            // 
            // NumberOfScans_toolStripStatusLabel
            // 
            this.NumberOfScans_toolStripStatusLabel.AutoSize = false;
            this.NumberOfScans_toolStripStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.NumberOfScans_toolStripStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.NumberOfScans_toolStripStatusLabel.Name = "NumberOfScans_toolStripStatusLabel";
            this.NumberOfScans_toolStripStatusLabel.Size = new System.Drawing.Size(100, 15);
            this.NumberOfScans_toolStripStatusLabel.Text = "Scan items: 999";
            this.NumberOfScans_toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Status_toolStripStatusLabel
            // 
            this.Status_toolStripStatusLabel.AutoSize = false;
            this.Status_toolStripStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.Status_toolStripStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.Status_toolStripStatusLabel.Name = "Status_toolStripStatusLabel";
            this.Status_toolStripStatusLabel.Size = new System.Drawing.Size(250, 15);
            this.Status_toolStripStatusLabel.Text = "Calculating Near-field and Far-field data...";
            this.Status_toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProgressBar_toolStripStatusLabel
            // 
            this.ProgressBar_toolStripStatusLabel.Name = "ProgressBar_toolStripStatusLabel";
            this.ProgressBar_toolStripStatusLabel.Size = new System.Drawing.Size(16, 15);
            this.ProgressBar_toolStripStatusLabel.Text = "...";
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.AutoSize = false;
            this.toolStripProgressBar.Maximum = 1;
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(200, 14);
            this.toolStripProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripProgressBar.Value = 1;
            this.toolStripProgressBar.Visible = false;
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(978, 15);
            this.toolStripStatusLabel.Spring = true;
            // 
            // RefereshInstruments_toolStripSplitButton
            // 
            this.RefereshInstruments_toolStripSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RefereshInstruments_toolStripSplitButton.DropDownButtonWidth = 0;
            this.RefereshInstruments_toolStripSplitButton.Image = global::RFViewer.Properties.Resources.RefreshB_16x;
            this.RefereshInstruments_toolStripSplitButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.RefereshInstruments_toolStripSplitButton.Name = "RefereshInstruments_toolStripSplitButton";
            this.RefereshInstruments_toolStripSplitButton.Size = new System.Drawing.Size(21, 18);
            this.RefereshInstruments_toolStripSplitButton.ToolTipText = "Refresh connections";
            this.RefereshInstruments_toolStripSplitButton.ButtonClick += new System.EventHandler(this.RefereshInstruments_toolStripSplitButton_ButtonClickAsync);
            // 
            // DaqStatus_toolStripSplitButton
            // 
            this.DaqStatus_toolStripSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DaqStatus_toolStripSplitButton.DropDownButtonWidth = 0;
            this.DaqStatus_toolStripSplitButton.Image = global::RFViewer.Properties.Resources.USB_Connected_16x;
            this.DaqStatus_toolStripSplitButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.DaqStatus_toolStripSplitButton.Name = "DaqStatus_toolStripSplitButton";
            this.DaqStatus_toolStripSplitButton.Size = new System.Drawing.Size(21, 18);
            this.DaqStatus_toolStripSplitButton.Text = "Connected";
            this.DaqStatus_toolStripSplitButton.ToolTipText = "Scanner Connected";
            // 
            // toolStripStatusLabel__
            // 
            this.toolStripStatusLabel__.Name = "toolStripStatusLabel__";
            this.toolStripStatusLabel__.Size = new System.Drawing.Size(10, 15);
            this.toolStripStatusLabel__.Text = " ";
            // 
            // Main_toolStrip
            // 
            this.Main_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewProject_toolStripButton,
            this.OpenProject_toolStripButton,
            this.SaveProject_toolStripButton,
            this.SaveWithFF_toolStripButton,
            this.toolStripSeparator1,
            this.RunScan_toolStripButton,
            this.RunContinously_toolStripButton,
            this.Stop_toolStripButton,
            this.toolStripSeparator2,
            this.AddFixedFrequencyScan_toolStripButton,
            this.AddSweepFrequencyScan_toolStripButton,
            this.AddS11Scan_toolStripButton,
            this.AggregateNode_toolStripButton,
            this.toolStripSeparator3,
            this.ReportGenerator_toolStripButton,
            this.toolStripSeparator8,
            this.Settings_toolStripButton,
            this.Preferences_toolStripButton,
            this.toolStripSeparator4,
            this.Unit_toolStripLabel,
            this.Unit_toolStripComboBox,
            this.toolStripSeparator5,
            this.Smoothing_toolStripLabel,
            this.Smoothing_toolStripComboBox,
            this.NearField_toolStripButton,
            this.toolStripSeparator7,
            this.FarFieldTransformation_toolStripLabel,
            this.FarFieldTransformation_toolStripComboBox,
            this.FarFieldLinear_toolStripButton,
            this.FarFieldCircular_toolStripButton,
            this.toolStripSeparator6});
            this.Main_toolStrip.Location = new System.Drawing.Point(0, 24);
            this.Main_toolStrip.Name = "Main_toolStrip";
            this.Main_toolStrip.Size = new System.Drawing.Size(1640, 25);
            this.Main_toolStrip.TabIndex = 6;
            this.Main_toolStrip.Text = "toolStrip1";
            // 
            // NewProject_toolStripButton
            // 
            this.NewProject_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.NewProject_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("NewProject_toolStripButton.Image")));
            this.NewProject_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.NewProject_toolStripButton.Name = "NewProject_toolStripButton";
            this.NewProject_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.NewProject_toolStripButton.ToolTipText = "New Project";
            this.NewProject_toolStripButton.Click += new System.EventHandler(this.NewProject_ToolStripMenuItem_Click);
            // 
            // OpenProject_toolStripButton
            // 
            this.OpenProject_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.OpenProject_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("OpenProject_toolStripButton.Image")));
            this.OpenProject_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.OpenProject_toolStripButton.Name = "OpenProject_toolStripButton";
            this.OpenProject_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.OpenProject_toolStripButton.ToolTipText = "Open Project";
            this.OpenProject_toolStripButton.Click += new System.EventHandler(this.OpenProject_ToolStripMenuItem_Click);
            // 
            // SaveProject_toolStripButton
            // 
            this.SaveProject_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveProject_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveProject_toolStripButton.Image")));
            this.SaveProject_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveProject_toolStripButton.Name = "SaveProject_toolStripButton";
            this.SaveProject_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.SaveProject_toolStripButton.ToolTipText = "Save Project";
            this.SaveProject_toolStripButton.Click += new System.EventHandler(this.SaveProject_ToolStripMenuItem_Click);
            // 
            // SaveWithFF_toolStripButton
            // 
            this.SaveWithFF_toolStripButton.CheckOnClick = true;
            this.SaveWithFF_toolStripButton.Enabled = false;
            this.SaveWithFF_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveWithFF_toolStripButton.Image")));
            this.SaveWithFF_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveWithFF_toolStripButton.Name = "SaveWithFF_toolStripButton";
            this.SaveWithFF_toolStripButton.Size = new System.Drawing.Size(66, 22);
            this.SaveWithFF_toolStripButton.Text = "FF Data";
            this.SaveWithFF_toolStripButton.ToolTipText = "When Saving, include FF Data";
            this.SaveWithFF_toolStripButton.Visible = false;
            this.SaveWithFF_toolStripButton.CheckStateChanged += new System.EventHandler(this.SaveWithFF_toolStripButton_CheckStateChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // RunScan_toolStripButton
            // 
            this.RunScan_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RunScan_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("RunScan_toolStripButton.Image")));
            this.RunScan_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RunScan_toolStripButton.Name = "RunScan_toolStripButton";
            this.RunScan_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.RunScan_toolStripButton.ToolTipText = "Run Scan";
            this.RunScan_toolStripButton.Click += new System.EventHandler(this.Run_ToolStripMenuItem_Click);
            // 
            // RunContinously_toolStripButton
            // 
            this.RunContinously_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RunContinously_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("RunContinously_toolStripButton.Image")));
            this.RunContinously_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RunContinously_toolStripButton.Name = "RunContinously_toolStripButton";
            this.RunContinously_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.RunContinously_toolStripButton.ToolTipText = "Run Continously";
            this.RunContinously_toolStripButton.Click += new System.EventHandler(this.RunContinuously_ToolStripMenuItem_Click);
            // 
            // Stop_toolStripButton
            // 
            this.Stop_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Stop_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Stop_toolStripButton.Image")));
            this.Stop_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Stop_toolStripButton.Name = "Stop_toolStripButton";
            this.Stop_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.Stop_toolStripButton.ToolTipText = "Stop";
            this.Stop_toolStripButton.Click += new System.EventHandler(this.Stop_ToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // AddFixedFrequencyScan_toolStripButton
            // 
            this.AddFixedFrequencyScan_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddFixedFrequencyScan_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("AddFixedFrequencyScan_toolStripButton.Image")));
            this.AddFixedFrequencyScan_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddFixedFrequencyScan_toolStripButton.Name = "AddFixedFrequencyScan_toolStripButton";
            this.AddFixedFrequencyScan_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.AddFixedFrequencyScan_toolStripButton.ToolTipText = "Add Fixed Frequency Scan";
            this.AddFixedFrequencyScan_toolStripButton.Click += new System.EventHandler(this.AddFixedFrequencyScan_ToolStripMenuItem_Click);
            // 
            // AddSweepFrequencyScan_toolStripButton
            // 
            this.AddSweepFrequencyScan_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddSweepFrequencyScan_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("AddSweepFrequencyScan_toolStripButton.Image")));
            this.AddSweepFrequencyScan_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddSweepFrequencyScan_toolStripButton.Name = "AddSweepFrequencyScan_toolStripButton";
            this.AddSweepFrequencyScan_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.AddSweepFrequencyScan_toolStripButton.ToolTipText = "Add Sweep Frequency Scan";
            this.AddSweepFrequencyScan_toolStripButton.Click += new System.EventHandler(this.AddSweepFrequencyScan_toolStripButton_Click);
            // 
            // AddS11Scan_toolStripButton
            // 
            this.AddS11Scan_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddS11Scan_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("AddS11Scan_toolStripButton.Image")));
            this.AddS11Scan_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddS11Scan_toolStripButton.Name = "AddS11Scan_toolStripButton";
            this.AddS11Scan_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.AddS11Scan_toolStripButton.ToolTipText = "Add S11 Scan";
            this.AddS11Scan_toolStripButton.Click += new System.EventHandler(this.AddS11Scan_toolStripButton_Click);
            // 
            // AggregateNode_toolStripButton
            // 
            this.AggregateNode_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AggregateNode_toolStripButton.Image = global::RFViewer.Properties.Resources.Aggregate;
            this.AggregateNode_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AggregateNode_toolStripButton.Name = "AggregateNode_toolStripButton";
            this.AggregateNode_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.AggregateNode_toolStripButton.ToolTipText = "Aggregate Node";
            this.AggregateNode_toolStripButton.Click += new System.EventHandler(this.AggregateNode_ToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // ReportGenerator_toolStripButton
            // 
            this.ReportGenerator_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ReportGenerator_toolStripButton.Image = global::RFViewer.Properties.Resources.CSReport_16x;
            this.ReportGenerator_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ReportGenerator_toolStripButton.Name = "ReportGenerator_toolStripButton";
            this.ReportGenerator_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.ReportGenerator_toolStripButton.ToolTipText = "Report Generator...";
            this.ReportGenerator_toolStripButton.Click += new System.EventHandler(this.ReportGenerator_toolStripButton_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // Settings_toolStripButton
            // 
            this.Settings_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Settings_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Settings_toolStripButton.Image")));
            this.Settings_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Settings_toolStripButton.Name = "Settings_toolStripButton";
            this.Settings_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.Settings_toolStripButton.ToolTipText = "Settings";
            this.Settings_toolStripButton.Click += new System.EventHandler(this.ScanSettings_ToolStripMenuItem_Click);
            // 
            // Preferences_toolStripButton
            // 
            this.Preferences_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Preferences_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("Preferences_toolStripButton.Image")));
            this.Preferences_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Preferences_toolStripButton.Name = "Preferences_toolStripButton";
            this.Preferences_toolStripButton.Size = new System.Drawing.Size(23, 22);
            this.Preferences_toolStripButton.ToolTipText = "Preferences";
            this.Preferences_toolStripButton.Click += new System.EventHandler(this.Preferences_ToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // Unit_toolStripLabel
            // 
            this.Unit_toolStripLabel.Name = "Unit_toolStripLabel";
            this.Unit_toolStripLabel.Size = new System.Drawing.Size(32, 22);
            this.Unit_toolStripLabel.Text = "Unit:";
            // 
            // Unit_toolStripComboBox
            // 
            this.Unit_toolStripComboBox.AutoSize = false;
            this.Unit_toolStripComboBox.Items.AddRange(new object[] {
            "A/m",
            "dBuA/m"});
            this.Unit_toolStripComboBox.Name = "Unit_toolStripComboBox";
            this.Unit_toolStripComboBox.Size = new System.Drawing.Size(76, 23);
            this.Unit_toolStripComboBox.ToolTipText = "Set Display Units";
            this.Unit_toolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.Unit_toolStripComboBox_SelectedIndexChanged);
            this.Unit_toolStripComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CancelKeyPress);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // Smoothing_toolStripLabel
            // 
            this.Smoothing_toolStripLabel.Name = "Smoothing_toolStripLabel";
            this.Smoothing_toolStripLabel.Size = new System.Drawing.Size(69, 22);
            this.Smoothing_toolStripLabel.Text = "Smoothing:";
            // 
            // Smoothing_toolStripComboBox
            // 
            this.Smoothing_toolStripComboBox.Items.AddRange(new object[] {
            "OFF",
            "ON"});
            this.Smoothing_toolStripComboBox.Name = "Smoothing_toolStripComboBox";
            this.Smoothing_toolStripComboBox.Size = new System.Drawing.Size(75, 25);
            this.Smoothing_toolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.Smoothing_toolStripComboBox_SelectedIndexChanged);
            this.Smoothing_toolStripComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CancelKeyPress);
            // 
            // NearField_toolStripButton
            // 
            this.NearField_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.NearField_toolStripButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.NearField_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("NearField_toolStripButton.Image")));
            this.NearField_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.NearField_toolStripButton.Name = "NearField_toolStripButton";
            this.NearField_toolStripButton.Size = new System.Drawing.Size(66, 22);
            this.NearField_toolStripButton.Tag = "";
            this.NearField_toolStripButton.Text = "Near-Field";
            this.NearField_toolStripButton.Click += new System.EventHandler(this.NearField_toolStripButton_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // FarFieldTransformation_toolStripLabel
            // 
            this.FarFieldTransformation_toolStripLabel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.FarFieldTransformation_toolStripLabel.Name = "FarFieldTransformation_toolStripLabel";
            this.FarFieldTransformation_toolStripLabel.Size = new System.Drawing.Size(139, 22);
            this.FarFieldTransformation_toolStripLabel.Text = "Far-Field Transformation:";
            // 
            // FarFieldTransformation_toolStripComboBox
            // 
            this.FarFieldTransformation_toolStripComboBox.Items.AddRange(new object[] {
            "PW",
            "SRM"});
            this.FarFieldTransformation_toolStripComboBox.Name = "FarFieldTransformation_toolStripComboBox";
            this.FarFieldTransformation_toolStripComboBox.Size = new System.Drawing.Size(75, 25);
            this.FarFieldTransformation_toolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.FarFieldTransformation_toolStripComboBox_SelectedIndexChanged);
            this.FarFieldTransformation_toolStripComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CancelKeyPress);
            // 
            // FarFieldLinear_toolStripButton
            // 
            this.FarFieldLinear_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.FarFieldLinear_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("FarFieldLinear_toolStripButton.Image")));
            this.FarFieldLinear_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.FarFieldLinear_toolStripButton.Name = "FarFieldLinear_toolStripButton";
            this.FarFieldLinear_toolStripButton.Size = new System.Drawing.Size(94, 22);
            this.FarFieldLinear_toolStripButton.Tag = "";
            this.FarFieldLinear_toolStripButton.Text = "Far-Field-Linear";
            this.FarFieldLinear_toolStripButton.Click += new System.EventHandler(this.FarFieldLinear_toolStripButton_Click);
            // 
            // FarFieldCircular_toolStripButton
            // 
            this.FarFieldCircular_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.FarFieldCircular_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("FarFieldCircular_toolStripButton.Image")));
            this.FarFieldCircular_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.FarFieldCircular_toolStripButton.Name = "FarFieldCircular_toolStripButton";
            this.FarFieldCircular_toolStripButton.Size = new System.Drawing.Size(103, 22);
            this.FarFieldCircular_toolStripButton.Tag = "";
            this.FarFieldCircular_toolStripButton.Text = "Far-Field-Circular";
            this.FarFieldCircular_toolStripButton.Click += new System.EventHandler(this.FarFieldCircular_toolStripButton_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // MainForm_imageList
            // 
            this.MainForm_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("MainForm_imageList.ImageStream")));
            this.MainForm_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.MainForm_imageList.Images.SetKeyName(0, "CheckBoxFieldChecked_16x.png");
            this.MainForm_imageList.Images.SetKeyName(1, "CheckBoxFieldolumnChecked_16x.png");
            // 
            // Windows_tabControl
            // 
            this.Windows_tabControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.Windows_tabControl.Location = new System.Drawing.Point(0, 49);
            this.Windows_tabControl.Name = "Windows_tabControl";
            this.Windows_tabControl.SelectedIndex = 0;
            this.Windows_tabControl.Size = new System.Drawing.Size(1640, 24);
            this.Windows_tabControl.TabIndex = 8;
            this.Windows_tabControl.SelectedIndexChanged += new System.EventHandler(this.Windows_tabControl_SelectedIndexChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1640, 648);
            this.Controls.Add(this.Windows_tabControl);
            this.Controls.Add(this.Main_toolStrip);
            this.Controls.Add(this.Main_statusStrip);
            this.Controls.Add(this.Main_menuStrip);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.Main_menuStrip;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "MainForm";
            this.Text = "RFViewer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MdiChildActivate += new System.EventHandler(this.MainForm_MdiChildActivate);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.Main_menuStrip.ResumeLayout(false);
            this.Main_menuStrip.PerformLayout();
            this.Main_statusStrip.ResumeLayout(false);
            this.Main_statusStrip.PerformLayout();
            this.Main_toolStrip.ResumeLayout(false);
            this.Main_toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip Main_menuStrip;
        private System.Windows.Forms.ToolStripMenuItem File_toolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem NewProject_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Project_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AddFixedFrequencyScan_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem View_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OpenProject_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Scan_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Run_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Settings_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Help_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem CloseProject_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SaveProject_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SaveProjectAs_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SaveAll_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem Exit_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem LogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem RunContinuously_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Preferences_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem About_ToolStripMenuItem;
        private System.Windows.Forms.StatusStrip Main_statusStrip;
        private System.Windows.Forms.ToolStripMenuItem windowsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Stop_ToolStripMenuItem;
        private System.Windows.Forms.ToolStrip Main_toolStrip;
        private System.Windows.Forms.ToolStripButton NewProject_toolStripButton;
        private System.Windows.Forms.ToolStripButton OpenProject_toolStripButton;
        private System.Windows.Forms.ToolStripButton SaveProject_toolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton RunScan_toolStripButton;
        private System.Windows.Forms.ToolStripButton RunContinously_toolStripButton;
        private System.Windows.Forms.ToolStripButton Stop_toolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton AddFixedFrequencyScan_toolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton Settings_toolStripButton;
        private System.Windows.Forms.ToolStripButton Preferences_toolStripButton;
        private System.Windows.Forms.ToolStripButton AddSweepFrequencyScan_toolStripButton;
        private System.Windows.Forms.ToolStripButton AddS11Scan_toolStripButton;
        private System.Windows.Forms.ToolStripMenuItem AddSweepFrequencyScan_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AddS11Scan_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel NumberOfScans_toolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel Status_toolStripStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripSplitButton RefereshInstruments_toolStripSplitButton;
        private System.Windows.Forms.ToolStripSplitButton DaqStatus_toolStripSplitButton;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel__;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripComboBox Unit_toolStripComboBox;
        private System.Windows.Forms.ToolStripLabel Unit_toolStripLabel;
        private System.Windows.Forms.ToolStripButton NearField_toolStripButton;
        private System.Windows.Forms.ToolStripButton FarFieldLinear_toolStripButton;
        private System.Windows.Forms.ToolStripButton FarFieldCircular_toolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton SaveWithFF_toolStripButton;
        private System.Windows.Forms.ImageList MainForm_imageList;
        private System.Windows.Forms.ToolStripButton ReportGenerator_toolStripButton;
        private System.Windows.Forms.ToolStripButton AggregateNode_toolStripButton;
        private System.Windows.Forms.ToolStripComboBox FarFieldTransformation_toolStripComboBox;
        private System.Windows.Forms.ToolStripLabel FarFieldTransformation_toolStripLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem Paste_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AddWithCopiedSettings_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem ProjectExport_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ProjectExportToExcel_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ProjectExportToCSV_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ReportGenerator_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ScanSettings_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem ScanCopy_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ScanExportTo_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ScanExporttoExcel_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ScanExporttoCSV_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem ScanDelete_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.TabControl Windows_tabControl;
        private System.Windows.Forms.ToolStripMenuItem AggregateNode_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ScanPaste_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripLabel Smoothing_toolStripLabel;
        private System.Windows.Forms.ToolStripComboBox Smoothing_toolStripComboBox;
        private System.Windows.Forms.ToolStripMenuItem OpenRecent_ToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel ProgressBar_toolStripStatusLabel;
    }
}

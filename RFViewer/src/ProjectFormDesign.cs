/*
 * Declares the form's controls and builds them in InitializeComponent: a left panel stacking the
 * project tree, results list and a three-tab chart area between splitters, then a splitter and a
 * fill panel that hosts the scan views. The tree and list context menus, the tree's select and
 * label-edit events, the list's selection and the form's lifecycle events are wired to handlers in
 * ProjectForm.cs. All ten column visibility items share one CheckedChanged handler. Dispose
 * releases the components container.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Shared;
using SharedControls.Controls;
using SharedControls.Forms;
using RFViewer.Forms;
using Shared.Utils;

namespace RFViewer
{
    public partial class ProjectForm : Form
    {
        /// <summary>
        /// Container for the context menus and the image list; Dispose releases it and with it
        /// those components.
        /// </summary>
        private IContainer components;
        private ContextMenuStrip TreeView_contextMenuStrip;
        private ToolStripMenuItem Settings_ToolStripMenuItem;
        private ToolStripMenuItem AddFixedFrequencyScan_ToolStripMenuItem;
        private Panel Project_panel;
        private Panel Chart_panel;
        private Splitter ListView_Chart_splitter;
        /// <summary>
        /// Results list in details view with full-row selection; its thirteen columns are
        /// rearranged at run time by ListViewColumnsByScan.
        /// </summary>
        private ListView ScansResults_listView;
        private Splitter TreeView_ListView_splitter;
        private TreeView Project_treeView;
        private Splitter ProjectView_Result_splitter;
        /// <summary>
        /// Fill panel that hosts each scan's view as a child form; its Resize event refits those
        /// views.
        /// </summary>
        private Panel ProjectFormClient_panel;
        /// <summary>
        /// The column headers carry string Tags here; the constructor replaces them with boxed
        /// widths shared with the visibility menu items.
        /// </summary>
        private ColumnHeader ID_columnHeader;
        private ColumnHeader Date_columnHeader;
        private ColumnHeader Description_columnHeader;
        private ToolStripMenuItem AddSweepFrequencyScan_ToolStripMenuItem;
        private ToolStripMenuItem AddS11Scan_ToolStripMenuItem;
        /// <summary>
        /// Images 0 to 5 are the ones ImageIndex returns: the stop image, project, sweep, fixed,
        /// S11 and aggregate.
        /// </summary>
        private ImageList ProjectTreeView_imageList;
        private ColumnHeader PRAD_columnHeader;
        private ColumnHeader EIRP_columnHeader;
        private ColumnHeader Frequency_columnHeader;
        private TabControl ResultsCharts_tabControl;
        private TabPage RadiatedPower_tabPage;
        private ChartView RadiatedPower_chartView;
        private TabPage Gain_tabPage;
        private TabPage Efficiency_tabPage;
        private ChartView Gain_chartView;
        private ChartView Efficiency_chartView;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem RunOnce_ToolStripMenuItem;
        private ToolStripMenuItem RunContinously_ToolStripMenuItem;
        private ToolStripMenuItem Stop_ToolStripMenuItem;
        private ToolStripMenuItem Copy_ToolStripMenuItem;
        private ToolStripMenuItem Paste_ToolStripMenuItem;
        private ToolStripMenuItem AddWithCopiedSettings_ToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem Export_ToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem Delete_ToolStripMenuItem;
        private ToolStripMenuItem ReportGenerator_ToolStripMenuItem;
        /// <summary>
        /// Its item list here is only the starting content; the Opening handler replaces it
        /// whenever the menu opens.
        /// </summary>
        private ContextMenuStrip ListView_contextMenuStrip;
        private ToolStripMenuItem IndexHeader_ToolStripMenuItem;
        private ToolStripMenuItem FrequencyHeader_ToolStripMenuItem;
        private ToolStripMenuItem S11AmplitudeHeader_ToolStripMenuItem;
        private ToolStripMenuItem S11PhaseHeader_ToolStripMenuItem;
        private ToolStripMenuItem AntennaEfficiencyHeader_ToolStripMenuItem;
        private ToolStripMenuItem RadiationEfficiencyHeader_ToolStripMenuItem;
        private ToolStripMenuItem GainHeader_ToolStripMenuItem;
        private ToolStripMenuItem RealizedGainHeader_ToolStripMenuItem;
        private ToolStripMenuItem TRPHeader_ToolStripMenuItem;
        private ToolStripMenuItem EIRPHeader_ToolStripMenuItem;
        private ToolStripSeparator Seperator1_toolStripMenuItem;
        private ToolStripMenuItem DeleteDataListView_ToolStripMenuItem;
        private ToolStripMenuItem AddNoteListView_ToolStripMenuItem;
        private ToolStripSeparator Seperator2_toolStripMenuItem;
        private ToolStripMenuItem ExportDataListView_ToolStripMenuItem;
        private ToolStripSeparator Seperator3_toolStripMenuItem;
        private ToolStripMenuItem MarkAsGoldenSample_ToolStripMenuItem;
        private ToolStripMenuItem AggregateNode_ToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem ComparisonMode_ToolStripMenuItem;
        private ColumnHeader S11Amplitude_columnHeader;
        private ColumnHeader S11Phase_columnHeader;
        private ColumnHeader AntennaEfficiency_columnHeader;
        private ColumnHeader RadiationEfficiency_columnHeader;
        private ColumnHeader Gain_columnHeader;
        private ColumnHeader RealizedGain_columnHeader;
        private ToolStripMenuItem TreeViewExportToExcel_ToolStripMenuItem;
        private ToolStripMenuItem TreeViewExportToCSV_ToolStripMenuItem;
        private ToolStripMenuItem ListViewExportToExcel_lToolStripMenuItem;
        private ToolStripMenuItem ListViewExporttoCSV_ToolStripMenuItem;
        private ColumnHeader Note_columnHeader;

        /// <summary>
        /// Disposes the container's components when called from Dispose, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires every control; the constructor calls it first, before setting columns
        /// and titles.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectForm));
            this.TreeView_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.AddFixedFrequencyScan_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddSweepFrequencyScan_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddS11Scan_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AggregateNode_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.Settings_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RunOnce_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RunContinously_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Stop_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.Copy_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Paste_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddWithCopiedSettings_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.Export_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TreeViewExportToExcel_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TreeViewExportToCSV_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReportGenerator_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.Delete_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Project_panel = new System.Windows.Forms.Panel();
            this.Chart_panel = new System.Windows.Forms.Panel();
            this.ResultsCharts_tabControl = new System.Windows.Forms.TabControl();
            this.RadiatedPower_tabPage = new System.Windows.Forms.TabPage();
            this.RadiatedPower_chartView = new SharedControls.Controls.ChartView();
            this.Gain_tabPage = new System.Windows.Forms.TabPage();
            this.Gain_chartView = new SharedControls.Controls.ChartView();
            this.Efficiency_tabPage = new System.Windows.Forms.TabPage();
            this.Efficiency_chartView = new SharedControls.Controls.ChartView();
            this.ListView_Chart_splitter = new System.Windows.Forms.Splitter();
            this.ScansResults_listView = new System.Windows.Forms.ListView();
            this.ID_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.Frequency_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.S11Amplitude_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.S11Phase_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.AntennaEfficiency_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.RadiationEfficiency_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.Gain_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.RealizedGain_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.PRAD_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.EIRP_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.Date_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.Description_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.Note_columnHeader = new System.Windows.Forms.ColumnHeader();
            this.ListView_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.IndexHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FrequencyHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TRPHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EIRPHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.S11AmplitudeHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.S11PhaseHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AntennaEfficiencyHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RadiationEfficiencyHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GainHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RealizedGainHeader_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Seperator1_toolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.DeleteDataListView_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddNoteListView_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Seperator2_toolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.ExportDataListView_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ListViewExportToExcel_lToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ListViewExporttoCSV_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Seperator3_toolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.MarkAsGoldenSample_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.ComparisonMode_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TreeView_ListView_splitter = new System.Windows.Forms.Splitter();
            this.Project_treeView = new System.Windows.Forms.TreeView();
            this.ProjectTreeView_imageList = new System.Windows.Forms.ImageList(this.components);
            this.ProjectView_Result_splitter = new System.Windows.Forms.Splitter();
            this.ProjectFormClient_panel = new System.Windows.Forms.Panel();
            this.TreeView_contextMenuStrip.SuspendLayout();
            this.Project_panel.SuspendLayout();
            this.Chart_panel.SuspendLayout();
            this.ResultsCharts_tabControl.SuspendLayout();
            this.RadiatedPower_tabPage.SuspendLayout();
            this.Gain_tabPage.SuspendLayout();
            this.Efficiency_tabPage.SuspendLayout();
            this.ListView_contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // TreeView_contextMenuStrip
            // 
            this.TreeView_contextMenuStrip.ImageScalingSize = new System.Drawing.Size(40, 40);
            this.TreeView_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddFixedFrequencyScan_ToolStripMenuItem,
            this.AddSweepFrequencyScan_ToolStripMenuItem,
            this.AddS11Scan_ToolStripMenuItem,
            this.AggregateNode_ToolStripMenuItem,
            this.toolStripMenuItem1,
            this.Settings_ToolStripMenuItem,
            this.RunOnce_ToolStripMenuItem,
            this.RunContinously_ToolStripMenuItem,
            this.Stop_ToolStripMenuItem,
            this.toolStripMenuItem2,
            this.Copy_ToolStripMenuItem,
            this.Paste_ToolStripMenuItem,
            this.AddWithCopiedSettings_ToolStripMenuItem,
            this.toolStripMenuItem3,
            this.Export_ToolStripMenuItem,
            this.ReportGenerator_ToolStripMenuItem,
            this.toolStripMenuItem4,
            this.Delete_ToolStripMenuItem});
            this.TreeView_contextMenuStrip.Name = "TreeView_contextMenuStrip";
            this.TreeView_contextMenuStrip.Size = new System.Drawing.Size(220, 336);
            this.TreeView_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.TreeView_contextMenuStrip_Opening);
            // 
            // AddFixedFrequencyScan_ToolStripMenuItem
            // 
            this.AddFixedFrequencyScan_ToolStripMenuItem.Name = "AddFixedFrequencyScan_ToolStripMenuItem";
            this.AddFixedFrequencyScan_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AddFixedFrequencyScan_ToolStripMenuItem.Text = "Add Fixed Frequency Scan";
            this.AddFixedFrequencyScan_ToolStripMenuItem.Click += new System.EventHandler(this.AddFixedFrequencyScan_ToolStripMenuItem_Click);
            // 
            // AddSweepFrequencyScan_ToolStripMenuItem
            // 
            this.AddSweepFrequencyScan_ToolStripMenuItem.Name = "AddSweepFrequencyScan_ToolStripMenuItem";
            this.AddSweepFrequencyScan_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AddSweepFrequencyScan_ToolStripMenuItem.Text = "Add Sweep Frequency Scan";
            this.AddSweepFrequencyScan_ToolStripMenuItem.Click += new System.EventHandler(this.AddSweepFrequencyScan_ToolStripMenuItem_Click);
            // 
            // AddS11Scan_ToolStripMenuItem
            // 
            this.AddS11Scan_ToolStripMenuItem.Name = "AddS11Scan_ToolStripMenuItem";
            this.AddS11Scan_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AddS11Scan_ToolStripMenuItem.Text = "Add S11 Scan";
            this.AddS11Scan_ToolStripMenuItem.Click += new System.EventHandler(this.AddS11Scan_ToolStripMenuItem_Click);
            // 
            // AggregateNode_ToolStripMenuItem
            // 
            this.AggregateNode_ToolStripMenuItem.Name = "AggregateNode_ToolStripMenuItem";
            this.AggregateNode_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.AggregateNode_ToolStripMenuItem.Text = "Aggregate Node";
            this.AggregateNode_ToolStripMenuItem.Click += new System.EventHandler(this.AggregateNode_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(216, 6);
            // 
            // Settings_ToolStripMenuItem
            // 
            this.Settings_ToolStripMenuItem.Name = "Settings_ToolStripMenuItem";
            this.Settings_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.Settings_ToolStripMenuItem.Text = "Settings";
            this.Settings_ToolStripMenuItem.Click += new System.EventHandler(this.SettingsToolStripMenuItem_Click);
            // 
            // RunOnce_ToolStripMenuItem
            // 
            this.RunOnce_ToolStripMenuItem.Name = "RunOnce_ToolStripMenuItem";
            this.RunOnce_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.RunOnce_ToolStripMenuItem.Text = "Run Once";
            this.RunOnce_ToolStripMenuItem.Click += new System.EventHandler(this.RunOnce_ToolStripMenuItem_Click);
            // 
            // RunContinously_ToolStripMenuItem
            // 
            this.RunContinously_ToolStripMenuItem.Name = "RunContinously_ToolStripMenuItem";
            this.RunContinously_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.RunContinously_ToolStripMenuItem.Text = "Run Continously...";
            this.RunContinously_ToolStripMenuItem.Click += new System.EventHandler(this.RunContinously_ToolStripMenuItem_Click);
            // 
            // Stop_ToolStripMenuItem
            // 
            this.Stop_ToolStripMenuItem.Name = "Stop_ToolStripMenuItem";
            this.Stop_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.Stop_ToolStripMenuItem.Text = "Stop";
            this.Stop_ToolStripMenuItem.Click += new System.EventHandler(this.Stop_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(216, 6);
            // 
            // Copy_ToolStripMenuItem
            // 
            this.Copy_ToolStripMenuItem.Name = "Copy_ToolStripMenuItem";
            this.Copy_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.Copy_ToolStripMenuItem.Text = "Copy";
            this.Copy_ToolStripMenuItem.Click += new System.EventHandler(this.Copy_ToolStripMenuItem_Click);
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
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(216, 6);
            // 
            // Export_ToolStripMenuItem
            // 
            this.Export_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TreeViewExportToExcel_ToolStripMenuItem,
            this.TreeViewExportToCSV_ToolStripMenuItem});
            this.Export_ToolStripMenuItem.Name = "Export_ToolStripMenuItem";
            this.Export_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.Export_ToolStripMenuItem.Text = "Export to";
            // 
            // TreeViewExportToExcel_ToolStripMenuItem
            // 
            this.TreeViewExportToExcel_ToolStripMenuItem.Name = "TreeViewExportToExcel_ToolStripMenuItem";
            this.TreeViewExportToExcel_ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.TreeViewExportToExcel_ToolStripMenuItem.Text = "Excel";
            this.TreeViewExportToExcel_ToolStripMenuItem.Click += new System.EventHandler(this.TreeViewExportToExcel_ToolStripMenuItem_Click);
            // 
            // TreeViewExportToCSV_ToolStripMenuItem
            // 
            this.TreeViewExportToCSV_ToolStripMenuItem.Name = "TreeViewExportToCSV_ToolStripMenuItem";
            this.TreeViewExportToCSV_ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.TreeViewExportToCSV_ToolStripMenuItem.Text = "CSV";
            this.TreeViewExportToCSV_ToolStripMenuItem.Click += new System.EventHandler(this.TreeViewExportToCSV_ToolStripMenuItem_Click);
            // 
            // ReportGenerator_ToolStripMenuItem
            // 
            this.ReportGenerator_ToolStripMenuItem.Name = "ReportGenerator_ToolStripMenuItem";
            this.ReportGenerator_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.ReportGenerator_ToolStripMenuItem.Text = "Report Generator...";
            this.ReportGenerator_ToolStripMenuItem.Click += new System.EventHandler(this.ReportGenerator_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(216, 6);
            // 
            // Delete_ToolStripMenuItem
            // 
            this.Delete_ToolStripMenuItem.Name = "Delete_ToolStripMenuItem";
            this.Delete_ToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.Delete_ToolStripMenuItem.Text = "Delete";
            this.Delete_ToolStripMenuItem.Click += new System.EventHandler(this.Delete_ToolStripMenuItem_Click);
            // 
            // Project_panel
            // 
            this.Project_panel.Controls.Add(this.Chart_panel);
            this.Project_panel.Controls.Add(this.ListView_Chart_splitter);
            this.Project_panel.Controls.Add(this.ScansResults_listView);
            this.Project_panel.Controls.Add(this.TreeView_ListView_splitter);
            this.Project_panel.Controls.Add(this.Project_treeView);
            this.Project_panel.Dock = System.Windows.Forms.DockStyle.Left;
            this.Project_panel.Location = new System.Drawing.Point(0, 0);
            this.Project_panel.Name = "Project_panel";
            this.Project_panel.Size = new System.Drawing.Size(366, 844);
            this.Project_panel.TabIndex = 3;
            // 
            // Chart_panel
            // 
            this.Chart_panel.Controls.Add(this.ResultsCharts_tabControl);
            this.Chart_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Chart_panel.Location = new System.Drawing.Point(0, 649);
            this.Chart_panel.Name = "Chart_panel";
            this.Chart_panel.Size = new System.Drawing.Size(366, 195);
            this.Chart_panel.TabIndex = 5;
            // 
            // ResultsCharts_tabControl
            // 
            this.ResultsCharts_tabControl.Controls.Add(this.RadiatedPower_tabPage);
            this.ResultsCharts_tabControl.Controls.Add(this.Gain_tabPage);
            this.ResultsCharts_tabControl.Controls.Add(this.Efficiency_tabPage);
            this.ResultsCharts_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResultsCharts_tabControl.Location = new System.Drawing.Point(0, 0);
            this.ResultsCharts_tabControl.Name = "ResultsCharts_tabControl";
            this.ResultsCharts_tabControl.SelectedIndex = 0;
            this.ResultsCharts_tabControl.Size = new System.Drawing.Size(366, 195);
            this.ResultsCharts_tabControl.TabIndex = 1;
            // 
            // RadiatedPower_tabPage
            // 
            this.RadiatedPower_tabPage.Controls.Add(this.RadiatedPower_chartView);
            this.RadiatedPower_tabPage.Location = new System.Drawing.Point(4, 22);
            this.RadiatedPower_tabPage.Name = "RadiatedPower_tabPage";
            this.RadiatedPower_tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.RadiatedPower_tabPage.Size = new System.Drawing.Size(358, 169);
            this.RadiatedPower_tabPage.TabIndex = 0;
            this.RadiatedPower_tabPage.Text = "Radiated Power";
            this.RadiatedPower_tabPage.UseVisualStyleBackColor = true;
            // 
            // RadiatedPower_chartView
            // 
            this.RadiatedPower_chartView.AutoSize = true;
            this.RadiatedPower_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RadiatedPower_chartView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.RadiatedPower_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(70)))), ((int)(((byte)(120)))));
            this.RadiatedPower_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.RadiatedPower_chartView.Caption = "Radiated Power";
            this.RadiatedPower_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.RadiatedPower_chartView.ChartFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.RadiatedPower_chartView.ChartLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(170)))));
            this.RadiatedPower_chartView.ChartLineWidth = 0.1F;
            this.RadiatedPower_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
            this.RadiatedPower_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RadiatedPower_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RadiatedPower_chartView.Location = new System.Drawing.Point(3, 3);
            this.RadiatedPower_chartView.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.RadiatedPower_chartView.Name = "RadiatedPower_chartView";
            this.RadiatedPower_chartView.Size = new System.Drawing.Size(352, 163);
            this.RadiatedPower_chartView.TabIndex = 1;
            this.RadiatedPower_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Line;
            this.RadiatedPower_chartView.XLabelText = "Frequency";
            this.RadiatedPower_chartView.XLabelUnits = "MHz";
            this.RadiatedPower_chartView.XMax = 5F;
            this.RadiatedPower_chartView.XMin = 0F;
            this.RadiatedPower_chartView.XTick = 1F;
            this.RadiatedPower_chartView.XTickFormat = "0.0";
            this.RadiatedPower_chartView.YLabelText = "";
            this.RadiatedPower_chartView.YLabelUnits = "dBm";
            this.RadiatedPower_chartView.YMax = 5F;
            this.RadiatedPower_chartView.YMin = 0F;
            this.RadiatedPower_chartView.YTick = 1F;
            this.RadiatedPower_chartView.YTickFormat = "0.00";
            // 
            // Gain_tabPage
            // 
            this.Gain_tabPage.Controls.Add(this.Gain_chartView);
            this.Gain_tabPage.Location = new System.Drawing.Point(4, 22);
            this.Gain_tabPage.Name = "Gain_tabPage";
            this.Gain_tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Gain_tabPage.Size = new System.Drawing.Size(358, 169);
            this.Gain_tabPage.TabIndex = 1;
            this.Gain_tabPage.Text = "Gain";
            this.Gain_tabPage.UseVisualStyleBackColor = true;
            // 
            // Gain_chartView
            // 
            this.Gain_chartView.AutoSize = true;
            this.Gain_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Gain_chartView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.Gain_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(70)))), ((int)(((byte)(120)))));
            this.Gain_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.Gain_chartView.Caption = "Gain";
            this.Gain_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.Gain_chartView.ChartFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.Gain_chartView.ChartLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(170)))));
            this.Gain_chartView.ChartLineWidth = 0.1F;
            this.Gain_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
            this.Gain_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Gain_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Gain_chartView.Location = new System.Drawing.Point(3, 3);
            this.Gain_chartView.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.Gain_chartView.Name = "Gain_chartView";
            this.Gain_chartView.Size = new System.Drawing.Size(352, 163);
            this.Gain_chartView.TabIndex = 2;
            this.Gain_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Line;
            this.Gain_chartView.XLabelText = "Frequency";
            this.Gain_chartView.XLabelUnits = "MHz";
            this.Gain_chartView.XMax = 5F;
            this.Gain_chartView.XMin = 0F;
            this.Gain_chartView.XTick = 1F;
            this.Gain_chartView.XTickFormat = "0.0";
            this.Gain_chartView.YLabelText = "";
            this.Gain_chartView.YLabelUnits = "dBi";
            this.Gain_chartView.YMax = 5F;
            this.Gain_chartView.YMin = 0F;
            this.Gain_chartView.YTick = 1F;
            this.Gain_chartView.YTickFormat = "0.00";
            // 
            // Efficiency_tabPage
            // 
            this.Efficiency_tabPage.Controls.Add(this.Efficiency_chartView);
            this.Efficiency_tabPage.Location = new System.Drawing.Point(4, 22);
            this.Efficiency_tabPage.Name = "Efficiency_tabPage";
            this.Efficiency_tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Efficiency_tabPage.Size = new System.Drawing.Size(358, 169);
            this.Efficiency_tabPage.TabIndex = 2;
            this.Efficiency_tabPage.Text = "Efficiency";
            this.Efficiency_tabPage.UseVisualStyleBackColor = true;
            // 
            // Efficiency_chartView
            // 
            this.Efficiency_chartView.AutoSize = true;
            this.Efficiency_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Efficiency_chartView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.Efficiency_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(70)))), ((int)(((byte)(120)))));
            this.Efficiency_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.Efficiency_chartView.Caption = "Efficiency";
            this.Efficiency_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
            this.Efficiency_chartView.ChartFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.Efficiency_chartView.ChartLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(120)))), ((int)(((byte)(170)))));
            this.Efficiency_chartView.ChartLineWidth = 0.1F;
            this.Efficiency_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
            this.Efficiency_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Efficiency_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Efficiency_chartView.Location = new System.Drawing.Point(3, 3);
            this.Efficiency_chartView.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.Efficiency_chartView.Name = "Efficiency_chartView";
            this.Efficiency_chartView.Size = new System.Drawing.Size(352, 163);
            this.Efficiency_chartView.TabIndex = 2;
            this.Efficiency_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Line;
            this.Efficiency_chartView.XLabelText = "Frequency";
            this.Efficiency_chartView.XLabelUnits = "MHz";
            this.Efficiency_chartView.XMax = 5F;
            this.Efficiency_chartView.XMin = 0F;
            this.Efficiency_chartView.XTick = 1F;
            this.Efficiency_chartView.XTickFormat = "0.0";
            this.Efficiency_chartView.YLabelText = "";
            this.Efficiency_chartView.YLabelUnits = "%";
            this.Efficiency_chartView.YMax = 5F;
            this.Efficiency_chartView.YMin = 0F;
            this.Efficiency_chartView.YTick = 1F;
            this.Efficiency_chartView.YTickFormat = "0.00";
            // 
            // ListView_Chart_splitter
            // 
            this.ListView_Chart_splitter.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ListView_Chart_splitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.ListView_Chart_splitter.Location = new System.Drawing.Point(0, 647);
            this.ListView_Chart_splitter.Name = "ListView_Chart_splitter";
            this.ListView_Chart_splitter.Size = new System.Drawing.Size(366, 2);
            this.ListView_Chart_splitter.TabIndex = 4;
            this.ListView_Chart_splitter.TabStop = false;
            // 
            // ScansResults_listView
            // 
            this.ScansResults_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID_columnHeader,
            this.Frequency_columnHeader,
            this.S11Amplitude_columnHeader,
            this.S11Phase_columnHeader,
            this.AntennaEfficiency_columnHeader,
            this.RadiationEfficiency_columnHeader,
            this.Gain_columnHeader,
            this.RealizedGain_columnHeader,
            this.PRAD_columnHeader,
            this.EIRP_columnHeader,
            this.Date_columnHeader,
            this.Description_columnHeader,
            this.Note_columnHeader});
            this.ScansResults_listView.ContextMenuStrip = this.ListView_contextMenuStrip;
            this.ScansResults_listView.Dock = System.Windows.Forms.DockStyle.Top;
            this.ScansResults_listView.FullRowSelect = true;
            this.ScansResults_listView.GridLines = true;
            this.ScansResults_listView.HideSelection = false;
            this.ScansResults_listView.Location = new System.Drawing.Point(0, 415);
            this.ScansResults_listView.Name = "ScansResults_listView";
            this.ScansResults_listView.Size = new System.Drawing.Size(366, 232);
            this.ScansResults_listView.TabIndex = 3;
            this.ScansResults_listView.UseCompatibleStateImageBehavior = false;
            this.ScansResults_listView.View = System.Windows.Forms.View.Details;
            this.ScansResults_listView.SelectedIndexChanged += new System.EventHandler(this.ScansResults_listView_SelectedIndexChanged);
            this.ScansResults_listView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ScansResults_listView_MouseDoubleClick);
            // 
            // ID_columnHeader
            // 
            this.ID_columnHeader.Tag = "0";
            this.ID_columnHeader.Text = "ID";
            this.ID_columnHeader.Width = 30;
            // 
            // Frequency_columnHeader
            // 
            this.Frequency_columnHeader.Tag = "1";
            this.Frequency_columnHeader.Text = "Frequency (MHz) ";
            this.Frequency_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Frequency_columnHeader.Width = 100;
            // 
            // S11Amplitude_columnHeader
            // 
            this.S11Amplitude_columnHeader.Tag = "6";
            this.S11Amplitude_columnHeader.Text = "S11 Amplitude";
            this.S11Amplitude_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // S11Phase_columnHeader
            // 
            this.S11Phase_columnHeader.Tag = "7";
            this.S11Phase_columnHeader.Text = "S11 Phase";
            this.S11Phase_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.S11Phase_columnHeader.Width = 61;
            // 
            // AntennaEfficiency_columnHeader
            // 
            this.AntennaEfficiency_columnHeader.Tag = "8";
            this.AntennaEfficiency_columnHeader.Text = "Antenna Efficiency [%]";
            this.AntennaEfficiency_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.AntennaEfficiency_columnHeader.Width = 70;
            // 
            // RadiationEfficiency_columnHeader
            // 
            this.RadiationEfficiency_columnHeader.Tag = "9";
            this.RadiationEfficiency_columnHeader.Text = "Radiation Efficiency [%]";
            this.RadiationEfficiency_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.RadiationEfficiency_columnHeader.Width = 70;
            // 
            // Gain_columnHeader
            // 
            this.Gain_columnHeader.Tag = "10";
            this.Gain_columnHeader.Text = "Gain [dB]";
            this.Gain_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Gain_columnHeader.Width = 59;
            // 
            // RealizedGain_columnHeader
            // 
            this.RealizedGain_columnHeader.Tag = "11";
            this.RealizedGain_columnHeader.Text = "Realized Gain [dB]";
            this.RealizedGain_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // PRAD_columnHeader
            // 
            this.PRAD_columnHeader.Tag = "2";
            this.PRAD_columnHeader.Text = "PRAD (dBm)";
            this.PRAD_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.PRAD_columnHeader.Width = 94;
            // 
            // EIRP_columnHeader
            // 
            this.EIRP_columnHeader.Tag = "3";
            this.EIRP_columnHeader.Text = "EIRP (dBm)";
            this.EIRP_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.EIRP_columnHeader.Width = 95;
            // 
            // Date_columnHeader
            // 
            this.Date_columnHeader.Tag = "4";
            this.Date_columnHeader.Text = "Date";
            this.Date_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Date_columnHeader.Width = 110;
            // 
            // Description_columnHeader
            // 
            this.Description_columnHeader.Tag = "5";
            this.Description_columnHeader.Text = "Description";
            this.Description_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Description_columnHeader.Width = 300;
            // 
            // Note_columnHeader
            // 
            this.Note_columnHeader.Tag = "12";
            this.Note_columnHeader.Text = "Note";
            this.Note_columnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Note_columnHeader.Width = 405;
            // 
            // ListView_contextMenuStrip
            // 
            this.ListView_contextMenuStrip.ImageScalingSize = new System.Drawing.Size(40, 40);
            this.ListView_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.IndexHeader_ToolStripMenuItem,
            this.FrequencyHeader_ToolStripMenuItem,
            this.TRPHeader_ToolStripMenuItem,
            this.EIRPHeader_ToolStripMenuItem,
            this.S11AmplitudeHeader_ToolStripMenuItem,
            this.S11PhaseHeader_ToolStripMenuItem,
            this.AntennaEfficiencyHeader_ToolStripMenuItem,
            this.RadiationEfficiencyHeader_ToolStripMenuItem,
            this.GainHeader_ToolStripMenuItem,
            this.RealizedGainHeader_ToolStripMenuItem,
            this.Seperator1_toolStripMenuItem,
            this.DeleteDataListView_ToolStripMenuItem,
            this.AddNoteListView_ToolStripMenuItem,
            this.Seperator2_toolStripMenuItem,
            this.ExportDataListView_ToolStripMenuItem,
            this.Seperator3_toolStripMenuItem,
            this.MarkAsGoldenSample_ToolStripMenuItem,
            this.toolStripMenuItem5,
            this.ComparisonMode_ToolStripMenuItem});
            this.ListView_contextMenuStrip.Name = "ListView_contextMenuStrip";
            this.ListView_contextMenuStrip.Size = new System.Drawing.Size(199, 358);
            this.ListView_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ListView_contextMenuStrip_Opening);
            // 
            // IndexHeader_ToolStripMenuItem
            // 
            this.IndexHeader_ToolStripMenuItem.Checked = true;
            this.IndexHeader_ToolStripMenuItem.CheckOnClick = true;
            this.IndexHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.IndexHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.IndexHeader_ToolStripMenuItem.Name = "IndexHeader_ToolStripMenuItem";
            this.IndexHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.IndexHeader_ToolStripMenuItem.Tag = "0";
            this.IndexHeader_ToolStripMenuItem.Text = "Index";
            this.IndexHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // FrequencyHeader_ToolStripMenuItem
            // 
            this.FrequencyHeader_ToolStripMenuItem.Checked = true;
            this.FrequencyHeader_ToolStripMenuItem.CheckOnClick = true;
            this.FrequencyHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.FrequencyHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.FrequencyHeader_ToolStripMenuItem.Name = "FrequencyHeader_ToolStripMenuItem";
            this.FrequencyHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.FrequencyHeader_ToolStripMenuItem.Tag = "1";
            this.FrequencyHeader_ToolStripMenuItem.Text = "Frequency";
            this.FrequencyHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // TRPHeader_ToolStripMenuItem
            // 
            this.TRPHeader_ToolStripMenuItem.Checked = true;
            this.TRPHeader_ToolStripMenuItem.CheckOnClick = true;
            this.TRPHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TRPHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.TRPHeader_ToolStripMenuItem.Name = "TRPHeader_ToolStripMenuItem";
            this.TRPHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.TRPHeader_ToolStripMenuItem.Tag = "2";
            this.TRPHeader_ToolStripMenuItem.Text = "TRP";
            this.TRPHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // EIRPHeader_ToolStripMenuItem
            // 
            this.EIRPHeader_ToolStripMenuItem.Checked = true;
            this.EIRPHeader_ToolStripMenuItem.CheckOnClick = true;
            this.EIRPHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.EIRPHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.EIRPHeader_ToolStripMenuItem.Name = "EIRPHeader_ToolStripMenuItem";
            this.EIRPHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.EIRPHeader_ToolStripMenuItem.Tag = "3";
            this.EIRPHeader_ToolStripMenuItem.Text = "EIRP";
            this.EIRPHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // S11AmplitudeHeader_ToolStripMenuItem
            // 
            this.S11AmplitudeHeader_ToolStripMenuItem.Checked = true;
            this.S11AmplitudeHeader_ToolStripMenuItem.CheckOnClick = true;
            this.S11AmplitudeHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.S11AmplitudeHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.S11AmplitudeHeader_ToolStripMenuItem.Name = "S11AmplitudeHeader_ToolStripMenuItem";
            this.S11AmplitudeHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.S11AmplitudeHeader_ToolStripMenuItem.Tag = "6";
            this.S11AmplitudeHeader_ToolStripMenuItem.Text = "S11 Amplitude";
            this.S11AmplitudeHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // S11PhaseHeader_ToolStripMenuItem
            // 
            this.S11PhaseHeader_ToolStripMenuItem.Checked = true;
            this.S11PhaseHeader_ToolStripMenuItem.CheckOnClick = true;
            this.S11PhaseHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.S11PhaseHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.S11PhaseHeader_ToolStripMenuItem.Name = "S11PhaseHeader_ToolStripMenuItem";
            this.S11PhaseHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.S11PhaseHeader_ToolStripMenuItem.Tag = "7";
            this.S11PhaseHeader_ToolStripMenuItem.Text = "S11 Phase";
            this.S11PhaseHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // AntennaEfficiencyHeader_ToolStripMenuItem
            // 
            this.AntennaEfficiencyHeader_ToolStripMenuItem.Checked = true;
            this.AntennaEfficiencyHeader_ToolStripMenuItem.CheckOnClick = true;
            this.AntennaEfficiencyHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AntennaEfficiencyHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.AntennaEfficiencyHeader_ToolStripMenuItem.Name = "AntennaEfficiencyHeader_ToolStripMenuItem";
            this.AntennaEfficiencyHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.AntennaEfficiencyHeader_ToolStripMenuItem.Tag = "8";
            this.AntennaEfficiencyHeader_ToolStripMenuItem.Text = "Antenna Efficiency";
            this.AntennaEfficiencyHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // RadiationEfficiencyHeader_ToolStripMenuItem
            // 
            this.RadiationEfficiencyHeader_ToolStripMenuItem.Checked = true;
            this.RadiationEfficiencyHeader_ToolStripMenuItem.CheckOnClick = true;
            this.RadiationEfficiencyHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RadiationEfficiencyHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.RadiationEfficiencyHeader_ToolStripMenuItem.Name = "RadiationEfficiencyHeader_ToolStripMenuItem";
            this.RadiationEfficiencyHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.RadiationEfficiencyHeader_ToolStripMenuItem.Tag = "9";
            this.RadiationEfficiencyHeader_ToolStripMenuItem.Text = "Radiation Efficiency";
            this.RadiationEfficiencyHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // GainHeader_ToolStripMenuItem
            // 
            this.GainHeader_ToolStripMenuItem.Checked = true;
            this.GainHeader_ToolStripMenuItem.CheckOnClick = true;
            this.GainHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.GainHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.GainHeader_ToolStripMenuItem.Name = "GainHeader_ToolStripMenuItem";
            this.GainHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.GainHeader_ToolStripMenuItem.Tag = "10";
            this.GainHeader_ToolStripMenuItem.Text = "Gain";
            this.GainHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // RealizedGainHeader_ToolStripMenuItem
            // 
            this.RealizedGainHeader_ToolStripMenuItem.Checked = true;
            this.RealizedGainHeader_ToolStripMenuItem.CheckOnClick = true;
            this.RealizedGainHeader_ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RealizedGainHeader_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.RealizedGainHeader_ToolStripMenuItem.Name = "RealizedGainHeader_ToolStripMenuItem";
            this.RealizedGainHeader_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.RealizedGainHeader_ToolStripMenuItem.Tag = "11";
            this.RealizedGainHeader_ToolStripMenuItem.Text = "Realized Gain";
            this.RealizedGainHeader_ToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IndexHeader_ToolStripMenuItem_CheckedChanged);
            // 
            // Seperator1_toolStripMenuItem
            // 
            this.Seperator1_toolStripMenuItem.Name = "Seperator1_toolStripMenuItem";
            this.Seperator1_toolStripMenuItem.Size = new System.Drawing.Size(195, 6);
            // 
            // DeleteDataListView_ToolStripMenuItem
            // 
            this.DeleteDataListView_ToolStripMenuItem.Name = "DeleteDataListView_ToolStripMenuItem";
            this.DeleteDataListView_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.DeleteDataListView_ToolStripMenuItem.Text = "Delete";
            this.DeleteDataListView_ToolStripMenuItem.Click += new System.EventHandler(this.DeleteDataListView_ToolStripMenuItem_Click);
            // 
            // AddNoteListView_ToolStripMenuItem
            // 
            this.AddNoteListView_ToolStripMenuItem.Name = "AddNoteListView_ToolStripMenuItem";
            this.AddNoteListView_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.AddNoteListView_ToolStripMenuItem.Text = "Add Note";
            this.AddNoteListView_ToolStripMenuItem.Click += new System.EventHandler(this.AddNotesListView_ToolStripMenuItem_Click);
            // 
            // Seperator2_toolStripMenuItem
            // 
            this.Seperator2_toolStripMenuItem.Name = "Seperator2_toolStripMenuItem";
            this.Seperator2_toolStripMenuItem.Size = new System.Drawing.Size(195, 6);
            // 
            // ExportDataListView_ToolStripMenuItem
            // 
            this.ExportDataListView_ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ListViewExportToExcel_lToolStripMenuItem,
            this.ListViewExporttoCSV_ToolStripMenuItem});
            this.ExportDataListView_ToolStripMenuItem.Name = "ExportDataListView_ToolStripMenuItem";
            this.ExportDataListView_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.ExportDataListView_ToolStripMenuItem.Text = "Export to";
            // 
            // ListViewExportToExcel_lToolStripMenuItem
            // 
            this.ListViewExportToExcel_lToolStripMenuItem.Name = "ListViewExportToExcel_lToolStripMenuItem";
            this.ListViewExportToExcel_lToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.ListViewExportToExcel_lToolStripMenuItem.Text = "Excel";
            this.ListViewExportToExcel_lToolStripMenuItem.Click += new System.EventHandler(this.ListViewExporttoExcel_ToolStripMenuItem_Click);
            // 
            // ListViewExporttoCSV_ToolStripMenuItem
            // 
            this.ListViewExporttoCSV_ToolStripMenuItem.Name = "ListViewExporttoCSV_ToolStripMenuItem";
            this.ListViewExporttoCSV_ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.ListViewExporttoCSV_ToolStripMenuItem.Text = "CSV";
            this.ListViewExporttoCSV_ToolStripMenuItem.Click += new System.EventHandler(this.ListViewExporttoCSV_ToolStripMenuItem_Click);
            // 
            // Seperator3_toolStripMenuItem
            // 
            this.Seperator3_toolStripMenuItem.Name = "Seperator3_toolStripMenuItem";
            this.Seperator3_toolStripMenuItem.Size = new System.Drawing.Size(195, 6);
            // 
            // MarkAsGoldenSample_ToolStripMenuItem
            // 
            this.MarkAsGoldenSample_ToolStripMenuItem.Name = "MarkAsGoldenSample_ToolStripMenuItem";
            this.MarkAsGoldenSample_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.MarkAsGoldenSample_ToolStripMenuItem.Text = "Mark as Golden Sample";
            this.MarkAsGoldenSample_ToolStripMenuItem.Click += new System.EventHandler(this.MarkAsGoldenSample_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(195, 6);
            // 
            // ComparisonMode_ToolStripMenuItem
            // 
            this.ComparisonMode_ToolStripMenuItem.CheckOnClick = true;
            this.ComparisonMode_ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.ComparisonMode_ToolStripMenuItem.Name = "ComparisonMode_ToolStripMenuItem";
            this.ComparisonMode_ToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.ComparisonMode_ToolStripMenuItem.Text = "Comparison Mode";
            this.ComparisonMode_ToolStripMenuItem.Click += new System.EventHandler(this.ComparisonMode_ToolStripMenuItem_Click);
            // 
            // TreeView_ListView_splitter
            // 
            this.TreeView_ListView_splitter.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.TreeView_ListView_splitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.TreeView_ListView_splitter.Location = new System.Drawing.Point(0, 413);
            this.TreeView_ListView_splitter.Name = "TreeView_ListView_splitter";
            this.TreeView_ListView_splitter.Size = new System.Drawing.Size(366, 2);
            this.TreeView_ListView_splitter.TabIndex = 2;
            this.TreeView_ListView_splitter.TabStop = false;
            // 
            // Project_treeView
            // 
            this.Project_treeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Project_treeView.ContextMenuStrip = this.TreeView_contextMenuStrip;
            this.Project_treeView.Dock = System.Windows.Forms.DockStyle.Top;
            this.Project_treeView.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.Project_treeView.HideSelection = false;
            this.Project_treeView.ImageIndex = 0;
            this.Project_treeView.ImageList = this.ProjectTreeView_imageList;
            this.Project_treeView.LabelEdit = true;
            this.Project_treeView.Location = new System.Drawing.Point(0, 0);
            this.Project_treeView.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Project_treeView.Name = "Project_treeView";
            this.Project_treeView.SelectedImageIndex = 0;
            this.Project_treeView.Size = new System.Drawing.Size(366, 413);
            this.Project_treeView.TabIndex = 1;
            this.Project_treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.Project_treeView_AfterLabelEdit);
            this.Project_treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Project_treeView_AfterSelect);
            // 
            // ProjectTreeView_imageList
            // 
            this.ProjectTreeView_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ProjectTreeView_imageList.ImageStream")));
            this.ProjectTreeView_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.ProjectTreeView_imageList.Images.SetKeyName(0, "Stop_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(1, "Project.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(2, "SweepFrequency.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(3, "FixedFrequency.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(4, "S11.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(5, "Aggregate.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(6, "Run_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(7, "Immunity_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(8, "Licence_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(9, "New_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(10, "Open_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(11, "Preferences_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(12, "Project_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(13, "RunCon_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(14, "Save_Bmp_16.bmp.png");
            this.ProjectTreeView_imageList.Images.SetKeyName(15, "Sttings_Bmp_16.bmp.png");
            // 
            // ProjectView_Result_splitter
            // 
            this.ProjectView_Result_splitter.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ProjectView_Result_splitter.Location = new System.Drawing.Point(366, 0);
            this.ProjectView_Result_splitter.Name = "ProjectView_Result_splitter";
            this.ProjectView_Result_splitter.Size = new System.Drawing.Size(2, 844);
            this.ProjectView_Result_splitter.TabIndex = 4;
            this.ProjectView_Result_splitter.TabStop = false;
            // 
            // ProjectFormClient_panel
            // 
            this.ProjectFormClient_panel.BackColor = System.Drawing.SystemColors.Window;
            this.ProjectFormClient_panel.BackgroundImage = global::RFViewer.Properties.Resources.TALTARIALogo;
            this.ProjectFormClient_panel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ProjectFormClient_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ProjectFormClient_panel.Location = new System.Drawing.Point(368, 0);
            this.ProjectFormClient_panel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ProjectFormClient_panel.Name = "ProjectFormClient_panel";
            this.ProjectFormClient_panel.Size = new System.Drawing.Size(674, 844);
            this.ProjectFormClient_panel.TabIndex = 5;
            this.ProjectFormClient_panel.Resize += new System.EventHandler(this.ProjectFormClient_panel_Resize);
            // 
            // ProjectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1042, 844);
            this.Controls.Add(this.ProjectFormClient_panel);
            this.Controls.Add(this.ProjectView_Result_splitter);
            this.Controls.Add(this.Project_panel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "ProjectForm";
            this.Text = "ProjectForm";
            this.Activated += new System.EventHandler(this.ProjectForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProjectForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProjectForm_FormClosed);
            this.Shown += new System.EventHandler(this.ProjectForm_Shown);
            this.TreeView_contextMenuStrip.ResumeLayout(false);
            this.Project_panel.ResumeLayout(false);
            this.Chart_panel.ResumeLayout(false);
            this.ResultsCharts_tabControl.ResumeLayout(false);
            this.RadiatedPower_tabPage.ResumeLayout(false);
            this.RadiatedPower_tabPage.PerformLayout();
            this.Gain_tabPage.ResumeLayout(false);
            this.Gain_tabPage.PerformLayout();
            this.Efficiency_tabPage.ResumeLayout(false);
            this.Efficiency_tabPage.PerformLayout();
            this.ListView_contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

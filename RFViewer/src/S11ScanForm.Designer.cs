namespace RFViewer
{
	partial class S11ScanForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(S11ScanForm));
			this.S11ScanView_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.CopyImage_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.Properties_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.S11_splitContainer = new System.Windows.Forms.SplitContainer();
			this.S11Amplitude_tabControl = new System.Windows.Forms.TabControl();
			this.S11Aplitude_tabPage = new System.Windows.Forms.TabPage();
			this.S11Amplitude_chartView = new SharedControls.Controls.ChartView();
			this.VSWR_tabPage = new System.Windows.Forms.TabPage();
			this.VSWR_chartView = new SharedControls.Controls.ChartView();
			this.S11Amplitude_panel = new System.Windows.Forms.Panel();
			this.S11Amplitude_label = new System.Windows.Forms.Label();
			this.S11Phase_tabControl = new System.Windows.Forms.TabControl();
			this.S11Phase_tabPage = new System.Windows.Forms.TabPage();
			this.S11Phase_chartView = new SharedControls.Controls.ChartView();
			this.S11Phase_panel = new System.Windows.Forms.Panel();
			this.S11Phase_label = new System.Windows.Forms.Label();
			this.S11ScanView_contextMenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.S11_splitContainer)).BeginInit();
			this.S11_splitContainer.Panel1.SuspendLayout();
			this.S11_splitContainer.Panel2.SuspendLayout();
			this.S11_splitContainer.SuspendLayout();
			this.S11Amplitude_tabControl.SuspendLayout();
			this.S11Aplitude_tabPage.SuspendLayout();
			this.VSWR_tabPage.SuspendLayout();
			this.S11Amplitude_panel.SuspendLayout();
			this.S11Phase_tabControl.SuspendLayout();
			this.S11Phase_tabPage.SuspendLayout();
			this.S11Phase_panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// S11ScanView_contextMenuStrip
			// 
			this.S11ScanView_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.CopyImage_ToolStripMenuItem,
			this.Properties_ToolStripMenuItem});
			this.S11ScanView_contextMenuStrip.Name = "RFView_contextMenuStrip";
			this.S11ScanView_contextMenuStrip.Size = new System.Drawing.Size(139, 48);
			this.S11ScanView_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ScanView_contextMenuStrip_Opening);
			// 
			// CopyImage_ToolStripMenuItem
			// 
			this.CopyImage_ToolStripMenuItem.Name = "CopyImage_ToolStripMenuItem";
			this.CopyImage_ToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.CopyImage_ToolStripMenuItem.Text = "Copy Image";
			this.CopyImage_ToolStripMenuItem.Click += new System.EventHandler(this.CopyImageToolStripMenuItem_Click);
			// 
			// Properties_ToolStripMenuItem
			// 
			this.Properties_ToolStripMenuItem.Name = "Properties_ToolStripMenuItem";
			this.Properties_ToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
			this.Properties_ToolStripMenuItem.Text = "Properties...";
			// 
			// S11_splitContainer
			// 
			this.S11_splitContainer.BackColor = System.Drawing.SystemColors.Control;
			this.S11_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.S11_splitContainer.ForeColor = System.Drawing.SystemColors.Control;
			this.S11_splitContainer.Location = new System.Drawing.Point(0, 0);
			this.S11_splitContainer.Margin = new System.Windows.Forms.Padding(0);
			this.S11_splitContainer.Name = "S11_splitContainer";
			this.S11_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// S11_splitContainer.Panel1
			// 
			this.S11_splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Control;
			this.S11_splitContainer.Panel1.Controls.Add(this.S11Amplitude_tabControl);
			this.S11_splitContainer.Panel1.Controls.Add(this.S11Amplitude_panel);
			// 
			// S11_splitContainer.Panel2
			// 
			this.S11_splitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
			this.S11_splitContainer.Panel2.Controls.Add(this.S11Phase_tabControl);
			this.S11_splitContainer.Panel2.Controls.Add(this.S11Phase_panel);
			this.S11_splitContainer.Size = new System.Drawing.Size(1444, 819);
			this.S11_splitContainer.SplitterDistance = 415;
			this.S11_splitContainer.TabIndex = 0;
			// 
			// S11Amplitude_tabControl
			// 
			this.S11Amplitude_tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.S11Amplitude_tabControl.Controls.Add(this.S11Aplitude_tabPage);
			this.S11Amplitude_tabControl.Controls.Add(this.VSWR_tabPage);
			this.S11Amplitude_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.S11Amplitude_tabControl.Location = new System.Drawing.Point(0, 24);
			this.S11Amplitude_tabControl.Margin = new System.Windows.Forms.Padding(0);
			this.S11Amplitude_tabControl.Name = "S11Amplitude_tabControl";
			this.S11Amplitude_tabControl.Padding = new System.Drawing.Point(0, 0);
			this.S11Amplitude_tabControl.SelectedIndex = 0;
			this.S11Amplitude_tabControl.Size = new System.Drawing.Size(1444, 391);
			this.S11Amplitude_tabControl.TabIndex = 4;
			this.S11Amplitude_tabControl.SelectedIndexChanged += new System.EventHandler(this.S11Amplitude_tabControl_SelectedIndexChanged);
			// 
			// S11Aplitude_tabPage
			// 
			this.S11Aplitude_tabPage.Controls.Add(this.S11Amplitude_chartView);
			this.S11Aplitude_tabPage.Location = new System.Drawing.Point(4, 4);
			this.S11Aplitude_tabPage.Name = "S11Aplitude_tabPage";
			this.S11Aplitude_tabPage.Size = new System.Drawing.Size(1436, 365);
			this.S11Aplitude_tabPage.TabIndex = 2;
			this.S11Aplitude_tabPage.Text = "S11 Amplitude";
			this.S11Aplitude_tabPage.UseVisualStyleBackColor = true;
			// 
			// S11Amplitude_chartView
			// 
			this.S11Amplitude_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 9F);
			this.S11Amplitude_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
			this.S11Amplitude_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
			this.S11Amplitude_chartView.Caption = "S11 Amplitude";
			this.S11Amplitude_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
			this.S11Amplitude_chartView.ChartFillColor = System.Drawing.Color.FromArgb(0, 0, 64);
			this.S11Amplitude_chartView.ChartLineColor = System.Drawing.Color.FromArgb(0, 120, 170);
			this.S11Amplitude_chartView.ChartLineWidth = 0.1F;
			this.S11Amplitude_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
			this.S11Amplitude_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.S11Amplitude_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.S11Amplitude_chartView.Location = new System.Drawing.Point(0, 0);
			this.S11Amplitude_chartView.Name = "S11Amplitude_chartView";
			this.S11Amplitude_chartView.Size = new System.Drawing.Size(1436, 365);
			this.S11Amplitude_chartView.TabIndex = 0;
			this.S11Amplitude_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Line;
			this.S11Amplitude_chartView.XLabelText = "Frequency";
			this.S11Amplitude_chartView.XLabelUnits = "MHz";
			this.S11Amplitude_chartView.XMax = 6000F;
			this.S11Amplitude_chartView.XMin = 300F;
			this.S11Amplitude_chartView.XTick = 100F;
			this.S11Amplitude_chartView.XTickFormat = "0.0";
			this.S11Amplitude_chartView.YLabelText = "";
			this.S11Amplitude_chartView.YLabelUnits = "dB";
			this.S11Amplitude_chartView.YMax = 10F;
			this.S11Amplitude_chartView.YMin = 0F;
			this.S11Amplitude_chartView.YTick = 1F;
			this.S11Amplitude_chartView.YTickFormat = "0.00";
			// 
			// VSWR_tabPage
			// 
			this.VSWR_tabPage.Controls.Add(this.VSWR_chartView);
			this.VSWR_tabPage.Location = new System.Drawing.Point(4, 4);
			this.VSWR_tabPage.Name = "VSWR_tabPage";
			this.VSWR_tabPage.Size = new System.Drawing.Size(1436, 365);
			this.VSWR_tabPage.TabIndex = 4;
			this.VSWR_tabPage.Text = "VSWR";
			this.VSWR_tabPage.UseVisualStyleBackColor = true;
			// 
			// VSWR_chartView
			// 
			this.VSWR_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 9F);
			this.VSWR_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
			this.VSWR_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
			this.VSWR_chartView.Caption = "VSWR";
			this.VSWR_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
			this.VSWR_chartView.ChartFillColor = System.Drawing.Color.FromArgb(0, 0, 64);
			this.VSWR_chartView.ChartLineColor = System.Drawing.Color.FromArgb(0, 120, 170);
			this.VSWR_chartView.ChartLineWidth = 0.1F;
			this.VSWR_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
			this.VSWR_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.VSWR_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.VSWR_chartView.Location = new System.Drawing.Point(0, 0);
			this.VSWR_chartView.Name = "VSWR_chartView";
			this.VSWR_chartView.Size = new System.Drawing.Size(1436, 365);
			this.VSWR_chartView.TabIndex = 1;
			this.VSWR_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Line;
			this.VSWR_chartView.XLabelText = "Frequency";
			this.VSWR_chartView.XLabelUnits = "MHz";
			this.VSWR_chartView.XMax = 6000F;
			this.VSWR_chartView.XMin = 300F;
			this.VSWR_chartView.XTick = 100F;
			this.VSWR_chartView.XTickFormat = "0.0";
			this.VSWR_chartView.YLabelText = "";
			this.VSWR_chartView.YLabelUnits = "VSWR";
			this.VSWR_chartView.YMax = 10F;
			this.VSWR_chartView.YMin = 0F;
			this.VSWR_chartView.YTick = 1F;
			this.VSWR_chartView.YTickFormat = "0.00";
			// 
			// S11Amplitude_panel
			// 
			this.S11Amplitude_panel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.S11Amplitude_panel.Controls.Add(this.S11Amplitude_label);
			this.S11Amplitude_panel.Dock = System.Windows.Forms.DockStyle.Top;
			this.S11Amplitude_panel.Location = new System.Drawing.Point(0, 0);
			this.S11Amplitude_panel.Name = "S11Amplitude_panel";
			this.S11Amplitude_panel.Size = new System.Drawing.Size(1444, 24);
			this.S11Amplitude_panel.TabIndex = 3;
			this.S11Amplitude_panel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.S11Amplitude_panel_MouseDoubleClick);
			// 
			// S11Amplitude_label
			// 
			this.S11Amplitude_label.AutoSize = true;
			this.S11Amplitude_label.Location = new System.Drawing.Point(18, 6);
			this.S11Amplitude_label.Name = "S11Amplitude_label";
			this.S11Amplitude_label.Size = new System.Drawing.Size(75, 13);
			this.S11Amplitude_label.TabIndex = 1;
			this.S11Amplitude_label.Text = "S11 Amplitude";
			// 
			// S11Phase_tabControl
			// 
			this.S11Phase_tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.S11Phase_tabControl.Controls.Add(this.S11Phase_tabPage);
			this.S11Phase_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.S11Phase_tabControl.Location = new System.Drawing.Point(0, 24);
			this.S11Phase_tabControl.Margin = new System.Windows.Forms.Padding(0);
			this.S11Phase_tabControl.Name = "S11Phase_tabControl";
			this.S11Phase_tabControl.Padding = new System.Drawing.Point(0, 0);
			this.S11Phase_tabControl.SelectedIndex = 0;
			this.S11Phase_tabControl.Size = new System.Drawing.Size(1444, 376);
			this.S11Phase_tabControl.TabIndex = 3;
			// 
			// S11Phase_tabPage
			// 
			this.S11Phase_tabPage.Controls.Add(this.S11Phase_chartView);
			this.S11Phase_tabPage.Location = new System.Drawing.Point(4, 4);
			this.S11Phase_tabPage.Name = "S11Phase_tabPage";
			this.S11Phase_tabPage.Size = new System.Drawing.Size(1436, 350);
			this.S11Phase_tabPage.TabIndex = 2;
			this.S11Phase_tabPage.Text = "S11 Phase";
			this.S11Phase_tabPage.UseVisualStyleBackColor = true;
			// 
			// S11Phase_chartView
			// 
			this.S11Phase_chartView.AxisFont = new System.Drawing.Font("Segoe UI", 9F);
			this.S11Phase_chartView.BackgroundFromColor = System.Drawing.Color.FromArgb(0, 70, 120);
			this.S11Phase_chartView.BackgroundToColor = System.Drawing.Color.FromArgb(0, 0, 64);
			this.S11Phase_chartView.Caption = "S11 Phase";
			this.S11Phase_chartView.CaptionFont = new System.Drawing.Font("Segoe UI", 9.75F);
			this.S11Phase_chartView.ChartFillColor = System.Drawing.Color.FromArgb(0, 0, 64);
			this.S11Phase_chartView.ChartLineColor = System.Drawing.Color.FromArgb(0, 120, 170);
			this.S11Phase_chartView.ChartLineWidth = 0.1F;
			this.S11Phase_chartView.Cursor = System.Windows.Forms.Cursors.Cross;
			this.S11Phase_chartView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.S11Phase_chartView.LegnedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.S11Phase_chartView.Location = new System.Drawing.Point(0, 0);
			this.S11Phase_chartView.Name = "S11Phase_chartView";
			this.S11Phase_chartView.Size = new System.Drawing.Size(1436, 350);
			this.S11Phase_chartView.TabIndex = 0;
			this.S11Phase_chartView.ViewType = SharedControls.Controls.ChartView.ChartViewType.Polar;
			this.S11Phase_chartView.XLabelText = "MHz";
			this.S11Phase_chartView.XLabelUnits = "";
			this.S11Phase_chartView.XMax = 6000F;
			this.S11Phase_chartView.XMin = 300F;
			this.S11Phase_chartView.XTick = 100F;
			this.S11Phase_chartView.XTickFormat = "0.0";
			this.S11Phase_chartView.YLabelText = "";
			this.S11Phase_chartView.YLabelUnits = "Angle";
			this.S11Phase_chartView.YMax = 10F;
			this.S11Phase_chartView.YMin = 0F;
			this.S11Phase_chartView.YTick = 1F;
			this.S11Phase_chartView.YTickFormat = "0.00";
			// 
			// S11Phase_panel
			// 
			this.S11Phase_panel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.S11Phase_panel.Controls.Add(this.S11Phase_label);
			this.S11Phase_panel.Dock = System.Windows.Forms.DockStyle.Top;
			this.S11Phase_panel.Location = new System.Drawing.Point(0, 0);
			this.S11Phase_panel.Name = "S11Phase_panel";
			this.S11Phase_panel.Size = new System.Drawing.Size(1444, 24);
			this.S11Phase_panel.TabIndex = 2;
			this.S11Phase_panel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.S11Phase_panel_MouseDoubleClick);
			// 
			// S11Phase_label
			// 
			this.S11Phase_label.AutoSize = true;
			this.S11Phase_label.Location = new System.Drawing.Point(18, 5);
			this.S11Phase_label.Name = "S11Phase_label";
			this.S11Phase_label.Size = new System.Drawing.Size(59, 13);
			this.S11Phase_label.TabIndex = 1;
			this.S11Phase_label.Text = "S11 Phase";
			// 
			// S11ScanForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1444, 819);
			this.Controls.Add(this.S11_splitContainer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "S11ScanForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "S11ScanFrom";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.S11ScanFrom_FormClosed);
			this.S11ScanView_contextMenuStrip.ResumeLayout(false);
			this.S11_splitContainer.Panel1.ResumeLayout(false);
			this.S11_splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.S11_splitContainer)).EndInit();
			this.S11_splitContainer.ResumeLayout(false);
			this.S11Amplitude_tabControl.ResumeLayout(false);
			this.S11Aplitude_tabPage.ResumeLayout(false);
			this.VSWR_tabPage.ResumeLayout(false);
			this.S11Amplitude_panel.ResumeLayout(false);
			this.S11Amplitude_panel.PerformLayout();
			this.S11Phase_tabControl.ResumeLayout(false);
			this.S11Phase_tabPage.ResumeLayout(false);
			this.S11Phase_panel.ResumeLayout(false);
			this.S11Phase_panel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ContextMenuStrip S11ScanView_contextMenuStrip;
		private System.Windows.Forms.SplitContainer S11_splitContainer;
		private System.Windows.Forms.Panel S11Phase_panel;
		private System.Windows.Forms.Label S11Phase_label;
		private System.Windows.Forms.ToolStripMenuItem CopyImage_ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem Properties_ToolStripMenuItem;
		private System.Windows.Forms.TabControl S11Phase_tabControl;
		private System.Windows.Forms.TabPage S11Phase_tabPage;
		private SharedControls.Controls.ChartView S11Phase_chartView;
		private System.Windows.Forms.TabControl S11Amplitude_tabControl;
		private System.Windows.Forms.TabPage S11Aplitude_tabPage;
		private SharedControls.Controls.ChartView S11Amplitude_chartView;
		private System.Windows.Forms.Panel S11Amplitude_panel;
		private System.Windows.Forms.Label S11Amplitude_label;
		private System.Windows.Forms.TabPage VSWR_tabPage;
		private SharedControls.Controls.ChartView VSWR_chartView;
	}
}

namespace RFViewer.Forms
{
    partial class ReportGeneratorForm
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.Close_button = new System.Windows.Forms.Button();
            this.General_groupBox = new System.Windows.Forms.GroupBox();
            this.ReportViewType_comboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.AllScans_checkBox = new System.Windows.Forms.CheckBox();
            this.BasicChart_groupBox = new System.Windows.Forms.GroupBox();
            this.BasicChartAll_checkBox = new System.Windows.Forms.CheckBox();
            this.S11PhaseChart_checkBox = new System.Windows.Forms.CheckBox();
            this.S11AmplitudeChart_checkBox = new System.Windows.Forms.CheckBox();
            this.GainChart_checkBox = new System.Windows.Forms.CheckBox();
            this.EfficiencyChart_checkBox = new System.Windows.Forms.CheckBox();
            this.PowerChart_checkBox = new System.Windows.Forms.CheckBox();
            this.FarFieldLinearPolarization_groupBox = new System.Windows.Forms.GroupBox();
            this.FarFieldLinearPolarizationAll_checkBox = new System.Windows.Forms.CheckBox();
            this.PhiAmplitude_checkBox = new System.Windows.Forms.CheckBox();
            this.ThetaAmplitude_checkBox = new System.Windows.Forms.CheckBox();
            this.Cut2LChart_checkBox = new System.Windows.Forms.CheckBox();
            this.Cut1LChart_checkBox = new System.Windows.Forms.CheckBox();
            this.CombinedLinear_checkBox = new System.Windows.Forms.CheckBox();
            this.NearField_groupBox = new System.Windows.Forms.GroupBox();
            this.NearFieldAll_checkBox = new System.Windows.Forms.CheckBox();
            this.HyPhase_checkBox = new System.Windows.Forms.CheckBox();
            this.HxPhase_checkBox = new System.Windows.Forms.CheckBox();
            this.HyAmplitude_checkBox = new System.Windows.Forms.CheckBox();
            this.HxAmplitude_checkBox = new System.Windows.Forms.CheckBox();
            this.FarFieldCircularPolarization_groupBox = new System.Windows.Forms.GroupBox();
            this.CombinedPolarization_checkBox = new System.Windows.Forms.CheckBox();
            this.FarFieldCircularPolarizationAll_checkBox = new System.Windows.Forms.CheckBox();
            this.LHCP_checkBox = new System.Windows.Forms.CheckBox();
            this.AxialRatio_checkBox = new System.Windows.Forms.CheckBox();
            this.RHCP_checkBox = new System.Windows.Forms.CheckBox();
            this.Cut2CChart_checkBox = new System.Windows.Forms.CheckBox();
            this.Cut1CChart_checkBox = new System.Windows.Forms.CheckBox();
            this.Generate_button = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.General_groupBox.SuspendLayout();
            this.BasicChart_groupBox.SuspendLayout();
            this.FarFieldLinearPolarization_groupBox.SuspendLayout();
            this.NearField_groupBox.SuspendLayout();
            this.FarFieldCircularPolarization_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.Close_button);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 316);
            this.panel1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(649, 34);
            this.panel1.TabIndex = 5;
            // 
            // Close_button
            // 
            this.Close_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close_button.Location = new System.Drawing.Point(561, 5);
            this.Close_button.Name = "Close_button";
            this.Close_button.Size = new System.Drawing.Size(75, 24);
            this.Close_button.TabIndex = 0;
            this.Close_button.Text = "Close";
            this.Close_button.UseVisualStyleBackColor = true;
            this.Close_button.Click += new System.EventHandler(this.Close_button_Click);
            // 
            // General_groupBox
            // 
            this.General_groupBox.Controls.Add(this.ReportViewType_comboBox);
            this.General_groupBox.Controls.Add(this.label1);
            this.General_groupBox.Controls.Add(this.AllScans_checkBox);
            this.General_groupBox.Location = new System.Drawing.Point(12, 12);
            this.General_groupBox.Name = "General_groupBox";
            this.General_groupBox.Size = new System.Drawing.Size(304, 46);
            this.General_groupBox.TabIndex = 6;
            this.General_groupBox.TabStop = false;
            this.General_groupBox.Text = "General";
            // 
            // ReportViewType_comboBox
            // 
            this.ReportViewType_comboBox.FormattingEnabled = true;
            this.ReportViewType_comboBox.Items.AddRange(new object[] {
            "2D",
            "3D",
            "2D+3D"});
            this.ReportViewType_comboBox.Location = new System.Drawing.Point(149, 16);
            this.ReportViewType_comboBox.Name = "ReportViewType_comboBox";
            this.ReportViewType_comboBox.Size = new System.Drawing.Size(121, 21);
            this.ReportViewType_comboBox.TabIndex = 2;
            this.ReportViewType_comboBox.SelectedIndexChanged += new System.EventHandler(this.ReportViewType_comboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(109, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Type:";
            // 
            // AllScans_checkBox
            // 
            this.AllScans_checkBox.AutoSize = true;
            this.AllScans_checkBox.Location = new System.Drawing.Point(20, 19);
            this.AllScans_checkBox.Name = "AllScans_checkBox";
            this.AllScans_checkBox.Size = new System.Drawing.Size(70, 17);
            this.AllScans_checkBox.TabIndex = 0;
            this.AllScans_checkBox.Text = "All Scans";
            this.AllScans_checkBox.UseVisualStyleBackColor = true;
            // 
            // BasicChart_groupBox
            // 
            this.BasicChart_groupBox.Controls.Add(this.BasicChartAll_checkBox);
            this.BasicChart_groupBox.Controls.Add(this.S11PhaseChart_checkBox);
            this.BasicChart_groupBox.Controls.Add(this.S11AmplitudeChart_checkBox);
            this.BasicChart_groupBox.Controls.Add(this.GainChart_checkBox);
            this.BasicChart_groupBox.Controls.Add(this.EfficiencyChart_checkBox);
            this.BasicChart_groupBox.Controls.Add(this.PowerChart_checkBox);
            this.BasicChart_groupBox.Location = new System.Drawing.Point(12, 69);
            this.BasicChart_groupBox.Name = "BasicChart_groupBox";
            this.BasicChart_groupBox.Size = new System.Drawing.Size(150, 234);
            this.BasicChart_groupBox.TabIndex = 7;
            this.BasicChart_groupBox.TabStop = false;
            this.BasicChart_groupBox.Text = "Basic Charts";
            // 
            // BasicChartAll_checkBox
            // 
            this.BasicChartAll_checkBox.AutoSize = true;
            this.BasicChartAll_checkBox.Location = new System.Drawing.Point(6, 21);
            this.BasicChartAll_checkBox.Margin = new System.Windows.Forms.Padding(1);
            this.BasicChartAll_checkBox.Name = "BasicChartAll_checkBox";
            this.BasicChartAll_checkBox.Size = new System.Drawing.Size(37, 17);
            this.BasicChartAll_checkBox.TabIndex = 13;
            this.BasicChartAll_checkBox.Text = "All";
            this.BasicChartAll_checkBox.UseVisualStyleBackColor = true;
            this.BasicChartAll_checkBox.Click += new System.EventHandler(this.BasicChartAll_checkBox_Click);
            // 
            // S11PhaseChart_checkBox
            // 
            this.S11PhaseChart_checkBox.AutoSize = true;
            this.S11PhaseChart_checkBox.Location = new System.Drawing.Point(15, 151);
            this.S11PhaseChart_checkBox.Name = "S11PhaseChart_checkBox";
            this.S11PhaseChart_checkBox.Size = new System.Drawing.Size(78, 17);
            this.S11PhaseChart_checkBox.TabIndex = 4;
            this.S11PhaseChart_checkBox.Text = "S11 Phase";
            this.S11PhaseChart_checkBox.UseVisualStyleBackColor = true;
            this.S11PhaseChart_checkBox.Click += new System.EventHandler(this.S11PhaseChart_checkBox_Click);
            // 
            // S11AmplitudeChart_checkBox
            // 
            this.S11AmplitudeChart_checkBox.AutoSize = true;
            this.S11AmplitudeChart_checkBox.Location = new System.Drawing.Point(15, 126);
            this.S11AmplitudeChart_checkBox.Name = "S11AmplitudeChart_checkBox";
            this.S11AmplitudeChart_checkBox.Size = new System.Drawing.Size(94, 17);
            this.S11AmplitudeChart_checkBox.TabIndex = 3;
            this.S11AmplitudeChart_checkBox.Text = "S11 Amplitude";
            this.S11AmplitudeChart_checkBox.UseVisualStyleBackColor = true;
            this.S11AmplitudeChart_checkBox.Click += new System.EventHandler(this.S11AmplitudeChart_checkBox_Click);
            // 
            // GainChart_checkBox
            // 
            this.GainChart_checkBox.AutoSize = true;
            this.GainChart_checkBox.Location = new System.Drawing.Point(15, 101);
            this.GainChart_checkBox.Name = "GainChart_checkBox";
            this.GainChart_checkBox.Size = new System.Drawing.Size(48, 17);
            this.GainChart_checkBox.TabIndex = 2;
            this.GainChart_checkBox.Text = "Gain";
            this.GainChart_checkBox.UseVisualStyleBackColor = true;
            this.GainChart_checkBox.Click += new System.EventHandler(this.GainChart_checkBox_Click);
            // 
            // EfficiencyChart_checkBox
            // 
            this.EfficiencyChart_checkBox.AutoSize = true;
            this.EfficiencyChart_checkBox.Location = new System.Drawing.Point(15, 75);
            this.EfficiencyChart_checkBox.Name = "EfficiencyChart_checkBox";
            this.EfficiencyChart_checkBox.Size = new System.Drawing.Size(72, 17);
            this.EfficiencyChart_checkBox.TabIndex = 1;
            this.EfficiencyChart_checkBox.Text = "Efficiency";
            this.EfficiencyChart_checkBox.UseVisualStyleBackColor = true;
            this.EfficiencyChart_checkBox.Click += new System.EventHandler(this.EfficiencyChart_checkBox_Click);
            // 
            // PowerChart_checkBox
            // 
            this.PowerChart_checkBox.AutoSize = true;
            this.PowerChart_checkBox.Location = new System.Drawing.Point(15, 50);
            this.PowerChart_checkBox.Name = "PowerChart_checkBox";
            this.PowerChart_checkBox.Size = new System.Drawing.Size(79, 17);
            this.PowerChart_checkBox.TabIndex = 0;
            this.PowerChart_checkBox.Text = "TRP, EIRP";
            this.PowerChart_checkBox.UseVisualStyleBackColor = true;
            this.PowerChart_checkBox.Click += new System.EventHandler(this.PowerChart_checkBox_Click);
            // 
            // FarFieldLinearPolarization_groupBox
            // 
            this.FarFieldLinearPolarization_groupBox.Controls.Add(this.FarFieldLinearPolarizationAll_checkBox);
            this.FarFieldLinearPolarization_groupBox.Controls.Add(this.PhiAmplitude_checkBox);
            this.FarFieldLinearPolarization_groupBox.Controls.Add(this.ThetaAmplitude_checkBox);
            this.FarFieldLinearPolarization_groupBox.Controls.Add(this.Cut2LChart_checkBox);
            this.FarFieldLinearPolarization_groupBox.Controls.Add(this.Cut1LChart_checkBox);
            this.FarFieldLinearPolarization_groupBox.Controls.Add(this.CombinedLinear_checkBox);
            this.FarFieldLinearPolarization_groupBox.Location = new System.Drawing.Point(324, 69);
            this.FarFieldLinearPolarization_groupBox.Name = "FarFieldLinearPolarization_groupBox";
            this.FarFieldLinearPolarization_groupBox.Size = new System.Drawing.Size(150, 234);
            this.FarFieldLinearPolarization_groupBox.TabIndex = 8;
            this.FarFieldLinearPolarization_groupBox.TabStop = false;
            this.FarFieldLinearPolarization_groupBox.Text = "Far-Field Linear Polarization";
            // 
            // FarFieldLinearPolarizationAll_checkBox
            // 
            this.FarFieldLinearPolarizationAll_checkBox.AutoSize = true;
            this.FarFieldLinearPolarizationAll_checkBox.Location = new System.Drawing.Point(6, 19);
            this.FarFieldLinearPolarizationAll_checkBox.Margin = new System.Windows.Forms.Padding(1);
            this.FarFieldLinearPolarizationAll_checkBox.Name = "FarFieldLinearPolarizationAll_checkBox";
            this.FarFieldLinearPolarizationAll_checkBox.Size = new System.Drawing.Size(37, 17);
            this.FarFieldLinearPolarizationAll_checkBox.TabIndex = 13;
            this.FarFieldLinearPolarizationAll_checkBox.Text = "All";
            this.FarFieldLinearPolarizationAll_checkBox.UseVisualStyleBackColor = true;
            this.FarFieldLinearPolarizationAll_checkBox.Click += new System.EventHandler(this.FarFieldLinearPolarizationAll_checkBox_Click);
            // 
            // PhiAmplitude_checkBox
            // 
            this.PhiAmplitude_checkBox.AutoSize = true;
            this.PhiAmplitude_checkBox.Location = new System.Drawing.Point(15, 151);
            this.PhiAmplitude_checkBox.Name = "PhiAmplitude_checkBox";
            this.PhiAmplitude_checkBox.Size = new System.Drawing.Size(90, 17);
            this.PhiAmplitude_checkBox.TabIndex = 5;
            this.PhiAmplitude_checkBox.Text = "Phi Amplitude";
            this.PhiAmplitude_checkBox.UseVisualStyleBackColor = true;
            this.PhiAmplitude_checkBox.Click += new System.EventHandler(this.PhiAmplitude_checkBox_Click);
            // 
            // ThetaAmplitude_checkBox
            // 
            this.ThetaAmplitude_checkBox.AutoSize = true;
            this.ThetaAmplitude_checkBox.Location = new System.Drawing.Point(15, 126);
            this.ThetaAmplitude_checkBox.Name = "ThetaAmplitude_checkBox";
            this.ThetaAmplitude_checkBox.Size = new System.Drawing.Size(103, 17);
            this.ThetaAmplitude_checkBox.TabIndex = 3;
            this.ThetaAmplitude_checkBox.Text = "Theta Amplitude";
            this.ThetaAmplitude_checkBox.UseVisualStyleBackColor = true;
            this.ThetaAmplitude_checkBox.Click += new System.EventHandler(this.ThetaAmplitude_checkBox_Click);
            // 
            // Cut2LChart_checkBox
            // 
            this.Cut2LChart_checkBox.AutoSize = true;
            this.Cut2LChart_checkBox.Location = new System.Drawing.Point(15, 101);
            this.Cut2LChart_checkBox.Name = "Cut2LChart_checkBox";
            this.Cut2LChart_checkBox.Size = new System.Drawing.Size(91, 17);
            this.Cut2LChart_checkBox.TabIndex = 2;
            this.Cut2LChart_checkBox.Text = "2nd Cut Chart";
            this.Cut2LChart_checkBox.UseVisualStyleBackColor = true;
            this.Cut2LChart_checkBox.Click += new System.EventHandler(this.Cut2LChart_checkBox_Click);
            // 
            // Cut1LChart_checkBox
            // 
            this.Cut1LChart_checkBox.AutoSize = true;
            this.Cut1LChart_checkBox.Location = new System.Drawing.Point(15, 75);
            this.Cut1LChart_checkBox.Name = "Cut1LChart_checkBox";
            this.Cut1LChart_checkBox.Size = new System.Drawing.Size(87, 17);
            this.Cut1LChart_checkBox.TabIndex = 1;
            this.Cut1LChart_checkBox.Text = "1st Cut Chart";
            this.Cut1LChart_checkBox.UseVisualStyleBackColor = true;
            this.Cut1LChart_checkBox.Click += new System.EventHandler(this.Cut1LChart_checkBox_Click);
            // 
            // CombinedLinear_checkBox
            // 
            this.CombinedLinear_checkBox.AutoSize = true;
            this.CombinedLinear_checkBox.Location = new System.Drawing.Point(15, 50);
            this.CombinedLinear_checkBox.Name = "CombinedLinear_checkBox";
            this.CombinedLinear_checkBox.Size = new System.Drawing.Size(73, 17);
            this.CombinedLinear_checkBox.TabIndex = 0;
            this.CombinedLinear_checkBox.Text = "Combined";
            this.CombinedLinear_checkBox.UseVisualStyleBackColor = true;
            this.CombinedLinear_checkBox.Click += new System.EventHandler(this.Combined_checkBox_Click);
            // 
            // NearField_groupBox
            // 
            this.NearField_groupBox.Controls.Add(this.NearFieldAll_checkBox);
            this.NearField_groupBox.Controls.Add(this.HyPhase_checkBox);
            this.NearField_groupBox.Controls.Add(this.HxPhase_checkBox);
            this.NearField_groupBox.Controls.Add(this.HyAmplitude_checkBox);
            this.NearField_groupBox.Controls.Add(this.HxAmplitude_checkBox);
            this.NearField_groupBox.Location = new System.Drawing.Point(168, 69);
            this.NearField_groupBox.Name = "NearField_groupBox";
            this.NearField_groupBox.Size = new System.Drawing.Size(150, 234);
            this.NearField_groupBox.TabIndex = 9;
            this.NearField_groupBox.TabStop = false;
            this.NearField_groupBox.Text = "Near-Field";
            // 
            // NearFieldAll_checkBox
            // 
            this.NearFieldAll_checkBox.AutoSize = true;
            this.NearFieldAll_checkBox.Location = new System.Drawing.Point(6, 19);
            this.NearFieldAll_checkBox.Margin = new System.Windows.Forms.Padding(1);
            this.NearFieldAll_checkBox.Name = "NearFieldAll_checkBox";
            this.NearFieldAll_checkBox.Size = new System.Drawing.Size(37, 17);
            this.NearFieldAll_checkBox.TabIndex = 12;
            this.NearFieldAll_checkBox.Text = "All";
            this.NearFieldAll_checkBox.UseVisualStyleBackColor = true;
            this.NearFieldAll_checkBox.Click += new System.EventHandler(this.NearFieldAll_checkBox_Click);
            // 
            // HyPhase_checkBox
            // 
            this.HyPhase_checkBox.AutoSize = true;
            this.HyPhase_checkBox.Location = new System.Drawing.Point(15, 126);
            this.HyPhase_checkBox.Name = "HyPhase_checkBox";
            this.HyPhase_checkBox.Size = new System.Drawing.Size(72, 17);
            this.HyPhase_checkBox.TabIndex = 3;
            this.HyPhase_checkBox.Text = "Hy Phase";
            this.HyPhase_checkBox.UseVisualStyleBackColor = true;
            this.HyPhase_checkBox.Click += new System.EventHandler(this.HyPhase_checkBox_Click);
            // 
            // HxPhase_checkBox
            // 
            this.HxPhase_checkBox.AutoSize = true;
            this.HxPhase_checkBox.Location = new System.Drawing.Point(15, 101);
            this.HxPhase_checkBox.Name = "HxPhase_checkBox";
            this.HxPhase_checkBox.Size = new System.Drawing.Size(72, 17);
            this.HxPhase_checkBox.TabIndex = 2;
            this.HxPhase_checkBox.Text = "Hx Phase";
            this.HxPhase_checkBox.UseVisualStyleBackColor = true;
            this.HxPhase_checkBox.Click += new System.EventHandler(this.HxPhase_checkBox_Click);
            // 
            // HyAmplitude_checkBox
            // 
            this.HyAmplitude_checkBox.AutoSize = true;
            this.HyAmplitude_checkBox.Location = new System.Drawing.Point(15, 75);
            this.HyAmplitude_checkBox.Name = "HyAmplitude_checkBox";
            this.HyAmplitude_checkBox.Size = new System.Drawing.Size(88, 17);
            this.HyAmplitude_checkBox.TabIndex = 1;
            this.HyAmplitude_checkBox.Text = "Hy Amplitude";
            this.HyAmplitude_checkBox.UseVisualStyleBackColor = true;
            this.HyAmplitude_checkBox.Click += new System.EventHandler(this.HyAmplitude_checkBox_Click);
            // 
            // HxAmplitude_checkBox
            // 
            this.HxAmplitude_checkBox.AutoSize = true;
            this.HxAmplitude_checkBox.Location = new System.Drawing.Point(15, 50);
            this.HxAmplitude_checkBox.Name = "HxAmplitude_checkBox";
            this.HxAmplitude_checkBox.Size = new System.Drawing.Size(88, 17);
            this.HxAmplitude_checkBox.TabIndex = 0;
            this.HxAmplitude_checkBox.Text = "Hx Amplitude";
            this.HxAmplitude_checkBox.UseVisualStyleBackColor = true;
            this.HxAmplitude_checkBox.Click += new System.EventHandler(this.HxAmplitude_checkBox_Click);
            // 
            // FarFieldCircularPolarization_groupBox
            // 
            this.FarFieldCircularPolarization_groupBox.Controls.Add(this.CombinedPolarization_checkBox);
            this.FarFieldCircularPolarization_groupBox.Controls.Add(this.FarFieldCircularPolarizationAll_checkBox);
            this.FarFieldCircularPolarization_groupBox.Controls.Add(this.LHCP_checkBox);
            this.FarFieldCircularPolarization_groupBox.Controls.Add(this.AxialRatio_checkBox);
            this.FarFieldCircularPolarization_groupBox.Controls.Add(this.RHCP_checkBox);
            this.FarFieldCircularPolarization_groupBox.Controls.Add(this.Cut2CChart_checkBox);
            this.FarFieldCircularPolarization_groupBox.Controls.Add(this.Cut1CChart_checkBox);
            this.FarFieldCircularPolarization_groupBox.Location = new System.Drawing.Point(480, 69);
            this.FarFieldCircularPolarization_groupBox.Name = "FarFieldCircularPolarization_groupBox";
            this.FarFieldCircularPolarization_groupBox.Size = new System.Drawing.Size(158, 234);
            this.FarFieldCircularPolarization_groupBox.TabIndex = 10;
            this.FarFieldCircularPolarization_groupBox.TabStop = false;
            this.FarFieldCircularPolarization_groupBox.Text = "Far-Field Circular Polarization";
            // 
            // CombinedPolarization_checkBox
            // 
            this.CombinedPolarization_checkBox.AutoSize = true;
            this.CombinedPolarization_checkBox.Location = new System.Drawing.Point(15, 50);
            this.CombinedPolarization_checkBox.Name = "CombinedPolarization_checkBox";
            this.CombinedPolarization_checkBox.Size = new System.Drawing.Size(73, 17);
            this.CombinedPolarization_checkBox.TabIndex = 15;
            this.CombinedPolarization_checkBox.Text = "Combined";
            this.CombinedPolarization_checkBox.UseVisualStyleBackColor = true;
            this.CombinedPolarization_checkBox.Click += new System.EventHandler(this.CombinedPolarization_checkBox_Click);
            // 
            // FarFieldCircularPolarizationAll_checkBox
            // 
            this.FarFieldCircularPolarizationAll_checkBox.AutoSize = true;
            this.FarFieldCircularPolarizationAll_checkBox.Location = new System.Drawing.Point(6, 19);
            this.FarFieldCircularPolarizationAll_checkBox.Margin = new System.Windows.Forms.Padding(1);
            this.FarFieldCircularPolarizationAll_checkBox.Name = "FarFieldCircularPolarizationAll_checkBox";
            this.FarFieldCircularPolarizationAll_checkBox.Size = new System.Drawing.Size(37, 17);
            this.FarFieldCircularPolarizationAll_checkBox.TabIndex = 14;
            this.FarFieldCircularPolarizationAll_checkBox.Text = "All";
            this.FarFieldCircularPolarizationAll_checkBox.UseVisualStyleBackColor = true;
            this.FarFieldCircularPolarizationAll_checkBox.Click += new System.EventHandler(this.FarFieldCircularPolarizationAll_checkBox_Click);
            // 
            // LHCP_checkBox
            // 
            this.LHCP_checkBox.AutoSize = true;
            this.LHCP_checkBox.Location = new System.Drawing.Point(15, 151);
            this.LHCP_checkBox.Name = "LHCP_checkBox";
            this.LHCP_checkBox.Size = new System.Drawing.Size(54, 17);
            this.LHCP_checkBox.TabIndex = 4;
            this.LHCP_checkBox.Text = "LHCP";
            this.LHCP_checkBox.UseVisualStyleBackColor = true;
            this.LHCP_checkBox.Click += new System.EventHandler(this.LHCP_checkBox_Click);
            // 
            // AxialRatio_checkBox
            // 
            this.AxialRatio_checkBox.AutoSize = true;
            this.AxialRatio_checkBox.Location = new System.Drawing.Point(15, 177);
            this.AxialRatio_checkBox.Name = "AxialRatio_checkBox";
            this.AxialRatio_checkBox.Size = new System.Drawing.Size(76, 17);
            this.AxialRatio_checkBox.TabIndex = 3;
            this.AxialRatio_checkBox.Text = "Axial Ratio";
            this.AxialRatio_checkBox.UseVisualStyleBackColor = true;
            this.AxialRatio_checkBox.Click += new System.EventHandler(this.AxialRatio_checkBox_Click);
            // 
            // RHCP_checkBox
            // 
            this.RHCP_checkBox.AutoSize = true;
            this.RHCP_checkBox.Location = new System.Drawing.Point(15, 126);
            this.RHCP_checkBox.Name = "RHCP_checkBox";
            this.RHCP_checkBox.Size = new System.Drawing.Size(56, 17);
            this.RHCP_checkBox.TabIndex = 2;
            this.RHCP_checkBox.Text = "RHCP";
            this.RHCP_checkBox.UseVisualStyleBackColor = true;
            this.RHCP_checkBox.Click += new System.EventHandler(this.RHCP_checkBox_Click);
            // 
            // Cut2CChart_checkBox
            // 
            this.Cut2CChart_checkBox.AutoSize = true;
            this.Cut2CChart_checkBox.Location = new System.Drawing.Point(15, 101);
            this.Cut2CChart_checkBox.Name = "Cut2CChart_checkBox";
            this.Cut2CChart_checkBox.Size = new System.Drawing.Size(91, 17);
            this.Cut2CChart_checkBox.TabIndex = 1;
            this.Cut2CChart_checkBox.Text = "2nd Cut Chart";
            this.Cut2CChart_checkBox.UseVisualStyleBackColor = true;
            this.Cut2CChart_checkBox.Click += new System.EventHandler(this.Cut2CChart_checkBox_Click);
            // 
            // Cut1CChart_checkBox
            // 
            this.Cut1CChart_checkBox.AutoSize = true;
            this.Cut1CChart_checkBox.Location = new System.Drawing.Point(15, 75);
            this.Cut1CChart_checkBox.Name = "Cut1CChart_checkBox";
            this.Cut1CChart_checkBox.Size = new System.Drawing.Size(87, 17);
            this.Cut1CChart_checkBox.TabIndex = 0;
            this.Cut1CChart_checkBox.Text = "1st Cut Chart";
            this.Cut1CChart_checkBox.UseVisualStyleBackColor = true;
            this.Cut1CChart_checkBox.Click += new System.EventHandler(this.Cut1CChart_checkBox_Click);
            // 
            // Generate_button
            // 
            this.Generate_button.Location = new System.Drawing.Point(355, 26);
            this.Generate_button.Name = "Generate_button";
            this.Generate_button.Size = new System.Drawing.Size(75, 23);
            this.Generate_button.TabIndex = 11;
            this.Generate_button.Text = "Generate";
            this.Generate_button.UseVisualStyleBackColor = true;
            this.Generate_button.Click += new System.EventHandler(this.Generate_button_Click);
            // 
            // ReportGeneratorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 350);
            this.ControlBox = false;
            this.Controls.Add(this.Generate_button);
            this.Controls.Add(this.FarFieldCircularPolarization_groupBox);
            this.Controls.Add(this.NearField_groupBox);
            this.Controls.Add(this.FarFieldLinearPolarization_groupBox);
            this.Controls.Add(this.BasicChart_groupBox);
            this.Controls.Add(this.General_groupBox);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportGeneratorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report Generator";
            this.panel1.ResumeLayout(false);
            this.General_groupBox.ResumeLayout(false);
            this.General_groupBox.PerformLayout();
            this.BasicChart_groupBox.ResumeLayout(false);
            this.BasicChart_groupBox.PerformLayout();
            this.FarFieldLinearPolarization_groupBox.ResumeLayout(false);
            this.FarFieldLinearPolarization_groupBox.PerformLayout();
            this.NearField_groupBox.ResumeLayout(false);
            this.NearField_groupBox.PerformLayout();
            this.FarFieldCircularPolarization_groupBox.ResumeLayout(false);
            this.FarFieldCircularPolarization_groupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button Close_button;
        private System.Windows.Forms.GroupBox General_groupBox;
        private System.Windows.Forms.GroupBox BasicChart_groupBox;
        private System.Windows.Forms.GroupBox FarFieldLinearPolarization_groupBox;
        private System.Windows.Forms.GroupBox NearField_groupBox;
        private System.Windows.Forms.GroupBox FarFieldCircularPolarization_groupBox;
        private System.Windows.Forms.CheckBox S11PhaseChart_checkBox;
        private System.Windows.Forms.CheckBox S11AmplitudeChart_checkBox;
        private System.Windows.Forms.CheckBox GainChart_checkBox;
        private System.Windows.Forms.CheckBox EfficiencyChart_checkBox;
        private System.Windows.Forms.CheckBox PowerChart_checkBox;
        private System.Windows.Forms.CheckBox HyPhase_checkBox;
        private System.Windows.Forms.CheckBox HxPhase_checkBox;
        private System.Windows.Forms.CheckBox HyAmplitude_checkBox;
        private System.Windows.Forms.CheckBox HxAmplitude_checkBox;
        private System.Windows.Forms.CheckBox AllScans_checkBox;
        private System.Windows.Forms.CheckBox PhiAmplitude_checkBox;
        private System.Windows.Forms.CheckBox ThetaAmplitude_checkBox;
        private System.Windows.Forms.CheckBox Cut2LChart_checkBox;
        private System.Windows.Forms.CheckBox Cut1LChart_checkBox;
        private System.Windows.Forms.CheckBox CombinedLinear_checkBox;
        private System.Windows.Forms.CheckBox LHCP_checkBox;
        private System.Windows.Forms.CheckBox AxialRatio_checkBox;
        private System.Windows.Forms.CheckBox RHCP_checkBox;
        private System.Windows.Forms.CheckBox Cut2CChart_checkBox;
        private System.Windows.Forms.CheckBox Cut1CChart_checkBox;
        private System.Windows.Forms.ComboBox ReportViewType_comboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button Generate_button;
        private System.Windows.Forms.CheckBox BasicChartAll_checkBox;
        private System.Windows.Forms.CheckBox FarFieldLinearPolarizationAll_checkBox;
        private System.Windows.Forms.CheckBox NearFieldAll_checkBox;
        private System.Windows.Forms.CheckBox FarFieldCircularPolarizationAll_checkBox;
        private System.Windows.Forms.CheckBox CombinedPolarization_checkBox;
    }
}

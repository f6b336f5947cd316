namespace SharedControls.Forms
{
    partial class ChartViewPropertiesForm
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.Cancel_button = new System.Windows.Forms.Button();
            this.OK_button = new System.Windows.Forms.Button();
            this.Scale_tabPage = new System.Windows.Forms.TabPage();
            this.XyAutoScale_checkBox = new System.Windows.Forms.CheckBox();
            this.MaxValue_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.MinValue_numericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.AutoScale_checkBox = new System.Windows.Forms.CheckBox();
            this.Properties_tabControl = new System.Windows.Forms.TabControl();
            this.panel1.SuspendLayout();
            this.Scale_tabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxValue_numericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MinValue_numericUpDown)).BeginInit();
            this.Properties_tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.Cancel_button);
            this.panel1.Controls.Add(this.OK_button);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 184);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(396, 32);
            this.panel1.TabIndex = 5;
            // 
            // Cancel_button
            // 
            this.Cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_button.Location = new System.Drawing.Point(286, 5);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new System.Drawing.Size(75, 24);
            this.Cancel_button.TabIndex = 0;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            // 
            // OK_button
            // 
            this.OK_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK_button.Location = new System.Drawing.Point(199, 5);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(75, 24);
            this.OK_button.TabIndex = 1;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            // 
            // Scale_tabPage
            // 
            this.Scale_tabPage.Controls.Add(this.XyAutoScale_checkBox);
            this.Scale_tabPage.Controls.Add(this.MaxValue_numericUpDown);
            this.Scale_tabPage.Controls.Add(this.MinValue_numericUpDown);
            this.Scale_tabPage.Controls.Add(this.label2);
            this.Scale_tabPage.Controls.Add(this.label1);
            this.Scale_tabPage.Controls.Add(this.AutoScale_checkBox);
            this.Scale_tabPage.Location = new System.Drawing.Point(4, 22);
            this.Scale_tabPage.Name = "Scale_tabPage";
            this.Scale_tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Scale_tabPage.Size = new System.Drawing.Size(364, 147);
            this.Scale_tabPage.TabIndex = 0;
            this.Scale_tabPage.Text = "Scale Properties";
            this.Scale_tabPage.UseVisualStyleBackColor = true;
            // 
            // XyAutoScale_checkBox
            // 
            this.XyAutoScale_checkBox.AutoSize = true;
            this.XyAutoScale_checkBox.Checked = true;
            this.XyAutoScale_checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.XyAutoScale_checkBox.Location = new System.Drawing.Point(89, 23);
            this.XyAutoScale_checkBox.Name = "XyAutoScale_checkBox";
            this.XyAutoScale_checkBox.Size = new System.Drawing.Size(65, 17);
            this.XyAutoScale_checkBox.TabIndex = 5;
            this.XyAutoScale_checkBox.Text = "XY Auto";
            this.XyAutoScale_checkBox.UseVisualStyleBackColor = true;
            this.XyAutoScale_checkBox.CheckedChanged += new System.EventHandler(this.XyAutoScale_checkBox_CheckedChanged);
            // 
            // MaxValue_numericUpDown
            // 
            this.MaxValue_numericUpDown.DecimalPlaces = 8;
            this.MaxValue_numericUpDown.Enabled = false;
            this.MaxValue_numericUpDown.Location = new System.Drawing.Point(211, 80);
            this.MaxValue_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.MaxValue_numericUpDown.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.MaxValue_numericUpDown.Name = "MaxValue_numericUpDown";
            this.MaxValue_numericUpDown.Size = new System.Drawing.Size(120, 20);
            this.MaxValue_numericUpDown.TabIndex = 4;
            this.MaxValue_numericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147418112});
            // 
            // MinValue_numericUpDown
            // 
            this.MinValue_numericUpDown.DecimalPlaces = 8;
            this.MinValue_numericUpDown.Enabled = false;
            this.MinValue_numericUpDown.Location = new System.Drawing.Point(56, 80);
            this.MinValue_numericUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.MinValue_numericUpDown.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
            this.MinValue_numericUpDown.Name = "MinValue_numericUpDown";
            this.MinValue_numericUpDown.Size = new System.Drawing.Size(120, 20);
            this.MinValue_numericUpDown.TabIndex = 3;
            this.MinValue_numericUpDown.Value = new decimal(new int[] {
            2,
            0,
            0,
            -2147352576});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Enabled = false;
            this.label2.Location = new System.Drawing.Point(182, 82);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Max:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Enabled = false;
            this.label1.Location = new System.Drawing.Point(23, 82);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Min:";
            // 
            // AutoScale_checkBox
            // 
            this.AutoScale_checkBox.AutoSize = true;
            this.AutoScale_checkBox.Checked = true;
            this.AutoScale_checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AutoScale_checkBox.Location = new System.Drawing.Point(26, 23);
            this.AutoScale_checkBox.Name = "AutoScale_checkBox";
            this.AutoScale_checkBox.Size = new System.Drawing.Size(48, 17);
            this.AutoScale_checkBox.TabIndex = 0;
            this.AutoScale_checkBox.Text = "Auto";
            this.AutoScale_checkBox.UseVisualStyleBackColor = true;
            this.AutoScale_checkBox.CheckedChanged += new System.EventHandler(this.AutoScale_checkBox_CheckedChanged);
            // 
            // Properties_tabControl
            // 
            this.Properties_tabControl.Controls.Add(this.Scale_tabPage);
            this.Properties_tabControl.Location = new System.Drawing.Point(12, 6);
            this.Properties_tabControl.Name = "Properties_tabControl";
            this.Properties_tabControl.SelectedIndex = 0;
            this.Properties_tabControl.Size = new System.Drawing.Size(372, 173);
            this.Properties_tabControl.TabIndex = 6;
            // 
            // ChartViewPropertiesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(396, 216);
            this.Controls.Add(this.Properties_tabControl);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChartViewPropertiesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Properties";
            this.Activated += new System.EventHandler(this.ChartViewPropertiesForm_Activated);
            this.panel1.ResumeLayout(false);
            this.Scale_tabPage.ResumeLayout(false);
            this.Scale_tabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxValue_numericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MinValue_numericUpDown)).EndInit();
            this.Properties_tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button Cancel_button;
        private System.Windows.Forms.Button OK_button;
        private System.Windows.Forms.TabPage Scale_tabPage;
        private System.Windows.Forms.CheckBox XyAutoScale_checkBox;
        private System.Windows.Forms.NumericUpDown MaxValue_numericUpDown;
        private System.Windows.Forms.NumericUpDown MinValue_numericUpDown;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox AutoScale_checkBox;
        private System.Windows.Forms.TabControl Properties_tabControl;
    }
}

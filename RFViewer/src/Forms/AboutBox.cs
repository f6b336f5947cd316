using System;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace RFViewer
{
    public class AboutBox : Form
    {
        private System.ComponentModel.IContainer components = null;
        private PictureBox Logo_pictureBox;
        private Label ProductName_label;
        private Label Version_label;
        private Label Copyright_label;
        private Label CompanyName_label;
        private TextBox Description_textBox;
        private Button OK_button;

        public AboutBox()
        {
            // Must run first: the labels and text box filled below are null until it creates them.
            InitializeComponent();

            var applicationInfo = new ApplicationInfo();
            // The title bar reads "About " followed by the assembly title.
            Text = "About " + applicationInfo.AssemblyTitle;
            ProductName_label.Text = applicationInfo.AssemblyProduct;
            Version_label.Text = "Version " + applicationInfo.AssemblyVersion;
            Copyright_label.Text = applicationInfo.AssemblyCopyright;
            CompanyName_label.Text = applicationInfo.AssemblyCompany;
            Description_textBox.Text = applicationInfo.AssemblyDescription;
        }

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
            this.Logo_pictureBox = new PictureBox();
            this.ProductName_label = new Label();
            this.Version_label = new Label();
            this.Copyright_label = new Label();
            this.CompanyName_label = new Label();
            this.Description_textBox = new TextBox();
            this.OK_button = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.Logo_pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // Logo_pictureBox
            // 
            this.Logo_pictureBox.Location = new Point(12, 12);
            this.Logo_pictureBox.Name = "Logo_pictureBox";
            this.Logo_pictureBox.Size = new Size(130, 200);
            this.Logo_pictureBox.TabIndex = 0;
            this.Logo_pictureBox.TabStop = false;
            // 
            // ProductName_label
            // 
            this.ProductName_label.Location = new Point(154, 12);
            this.ProductName_label.Name = "ProductName_label";
            this.ProductName_label.Size = new Size(260, 17);
            this.ProductName_label.TabIndex = 1;
            // 
            // Version_label
            // 
            this.Version_label.Location = new Point(154, 38);
            this.Version_label.Name = "Version_label";
            this.Version_label.Size = new Size(260, 17);
            this.Version_label.TabIndex = 2;
            // 
            // Copyright_label
            // 
            this.Copyright_label.Location = new Point(154, 64);
            this.Copyright_label.Name = "Copyright_label";
            this.Copyright_label.Size = new Size(260, 17);
            this.Copyright_label.TabIndex = 3;
            // 
            // CompanyName_label
            // 
            this.CompanyName_label.Location = new Point(154, 90);
            this.CompanyName_label.Name = "CompanyName_label";
            this.CompanyName_label.Size = new Size(260, 17);
            this.CompanyName_label.TabIndex = 4;
            // 
            // Description_textBox
            // 
            this.Description_textBox.Location = new Point(154, 116);
            this.Description_textBox.Multiline = true;
            this.Description_textBox.Name = "Description_textBox";
            this.Description_textBox.ReadOnly = true;
            this.Description_textBox.ScrollBars = ScrollBars.Both;
            this.Description_textBox.Size = new Size(260, 96);
            this.Description_textBox.TabIndex = 5;
            this.Description_textBox.TabStop = false;
            // 
            // OK_button
            // 
            this.OK_button.DialogResult = DialogResult.OK;
            this.OK_button.Location = new Point(339, 222);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new Size(75, 23);
            this.OK_button.TabIndex = 0;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            // 
            // AboutBox
            // 
            this.AcceptButton = this.OK_button;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.OK_button;
            this.ClientSize = new Size(426, 255);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.Description_textBox);
            this.Controls.Add(this.CompanyName_label);
            this.Controls.Add(this.Copyright_label);
            this.Controls.Add(this.Version_label);
            this.Controls.Add(this.ProductName_label);
            this.Controls.Add(this.Logo_pictureBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.Logo_pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

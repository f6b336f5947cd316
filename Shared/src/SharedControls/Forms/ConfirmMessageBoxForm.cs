/*
 * Builds a confirmation dialog whose look the constructor chooses from question and yesNoCancel,
 * working on the controls that InitializeComponent must create first. Each button closes the form
 * through its DialogResult, and the caller then reads that result and DoNotCheckboxChecked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SharedControls
{
    public class ConfirmMessageBoxForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label Message_label;
        private CheckBox DoNotAsk_checkBox;
        private FlowLayoutPanel Buttons_panel;
        private Button Yes_button;
        private Button No_button;
        private Button Cancel_button;

        /// <summary>
        /// Without a question the box is a plain message with an OK button and no check box.
        /// A question shows the check box with checkBoxText and OK/Cancel buttons, or
        /// Yes/No/Cancel when yesNoCancel is true.
        /// </summary>
        public ConfirmMessageBoxForm(string caption, string message, string checkBoxText, bool question, bool yesNoCancel = false)
        {
            InitializeComponent();

            Text = caption;
            Message_label.Text = message;
            DoNotAsk_checkBox.Text = checkBoxText;
            DoNotAsk_checkBox.Visible = question;

            if (!question)
            {
                Yes_button.Text = "OK";
                Yes_button.DialogResult = DialogResult.OK;
                No_button.Visible = false;
                Cancel_button.Visible = false;
                // With Cancel hidden, Esc is routed to the OK button, so closing the box by key
                // also gives DialogResult.OK.
                CancelButton = Yes_button;
            }
            else if (!yesNoCancel)
            {
                // OK/Cancel case: the Yes button becomes OK, while Cancel keeps its Cancel result
                // and its Esc binding from InitializeComponent.
                Yes_button.Text = "OK";
                Yes_button.DialogResult = DialogResult.OK;
                No_button.Visible = false;
            }
        }

        public bool DoNotCheckboxChecked
        {
            get { return DoNotAsk_checkBox.Checked; }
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
            this.Message_label = new Label();
            this.DoNotAsk_checkBox = new CheckBox();
            this.Buttons_panel = new FlowLayoutPanel();
            this.Yes_button = new Button();
            this.No_button = new Button();
            this.Cancel_button = new Button();
            this.Buttons_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Message_label
            // 
            this.Message_label.Location = new Point(12, 12);
            this.Message_label.Name = "Message_label";
            this.Message_label.Size = new Size(360, 64);
            this.Message_label.TabIndex = 0;
            // 
            // DoNotAsk_checkBox
            // 
            this.DoNotAsk_checkBox.AutoSize = true;
            this.DoNotAsk_checkBox.Location = new Point(15, 82);
            this.DoNotAsk_checkBox.Name = "DoNotAsk_checkBox";
            this.DoNotAsk_checkBox.TabIndex = 1;
            this.DoNotAsk_checkBox.UseVisualStyleBackColor = true;
            // 
            // Buttons_panel
            // 
            this.Buttons_panel.Controls.Add(this.Cancel_button);
            this.Buttons_panel.Controls.Add(this.No_button);
            this.Buttons_panel.Controls.Add(this.Yes_button);
            this.Buttons_panel.Dock = DockStyle.Bottom;
            this.Buttons_panel.FlowDirection = FlowDirection.RightToLeft;
            this.Buttons_panel.Location = new Point(0, 108);
            this.Buttons_panel.Name = "Buttons_panel";
            this.Buttons_panel.Padding = new Padding(0, 0, 6, 0);
            this.Buttons_panel.Size = new Size(384, 33);
            this.Buttons_panel.TabIndex = 2;
            // 
            // Yes_button
            // 
            this.Yes_button.DialogResult = DialogResult.Yes;
            this.Yes_button.Name = "Yes_button";
            this.Yes_button.Size = new Size(75, 23);
            this.Yes_button.TabIndex = 0;
            this.Yes_button.Text = "Yes";
            this.Yes_button.UseVisualStyleBackColor = true;
            // 
            // No_button
            // 
            this.No_button.DialogResult = DialogResult.No;
            this.No_button.Name = "No_button";
            this.No_button.Size = new Size(75, 23);
            this.No_button.TabIndex = 1;
            this.No_button.Text = "No";
            this.No_button.UseVisualStyleBackColor = true;
            // 
            // Cancel_button
            // 
            this.Cancel_button.DialogResult = DialogResult.Cancel;
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new Size(75, 23);
            this.Cancel_button.TabIndex = 2;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            // 
            // ConfirmMessageBoxForm
            // 
            this.AcceptButton = this.Yes_button;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Cancel_button;
            this.ClientSize = new Size(384, 141);
            this.Controls.Add(this.Buttons_panel);
            this.Controls.Add(this.DoNotAsk_checkBox);
            this.Controls.Add(this.Message_label);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfirmMessageBoxForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Buttons_panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * A fixed-size modal dialog for viewing or editing a multi-line note through the Note property.
 * The OK and Cancel buttons carry DialogResult values, so either one closes a ShowDialog call with
 * that result. With ControlBox off, the form has no title-bar close button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RFViewer.Forms
{
    public class NoteForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox Note_textBox;
        private Button Cancel_button;
        private Button OK_button;

        public NoteForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The note is kept only in the text box. Callers set it before showing the dialog and read
        /// it back after it closes.
        /// </summary>
        public string Note
        {
            get
            {
                return Note_textBox.Text;
            }
            set
            {
                Note_textBox.Text = value;
            }
        }

        private void OK_button_Click(object sender, EventArgs e)
        {

        }

        private void Cancel_button_Click(object sender, EventArgs e)
        {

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
            this.Note_textBox = new TextBox();
            this.Cancel_button = new Button();
            this.OK_button = new Button();
            this.SuspendLayout();
            // 
            // Note_textBox
            // 
            this.Note_textBox.Location = new Point(4, 5);
            this.Note_textBox.Margin = new Padding(1, 1, 1, 1);
            this.Note_textBox.Multiline = true;
            this.Note_textBox.Name = "Note_textBox";
            this.Note_textBox.Size = new Size(442, 93);
            this.Note_textBox.TabIndex = 0;
            // 
            // Cancel_button
            // 
            this.Cancel_button.DialogResult = DialogResult.Cancel;
            this.Cancel_button.Location = new Point(232, 127);
            this.Cancel_button.Margin = new Padding(1, 1, 1, 1);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new Size(75, 23);
            this.Cancel_button.TabIndex = 1;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            this.Cancel_button.Click += new EventHandler(this.Cancel_button_Click);
            // 
            // OK_button
            // 
            this.OK_button.DialogResult = DialogResult.OK;
            this.OK_button.Location = new Point(126, 127);
            this.OK_button.Margin = new Padding(1, 1, 1, 1);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new Size(75, 23);
            this.OK_button.TabIndex = 2;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            this.OK_button.Click += new EventHandler(this.OK_button_Click);
            // 
            // NoteForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(453, 162);
            this.ControlBox = false;
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.Cancel_button);
            this.Controls.Add(this.Note_textBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Margin = new Padding(1, 1, 1, 1);
            this.Name = "NoteForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Note";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

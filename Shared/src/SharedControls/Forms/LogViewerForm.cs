/*
 * Opens a window showing the current trace log. ShowLog first reads the whole file into memory
 * line by line and only then creates the form. It shows the form as a window owned by owner and
 * moves the caret to the end so the newest lines are in view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SharedControls.Forms
{
    public class LogViewerForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox Log_textBox;

        public LogViewerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the current log file read-only, scrolled to its newest line. The logger keeps the
        /// file open for writing, so it is read with FileShare.ReadWrite.
        /// </summary>
        public static void ShowLog(IWin32Window owner)
        {
            string fileName = Shared.Trace.CurrentFileName();
            var lines = new List<string>();

            // A missing log file makes the FileStream throw here, before any form is created.
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }

            var form = new LogViewerForm();
            form.Text = "Log - " + fileName;
            form.Log_textBox.Lines = lines.ToArray();
            // ScrollToCaret has effect only once the text box's handle exists, which Show creates,
            // so the caret lines come after it.
            form.Show(owner);
            form.Log_textBox.SelectionStart = form.Log_textBox.TextLength;
            form.Log_textBox.ScrollToCaret();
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
            this.Log_textBox = new TextBox();
            this.SuspendLayout();
            // 
            // Log_textBox
            // 
            this.Log_textBox.Dock = DockStyle.Fill;
            this.Log_textBox.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.Log_textBox.Multiline = true;
            this.Log_textBox.Name = "Log_textBox";
            this.Log_textBox.ReadOnly = true;
            this.Log_textBox.ScrollBars = ScrollBars.Both;
            this.Log_textBox.TabIndex = 0;
            this.Log_textBox.WordWrap = false;
            // 
            // LogViewerForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 500);
            this.Controls.Add(this.Log_textBox);
            this.Name = "LogViewerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Log";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

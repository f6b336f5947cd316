/*
 * Shows a loader's progress and lets the user ask it to stop. The loader raises its progress event
 * with one shared UpdateEventArgs. OnLoadingUpdateEvent answers with the cancel flag at once and
 * posts copies of the values to the UI thread for ShowProgress. The Cancel button only sets the
 * volatile flag, so the loader learns of it on its next update.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SharedControls.Forms
{
    public class LoadingProgressForm : Form
    {
        /// <summary>
        /// Progress raised by the loader; the same instance is reused for every update, and the
        /// loader stops once Cancel comes back true.
        /// </summary>
        public class UpdateEventArgs : EventArgs
        {
            public int Min { get; set; }
            public int Max { get; set; }
            public int Value { get; set; }
            public string MessageText { get; set; }
            public bool Cancel { get; set; }
        }

        private System.ComponentModel.IContainer components = null;
        private Label Message_label;
        private ProgressBar Loading_progressBar;
        private Button Cancel_button;
        /// <summary>
        /// Written on the UI thread by the button and read on the loader's thread; volatile makes
        /// the write visible there without a lock.
        /// </summary>
        private volatile bool _cancel;

        public LoadingProgressForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised on the loader's thread. The cancel flag is handed back at once; the display is
        /// updated later on the UI thread with the values copied now.
        /// </summary>
        public void OnLoadingUpdateEvent(object sender, EventArgs e)
        {
            var args = (UpdateEventArgs)e;
            args.Cancel = _cancel;

            int min = args.Min;
            int max = args.Max;
            int value = args.Value;
            string text = args.MessageText;

            if (InvokeRequired)
            {
                // BeginInvoke does not wait for the UI thread, so the loader is not held up while
                // the bar repaints.
                BeginInvoke(new MethodInvoker(() => ShowProgress(min, max, value, text)));
            }
            else
            {
                ShowProgress(min, max, value, text);
            }
        }

        private void ShowProgress(int min, int max, int value, string text)
        {
            Loading_progressBar.Minimum = min;
            Loading_progressBar.Maximum = max;
            // The ProgressBar throws when Value is outside Minimum..Maximum, so the new range is
            // set before the value; a range of 0..50 after 0..100 still accepts 40.
            Loading_progressBar.Value = value;
            Message_label.Text = text;
        }

        private void Cancel_button_Click(object sender, EventArgs e)
        {
            _cancel = true;
            Cancel_button.Enabled = false;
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
            this.Loading_progressBar = new ProgressBar();
            this.Cancel_button = new Button();
            this.SuspendLayout();
            // 
            // Message_label
            // 
            this.Message_label.AutoEllipsis = true;
            this.Message_label.Location = new Point(12, 9);
            this.Message_label.Name = "Message_label";
            this.Message_label.Size = new Size(410, 20);
            this.Message_label.TabIndex = 0;
            // 
            // Loading_progressBar
            // 
            this.Loading_progressBar.Location = new Point(12, 32);
            this.Loading_progressBar.Name = "Loading_progressBar";
            this.Loading_progressBar.Size = new Size(410, 20);
            this.Loading_progressBar.TabIndex = 1;
            // 
            // Cancel_button
            // 
            this.Cancel_button.Location = new Point(347, 62);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new Size(75, 23);
            this.Cancel_button.TabIndex = 2;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            this.Cancel_button.Click += new EventHandler(this.Cancel_button_Click);
            // 
            // LoadingProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(434, 95);
            this.ControlBox = false;
            this.Controls.Add(this.Cancel_button);
            this.Controls.Add(this.Loading_progressBar);
            this.Controls.Add(this.Message_label);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "LoadingProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Loading";
            this.ResumeLayout(false);
        }
    }
}

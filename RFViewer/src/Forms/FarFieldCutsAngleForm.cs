/*
 * A small tool window whose two track bars pick the phi angles of two far-field cuts. The owner
 * sets the bars' ranges and values, listens to their Scroll events and assigns PhiCoordinate; each
 * bar's ValueChanged then rewrites both labels with the phi found at the bar's position. When the
 * user closes the window, it is hidden rather than destroyed, so it can be shown again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace RFViewer
{
    public class FarFieldCutsAngleForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label FirstCutAngle_label;
        private Label SecondCutAngle_label;
        /// <summary>
        /// Public so the owner sets their range and value and listens to Scroll directly.
        /// </summary>
        public TrackBar FirstCutAngle_trackBar;
        public TrackBar SecondCutAngle_trackBar;
        /// <summary>
        /// Null until PhiCoordinate is set; until then PhiText gives empty text.
        /// </summary>
        private ValuesArray _phiCoordinate;

        public FarFieldCutsAngleForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Phi values indexed by the track bar positions; the labels show the phi at each bar's
        /// value, e.g. index 18 of 73 values from 0 to 360 shows "90.00".
        /// </summary>
        public ValuesArray PhiCoordinate
        {
            // Set-only, and it refreshes the labels at once so they match the bars' current
            // positions.
            set
            {
                _phiCoordinate = value;
                UpdateLabels();
            }
        }

        private void UpdateLabels()
        {
            FirstCutAngle_label.Text = "First cut phi: " + PhiText(FirstCutAngle_trackBar.Value);
            SecondCutAngle_label.Text = "Second cut phi: " + PhiText(SecondCutAngle_trackBar.Value);
        }

        private string PhiText(int index)
        {
            // An index past the end gives empty text instead of an exception, e.g. index 80 with
            // 73 values.
            if (_phiCoordinate == null || index >= _phiCoordinate.Values.Length)
                return "";
            // Two decimals and a degree sign, e.g. 45 becomes "45.00°".
            return _phiCoordinate.Values[index].ToString("0.00") + "°";
        }

        /// <summary>
        /// Both bars share this handler, so moving either rewrites both labels.
        /// </summary>
        private void CutAngle_trackBar_ValueChanged(object sender, EventArgs e)
        {
            UpdateLabels();
        }

        /// <summary>
        /// The owner keeps one instance and shows it again, so closing by the user only hides it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Other reasons, such as application exit or the owner closing, are not cancelled, so
            // the window really closes then.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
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
            this.FirstCutAngle_label = new Label();
            this.FirstCutAngle_trackBar = new TrackBar();
            this.SecondCutAngle_label = new Label();
            this.SecondCutAngle_trackBar = new TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.FirstCutAngle_trackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SecondCutAngle_trackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // FirstCutAngle_label
            // 
            this.FirstCutAngle_label.Location = new Point(12, 9);
            this.FirstCutAngle_label.Name = "FirstCutAngle_label";
            this.FirstCutAngle_label.Size = new Size(300, 17);
            this.FirstCutAngle_label.TabIndex = 0;
            this.FirstCutAngle_label.Text = "First cut phi:";
            // 
            // FirstCutAngle_trackBar
            // 
            this.FirstCutAngle_trackBar.Location = new Point(12, 29);
            this.FirstCutAngle_trackBar.Name = "FirstCutAngle_trackBar";
            this.FirstCutAngle_trackBar.Size = new Size(300, 45);
            this.FirstCutAngle_trackBar.TabIndex = 1;
            this.FirstCutAngle_trackBar.TickStyle = TickStyle.None;
            this.FirstCutAngle_trackBar.ValueChanged += new EventHandler(this.CutAngle_trackBar_ValueChanged);
            // 
            // SecondCutAngle_label
            // 
            this.SecondCutAngle_label.Location = new Point(12, 77);
            this.SecondCutAngle_label.Name = "SecondCutAngle_label";
            this.SecondCutAngle_label.Size = new Size(300, 17);
            this.SecondCutAngle_label.TabIndex = 2;
            this.SecondCutAngle_label.Text = "Second cut phi:";
            // 
            // SecondCutAngle_trackBar
            // 
            this.SecondCutAngle_trackBar.Location = new Point(12, 97);
            this.SecondCutAngle_trackBar.Name = "SecondCutAngle_trackBar";
            this.SecondCutAngle_trackBar.Size = new Size(300, 45);
            this.SecondCutAngle_trackBar.TabIndex = 3;
            this.SecondCutAngle_trackBar.TickStyle = TickStyle.None;
            this.SecondCutAngle_trackBar.ValueChanged += new EventHandler(this.CutAngle_trackBar_ValueChanged);
            // 
            // FarFieldCutsAngleForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(324, 145);
            this.Controls.Add(this.SecondCutAngle_trackBar);
            this.Controls.Add(this.SecondCutAngle_label);
            this.Controls.Add(this.FirstCutAngle_trackBar);
            this.Controls.Add(this.FirstCutAngle_label);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FarFieldCutsAngleForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Far-Field Cuts";
            ((System.ComponentModel.ISupportInitialize)(this.FirstCutAngle_trackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SecondCutAngle_trackBar)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

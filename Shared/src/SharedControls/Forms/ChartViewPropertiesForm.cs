/*
 * Exposes the dialog's scale settings as properties that read and write its controls directly, so
 * a caller sets them before showing the form and reads them back after it closes with OK or
 * Cancel. The Auto and XY Auto checkboxes are kept mutually exclusive by their CheckedChanged
 * handlers and by the Activated handler. The Min/Max inputs are enabled only while neither box is
 * checked.
 */
using System;
using System.Windows.Forms;

namespace SharedControls.Forms
{
    public partial class ChartViewPropertiesForm : Form
    {
        public ChartViewPropertiesForm()
        {
            InitializeComponent();
        }
        public bool Auto
        {
            set { AutoScale_checkBox.Checked = value; }
            get { return AutoScale_checkBox.Checked; }
        }
        
        public bool XyAuto
        {
            set { XyAutoScale_checkBox.Checked = value; }
            get { return XyAutoScale_checkBox.Checked; }
        }

        /// <summary>
        /// Assigning a value outside the up-down's Minimum/Maximum range throws
        /// ArgumentOutOfRangeException, so callers must clamp the value first.
        /// </summary>
        public decimal MinValue
        {
            set { MinValue_numericUpDown.Value = value; }
            get { return MinValue_numericUpDown.Value; }
        }

        public decimal MaxValue
        {
            set { MaxValue_numericUpDown.Value = value; }
            get { return MaxValue_numericUpDown.Value; }
        }

        /// <summary>
        /// Setting XyAutoScale_checkBox here fires its own handler, which recomputes the same
        /// enabled state. When Auto is checked, the Min/Max inputs end up disabled either way.
        /// </summary>
        private void AutoScale_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (AutoScale_checkBox.Checked)
            {
                XyAutoScale_checkBox.Checked = false;
            }
            MinValue_numericUpDown.Enabled = !AutoScale_checkBox.Checked && !XyAutoScale_checkBox.Checked;
            MaxValue_numericUpDown.Enabled = !AutoScale_checkBox.Checked && !XyAutoScale_checkBox.Checked;
        }

        /// <summary>
        /// Checking XY Auto clears Auto; the Min/Max enabled state is then recomputed from both boxes.
        /// </summary>
        private void XyAutoScale_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (XyAutoScale_checkBox.Checked)
            {
                AutoScale_checkBox.Checked = false;
            }            
            MinValue_numericUpDown.Enabled = !AutoScale_checkBox.Checked && !XyAutoScale_checkBox.Checked;
            MaxValue_numericUpDown.Enabled = !AutoScale_checkBox.Checked && !XyAutoScale_checkBox.Checked;
        }

        /// <summary>
        /// Reconciles the boxes each time the form is activated. If both are checked, the first
        /// branch clears XY Auto, so Auto wins; Min/Max enabling is then refreshed from the result.
        /// </summary>
        private void ChartViewPropertiesForm_Activated(object sender, EventArgs e)
        {
            if(AutoScale_checkBox.Checked)
            {
                XyAutoScale_checkBox.Checked = false;
            }
            if (XyAutoScale_checkBox.Checked)
            {
                AutoScale_checkBox.Checked = false;
            }
            MinValue_numericUpDown.Enabled = !AutoScale_checkBox.Checked && !XyAutoScale_checkBox.Checked;
            MaxValue_numericUpDown.Enabled = !AutoScale_checkBox.Checked && !XyAutoScale_checkBox.Checked;
        }
    }
}

/*
 * A modal dialog for editing a scan: name, description, a two-column grid of parameters, and the
 * VNA, power meter, DAQ and scanner type. The constructor fills each device list from the
 * instrument and DAQ managers, preselects the first real device and, for fixed-frequency,
 * sweep-frequency and S11 nodes, shows the default parameters of a new scan of that type.
 * SetValues then loads an existing scan. After the dialog closes, GetValues writes the edits into
 * the caller's dictionary and device references. Each grid row keeps its source Parameter in Tag,
 * from which GetValues rebuilds typed values out of the edited text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace RFViewer.Forms
{
    /// <summary>
    /// Name, description, parameters and hardware of a scan. A new form lists the parameters of
    /// the scan type's script; SetValues replaces them with a scan's own.
    /// </summary>
    public class RFPropertiesForm : Form
    {
        /// <summary>
        /// First entry of each device list. It is a string, so when it is selected, the as casts in
        /// GetValues turn it into null.
        /// </summary>
        private const string NoneItem = "None";

        private System.ComponentModel.IContainer components = null;
        private Label Name_label;
        private TextBox Name_textBox;
        private Label Description_label;
        private TextBox Description_textBox;
        private DataGridView Parameters_dataGridView;
        private Label Instrument_label;
        private ComboBox Instrument_comboBox;
        private Label PowerMeter_label;
        private ComboBox PowerMeter_comboBox;
        private Label Daq_label;
        private ComboBox Daq_comboBox;
        private Label ScannerType_label;
        private ComboBox ScannerType_comboBox;
        private Button OK_button;
        private Button Cancel_button;

        public RFPropertiesForm(EMNodeType type)
        {
            InitializeComponent();

            // Instruments are told apart by the mode their definition file gives them.
            Instrument_comboBox.Items.Add(NoneItem);
            // An instrument with both flags appears in both lists.
            PowerMeter_comboBox.Items.Add(NoneItem);
            foreach (Instrument instrument in InstrumentManager.GetInstrumentManager().InstrumentList)
            {
                if (instrument.IsVNA)
                    Instrument_comboBox.Items.Add(instrument);
                if (instrument.IsPM)
                    PowerMeter_comboBox.Items.Add(instrument);
            }
            Daq_comboBox.Items.Add(NoneItem);
            foreach (Daq daq in DaqManager.GetDaqManager().DaqList)
            {
                Daq_comboBox.Items.Add(daq);
            }
            foreach (Scanner.ScannerType scannerType in Enum.GetValues(typeof(Scanner.ScannerType)))
            {
                ScannerType_comboBox.Items.Add(scannerType);
            }

            // The first device of each kind is preselected, and the scanner type follows the DAQ.
            Instrument_comboBox.SelectedIndex = Instrument_comboBox.Items.Count > 1 ? 1 : 0;
            // Index 1 is the first real device when one exists; otherwise index 0, "None".
            PowerMeter_comboBox.SelectedIndex = PowerMeter_comboBox.Items.Count > 1 ? 1 : 0;
            Daq_comboBox.SelectedIndex = Daq_comboBox.Items.Count > 1 ? 1 : 0;
            // The DAQ's scanner board Id is used as the scanner type. With "None" selected, the as
            // cast gives null and the type falls back to ScannerType.None.
            ScannerType_comboBox.SelectedItem = (Daq_comboBox.SelectedItem as Daq)?.ScannerBoard.Id ?? Scanner.ScannerType.None;

            // Any other node type maps to None and leaves the grid empty.
            Scan.ScanType scanType = type switch
            {
                EMNodeType.FixedFrequency => Scan.ScanType.FixedFrequency,
                EMNodeType.SweepFrequency => Scan.ScanType.SweepFrequency,
                EMNodeType.S11 => Scan.ScanType.S11,
                _ => Scan.ScanType.None
            };
            if (scanType != Scan.ScanType.None)
            {
                // A new scan of this type is built only to supply its default parameter set.
                ShowParameters(new InstrumentScan(scanType, null, null).Parameters);
            }
        }

        public string ScanName
        {
            get { return Name_textBox.Text; }
            set { Name_textBox.Text = value; }
        }

        public string ScanDescription
        {
            get { return Description_textBox.Text; }
            set { Description_textBox.Text = value; }
        }

        /// <summary>
        /// Adds a copy of every listed parameter, holding the edited value, to parameters. A value
        /// whose text was not changed is passed on as it was.
        /// </summary>
        public void GetValues(ref ParametersDictionary parameters, ref Instrument instrument, ref Instrument powerMeter, ref Daq daq, ref Scanner.ScannerType scannerType)
        {
            // Commits a cell still being edited; without this, the text being typed would not yet
            // be in the cell's Value.
            Parameters_dataGridView.EndEdit();
            foreach (DataGridViewRow row in Parameters_dataGridView.Rows)
            {
                Parameter source = (Parameter)row.Tag;
                // An empty cell can hold null, which is treated as empty text.
                string text = row.Cells[1].Value as string ?? "";
                Parameter parameter = new Parameter(source);
                // The edited text is compared with the text the row was shown with. Unchanged text
                // keeps the original value object; changed text is parsed by CreateParameter
                // according to the parameter's type.
                parameter.ParamValue = text == ValueText(source) ? source.ParamValue
                    : Parameter.CreateParameter(source.ParamName, source.ParamType.ToString(), text).ParamValue;
                // Entries are keyed by parameter name, so each row writes the entry of the same
                // name.
                parameters[parameter.ParamName] = parameter;
            }

            instrument = Instrument_comboBox.SelectedItem as Instrument;
            powerMeter = PowerMeter_comboBox.SelectedItem as Instrument;
            daq = Daq_comboBox.SelectedItem as Daq;
            // An unboxing cast, so it needs a selected scanner type.
            scannerType = (Scanner.ScannerType)ScannerType_comboBox.SelectedItem;
        }

        public void SetValues(ParametersDictionary parameters, Instrument instrument, Instrument powerMeter, Daq daq, Scanner.ScannerType scannerType)
        {
            ShowParameters(parameters);
            // The cast to object lets ?? pair a device with the "None" string; a null device
            // selects "None".
            Select(Instrument_comboBox, (object)instrument ?? NoneItem);
            Select(PowerMeter_comboBox, (object)powerMeter ?? NoneItem);
            Select(Daq_comboBox, (object)daq ?? NoneItem);
            Select(ScannerType_comboBox, scannerType);
        }

        /// <summary>
        /// Clears first, so SetValues replaces the default rows shown by the constructor rather
        /// than adding to them.
        /// </summary>
        private void ShowParameters(ParametersDictionary parameters)
        {
            Parameters_dataGridView.Rows.Clear();
            foreach (Parameter parameter in parameters.Values)
            {
                // Rows.Add returns the new row's index, which is used to attach the Parameter that
                // GetValues reads back.
                int index = Parameters_dataGridView.Rows.Add(parameter.ParamName, ValueText(parameter));
                Parameters_dataGridView.Rows[index].Tag = parameter;
            }
        }

        /// <summary>
        /// The value as text in the form Parameter.CreateParameter reads back, as a project file
        /// stores it.
        /// </summary>
        private static string ValueText(Parameter parameter)
        {
            object value = parameter.ParamValue;
            // A missing value is shown as an empty cell.
            if (value == null)
                return "";

            switch (parameter.ParamType)
            {
                case Parameter.ParamTypeDef.Enum:
                    // An enum is shown as its integer value, e.g. the member with value 2 shows
                    // "2", not its name.
                    return ((int)value).ToString();
                case Parameter.ParamTypeDef.ByteArray:
                    return Parameter.ToString((byte[])value);
                case Parameter.ParamTypeDef.UShortArray:
                    return Parameter.ToString((ushort[])value);
                case Parameter.ParamTypeDef.LongArray:
                    return Parameter.ToString((long[])value);
                case Parameter.ParamTypeDef.FloatArray:
                    return Parameter.ToString((float[])value);
                case Parameter.ParamTypeDef.DoubleArray:
                    return Parameter.ToString((double[])value);
                case Parameter.ParamTypeDef.CellArray:
                    return Parameter.ToString((CellProperties[])value);
                default:
                    // Scalars and strings use their own ToString.
                    return value.ToString();
            }
        }

        /// <summary>
        /// A device the lists do not hold (no longer found, or of another mode) is added, so the
        /// scan keeps it unless the user picks another.
        /// </summary>
        private static void Select(ComboBox comboBox, object item)
        {
            // Contains compares with Equals. A saved device not in the list is appended at the end
            // and then selected.
            if (!comboBox.Items.Contains(item))
                comboBox.Items.Add(item);
            comboBox.SelectedItem = item;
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
            this.Name_label = new Label();
            this.Name_textBox = new TextBox();
            this.Description_label = new Label();
            this.Description_textBox = new TextBox();
            this.Parameters_dataGridView = new DataGridView();
            this.Instrument_label = new Label();
            this.Instrument_comboBox = new ComboBox();
            this.PowerMeter_label = new Label();
            this.PowerMeter_comboBox = new ComboBox();
            this.Daq_label = new Label();
            this.Daq_comboBox = new ComboBox();
            this.ScannerType_label = new Label();
            this.ScannerType_comboBox = new ComboBox();
            this.OK_button = new Button();
            this.Cancel_button = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.Parameters_dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // Name_label
            // 
            this.Name_label.AutoSize = true;
            this.Name_label.Location = new Point(12, 15);
            this.Name_label.Name = "Name_label";
            this.Name_label.Text = "Name:";
            // 
            // Name_textBox
            // 
            this.Name_textBox.Location = new Point(100, 12);
            this.Name_textBox.Name = "Name_textBox";
            this.Name_textBox.Size = new Size(340, 20);
            this.Name_textBox.TabIndex = 0;
            // 
            // Description_label
            // 
            this.Description_label.AutoSize = true;
            this.Description_label.Location = new Point(12, 41);
            this.Description_label.Name = "Description_label";
            this.Description_label.Text = "Description:";
            // 
            // Description_textBox
            // 
            this.Description_textBox.Location = new Point(100, 38);
            this.Description_textBox.Name = "Description_textBox";
            this.Description_textBox.Size = new Size(340, 20);
            this.Description_textBox.TabIndex = 1;
            // 
            // Parameters_dataGridView
            // 
            this.Parameters_dataGridView.AllowUserToAddRows = false;
            this.Parameters_dataGridView.AllowUserToDeleteRows = false;
            this.Parameters_dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.Parameters_dataGridView.Columns.Add("Parameter_column", "Parameter");
            this.Parameters_dataGridView.Columns.Add("Value_column", "Value");
            this.Parameters_dataGridView.Columns[0].ReadOnly = true;
            this.Parameters_dataGridView.Location = new Point(12, 66);
            this.Parameters_dataGridView.Name = "Parameters_dataGridView";
            this.Parameters_dataGridView.RowHeadersVisible = false;
            this.Parameters_dataGridView.Size = new Size(428, 200);
            this.Parameters_dataGridView.TabIndex = 2;
            // 
            // Instrument_label
            // 
            this.Instrument_label.AutoSize = true;
            this.Instrument_label.Location = new Point(12, 279);
            this.Instrument_label.Name = "Instrument_label";
            this.Instrument_label.Text = "VNA:";
            // 
            // Instrument_comboBox
            // 
            this.Instrument_comboBox.DisplayMember = "Name";
            this.Instrument_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Instrument_comboBox.Location = new Point(100, 276);
            this.Instrument_comboBox.Name = "Instrument_comboBox";
            this.Instrument_comboBox.Size = new Size(340, 21);
            this.Instrument_comboBox.TabIndex = 3;
            // 
            // PowerMeter_label
            // 
            this.PowerMeter_label.AutoSize = true;
            this.PowerMeter_label.Location = new Point(12, 306);
            this.PowerMeter_label.Name = "PowerMeter_label";
            this.PowerMeter_label.Text = "Power Meter:";
            // 
            // PowerMeter_comboBox
            // 
            this.PowerMeter_comboBox.DisplayMember = "Name";
            this.PowerMeter_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.PowerMeter_comboBox.Location = new Point(100, 303);
            this.PowerMeter_comboBox.Name = "PowerMeter_comboBox";
            this.PowerMeter_comboBox.Size = new Size(340, 21);
            this.PowerMeter_comboBox.TabIndex = 4;
            // 
            // Daq_label
            // 
            this.Daq_label.AutoSize = true;
            this.Daq_label.Location = new Point(12, 333);
            this.Daq_label.Name = "Daq_label";
            this.Daq_label.Text = "RFS:";
            // 
            // Daq_comboBox
            // 
            this.Daq_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Daq_comboBox.Location = new Point(100, 330);
            this.Daq_comboBox.Name = "Daq_comboBox";
            this.Daq_comboBox.Size = new Size(340, 21);
            this.Daq_comboBox.TabIndex = 5;
            // 
            // ScannerType_label
            // 
            this.ScannerType_label.AutoSize = true;
            this.ScannerType_label.Location = new Point(12, 360);
            this.ScannerType_label.Name = "ScannerType_label";
            this.ScannerType_label.Text = "Scanner Type:";
            // 
            // ScannerType_comboBox
            // 
            this.ScannerType_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ScannerType_comboBox.Location = new Point(100, 357);
            this.ScannerType_comboBox.Name = "ScannerType_comboBox";
            this.ScannerType_comboBox.Size = new Size(340, 21);
            this.ScannerType_comboBox.TabIndex = 6;
            // 
            // OK_button
            // 
            this.OK_button.DialogResult = DialogResult.OK;
            this.OK_button.Location = new Point(284, 392);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new Size(75, 23);
            this.OK_button.TabIndex = 7;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            // 
            // Cancel_button
            // 
            this.Cancel_button.DialogResult = DialogResult.Cancel;
            this.Cancel_button.Location = new Point(365, 392);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new Size(75, 23);
            this.Cancel_button.TabIndex = 8;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            // 
            // RFPropertiesForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Cancel_button;
            this.ClientSize = new Size(452, 427);
            this.Controls.Add(this.Name_label);
            this.Controls.Add(this.Name_textBox);
            this.Controls.Add(this.Description_label);
            this.Controls.Add(this.Description_textBox);
            this.Controls.Add(this.Parameters_dataGridView);
            this.Controls.Add(this.Instrument_label);
            this.Controls.Add(this.Instrument_comboBox);
            this.Controls.Add(this.PowerMeter_label);
            this.Controls.Add(this.PowerMeter_comboBox);
            this.Controls.Add(this.Daq_label);
            this.Controls.Add(this.Daq_comboBox);
            this.Controls.Add(this.ScannerType_label);
            this.Controls.Add(this.ScannerType_comboBox);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.Cancel_button);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RFPropertiesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Scan Properties";
            ((System.ComponentModel.ISupportInitialize)(this.Parameters_dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Lets a user send a local configuration file to a connected Daq, fetch the device's configuration
 * into a local file, or run a fetch automatically as soon as the dialog opens. Each transfer
 * subscribes EventsReportHandler to the Daq's event report and starts the Daq call on a new
 * thread. Status and progress events come back on that thread, and UpdateStatus and UpdateProgress
 * marshal them to the UI thread. The shared state is _configAction: UpdateStatus steps it between
 * idle and running values, and ControlsConfigActionState turns it into control visibility, enabled
 * state and Cancel_button's text. Cancel_button_Click reads that text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Shared;
using static Shared.DaqCommunication;
using Shared.Utils;
namespace SharedControls.Forms
{
	/// <summary>
	/// The mode is fixed by the constructor argument. In AutoReadFromRFS mode the dialog starts a
	/// fetch on Shown and closes itself when that fetch ends or fails.
	/// </summary>
	public class RFSConfigurationUpdateForm :Form
	{
		
		
		/// <summary>
		/// Order matters: UpdateStatus moves between an idle state and its running state by adding
		/// or subtracting one.
		/// </summary>
		public enum ConfigActionState
		{
			ReadFromRFS,
			ReadingFromRFS,
			WriteToRFS,
			WritingToRFS,
			AutoReadFromRFS,
			/// <summary>
			/// An alias with the same value as AutoReadFromRFS, so passing either one gives auto
			/// mode. UpdateStatus never steps this value up or down.
			/// </summary>
			DOWNLOAD_DAQ_CONFIG = AutoReadFromRFS
		}
		/// <summary>
		/// The path used by send and fetch. The constructors, the text box and the file dialog all
		/// write it, and ControlsConfigActionState compares it with "" to enable the action
		/// buttons.
		/// </summary>
		private string _configurationFileName;
		private readonly Daq _daq;
		private ConfigActionState _configAction = ConfigActionState.ReadFromRFS;
		/// <summary>
		/// One stored delegate that is used for every += and -= on _daq.EventReportObj.Handler.
		/// </summary>
		private readonly EventReport.EventsReportHandler _eventsReportHandler;
		private System.ComponentModel.IContainer components;
		private StatusStrip statusStrip;
		private ToolStripProgressBar Config_toolStripProgressBar;
		private ToolStripStatusLabel Status_toolStripStatusLabel_1;
		private Panel panel1;
		private Button SendToRFS_button;
		private Button GetFromRFS_button;
		private Button Cancel_button;
		private Button SelectFile_button;
		private TextBox FileName_textBox;
		private Label label2;
		private CheckBox Overwrite_checkBox;
		private ToolStripStatusLabel Status_toolStripStatusLabel_2;
		
        /// <summary>
        /// The mode is set before ControlsConfigActionState runs, so the first layout already
        /// matches it.
        /// </summary>
        public RFSConfigurationUpdateForm(Daq daq, ConfigActionState configAction)
		{
			InitializeComponent();
			_daq = daq;
			_configAction = configAction;
			// The default path is built from the device's EID and the standard configuration file
			// name.
			_configurationFileName = Shared.EMPaths.ApplicationDataConfigFolder(daq.EID,DaqConfigurationFile.ConfigurationFileName,true);
			FileName_textBox.Text = _configurationFileName;
			// Replaces the designer's placeholder text in both status labels.
			Status_toolStripStatusLabel_1.Text = "";
			Status_toolStripStatusLabel_2.Text = "";
			// Runs after the path is set, because the enabled state of the fetch and send buttons
			// depends on whether the path is empty.
			ControlsConfigActionState();
			_eventsReportHandler = EventsReportHandler;
		}

        /// <summary>
        /// The caller supplies the path. Unlike the other constructor, this one leaves the status
        /// labels as the designer set them.
        /// </summary>
        public RFSConfigurationUpdateForm(Daq daq, string configFileName, ConfigActionState configAction)
        {
            InitializeComponent();
            _daq = daq;
            _configAction = configAction;
            _configurationFileName = configFileName;
            FileName_textBox.Text = _configurationFileName;
            ControlsConfigActionState();
            _eventsReportHandler = EventsReportHandler;
        }

		/// <summary>
		/// Called on the transfer thread through EventsReportHandler, and calls itself again on the
		/// UI thread. For example, min 0, max 200, val 50 puts the bar at 50 and the label at " 50
		/// of 200".
		/// </summary>
		private void UpdateProgress(int min, int max, int val)
		{
			if (Config_toolStripProgressBar.ProgressBar.InvokeRequired)
			{
				var dlg = new SetProgressBarDelegate(UpdateProgress);
				// Invoke blocks the worker thread until the UI thread has updated the bar.
				Config_toolStripProgressBar.ProgressBar.Invoke(dlg, min, max, val);
				return;
			}
			// The range is set before Value because the Value setter throws if the value falls
			// outside Minimum..Maximum.
			Config_toolStripProgressBar.Minimum = min;
			Config_toolStripProgressBar.Maximum = max;
			Config_toolStripProgressBar.Value = val;
			Status_toolStripStatusLabel_2.Text = string.Format(" {0} of {1}", val, max);
		}

		private void UpdateStatus(EventStatus state)
		{
			if (InvokeRequired)
			{
				var dlg = new SetStatusDelegate(UpdateStatus);
				// Marshals to the UI thread, because status events arrive on the transfer thread
				// and the handler closes the form and changes controls.
				Invoke(dlg, state);

				return;
			}
			switch (state)
			{
				
				case EventStatus.TransferStart:
					Status_toolStripStatusLabel_1.Text = "Transfer ";
					// TransferStart moves an idle state to its running state. For example,
					// WriteToRFS (2) becomes WritingToRFS (3), and ReadFromRFS (0) becomes
					// ReadingFromRFS (1).
					if (_configAction != ConfigActionState.AutoReadFromRFS)
						_configAction += 1;
					ControlsConfigActionState();
					break;
				case EventStatus.TransferEnd:
					Status_toolStripStatusLabel_1.Text = "Transfer done.";
					// Empties the bar until the next Progress event sets a new range.
					Config_toolStripProgressBar.ProgressBar.Maximum = 0;
					Config_toolStripProgressBar.ProgressBar.Value = 0;
					if(_configAction != ConfigActionState.AutoReadFromRFS)
						_configAction -= 1;
					ControlsConfigActionState();
					AppMessage.ShowMessage(AppMessage.ConfigurationUpdatedSuccessfully,"",true,this);
					// The handler is added again on every send or fetch, so it must be removed at
					// each end of a transfer, or later events would be handled twice.
					_daq.EventReportObj.Handler -= _eventsReportHandler;
					// In auto mode the dialog closes once the fetch completes. In the other modes
					// it stays open in its idle state, ready for another transfer.
					if (_configAction == ConfigActionState.AutoReadFromRFS)
						Close();
					break;
				// EraseStart and EraseEnd only change the label. EraseEnd leads into the data
				// phase, so the label switches to "Transferring".
				case EventStatus.EraseStart:
					Status_toolStripStatusLabel_1.Text = "Erasing";
					break;
				case EventStatus.EraseEnd:
					Status_toolStripStatusLabel_1.Text = "Transferring";
					break;
				case EventStatus.CommunicationError:
					Status_toolStripStatusLabel_1.Text = "Communication Error";
					// Same step back as on TransferEnd; after an error the idle controls come back
					// so the user can try again.
					if(_configAction != ConfigActionState.AutoReadFromRFS)
						_configAction -= 1;
					ControlsConfigActionState();
					AppMessage.ShowMessage(AppMessage.ErrorUpdateingConfiguration, "", true, this);
			        _daq.EventReportObj.Handler -= _eventsReportHandler;
					if (_configAction == ConfigActionState.AutoReadFromRFS)
						Close();
					break;
			}
		}

		/// <summary>
		/// Signatures match UpdateProgress and UpdateStatus so that each method can pass itself to
		/// Invoke.
		/// </summary>
		private delegate void SetProgressBarDelegate(int min, int max, int val);
		
		private delegate void SetStatusDelegate(EventStatus state);
		
		/// <summary>
		/// Runs on whichever thread raises the event; each branch marshals to the UI thread itself.
		/// </summary>
		public void EventsReportHandler(object sender, EventReportArgs e)
		{
			// Other event types are ignored. e.State is cast to EventStatus, and a value that no
			// case in UpdateStatus handles changes nothing.
			switch (e.EventType)
			{
				case EventReport.EventType.Status:
					UpdateStatus((EventStatus)e.State);
					break;
				case EventReport.EventType.Progress:
					UpdateProgress(e.MinValue,e.MaxValue,e.Progress);
					break;
			}
		}

		/// <summary>
		/// Sets visibility and enabled state for each ConfigActionState. Cancel_button's text
		/// ("Close" or "Cancel") is what Cancel_button_Click reads to decide between closing and
		/// stopping the transfer.
		/// </summary>
		private void ControlsConfigActionState()
		{
			switch (_configAction)
			{
				// Auto mode hides every action control and leaves only Cancel, labelled "Cancel",
				// so the only thing the user can do is stop the fetch.
				case ConfigActionState.AutoReadFromRFS:
					SendToRFS_button.Visible = false;
					Overwrite_checkBox.Visible = false;
					SelectFile_button.Visible = false;
					GetFromRFS_button.Visible = false;
					FileName_textBox.Enabled = false;
					Cancel_button.Text = "Cancel";
					Cancel_button.Enabled = true;
					break;
				case ConfigActionState.ReadFromRFS:
					SendToRFS_button.Visible = false;
					SendToRFS_button.Enabled =  false;
					Overwrite_checkBox.Visible = true;
					Overwrite_checkBox.Enabled = true;
					FileName_textBox.Enabled = true;
					SelectFile_button.Enabled = true;
					GetFromRFS_button.Visible = true;
					// An empty path disables fetching; a path that is not empty is not checked
					// here.
					GetFromRFS_button.Enabled = _configurationFileName != "";
					Cancel_button.Text = "Close";
					Cancel_button.Enabled = true;
					break;
				
				case ConfigActionState.WriteToRFS:
					SendToRFS_button.Visible = true;
					// Send needs only a path that is not empty; whether the file exists is checked
					// at click time.
					SendToRFS_button.Enabled =  _configurationFileName != "";
					Overwrite_checkBox.Visible = false;
					Overwrite_checkBox.Enabled = false;
					FileName_textBox.Enabled = true;
					SelectFile_button.Enabled = true;
					GetFromRFS_button.Visible = false;
					GetFromRFS_button.Enabled = false;
					Cancel_button.Text = "Close";
					Cancel_button.Enabled = true;
					break;
				// While a transfer runs, the path and the overwrite choice are locked so they
				// cannot change mid-transfer. Cancel is relabelled so a click stops the transfer
				// instead of closing the dialog.
				case ConfigActionState.ReadingFromRFS:
					SendToRFS_button.Visible = false;
					SendToRFS_button.Enabled = false;
					Overwrite_checkBox.Visible = true;
					Overwrite_checkBox.Enabled = false;
					FileName_textBox.Enabled = false;
					SelectFile_button.Enabled = false;
					GetFromRFS_button.Visible = true;
					GetFromRFS_button.Enabled = false;
					Cancel_button.Text = "Cancel";
					Cancel_button.Enabled = true;
					break;
				case ConfigActionState.WritingToRFS:
					SendToRFS_button.Visible = false;
					SendToRFS_button.Enabled =  false;
					Overwrite_checkBox.Visible = false;
					Overwrite_checkBox.Enabled = false;
					FileName_textBox.Enabled = false;
					SelectFile_button.Enabled = false;
					GetFromRFS_button.Visible = false;
					GetFromRFS_button.Enabled = false;
					Cancel_button.Text = "Cancel";
					Cancel_button.Enabled = true;
					break;
			}
		}

		private void SendToRFS_button_Click(object sender, EventArgs e)
		{
			byte[] configurationFile;
			// Two checks come before anything is sent: the Daq must be connected, and a file must
			// exist at the current path. Each failure shows its own message.
			if (_daq != null && _daq.Connected())
            {
                if (File.Exists(_configurationFileName) == true)
                {
                    configurationFile = File.ReadAllBytes(_configurationFileName);

                    // Checked again after the file read, in case the connection dropped while
                    // reading.
                    if (_daq != null && _daq.Connected())
                    {
                        // The handler is subscribed before the thread starts, so an early
                        // TransferStart event cannot be missed.
                        _daq.EventReportObj.Handler += _eventsReportHandler;
                        // The transfer runs on its own thread so the dialog stays responsive;
                        // progress and status come back through _eventsReportHandler.
                        var thread1 = new Thread(() => { _daq.WriteConfigurationFile(configurationFile); });
                        thread1.Start();
                    }
                    else
                        MessageBox.Show(this, "RFS not connected");
                }
                else
                    MessageBox.Show(this, "No Configuration.dat file found");
            }
            else
				MessageBox.Show(this, "RFS not connected");
		}
        /// <summary>
        /// Shared by the fetch button and the auto-mode Shown handler. The current path and the
        /// overwrite flag are passed to GetConfigurationFile.
        /// </summary>
        private void GetFromRFS()
		{
			
			if (_daq != null && _daq.Connected())
			{
				// The handler is subscribed before the thread starts, for the same reason as in
				// the send path.
				_daq.EventReportObj.Handler += _eventsReportHandler;
				// Overwrite_checkBox.Checked is read on the worker thread when the lambda runs,
				// not when the button is clicked.
				var thread1 = new Thread(() => { _daq.GetConfigurationFile(_configurationFileName, Overwrite_checkBox.Checked); });
				thread1.Start();
			}
			else
				MessageBox.Show(this, "RFS not connected");
		}

		private void GetFromRFS_button_Click(object sender, EventArgs e)
		{
			GetFromRFS();
		}

		private void Cancel_button_Click(object sender, EventArgs e)
		{
			if (_configAction == ConfigActionState.AutoReadFromRFS)
			{
				if (Cancel_button.Text == "Close")
					Close();
				else
				{
					// In auto mode, cancelling unsubscribes before stopping, so no further status
					// event can change the state or close the form a second time.
					_daq.EventReportObj.Handler -= _eventsReportHandler;
					_daq.StopFileTransfer();
					AppMessage.ShowMessage(AppMessage.ErrorUpdateingConfiguration, "", true, this);
					Close();
					
				}
			}
			else
			{
				// Outside auto mode, Cancel only asks the Daq to stop and the dialog stays open.
				// _configAction returns to idle only through a later TransferEnd or
				// CommunicationError event.
				if(Cancel_button.Text == "Close")
					Close();
				else
					_daq.StopFileTransfer();
			}


		}

		private void FileName_textBox_TextChanged(object sender, EventArgs e)
		{
			// Keeps the path in step with manual edits, so the send, fetch and enable checks use
			// whatever the box holds.
			_configurationFileName = FileName_textBox.Text;
		}

		private void RFSConfigurationUpdateForm_Shown(object sender, EventArgs e)
		{
			// Shown fires after the form is visible, so progress and status can be seen during the
			// automatic fetch.
			if (_configAction == ConfigActionState.AutoReadFromRFS)
				GetFromRFS();
		}

		private void SelectFile_button_Click(object sender, EventArgs e)
		{
			var openFileDialog1 = new OpenFileDialog();

			// FileInfo throws on an empty or malformed path; the dialog then opens at its own
			// start folder.
			try
			{
				openFileDialog1.InitialDirectory = new FileInfo(_configurationFileName).Directory.FullName;
				openFileDialog1.FileName = new FileInfo(_configurationFileName).Name;
			}
			catch (Exception)
			{
			}

			// FilterIndex is 1-based, so index 1 preselects the *.dat filter.
			openFileDialog1.Filter = "dat files (*.dat)|*.dat|All files (*.*)|*.*";

			openFileDialog1.FilterIndex = 1;
			// Restores the process's current directory after the dialog closes.
			openFileDialog1.RestoreDirectory = true;

			if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
			{
				// Setting the text box fires TextChanged as well, which stores the same path
				// again.
				_configurationFileName = openFileDialog1.FileName;
				FileName_textBox.Text = _configurationFileName;
			}
		}

        protected override void Dispose(bool disposing)
		{
			// The standard designer pattern: owned components are released only on an explicit
			// Dispose, not on finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Designer layout. Fetch and Cancel start disabled until ControlsConfigActionState runs.
		/// ControlBox is false, so the title bar has no close button and the Cancel/Close button is
		/// the way out. Shown is wired here to start the auto-mode fetch.
		/// </summary>
		private void InitializeComponent()
		{
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.Config_toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.Status_toolStripStatusLabel_1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.Overwrite_checkBox = new System.Windows.Forms.CheckBox();
			this.SendToRFS_button = new System.Windows.Forms.Button();
			this.GetFromRFS_button = new System.Windows.Forms.Button();
			this.Cancel_button = new System.Windows.Forms.Button();
			this.SelectFile_button = new System.Windows.Forms.Button();
			this.FileName_textBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.Status_toolStripStatusLabel_2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusStrip.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusStrip
			// 
			this.statusStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.Config_toolStripProgressBar,
									this.Status_toolStripStatusLabel_1,
									this.Status_toolStripStatusLabel_2});
			this.statusStrip.Location = new System.Drawing.Point(0, 340);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Padding = new System.Windows.Forms.Padding(3, 0, 37, 0);
			this.statusStrip.Size = new System.Drawing.Size(1248, 44);
			this.statusStrip.SizingGrip = false;
			this.statusStrip.TabIndex = 12;
			this.statusStrip.Text = "statusStrip1";
			// 
			// Config_toolStripProgressBar
			// 
			this.Config_toolStripProgressBar.Name = "Config_toolStripProgressBar";
			this.Config_toolStripProgressBar.Size = new System.Drawing.Size(667, 38);
			// 
			// Status_toolStripStatusLabel_1
			// 
			this.Status_toolStripStatusLabel_1.Name = "Status_toolStripStatusLabel_1";
			this.Status_toolStripStatusLabel_1.Size = new System.Drawing.Size(55, 39);
			this.Status_toolStripStatusLabel_1.Text = "xxxxxxxx";
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.Overwrite_checkBox);
			this.panel1.Controls.Add(this.SendToRFS_button);
			this.panel1.Controls.Add(this.GetFromRFS_button);
			this.panel1.Controls.Add(this.Cancel_button);
			this.panel1.Controls.Add(this.SelectFile_button);
			this.panel1.Controls.Add(this.FileName_textBox);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Location = new System.Drawing.Point(32, 31);
			this.panel1.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(1181, 248);
			this.panel1.TabIndex = 13;
			// 
			// Overwrite_checkBox
			// 
			this.Overwrite_checkBox.AutoSize = true;
			this.Overwrite_checkBox.Location = new System.Drawing.Point(728, 110);
			this.Overwrite_checkBox.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
			this.Overwrite_checkBox.Name = "Overwrite_checkBox";
			this.Overwrite_checkBox.Size = new System.Drawing.Size(286, 35);
			this.Overwrite_checkBox.TabIndex = 5;
			this.Overwrite_checkBox.Text = "Overwrite local copy.";
			this.Overwrite_checkBox.UseVisualStyleBackColor = true;
			// 
			// SendToRFS_button
			// 
			this.SendToRFS_button.Location = new System.Drawing.Point(203, 103);
			this.SendToRFS_button.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
			this.SendToRFS_button.Name = "SendToRFS_button";
			this.SendToRFS_button.Size = new System.Drawing.Size(243, 55);
			this.SendToRFS_button.TabIndex = 2;
			this.SendToRFS_button.Text = "Send to RFS";
			this.SendToRFS_button.UseVisualStyleBackColor = true;
			this.SendToRFS_button.Click += new System.EventHandler(this.SendToRFS_button_Click);
			// 
			// GetFromRFS_button
			// 
			this.GetFromRFS_button.Enabled = false;
			this.GetFromRFS_button.Location = new System.Drawing.Point(469, 100);
			this.GetFromRFS_button.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
			this.GetFromRFS_button.Name = "GetFromRFS_button";
			this.GetFromRFS_button.Size = new System.Drawing.Size(243, 55);
			this.GetFromRFS_button.TabIndex = 3;
			this.GetFromRFS_button.Text = "Get from RFS";
			this.GetFromRFS_button.UseVisualStyleBackColor = true;
			this.GetFromRFS_button.Click += new System.EventHandler(this.GetFromRFS_button_Click);
			// 
			// Cancel_button
			// 
			this.Cancel_button.Enabled = false;
			this.Cancel_button.Location = new System.Drawing.Point(469, 184);
			this.Cancel_button.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
			this.Cancel_button.Name = "Cancel_button";
			this.Cancel_button.Size = new System.Drawing.Size(243, 55);
			this.Cancel_button.TabIndex = 4;
			this.Cancel_button.Text = "Cancel";
			this.Cancel_button.UseVisualStyleBackColor = true;
			this.Cancel_button.Click += new System.EventHandler(this.Cancel_button_Click);
			// 
			// SelectFile_button
			// 
			this.SelectFile_button.Location = new System.Drawing.Point(851, 33);
			this.SelectFile_button.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
			this.SelectFile_button.Name = "SelectFile_button";
			this.SelectFile_button.Size = new System.Drawing.Size(299, 55);
			this.SelectFile_button.TabIndex = 1;
			this.SelectFile_button.Text = "Select File";
			this.SelectFile_button.UseVisualStyleBackColor = true;
			this.SelectFile_button.Click += new System.EventHandler(this.SelectFile_button_Click);
			// 
			// FileName_textBox
			// 
			this.FileName_textBox.Location = new System.Drawing.Point(200, 38);
			this.FileName_textBox.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
			this.FileName_textBox.Name = "FileName_textBox";
			this.FileName_textBox.Size = new System.Drawing.Size(628, 38);
			this.FileName_textBox.TabIndex = 0;
			this.FileName_textBox.TextChanged += new System.EventHandler(this.FileName_textBox_TextChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(32, 45);
			this.label2.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(145, 31);
			this.label2.TabIndex = 2;
			this.label2.Text = "File Name:";
			// 
			// Status_toolStripStatusLabel_2
			// 
			this.Status_toolStripStatusLabel_2.Name = "Status_toolStripStatusLabel_2";
			this.Status_toolStripStatusLabel_2.Size = new System.Drawing.Size(67, 39);
			this.Status_toolStripStatusLabel_2.Text = "yyyyyyyyyy";
			// 
			// RFSConfigurationUpdateForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(16F, 31F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1248, 384);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusStrip);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RFSConfigurationUpdateForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RFS Configuration";
			this.Shown += new System.EventHandler(this.RFSConfigurationUpdateForm_Shown);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}

/*
 * Shows one scan's results as three charts: S11 amplitude and VSWR on tabs in the top pane, S11
 * phase in the bottom pane. Run checks that the scan's instrument exists and belongs to this scan,
 * subscribes to the scan's update event, then calls Setup and Start. Scan events can arrive on
 * another thread and are marshalled to the UI thread. On a Results event the newest result is
 * drawn and the event is passed on through this form's own event. Closing the form unsubscribes
 * and clears the tree node's reference to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Shared.Utils;
using SharedControls;
using SharedControls.Controls;

namespace RFViewer
{
	public partial class S11ScanForm : Form
	{
		/// <summary>
		/// Raised on the UI thread with this form as sender; it passes on the scan's Completed,
		/// Message, Results and ResultsComplete events but not Failed.
		/// </summary>
		public event EventHandler InstrumentUpdateEvent;

		/// <summary>
		/// Result currently drawn by UpdateAllViews; it is null until a result has been selected by
		/// ID.
		/// </summary>
		private ScanResults _scanResults;

		private readonly Scan _scan;
		private readonly TreeViewNodeTag _treeViewNodeTag;
		/// <summary>
		/// Set by each Run call and handed to _scan.Setup.
		/// </summary>
		private bool _continuance;
		private int _currentDisplyedResultId;

		/// <summary>
		/// Lets OnInstrumentUpdateEvent re-invoke itself on the UI thread through Control.Invoke.
		/// </summary>
		public delegate void InstrumentUpdateEventDelegate(object sender, EventArgs e);

		/// <summary>
		/// The scan comes from the tree node tag, and the window title is the scan's name.
		/// </summary>
		public S11ScanForm(TreeViewNodeTag treeViewNodeTag)
		{
			InitializeComponent();

			_treeViewNodeTag = treeViewNodeTag;
			_scan = _treeViewNodeTag.NodeScan;
			Text = _scan.Name;
			ResetSpliters();
			_continuance = false;
			_currentDisplyedResultId = 0;
			_scanResults = null;
		}

		public void CopyS11Amplitude_chartView()
		{
			Utils.CopyImageToClipboard(S11Amplitude_chartView);
		}

		public void CopyS11Phase_chartView()
		{
			Utils.CopyImageToClipboard(S11Phase_chartView);
		}

		/// <summary>
		/// The drawn result is the first entry in _scan.ScanResults whose ID equals resultId; if no
		/// ID matches, _scanResults stays null when UpdateAllViews runs.
		/// </summary>
		public void UpdateViewResults(ScanResults results1, int resultId)
		{
			_scanResults = null;

			_currentDisplyedResultId = resultId;
			foreach (ScanResults results in _scan.ScanResults)
			{
				if (results.ID == _currentDisplyedResultId) // update graphs with latest results
				{
					_scanResults = results;
					break;
				}
			}

			UpdateAllViews();
		}
		/// <summary>
		/// Each chart is cleared and then given the measured series and, if present and non-empty,
		/// the golden reference series, so a redraw never keeps series from an earlier result.
		/// </summary>
		public void UpdateAllViews()
		{
			// VSWR
			VSWR_chartView.Clear();
			if (_scanResults.VSWRChartInfo.Count > 0)
			{
				VSWR_chartView.Add(_scanResults.VSWRChartInfo);
			}
			if (_scanResults.VSWRGoldenChartInfo != null && _scanResults.VSWRGoldenChartInfo.Count > 0)
			{
				VSWR_chartView.Add(_scanResults.VSWRGoldenChartInfo);
			}

			VSWR_chartView.Refresh();

			// S11 Amplitude
			S11Amplitude_chartView.Clear();
			if (_scanResults.S11AmplitudeChartInfo.Count > 0)
			{
				S11Amplitude_chartView.Add(_scanResults.S11AmplitudeChartInfo);
			}
			if (_scanResults.S11GoldenAmplitudeChartInfo != null && _scanResults.S11GoldenAmplitudeChartInfo.Count > 0)
			{
				S11Amplitude_chartView.Add(_scanResults.S11GoldenAmplitudeChartInfo);
			}
			
			S11Amplitude_chartView.Refresh();

			// S11 Phase
			S11Phase_chartView.Clear();
			if (_scanResults.S11PhaseChartInfo.Count > 0)
			{
				S11Phase_chartView.Add(_scanResults.S11PhaseChartInfo);
			}
			if (_scanResults.S11GoldenPhaseChartInfo != null && _scanResults.S11GoldenPhaseChartInfo.Count > 0)
			{
				S11Phase_chartView.Add(_scanResults.S11GoldenPhaseChartInfo);
			}

			S11Phase_chartView.Refresh();
		}

		/// <summary>
		/// Returns true only when the scan has an instrument that this scan owns, so a cancelled
		/// dialog, or no instrument on a scan that does not require one, also gives false.
		/// </summary>
		public bool CanRun()
		{
			if (_scan.Instrument == null && _scan.InstrumentRequired)
			{
				ConfirmMessageBoxForm form = new ConfirmMessageBoxForm("Settings Error", "VNA not set for this scan.\nPlease use Settings to assign s VNA.", "", false, false);
				form.Owner = this;
				form.ShowDialog();
				return false;
			}
			else if(_scan.Instrument != null && _scan.Instrument.Owner != _scan)
			{
				bool ownerSettingChecked = false;
				// Starts false and is filled from the stored preference; when set, ownership is
				// taken with no prompt.
				ApplicationPreferences.Get(ApplicationPreferences.AlwaysSetOwnershipForCurrentRunningScan, ref ownerSettingChecked);
				if (ownerSettingChecked)
				{
					_scan.Instrument.Owner = _scan;
				}
				else
				{
					ConfirmMessageBoxForm form = new ConfirmMessageBoxForm("Settings Error", "Instruments not owned by this scan.\n\nDo you want to set ownership to this scan?", "Always set ownership for current running scan.", true, false);
					form.Owner = this;
					form.ShowDialog();
					if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
					{
						// Stores the dialog's checkbox so later runs can take ownership without
						// asking.
						ApplicationPreferences.Set(ApplicationPreferences.AlwaysSetOwnershipForCurrentRunningScan, form.DoNotCheckboxChecked);
						_scan.Instrument.Owner = _scan;
					}
				}
			}

			return _scan.Instrument != null && _scan.Instrument.Owner == _scan;
		}

		public void Reset()
		{
		}

		public bool RunContinuously()
		{
			return Run(true);
		}

		/// <summary>
		/// The order matters: ownership is checked first, the handler is subscribed next, and only
		/// then are Setup and Start called, so events from the new run reach this form.
		/// </summary>
		public bool Run(bool continuance = false)
		{
			_continuance = continuance;

			if (CanRun() == false)
				return false;

			Reset();

			if (_scan != null && _scan.Instrument != null)
			{
				//make sure not no throubles with unsstowning the event
				_scan.InstrumentUpdateEvent -= OnInstrumentUpdateEvent;
				// Removing before adding keeps exactly one subscription when Run is called
				// repeatedly; removing a handler that is not attached does nothing.
				_scan.InstrumentUpdateEvent += OnInstrumentUpdateEvent;

				// If Setup fails, the scan is not started and Run returns false, but the handler
				// stays subscribed.
				if (_scan.Setup(_continuance))
				{
					_scan.Start();
					return true;
				}
			}

			return false;
		}

		public void Stop()
		{
			// Only clears the scan's run flag; it neither waits for the scan nor removes the event
			// handler.
			_scan.KeepRunning = false;
		}

		public void UpdateProperties()
		{
		}

		private void OnInstrumentUpdateEvent(object sender, EventArgs e)
		{
			// marshal event to main thread. This function draws talbes and fires off events in main window. it cant be calld on TX Trhead since it is owning this thread.
			if (this.InvokeRequired)
			{
				// Invoke is synchronous, so the scanning thread waits until the UI-thread call has
				// finished.
				this.Invoke(new InstrumentUpdateEventDelegate(this.OnInstrumentUpdateEvent), new object[] { sender, e });
				return;
			}

			ScanEventArgs sea = e as ScanEventArgs;


			if (_scan.TypeOfScan == Scan.ScanType.S11)
			{
				switch (sea.EventType)
				{
					// Completed and Failed only mark the end of the run; the charts change only on
					// Results. Completion is passed on so the project unlocks its menus.
					case ScanEventArgs.ScanEventType.Completed:
						InstrumentUpdateEvent?.Invoke(this, e);
						break;
					case ScanEventArgs.ScanEventType.Failed:
						//Do nothing... wait for _scan to send us results
						break;
					case ScanEventArgs.ScanEventType.Message:
						InstrumentUpdateEvent?.Invoke(this, e);
						break;
					case ScanEventArgs.ScanEventType.Results:
						if (_scan.ScanResults.Count > 0)
						{
							// The last list entry is taken as the newest: with results whose IDs
							// are 1, 2 and 3, the one with ID 3 is drawn.
							UpdateViewResults(_scan.ScanResults[_scan.ScanResults.Count - 1], _scan.ScanResults[_scan.ScanResults.Count - 1].ID);
						}

						BringToFront();

						InstrumentUpdateEvent?.Invoke(this, e);
						break;
					case ScanEventArgs.ScanEventType.ResultsComplete:
						InstrumentUpdateEvent?.Invoke(this, e);
						break;
				}
			}
		}

		/// <summary>
		/// Without these steps a closed form would still be referenced by its node and would still
		/// receive scan events.
		/// </summary>
		private void S11ScanFrom_FormClosed(object sender, FormClosedEventArgs e)
		{
			_treeViewNodeTag.NodeForm = null;
			_scan.InstrumentUpdateEvent -= OnInstrumentUpdateEvent;
		}

		/// <summary>
		/// Forms with TopMost set skip this; otherwise the click selects the scan's tree node and
		/// the matching item in the results list.
		/// </summary>
		protected void OnTitlebarClick(Point pos)
		{
			if (TopMost == false)
			{
				// bring to front and select assoociated node
				BringToFront();
				_treeViewNodeTag.Node.TreeView.SelectedNode = _treeViewNodeTag.Node;
				if (_treeViewNodeTag.ResultsListView != null && _treeViewNodeTag.ResultsListView.Items.Count > 0)
				{
					ListViewItem item = _treeViewNodeTag.ResultsListView.FindItemWithText(_treeViewNodeTag.ItemText);

					if (item != null)
					{
						item.Selected = true;
					}
				}
			}
		}

		protected override void WndProc(ref Message m)
		{
			// detect mouse clicks on window form titlebar
			const int WM_NCLBUTTONDOWN = 0x00A1;	// left mouse button down in non-client area
			const int WM_NCRBUTTONDOWN = 0x00A4;	// right mouse button down in non-client area
			if (m.Msg == WM_NCLBUTTONDOWN || m.Msg == WM_NCRBUTTONDOWN)
			{
				// LParam packs the cursor's screen x into the low 16 bits and y into the high 16
				// bits; the Point(int) constructor splits them that way.
				Point p = new Point(m.LParam.ToInt32());
				OnTitlebarClick(p);
			}

			// Always passed on, so dragging and the system menu on the title bar keep working.
			base.WndProc(ref m);
		}

		private void ResetSpliters()
		{
			S11_splitContainer.Panel1Collapsed = false;
			S11_splitContainer.Panel2Collapsed = false;
			// Splits the height evenly; for example, a client height of 819 gives a splitter
			// distance of 409.
			S11_splitContainer.SplitterDistance = this.ClientRectangle.Height / 2;
		}

		/// <summary>
		/// The first double-click collapses the phase pane so the amplitude pane fills the form;
		/// the next one restores both halves.
		/// </summary>
		private void S11Amplitude_panel_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (S11_splitContainer.Panel2Collapsed)
			{
				ResetSpliters();
			}
			else
			{
				S11_splitContainer.Panel2Collapsed = true;
			}
		}

		private void S11Phase_panel_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (S11_splitContainer.Panel1Collapsed)
			{
				ResetSpliters();
			}
			else
			{
				S11_splitContainer.Panel1Collapsed = true;
			}
		}

		private void CopyImageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem copyImageItem = sender as ToolStripMenuItem;
			if (copyImageItem != null)
			{
				// The chart comes from the menu's Tag, so the code that opens the menu must set
				// Tag to the target control.
				Control chart = copyImageItem.Owner.Tag as Control;
				if (chart != null)
				{
					Utils.CopyImageToClipboard(chart);
				}
			}
		}

		/// <summary>
		/// For a 3D view, Properties is offered only when its view type is not RF3D; for an
		/// RFScanView both items are shown; any other Tag cancels the menu.
		/// </summary>
		private void ScanView_contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			ContextMenuStrip menuStrip = sender as ContextMenuStrip;
			if (menuStrip != null)
			{
				RFScanView3D view3D = menuStrip.Tag as RFScanView3D;
				if (view3D != null)
				{
					menuStrip.Items.Clear();
					if (!menuStrip.Items.Contains(CopyImage_ToolStripMenuItem))
					{
						menuStrip.Items.Add(CopyImage_ToolStripMenuItem);
					}
					if (view3D.ScanViewType == RFScanView3D.RFScanViewType.RF3D)
					{
						if (menuStrip.Items.Contains(Properties_ToolStripMenuItem))
						{
							menuStrip.Items.Remove(Properties_ToolStripMenuItem);
						}

					}
					else
					{
						if (!menuStrip.Items.Contains(Properties_ToolStripMenuItem))
						{
							menuStrip.Items.Add(Properties_ToolStripMenuItem);
						}
					}
				}
				else
				{
					if (menuStrip.Tag is RFScanView)
					{
						if (!menuStrip.Items.Contains(CopyImage_ToolStripMenuItem))
						{
							menuStrip.Items.Add(CopyImage_ToolStripMenuItem);
						}

						if (!menuStrip.Items.Contains(Properties_ToolStripMenuItem))
						{
							menuStrip.Items.Add(Properties_ToolStripMenuItem);
						}
					}
					else
					{
						//Nothing was selected so cancel
						e.Cancel = true;
					}
				}
			}
		}

		private void S11Amplitude_tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Keeps the header label in step with the chosen tab, so picking the VSWR tab shows
			// "VSWR".
			S11Amplitude_label.Text = S11Amplitude_tabControl.TabPages[S11Amplitude_tabControl.SelectedIndex].Text;

		}
	}
}

/*
 * Runs a small progress dialog that, once shown, asks for a target file and exports a whole
 * project, a single scan, or the contents of a ListView to an Excel (.xlsx) or CSV file. Callers
 * set a source through the write-only properties, along with ResultID, CsvFile and ExportItemList,
 * before showing the form. The Shown handler picks the file, then fills six parallel lists (one
 * entry per sheet) through AddScanData or the list-view path. It then hands those lists and the
 * progress controls to ExcelFile on a worker thread. Cancel raises a form flag that the loops
 * check and also sets a static flag on ExcelFile. The form closes itself after the export ends,
 * fails, or finds no file chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Shared;
using Shared.Utils;

namespace SharedControls.Forms
{
	/// <summary>
	/// The window has no control box, so the Cancel button is the only control the user gets; the
	/// form closes itself once Export_Shown finishes.
	/// </summary>
	public class ExportResultsForm : Form
    {
		#region Public

		/// <summary>
		/// Selects which sheets AddScanData writes for each scan result. NF_ items use the scanner
		/// grid labels as headers, and plain FF_ items use rounded theta/phi coordinates. The Cuts
		/// and BiSCut items use chart series. Sheets come out in the order of the if-blocks in
		/// AddScanData, not in the order of ExportItemList.
		/// </summary>
		public enum ExportItem
		{
			NF_AmplitudeHx,
			NF_AmplitudeHy,
			NF_PhaseHx,
			NF_PhaseHy,
			FF_Combined,
			FF_ThetaAmplitude,
			FF_PhiAmplitude,
			FF_RHCP,
			FF_LHCP,
			FF_AxialRatio,
			FF_CombineCuts,
			FF_ThetaAmplitudeCuts,
			FF_PhiAmplitudeCuts,
			FF_LHCPCuts,
			FF_RHCPCuts,
			FF_AxialRatioCuts,
			FF_LinearBiSCut1,
			FF_LinearBiSCut2,
			FF_CircularBiSCut1,
			FF_CircularBiSCut2,
		};

		/// <summary>
		/// Starts with every ExportItem selected, so a caller that wants a subset must replace or
		/// trim ExportItemList before the form is shown.
		/// </summary>
		public ExportResultsForm() 
		{
			InitializeComponent();

			// The sub progress bar and item label stay hidden until ExportAsync knows there is
			// more than one sheet to write.
			ExportSub_progressBar.Visible = false;
			CurrentItenName_label.Visible = false;
			CurrentItenName_label.Text = "";

			_fileName = null;
			// -1 is the "all results" value tested in AddScanData's filter.
			_resultID = -1;
			_csvFile = false;
			_cancel = false;
			_scan = null;
			// An empty prefix is used for single-scan exports; ExportTaskProjectAsync overwrites
			// it with a letter prefix for each scan.
			_scanCount = "";
			_project = null;
			_listView = null;
			ExportItemList = new List<ExportItem>()
			{
				ExportItem.NF_AmplitudeHx,
				ExportItem.NF_AmplitudeHy,
				ExportItem.NF_PhaseHx,
				ExportItem.NF_PhaseHy,
				ExportItem.FF_Combined,
				ExportItem.FF_ThetaAmplitude,
				ExportItem.FF_PhiAmplitude,
				ExportItem.FF_RHCP,
				ExportItem.FF_LHCP,
				ExportItem.FF_AxialRatio,
				ExportItem.FF_CombineCuts,
				ExportItem.FF_ThetaAmplitudeCuts,
				ExportItem.FF_PhiAmplitudeCuts,
				ExportItem.FF_LHCPCuts,
				ExportItem.FF_RHCPCuts,
				ExportItem.FF_AxialRatioCuts,
				ExportItem.FF_LinearBiSCut1,
				ExportItem.FF_LinearBiSCut2,
				ExportItem.FF_CircularBiSCut1,
				ExportItem.FF_CircularBiSCut2,
			};
		}

		/// <summary>
		/// Public field read by AddScanData; if it is null, AddScanData adds no sheets at all.
		/// </summary>
		public List<ExportItem> ExportItemList;

		/// <summary>
		/// Only one source is used per export; ExportTaskAsync tries project first, then scan, then
		/// list view, so setting more than one silently ignores the later ones.
		/// </summary>
		public EMProject ProjectToExport { set { _project = value; } }
		public ListView  ListViewToExport { set { _listView = value; } }
		public Scan      ScanToExport { set { _scan = value; } }
		/// <summary>
		/// Only scan and project exports read this; the list-view export ignores it.
		/// </summary>
		public int       ResultID { set { _resultID = value; } }
		/// <summary>
		/// Chooses both the save-dialog filter and which ExcelFile writer runs.
		/// </summary>
		public bool      CsvFile { set { _csvFile = value; } }

		#endregion

		#region private

		/// <summary>
		/// Set only by GetFileName; null there means the user dismissed the dialog and nothing is
		/// exported.
		/// </summary>
		private string _fileName;
		private EMProject _project;
		private Scan _scan;
		private string _scanCount;
		private int _resultID;

		private bool _csvFile;
		/// <summary>
		/// Written by the Cancel click on the UI thread and read between results in AddScanData and
		/// before writing in ExportAsync.
		/// </summary>
		private bool _cancel;
		private ListView _listView;

		/// <summary>
		/// Builds the dialog with the Excel title and filter, then swaps both for CSV when asked.
		/// It returns null unless the user confirms with OK.
		/// </summary>
		private string GetFileName(bool csvFile)
		{
			string fileName = null;
			SaveFileDialog saveFileDialog = new SaveFileDialog() {Title = "Excel file", Filter = "Excel Files(*.xlsx)|*.xlsx"};
			if (csvFile)
			{
				saveFileDialog.Title  = "CSV file";
				saveFileDialog.Filter = "CSV Files(*.csv)|*.csv";
			}
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				fileName = saveFileDialog.FileName;
			}
			return fileName;
		}

		/// <summary>
		/// Asks for the file first. If no file is chosen it does nothing, otherwise it dispatches
		/// to exactly one of the three source paths.
		/// </summary>
		private async Task ExportTaskAsync()
		{
			_fileName = GetFileName(_csvFile);
			if (_fileName != null)
			{
				if (_project != null)
				{
					await ExportTaskProjectAsync();
				}
				else if (_scan != null)
				{
					await ExportTaskScanAsync();
				}
				else if (_listView != null)
				{
					await ExportTaskListViewAsync();
				}
			}
		}

		/// <summary>
		/// Runs once when the form is first displayed. It is async void, so any exception from the
		/// export is caught and shown here, because none can reach a caller.
		/// </summary>
		async void Export_Shown(object sender, EventArgs e)
		{
			_cancel = false;

			// The title falls back to plain "Exporting" for list-view exports, which have no name
			// to show.
			Text = @"Exporting";
			if (_scan != null)
			{
				Text = @"Exporting " + _scan.Name + @" to " +  (_csvFile ? "csv" : "excel");
			}
			else if (_project != null)
			{
				Text = @"Exporting " + _project.ProjectName + @" to " + (_csvFile ? "csv" : "excel");
			}

			try
			{
				await ExportTaskAsync();
			}
			catch (Exception error)
			{
				MessageBox.Show(this, error.ToString(), @"Error exporting data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}

			// Reached after success, error, cancel or a dismissed file dialog, so the form never
			// stays open after the work stops.
			Close();
		}

		/// <summary>
		/// Only raises flags and does not close the form. AddScanData stops after the current
		/// result, and ExportAsync skips writing. The static ExcelFile.CancelExport flag is set
		/// alongside, and it is not reset by this form.
		/// </summary>
		private void Cancel_button_Click(object sender, EventArgs e)
		{
			_cancel              = true;
			ExcelFile.CancelExport = true;
		}

		#endregion

		#region Items

		/// <summary>
		/// Six parallel lists; index k in each describes sheet k: its name, whether to add column
		/// headers, the column header values, whether to add row headers, the row header values,
		/// and the flat cell data. Every path that adds a sheet appends to all six, which keeps the
		/// indexes aligned.
		/// </summary>
		private List<string>   _listOfSheetsNames;
		private List<string[]> _listOfColumnsFirstValue;
		private List<string[]> _listOfRowsFirstValue;
		private List<string[]> _listOfSheetsData;
		private List<bool>     _listOfAddColumnsHeader;
		private List<bool>     _listOfAddRowsHeader;

		/// <summary>
		/// Called at the start of each export path so that sheets from an earlier run on this form
		/// do not carry over.
		/// </summary>
		private void NewLists()
		{
			_listOfSheetsNames      = new List<string>();
			_listOfColumnsFirstValue = new List<string[]>();
			_listOfRowsFirstValue    = new List<string[]>();
			_listOfSheetsData        = new List<string[]>();
			_listOfAddColumnsHeader  = new List<bool>();
			_listOfAddRowsHeader     = new List<bool>();
		}

		/// <summary>
		/// For every result in the scan that has RFScanValues and matches _resultID (or all of them
		/// when it is -1), appends one sheet per selected ExportItem. Sheet names start with
		/// _scanCount and include the result ID. For example, the Phase Hx sheet for result 3 of
		/// the second scan in a project is named "B_Phase Hx 3".
		/// </summary>
		private void AddScanData(Scan scan)
		{
			if (ExportItemList == null)
			{
				return;
			}

			// The Scanner built from the scan's type supplies the grid size used for the
			// near-field column and row headers.
			Scanner scanner = new Scanner(scan.ScannerType);
			foreach (ScanResults results in scan.ScanResults)
			{
				if (results.RFScanValues != null)
				{
					if (results.ID == _resultID || _resultID == -1)
					{
						var rfValues = results.RFScanValues;

						string[] doubleValues;

						// The near-field headers are column labels from DisplayUnits and rows
						// numbered from 1 (Rows = 3 gives "1", "2", "3"). The same two arrays are
						// shared by all four near-field sheets.
						var columns = new string[scanner.Columns];
						for (int c = 0; c < scanner.Columns; c++)
						{
							columns[c] = DisplayUnits.ColumnLabel(c);
						}

						string[] rows = new string[scanner.Rows];
						for (int r = 0; r < scanner.Rows; r++)
						{
							rows[r] = (r + 1).ToString();
						}

						if (ExportItemList.Contains(ExportItem.NF_AmplitudeHx))
						{
							// Amplitude sheet names end with the unit string of the data in
							// brackets; the phase sheets use the _Degrees data and carry no unit
							// suffix.
							_listOfSheetsNames.Add(string.Format("{0}Amplitude Hx {1}({2})", _scanCount, results.ID, rfValues.ScanResults.AdjustedAmplitudeDataHx_Units.Units));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(columns);
							_listOfRowsFirstValue.Add(rows);

							// The cell data is the flat Values array converted one element at a
							// time; its layout is passed through unchanged, with no reshaping
							// against the header counts.
							doubleValues = new string[rfValues.ScanResults.AdjustedAmplitudeDataHx_Units.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.AdjustedAmplitudeDataHx_Units.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.NF_AmplitudeHy))
						{
							_listOfSheetsNames.Add(string.Format("{0}Amplitude Hy {1}({2})", _scanCount, results.ID, rfValues.ScanResults.AdjustedAmplitudeDataHy_Units.Units));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(columns);
							_listOfRowsFirstValue.Add(rows);

							doubleValues = new string[rfValues.ScanResults.AdjustedAmplitudeDataHy_Units.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.AdjustedAmplitudeDataHy_Units.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.NF_PhaseHx))
						{
							_listOfSheetsNames.Add(string.Format("{0}Phase Hx {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(columns);
							_listOfRowsFirstValue.Add(rows);

							doubleValues = new string[rfValues.ScanResults.AdjustedPhaseDataHx_Degrees.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.AdjustedPhaseDataHx_Degrees.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.NF_PhaseHy))
						{
							_listOfSheetsNames.Add(string.Format("{0}Phase Hy {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(columns);
							_listOfRowsFirstValue.Add(rows);

							doubleValues = new string[rfValues.ScanResults.AdjustedPhaseDataHy_Degrees.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.AdjustedPhaseDataHy_Degrees.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						// The theta and phi coordinates, rounded to whole numbers, become the
						// column and row headers of every plain far-field sheet. Math.Round rounds
						// halves to even, so 44.6 gives "45" and 2.5 gives "2". These arrays are
						// built even when no far-field item is selected.
						var xCoordinateValues = new string[rfValues.ScanResults.ThetaCoordinate.Values.Length];
						for (int i = 0; i < xCoordinateValues.Length; i++)
						{
							xCoordinateValues[i] = Math.Round(rfValues.ScanResults.ThetaCoordinate.Values[i],0).ToString();
						}
						var yCoordinateValues = new string[rfValues.ScanResults.PhiCoordinate.Values.Length];
						for (int i = 0; i < yCoordinateValues.Length; i++)
						{
							yCoordinateValues[i] = Math.Round(rfValues.ScanResults.PhiCoordinate.Values[i],0).ToString();
						}

						if (ExportItemList.Contains(ExportItem.FF_Combined))
						{
							_listOfSheetsNames.Add(string.Format("{0}Combined {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(xCoordinateValues);
							_listOfRowsFirstValue.Add(yCoordinateValues);

							doubleValues = new string[rfValues.ScanResults.CombinedLinear.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.CombinedLinear.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_ThetaAmplitude))
						{
							_listOfSheetsNames.Add(string.Format("{0}Theta Amplitude {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(xCoordinateValues);
							_listOfRowsFirstValue.Add(yCoordinateValues);

							doubleValues = new string[rfValues.ScanResults.ThetaAmplitude.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.ThetaAmplitude.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_PhiAmplitude))
						{
							_listOfSheetsNames.Add(string.Format("{0}Phi Amplitude {1}", _scanCount,results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(xCoordinateValues);
							_listOfRowsFirstValue.Add(yCoordinateValues);

							doubleValues = new string[rfValues.ScanResults.PhiAmplitude.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.PhiAmplitude.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_RHCP))
						{
							_listOfSheetsNames.Add(string.Format("{0}RHCP {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(xCoordinateValues);
							_listOfRowsFirstValue.Add(yCoordinateValues);

							doubleValues = new string[rfValues.ScanResults.RHCP.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.RHCP.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_LHCP))
						{
							_listOfSheetsNames.Add(string.Format("{0}LHCP {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(xCoordinateValues);
							_listOfRowsFirstValue.Add(yCoordinateValues);

							doubleValues = new string[rfValues.ScanResults.LHCP.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.LHCP.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_AxialRatio))
						{
							_listOfSheetsNames.Add(string.Format("{0}Axial Ratio {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(xCoordinateValues);
							_listOfRowsFirstValue.Add(yCoordinateValues);

							doubleValues = new string[rfValues.ScanResults.AxialRatio.Values.Length];
							for (int i = 0; i < doubleValues.Length; i++)
							{
								doubleValues[i] = rfValues.ScanResults.AxialRatio.Values[i].ToString();
							}
							_listOfSheetsData.Add(doubleValues);
						}

						// These variables are reused by every cut and BiSCut block below; each
						// block assigns them fresh before use.
						string[] cutValues;
						string[] cutNames;

						int count, sheetDataIndex;

						if (ExportItemList.Contains(ExportItem.FF_CombineCuts))
						{
							// Cut sheets take the column headers from the rounded X values of the
							// first series only. This requires at least one series, and every
							// series must have at least as many points as the first, or the
							// indexing below throws.
							cutValues = new string[rfValues.ScanResults.LinearCombinedAmplitudeChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.LinearCombinedAmplitudeChartInfo[0][j].XY.X, 0).ToString();
							}

							// There is one row header per series, named after the series with "
							// degrees cut" appended.
							cutNames = new string[rfValues.ScanResults.LinearCombinedAmplitudeChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.LinearCombinedAmplitudeChartInfo[j].Name + " degrees cut";
							}

							_listOfSheetsNames.Add(string.Format("{0}Combine Cuts {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							// The data is laid out row by row: series j fills positions j*points
							// to j*points+points-1. For example, 3 series of 181 points give 543
							// values, and series 1, point 0 lands at index 181.
							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.LinearCombinedAmplitudeChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_ThetaAmplitudeCuts))
						{
							cutValues = new string[rfValues.ScanResults.ThetaAmplitudeChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.ThetaAmplitudeChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.ThetaAmplitudeChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.ThetaAmplitudeChartInfo[j].Name + " degrees cut";
							}

							_listOfSheetsNames.Add(string.Format("{0}Theta Amplitude Cuts {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.ThetaAmplitudeChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_PhiAmplitudeCuts))
						{
							cutValues = new string[rfValues.ScanResults.PhiAmplitudeChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.PhiAmplitudeChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.PhiAmplitudeChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.PhiAmplitudeChartInfo[j].Name + " degrees cut";
							}

							_listOfSheetsNames.Add(string.Format("{0}Phi Amplitude Cuts {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.PhiAmplitudeChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_LHCPCuts))
						{
							cutValues = new string[rfValues.ScanResults.LHCPChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.LHCPChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.LHCPChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.LHCPChartInfo[j].Name + " degrees cut";
							}


							_listOfSheetsNames.Add(string.Format("{0}LHCP Cuts {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.LHCPChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_RHCPCuts))
						{
							cutValues = new string[rfValues.ScanResults.RHCPChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.RHCPChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.RHCPChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.RHCPChartInfo[j].Name + " degrees cut";
							}

							_listOfSheetsNames.Add(string.Format("{0}RHCP Cuts {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.RHCPChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_AxialRatioCuts))
						{
							cutValues = new string[rfValues.ScanResults.AxialRatioChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.AxialRatioChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.AxialRatioChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.AxialRatioChartInfo[j].Name + " degrees cut";
							}

							_listOfSheetsNames.Add(string.Format("{0}Axial Ratio Cuts {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.AxialRatioChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_LinearBiSCut1))
						{
							cutValues = new string[rfValues.ScanResults.LinearBiSCut1ChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.LinearBiSCut1ChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.LinearBiSCut1ChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								// BiSCut rows use the series name as is, with null turned into an
								// empty string and no " degrees cut" suffix.
								cutNames[j] = rfValues.ScanResults.LinearBiSCut1ChartInfo[j].Name ?? "";
							}

							_listOfSheetsNames.Add(string.Format("{0}Linear BiSCut1 {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.LinearBiSCut1ChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_LinearBiSCut2))
						{
							cutValues = new string[rfValues.ScanResults.LinearBiSCut2ChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.LinearBiSCut2ChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.LinearBiSCut2ChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.LinearBiSCut2ChartInfo[j].Name ?? "";
							}

							_listOfSheetsNames.Add(string.Format("{0}Linear BiSCut2 {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.LinearBiSCut2ChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_CircularBiSCut1))
						{
							cutValues = new string[rfValues.ScanResults.CircularBiSCut1ChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.CircularBiSCut1ChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.CircularBiSCut1ChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.CircularBiSCut1ChartInfo[j].Name ?? "";
							}

							_listOfSheetsNames.Add(string.Format("{0}Circular BiSCut1 {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.CircularBiSCut1ChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}

						if (ExportItemList.Contains(ExportItem.FF_CircularBiSCut2))
						{
							cutValues = new string[rfValues.ScanResults.CircularBiSCut2ChartInfo[0].Count];
							for (int j = 0; j < cutValues.Length; j++)
							{
								cutValues[j] = Math.Round(rfValues.ScanResults.CircularBiSCut2ChartInfo[0][j].XY.X, 0).ToString();
							}

							cutNames = new string[rfValues.ScanResults.CircularBiSCut2ChartInfo.Count];
							for (int j = 0; j < cutNames.Length; j++)
							{
								cutNames[j] = rfValues.ScanResults.CircularBiSCut2ChartInfo[j].Name ?? "";
							}

							_listOfSheetsNames.Add(string.Format("{0}Circular BiSCut21 {1}", _scanCount, results.ID));
							_listOfAddColumnsHeader.Add(true);
							_listOfAddRowsHeader.Add(true);
							_listOfColumnsFirstValue.Add(cutValues);
							_listOfRowsFirstValue.Add(cutNames);

							count = cutValues.Length * cutNames.Length;
							doubleValues = new string[count];
							sheetDataIndex = 0;

							for (int j = 0; j < cutNames.Length; j++)
							{
								for (int i = 0; i < cutValues.Length; i++)
								{
									doubleValues[sheetDataIndex++] = rfValues.ScanResults.CircularBiSCut2ChartInfo[j][i].XY.Y.ToString();
								}
							}
							_listOfSheetsData.Add(doubleValues);
						}


					}
				}

				// Checked after every result, including ones the filter skipped. Once cancelled,
				// the rest of this scan is dropped, later scans in a project stop after their
				// first result, and ExportAsync then writes nothing.
				if (_cancel)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Single-scan path: fresh lists, then the sheets for _scan with an empty name prefix, then
		/// the write.
		/// </summary>
		private async Task ExportTaskScanAsync()
		{
			if (_scan != null)
			{
				NewLists();

				AddScanData(_scan);

				await ExportAsync();
			}
		}

		/// <summary>
		/// Project path: every scan's sheets go into one set of lists, so a single file holds them
		/// all. Each scan's sheet names carry a letter prefix (A_, B_, …) to keep them distinct.
		/// The prefix is a char incremented per scan, so the 27th scan gets the next character code
		/// after 'Z', which is '['.
		/// </summary>
		private async Task ExportTaskProjectAsync()
		{
			char count = 'A';

			NewLists();

			foreach (Scan scan in _project.Scans)
			{
				_scanCount = string.Format("{0}_", count++);

				AddScanData(scan);
			}

			await ExportAsync();
		}

		/// <summary>
		/// List-view path: it writes one sheet whose column headers are the ListView column texts
		/// and whose rows are numbered from 1.
		/// </summary>
		private async Task ExportTaskListViewAsync()
		{
			NewLists();

			string[] columns = new string[_listView.Columns.Count];
			for (int i = 0; i < columns.Length; i++)
			{
				columns[i] = _listView.Columns[i].Text;
			}
			string[] rows  = new string[_listView.Items.Count];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = (i+1).ToString();
			}

			int count = 0;
			// Cells are stored row by row. An item with fewer sub-items than columns gets empty
			// strings for the rest, so every row has exactly one entry per column. For example, 2
			// columns and 3 items give 6 values, and the third item's second column is at index 5.
			string[] values = new string[_listView.Columns.Count * _listView.Items.Count];

			foreach (ListViewItem item in _listView.Items)
			{
				for (int i = 0; i < columns.Length; i++)
				{
					values[count++] = i < item.SubItems.Count ? item.SubItems[i].Text : "";
				}
			}

			// The list-view sheet always gets this fixed name.
			_listOfSheetsNames.Add("xxx");
			_listOfAddColumnsHeader.Add(true);
			_listOfAddRowsHeader.Add(true);
			_listOfColumnsFirstValue.Add(columns);
			_listOfRowsFirstValue.Add(rows);
			_listOfSheetsData.Add(values);

			await ExportAsync();
		}

		/// <summary>
		/// Writes all collected sheets unless a cancel has already been requested. The writer runs
		/// on a thread-pool thread through Task.Run so the UI thread stays free to handle the
		/// Cancel click. Errors from the writer are shown here, so the catch in Export_Shown sees
		/// only errors raised while collecting the data.
		/// </summary>
		private async Task ExportAsync()
		{
			try
			{
				if (!_cancel)
					{
					// The sub progress bar and item label appear only when there are at least two
					// sheets; for a single sheet the main bar alone is shown.
					ExportSub_progressBar.Visible = _listOfSheetsNames.Count > 1;
					CurrentItenName_label.Visible = _listOfSheetsNames.Count > 1;
					if (_csvFile)
					{
						await Task.Run(() => ExcelFile.SaveToCsvFile(_listOfSheetsNames,
							_listOfAddColumnsHeader, _listOfColumnsFirstValue,
							_listOfAddRowsHeader, _listOfRowsFirstValue,
							_listOfSheetsData, _fileName,
							CurrentItenName_label, ExportMain_progressBar, ExportSub_progressBar));
					}
					else
					{
						await Task.Run(() => ExcelFile.SaveToExcelFile(_listOfSheetsNames,
							_listOfAddColumnsHeader,_listOfColumnsFirstValue,
							_listOfAddRowsHeader, _listOfRowsFirstValue,
							_listOfSheetsData, _fileName,
							CurrentItenName_label, ExportMain_progressBar, ExportSub_progressBar));
					}
				}
			}
			catch (Exception error)
			{
				MessageBox.Show(this, error.ToString(), @"Error exporting data", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		#endregion

		#region [ Windows Form Designer generated code ]

		/// <summary>
		/// Designer-created controls; ExportAsync passes the progress bars and the label to
		/// ExcelFile, which receives them while running off the UI thread.
		/// </summary>
		ProgressBar ExportMain_progressBar;
		Button Cancel_button;
		ProgressBar ExportSub_progressBar;
		private Label CurrentItenName_label;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides laying out the controls, this wires the Cancel click and the form's Shown event.
		/// That makes the export start as soon as the form is first displayed, so all properties
		/// must be set before Show or ShowDialog is called.
		/// </summary>
		private void InitializeComponent()
		{
			this.ExportMain_progressBar = new System.Windows.Forms.ProgressBar();
			this.Cancel_button = new System.Windows.Forms.Button();
			this.ExportSub_progressBar = new System.Windows.Forms.ProgressBar();
			this.CurrentItenName_label = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// ExportMain_progressBar
			// 
			this.ExportMain_progressBar.Location = new System.Drawing.Point(10, 18);
			this.ExportMain_progressBar.Margin = new System.Windows.Forms.Padding(1);
			this.ExportMain_progressBar.Name = "ExportMain_progressBar";
			this.ExportMain_progressBar.Size = new System.Drawing.Size(378, 21);
			this.ExportMain_progressBar.TabIndex = 0;
			// 
			// Cancel_button
			// 
			this.Cancel_button.Location = new System.Drawing.Point(162, 75);
			this.Cancel_button.Name = "Cancel_button";
			this.Cancel_button.Size = new System.Drawing.Size(75, 23);
			this.Cancel_button.TabIndex = 2;
			this.Cancel_button.Text = "Cancel";
			this.Cancel_button.UseVisualStyleBackColor = true;
			this.Cancel_button.Click += new System.EventHandler(this.Cancel_button_Click);
			// 
			// ExportSub_progressBar
			// 
			this.ExportSub_progressBar.Location = new System.Drawing.Point(10, 56);
			this.ExportSub_progressBar.Margin = new System.Windows.Forms.Padding(1);
			this.ExportSub_progressBar.Name = "ExportSub_progressBar";
			this.ExportSub_progressBar.Size = new System.Drawing.Size(378, 10);
			this.ExportSub_progressBar.TabIndex = 3;
			this.ExportSub_progressBar.Visible = false;
			// 
			// CurrentItenName_label
			// 
			this.CurrentItenName_label.AutoSize = true;
			this.CurrentItenName_label.Location = new System.Drawing.Point(12, 41);
			this.CurrentItenName_label.Name = "CurrentItenName_label";
			this.CurrentItenName_label.Size = new System.Drawing.Size(87, 13);
			this.CurrentItenName_label.TabIndex = 4;
			this.CurrentItenName_label.Text = "CurrentItenName";
			this.CurrentItenName_label.Visible = false;
			// 
			// ExportResultsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(398, 112);
			this.ControlBox = false;
			this.Controls.Add(this.CurrentItenName_label);
			this.Controls.Add(this.ExportSub_progressBar);
			this.Controls.Add(this.Cancel_button);
			this.Controls.Add(this.ExportMain_progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding(1);
			this.Name = "ExportResultsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Export";
			this.Shown += new System.EventHandler(this.Export_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}

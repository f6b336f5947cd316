/*
 * Exports tabular sheets, each given as a flat row-major value array plus optional column and row
 * header labels, either into a new Excel workbook through COM automation or into one
 * comma-separated text file. Both exporters take the same parallel lists indexed by sheet
 * position, so sheets, columnsHeader, columns, rowsHeader, rows and data must have an entry for
 * every sheet index used. Progress bars and a status label are updated through the private
 * helpers, which marshal onto the controls' thread. The static CancelExport flag lets other code
 * stop the Excel export between cells; the CSV export never reads or resets it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SharedControls
{
    /// <summary>
    /// Microsoft.Office.Interop.Excel is needed
    /// Add the reference(from projectName/references) to the project
    /// Microsoft.Office.Interop.Excel
    /// </summary>

    public class ExcelFile
    {
        /// <summary>
        /// Shared by all calls and threads; SaveToExcelFile resets it to false on entry, polls it
        /// after every cell and every sheet, and sets it itself when an error occurs, and a true
        /// value at the end means the workbook is not saved.
        /// </summary>
        public static bool CancelExport = false;

        /// <summary>
        /// Sets the bar to run from 0 to val and rewinds it to 0. Each update goes through the
        /// parent control's Invoke and happens only when InvokeRequired is true, so a call made on
        /// the thread that owns the parent leaves the bar unchanged; a null bar is ignored.
        /// </summary>
        private static void UpdateGUIProgressBarInit(ProgressBar progressBar, int val)
        {
            if (progressBar != null && progressBar.Parent.InvokeRequired)
            {
                progressBar.Parent.Invoke(new MethodInvoker(() => { progressBar.Minimum = 0; }));
                progressBar.Parent.Invoke(new MethodInvoker(() => { progressBar.Maximum = val; }));
                progressBar.Parent.Invoke(new MethodInvoker(() => { progressBar.Value = 0; }));
            }
        }

        /// <summary>
        /// Advances the bar by val (default 1) under the same rule: only from a thread other than
        /// the parent's owner.
        /// </summary>
        private static void UpdateGUIProgressBarIncrease(ProgressBar progressBar, int val = 1)
        {
            if (progressBar != null && progressBar.Parent.InvokeRequired)
            {
                progressBar.Parent.Invoke(new MethodInvoker(() => { progressBar.Value += val; }));
            }
        }

        /// <summary>
        /// Quotes a field only when it contains a comma, double quote, CR or LF, doubling each
        /// inner quote, so a"b,c becomes "a""b,c"; any other value, null included, comes back
        /// unchanged.
        /// </summary>
        private static string CsvField(string value)
        {
            if (value != null && value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            return value;
        }

        /// <summary>
        /// Shows "Exporting " plus the sheet name, under the same cross-thread-only condition as
        /// the progress helpers.
        /// </summary>
        private static void UpdateGUISetLabel(Label label, string val)
        {
            if (label != null && label.Parent.InvokeRequired)
            {
                label.Parent.Invoke(new MethodInvoker(() => { label.Text = "Exporting " + val; }));
            }
        }

        /// <summary>
        /// Builds one worksheet per sheet entry and writes it cell by cell; data[i] is read
        /// row-major with columns[i].Length values per row, and each header flag shifts the data
        /// one row down or one column right to make room for the labels.
        /// </summary>
        public static void SaveToExcelFile(
                                    List<string> sheets,
                                    List<Boolean> columnsHeader,
                                    List<string[]> columns,
                                    List<Boolean> rowsHeader,
                                    List<string[]> rows,
                                    List<string[]> data, 
                                    string fileName, 
                                    Label label = null, 
                                    ProgressBar mainProgressBar = null, 
                                    ProgressBar subProgressBar = null)
        {
            CancelExport = false;

            // Starts an Excel instance and a workbook; everything after this sits inside
            // try/finally, so the instance is closed and quit even when filling fails.
            var ExcelApp = new Microsoft.Office.Interop.Excel.Application();
            var ExcelWorkBook = ExcelApp.Workbooks.Add();
            try
            {
                Microsoft.Office.Interop.Excel.Worksheet ExcelWorkSheet = null;
                Microsoft.Office.Interop.Excel.Worksheet ExcelWorkSheetLast = null;

                // (Re)Initialize Main Progress
                UpdateGUIProgressBarInit(mainProgressBar, sheets.Count);

                // Get each Excel sheet one by one
                for (int sheetCount = 0; sheetCount < sheets.Count; sheetCount++)
                {
                    var sheetName = sheets[sheetCount];
                    // The first sheet is added with no position, which Excel places before the
                    // active sheet; each later one goes after the previously created sheet, so
                    // tabs follow list order.
                    if (ExcelWorkSheetLast == null)
                        ExcelWorkSheet = ExcelWorkBook.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    else
                        ExcelWorkSheet = ExcelWorkBook.Sheets.Add(Type.Missing, ExcelWorkSheetLast, Type.Missing, Type.Missing);
                    ExcelWorkSheetLast = ExcelWorkSheet;

                    ExcelWorkSheet.Name = sheetName;

                    // With zero columns and any data, the division below throws, and the catch
                    // reports it and treats it as cancellation.
                    var columnsCount = columns[sheetCount].Length;

                    // (Re)Initialize Sub Progress
                    UpdateGUIProgressBarInit(subProgressBar, data[sheetCount].Length);

                    // Set label to the current sheet
                    UpdateGUISetLabel(label, sheetName);

                    for (var counter = 0; counter < data[sheetCount].Length; counter++)
                    {
                        // Example: with 3 columns, counter 4 gives row 2, column 2 before the
                        // header shifts; with both headers present the value lands in cell (3,3).
                        var rowNumber = (counter / columnsCount) + 1;
                        var columnNumber = (counter % columnsCount) + 1;

                        // Column labels are written while the first data row is filled, one per
                        // column, moved right by one when a row-label column occupies column 1;
                        // with both headers cell (1,1) stays empty.
                        if (columnsHeader[sheetCount] && rowNumber == 1)
                        {
                            if (rowsHeader[sheetCount])
                            {
                                ExcelWorkSheet.Cells[rowNumber, columnNumber + 1] = columns[sheetCount][columnNumber - 1];
                            }
                            else
                            {
                                ExcelWorkSheet.Cells[rowNumber, columnNumber] = columns[sheetCount][columnNumber - 1];
                            }
                        }

                        // Row labels are written once per data row, when its first column is
                        // reached, moved down below the column-label row when that exists.
                        if (rowsHeader[sheetCount] && columnNumber == 1)
                        {
                            if (columnsHeader[sheetCount])
                            {
                                ExcelWorkSheet.Cells[rowNumber + 1, columnNumber] = rows[sheetCount][rowNumber - 1];
                            }
                            else
                            {
                                ExcelWorkSheet.Cells[rowNumber, columnNumber] = rows[sheetCount][rowNumber - 1];
                            }
                        }

                        // Shifts the data cell past whichever header row and column exist; this
                        // must come after the header writes, which use the unshifted numbers.
                        if (columnsHeader[sheetCount])
                            rowNumber++;

                        if (rowsHeader[sheetCount])
                            columnNumber++;

                        ExcelWorkSheet.Cells[rowNumber, columnNumber] = data[sheetCount][counter];

                        UpdateGUIProgressBarIncrease(subProgressBar);

                        // Checked after each cell, so a stop leaves the current sheet partly
                        // filled and also breaks the outer sheet loop.
                        if (CancelExport)
                            break;
                    }

                    UpdateGUIProgressBarIncrease(mainProgressBar);
                    if (CancelExport)
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure while filling is shown to the user and marks the export cancelled,
                // which skips the save in finally.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                CancelExport = true;
            }
            finally
            {
                // Suppresses Excel prompts such as overwrite confirmation on SaveAs and the
                // unsaved-changes question on Close, so neither waits on a dialog.
                ExcelApp.DisplayAlerts = false;

                if (!CancelExport)
                {
                    try
                    {
                        // A save error is reported the same way and also sets CancelExport, so the
                        // caller can see the file was not written.
                        ExcelWorkBook.SaveAs(fileName,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        CancelExport = true;
                    }
                }

                // Close and Quit run on every path, saved or not; only the Application object is
                // explicitly released.
                ExcelWorkBook.Close(Type.Missing, Type.Missing, Type.Missing);
                ExcelApp.Quit();
                if (System.Runtime.InteropServices.Marshal.IsComObject(ExcelApp))
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(ExcelApp);
            }
        }

        /// <summary>
        /// Writes all sheets into one CSV text: per sheet, a line with the sheet name (plus column
        /// labels when present), then one line per data row. Sheet S with labels A,B, row labels
        /// r1,r2 and data 1,2,3,4 gives S,,A,B, then ,r1,1,2, then ,r2,3,4, with every line ending
        /// in a trailing comma and the first field of data lines left blank under the sheet name.
        /// </summary>
        public static void SaveToCsvFile(
                                    List<string> sheets,
                                    List<Boolean> columnsHeader,
                                    List<string[]> columns,
                                    List<Boolean> rowsHeader,
                                    List<string[]> rows,
                                    List<string[]> data, 
                                    string fileName,
                                    Label label = null,
                                    ProgressBar mainProgressBar = null,
                                    ProgressBar subProgressBar = null)
        {

            var sheetCount = 0;
            string buffer;
            // Holds the whole file in memory; nothing is written until every sheet is built.
            var csvData = "";

            // (Re)Initialize Main Progress
            UpdateGUIProgressBarInit(mainProgressBar, sheets.Count);

            // Get each Excel sheet one by one
            foreach (var sheetName in sheets)
            {
                // Needs at least one column whenever the sheet has data, and a data length that is
                // a multiple of this count, because each output line consumes exactly columnsCount
                // values.
                var columnsCount = columns[sheetCount].Length;
                buffer = CsvField(sheetName);

                if (columnsHeader[sheetCount])
                {
                    // The first comma separates the sheet name; the second leaves an empty field
                    // above the row-label column, so column labels line up with their data.
                    buffer += ",";
                    if (rowsHeader[sheetCount])
                        buffer += ",";
                    for (var i = 0; i < columnsCount; i++)
                    {
                        buffer += CsvField(columns[sheetCount][i]) + ",";
                    }
                }
                csvData += buffer + "\r\n";

                // (Re)Initialize Sub Progress
                UpdateGUIProgressBarInit(subProgressBar, data[sheetCount].Length);

                // Set label to the current sheet
                UpdateGUISetLabel(label, sheetName);

                var counter = 0;
                while (counter < data[sheetCount].Length)
                {
                    var eachLine = ",";
                    // rowNum walks the columns of one output line; the row label goes before the
                    // first value, picked by the row index counter / columnsCount.
                    for (var rowNum = 0; rowNum < columnsCount; rowNum++)
                    {
                        if (rowNum == 0 && rowsHeader[sheetCount])
                        {
                            var rowCount = counter / columnsCount;
                            eachLine += CsvField(rows[sheetCount][rowCount]) + ",";
                        }

                        eachLine += CsvField(data[sheetCount][counter]) + ",";
                        counter++;

                        UpdateGUIProgressBarIncrease(subProgressBar);
                    }
                    csvData += eachLine + "\r\n";
                }

                UpdateGUIProgressBarIncrease(mainProgressBar);

                sheetCount++;
            }

            // Convert the text and write it to a file
            var bytArr = System.Text.Encoding.GetEncoding(1254).GetBytes(csvData);
            // The text, already encoded with the fixed code page above, is written in one block;
            // FileMode.Create replaces any existing file.
            var fileStream = new FileStream(fileName, FileMode.Create);
            var binaryWriter = new BinaryWriter(fileStream);
            binaryWriter.Write(bytArr, 0, bytArr.Length);
            binaryWriter.Flush();
            binaryWriter.Close();
            fileStream.Close();
        }
    }
}

/*
 * Drives a hidden Word instance through COM interop to build a document piece by piece and save
 * it. Open starts Word and adds one blank document, held in _wordApp and _document. The Add
 * methods append content to that document, Save writes it, and Close discards unsaved changes and
 * quits Word, so Save must come before Close. Each instance method reports failure by showing the
 * exception message in a MessageBox and returning false rather than throwing. SaveToWordFile is a
 * separate static path that builds and saves a fixed sample document with its own Word instance.
 */
using System;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using Application = Microsoft.Office.Interop.Word.Application;
using Table = Microsoft.Office.Interop.Word.Table;

namespace SharedControls.Utils
{
    /// <summary>
    /// Holds at most one Word application and document at a time. Both stay null until Open
    /// succeeds and are set back to null by Close.
    /// </summary>
    public class WordFile
    {
        private Application _wordApp;
        private Document _document;

        public WordFile()
        {
            _wordApp = null;
            _document = null;
        }

        /// <summary>
        /// Returns false without any message when Word is already open, so a second call neither
        /// restarts Word nor replaces the document.
        /// </summary>
        public bool Open()
        {
            if (_wordApp == null)
            {
                try
                {
                    // Word runs hidden and without animation. Missing.Value stands in for each
                    // omitted optional COM argument, so the document is created from Word's
                    // default template.
                    _wordApp = new Application { ShowAnimation = false, Visible = false };
                    object nothing = Missing.Value;
                    _document = _wordApp.Documents.Add(ref nothing, ref nothing, ref nothing, ref nothing);
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when no document is open. A failure inside SaveAs2, such as an invalid
        /// path, is shown and also returns false.
        /// </summary>
        public bool Save(string fileName)
        {
            if(_document != null)
            {
                try
                {
                    _document.SaveAs2(fileName);
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Discards any changes made since the last Save, so call Save first to keep the content.
        /// It does nothing when no document is open.
        /// </summary>
        public void Close(ref string fileName)
        {
            if (_document != null)
            {
                try
                {

                object nothing = Missing.Value;
                object saveChanges = WdSaveOptions.wdDoNotSaveChanges;
                _document.Close(ref saveChanges, ref nothing, ref nothing);
                _document = null;
                // Releases the document before quitting Word and clears both fields, which lets a
                // later Open start a fresh instance.
                _wordApp.Quit(ref nothing, ref nothing, ref nothing);
                _wordApp = null;
                        GC.Collect();
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
    }

        /// <summary>
        /// Applies the same header text to the primary header of every section, centered, blue and
        /// 10 point. A fresh document normally has a single section.
        /// </summary>
        public bool AddHeader(string header)
        {
            if(_document != null)
            {
                try
                {
                    foreach (Section wordSection in _document.Sections)
                    {
                        Range headerRange = wordSection.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                        headerRange.Fields.Add(headerRange, WdFieldType.wdFieldPage);
                        headerRange.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                        headerRange.Font.ColorIndex = WdColorIndex.wdBlue;
                        headerRange.Font.Size = 10;
                        headerRange.Text = header;
                    }
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors AddHeader for the primary footer of each section, in dark red, 10 point and
        /// centered.
        /// </summary>
        public bool AddFooter(string footer)
        {
            if(_document != null)
            {
                try
                {
                    foreach (Section wordSection in _document.Sections)
                    {
                        Range footerRange = wordSection.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                        footerRange.Font.ColorIndex = WdColorIndex.wdDarkRed;
                        footerRange.Font.Size = 10;
                        footerRange.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                        footerRange.Text = footer;
                        _document.Sections[1].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].PageNumbers.Add(1);
                    }
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Appends a new paragraph at the end of the document's content and fills it. It then adds
        /// an empty paragraph after it, so the next Add call starts on its own line.
        /// </summary>
        public bool AddText(string text, int alignment = 0)
        {
            if(_document != null)
            {
                try
                {
                    object nothing = Missing.Value;
                    Paragraph wordParagraph = _document.Content.Paragraphs.Add(ref nothing);
                    wordParagraph.Range.Text = text;
                    // The int is cast straight to WdParagraphAlignment, so 0 gives left, 1
                    // centered, 2 right and 3 justified. The caller must pass a valid member
                    // value.
                    wordParagraph.Alignment = (WdParagraphAlignment)alignment;
                    wordParagraph.Range.InsertParagraphAfter();
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts the break at the document's last word, which is the end of the existing content,
        /// so whatever is added next starts on a new page.
        /// </summary>
        public bool AddPageBreak()
        {
            if(_document != null)
            {
                try
                {
                    Range wordRange = _document.Words.Last;
                    object pageBreak = WdBreakType.wdPageBreak;
                    wordRange.InsertBreak(pageBreak);
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Pastes whatever the clipboard currently holds into a new paragraph. The default
        /// alignment of 1 centers it.
        /// </summary>
        public bool AddClipboard(int alignment = 1)
        {
            if(_document != null)
            {
                try
                {
                    object nothing = Missing.Value;
                    Paragraph paragraph = _document.Content.Paragraphs.Add(ref nothing);
                    paragraph.Range.Paste();
                    paragraph.Alignment = (WdParagraphAlignment)alignment;
                    paragraph.Range.InsertParagraphAfter();
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        public bool AddHeading(string text, int Level, int alignment = 0)
        {
            if(_document != null)
            {
                try
                {
                    object nothing = Missing.Value;
                    Paragraph paragraph = _document.Content.Paragraphs.Add(ref nothing);
                    // Level values below 1 are raised to 1, so 0 or -3 both produce the style name
                    // "Heading 1". A level with no matching built-in style makes set_Style throw;
                    // that error is shown and the method returns false.
                    if (Level < 1)
                    {
                        Level = 1;
                    }
                    object styleHeading = string.Format("Heading {0}", Level);
                    // The style is set before the text so that the text takes on the heading
                    // formatting.
                    paragraph.Range.set_Style(ref styleHeading);
                    paragraph.Range.Text = text;
                    paragraph.Alignment = (WdParagraphAlignment)alignment;
                    paragraph.Range.InsertParagraphAfter();
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a bordered table whose first row holds the names in columns, bold and
        /// gray-shaded. The rows below it take data laid out row by row, columns.Length values per
        /// row.
        /// </summary>
        public bool AddTable(string[] columns, string[] data)
        {
            if(_document != null)
            {
                try
                {
                    object nothing = Missing.Value;
                    Paragraph paragraph = _document.Content.Paragraphs.Add(ref nothing);
                    // Row count is one header row plus data.Length / columns.Length rows, using
                    // integer division. For example, 3 columns and 6 values give 6/3 + 1 = 3 rows.
                    // An empty columns array makes this divide by zero, which the catch reports.
                    Table wordTable = _document.Tables.Add(paragraph.Range, data.Length/columns.Length + 1, columns.Length, ref nothing, ref nothing);
                    wordTable.Borders.Enable = 1;

                    foreach (Row wordRow in wordTable.Rows)
                    {
                        // index restarts at zero for each row and tracks the column position,
                        // while the cell's own RowIndex supplies the row.
                        int index = 0;
                        foreach (Cell wordCell in wordRow.Cells)
                        {
                            if (wordCell.RowIndex == 1)
                            {
                                wordCell.Range.Text = columns[index];
                                wordCell.Range.Font.Bold = 1;
                                wordCell.Range.Font.Name = "verdana";
                                wordCell.Range.Font.Size = 10;
                                wordCell.Shading.BackgroundPatternColor = WdColor.wdColorGray25;
                                wordCell.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                                wordCell.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                            }
                            else
                            {
                                // Data rows start at RowIndex 2, so the flat offset is (RowIndex -
                                // 2) * columns.Length + index. With 3 columns, row 3 at index 1
                                // reads data[(3 - 2) * 3 + 1] = data[4].
                                wordCell.Range.Text = data[(wordCell.RowIndex-2)* columns.Length + index];
                            }
                            index++;
                        }
                    }
                    return true;
                }
                catch (Exception excThrown)
                {
                    MessageBox.Show(excThrown.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a fixed sample document without touching any instance state. It adds a header and
        /// footer on every section, an intro line, two heading paragraphs and a 5 by 5 table, then
        /// saves to fileName and quits its own Word instance.
        /// </summary>
        public static void SaveToWordFile(string fileName)
        {
            Application wordApp = null;
            try
            {
                wordApp = new Application { ShowAnimation = false, Visible = false };
                object nothing = Missing.Value;
                Document document = wordApp.Documents.Add(ref nothing, ref nothing, ref nothing, ref nothing);

                foreach (Section wordSection in document.Sections)
                {
                    Range headerRange = wordSection.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                    headerRange.Fields.Add(headerRange, WdFieldType.wdFieldPage);
                    headerRange.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                    headerRange.Font.ColorIndex = WdColorIndex.wdBlue;
                    headerRange.Font.Size = 10;
                    headerRange.Text = @"Header text goes here";
                }

                foreach (Section wordSection in document.Sections)
                {
                    Range footerRange = wordSection.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                    footerRange.Font.ColorIndex = WdColorIndex.wdDarkRed;
                    footerRange.Font.Size = 10;
                    footerRange.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                    footerRange.Text = @"Footer text goes here";
                }

                document.Content.SetRange(0, 0);
                // Replaces the whole body text with the intro line; the paragraphs are then
                // appended after it.
                document.Content.Text = @"This is test document " + Environment.NewLine;

                Paragraph para1 = document.Content.Paragraphs.Add(ref nothing);
                object stylename = "Heading 1";
                para1.Range.set_Style(ref stylename);
                para1.Range.Text = "Para 1 text";
                para1.Range.InsertParagraphAfter();

                Paragraph para2 = document.Content.Paragraphs.Add(ref nothing);
                stylename = "Heading 2";
                para2.Range.set_Style(ref stylename);
                para2.Range.Text = "Para 2 text";
                para2.Range.InsertParagraphAfter();

                // The table is inserted at para1's range rather than at the end of the document.
                Table firstTable = document.Tables.Add(para1.Range, 5, 5, ref nothing, ref nothing);
                firstTable.Borders.Enable = 1;

                foreach (Row row in firstTable.Rows)
                {
                    foreach (Cell cell in row.Cells)
                    {
                        if (cell.RowIndex == 1)
                        {
                            cell.Range.Text = "Column " + cell.ColumnIndex;
                            cell.Range.Font.Bold = 1;
                            cell.Range.Font.Name = "verdana";
                            cell.Range.Font.Size = 10;
                            cell.Shading.BackgroundPatternColor = WdColor.wdColorGray25;
                            cell.VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalCenter;
                            cell.Range.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                        }
                        else
                        {
                            // Body cells hold RowIndex - 2 + ColumnIndex; for example, row 4,
                            // column 3 gives 4 - 2 + 3 = 5. Row 1 holds "Column 1" to "Column 5".
                            cell.Range.Text = (cell.RowIndex - 2 + cell.ColumnIndex).ToString();
                        }
                    }
                }

                object filename = fileName;
                document.SaveAs2(ref filename, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing);

                // Closes without saving again and quits Word; an exception before this point
                // is handled by quitting the Word instance in the catch.
                document.Close(ref nothing, ref nothing, ref nothing);
                document = null;
                wordApp.Quit(ref nothing, ref nothing, ref nothing);
                wordApp = null;
            }
            catch (Exception excThrown)
            {
                // Word is quit without saving so that no hidden instance is left running after a
                // failure. Errors from Quit itself are swallowed, so the original message is still
                // shown.
                if (wordApp != null)
                {
                    try
                    {
                        object none = Missing.Value;
                        object noSave = WdSaveOptions.wdDoNotSaveChanges;
                        wordApp.Quit(ref noSave, ref none, ref none);
                    }
                    catch (Exception)
                    {
                    }
                }
                MessageBox.Show(excThrown.Message);
            }
        }
    }
}

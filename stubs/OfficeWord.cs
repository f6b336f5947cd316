// Stand-in for Microsoft.Office.Interop.Word (Word, a host program that cannot be had here): a
// document keeps its header, footer, paragraphs, headings, tables, page breaks and pasted pictures,
// and SaveAs2 writes them as plain text: headings as "#" lines, table rows as tab-separated cells,
// a page break as a form feed line and a pasted picture as "[Picture W x H]".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Word
{
    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary
    }

    public enum WdFieldType
    {
        wdFieldPage
    }

    /// <summary>
    /// The caller casts ints to it: 0 is left, 1 centered.
    /// </summary>
    public enum WdParagraphAlignment
    {
        wdAlignParagraphCenter = 1
    }

    /// <summary>
    /// Both members take 0 and 1 here rather than Word's own values, so only their names match
    /// Word's.
    /// </summary>
    public enum WdColorIndex
    {
        wdBlue,
        wdDarkRed
    }

    public enum WdBreakType
    {
        wdPageBreak
    }

    public enum WdColor
    {
        wdColorGray25
    }

    public enum WdCellVerticalAlignment
    {
        wdCellAlignVerticalCenter
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges
    }

    public class Application
    {
        public bool ShowAnimation { get; set; }

        public bool Visible { get; set; }

        public Documents Documents { get; } = new Documents();

        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }
    }

    public class Documents
    {
        public Document Add(ref object template, ref object newTemplate, ref object documentType, ref object visible)
        {
            return new Document();
        }
    }

    public class Document
    {
        internal readonly List<Paragraph> ParagraphList = new List<Paragraph>();

        internal Document()
        {
            Content = new Range(this, null);
            Words = new Words(this);
            // A new document holds one empty paragraph.
            ParagraphList.Add(new Paragraph(this));
        }

        public Sections Sections { get; } = new Sections();

        public Range Content { get; }

        public Words Words { get; }

        public Tables Tables { get; } = new Tables();

        /// <summary>
        /// Fonts, alignments, borders, shading and cell alignment are kept on their objects but
        /// left out of the saved text, whereas Word keeps them in the document.
        /// </summary>
        public void SaveAs2(string fileName)
        {
            var section = Sections[1];
            var header = section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
            var footer = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
            var text = new StringBuilder();
            text.AppendLine("Header: " + header.Range.Text);
            foreach (var paragraph in ParagraphList)
            {
                if (paragraph.Table != null)
                {
                    foreach (var row in paragraph.Table.Rows)
                    {
                        text.AppendLine(string.Join("\t", row.Cells.Select(c => c.Range.Text)));
                    }
                }
                else
                {
                    text.AppendLine((paragraph.HeadingLevel > 0 ? new string('#', paragraph.HeadingLevel) + " " : "") + paragraph.Range.Text);
                }
                if (paragraph.PageBreak)
                {
                    text.AppendLine("\f");
                }
            }
            text.AppendLine("Footer: " + footer.Range.Text + (footer.PageNumbers.Shown ? " [page number]" : ""));
            File.WriteAllText(fileName, text.ToString());
        }

        /// <summary>
        /// Only the file name is used; the other arguments are the unused Word options.
        /// </summary>
        public void SaveAs2(ref object fileName, ref object unused1, ref object unused2, ref object unused3,
                            ref object unused4, ref object unused5, ref object unused6, ref object unused7,
                            ref object unused8, ref object unused9, ref object unused10, ref object unused11,
                            ref object unused12, ref object unused13, ref object unused14, ref object unused15,
                            ref object unused16)
        {
            SaveAs2((string)fileName);
        }

        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }
    }

    public class Sections : IEnumerable
    {
        private readonly Section[] _sections = { new Section() };

        /// <summary>
        /// 1-based, as in Word.
        /// </summary>
        public Section this[int index] => _sections[index - 1];

        public IEnumerator GetEnumerator()
        {
            return _sections.GetEnumerator();
        }
    }

    public class Section
    {
        public HeadersFooters Headers { get; } = new HeadersFooters();

        public HeadersFooters Footers { get; } = new HeadersFooters();
    }

    public class HeadersFooters
    {
        private readonly HeaderFooter _primary = new HeaderFooter();

        public HeaderFooter this[WdHeaderFooterIndex index] => _primary;
    }

    public class HeaderFooter
    {
        public Range Range { get; } = new Range(null, null);

        public PageNumbers PageNumbers { get; } = new PageNumbers();
    }

    public class PageNumbers
    {
        internal bool Shown { get; private set; }

        /// <summary>
        /// The alignment is ignored and no field is added; the only effect is that the footer line
        /// gains " [page number]" on save. Word instead inserts a page-number field with that
        /// alignment.
        /// </summary>
        public void Add(object alignment)
        {
            Shown = true;
        }
    }

    /// <summary>
    /// The whole document's content, one paragraph's text, or a header, footer or cell text.
    /// </summary>
    public class Range
    {
        private readonly Document _document;
        private string _text = "";

        internal Range(Document document, Paragraph paragraph)
        {
            _document = document;
            Paragraph = paragraph;
        }

        internal Paragraph Paragraph { get; }

        public Fields Fields { get; } = new Fields();

        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        public Font Font { get; } = new Font();

        public Paragraphs Paragraphs => new Paragraphs(_document);

        /// <summary>
        /// Setting the whole document's text replaces its paragraphs, one per line.
        /// </summary>
        public string Text
        {
            get { return _document != null && Paragraph == null ? string.Join("\r", _document.ParagraphList.Select(p => p.Range.Text)) : _text; }
            set
            {
                if (_document != null && Paragraph == null)
                {
                    _document.ParagraphList.Clear();
                    foreach (var line in value.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None))
                    {
                        _document.ParagraphList.Add(new Paragraph(_document));
                        _document.ParagraphList.Last().Range.Text = line;
                    }
                }
                else
                {
                    _text = value;
                }
            }
        }

        public void InsertParagraphAfter()
        {
            var index = Paragraph == null ? _document.ParagraphList.Count : _document.ParagraphList.IndexOf(Paragraph) + 1;
            _document.ParagraphList.Insert(index, new Paragraph(_document));
        }

        public void InsertBreak(object type)
        {
            // The break type is ignored: the range's paragraph is only marked so that a form-feed
            // line follows it on save. Word puts a break of the given type in place of the range.
            Paragraph.PageBreak = true;
        }

        /// <summary>
        /// Pastes the clipboard's picture as a line giving its size; anything else cannot be pasted.
        /// </summary>
        public void Paste()
        {
            if (!Clipboard.ContainsImage())
            {
                throw new InvalidOperationException("The clipboard holds no picture to paste.");
            }
            var image = Clipboard.GetImage() ?? MonoClipboardImage();
            Text = $"[Picture {image.Width} x {image.Height}]";
        }

        /// <summary>
        /// Mono's X11 clipboard reports a picture but never hands one back (it serves no image
        /// format), so under Mono the picture is read from the clipboard data its driver keeps.
        /// </summary>
        private static Image MonoClipboardImage()
        {
            var clipboard = typeof(Clipboard).Assembly.GetType("System.Windows.Forms.XplatUIX11")
                .GetField("Clipboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return (Image)clipboard.GetType().GetMethod("GetImage").Invoke(clipboard, null);
        }

        /// <summary>
        /// Only the built-in "Heading 1" to "Heading 9" exist.
        /// </summary>
        public void set_Style(ref object style)
        {
            var name = (string)style;
            if (!name.StartsWith("Heading ") || !int.TryParse(name.Substring(8), out var level) || level < 1 || level > 9)
            {
                throw new ArgumentException("The style \"" + name + "\" does not exist.");
            }
            Paragraph.HeadingLevel = level;
        }

        /// <summary>
        /// Positions are not kept: Content is always the whole document.
        /// </summary>
        public void SetRange(int start, int end)
        {
        }
    }

    public class Fields
    {
        public void Add(Range range, WdFieldType type)
        {
            // The field becomes the plain text "{wdFieldPage}" in place of the range's text; Word
            // inserts a field that shows the current page number.
            range.Text = "{" + type + "}";
        }
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }
    }

    public class Font
    {
        public WdColorIndex ColorIndex { get; set; }

        public float Size { get; set; }

        public int Bold { get; set; }

        public string Name { get; set; }
    }

    public class Paragraphs
    {
        private readonly Document _document;

        internal Paragraphs(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Appends a new empty paragraph at the end of the document.
        /// </summary>
        public Paragraph Add(ref object range)
        {
            var paragraph = new Paragraph(_document);
            _document.ParagraphList.Add(paragraph);
            return paragraph;
        }
    }

    public class Paragraph
    {
        internal Paragraph(Document document)
        {
            Range = new Range(document, this);
        }

        internal int HeadingLevel { get; set; }

        internal Table Table { get; set; }

        internal bool PageBreak { get; set; }

        public Range Range { get; }

        public WdParagraphAlignment Alignment { get; set; }
    }

    public class Words
    {
        private readonly Document _document;

        internal Words(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Gives the whole last paragraph's range, not the last word as in Word.
        /// </summary>
        public Range Last => _document.ParagraphList.Last().Range;
    }

    public class Tables
    {
        /// <summary>
        /// The table takes the place of the range's paragraph.
        /// </summary>
        public Table Add(Range range, int numRows, int numColumns, ref object unused1, ref object unused2)
        {
            var table = new Table(numRows, numColumns);
            range.Paragraph.Table = table;
            return table;
        }
    }

    public class Table
    {
        internal Table(int rows, int columns)
        {
            for (var row = 1; row <= rows; row++)
            {
                Rows.Add(new Row(row, columns));
            }
        }

        public Borders Borders { get; } = new Borders();

        /// <summary>
        /// This is a 0-based list here, whereas Word's Rows collection, like Cells below, is
        /// indexed from 1.
        /// </summary>
        public List<Row> Rows { get; } = new List<Row>();
    }

    public class Borders
    {
        public int Enable { get; set; }
    }

    public class Row
    {
        internal Row(int rowIndex, int columns)
        {
            for (var column = 1; column <= columns; column++)
            {
                Cells.Add(new Cell(rowIndex, column));
            }
        }

        public List<Cell> Cells { get; } = new List<Cell>();
    }

    public class Cell
    {
        internal Cell(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }

        public int ColumnIndex { get; }

        public Range Range { get; } = new Range(null, null);

        public Shading Shading { get; } = new Shading();

        public WdCellVerticalAlignment VerticalAlignment { get; set; }
    }

    public class Shading
    {
        public WdColor BackgroundPatternColor { get; set; }
    }
}

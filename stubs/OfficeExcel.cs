// Stand-in for Microsoft.Office.Interop.Excel (Excel, a host program that cannot be had here): a
// workbook keeps the cells put into each sheet and SaveAs writes them as plain text, one
// "Sheet: name" line per sheet followed by its rows of tab-separated cells.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public bool DisplayAlerts { get; set; }

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Add()
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public Sheets Sheets { get; } = new Sheets();

        /// <summary>
        /// Only the file name is used; the other arguments are the unused Excel options.
        /// </summary>
        public void SaveAs(object fileName, object unused1, object unused2, object unused3, object unused4,
                           object unused5, XlSaveAsAccessMode accessMode, object unused6, object unused7,
                           object unused8, object unused9, object unused10)
        {
            var text = new StringBuilder();
            foreach (var sheet in Sheets.Items)
            {
                text.AppendLine("Sheet: " + sheet.Name);
                sheet.Cells.AppendRows(text);
            }
            File.WriteAllText((string)fileName, text.ToString());
        }

        public void Close(object saveChanges, object fileName, object route)
        {
        }
    }

    public class Sheets
    {
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        /// <summary>
        /// The new sheet goes after `after` or before `before` when either is a sheet, else first.
        /// </summary>
        public Worksheet Add(object before, object after, object count, object type)
        {
            var sheet = new Worksheet();
            var index = after is Worksheet afterSheet ? Items.IndexOf(afterSheet) + 1
                      : before is Worksheet beforeSheet ? Items.IndexOf(beforeSheet)
                      : 0;
            Items.Insert(index, sheet);
            return sheet;
        }
    }

    public class Worksheet
    {
        public string Name { get; set; }

        public Range Cells { get; } = new Range();
    }

    public class Range
    {
        private readonly Dictionary<(int Row, int Column), object> _values = new Dictionary<(int Row, int Column), object>();

        /// <summary>
        /// 1-based row and column, as in Excel.
        /// </summary>
        public object this[int row, int column]
        {
            get { return _values.TryGetValue((row, column), out var value) ? value : null; }
            set { _values[(row, column)] = value; }
        }

        internal void AppendRows(StringBuilder text)
        {
            if (_values.Count == 0)
                return;
            var rows = _values.Keys.Max(k => k.Row);
            var columns = _values.Keys.Max(k => k.Column);
            for (var row = 1; row <= rows; row++)
            {
                var cells = new string[columns];
                for (var column = 1; column <= columns; column++)
                {
                    cells[column - 1] = this[row, column]?.ToString() ?? "";
                }
                text.AppendLine(string.Join("\t", cells));
            }
        }
    }
}

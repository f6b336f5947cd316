using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace Shared.Utils
{
    /// <summary>
    /// ListView item sorter that orders rows by the numeric value of the text in one column.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private int ColumnToSort;
        private SortOrder OrderOfSort;
        private readonly CaseInsensitiveComparer ObjectCompare;

        public ListViewColumnSorter()
        {
            ColumnToSort = 0;

            // With SortOrder.None, Compare returns 0 for every pair, so no ordering is applied
            // until Order is set.
            OrderOfSort = SortOrder.None;

            ObjectCompare = new CaseInsensitiveComparer();
        }

        public int Compare(object x, object y)
        {
            int compareResult;
            ListViewItem listviewX, listviewY;

            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;

            // Every cell in the sort column must parse as an invariant-culture float ("1.5", not
            // "1,5"). Other text throws FormatException during the sort.
            float fx = float.Parse(listviewX.SubItems[ColumnToSort].Text, CultureInfo.InvariantCulture);
            float fy = float.Parse(listviewY.SubItems[ColumnToSort].Text, CultureInfo.InvariantCulture);

            // Compare the two items
            compareResult = ObjectCompare.Compare(fx, fy);

            // Calculate correct return value based on object comparison
            if (OrderOfSort == SortOrder.Ascending)
            {
                // Ascending sort is selected, return normal result of compare operation
                return compareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return (-compareResult);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0;
            }
        }

        public int SortColumn
        {
            set
            {
                ColumnToSort = value;
            }
            get
            {
                return ColumnToSort;
            }
        }

        public SortOrder Order
        {
            set
            {
                OrderOfSort = value;
            }
            get
            {
                return OrderOfSort;
            }
        }
    }
}

/*
 * Builds a shared list of named cell-selection templates the first time it is requested. Each
 * template pairs an ID and a name with a NodeCellsList whose CellProperties Selected flags mark a
 * pattern. Templates() fills the list once: a placeholder with ID 0, an empty name and null cells,
 * then "Alternate Rows" (ID 1) and "Alternate Columns" (ID 2) over a 29 by 42 grid. Later calls
 * return the same cached list instance.
 */
using System.Collections.Generic;

namespace Shared
{
    public class NodeCellsList : List<CellProperties>
    {
    }

    public class CellsSelectionTemplate
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public NodeCellsList Template { get; set; }

        public CellsSelectionTemplate(string name, int id, NodeCellsList template)
        {
            Name = name;
            ID = id;
            Template = template;
        }
    }

    public static class CellsSelectionTemplatesList
    {
        private static List<CellsSelectionTemplate> _collectionView;
        public static List<CellsSelectionTemplate> Templates()
        {
            if (_collectionView == null)
            {
                // Add 0 Template at the start
                IList<CellsSelectionTemplate> list = new List<CellsSelectionTemplate>
                {
                    new CellsSelectionTemplate("", 0, null)
                };

                var alternateRows = new NodeCellsList();
                var alternateCols = new NodeCellsList();


                for (var row = 0; row < 29; row++)
                    for (var col = 0; col < 42; col++)
                    {
                        // Odd rows are selected: row 0 is not, row 1 is. Each template ends up
                        // with 29 × 42 = 1218 cells.
                        var cell = new CellProperties(row, col, (row % 2) > 0);
                        alternateRows.Add(cell);

                        cell = new CellProperties(row, col, (col % 2) > 0);
                        alternateCols.Add(cell);
                    }

                list.Add(new CellsSelectionTemplate("Alternate Rows", 1, alternateRows));
                list.Add(new CellsSelectionTemplate("Alternate Columns", 2, alternateCols));

                // Callers all receive this one list, so any change a caller makes to it is seen by
                // every later caller.
                _collectionView = new List<CellsSelectionTemplate>(list);
            }

            return _collectionView;
        }
    }
}

/*
 * Pairs a drawn rectangle with a CellProperties object for one grid cell. Any change to those
 * properties raises CellPropertiesChanged, which moves to the owner control's UI thread. There
 * UpdateCell picks the fill brush and then tells a CellsGridView owner to refresh.
 * GraphicCellsList supplies hit testing by point, rubber-band selection by cell centre, and lookup
 * by row and column.
 */
using Shared;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SharedControls
{
    public class GraphicCellRectangle
    {
        /// <summary>
        /// Wraps UpdateCell so Control.Invoke can run it on the owner's thread.
        /// </summary>
        public delegate void UpdateCellCallback(EventArgs e);

        private readonly Control _owner;
        private CellRectangle _rect;
        private Brush         _valueBrush;
        private Brush         _fillBrush;
        private Brush         _selectedCellBrush;
        private Brush         _cellOnBrush;
        private Brush         _cellDimBrush;
        private bool          _markedForSelection;
        private CellProperties _cellProperties;

        public GraphicCellRectangle(int row, int col, Brush fillBrush, Brush selectedCellBrush, 
                                    Brush onBrush, Brush dimBrush,Control owner)
        {
            _owner = owner;
            // Starts at zero size, so CellAtPoint matches only the point (0,0) until the caller
            // sets Rect's geometry.
            _rect = new CellRectangle(0, 0, 0, 0);
            _cellProperties = new CellProperties(row, col, false); 
            // Without this handler, property changes would never recolour the cell or notify the
            // owner.
            _cellProperties.CellPropertiesChanged += CellPropertiesChanged;
            _fillBrush = fillBrush;
            _selectedCellBrush = selectedCellBrush;
            _markedForSelection = false;
            _cellOnBrush = onBrush;
            _cellDimBrush = dimBrush;
            // Created by this object. The finalizer disposes whatever brush _valueBrush holds at
            // that time.
            _valueBrush = new SolidBrush(Color.Blue);
        }

        ~GraphicCellRectangle()
        {
            _valueBrush.Dispose();
        }

        public CellRectangle  Rect
        {
            set =>_rect = value;
            get => _rect;
        }

      
        public Brush ValueBrush
        {
            set => _valueBrush = value;
            get => _valueBrush;
        }

        public Brush FillBrush
        {
            set => _fillBrush = value;
            get => _fillBrush;
        }

        public Brush SelectedCellBrush
        {
            set => _selectedCellBrush = value;
            get => _selectedCellBrush;
        }

        public Brush CellOnBrush
        {
            set => _cellOnBrush = value;
            get => _cellOnBrush;
        }

        public Brush CellDimBrush
        {
            set => _cellDimBrush = value;
            get => _cellDimBrush;
        }
        public bool Selected
        {
            get => _cellProperties.Selected;
            set
            {
                // The change event this raises runs UpdateCell, which picks the brush.
                _cellProperties.Selected = value;
            }
        }

        /// <summary>
        /// A temporary flag from the rubber-band pass. It leaves Selected and the fill alone until
        /// MultipleSelectionSelect or MultipleSelectionUnselect acts on it.
        /// </summary>
        public bool MarkedForSelection
        {
            get =>_markedForSelection;
            set => _markedForSelection = value;
        }

        public int Row
        {
            get => _cellProperties.Row;
            set =>_cellProperties.Row = value;
        }

        public int Col
        {
            get => _cellProperties.Col;
            set => _cellProperties.Col = value;
        }

        public CellProperties Properties
        {
            set
            {
                _cellProperties = value;
                // Hooks the replacement object so its changes also reach UpdateCell.
                _cellProperties.CellPropertiesChanged += CellPropertiesChanged;
            }
            get => _cellProperties;
        }

        /// <summary>
        /// The fill is only chosen when Value is null: DIM uses the dim brush, ON the on brush, and
        /// any other state the selected or normal fill. With a Value present, Fill keeps its
        /// current brush. An owner that is not a CellsGridView gets no refresh call.
        /// </summary>
        private void UpdateCell(EventArgs e)
        {
            if (_cellProperties.Value == null)
            {
                switch (_cellProperties.State)
                {
                    case CellProperties.CellState.DIM:
                        Rect.Fill = _cellDimBrush;
                        break;

                    case CellProperties.CellState.ON:
                        Rect.Fill = _cellOnBrush;
                        break;
                    default:
                        Rect.Fill = _cellProperties.Selected ? _selectedCellBrush : _fillBrush;
                        break;
                }
            }

            (_owner as CellsGridView)?.OnCellsUpdate(this);
        }

        /// <summary>
        /// Can be raised from any thread. Invoke blocks until UpdateCell has run on the thread that
        /// owns the control.
        /// </summary>
        public void CellPropertiesChanged(object sender, EventArgs e)
        {
            if (_owner.InvokeRequired)
            {
                _owner.Invoke(new UpdateCellCallback(UpdateCell), new object[] { e });
            }
            else
                UpdateCell(e);
        }
    }
    #region GraphicCellList
    /// <summary>
    /// Summary description for GraphicCellList.
    /// </summary>
    public class GraphicCellsList: List<GraphicCellRectangle>
	{
        /// <summary>
        /// Captures a row and column so Matches can be handed to List.Find as a predicate.
        /// </summary>
        private class CellSearch
        {
           
            private readonly int _row;
            private readonly int _col;
            public CellSearch(int row, int col)
            {
                _row = row;
                _col = col;
            }

            public bool Matches(GraphicCellRectangle cell)
            {
                return (cell.Row == _row) && (cell.Col == _col);
            }
        }
        public GraphicCellRectangle CellAtPoint(double x,double y)
        {
            GraphicCellRectangle selectedCell = null;
            foreach (var cell in this)
            {
                // Edges are inclusive. For cells at Left 0 and Left 10, both of Width 10, x = 10
                // hits the first one in list order.
                if (x >= cell.Rect.Left && x <= (cell.Rect.Left + cell.Rect.Width) && y >= cell.Rect.Top && y <= (cell.Rect.Top + cell.Rect.Height))
                {
                    selectedCell = cell;
                    break;
                }
            }
            return selectedCell;
        }
        /// <summary>
        /// A cell is marked only when its centre lies strictly inside the selection. Every cell is
        /// reassigned, so cells outside the selection lose an earlier mark.
        /// </summary>
        public void MarkMultipleSelection(CellRectangle selectionRec)
        {
            double x, y, xx, yy, cellX, cellY;
            x = selectionRec.Left;
            y = selectionRec.Top;
            xx = x + selectionRec.Width;
            yy = y + selectionRec.Height;
            foreach (var cell in this)
            {
                // Integer division: Left 20 with Width 15 gives a centre at 27.
                cellX = cell.Rect.Left + cell.Rect.Width / 2;
                cellY = cell.Rect.Top + cell.Rect.Height / 2;
                cell.MarkedForSelection = cellX > x && cellX < xx && cellY > y && cellY < yy;
            }
        }
        public void ClearMultipleSelection()
        {
            foreach (var cell in this)
            {
                cell.MarkedForSelection = false;
            }
        }

        /// <summary>
        /// Goes through Selected, so each marked cell is recoloured through the same change event
        /// as a single selection.
        /// </summary>
        public void MultipleSelectionSelect()
        {
            foreach (var cell in this)
            {
                if (cell.MarkedForSelection)
                {
                    cell.Selected = true;
                }
            }
        }
        public void MultipleSelectionUnselect()
        {
            foreach (var cell in this)
            {
                if (cell.MarkedForSelection)
                {
                    cell.Selected = false;
                }
            }
        }

        /// <summary>
        /// Returns the first cell with that row and column, or null if none matches.
        /// </summary>
        public GraphicCellRectangle FindByIndex(int row, int col)
		{
		  var cellSearch =new CellSearch(row, col);
		  return Find(cellSearch.Matches);
		}
	}

	#endregion
}

/*
 * Draws a fixed grid of cells into an off-screen buffer and copies that buffer to the inner panel
 * on each paint. Left-button handlers let the user toggle one cell or drag a rectangle and pick
 * Select or Unselect from a menu, unless result mode is on. Cells are GraphicCellRectangle objects
 * kept in _graphicCellsList and reused across redraws, and their CellProperties objects are shared
 * with the public SelectedCellsList so callers can read and change cell state. A property change
 * makes the cell call back into OnCellsUpdate, which redraws that one cell unless StartUpdate has
 * opened a batch, in which case EndUpdate redraws the whole grid once. A full redraw means
 * DrawCellsGrid on the buffer followed by panel.Invalidate, which raises Paint.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Shared;

namespace SharedControls
{
    public partial class CellsGridView : UserControl
    {

        /// <summary>
        /// Tracks one press-and-drag gesture: where the left button went down and how far the
        /// gesture has progressed. It is held in a field, so its properties are assigned directly
        /// on that field.
        /// </summary>
        private struct CellSelection
        {
            public Point StartPoint { get; set; }
            public SelectionState State { get; set; }
        };

        /// <summary>
        /// OFF means no gesture, START means pressed but not yet moved far enough, and ON means a
        /// rectangle is being dragged. MouseDown on a cell sets START, MouseMove promotes it to ON,
        /// and MouseUp and the menu handlers set OFF again.
        /// </summary>
        private enum SelectionState
        {
            OFF,
            START,
            ON
        };
        private CellSelection _startCellSelection;
        /// <summary>
        /// The translucent drag overlay. It is created by the first DrawCellsGrid call that passes
        /// the size check, and is collapsed to zero size after each Select or Unselect.
        /// </summary>
        private CellRectangle _cellSelectionRectangle;
        /// <summary>
        /// Holds the "Row n Col X" text built by DrawCellLocationLabel. MouseMove clears it when
        /// the cursor leaves the cells or a drag begins.
        /// </summary>
        private string _cursorLabelContent;
        /// <summary>
        /// When true, the result brushes are used, every row and column is labelled, and all mouse
        /// editing is ignored.
        /// </summary>
        private bool _resultGrid;

        /// <summary>
        /// The grid is fixed at 29 rows by 42 columns. The layout reserves two cells of margin on
        /// each side for labels, which is why sizes are divided by count plus 4.
        /// </summary>
        private readonly int _totalNumRow;
        private readonly int _totalNumCol;

        //grid cells brushes

        private readonly Brush _backgroundCellBrush;

        /// <summary>
        /// The result-mode and select-mode brushes come in pairs. DrawCellsGrid picks the
        /// guide-band fill and the selected-cell fill from _resultGrid on every redraw.
        /// </summary>
        private readonly Brush _foregroundCellBrushResultGrid;

        private readonly Brush _selectedCellBrushResultGrid;

        private readonly Brush _foregroundCellBrushSelectGrid;

        private readonly Brush _selectedCellBrushSelectGrid;

        /// <summary>
        /// Alpha 100 keeps the overlay see-through, so the cells under a drag stay visible.
        /// </summary>
        private readonly Brush _selectionCellsBrushSelectGrid;

        /// <summary>
        /// The on and dim brushes are passed to every cell, where GraphicCellRectangle.UpdateCell
        /// uses them for the ON and DIM states.
        /// </summary>
        private readonly Brush _cellOnBrush;

        private readonly Brush _cellDimBrush;

        private readonly Pen _linePen;

        /// <summary>
        /// The process-wide buffered graphics context. The buffer is allocated from it in the
        /// constructor and again on each resize.
        /// </summary>
        private readonly BufferedGraphicsContext _context;
        /// <summary>
        /// All drawing goes into this buffer. The Paint handler only copies it to the screen.
        /// </summary>
        private BufferedGraphics    _gridBufferedGraphics;

        private readonly Font _drawFont;
        private readonly SolidBrush _drawBrush;
        private readonly StringFormat _drawFormat;
        private readonly GraphicCellsList _graphicCellsList;
        /// <summary>
        /// True between StartUpdate and EndUpdate. Only OnCellsUpdate checks it.
        /// </summary>
        private bool _startUpdate;
        /// <summary>
        /// One CellProperties per cell in row-major order, at index row * 42 + col. A caller can
        /// fill it before the first draw so that the grid adopts those objects instead of creating
        /// its own.
        /// </summary>
        public List<CellProperties> SelectedCellsList;

        public CellsGridView()
        {
            InitializeComponent();
            _startUpdate = false;
            // The inner panel's events drive the control. Paint only renders the buffer, while the
            // mouse and resize handlers redraw into it.
            panel.Paint += CellsPanelPaint;
            panel.MouseMove += CellsPanelMouseMove;
            panel.MouseDown += CellsPanelMouseDown;
            panel.MouseUp += CellsPanelMouseUp;
            panel.Resize += CellsPanelRersize;
            _graphicCellsList = new GraphicCellsList();
            SelectedCellsList = new List<CellProperties>();

            //Start selection nothing is selected
            _startCellSelection.State = SelectionState.OFF;
            _startCellSelection.StartPoint = new Point();
            _totalNumRow = 29;
            _totalNumCol = 42;
            _backgroundCellBrush = new SolidBrush(Color.FromArgb(255, 255, 255, 255)); 
            _foregroundCellBrushResultGrid = new SolidBrush(Color.FromArgb(255, 233, 233, 200));
            _selectedCellBrushResultGrid = new SolidBrush(Color.FromArgb(255, 217, 255, 118));
            _foregroundCellBrushSelectGrid = new SolidBrush(Color.FromArgb(255, 255, 209, 179));
            _selectedCellBrushSelectGrid = new SolidBrush(Color.FromArgb(255, 117, 255, 117));
            _selectionCellsBrushSelectGrid = new SolidBrush(Color.FromArgb(100, 120, 0, 00));
            _cellOnBrush = new SolidBrush(Color.FromArgb(255, 255, 0, 0));
            _cellDimBrush = new SolidBrush(Color.FromArgb(255, 255, 111, 111));
           
            //drawing
            _drawFont  = new Font("Arial", 8);
            _drawBrush = new SolidBrush(Color.Red);
            _drawFormat = new StringFormat();
            _linePen = new Pen(Color.Gray);
            _cursorLabelContent = string.Empty;
            _context = BufferedGraphicsManager.Current;
            // The buffer is sized to the panel at construction and reallocated on every panel
            // resize.
            _context.MaximumBuffer = new Size(panel.Width + 1, panel.Height + 1);
            // The buffer covers the whole panel, so every draw method writes in panel pixel
            // coordinates.
            _gridBufferedGraphics = _context.Allocate(panel.CreateGraphics(), new Rectangle(0, 0, panel.Width, panel.Height));
            // If the panel is under 100 pixels here, nothing is drawn and the cells and overlay
            // are created on a later redraw.
            DrawCellsGrid(_gridBufferedGraphics.Graphics);
        }
        
        /// <summary>
        /// Releases the GDI brushes, font and pen that are shared by every cell this control
        /// created.
        /// </summary>
        ~CellsGridView()
        {
            _backgroundCellBrush.Dispose();
            _foregroundCellBrushResultGrid.Dispose();
            _selectedCellBrushResultGrid.Dispose();
            _foregroundCellBrushSelectGrid.Dispose();
            _selectedCellBrushSelectGrid.Dispose();
            _selectionCellsBrushSelectGrid.Dispose();
            _cellOnBrush.Dispose();
            _cellDimBrush.Dispose();
            _drawFont.Dispose();
            _drawBrush.Dispose();
            _linePen.Dispose();
        }

        /// <summary>
        /// The setter redraws straight away, even inside a StartUpdate batch, so colours and labels
        /// switch as soon as the mode changes.
        /// </summary>
        [Description("Display scan result")]
        [Category("Behavior")]
        public bool ResultGrid
        {
            get => _resultGrid;

            set
            {
                _resultGrid = value;
                if( _gridBufferedGraphics != null)
                {
                    DrawCellsGrid(_gridBufferedGraphics.Graphics);
                    panel.Invalidate();
                }
            }
        }

        /// <summary>
        /// Forwards subscriptions to the inner panel's Click event, so clients receive clicks on
        /// the grid area itself.
        /// </summary>
        public event System.EventHandler PanelClick
        {
            add { this.panel.Click += value; }
            remove { panel.Click -= value; }
        }

        /// <summary>
        /// Opens a batch. Each call should be paired with EndUpdate, which clears the flag and does
        /// the single full redraw.
        /// </summary>
        public void StartUpdate()
        {
            _startUpdate = true;
        }
        
        public void EndUpdate()
        {
            _startUpdate = false;
            if (_gridBufferedGraphics != null)
            {
                DrawCellsGrid(_gridBufferedGraphics.Graphics);
                panel.Invalidate();
            }
        }

        /// <summary>
        /// Copying a finished image avoids the flicker of drawing cells directly on screen.
        /// </summary>
        private void CellsPanelPaint(object sender, PaintEventArgs e)
        {
            _gridBufferedGraphics.Render(e.Graphics);
        }

        /// <summary>
        /// Lays out and fills every cell, then draws the grid lines, the labels and the overlay.
        /// That order keeps lines and labels above the fills.
        /// </summary>
        private void DrawCellsGrid(Graphics graphics)
        {

            // Panels under 100 pixels skip drawing entirely, which also avoids a cell size of
            // zero.
            if (panel.Height < 100 || panel.Width < 100)
            {
                return;
            }

            graphics.Clear(Color.White);

            // An empty SelectedCellsList is filled in row-major order as cells are created. A
            // non-empty list is read back by index row * 42 + col.
            bool cellsListIsEmpty = SelectedCellsList != null && SelectedCellsList.Count == 0;
            // For example, a panel 460 high gives 460 / 33 = 13 pixels per row, and the grid
            // starts 26 pixels down.
            int cellHeight = (panel.Height / (_totalNumRow + 4));
            // For example, a panel 460 wide gives 460 / 46 = 10 pixels per column, and the grid
            // starts 20 pixels in.
            int cellWidth = panel.Width / (_totalNumCol + 4);
            int startLeftPos = cellWidth * 2;
            int startTopPos = cellHeight * 2;

            
            // Row-major order here is what keeps cells created on the first pass aligned with
            // SelectedCellsList indexes.
            for (int row = 0; row < _totalNumRow; row++)
            {
                for (int col = 0; col < _totalNumCol; col++)
                {
                    Brush fillBrush = _backgroundCellBrush;
                    // Every fifth row and column, starting at zero, gets the foreground brush as a
                    // guide band.
                    if ((row % 5) == 0 || (col % 5) == 0)
                    {
                        fillBrush = _resultGrid ? _foregroundCellBrushResultGrid : _foregroundCellBrushSelectGrid;
                    }

                    // Cells are created once and reused, so each redraw only refreshes brushes,
                    // position and fill.
                    GraphicCellRectangle graphicCell = _graphicCellsList.FindByIndex(row, col);
                    if (graphicCell == null)
                    {
                        // A new cell starts with the brushes for the current mode and its own
                        // CellProperties, which may be replaced just below.
                        graphicCell = new GraphicCellRectangle(row, col, fillBrush, _resultGrid ? _selectedCellBrushResultGrid : _selectedCellBrushSelectGrid, _cellOnBrush,_cellDimBrush, this);
                        _graphicCellsList.Add(graphicCell);

                        if (cellsListIsEmpty)
                        {
                            SelectedCellsList.Add(graphicCell.Properties);
                        }
                        else
                        {
                            // For example, row 2 and column 3 give 2 * 42 + 3 = 87.
                            int index = row * _totalNumCol + col;
                            //list no correctly populated
                            if (index >= SelectedCellsList.Count)
                            {
                                // Appends also happen in row-major order, so a partly filled list
                                // keeps matching row * 42 + col as it grows.
                                SelectedCellsList.Add(graphicCell.Properties);
                            }
                            else
                            {
                                // This adopts the caller's existing properties object so that
                                // state set on the list shows in the grid.
                                graphicCell.Properties = SelectedCellsList[index]; 
                            }
                        }
                    }
                   
                    // Brushes are reassigned on every pass so that a ResultGrid change also
                    // reaches cells that already exist.
                    graphicCell.FillBrush = fillBrush; 
                    graphicCell.SelectedCellBrush = _resultGrid ? _selectedCellBrushResultGrid : _selectedCellBrushSelectGrid; 
                    graphicCell.CellOnBrush = _cellOnBrush;
                    graphicCell.CellDimBrush = _cellDimBrush;
                    // The rectangle's Tag points back to its owning cell.
                    graphicCell.Rect.Tag = graphicCell;

                    // A full redraw sets the fill from the selection flag alone. A fill chosen by
                    // UpdateCell or SetFillColor therefore lasts only until the next full redraw.
                    if (graphicCell.Selected )
                    {
                        graphicCell.Rect.Fill = _resultGrid ? _selectedCellBrushResultGrid : _selectedCellBrushSelectGrid;
                    }
                    else
                    {
                        graphicCell.Rect.Fill = fillBrush;
                        
                    }
                   
                    graphicCell.Rect.Left = startLeftPos;
                    graphicCell.Rect.Top = startTopPos;
                    graphicCell.Rect.Height = cellHeight;
                    graphicCell.Rect.Width = cellWidth;
                    // Positions are whole pixels. Any width or height left over after dividing by
                    // count plus 4 stays blank at the right and bottom.
                    graphicCell.Rect.Draw(graphics);

                    startLeftPos = startLeftPos + cellWidth;
                }

                startTopPos = startTopPos + cellHeight;
                // Each new row starts again at the left margin.
                startLeftPos = cellWidth * 2;
            }

            //draw lines
            DrawGridLines(graphics);
            DrawCellsLabels(graphics);


            if (_cellSelectionRectangle == null)
            {
                _cellSelectionRectangle = new CellRectangle(0, 0, 0, 0)
                {
                    Stroke = _selectionCellsBrushSelectGrid,
                    Fill = _selectionCellsBrushSelectGrid,
                    Opacity = 0.5
                };
            }

            // The selection overlay is drawn last so that it sits on top of the cells.
            _cellSelectionRectangle.Draw(graphics);
        }
        /// <summary>
        /// Recomputes the same layout as DrawCellsGrid, so the lines fall on the cell edges.
        /// </summary>
        private void DrawGridLines(Graphics graphics)
        {
            if (panel.Height < 100 || panel.Width < 100)
            {
                return;
            }

            int cellHeight = (panel.Height / (_totalNumRow + 4));
            int cellWidth = panel.Width / (_totalNumCol + 4);
            // With 10-pixel columns and 13-pixel rows, the grid spans 420 by 377 pixels.
            int width = cellWidth * _totalNumCol;
            int height = cellHeight * _totalNumRow;
            int startLeftPos = cellWidth * 2;
            int startTopPos = cellHeight * 2;

            for (int col = 0; col < _totalNumCol; col++)
            {
                //Draw line
                graphics.DrawLine(_linePen, startLeftPos, startTopPos, startLeftPos, startTopPos + height);
                startLeftPos = startLeftPos + cellWidth;
            }
            // The loop draws the left edge of each column. This extra line closes the right edge,
            // giving 43 vertical lines.
            graphics.DrawLine(_linePen, startLeftPos, startTopPos, startLeftPos, startTopPos + height);

            startTopPos = cellHeight * 2;
            startLeftPos = cellWidth * 2;
            for (int row = 0; row < _totalNumRow; row++)
            {
                //Draw line
                graphics.DrawLine(_linePen, startLeftPos, startTopPos, startLeftPos + width, startTopPos);
                startTopPos = startTopPos + cellHeight;
            }

        }

        /// <summary>
        /// Column letters go above and below the grid, and 1-based row numbers go to its left and
        /// right, all in the margins.
        /// </summary>
        private void DrawCellsLabels(Graphics graphics)
        {
            if (panel.Height < 100 || panel.Width < 100)
            {
                return;
            }
            int cellHeight = (panel.Height / (_totalNumRow + 4));
            int cellWidth = panel.Width / (_totalNumCol + 4);
            int startLeftPos = cellWidth * 2;
           

            // In result mode every column and row is labelled. Otherwise only every fifth one is.
            for (int col = 0; col < _totalNumCol; col++)
            {
                if ((col % 5) == 0 || _resultGrid)
                {

                    // Columns past Z get two letters. Column 26 gives "AA" and column 41 gives
                    // "AP".
                    char alphabetColumn = (char)(0x41 + col);

                    string labelContent;
                    if (alphabetColumn > 'Z')
                    {
                        alphabetColumn = (char)(0x40 + (col / 26));
                        char alphabetColumn1 = (char)(0x41 + col % 26);
                        labelContent = char.ToString(alphabetColumn) + char.ToString(alphabetColumn1);
                    }
                    else
                    {
                        labelContent = char.ToString(alphabetColumn);
                    }
                    // The top label sits in the second margin row at y = cellHeight. The bottom
                    // one sits just below the last row at (2 + 29) * cellHeight.
                    graphics.DrawString(labelContent, _drawFont, _drawBrush, startLeftPos, cellHeight, _drawFormat);
                    graphics.DrawString(labelContent, _drawFont, _drawBrush, startLeftPos, (cellHeight * 2) + (cellHeight * _totalNumRow), _drawFormat);
                }

                startLeftPos = startLeftPos + cellWidth;
            }

            int startTopPos = cellHeight * 2;
            for (int row = 0; row < _totalNumRow; row++)
            {
                if ((row % 5) == 0 || _resultGrid)
                {
                    // Row 0 is shown as "1". The right-hand number is placed one cell width past
                    // the last column.
                    graphics.DrawString((row + 1).ToString(), _drawFont, _drawBrush, cellWidth, startTopPos, _drawFormat);
                    graphics.DrawString((row + 1).ToString(), _drawFont, _drawBrush, cellWidth * 2 + (cellWidth * _totalNumCol), startTopPos, _drawFormat);
                }
                startTopPos = startTopPos + cellHeight;
            }
        }

        /// <summary>
        /// Turns a pixel location into a row and column with the same layout. With 13-pixel rows, y
        /// = 30 gives 30 / 13 - 1 = 1, the first grid row, which matches the row label "1". With
        /// 10-pixel columns, x = 25 gives 25 / 10 - 2 = 0, column "A".
        /// </summary>
        private void DrawCellLocationLabel(Graphics graphics, Point location)
        {
            if (panel.Height < 100 || panel.Width < 100)
            {
                return;
            }

            int cellHeight = (panel.Height / (_totalNumRow + 4));
            int cellWidth = panel.Width / (_totalNumCol + 4);
            int row = (location.Y / cellHeight) - 1;
            int col = (location.X / cellWidth) - 2;
            
            if (row >= 0 && col >= 0)
            {
                _cursorLabelContent = string.Format("Row {0} Col ", row);
                char alphabetColumn = (char)(0x41 + col);
                
                if (alphabetColumn > 'Z')
                {
                    alphabetColumn = (char)(0x40 + (col / 26));
                    char alphabetColumn1 = (char)(0x41 + col % 26);
                    _cursorLabelContent += char.ToString(alphabetColumn) + char.ToString(alphabetColumn1);
                }
                else
                {
                    _cursorLabelContent += char.ToString(alphabetColumn); 
                }
               
                graphics.DrawString(_cursorLabelContent, _drawFont, _drawBrush, location.X, location.Y, _drawFormat);

            }
        }

        /// <summary>
        /// Runs on every panel resize, so the buffer always matches the panel's current size.
        /// </summary>
        private void CellsPanelRersize(object sender, System.EventArgs e)
        {
            if (_context != null)
            {
                // The buffer must be reallocated at the new size. The old one is disposed first so
                // that its graphics memory is released.
                _context.MaximumBuffer = new Size(panel.Width + 1, panel.Height + 1);

                if (_gridBufferedGraphics != null)
                {
                    _gridBufferedGraphics.Dispose();
                    _gridBufferedGraphics = null;

                }
                // The using block disposes the window Graphics right after allocation. Paint later
                // renders into the paint event's own Graphics.
                using (var targetGraphics = panel.CreateGraphics())
                    _gridBufferedGraphics = _context.Allocate(targetGraphics, new Rectangle(0, 0, panel.Width, panel.Height));

                // Cell positions and sizes are recomputed from the new panel size, so hit testing
                // follows the resized layout.
                DrawCellsGrid(_gridBufferedGraphics.Graphics);
                panel.Invalidate();
            }
        }

        /// <summary>
        /// In result mode, mouse editing is disabled.
        /// </summary>
        private void CellsPanelMouseDown(object sender, MouseEventArgs e)
        {

            //not allowed from PC app==disable it
            if (_resultGrid)
            {
                return;
            }


            if (e.Button == MouseButtons.Left)
            {
                // Hit testing uses each cell's rectangle from the last full redraw.
                GraphicCellRectangle selectedCell = _graphicCellsList.CellAtPoint(e.Location.X, e.Location.Y);

                if (selectedCell != null)
                {
                    // The overlay is collapsed to the pressed cell's corner and grows from there
                    // on drag.
                    _cellSelectionRectangle.Height = 0;
                    _cellSelectionRectangle.Width = 0;
                    _cellSelectionRectangle.Left = selectedCell.Rect.Left;
                    _cellSelectionRectangle.Top = selectedCell.Rect.Top;

                    // MouseMove measures the drag threshold from this press point.
                    _startCellSelection.State = SelectionState.START;
                    _startCellSelection.StartPoint = e.Location;
                }
            }
            // The redraw runs even when no cell was hit, so the display always matches the current
            // state.
            if (_gridBufferedGraphics != null)
            {
                DrawCellsGrid(_gridBufferedGraphics.Graphics);
                panel.Invalidate();
            }
        }

        private void CellsPanelMouseMove(object sender, MouseEventArgs e)
        {
            //not allowed from PC app
            if (_resultGrid)
            {
                return;
            }

            // The hit test comes before the button check, so moving off the cells returns early
            // without a redraw and the overlay keeps its last size.
            GraphicCellRectangle selectedCell = _graphicCellsList.CellAtPoint(e.Location.X, e.Location.Y);

            if (selectedCell == null)
            {
                _cursorLabelContent = "";
                return;
            }
           

            if (e.Button == MouseButtons.Left)
            {
                if (_startCellSelection.State == SelectionState.START)
                {
                    // A drag begins only after moving more than a quarter cell right or down from
                    // the press point. A smaller movement still counts as a click.
                    if ((e.Location.X - _startCellSelection.StartPoint.X) > (selectedCell.Rect.Width / 4) ||
                        (e.Location.Y - _startCellSelection.StartPoint.Y) > (selectedCell.Rect.Height / 4))
                    {
                        // With 10-pixel cells the quarter is 2 pixels in integer division, so a
                        // 3-pixel move starts the drag.
                        _startCellSelection.State = SelectionState.ON;
                        //selection started so no need of showing this label
                        _cursorLabelContent = "";
                    }

                }
                else if (_startCellSelection.State == SelectionState.ON)
                {
                    // The overlay extends to the far edge of the cell under the cursor. Dragging
                    // up or left of the start is ignored because width and height must stay
                    // positive.
                    int height = (selectedCell.Rect.Top + selectedCell.Rect.Height) - _cellSelectionRectangle.Top;
                    // For example, an overlay top of 26 and a cell under the cursor at top 39 with
                    // height 13 give a height of 26, covering two rows.
                    int width = (selectedCell.Rect.Left + selectedCell.Rect.Width) - _cellSelectionRectangle.Left;

                    if (width > 0 && height > 0)
                    {
                        _cellSelectionRectangle.Height = height;
                        _cellSelectionRectangle.Width = width;
                    }

                }
            }
            // While the cursor is over a cell, every move redraws the whole grid, even with no
            // button pressed.
            if (_gridBufferedGraphics != null)
            {
                DrawCellsGrid(_gridBufferedGraphics.Graphics);
                panel.Invalidate();
            }
        }

        private void CellsPanelMouseUp(object sender, MouseEventArgs e)
        {
            //not allowed from PC app
            if (_resultGrid)
            {
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                // A press released without dragging toggles the cell. A drag instead offers Select
                // or Unselect for the covered cells.
                if (_startCellSelection.State == SelectionState.START)
                {
                    // The toggled cell is the one under the release point. A press near an edge
                    // that moves less than the threshold can therefore toggle the neighbouring
                    // cell.
                    GraphicCellRectangle selectedCell = _graphicCellsList.CellAtPoint(e.Location.X, e.Location.Y);

                    if (selectedCell != null)
                    {
                        selectedCell.Selected = !selectedCell.Selected;
                    }
                }
                else if(_startCellSelection.State == SelectionState.ON )
                {

                    // A new menu is built on each drag release. If it is dismissed without a
                    // choice, the overlay stays until the next press collapses it.
                    var contextMenu = new ContextMenuStrip();
                    contextMenu.Items.Add("Select ").Click += Select_Click;
                    contextMenu.Items.Add("Unselect ").Click += Unselect_Click;
                    contextMenu.Show(Cursor.Position);
                }
                // The state is reset on every left release, so the next press starts a new
                // selection.
                _startCellSelection.State = SelectionState.OFF;
            }
            if (_gridBufferedGraphics != null)
            {
                DrawCellsGrid(_gridBufferedGraphics.Graphics);
                panel.Invalidate();
            }
        }

        /// <summary>
        /// Applies the drag overlay as a selection. Each Selected change raises the cell's change
        /// event, but OnCellsUpdate skips drawing while the batch flag is set.
        /// </summary>
        private void Select_Click(object sender, System.EventArgs e)
        {
           
            _startCellSelection.State = SelectionState.OFF;

            // StartUpdate suppresses per-cell redraws while many cells change. EndUpdate in
            // finally then redraws once, even if marking throws.
            StartUpdate();

            try
            {
                // Marking must come before selecting, and clearing afterwards means the next
                // operation starts with no marks left over.
                _graphicCellsList.MarkMultipleSelection(_cellSelectionRectangle);
                _graphicCellsList.MultipleSelectionSelect();
                _graphicCellsList.ClearMultipleSelection();
                _cellSelectionRectangle.Height = 0;
                _cellSelectionRectangle.Width = 0;
            }
            catch
            {
                //NOP
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Mirrors Select_Click but clears the Selected flag of the covered cells.
        /// </summary>
        private void Unselect_Click(object sender, System.EventArgs e)
        {
            
            _startCellSelection.State = SelectionState.OFF;

            StartUpdate();

            try
            {
                _graphicCellsList.MarkMultipleSelection(_cellSelectionRectangle);
                _graphicCellsList.MultipleSelectionUnselect();
                _graphicCellsList.ClearMultipleSelection();
                _cellSelectionRectangle.Height = 0;
                _cellSelectionRectangle.Width = 0;
            }
            catch
            {
                //NOP
            }
            finally
            {
                EndUpdate();
            }
        }
        /// <summary>
        /// Maps the cell's numeric value onto the default palette and uses the cell's own
        /// ValueBrush as its fill. A value of 42, for example, is passed to the palette as 420.
        /// </summary>
        private void SetFillColor(GraphicCellRectangle graphicCellRectangle)
        {
            float topValue    = 500;
            float bottomValue = 350;
            var range = topValue - bottomValue;
            // This gives 150 / 100 + 350 = 351.5. The measured value is scaled by 10 before
            // mapping onto the palette.
            var rangeValue = (range / 100) + bottomValue;

            ColorPalette colorPalette = ColorPalettesManager.GetPalette(ColorPalettesManager.DEFAULT_PALETTE);
            SolidBrush solidBrush = graphicCellRectangle.ValueBrush as SolidBrush;
            // Cells with no value, or whose ValueBrush is not a SolidBrush, keep the fill that
            // UpdateCell chose.
            if (solidBrush != null && graphicCellRectangle.Properties.Value!= null)
            {
                solidBrush.Color = colorPalette.ColorForValue(((float)graphicCellRectangle.Properties.Value.Value * 10), topValue, rangeValue);
                graphicCellRectangle.Rect.Fill = graphicCellRectangle.ValueBrush;
            }

        }
        /// <summary>
        /// GraphicCellRectangle.UpdateCell calls this after a property change, already on the UI
        /// thread. It redraws only that cell into the buffer.
        /// </summary>
        public void OnCellsUpdate(GraphicCellRectangle graphicCellRectangle)
        {
            if (_gridBufferedGraphics != null )
            {
                // While a batch update is in progress, single-cell redraws are skipped and
                // EndUpdate redraws the whole grid.
                if (!_startUpdate)
                {
                    SetFillColor(graphicCellRectangle);
                    graphicCellRectangle.Rect.Draw(_gridBufferedGraphics.Graphics);
                    // The lines are redrawn because the cell fill paints over the grid line along
                    // its top and left edges.
                    DrawGridLines(_gridBufferedGraphics.Graphics);
                    panel.Invalidate();
                }
            }

        }
    }
}

/*
 * Draws a grid of square cells in a WinForms control and lets the user mark cells with the left
 * mouse button, keeping the marks in a rows-by-columns bool array that callers read through
 * Selected. All grid geometry is worked out in a fixed logical space of 0 to 4000 on both axes,
 * which is mapped to and from screen pixels through _plotArea; Draw sets _plotArea on every
 * redraw. Draw renders everything into an off-screen buffer and OnPaint only copies that buffer to
 * the screen, so every state change has to be followed by Draw. Resizing, or changing Rows,
 * Columns, LabelsSpread or BackColor, recomputes the cell size and layout and reallocates the
 * buffer. A click marks one cell, while a drag of more than a quarter cell becomes a rectangle
 * selection that is applied on release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace SharedControls
{
    //=====================================================================

    /// <summary>
    /// Radio Frequency Scanner View (2D view).
    /// </summary>
    public class RFScannerGridView : UserControl
    {
        //=====================================================================
        //Accepted coordinates.
        const float _xMin = 0;
        /// <summary>
        /// The logical space stays 0 to 4000 on both axes whatever the row and column counts; each
        /// row takes 4000 / _rows of it and each column takes 4000 / _columns.
        /// </summary>
        const float _xMax = 4000;
        const float _yMin = 0;
        const float _yMax = 4000;
        //=====================================================================

        //Grid's point selection state.
        private bool[,] _selected;
        //Number of grid's rows.
        private int _rows;
        //Number of grid's columns.
        private int _columns;
        //Number of rows and columns between axis labels.
        private int _labelsSpread;

        //Grid's borders (screen coordinates).
        private int _left;              //Top-left corner x coordinate.
        private int _top;               //Top-left corner y coordinate.
        /// <summary>
        /// After OnRersize runs, _right and _bottom hold the grid area's width and height rather
        /// than corner coordinates, and Draw passes them as the rectangle size.
        /// </summary>
        private int _right;             //Bottom-right corner x coordinate.
        private int _bottom;            //Bottom-right corner y coordinate.
        //Length of the rectangle (one grid's element).
        private int _oneRectangle;


        //Line graph's area.
        private System.Drawing.Rectangle _plotArea;
        //GDI+ buffered graphics context.
        private readonly BufferedGraphicsContext _context;
        //Grid's graphics buffer.
        private BufferedGraphics _gridBufferedGraphics;

        //==================================================================
        //Finite-state machine element used for selecting elements of the grid.
        private struct Selection
        {
            /// <summary>
            /// Raw pointer position at mouse-down, used only for the quarter-cell drag threshold.
            /// </summary>
            public Point StartPoint { get; set; }
            public SelectionState State { get; set; }
        }
        /// <summary>
        /// OFF means no selection is in progress, START means the button was pressed inside the
        /// grid but not yet dragged, and ON means a rectangle is being dragged; OnMouseUp chooses
        /// between a single cell and a rectangle by the state it finds.
        /// </summary>
        private enum SelectionState
        {
            OFF = 0,
            START = 1,
            ON = 2
        }
        private Selection _selection;
        //Selection rectangle.
        Rectangle _selectionRectangle;
        //Selection brush.
        private readonly Brush _selectionBrush;
        //==================================================================
        private PointF Point2D(PointF ptF)
        {
            PointF newPointF = new PointF();

            // A point outside 0 to 4000 becomes NaN, so both returned coordinates are NaN.
            if ((ptF.X < _xMin) || (ptF.X > _xMax) || (ptF.Y < _yMin) || (ptF.Y > _yMax))
            {
                ptF.X = float.NaN;
                ptF.Y = float.NaN;
            }

            // Y is flipped so that logical 0 is the bottom edge. With _plotArea at X 16 and width
            // 368, logical X 2000 gives 16 + 2000 * 368 / 4000 = 200.
            newPointF.X = _plotArea.X + (ptF.X - _xMin) * (_plotArea.Width) / (_xMax - _xMin);
            newPointF.Y = _plotArea.Bottom - (ptF.Y - _yMin) * (_plotArea.Height) / (_yMax - _yMin);
            return newPointF;
        }

        private bool PointToView(ref PointF ptF)
        {
            // Screen points outside _plotArea, with its edges counted as inside, become NaN; NaN
            // survives the arithmetic below and makes the method return false.
            if ((ptF.X < _plotArea.Left) || (ptF.X > _plotArea.Right) || (ptF.Y < _plotArea.Top) || (ptF.Y > _plotArea.Bottom))
            {
                ptF.X = float.NaN;
                ptF.Y = float.NaN;
            }

            ptF.X = _xMin + (ptF.X - _plotArea.Left) * (_xMax - _xMin) / (_plotArea.Right - _plotArea.Left);
            // This is the inverse of Point2D: a screen Y at _plotArea.Bottom gives 0, and one at
            // Top gives 4000.
            ptF.Y = _yMin - (ptF.Y - _plotArea.Bottom) * (_yMax - _yMin) / (_plotArea.Bottom - _plotArea.Top);
            return (!float.IsNaN(ptF.X) && !float.IsNaN(ptF.Y));
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            //Copy saved graph to the control's surface.
            _gridBufferedGraphics.Render(e.Graphics);
        }
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Only left-button drags count. The snapped location is thrown away, so
            // AdjustToCellBorder serves here only to ignore pointer positions outside the grid.
            if (e.Button == MouseButtons.Left)
            {
                Point newLocation = e.Location;
                if (AdjustToCellBorder(ref newLocation))
                {
                    //If within selection, change cell state.
                    //Transitions from START to ON state.
                    if (_selection.State == SelectionState.START)
                    {
                        // The drag turns into a rectangle only after the pointer moves more than a
                        // quarter cell right or down from the press point; with 23-pixel cells
                        // that means more than 5 pixels. Moving up or left never leaves START.
                        if ((e.Location.X - _selection.StartPoint.X > _oneRectangle / 4) ||
                            (e.Location.Y - _selection.StartPoint.Y > _oneRectangle / 4))
                        {
                            _selection.State = SelectionState.ON;
                        }
                    }
                    else if (_selection.State == SelectionState.ON)
                    {
                        // The rectangle grows from its snapped top-left corner to the raw pointer.
                        // A pointer above or left of that corner leaves the size unchanged, so the
                        // size never becomes zero or negative here.
                        int height = e.Location.Y - _selectionRectangle.Top;
                        int width = e.Location.X - _selectionRectangle.Left;

                        if ((width > 0) && (height > 0))
                        {
                            _selectionRectangle.Height = height;
                            _selectionRectangle.Width = width;
                        }
                    }

                    Draw();
                }
            }
        }
        private bool RowColumnFromLocation(Point location, ref int row, ref int column)
        {
            // Outside _plotArea the method returns false and leaves row and column untouched.
            PointF ptF = new PointF(location.X, location.Y);
            if (PointToView(ref ptF))
            {
                // Rows are numbered from the top while view Y grows upwards, so the row is _rows
                // minus the cell count from the bottom. With 24 rows and Y = 3900 (cell height
                // 166.67), 3900 / 166.67 = 23.4 and 24 - 23.4 = 0.6, which truncates to row 0. A
                // point exactly on the bottom edge is kept in the last row.
                row = Math.Min(_rows - 1, (int)((float)(_rows) - ptF.Y / (_yMax / (float)(_rows))));
                // Truncation toward zero gives the column index. With 16 columns (width 250), X =
                // 1999 gives column 7. X exactly at _xMax is kept in the last
                // column.
                column = Math.Min(_columns - 1, (int)((float)(ptF.X / (_xMax / (float)(_columns)))));
                return true;
            }
            return false;
        }
        private bool LocationFromRowColumn(int row, int column, ref Point location)
        {
            // Only upper bounds are checked. The result is the cell's top-left pixel, with row 0
            // at the top.
            if ((row < _rows) && (column < _columns))
            {
                location.X = _left + column * _oneRectangle;
                location.Y = _top + row * _oneRectangle;
                return true;
            }
            return false;
        }
        private bool AdjustToCellBorder(ref Point location)
        {
            int row = 0;
            int column = 0;
            // Snaps a screen point to the top-left pixel of the cell under it; with _left 16 and
            // 23-pixel cells, any point in column 2 gets X 62.
            if (RowColumnFromLocation(location, ref row, ref column))
            {
                location.X = _left + column * _oneRectangle;
                location.Y = _top + row * _oneRectangle;
                return true;
            }
            return false;
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point newLocation = e.Location;
                if (AdjustToCellBorder(ref newLocation))
                {
                    // The rectangle starts at the snapped corner with zero size, while StartPoint
                    // keeps the raw position. A press outside the grid changes nothing.
                    _selectionRectangle.X = newLocation.X;
                    _selectionRectangle.Y = newLocation.Y;
                    _selectionRectangle.Height = 0;
                    _selectionRectangle.Width = 0;

                    _selection.State = SelectionState.START;
                    _selection.StartPoint = e.Location;

                    Draw();
                }
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                //If not a selection multiselect:
                if (_selection.State == SelectionState.START)
                {
                    int row = 0;
                    int column = 0;
                    // Without a drag, the cell under the release point is used, which can differ
                    // from the pressed cell because moving up or left never leaves START.
                    if (RowColumnFromLocation(e.Location, ref row, ref column))
                    {
                        // When Toggle is set a click flips the cell; otherwise a click only ever
                        // selects it.
                        _selected[row, column] = Toggle ? !_selected[row, column] : true;
                    }
                }
                //If selection multiselect.
                else if (_selection.State == SelectionState.ON)
                {
                    //At least one element selected.
                    if ((_selectionRectangle.Height >= _oneRectangle) && (_selectionRectangle.Width >= _oneRectangle))
                    {
                        //Truncate.
                        _selectionRectangle.Height -= (_selectionRectangle.Height % _oneRectangle);
                        _selectionRectangle.Width -= (_selectionRectangle.Width % _oneRectangle);

                        //Shrink a bit to avoid shared points between cells.
                        _selectionRectangle.Inflate(-1, -1);

                        // After truncation and the inward inflate, both corners fall strictly
                        // inside the first and last covered cells. With 23-pixel cells and a width
                        // of 50, truncation gives 46 and the inflate moves X right by 1 and leaves
                        // width 44, so the far corner is at X + 45, inside the second cell, and
                        // two columns are marked.
                        int startRow = 0;
                        int startColumn = 0;
                        int endRow = 0;
                        int endColumn = 0;
                        if (RowColumnFromLocation(new Point(_selectionRectangle.X, _selectionRectangle.Y), ref startRow, ref startColumn))
                        {
                            if (RowColumnFromLocation(new Point(_selectionRectangle.X + _selectionRectangle.Width, _selectionRectangle.Y + _selectionRectangle.Height), ref endRow, ref endColumn))
                            {
                                for (int i = startRow; i <= endRow; ++i)
                                {
                                    for (int j = startColumn; j <= endColumn; ++j)
                                    {
                                        // With Toggle, each cell in the range flips on its own, so
                                        // a mixed range stays mixed but inverted.
                                        _selected[i, j] = Toggle ? !_selected[i, j] : true;
                                    }
                                }
                            }
                        }
                    }
                    // The rectangle is hidden whether or not any cells were marked; a drag smaller
                    // than one cell in either direction marks nothing.
                    _selectionRectangle.Height = 0;
                    _selectionRectangle.Width = 0;
                }
                // Every left-button release ends the selection and redraws, even one outside the
                // grid.
                _selection.State = SelectionState.OFF;
                Draw();
            }
        }

        private void OnRersize(object sender, EventArgs e)
        {
            // _context is still null while InitializeComponent runs, because setting BackColor
            // there reaches this method through OnBackColorChanged before the constructor sets up
            // the buffer.
            if (_context != null)
            {
                _top = 15;
                _bottom = ClientRectangle.Height - 30;
                _left = 15;
                _right = ClientRectangle.Width - 30;

                // The cell size comes from the height when there are more rows than columns and
                // from the width otherwise, inside 15-pixel top and left margins and 30-pixel
                // bottom and right margins. For a 400x600 client with 24 rows this gives (570 -
                // 15) / 24 = 23.
                if (_rows > _columns)
                {
                    _oneRectangle = ((_bottom - _top) / _rows);
                }
                else
                {
                    _oneRectangle = ((_right - _left) / _columns);
                }
                // The grid is then centred. For that client with 16 columns, _left = (400 - 368) /
                // 2 = 16 and _right = 400 - 32 = 368, the area width; 24 rows give _top 24 and
                // _bottom 552.
                _left = (ClientRectangle.Width - _columns * _oneRectangle) / 2;
                _right = ClientRectangle.Width - (_left * 2);
                _top = (ClientRectangle.Height - _rows * _oneRectangle) / 2;
                _bottom = ClientRectangle.Height - (_top * 2);

                //Performance may not supercede resource utilization, so:
                //release old buffer
                _context.MaximumBuffer = new System.Drawing.Size(Width + 1, Height + 1);
                if (_gridBufferedGraphics != null)
                {
                    _gridBufferedGraphics.Dispose();
                    _gridBufferedGraphics = null;
                }
                //...and allocate memory for the area of the grid
                using (var targetGraphics = CreateGraphics())
                    _gridBufferedGraphics = _context.Allocate(targetGraphics, new System.Drawing.Rectangle(0, 0, Width, Height));

                Draw();

                Invalidate();
            }
        }
        #region Color management.
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Draw clears the buffer with BackColor, so a colour change goes through the full
            // layout and redraw.
            OnRersize(this, e);
        }
        #endregion


        private void DrawGridLine(Graphics g, PointF p1, PointF p2)
        {
            // Endpoints arrive in logical coordinates and are mapped to screen pixels here.
            PointF ptF1 = Point2D(p1);
            PointF ptF2 = Point2D(p2);
            g.DrawLine(System.Drawing.Pens.MediumBlue, ptF1, ptF2);
        }
        private void DrawGridLabel(Graphics g, string label, PointF p)
        {
            PointF ptF = Point2D(p);
            // Labels are raised 10 pixels. Labels starting with a character above '0' and below
            // 'A', which covers the digits of row numbers, move left by 6 pixels for one character
            // or 12 pixels for more, so they sit left of the grid. Letter labels keep their X.
            ptF.Y -= 10;
            //Shift numeric labels to the left.
            if ((label[0] > '0') && (label[0] < 'A'))
            {
                if (label.Length > 1)
                {
                    ptF.X -= 12;
                }
                else
                {
                    ptF.X -= 6;
                }
            }
            g.DrawString(label.ToString(), Font, System.Drawing.Brushes.Black, ptF);
        }

        private void Draw()
        {
            // Does nothing until a buffer exists.
            if (_gridBufferedGraphics != null)
            {
                //Off-screen drawing surface.
                Graphics g = _gridBufferedGraphics.Graphics;
                if (g != null)
                {
                    //Background.
                    _gridBufferedGraphics.Graphics.Clear(BackColor);

                    //Blue area.
                    System.Drawing.Rectangle area = new System.Drawing.Rectangle(_left, _top, _right, _bottom);

                    // Mouse handling maps pixels through _plotArea, so it matches a new layout
                    // only after this runs.
                    _plotArea = new System.Drawing.Rectangle(area.Location, area.Size);
                    g.FillRectangle(Brushes.Blue, area);

                    //Mark selected elements.
                    for (int i = 0; i < _rows; ++i)
                    {
                        for (int j = 0; j < _columns; ++j)
                        {
                            // Selected cells are filled before the grid lines are drawn, so the
                            // lines stay visible over the gray.
                            if (_selected[i, j])
                            {
                                Point currentLocation = new Point();
                                if (LocationFromRowColumn(i, j, ref currentLocation))
                                {
                                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(currentLocation.X, currentLocation.Y, _oneRectangle, _oneRectangle);
                                    g.FillRectangle(System.Drawing.Brushes.Gray, rect);
                                }
                            }
                        }
                    }

                    //Draw 2D grid:
                    g.DrawRectangle(System.Drawing.Pens.DarkBlue, area);

                    PointF p1 = new PointF();
                    PointF p2 = new PointF();
                    // Horizontal axis.
                    for (int i = 0; i < _rows; ++i)
                    {
                        p1.X = 0;
                        // Lines are drawn at each row boundary from the bottom (i = 0) upward; the
                        // top border comes from the outline drawn above.
                        p1.Y = i * (_yMax / (float)_rows);
                        p2.X = _xMax;
                        p2.Y = i * (_yMax / (float)_rows);
                        DrawGridLine(g, p1, p2);

                        //Skip few rows (_labelsSpread), but add last row number.
                        if ((i == (_rows - 1)) || ((i % _labelsSpread) == 0))
                        {
                            // Row labels are 1-based and counted from the top. Line i is labelled
                            // _rows - i and the label sits in the cell above it, so with 24 rows
                            // the bottom line reads 24. With spread 3, labels appear at i = 0, 3,
                            // 6 and so on, plus i = 23, which reads 1.
                            DrawGridLabel(g, (_rows - i).ToString(), p1);
                        }
                    }
                    // Vertical axis.
                    for (int i = 0; i < _columns; ++i)
                    {
                        // Column 0 and every column whose 1-based number is a multiple of the
                        // spread get a letter; with spread 3 and 16 columns these are A, C, F, I,
                        // L and O.
                        p1.X = i * (_xMax / (float)_columns);
                        p1.Y = 0;
                        p2.X = i * (_xMax / (float)_columns);
                        p2.Y = _yMax;
                        DrawGridLine(g, p1, p2);

                        //Skip few columns (_labelsSpread) and add first label:
                        if ((i == 0) || ((i + 1) % _labelsSpread == 0))
                        {
                            //Labels: A ... Z, AA ... AZ, BA ... BZ ...
                            char c = (char)('A' + i);
                            // Past Z, the first letter is '@' plus i / 26 and the second is 'A'
                            // plus i % 26: i = 26 gives AA, and i = 53 gives BB.
                            string spreadSheetLetter;
                            if (c > 'Z')
                            {
                                c = (char)('@' + (i / 26));
                                char c2 = (char)('A' + (i % 26));
                                spreadSheetLetter = char.ToString(c) + char.ToString(c2);
                            }
                            else
                            {
                                spreadSheetLetter = char.ToString(c);
                            }
                            // The letter is placed at the line's top end, so it appears above the
                            // grid.
                            DrawGridLabel(g, spreadSheetLetter, p2);
                        }
                    }

                    //Draw a few inscribed rectangles:
                    int n = (_columns / _labelsSpread - 1) / 2;

                    // n concentric rectangles are drawn from the outside in, and LabelsSpread also
                    // serves as a divisor here. With the defaults: n = (16 / 3 - 1) / 2 = 2,
                    // colInc = (16 / 4 - 1) * 250 = 750, rowInc = ceil(24 / 16) = 2, and rowInc2 =
                    // (24 / 4 - 2) * 166 = 664.
                    int colInc = (_columns / Math.Max(n * 2, 1) - 1) * (int)((float)_xMax / (float)_columns);
                    int rowInc = (int)(Math.Ceiling((double)_rows / (double)_columns));
                    int rowInc2 = (_rows / Math.Max(n * 2, 1) - rowInc) * (int)((float)_yMax / (float)_rows);
                    for (int i = 1; i <= n; ++i)
                    {
                        // Rectangle i spans logical X from i * colInc to 4000 - i * colInc and Y
                        // from i * rowInc2 to 4000 - i * rowInc2; the defaults give (750,
                        // 664)-(3250, 3336) and (1500, 1328)-(2500, 2672). Because Y is flipped,
                        // p1 is the screen top-left corner.
                        p1 = Point2D(new PointF(i * colInc, _yMax - i * rowInc2));
                        p2 = Point2D(new PointF((_xMax - colInc * i), i * rowInc2));
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)p1.X, (int)p1.Y, (int)p2.X - (int)p1.X, (int)p2.Y - (int)p1.Y);
                        g.DrawRectangle(System.Drawing.Pens.LightCoral, rect);
                    }

                    //Display Cartesian axis.
                    AdjustableArrowCap aac = new AdjustableArrowCap(5, 5);
                    System.Drawing.Pen greenPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1)
                    {
                        CustomEndCap = aac,
                    };
                    // The X axis crosses the middle of the grid and extends 15 pixels past its
                    // right edge, so the end-cap arrowhead sits outside the area; the letter goes
                    // 5 pixels further right.
                    p1 = Point2D(new PointF(0, _yMax / 2));
                    p2 = Point2D(new PointF(_xMax, _yMax / 2));
                    p2.X += 15;
                    g.DrawLine(greenPen, p1, p2);
                    p2.X += 5;
                    p2.Y -= 10;
                    g.DrawString("X", Font, Brushes.Black, p2);

                    p1 = Point2D(new PointF(_xMax / 2, _yMax));
                    // The Y axis runs from the top edge to 15 pixels below the bottom edge, so its
                    // arrowhead points down below the grid, with the letter under it.
                    p2 = Point2D(new PointF(_xMax / 2, 0));
                    p2.Y += 15;
                    g.DrawLine(greenPen, p1, p2);
                    p2.X -= 10;
                    p2.Y += 5;
                    g.DrawString("Y", Font, Brushes.Black, p2);

                    greenPen.Dispose();

                    //Selection rectangle.
                    g.FillRectangle(_selectionBrush, _selectionRectangle);
                }
                // The semi-transparent selection rectangle was painted last, on top of everything.
                // Invalidate then schedules OnPaint to copy the new buffer to the screen.
                Invalidate();
            }
        }

        public RFScannerGridView()
        {
            // This runs before _context is set; the BackColor change inside it reaches OnRersize,
            // which returns early.
            InitializeComponent();

            _rows = 24;
            _columns = 16;
            _labelsSpread = 3;

            _selected = new bool[_rows, _columns];


            _top = 15;
            _bottom = ClientRectangle.Height - 30;
            _left = 15;
            _right = ClientRectangle.Width - 30;

            // This is a provisional layout from the client size at construction. Draw has not run
            // yet, so _plotArea stays empty until the first resize or RefreshView.
            _oneRectangle = (_bottom - _top) / _rows;

            _selectionRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);

            // Gray at half opacity, so cells under the drag rectangle stay visible.
            _selectionBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, 128, 128, 128));

            //Event handlers
            Paint += new PaintEventHandler(OnPaint);
            MouseMove += new MouseEventHandler(OnMouseMove);
            MouseDown += new MouseEventHandler(OnMouseDown);
            MouseUp += new MouseEventHandler(OnMouseUp);
            Resize += new EventHandler(OnRersize);


            // The buffer starts at the control's current size; OnRersize replaces it on every
            // resize.
            _context = BufferedGraphicsManager.Current;
            _context.MaximumBuffer = new System.Drawing.Size(Width + 1, Height + 1);
            _gridBufferedGraphics = _context.Allocate(CreateGraphics(), new System.Drawing.Rectangle(0, 0, Width, Height));
        }

        //Destructor.
        ~RFScannerGridView()
        {
            // Runs when the object is collected; Dispose below releases only the designer
            // container.
            _gridBufferedGraphics.Dispose();
            _selectionBrush.Dispose();
        }
        //==============================================================================
        /// <summary>
        /// Gets or sets number of rows.
        /// </summary>
        public int Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                // A new array discards all marks. An array obtained earlier from Selected is no
                // longer the one the control uses.
                _rows = value;
                _selected = new bool[_rows, _columns];
                OnRersize(this, new EventArgs());
            }
        }
        /// <summary>
        /// Gets or sets number of columns.
        /// </summary>
        public int Columns
        {
            get
            {
                return _columns;
            }
            set
            {
                // As with Rows, all marks are discarded and the grid is laid out again.
                _columns = value;
                _selected = new bool[_rows, _columns];
                OnRersize(this, new EventArgs());
            }
        }
        /// <summary>
        /// Read-only array of bool indicating which rectangle is selected.
        /// </summary>
        public bool[,] Selected
        {
            get
            {
                // Returns the live array, not a copy, indexed [row, column] with row 0 at the top;
                // writes to it appear after the next Draw.
                return _selected;
            }
        }
        /// <summary>
        /// Public method for refreshing control's surface.
        /// </summary>
        public void RefreshView()
        {
            // This is needed after writing to Selected directly, since the control has no other
            // way to notice such writes.
            Draw();
        }
        /// <summary>
        /// Number of rows and columns between axis labels.
        /// </summary>
        public int LabelsSpread
        {
            get
            {
                return _labelsSpread;
            }
            set
            {
                // Lays the grid out again and redraws. Draw divides by this value, both in the
                // label tests and for the inscribed rectangles.
                _labelsSpread = value;
                OnRersize(this, new EventArgs());
            }
        }

        /// <summary>
        /// Toggle selection.
        /// </summary>
        public bool Toggle { set; get; }
        /// <summary>
        /// Clear all selected rectangles.
        /// </summary>
        public void ClearSelection()
        {
            // Unmarks every cell, then redraws.
            for (int i = 0; i < _rows; ++i)
            {
                for (int j = 0; j < _columns; ++j)
                {
                    _selected[i, j] = false;
                }
            }
            Draw();
        }
        /// <summary>
        /// Set selected to NOT selected and vice-versa.
        /// </summary>
        public void ReverseSelection()
        {
            for (int i = 0; i < _rows; ++i)
            {
                for (int j = 0; j < _columns; ++j)
                {
                    // Each cell flips, so marked and unmarked cells swap.
                    _selected[i, j] = !_selected[i, j];
                }
            }
            Draw();
        }
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the buffer and brush are left to the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // RFScannerGridView
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            ForeColor = SystemColors.ButtonShadow;
            Name = "RFScannerGridView";
            ResumeLayout(false);
        }

        #endregion
    }
}

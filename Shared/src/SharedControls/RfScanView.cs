/*
 * Draws a rows-by-columns grid of scan values as colored squares, with a title, a color-scale
 * legend, dashed grid lines, row and column labels, nested rectangles and X/Y axis arrows. All
 * drawing goes into an off-screen BufferedGraphics, and OnPaint only copies that buffer to the
 * screen. Setting Data finds the value extremes, SetMinMax picks the active range and the legend
 * levels, and Draw repaints the buffer. Resizing, or changing Rows, Columns or LabelsSpread,
 * recomputes the cell size and margins, reallocates the buffer and redraws. Grid geometry lives in
 * a fixed virtual 0..4000 space that Point2D maps to pixels and PointToView maps back for the
 * hover tooltip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Shared.Utils;

namespace SharedControls
{
    public class RFScanView : UserControl
    {
        /// <summary>
        /// Manual and XyManual both take the manual min/max; XyAuto takes the extremes found in
        /// Data; Auto, and any other value, takes the values set through MinDataValue/MaxDataValue.
        /// </summary>
        public enum ViewScaleMode { Auto, Manual, XyAuto, XyManual };
        /// <summary>
        /// Extremes of the current Data, set by the Data setter and used as the range only in
        /// XyAuto mode.
        /// </summary>
        private double _dataMax = 0.0;
        private double _dataMin = 0.0;
        private DisplayUnits.Units _legendUnits = DisplayUnits.Units.uSperM;
        /// <summary>
        /// Legend values from the top of the scale (Level1 = max) down to the bottom (Level5 =
        /// min), in quarter steps, filled by SetMinMax.
        /// </summary>
        private double _legendLevel1;
        private double _legendLevel2;
        private double _legendLevel3;
        private double _legendLevel4;
        private double _legendLevel5;
        /// <summary>
        /// Virtual extents of the grid on both axes; grid lines, labels, nested rectangles and axes
        /// are placed in this space and scaled to _plotArea by Point2D.
        /// </summary>
        const float _xMin = 0.0f;
        const float _xMax = 4000.0f;
        const float _yMin = 0.0f;
        const float _yMax = 4000.0f;
        private string _scanDataName = "Hx Amplitude";
        /// <summary>
        /// _labelsSpread sets how often a row or column gets a label; it must be positive because
        /// Draw uses it with % and /.
        /// </summary>
        private int _rows, _columns, _labelsSpread;
        /// <summary>
        /// Floating tooltip showing row, column and value under the cursor; hidden when the cursor
        /// leaves the plot.
        /// </summary>
        private readonly Label _cell_label;
        /// <summary>
        /// Margins recomputed by OnRersize; _topOffset also sets how far the axis arrows reach past
        /// the grid.
        /// </summary>
        private int _leftOffset = 30, _topOffset = 30, _rightOffset = 30, _bottomOffset = 30;
        /// <summary>
        /// After OnRersize, _left/_top are the pixel origin of the centered grid, _right/_bottom
        /// hold its pixel width and height, and _oneRectangle is the side of one square cell.
        /// </summary>
        private int _left, _top, _right, _bottom, _oneRectangle;
        private ValuesArray _data = null;
        /// <summary>
        /// Active scale range used by Colorindex and the legend; NaN until a source value is set.
        /// </summary>
        private double _maxDataValue = double.NaN, _minDataValue = double.NaN;
        private ViewScaleMode _viewScaleMode = ViewScaleMode.Auto;
        private double _autoMaxDataValue = double.NaN, _autoMinDataValue = double.NaN;
        private double _manualMaxDataValue = double.NaN, _manualMinDataValue = double.NaN;
        private bool _interpolationView = false;
        /// <summary>
        /// Pixel rectangle of the grid, refreshed by every Draw; Point2D and PointToView both
        /// convert through it.
        /// </summary>
        private Rectangle _plotArea = new();
        private readonly BufferedGraphicsContext _context;
        private BufferedGraphics _gridBufferedGraphics = null;
        private Color _backgroundFromColor = RFColors.ScanResultGridLine;
        private Color _backgroundToColor = RFColors.ScanResultPanel;

        public RFScanView()
        {
            InitializeComponent();
            // Default layout of 24 rows by 16 columns, labelling every third line.
            _rows = 24; _columns = 16; _labelsSpread = 3;
            _interpolationView = false;
            // Three font lines tall to fit the three-line text written by OnMouseMove.
            _cell_label = new Label { Parent = this, Text = "", AutoSize = false, Height = Font.Height * 3, ForeColor = Color.Blue, BackColor = Color.AliceBlue, Visible = false };
            // Provisional layout used until the first Resize event runs OnRersize.
            _top = 15; _bottom = ClientRectangle.Height - 30; _left = 15; _right = ClientRectangle.Width - 30;
            _oneRectangle = (_bottom - _top) / _rows;
            BackColor = RFColors.ScanResultPanel;
            Paint += OnPaint; Resize += OnRersize;
            MouseMove += OnMouseMove; MouseDown += OnMouseDown; MouseUp += OnMouseUp;
            // The buffer is sized to the whole control; MaximumBuffer is kept one pixel larger
            // than the control so an allocation of that size stays within the context's limit.
            _context = BufferedGraphicsManager.Current;
            _context.MaximumBuffer = new Size(Width + 1, Height + 1);
            _gridBufferedGraphics = _context.Allocate(CreateGraphics(), new Rectangle(0, 0, Width, Height));
        }

        ~RFScanView() { _gridBufferedGraphics.Dispose(); }

        /// <summary>
        /// Top and bottom colors of the vertical gradient Draw paints behind everything; setting
        /// them does not repaint until the next Draw.
        /// </summary>
        public Color BackgroundFromColor
        {
            set { _backgroundFromColor = value; }
            get { return _backgroundFromColor; }
        }

        public Color BackgroundToColor
        {
            set { _backgroundToColor = value; }
            get { return _backgroundToColor; }
        }

        /// <summary>
        /// Chooses smooth blending between cell centers instead of flat cells; takes effect on the
        /// next Draw, for example through Redraw.
        /// </summary>
        public bool InterpolationView
        {
            set { _interpolationView = value; }
            get { return _interpolationView; }
        }

        /// <summary>
        /// Each setter reruns the layout, which reallocates the buffer and redraws; Rows and
        /// Columns must be positive because OnRersize divides by them.
        /// </summary>
        public int Rows { get => _rows; set { _rows = value; OnRersize(this, new EventArgs()); } }
        public int Columns { get => _columns; set { _columns = value; OnRersize(this, new EventArgs()); } }
        public int LabelsSpread { get => _labelsSpread; set { _labelsSpread = value; OnRersize(this, new EventArgs()); } }

        /// <summary>
        /// Units pick the legend number format (two decimals for degrees, four otherwise) and the
        /// unit text under the legend; setting them redraws.
        /// </summary>
        public DisplayUnits.Units LegendUnits
        { 
            set { _legendUnits = value; Draw(); }
            get { return _legendUnits;}
        }

        public string ScanDataName 
        { 
            set { _scanDataName = value; Draw();}
            get { return _scanDataName; }
        }

        /// <summary>
        /// Chooses the active range by scale mode, then derives the legend levels by halving: min 0
        /// and max 8 give 8, 6, 4, 2, 0. It does not repaint, so callers that only change the mode
        /// or range must call Redraw to see it.
        /// </summary>
        private void SetMinMax()
        {
            switch (_viewScaleMode)
            {
                case ViewScaleMode.Manual:
                    _minDataValue = _manualMinDataValue;
                    _maxDataValue = _manualMaxDataValue;
                    break;
                case ViewScaleMode.XyAuto:
                    _minDataValue = _dataMin;
                    _maxDataValue = _dataMax;
                    break;
                case ViewScaleMode.XyManual:
                    _minDataValue = _manualMinDataValue;
                    _maxDataValue = _manualMaxDataValue;
                    break;
                case ViewScaleMode.Auto:
                default:
                    _minDataValue = _autoMinDataValue;
                    _maxDataValue = _autoMaxDataValue;
                    break;
            }
            _legendLevel1 = _maxDataValue;
            _legendLevel5 = _minDataValue;
            _legendLevel3 = _legendLevel5 + (_legendLevel1 - _legendLevel5) / 2.0;
            _legendLevel2 = _legendLevel3 + (_legendLevel1 - _legendLevel3) / 2.0;
            _legendLevel4 = _legendLevel5 + (_legendLevel3 - _legendLevel5) / 2.0;
        }

        /// <summary>
        /// Changing the mode only recomputes the range; the picture updates on the next Draw.
        /// </summary>
        public ViewScaleMode TheViewScaleMode { get => _viewScaleMode; set { _viewScaleMode = value; SetMinMax(); } }

        /// <summary>
        /// Setting either auto bound also forces Auto mode, so a manual range stops applying.
        /// </summary>
        public double MinDataValue { get => _autoMinDataValue; set { _autoMinDataValue = value; _viewScaleMode = ViewScaleMode.Auto; SetMinMax(); } }

        public double MaxDataValue { get => _autoMaxDataValue; set { _autoMaxDataValue = value; _viewScaleMode = ViewScaleMode.Auto; SetMinMax(); } }

        /// <summary>
        /// Manual bounds are stored in any mode but only used in Manual and XyManual; setting them
        /// does not change the mode.
        /// </summary>
        public double ManualScalMinValue {  get => _manualMinDataValue; set { _manualMinDataValue = value;  SetMinMax(); } }

        public double ManualScalMaxValue { get => _manualMaxDataValue; set { _manualMaxDataValue = value; SetMinMax(); } }

        public ValuesArray Data
        {
            get => _data;
            set
            {
                _data = value;
                // Extremes start at these values, so with null or empty data the min stays 10000
                // and the max -10000, and XyAuto then gets a min above its max.
                _dataMax = -10000.0;
                _dataMin = 10000.0;
                if (_data != null)
                {
                    foreach (double v in _data.Values)
                    {
                        if (v > _dataMax) _dataMax = v;
                        if (v < _dataMin) _dataMin = v;
                    }
                }
                SetMinMax();
                Draw();
            }
        }

        public void Redraw() { Draw(); }

        /// <summary>
        /// Maps a mouse pixel to virtual space, then counts rows from the top because virtual Y
        /// grows upward: with 24 rows each row is 4000/24 ≈ 166.7 units, so y = 3950 gives 24 -
        /// 23.7 = 0.3, row 0.
        /// </summary>
        private bool RowColumnFromLocation(Point location, ref int row, ref int column)
        {
            PointF pt = new(location.X, location.Y);
            if (PointToView(ref pt))
            {
                // On the bottom edge y = 0 would give row 24, one past the last; the nudge gives
                // 23.99994, row 23. The X nudge likewise keeps x = 4000 in the last column instead
                // of column 16.
                if (pt.Y == 0.0) pt.Y += 0.01f;
                if (pt.X == _xMax) pt.X -= 0.01f;
                row = (int)(_rows - (pt.Y / (_yMax / _rows)));
                column = (int)(pt.X / (_xMax / _columns));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Top-left pixel of a cell, with row 0 at the top and column 0 at the left; only the upper
        /// bounds are checked.
        /// </summary>
        private bool LocationFromRowColumn(int row, int column, ref Point location)
        {
            if (row < _rows && column < _columns)
            {
                location.X = _left + column * _oneRectangle;
                location.Y = _top + row * _oneRectangle;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same mapping as LocationFromRowColumn but filling the whole square cell.
        /// </summary>
        private bool RectangleFromRowColumn(int row, int column, ref Rectangle rectangle)
        {
            if (row < _rows && column < _columns)
            {
                rectangle.X = _left + column * _oneRectangle;
                rectangle.Y = _top + row * _oneRectangle;
                rectangle.Width = _oneRectangle;
                rectangle.Height = _oneRectangle;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a value linearly onto palette indices over the active range. With a 100-entry
        /// palette and range 0..8, value 4 gives 4 * 100 / 8 = 50; value 8 gives 100, clamped to
        /// 99; values below the minimum, or a NaN index from an unset range, give 0; an empty range
        /// (min == max) gives 0.
        /// </summary>
        private int Colorindex(double value)
        {
            double index;
            if (_maxDataValue == _minDataValue)
                index = 0;
            else
            {
                double factor = (RFColors.ColorPalette.Length / (_maxDataValue - _minDataValue));
                index = (value - _minDataValue) * factor;
                if (index >= RFColors.ColorPalette.Length) index = RFColors.ColorPalette.Length - 1;
                if (index < 0 || double.IsNaN(index)) index = 0;
            }
            return (int)index;
        }

        /// <summary>
        /// Draws a dashed line between two virtual points, converting both to pixels first.
        /// </summary>
        private void DrawGridLine(Graphics g, PointF p1, PointF p2)
        {
            PointF pt1 = Point2D(p1);
            PointF pt2 = Point2D(p2);
            Pen linePen = new(RFColors.ScanResultGridLine, 1) { DashStyle = DashStyle.Dash };
            g.DrawLine(linePen, pt1, pt2);
            linePen.Dispose();
        }

        /// <summary>
        /// Labels starting with a digit, the row numbers, are moved up one cell and left by their
        /// own width so they end at the point on the grid's left edge; other labels are raised 1.1
        /// cells to sit above the point on the top edge.
        /// </summary>
        private void DrawGridLabel(Graphics g, Font labelFont, string label, PointF p)
        {
            PointF pt = Point2D(p);
            if (char.IsDigit(label[0]))
            {
                pt.Y -= (int)(1.0 * _oneRectangle);
                if (label.Length > 1)
                    pt.X -= g.MeasureString(label, labelFont).Width;
                else
                    pt.X -= g.MeasureString(label, labelFont).Width;
            }
            else
                pt.Y -= (int)(1.1 * _oneRectangle);
            g.DrawString(label.ToString(), labelFont, Brushes.Yellow, pt);
        }

        /// <summary>
        /// Rebuilds the whole buffer in a fixed order: background, plot fill, title, legend, data,
        /// frame, grid lines, nested rectangles, then axes. Frame and grid lines come after the
        /// data so they stay visible over the colored cells. Invalidate at the end makes OnPaint
        /// copy the new buffer to the screen.
        /// </summary>
        private void Draw()
        {
            BackColor = RFColors.ScanResultPanel;
            if (_gridBufferedGraphics != null)
            {
                Graphics g = _gridBufferedGraphics.Graphics;
                if (g != null)
                {
                    // Create the plot area
                    Font labelFont = new(Font.Name, Math.Max(1, _oneRectangle - (int)(_oneRectangle * 0.5)), Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
                    // Fonts scale with the cell: with 20-pixel cells the label font is 10 and the
                    // title font 16; Math.Max keeps both at least 1 when cells are tiny.
                    Font titleFont = new(Font.Name, Math.Max(1, _oneRectangle - (int)(_oneRectangle * 0.2)), Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
                    LinearGradientBrush backgroundBrush = new(new Point(0, 0), new Point(0, Height), BackgroundFromColor, BackgroundToColor);
                    g.FillRectangle(backgroundBrush, 0, 0, Width, Height);
                    // _right and _bottom hold the grid's width and height after OnRersize, so they
                    // serve as the rectangle's size here.
                    Rectangle rectFrame = new Rectangle(_left, _top, _right, _bottom);
                    _plotArea = new Rectangle(rectFrame.Location, rectFrame.Size);
                    // Background color
                    SolidBrush brushBK = new(RFColors.ScanResultPanel);
                    g.FillRectangle(brushBK, rectFrame);
                    brushBK.Dispose();
                    // Heading
                    g.DrawString(_scanDataName, titleFont, Brushes.Yellow, new Point(10, 10));
                    // Draw Scale
                    int iOffset = (int)(_oneRectangle * 1.3);
                    ColorBlend cb = new() { Positions = RFColors.ColourPalettePositions, Colors = RFColors.ColorPaletteReverse };
                    LinearGradientBrush brush = new(new PointF(rectFrame.Right + iOffset * 4, rectFrame.Y), new PointF(rectFrame.Right + iOffset * 4, rectFrame.Y + iOffset * 5 + 50), Color.Black, Color.Black)
                    {
                        InterpolationColors = cb
                    };
                    g.FillRectangle(brush, rectFrame.Right + iOffset * 3, rectFrame.Y, iOffset * .8f, iOffset * 5);
                    brush.Dispose();
                    string format = _legendUnits == DisplayUnits.Units.Degrees ? "0.00" : "0.0000";
                    g.DrawString(_legendLevel1.ToString(format), titleFont, Brushes.Yellow, new Point(rectFrame.Right + iOffset * 4, rectFrame.Y));
                    g.DrawString(_legendLevel2.ToString(format), titleFont, Brushes.Yellow, new Point(rectFrame.Right + iOffset * 4, rectFrame.Y + iOffset));
                    g.DrawString(_legendLevel3.ToString(format), titleFont, Brushes.Yellow, new Point(rectFrame.Right + iOffset * 4, rectFrame.Y + iOffset * 2));
                    g.DrawString(_legendLevel4.ToString(format), titleFont, Brushes.Yellow, new Point(rectFrame.Right + iOffset * 4, rectFrame.Y + iOffset * 3));
                    g.DrawString(_legendLevel5.ToString(format), titleFont, Brushes.Yellow, new Point(rectFrame.Right + iOffset * 4, rectFrame.Y + iOffset * 4));
                    g.DrawString(DisplayUnits.UnitString(_legendUnits), titleFont, Brushes.Yellow, new Point(rectFrame.Right + iOffset * 4, rectFrame.Y + iOffset * 5));
                    // Draw Data
                    if (_interpolationView)
                        DrawDataIntoInterpolation(g);
                    else
                        DrawData(g);
                    // Frame rectangle line
                    Pen rectFramePen = new(RFColors.ScanResultSpaceLine, 2);
                    g.DrawRectangle(rectFramePen, rectFrame);
                    // Draw grid Lines
                    PointF p1 = new();
                    PointF p2 = new();
                    // Horizontal lines sit at each row boundary counted from the bottom, labelled
                    // _rows - i so numbers grow downward; with 24 rows and spread 3 the labels are
                    // 24, 21, ..., 3 and, for the last line, 1.
                    for (int i = 0; i < _rows; i++)
                    {
                        p1.X = _xMin;
                        p1.Y = i * (_yMax / _rows);
                        p2.X = _xMax;
                        p2.Y = i * (_yMax / _rows);
                        DrawGridLine(g, p1, p2);
                        if (i == _rows - 1 || i % _labelsSpread == 0)
                            DrawGridLabel(g, labelFont, (_rows - i).ToString(), p1);
                    }
                    // Vertical lines at each column boundary; labels go on the first column and
                    // every column whose 1-based number is a multiple of the spread, so 16 columns
                    // with spread 3 label columns 1, 3, 6, 9, 12 and 15.
                    for (int i = 0; i < _columns; i++)
                    {
                        p1.X = i * (_xMax / _columns);
                        p1.Y = _yMin;
                        p2.X = i * (_xMax / _columns);
                        p2.Y = _yMax;
                        DrawGridLine(g, p1, p2);
                        if (i == 0 || (i + 1) % _labelsSpread == 0)
                            DrawGridLabel(g, labelFont, DisplayUnits.ColumnLabel(i), p2);
                    }
                    // Draw SpaceRectangle
                    int pyramid = (_columns / _labelsSpread - 1) / 2;
                    int offsetX = (_columns / Math.Max(1, pyramid * 2) - 1) * (int)(_xMax / _columns);
                    int rowCount = (int)Math.Ceiling((double)_rows / _columns);
                    int offsetY = (_rows / Math.Max(1, pyramid * 2) - rowCount) * (int)(_yMax / _rows);
                    for (int i = 1; i <= pyramid; i++)
                    {
                        // Rectangle i spans virtual x from i*offsetX to 4000 - i*offsetX, and y
                        // from i*offsetY to 4000 - i*offsetY. Because pixel Y is flipped, p1 is
                        // the top-left corner and p2 the bottom-right.
                        p1 = Point2D(new PointF(i * offsetX, (_yMax - i * offsetY)));
                        p2 = Point2D(new PointF(_xMax - offsetX * i, i * offsetY));
                        Rectangle pyramidRect = new((int)p1.X, (int)p1.Y, (int)p2.X - (int)p1.X, (int)p2.Y - (int)p1.Y);
                        g.DrawRectangle(rectFramePen, pyramidRect);
                    }
                    rectFramePen.Dispose();
                    // A arrowcap
                    AdjustableArrowCap cap = new(labelFont.Size / 2, labelFont.Size / 2);
                    Pen arrowPen = new(Color.White, 1) { CustomEndCap = cap };
                    // The X axis runs across the middle of the grid and extends _topOffset pixels
                    // past the right edge; the "X" is drawn at the tip and centered vertically on
                    // the line.
                    p1 = Point2D(new PointF(_xMin, _yMax / 2));
                    p2 = Point2D(new PointF(_xMax, _yMax / 2));
                    p2.X += _topOffset;
                    g.DrawLine(arrowPen, p1, p2);
                    p2.Y -= g.MeasureString("X", labelFont).Height / 2 - 1;
                    g.DrawString("X", labelFont, Brushes.White, p2);
                    // The Y axis runs from the top of the grid down through the bottom edge,
                    // pointing downward the way row numbers grow; _xMin serves here as the bottom
                    // Y because both limits are 0.
                    p1 = Point2D(new PointF(_xMax / 2, _yMax));
                    p2 = Point2D(new PointF(_xMax / 2, _xMin));
                    p2.Y += _topOffset;
                    g.DrawLine(arrowPen, p1, p2);
                    p2.X -= g.MeasureString("Y", labelFont).Width / 2 - 1;
                    g.DrawString("Y", labelFont, Brushes.White, p2);
                    arrowPen.Dispose();
                    // G dispose
                    titleFont.Dispose();
                    labelFont.Dispose();
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Converts virtual to pixel coordinates with Y flipped so virtual 0 is the bottom edge.
        /// With _plotArea at (34, 20) and size 160×240, the point (2000, 1000) maps to (34 +
        /// 2000*160/4000, 260 - 1000*240/4000) = (114, 200). Points outside the virtual range come
        /// back as NaN.
        /// </summary>
        private PointF Point2D(PointF ptF)
        {
            PointF pt = new();
            if (ptF.X < _xMin || ptF.X > _xMax || ptF.Y < _yMin || ptF.Y > _yMax)
            {
                ptF.X = float.NaN;
                ptF.Y = float.NaN;
            }
            pt.X = _plotArea.X + (ptF.X - _xMin) * (_plotArea.Width) / (_xMax);
            pt.Y = _plotArea.Bottom - (ptF.Y - _yMin) * (_plotArea.Height) / (_yMax);
            return pt;
        }

        /// <summary>
        /// Inverse of Point2D: pixels outside _plotArea become NaN and the method returns false;
        /// pixel (114, 200) in the example above maps back to (2000, 1000).
        /// </summary>
        private bool PointToView(ref PointF p)
        {
            if (p.X < _plotArea.Left || p.X > _plotArea.Right || p.Y < _plotArea.Top || p.Y > _plotArea.Bottom)
            {
                p.X = float.NaN;
                p.Y = float.NaN;
            }
            p.X = (_xMin + ((p.X - _plotArea.Left) * _xMax / (_plotArea.Right - _plotArea.Left)));
            p.Y = (_yMin - ((p.Y - _plotArea.Bottom) * _yMax / (_plotArea.Bottom - _plotArea.Top)));
            return !float.IsNaN(p.X) && !float.IsNaN(p.Y);
        }

        /// <summary>
        /// Painting only copies the buffer; all real drawing happens in Draw.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            _gridBufferedGraphics.Render(g);
        }

        /// <summary>
        /// Sizes the largest square cell that fits, then centers the grid. For a 228×187 control
        /// with 24×16 cells: top margin ceil(187/26) = 8 and left margin ceil(228/18) = 13 give
        /// cell = min((202-13)/16, (171-8)/24) = min(11, 6) = 6, then _left = (228-96)/2 = 66,
        /// _right = 96, _top = 21, _bottom = 145. A zero-size control skips all of this.
        /// </summary>
        private void OnRersize(object sender, EventArgs e)
        {
            if (_context != null && Width > 0 && Height > 0)
            {
                _topOffset = (int)Math.Ceiling((double)(ClientRectangle.Height * ((double)1.0 / (double)(_rows + 2))));
                _bottomOffset = _topOffset;
                _leftOffset = (int)Math.Ceiling((double)(ClientRectangle.Width * ((double)1.0 / (double)(_columns + 2))));
                _rightOffset = _leftOffset;
                _top = _topOffset;
                _bottom = ClientRectangle.Height - (_topOffset + _bottomOffset);
                _left = _leftOffset;
                _right = ClientRectangle.Width - (_leftOffset + _rightOffset);
                _oneRectangle = Math.Min((_right - _left) / _columns, (_bottom - _top) / _rows);
                _left = (ClientRectangle.Width - (_columns * _oneRectangle)) / 2;
                _right = ClientRectangle.Width - (_left * 2);
                _top = (ClientRectangle.Height - (_rows * _oneRectangle)) / 2;
                _bottom = ClientRectangle.Height - (_top * 2);
                // The old buffer is disposed before a new one of the new size is allocated; Draw
                // must come after the allocation so it paints into the new buffer.
                _context.MaximumBuffer = new Size(Width + 1, Height + 1);
                if (_gridBufferedGraphics != null)
                {
                    _gridBufferedGraphics.Dispose();
                    _gridBufferedGraphics = null;
                }
                using (var targetGraphics = CreateGraphics())
                    _gridBufferedGraphics = _context.Allocate(targetGraphics, new Rectangle(0, 0, Width, Height));
                Draw();
                Invalidate();
            }
        }

        /// <summary>
        /// The cell index is row * _columns + column, the same row-major, top-first layout DrawData
        /// uses; the value shows 0 when there is no data or the array is too short. The row is
        /// shown 1-based, and the tooltip is offset 10 pixels so it does not sit under the cursor.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            int row = 0, column = 0;
            if (RowColumnFromLocation(e.Location, ref row, ref column))
            {
                double dataValue = 0;
                if ((_data != null) && (_data.Values.Length > (row * _columns + column)))
                    dataValue = _data.Values[row * _columns + column];
                Point point = e.Location;
                point.X += 10; point.Y += 10;
                _cell_label.Location = point;
                _cell_label.Text = $"Row = {row + 1}\nColumn = "+ DisplayUnits.ColumnLabel(column) + "\nValue = " + dataValue.ToString("0.0000");
                _cell_label.Visible = true;
            }
            else
                _cell_label.Visible = false;
        }

        /// <summary>
        /// A right click stores this control in the context menu's Tag, so code handling the menu
        /// can reach the view that was clicked.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                if (ContextMenuStrip != null)
                    ContextMenuStrip.Tag = this;
        }
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Fills each cell with its palette color, row-major from the top-left; cells holding
        /// ScanValues.NO_VALUE are painted black. Values must hold at least _rows * _columns
        /// entries.
        /// </summary>
        private void DrawData(Graphics g)
        {
            if ((_data == null) || (_data.Values.Length == 0))
                return;
            Point location = new();
            SolidBrush brushRectLine = new(Color.Black);
            for (int i = 0; i < _rows; i++)
            {
                for (int j = 0; j < _columns; j++)
                {
                    double v = _data.Values[i * _columns + j];
                    int colorIndex = Colorindex(v);
                    if (LocationFromRowColumn(i, j, ref location))
                    {
                        Rectangle rect = new(location.X, location.Y, _oneRectangle, _oneRectangle);
                        brushRectLine.Color = (v == ScanValues.NO_VALUE) ? Color.Black : RFColors.ColorPalette[colorIndex];
                        g.FillRectangle(brushRectLine, rect);
                    }
                }
            }
            brushRectLine.Dispose();
        }

        /// <summary>
        /// Treats each cell with its right, lower and diagonal neighbours as a block A (top-left),
        /// B (right), C (below) and D (diagonal), and blends colors across the pixels between their
        /// centers. The last row and column only act as B, C or D, since they have no further
        /// neighbour.
        /// </summary>
        private void DrawDataIntoInterpolation(Graphics g)
        {
            if ((_data == null) || _data.Values.Length == 0)
                return;
            for (int i = 0; i < _rows; i++)
            {
                for (int j = 0; j < _columns; j++)
                {
                    int rowA = i;
                    int colA = j;
                    int rowB = i;
                    int colB = j + 1;
                    int rowC = i + 1;
                    int colC = j;

                    int rowD = i + 1;
                    int colD = j + 1;

                    if ((colB < _columns) && (rowC < _rows))
                        if (_data.Values[_columns * rowA + colA] != -1E+4 || _data.Values[_columns * rowB + colB] != 1E+4 || _data.Values[_columns * rowC + colC] != 1E+4 || _data.Values[_columns * rowD + colD] != 1E+4)
                        {
                            Rectangle cell_rect_01 = new(), cell_rect_1 = new(), cell_rect_2 = new(), cell_rect_22 = new();
                            RectangleFromRowColumn(rowA, colA, ref cell_rect_01);
                            RectangleFromRowColumn(rowB, colB, ref cell_rect_1);
                            RectangleFromRowColumn(rowC, colC, ref cell_rect_2);
                            RectangleFromRowColumn(rowD, colD, ref cell_rect_22);

                            // Corners on the outer row or column snap to the grid edge instead of
                            // the cell center, so the blended area reaches the border.
                            Point cellA = new();
                            if (colA == 0)
                            {
                                cellA.X = cell_rect_01.Left;
                            }
                            else
                            {
                                float cell_01_left = cell_rect_01.Left;
                                float cell_01_right = cell_rect_01.Right;
                                float cell_01_center = (cell_01_left + cell_01_right) / 2;
                                cellA.X = (int)cell_01_center;
                            }
                            if (rowA == 0)
                            {
                                cellA.Y = cell_rect_01.Top;
                            }
                            else
                            {
                                float cell_01_top = cell_rect_01.Top;
                                float cell_01_bottom = cell_rect_01.Bottom;
                                float cell_01_center = (cell_01_top + cell_01_bottom) / 2;
                                cellA.Y = (int)cell_01_center;
                            }

                            Point cellB = new();
                            if (colB == _columns - 1)
                            {
                                cellB.X = cell_rect_1.Right;
                            }
                            else
                            {
                                float cell_1_left = cell_rect_1.Left;
                                float cell_1_right = cell_rect_1.Right;
                                float cell_1_center = (cell_1_left + cell_1_right) / 2;
                                cellB.X = (int)cell_1_center;
                            }
                            if (rowB == 0)
                            {
                                cellB.Y = cell_rect_1.Top;
                            }
                            else
                            {
                                float cell_1_top = cell_rect_1.Top;
                                float cell_1_bottom = cell_rect_1.Bottom;
                                float cell_1_center = (cell_1_top + cell_1_bottom) / 2;
                                cellB.Y = (int)cell_1_center;
                            }

                            Point cellC = new();
                            if (colC == 0)
                            {
                                cellC.X = cell_rect_2.Left;
                            }
                            else
                            {
                                float cell_2_left = cell_rect_2.Left;
                                float cell_2_right = cell_rect_2.Right;
                                float cell_2_center = (cell_2_left + cell_2_right) / 2;
                                cellC.X = (int)cell_2_center;
                            }
                            if (rowC == _rows - 1)
                            {
                                cellC.Y = cell_rect_2.Bottom;
                            }
                            else
                            {
                                float cell_2_top = cell_rect_2.Top;
                                float cell_2_bottom = cell_rect_2.Bottom;
                                float cell_2_center = (cell_2_top + cell_2_bottom) / 2;
                                cellC.Y = (int)cell_2_center;
                            }

                            Point cellD = new();
                            if (colD == _columns - 1)
                            {
                                cellD.X = cell_rect_22.Right;
                            }
                            else
                            {
                                float cell_22_left = cell_rect_22.Left;
                                float cell_22_right = cell_rect_22.Right;
                                float cell_22_center = (cell_22_left + cell_22_right) / 2;
                                cellD.X = (int)cell_22_center;
                            }
                            if (rowD == _rows - 1)
                            {
                                cellD.Y = cell_rect_22.Bottom;
                            }
                            else
                            {
                                float cell_22_top = cell_rect_22.Top;
                                float cell_22_bottom = cell_rect_22.Bottom;
                                float cell_22_center = (cell_22_top + cell_22_bottom) / 2;
                                cellD.Y = (int)cell_22_center;
                            }
                            Region region = new Region(new Rectangle(cell_rect_01.Left, cell_rect_01.Top, cell_rect_22.Right, cell_rect_22.Bottom));
                            int colorIndexOfCellA = Colorindex(_data.Values[rowA * _columns + colA]);
                            int colorIndexOfCellB = Colorindex(_data.Values[rowB * _columns + colB]);
                            int colorIndexOfCellC = Colorindex(_data.Values[rowC * _columns + colC]);
                            int colorIndexOfCellD = Colorindex(_data.Values[rowD * _columns + colD]);
                            DrawInterpolationCell(g, 200, cellA, colorIndexOfCellA, cellB, colorIndexOfCellB, cellC, colorIndexOfCellC, cellD, colorIndexOfCellD, region);
                        }
                }
            }
        }

        /// <summary>
        /// Bilinear blend of palette indices over the pixel block from A to the row of C and the
        /// column of B. The left-edge index steps from A toward C, and the per-pixel horizontal
        /// step is adjusted each row so the right edge goes from B toward D. Example: indices A=0,
        /// B=10, C=20, D=40 over 10×10 pixels give a vertical step of 2 and a horizontal step
        /// starting at 1 and rising by (3 - 2) / 10 = 0.1 per row; after 10 rows the row runs 20 to
        /// 40.
        /// </summary>
        private void DrawInterpolationCell(Graphics g, Int32 iColorCount, Point cellA, int colorIndexOfCellA, Point cellB, int colorIndexOfCellB, Point cellC, int colorIndexOfCellC, Point cellD, int colorIndexOfCellD, Region regionClipABCD)
        {
            float verticalDelta = (cellD.Y - cellA.Y);
            float horizontalDelta = (cellB.X - cellA.X);
            // Flooring the spans at 1 avoids dividing by zero when corners coincide.
            verticalDelta = verticalDelta <= 0 ? 1 : verticalDelta;
            horizontalDelta = horizontalDelta <= 0 ? 1 : horizontalDelta;

            float v1 = (colorIndexOfCellA);
            float v2 = (colorIndexOfCellB);
            float verticalColorChangePerPixel = (float)(colorIndexOfCellC - colorIndexOfCellA) / verticalDelta;
            float verticalColorChangePerPixel_increasedPerPixel = ((float)(colorIndexOfCellD - colorIndexOfCellB) / verticalDelta - verticalColorChangePerPixel) / horizontalDelta;
            float horizontalColorChangePerPixel = (v2 - v1) / horizontalDelta;

            SolidBrush solidBrush = new SolidBrush(Color.White);
            for (int i = cellA.Y; i < cellC.Y; i++)
            {
                float colorIndex = v1;
                for (int j = cellA.X; j < cellB.X; j++)
                {
                    if (regionClipABCD.IsVisible(j, i))
                    {
                        // Adding 0.5 rounds to the nearest index before clamping to the color
                        // count.
                        int colorIndexToDraw = (int)(colorIndex + 0.5);
                        if (colorIndexToDraw < 0)
                            colorIndexToDraw = 0;
                        else if (colorIndexToDraw >= iColorCount)
                            colorIndexToDraw = iColorCount - 1;
                        solidBrush.Color = RFColors.ColorPalette[colorIndexToDraw];
                        g.FillRectangle(solidBrush, j, i, 1, 1);
                    }
                    colorIndex += horizontalColorChangePerPixel;
                }
                v1 += verticalColorChangePerPixel;
                horizontalColorChangePerPixel += verticalColorChangePerPixel_increasedPerPixel;
            }
            solidBrush.Dispose();
        }

        /// <summary>
        /// Disposes the designer components container before the base control's own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private IContainer components;

        /// <summary>
        /// Designer defaults; the constructor and Draw later replace the navy background with
        /// RFColors.ScanResultPanel.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // RFScanView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Navy;
            Name = "RFScanView";
            Size = new Size(228, 187);
            ResumeLayout(false);
        }
    }
}

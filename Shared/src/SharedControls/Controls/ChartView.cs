/*
 * Draws one or more data series inside a WinForms user control, either as a Cartesian line chart
 * with grid, ticks and mouse zoom, or as a polar plot where X is an angle in degrees and Y is a
 * radius. Each series is a ChartInfo that holds ChartPoint values and tracks its own bounds.
 * ChartView.Add merges those bounds into the control's full range and tick spacing, and it moves
 * the zoom limits along with the range. Painting runs OnPaint, then Draw, then CartesianDraw or
 * PolarDraw, which turn data values into pixels through Point2D or RNorm, using the plot rectangle
 * placed on resize. Mouse handlers turn pixels back into data through PointToView to move the
 * cursor readout, draw a zoom box or drag a Y limit; on release they rewrite the zoom limits and
 * scale the ticks, and the context menu is rebuilt from this state each time it opens.
 */
using SharedControls.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;
using DependencyProperty = System.Windows.DependencyProperty;

namespace SharedControls.Controls
{
    public partial class ChartView : UserControl
    {
        /// <summary>
        /// When true, Add pads a series that holds a single point with two neighbours one X unit to
        /// each side, so the point draws as a short horizontal segment instead of nothing.
        /// </summary>
        private readonly bool _displayOnePoint = true;
        #region class ChartViewType
        /// <summary>
        /// Selects the drawing mode: Draw renders Cartesian and PolarCartesianCartesian on
        /// Cartesian axes and the other two as polar. The two PolarCartesian values mark a chart
        /// whose context menu offers switching between both forms; Line is an alias with the same
        /// value as Cartesian.
        /// </summary>
        public enum ChartViewType
        {
            Polar,
            Cartesian,
            PolarCartesianPolar,
            PolarCartesianCartesian,
            Line = Cartesian

        }
        #endregion
        #region class ChartInfo
        /// <summary>
        /// One named, coloured series with its points and running bounds; ChartView.Add reads those
        /// bounds to widen the chart range, so points should go in through Add, which keeps the
        /// bounds current.
        /// </summary>
        public class ChartInfo
        {
            #region field & property
            #region Name
            string _name;
            public string Name { get => _name; set => _name = value; }
            #endregion Name

            #region Color
            Color _color;
            public Color Color { get => _color; set => _color = value; }
            #endregion Color

            #region LegendPosition
            /// <summary>
            /// Row index of this series in the legend box; DrawLegend offsets the entry by this
            /// times the legend line height, and the box is one line per series tall, so positions
            /// from zero to the series count minus one stay inside it.
            /// </summary>
            int _legendPosition;
            public int LegendPosition { get => _legendPosition; set => _legendPosition = value; }
            #endregion LegendPosition

            #region Data
            /// <summary>
            /// Null after the parameterless constructor, so Add, Count and the indexer need a list
            /// supplied through the other constructor first.
            /// </summary>
            List<ChartPoint> _data;
            #endregion Data

            #region XMin
            /// <summary>
            /// Bounds over every point passed to Add since the last Reset; they are read-only
            /// outside the class, so only Add and Reset move them.
            /// </summary>
            float _xMin;
            public float XMin => _xMin;
            #endregion XMin

            #region XMax
            float _xMax;
            public float XMax => _xMax;
            #endregion XMax

            #region YMin
            float _yMin;
            public float YMin => _yMin;
            #endregion YMin

            #region YMax
            float _yMax;
            public float YMax => _yMax;
            #endregion YMax
            #endregion field & property

            #region public function
            #region Reset
            /// <summary>
            /// The sentinel values stand for an empty series; the first added point sets all four
            /// bounds, so data outside ±10000 works too.
            /// </summary>
            public void Reset()
            {
                if (_data != null)
                    _data.Clear();
                _xMin = 10000;
                _xMax = -10000;
                _yMin = 10000;
                _yMax = -10000;
            }
            #endregion Reset

            #region RoundPolarMinMax
            /// <summary>
            /// Widens the Y bounds to whole numbers with one unit of margin on each side, for
            /// example 2.3 to 7.2 becomes 1 to 9; the X bounds stay as they are.
            /// </summary>
            public void RoundPolarMinMax()
            {
                _yMin = (float)Math.Floor(_yMin) - 1;
                _yMax = (float)Math.Ceiling(_yMax) + 1;
            }
            #endregion RoundPolarMinMax
            #endregion public function

            #region constructor
            #region ChartInfo (three arguments constructor)
            /// <summary>
            /// Reset runs before the list is stored, so it clears nothing here and a list passed in
            /// keeps its points; those points are not scanned, so the bounds stay at the empty
            /// sentinels until further points go through Add.
            /// </summary>
            public ChartInfo(string name, Color color, int position, List<ChartPoint> data = null)
            {
                Reset();
                _name = name;
                _color = color;
                _legendPosition = position;
                _data = data;
            }
            #endregion ChartInfo (three arguments constructor)

            #region ChartInfo
            public ChartInfo()
            {
                Reset();
                _name = "";
                _color = Color.Black;
                _legendPosition = 0;
                _data = null;
            }
            #endregion ChartInfo
            #endregion constructor

            #region Add
            /// <summary>
            /// Appends the point and widens the bounds, each bound only moving outward after the
            /// first point. Example: points (2, 5) then (4, 1) give X 2 to 4 and Y 1 to 5.
            /// </summary>
            public void Add(ChartPoint chartPoint)
            {
                _data.Add(chartPoint);
                if(_data.Count == 1 || _xMin > chartPoint.XY.X)
                    _xMin = chartPoint.XY.X;
                if(_data.Count == 1 || _xMax < chartPoint.XY.X)
                    _xMax = chartPoint.XY.X;
                if (_data.Count == 1 || _yMin > chartPoint.XY.Y)
                    _yMin = chartPoint.XY.Y;
                if (_data.Count == 1 || _yMax < chartPoint.XY.Y)
                    _yMax = chartPoint.XY.Y;

            }
            #endregion Add

            #region Count
            public int Count => _data.Count;
            #endregion Count

            #region this[int index]
            /// <summary>
            /// Returns the stored ChartPoint object itself, so changing its XY moves the point
            /// without updating the series bounds.
            /// </summary>
            public ChartPoint this[int index] => _data[index];
            #endregion ChartInfo

            #region ChartPoint
            /// <summary>
            /// A data point plus the line caps of the segments that touch it: the segment from
            /// point i to point i + 1 is drawn with StartCap of point i and EndCap of point i + 1,
            /// in both views.
            /// </summary>
            public class ChartPoint
            {
                #region ChartPoint
                /// <summary>
                /// Because the other overloads have optional parameters, a call with just x and y
                /// binds here, since C# prefers the candidate that needs no defaults filled in.
                /// </summary>
                public ChartPoint(float x, float y)
                {
                    XY = new PointF(x, y);
                    StartCap = LineCap.Flat;
                    EndCap = LineCap.Flat;
                }
                #endregion ChartPoint

                #region ChartPoint(startCap)
                /// <summary>
                /// A call with one cap binds here rather than to the four-argument overload for the
                /// same reason; the end cap stays flat.
                /// </summary>
                public ChartPoint(float x, float y, LineCap startCap = LineCap.Flat)
                {
                    XY = new PointF(x, y);
                    StartCap = startCap;
                    EndCap = LineCap.Flat;
                }
                #endregion ChartPoint(startCap)

                #region ChartPoint(startCap, endCap))
                public ChartPoint(float x, float y, LineCap startCap = LineCap.Flat, LineCap endCap = LineCap.Flat)
                {
                    XY = new PointF(x, y);
                    StartCap = startCap;
                    EndCap = endCap;
                }
                #endregion ChartPoint(startCap, endCap))
                /// <summary>
                /// Public mutable fields; in the polar view X is read as the angle in degrees and Y
                /// as the radius value.
                /// </summary>
                public PointF XY;
                public LineCap StartCap;
                public LineCap EndCap;
            }
            #endregion ChartInfo
        }
        #endregion class ChartViewType

        #region field & property
        #region BackgroundFromColor
        /// <summary>
        /// Top colour of the vertical gradient painted behind the whole control; BackgroundToColor
        /// is its bottom colour, reached at the control's height.
        /// </summary>
        Color _backgroundFromColor = Color.FromArgb(255, 0, 70, 120);
        public static readonly DependencyProperty BackgroundFromColorProperty = DependencyProperty.Register("BackgroundFromColor", typeof(Color), typeof(ChartView), null);

        public Color BackgroundFromColor
        {
            get => _backgroundFromColor;
            set => _backgroundFromColor = value;
        }
        #endregion BackgroundFromColor

        #region BackgroundToColor
        private Color _backgroundToColor = Color.FromArgb(255, 0, 0, 64);
        public static readonly DependencyProperty BackgroundToColorProperty = DependencyProperty.Register("BackgroundToColor", typeof(Color), typeof(ChartView), null);

        public Color BackgroundToColor
        {
            get => _backgroundToColor;

            set => _backgroundToColor = value;

        }
        #endregion BackgroundToColor

        #region ChartFillColor
        /// <summary>
        /// Fill for the Cartesian plot rectangle, the legend box and the polar disk.
        /// </summary>
        private Color _chartFillColor = Color.FromArgb(255, 0, 0, 64);
        public static readonly DependencyProperty ChartFillColorProperty = DependencyProperty.Register("ChartFillColor", typeof(Color), typeof(ChartView), null);

        public Color ChartFillColor
        {
            get => _chartFillColor;

            set => _chartFillColor = value;

        }
        #endregion ChartFillColor

        #region ChartLineColor
        /// <summary>
        /// Pen colour for the plot border, grid lines, tick marks, polar spokes and polar rings.
        /// </summary>
        private Color _chartLineColor = Color.FromArgb(255, 0, 120, 170);
        public static readonly DependencyProperty ChartLineColorProperty = DependencyProperty.Register("ChartLineColor", typeof(Color), typeof(ChartView), null);

        public Color ChartLineColor
        {
            get => _chartLineColor;

            set => _chartLineColor = value;

        }
        #endregion ChartLineColor

        #region ChartCursorColor
        /// <summary>
        /// Overwritten by DrawCursorLine on every draw from the edge-drag flags, so a value set
        /// elsewhere does not last.
        /// </summary>
        Color _chartCursorColor = Color.YellowGreen;
        #endregion ChartCursorColor

        #region ChartCursorWidth
        float _chartCursorWidth = 0.1f;
        #endregion ChartCursorWidth

        #region ZoomBoxFillColor
        /// <summary>
        /// Semi-transparent fill, alpha 100, for the rubber-band rectangle shown while a zoom drag
        /// is in progress.
        /// </summary>
        readonly Color _zoomBoxFillColor = Color.FromArgb(100, 0, 120, 170);
        #endregion ZoomBoxFillColor

        #region DrawCursorLines
        /// <summary>
        /// True while the pointer is inside the plot; it switches on both the cursor cross-hair and
        /// the value readout in CartesianDraw.
        /// </summary>
        bool _drawCursorLines;
        #endregion DrawCursorLines

        #region CursorPosition
        PointF _cursorPosition = new PointF();
        #endregion CursorPosition

        #region MouseDown
        /// <summary>
        /// Set between a left press and its release; while set, OnMouseMove stops updating the
        /// edge-drag flags.
        /// </summary>
        bool _mouseDown;
        #endregion MouseDown

        #region DrawZoomBox
        bool _drawZoomBox;
        #endregion DrawZoomBox

        #region SetscaleMaxY
        /// <summary>
        /// Edge-drag mode for the upper Y limit, set when the pointer's Y converted to data equals
        /// the upper zoom limit exactly. During that drag no zoom box or vertical cursor line is
        /// drawn, the horizontal cursor line turns white, and the release moves only that limit.
        /// </summary>
        bool _setscaleMaxY;

        #endregion SetscaleMaxY

        #region SetscaleMinY
        /// <summary>
        /// Same as the upper flag for the lower Y limit; OnMouseUp checks the upper flag first, so
        /// the upper one wins if both are set.
        /// </summary>
        bool _setscaleMinY;

        #endregion SetscaleMinY

        #region MouseDownPosition
        /// <summary>
        /// Press point in data coordinates, or NaN when the press fell outside the plot; the zoom
        /// box and OnMouseUp read it.
        /// </summary>
        PointF _mouseDownPosition = new PointF();
        #endregion MouseDownPosition

        #region MouseUpPosition
        /// <summary>
        /// Release point, turned into data coordinates by PointToView inside OnMouseUp.
        /// </summary>
        PointF _mouseUpPosition = new PointF();
        #endregion MouseUpPosition

        #region Data
        /// <summary>
        /// Series in drawing order, which also sets the legend's line count. Add ignores a
        /// ChartInfo instance already present, compared by reference since ChartInfo does not
        /// override Equals.
        /// </summary>
        readonly List<ChartInfo> _data;
        #endregion Data

        #region ViewType
        public static readonly DependencyProperty ChartViewTypeProperty = DependencyProperty.Register("ViewType", typeof(ChartViewType), typeof(ChartView), null);

        /// <summary>
        /// Writing through ViewType repaints; the menu switch handler writes this field directly
        /// and then repaints itself.
        /// </summary>
        ChartViewType _chartViewType;

        public ChartViewType ViewType
        {
            set
            {
                _chartViewType = value;
                Invalidate();
            }

            get => _chartViewType;
        }
        #endregion ViewType

        #region ChartLineWidth
        public static readonly DependencyProperty ChartLineWidthProperty = DependencyProperty.Register("ChartLineWidth", typeof(float), typeof(ChartView), null);

        /// <summary>
        /// Pen width for the plot border, each series line and the legend swatches.
        /// </summary>
        float _chartLineWidth = 0.1f;
        public float ChartLineWidth
        {
            get => _chartLineWidth;
            set => _chartLineWidth = value;
        }
        #endregion ChartLineWidth

        #region Caption
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(ChartView), null);
        #endregion Caption

        #region CaptionFont
        /// <summary>
        /// The caption is drawn centered across the control at y 7, in both views.
        /// </summary>
        System.Drawing.Font _captionFont = SystemFonts.CaptionFont;
        public static readonly DependencyProperty CaptionFontProperty = DependencyProperty.Register("CaptionFont", typeof(System.Drawing.Font), typeof(ChartView), null);

        public System.Drawing.Font CaptionFont
        {
            get => _captionFont;
            set
            {
                _captionFont = value;
                // Sets the top margin to eight times the font size, while the constructor used
                // four; _top only picks up the new margin at the next resize.
                _topOffset = (int)(8 * _captionFont.Size);
            }
        }
        #endregion CaptionFont

        #region AxisFont
        public static readonly DependencyProperty AxisFontProperty = DependencyProperty.Register("AxisFont", typeof(System.Drawing.Font), typeof(ChartView), null);

        System.Drawing.Font _axisFont = SystemFonts.StatusFont;
        public System.Drawing.Font AxisFont
        {
            get => _axisFont;
            set
            {
                _axisFont = value;
                // Margins scale with the font, bottom by six and left by ten times its size,
                // against five for the left in the constructor. The right margin is readonly and
                // keeps the constructor's value, and the plot placement only changes at the next
                // resize.
                _bottomOffset = (int)(6 * _axisFont.Size);
                _leftOffset = (int)(10 * _axisFont.Size);

            }
        }
        #endregion AxisFont

        #region LegnedFont
        public static readonly DependencyProperty LegnedFontProperty = DependencyProperty.Register("LegnedFont", typeof(System.Drawing.Font), typeof(ChartView), null);

        System.Drawing.Font _legendFont = SystemFonts.DefaultFont;
        public System.Drawing.Font LegnedFont
        {
            get => _legendFont;
            set
            {
                _legendFont = value;
                // Example: a font size of 8.25 gives 20 here, while the constructor casts the size
                // to int before doubling and gets 16 for the same font.
                _legendLineHeight = (int)(_legendFont.Size * 2.5);
            }
        }
        #endregion LegnedFont

        #region Caption
        /// <summary>
        /// Drawn centered at the top in both views; the setter repaints.
        /// </summary>
        string _caption = "Chart";
        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                Invalidate();
            }
        }
        #endregion Caption

        #region XLabel
        public static readonly DependencyProperty XLabelProperty = DependencyProperty.Register("XLabel", typeof(string), typeof(ChartView), null);

        /// <summary>
        /// _xLabel is the composed axis caption; text and units are kept apart so either can change
        /// without losing the other.
        /// </summary>
        string _xLabel = "x";
        string _xLabelText = "";
        string _xLabelUnits = "";
        public string XLabelText
        {
            get => _xLabelText;
            set
            {
                _xLabelText = value;
                SetXCaption();
                Invalidate();
            }
        }
        public string XLabelUnits
        {
            get => _xLabelUnits;
            set
            {
                _xLabelUnits = value;
                SetXCaption();
                Invalidate();
            }
        }
        /// <summary>
        /// Builds the X axis caption from text and units. Example: text Time and units s give Time
        /// (s); empty text with units s gives s; empty units leave the text alone. Null text counts
        /// as empty, but the units are read through Length and must not be null.
        /// </summary>
        void SetXCaption()
        {
            _xLabel = _xLabelText ?? "";
            if (_xLabelUnits.Length > 0)
            {
                if (_xLabel.Length > 0)
                    _xLabel = _xLabel + " (" + _xLabelUnits + ")";
                else
                    _xLabel += _xLabelUnits;
            }
        }
        #endregion XLabel

        #region YLabel
        public static readonly DependencyProperty YLabelProperty = DependencyProperty.Register("YLabel", typeof(string), typeof(ChartView), null);

        string _yLabel = "y";
        string _yLabelText = "";
        string _yLabelUnits = "";
        public string YLabelText
        {
            get => _yLabelText;
            set
            {
                _yLabelText = value;
                SetYCaption();
                Invalidate();
            }
        }
        public string YLabelUnits
        {
            get => _yLabelUnits;
            set
            {
                _yLabelUnits = value;
                SetYCaption();
                Invalidate();
            }
        }
        /// <summary>
        /// Same composition for the Y axis, for example Speed and m/s give Speed (m/s); the units
        /// must not be null here either.
        /// </summary>
        void SetYCaption()
        {
            _yLabel = _yLabelText ?? "";
            if (_yLabelUnits.Length > 0)
            {
                if (_yLabel.Length > 0)
                    _yLabel = _yLabel + " (" + _yLabelUnits + ")";
                else
                    _yLabel =_yLabelUnits ?? "";
            }
        }
        #endregion YLabel

        #region _valueAtLocation
        /// <summary>
        /// Readout text written by OnMouseMove as Y value and units, a slash, then X value and
        /// units; CartesianDraw appends a zoom marker when zoomed and shows the text while the
        /// cursor is in the plot.
        /// </summary>
        string _valueAtLocation = "/";
        #endregion _valueAtLocation

        #region XTick
        public static readonly DependencyProperty XTickProperty = DependencyProperty.Register("XTick", typeof(float), typeof(ChartView), null);

        /// <summary>
        /// The current ticks drive the grid; the NoZoom copies keep the full-range spacing so
        /// OnMouseUp can scale the current tick to a zoom window and ResetZoomMenuItemClick can
        /// restore it.
        /// </summary>
        float _xTick = 10;
        float _yTick = 10;
        float _xNoZoomTick = 10;
        float _yNoZoomTick = 10;
        public float XTick
        {
            get => _xTick;
            set
            {
                // Setting the tick replaces both copies, so a value set while zoomed becomes the
                // new full-range spacing.
                _xTick = _xNoZoomTick = value;
            }
        }
        #endregion XTick

        #region YTick
        public static readonly DependencyProperty YTickProperty = DependencyProperty.Register("YTick", typeof(float), typeof(ChartView), null);

        public float YTick
        {
            get => _yTick;

            set
            {
                _yTick = _yNoZoomTick = value;
            }
        }
        #endregion YTick

        #region YTickFormat
        /// <summary>
        /// Numeric format for Y grid labels; the default gives two decimals, so 12.5 shows as
        /// 12.50.
        /// </summary>
        string _yTickFormat = "0.00";
        public string YTickFormat
        {
            get => _yTickFormat;

            set => _yTickFormat = value;

        }
        #endregion YTickFormat

        #region XTickFormat
        /// <summary>
        /// Format for X grid labels; the width used to count how many X labels fit is measured with
        /// 0.0 whatever this setting is.
        /// </summary>
        string _xTickFormat = "0.0";
        public string XTickFormat
        {
            get => _xTickFormat;

            set => _xTickFormat = value;

        }
        #endregion XTickFormat

        #region XMin
        public static readonly DependencyProperty XMinProperty = DependencyProperty.Register("XMin", typeof(float), typeof(ChartView), null);

        /// <summary>
        /// Setting a limit also moves the matching zoom limit, which ends any zoom on that side;
        /// the Y and X max setters below work the same way.
        /// </summary>
        public float XMin
        {
            get => _xMin;

            set
            {
                _xMin = value;
                _xZoomMin = _xMin;
            }
        }
        #endregion XMin

        #region XMax
        public static readonly DependencyProperty XMaxProperty = DependencyProperty.Register("XMax", typeof(float), typeof(ChartView), null);

        float _xMax = 100.0f;
        public float XMax
        {
            get => _xMax;

            set
            {
                _xMax = value;
                _xZoomMax = _xMax;
            }
        }
        #endregion XMax

        #region YMin
        public static readonly DependencyProperty YMinProperty = DependencyProperty.Register("YMin", typeof(float), typeof(ChartView), null);

        public float YMin
        {
            get => _yMin;

            set
            {
                _yMin = value;
                _yZoomMin = _yMin;
            }
        }
        #endregion YMin

        #region YMax
        public static readonly DependencyProperty YMaxProperty = DependencyProperty.Register("YMax", typeof(float), typeof(ChartView), null);

        /// <summary>
        /// Upper limits default to 100 with matching zoom limits, while _xMin and _yMin start at 0
        /// as field defaults, so a new control shows 0 to 100 on both axes.
        /// </summary>
        float _yMax = 100.0f;
        float _xZoomMax = 100.0f;
        float _yZoomMax = 100.0f;
        public float YMax
        {
            get => _yMax;

            set
            {
                _yMax = value;
                _yZoomMax = _yMax;
            }
        }
        #endregion YMax

        #region _angleStep
        /// <summary>
        /// Spoke and angle-label spacing in degrees: 360 / 30 gives 12 spokes labelled 0 to 330.
        /// NinetyDegrees is subtracted from each angle so 0 points straight up and angles grow
        /// clockwise, since screen Y grows downward; 90 degrees becomes angle 0 and lands to the
        /// right of the center.
        /// </summary>
        readonly float _angleStep = 30;
        const double NinetyDegrees = Math.PI / 2;
        #endregion _angleStep

        #region _rTicks
        /// <summary>
        /// Number of concentric rings; the radius range is split into this many equal steps.
        /// </summary>
        readonly int _rTicks = 4;
        #endregion _rTicks

        #region Center (Xc, Yc, Dr)
        /// <summary>
        /// Polar center in client pixels and ring spacing in pixels, set near the start of each
        /// PolarDraw and read by DrawCircles and DrawChartPolarLine, so those depend on that setup
        /// running first.
        /// </summary>
        float _xc;
        float _yc;
        float _dr;
        #endregion Center (Xc, Yc, Dr)

        #region _xMin _yMin
        /// <summary>
        /// Full range, from Add or the limit setters, and the zoom window currently shown; the two
        /// match when not zoomed, and the grid, Point2D and PointToView all work from the zoom
        /// values.
        /// </summary>
        float _xMin;
        float _yMin;
        float _xZoomMin;
        float _yZoomMin;
        #endregion _xMin _yMin

        #region _yMaxline _xMinline _xMaxline _yMinline
        /// <summary>
        /// The four borders of the zoom window as lines, rebuilt in OnMouseUp after a zoom change;
        /// the two-point Point2D intersects segments with them when clipping.
        /// </summary>
        LineEquation _yMaxline;
        LineEquation _xMinline;
        LineEquation _xMaxline;
        LineEquation _yMinline;
        #endregion _yMaxline _xMinline _xMaxline _yMinline

        #region Offset
        /// <summary>
        /// Margins in pixels, derived from the font sizes.
        /// </summary>
        int _topOffset;
        int _bottomOffset;
        int _leftOffset;
        readonly int _rightOffset;
        #endregion Offset

        #region LegendLineHeight
        int _legendLineHeight;
        #endregion LegendLineHeight

        #region top bottom left right
        /// <summary>
        /// Plot placement: _top and _left are the corner, while _right and _bottom are passed as
        /// width and height to the Rectangle constructor. Example: a client 400 pixels wide with
        /// 40-pixel margins gives _right 320, so the plot spans x 40 to 360.
        /// </summary>
        int _top;
        int _bottom;
        int _left;
        int _right;
        #endregion top bottom left right

        #region _chartPlotArea
        /// <summary>
        /// Rebuilt at the start of each draw; Point2D, RNorm and PointToView read it, so every
        /// conversion uses the layout of the last paint.
        /// </summary>
        Rectangle _chartPlotArea;                   // The plot area (not labels or legend)
        #endregion _chartPlotArea

        const int _legendWidth = 100;                  // The width (in pixels) of the legend
        readonly int _tickMarkSize = 10;                 // Length of a tick mark in pixels

        /// <summary>
        /// The menu items are built once in the constructor; UpdateContextMenuStrip inserts and
        /// removes them from this strip each time it opens.
        /// </summary>
        readonly ContextMenuStrip _chartPopupMenu;
        readonly ToolStripMenuItem _resetZoom_toolStripMenuItem;
        readonly ToolStripMenuItem _switchPolorCartesian_toolStripMenuItem;
        readonly ToolStripMenuItem _copyImage_toolStripMenuItem;
        readonly ToolStripMenuItem _exportToExcel_toolStripMenuItem;
        readonly ToolStripMenuItem _properties_toolStripMenuItem;
        #endregion field & property

        #region public funcitons
        #region Clear
        /// <summary>
        /// Returns the ranges to their sentinels; the next Add sets the X range from its own data.
        /// The zoom limits are left as they were.
        /// </summary>
        public void Clear()
        {
            // Dropping the series removes them from the legend and the plot at the next paint;
            // this method does not invalidate the control.
            _data.Clear();

            _xMax = -10000;
            _xMin = 10000;
            _yMax = -10000;
            _yMin = 10000;
            // Both tick pairs go back to 10, and Add then lowers the X tick from the point gaps.
            _xTick = _xNoZoomTick = _yTick = _yNoZoomTick = 10;

        }
        #endregion Clear

        #region Add
        /// <summary>
        /// Merges a series into the chart, widens the full range and recomputes both ticks.
        /// </summary>
        public void Add(ChartInfo chartInfo)
        {
            // A series already in the list is ignored, so adding it twice neither duplicates its
            // legend line nor changes the ranges.
            if (_data.Contains(chartInfo))
                return;

            _data.Add(chartInfo);

            // The padding changes the caller's series: it ends with three points in the order x, x
            // - 1, x + 1, and its X bounds widen by one on each side.
            if ((chartInfo.Count == 1) && (_displayOnePoint == true))
            {
                //add the same point on the other side
                chartInfo.Add(new ChartInfo.ChartPoint(chartInfo[0].XY.X - 1, chartInfo[0].XY.Y));
                chartInfo.Add(new ChartInfo.ChartPoint(chartInfo[0].XY.X + 1, chartInfo[0].XY.Y));
            }

            // The first series sets the X range outright and later ones only widen it; the zoom
            // limits move with it, which resets any X zoom.
            if (_data.Count == 1 || _xMax < chartInfo.XMax)
                _xMax = _xZoomMax = chartInfo.XMax;
            if (_data.Count == 1 || _xMin > chartInfo.XMin)
                _xMin = _xZoomMin = chartInfo.XMin;
            // Y has no first-series case: it widens the current range, which is 0 to 100 on a new
            // control and the sentinels after Clear. Each new limit gets a fifth of its own
            // magnitude as margin, rounded outward. Example: series Y from 3 to 42 after Clear
            // gives floor(3 - 0.6) = 2 and ceil(42 + 8.4) = 51.
            if (_yMax < chartInfo.YMax)
                _yMax = _yZoomMax = (float)Math.Ceiling(chartInfo.YMax + Math.Abs(chartInfo.YMax) / 5);
            if (_yMin > chartInfo.YMin)
                _yMin = _yZoomMin = (float)Math.Floor(chartInfo.YMin - Math.Abs(chartInfo.YMin) / 5);
            // Ten Y grid steps over the full range; for 2 to 51 that is a tick of 4.9.
            _yTick = _yNoZoomTick = (_yMax - _yMin) / 10;

            //define x ticks
            if (chartInfo.Count > 1)
            {
                // The X tick shrinks to the floor of the smallest nonzero gap between consecutive
                // points, so it can only go down across several Add calls. Example: gaps of 2.5
                // and 4 give a tick of 2. A gap below 1 is used as it is, since its floor would
                // be 0.
                for (int i = 0; i < chartInfo.Count - 1; i++)
                {
                    float t = Math.Abs(chartInfo[i].XY.X - chartInfo[i + 1].XY.X);
                    if ((t > 0) && (t < _xTick))
                    {
                        _xTick = _xNoZoomTick = (t >= 1) ? (float)Math.Floor(t) : t;

                    }
                }
            }
            else
            {
                // Reached for a series with no points, since a single point was padded to three
                // above; the X tick falls back to 1.
                _xTick = _xNoZoomTick = 1;

            }
        }
        #endregion Add

        #region Add (xmin, xmax, xtick)
        /// <summary>
        /// Like Add, but the caller fixes the X range and tick, which replace the current ones
        /// outright even when narrower; Y is widened and padded as in Add.
        /// </summary>
        public void Add(ChartInfo chartInfo, float xMin, float xMax, float xTick)
        {
            if (_data.Contains(chartInfo))
                return;

            _data.Add(chartInfo);

            if ((chartInfo.Count == 1) && (_displayOnePoint == true))
            {
                //add the same point on the other side
                chartInfo.Add(new ChartInfo.ChartPoint(chartInfo[0].XY.X - 1, chartInfo[0].XY.Y));
                chartInfo.Add(new ChartInfo.ChartPoint(chartInfo[0].XY.X + 1, chartInfo[0].XY.Y));
            }

            _xMax = _xZoomMax = xMax;
            _xMin = _xZoomMin = xMin;
            _xTick = _xNoZoomTick = xTick;

            //define y ticks and min/max
            if (_yMax < chartInfo.YMax)
                _yMax = _yZoomMax = (float)Math.Ceiling(chartInfo.YMax + Math.Abs(chartInfo.YMax) / 5);
            if (_yMin > chartInfo.YMin)
                _yMin = _yZoomMin = (float)Math.Floor(chartInfo.YMin - Math.Abs(chartInfo.YMin) / 5);
            // The Y tick is recomputed from the whole Y range, including limits widened by earlier
            // series.
            _yTick = _yNoZoomTick = (_yMax - _yMin) / 10;
        }
        #endregion Add

        #region Add (xmin, xmax, xtick, ymin, ymax, ytick)
        /// <summary>
        /// As in the other overloads a single point is padded first, but here every limit comes
        /// from the arguments, so the series bounds are not read.
        /// </summary>
        public void Add(ChartInfo chartInfo, float xMin, float xMax, float xTick, float yMin, float yMax, float yTick)
        {
            if (_data.Contains(chartInfo))
                return;

            _data.Add(chartInfo);
            if ((chartInfo.Count == 1) && (_displayOnePoint == true))
            {
                //add the same point on the other side
                chartInfo.Add(new ChartInfo.ChartPoint(chartInfo[0].XY.X - 1, chartInfo[0].XY.Y));
                chartInfo.Add(new ChartInfo.ChartPoint(chartInfo[0].XY.X + 1, chartInfo[0].XY.Y));
            }

            // This overload sets both ranges and both ticks directly, without padding. The zoom
            // window is reset to the new ranges.
            _xMax = _xZoomMax = xMax;
            _xMin = _xZoomMin = xMin;
            _xTick = _xNoZoomTick = xTick;
            _yMax = _yZoomMax = yMax;
            _yMin = _yZoomMin = yMin;
            _yTick = _yNoZoomTick = yTick;
        }
        #endregion Add
        #endregion public functions

        #region constructor
        /// <summary>
        /// Layout starts from the default fonts; the plot placement computed here uses the client
        /// size at construction and is recomputed by OnRersize.
        /// </summary>
        public ChartView()
        {
            InitializeComponent();
            // Double buffering draws off-screen first, so the full repaint that follows every
            // mouse move does not flicker.
            DoubleBuffered = true;

            _chartViewType = ChartViewType.Cartesian;
            _data = new List<ChartInfo>();
            _topOffset = (int)(4 * _captionFont.Size);
            _bottomOffset = (int)(6 * _axisFont.Size);
            _leftOffset = (int)(5 * _axisFont.Size);
            _rightOffset = _leftOffset;
            _legendLineHeight = (int)_legendFont.Size * 2;
            _top = _topOffset;
            _bottom = ClientRectangle.Height - (_topOffset + _bottomOffset);
            _left = _leftOffset;
            _right = ClientRectangle.Width - (_leftOffset + _rightOffset);

            // Painting, resizing and mouse input all come through these handlers; every mouse move
            // ends in Invalidate, so the chart repaints whenever the pointer moves over it.
            Paint += OnPaint;
            Resize += OnRersize;
            MouseMove += OnMouseMove;
            MouseDown += OnMouseDown;
            MouseUp += OnMouseUp;
            // The strip starts empty; its items are inserted when it opens.
            _chartPopupMenu = new ContextMenuStrip() { Name = "ChartPopupMenu" };
            //Chart's context menu
            ContextMenuStrip = _chartPopupMenu;
            _chartPopupMenu.Opening += ChartView_contextMenuStrip_Opening;


            // The item objects are kept in fields so UpdateContextMenuStrip can test membership
            // and insert or remove the same instance each time.
            _resetZoom_toolStripMenuItem = new ToolStripMenuItem("ResetZoom")
            {
                Text = "Reset Zoom",
                ToolTipText = "Reset Zoom"
            };
            _resetZoom_toolStripMenuItem.Click += ResetZoomMenuItemClick;

            _switchPolorCartesian_toolStripMenuItem = new ToolStripMenuItem("SwitchPolorCartesian")
            {
                Text = "Switch to Polor or Cartesian View",
                ToolTipText = "Switch to Polor or Cartesian View"
            };
            _switchPolorCartesian_toolStripMenuItem.Click += SwitchPolorCartesianViewMenuItemClick;

            _copyImage_toolStripMenuItem = new ToolStripMenuItem("CopyImage")
            {
                Text = "Copy Image",
                ToolTipText = "Copy Image"
            };
            _copyImage_toolStripMenuItem.Click += CopyImagewMenuItemClick;

            _exportToExcel_toolStripMenuItem = new ToolStripMenuItem("ExportToExcel")
            {
                Text = "Export To Excel",
                ToolTipText = ""
            };
            _exportToExcel_toolStripMenuItem.Click += ExportToExcelMenuItemClick;

            _properties_toolStripMenuItem = new ToolStripMenuItem("Properties")
            {
                Text = "Properties...",
                ToolTipText = ""
            };
            _properties_toolStripMenuItem.Click += PropertiesMenuItemClick;

        }

        /// <summary>
        /// On the first opening the strip has no items, and WinForms raises Opening with Cancel
        /// already set for an empty strip; clearing it lets the menu show the items just inserted.
        /// </summary>
        private void ChartView_contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            UpdateContextMenuStrip();
            e.Cancel = false;
        }

        #endregion constructor

        #region Destructor
        /// <summary>
        /// Calls Dispose with false, so the font and component cleanup in Dispose is skipped and
        /// only the base class runs.
        /// </summary>
        ~ChartView()
        {
            Dispose(false);
        }

        #region ChartViewDispose
        /// <summary>
        /// Disposes the caption and axis fonts held by the control; Dispose calls it during an
        /// explicit dispose.
        /// </summary>
        protected void ChartViewDispose()
        {
            //when this object is disposed, we have to free fonts

            _captionFont.Dispose();
            _axisFont.Dispose();

        }
        #endregion ChartViewDispose
        #endregion Destructor

        #region private functions
        #region Draw
        /// <summary>
        /// Picks the renderer on every paint from the current view type.
        /// </summary>
        void Draw(Graphics g)
        {
            if ((_chartViewType == ChartViewType.Cartesian) || (_chartViewType == ChartViewType.PolarCartesianCartesian))
                CartesianDraw(g);
            else
                PolarDraw(g);
        }
        #endregion Draw

        #region DrawLegend
        /// <summary>
        /// Draws the legend box at the right edge, h pixels from the top, and returns its rectangle
        /// so CartesianDraw can start the plot below it. With no series it draws nothing and
        /// returns an empty rectangle at the origin, whose bottom of 0 leaves the plot top at
        /// max(_top, 10).
        /// </summary>
        Rectangle DrawLegend(Graphics g, int h)
        {
            Rectangle legendRect = new Rectangle(0,0,0,0);
            if ((_data != null) && (_data.Count > 0))
            {
                // Box height is one legend line per series; the width starts at 10 and grows to
                // the widest name.
                int lh = _legendLineHeight * _data.Count;
                int lw = 10;

                for (int i = 0; i < _data.Count; i++)
                {
                    var item = _data[i];
                    var stringSize = g.MeasureString(item.Name, _legendFont);
                    if (lw < stringSize.Width)
                        lw = (int)stringSize.Width;
                }
                int sl = 30;
                // Adds room for a 30-pixel swatch plus 10 pixels of padding. Example: a widest
                // name of 60 pixels gives a box 100 wide, placed 110 pixels left of the client's
                // right edge.
                lw += sl + 10;

                SolidBrush blackBrush = new SolidBrush(_chartFillColor);
                //Fill the legend.
                legendRect = new Rectangle(ClientRectangle.Right - lw - 10, ClientRectangle.Top + h, lw, lh);
                g.FillRectangle(blackBrush, legendRect);
                blackBrush.Dispose();

                // s indents the swatch by a twentieth of the box width, 5 for a 100-pixel box; y
                // lands half a line into the box, since lh / count is one line height and half a
                // line is taken off.
                int s = lw / 20;
                int y = lh / _data.Count - _legendLineHeight / 2;
                using (Pen pen = new Pen(Color.Black, _chartLineWidth))
                {
                    for (int i = 0; i < _data.Count; i++)
                    {

                        var item = _data[i];

                        // Entries are placed by each series' LegendPosition, not by its index in
                        // the list.
                        Point p3 = new Point(legendRect.X + s, legendRect.Y + y + _legendLineHeight * item.LegendPosition);
                        Point p4 = new Point(legendRect.X + sl, legendRect.Y + y + _legendLineHeight * item.LegendPosition);

                        pen.Color = item.Color;
                        pen.StartCap = LineCap.NoAnchor;
                        pen.EndCap = LineCap.NoAnchor;
                        g.DrawLine(pen, p3, p4);

                        // A second stroke over the first half of the swatch ends in a diamond cap
                        // at the midpoint of s and sl, marking the swatch's middle.
                        p3 = new Point(legendRect.X + s, legendRect.Y + y + _legendLineHeight * item.LegendPosition);
                        p4 = new Point(legendRect.X + s / 2 + sl / 2, legendRect.Y + y + _legendLineHeight * item.LegendPosition);
                        pen.Color = item.Color;
                        pen.StartCap = LineCap.NoAnchor;
                        pen.EndCap = LineCap.DiamondAnchor;
                        g.DrawLine(pen, p3, p4);

                        // The name starts just after the swatch, with its top edge at y / 2 in the
                        // row, above the swatch line at y.
                        g.DrawString(item.Name, _legendFont, Brushes.Yellow,
                            (float)(legendRect.X + sl + s), (float)(legendRect.Y + y / 2 + _legendLineHeight * item.LegendPosition));
                    }
                }
                return legendRect;
            }
            return legendRect;
        }
        #endregion DrawLegend

        #region PolarDraw
        /// <summary>
        /// Draws the polar view: each point's X is an angle in degrees and its Y a radius, with
        /// _yMin at the center and _yMax on the outer ring. Only the full Y range is used here; the
        /// zoom window plays no part.
        /// </summary>
        void PolarDraw(Graphics g)
        {
            if (g != null)
            {
                LinearGradientBrush fillBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, Height), _backgroundFromColor, _backgroundToColor);
                g.FillRectangle(fillBrush, 0, 0, Width, Height);

                //Draw the plot area
                _chartPlotArea = new Rectangle(_left, _top, _right, _bottom);

                // Center of the plot rectangle, which in this view is not moved down for the
                // legend.
                _xc = _chartPlotArea.X + _chartPlotArea.Width / 2;  //in client coordinate
                _yc = _chartPlotArea.Y + _chartPlotArea.Height / 2;  //in client coordinate
                // RNorm is linear, so this is a quarter of the range times the pixels per unit,
                // which works out to min(width, height) / 8. Example: a 320 by 240 plot gives
                // rings 30 pixels apart.
                _dr = RNorm(_yMax / _rTicks) - RNorm(_yMin / _rTicks);

                SolidBrush br = new SolidBrush(_chartFillColor);
                // The disk radius is _rTicks rings of _dr, equal to RNorm(_yMax); for the 320 by
                // 240 plot that is 120 pixels.
                RectangleF rr = new RectangleF(_xc - _rTicks * _dr, _yc - _rTicks * _dr, 2 * _rTicks * _dr, 2 * _rTicks * _dr);

                g.FillEllipse(br, rr);
                br.Dispose();

                //Draw the caption
                var stringSize = g.MeasureString(_caption, _captionFont);
                g.DrawString(_caption, _captionFont, Brushes.Yellow, new Point((int)(Width / 2 - stringSize.Width / 2), 7));
                // The legend starts at the caption's bottom edge, since the caption was drawn at y
                // 7.
                stringSize.Height += 7;
                //Draw the legend
                DrawLegend(g, (int)stringSize.Height);

                //Draw the x axis label
                stringSize = g.MeasureString(_xLabel, _axisFont);
                g.DrawString(_xLabel, _axisFont, Brushes.Yellow, new Point(_left + _chartPlotArea.Width / 2, (int)(Height - 1.5 * stringSize.Height)));

                //Draw y level label
                stringSize = g.MeasureString(_yLabel, _axisFont);
                StringFormat format = new StringFormat() { FormatFlags = StringFormatFlags.DirectionVertical };
                // The Y label is written vertically, in a rectangle half its width from the left
                // edge, starting at the plot's vertical middle.
                g.DrawString(_yLabel, _axisFont, Brushes.Yellow, new RectangleF((int)(0.5 * stringSize.Width), _top + _chartPlotArea.Height / 2, stringSize.Height, stringSize.Width), format);
                //Draw circle
                DrawCircles(g);

                Pen tickPen = new Pen(_chartLineColor, 0.1f) { DashStyle = DashStyle.Dot };
                // Dotted spokes from the center to the outer ring, one every _angleStep degrees
                // starting straight up.
                for (int i = 0; i < 360 / _angleStep; i++)
                {
                    float x = RNorm(_yMax) * (float)Math.Cos(i * _angleStep * Math.PI / 180 - NinetyDegrees) + _xc;
                    float y = RNorm(_yMax) * (float)Math.Sin(i * _angleStep * Math.PI / 180 - NinetyDegrees) + _yc;

                    g.DrawLine(tickPen, _xc, _yc, x, y);
                }
                tickPen.Dispose();

                format = new StringFormat() { Alignment = StringAlignment.Far };
                // Ring values yMin + i * range / 4 for i from 0 to 4, right-aligned so each ends
                // at the center's X and placed 5 pixels below the ring top; for 0 to 100 they read
                // 0, 25, 50, 75 and 100.
                for (int i = 0; i <= _rTicks; i++)
                {
                    float yScale = _yMin + i * (_yMax - _yMin) / _rTicks;
                    g.DrawString(yScale.ToString(), _axisFont, Brushes.Yellow, new PointF(_xc, _yc - i * _dr + 5), format);
                }

                // The width of an A sets the gap between the outer ring and the angle labels.
                var tickMarkSize = g.MeasureString("A", _axisFont);

                for (int i = 0; i < 360 / _angleStep; i++)
                {
                    float angle = i * _angleStep;
                    format.Alignment = StringAlignment.Center;
                    // Labels sit along the spoke direction, 1.1 A-widths beyond the outer ring,
                    // centered horizontally and raised by half a text height.
                    float x = (RNorm(_yMax) + 1.1f * tickMarkSize.Width) * (float)Math.Cos(i * _angleStep * Math.PI / 180 - NinetyDegrees) + _xc;
                    float y = (RNorm(_yMax) + 1.1f * tickMarkSize.Width) * (float)Math.Sin(i * _angleStep * Math.PI / 180 - NinetyDegrees) + _yc;

                    g.DrawString(angle.ToString(), _axisFont, Brushes.Yellow, new PointF(x, y - tickMarkSize.Height / 2), format);
                }

                if (_data != null)
                {
                    //Draw the data
                    for (int j = 0; j < _data.Count; j++)
                    {
                        ChartInfo dataSet = _data[j];

                        Pen chartLinePen = new Pen(dataSet.Color, _chartLineWidth);

                        // Consecutive points are joined by straight lines between their converted
                        // positions, not arcs, with no range check or NaN test in this view.
                        for (int i = 0; i < dataSet.Count - 1; i++)
                        {
                            var p1 = dataSet[i].XY;
                            var p2 = dataSet[i + 1].XY;

                            chartLinePen.StartCap = dataSet[i].StartCap;
                            chartLinePen.EndCap = dataSet[i + 1].EndCap;
                            DrawChartPolarLine(g, p1, p2, chartLinePen);
                        }
                        chartLinePen.Dispose();
                    }
                }
            }
        }
        #endregion PolarDraw

        #region CartesianDraw
        /// <summary>
        /// Draws the Cartesian view in a fixed order: background, caption, legend, plot fill, axis
        /// labels, border, grid with labels and ticks, series, cursor, readout and zoom box, so
        /// later items paint over earlier ones. Everything inside the plot goes through Point2D and
        /// the zoom window.
        /// </summary>
        void CartesianDraw(Graphics g)
        {
            if (g != null)
            {
                LinearGradientBrush fillBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, Height), _backgroundFromColor, _backgroundToColor);
                g.FillRectangle(fillBrush, 0, 0, Width, Height);

                var stringSize = g.MeasureString(_caption, _captionFont);
                g.DrawString(_caption, _captionFont, Brushes.Yellow, new Point((int)(Width / 2 - stringSize.Width / 2), 7));
                // The legend starts at the caption's bottom edge, since the caption sits at y 7;
                // the plot then starts at max(_top, legend bottom + 10).
                stringSize.Height += 7;
                //Draw the legend
                var legendRect = DrawLegend(g, (int)stringSize.Height);

                //Draw the plot area
                _chartPlotArea = new Rectangle(_left, Math.Max(_top, legendRect.Bottom + 10), _right, _bottom - 10);
                SolidBrush blackBrush;
                blackBrush = new SolidBrush(_chartFillColor);
                g.FillRectangle(blackBrush, _chartPlotArea);
                blackBrush.Dispose();

                //Draw the x axis label
                stringSize = g.MeasureString(_xLabel, _axisFont);
                g.DrawString(_xLabel, _axisFont, Brushes.Yellow, new Point(_left + _chartPlotArea.Width / 2 - (int)(stringSize.Width / 2), (int)(Height - 1.5 * stringSize.Height)));

                //Draw y axis label
                stringSize = g.MeasureString(_yLabel, _axisFont);
                StringFormat format = new StringFormat() { FormatFlags = StringFormatFlags.DirectionVertical };
                g.DrawString(_yLabel, _axisFont, Brushes.Yellow, new RectangleF((int)(0.5 * stringSize.Width), _top + _chartPlotArea.Height / 2, stringSize.Height, stringSize.Width), format);

                Pen axisPen = new Pen(_chartLineColor, _chartLineWidth);
                g.DrawRectangle(axisPen, _chartPlotArea);
                axisPen.Dispose();

                //Draw the grid lines and labels

                //1. Convert min and max values to screen coordinates...
                PointF ptTopLeft = Point2D(new PointF(_xZoomMin, _yZoomMin));
                // These map the lower-left and upper-right corners of the zoom window to pixels;
                // only their X difference, the plot width in pixels, is used below.
                PointF ptBottRight = Point2D(new PointF(_xZoomMax, _yZoomMax));

                g.PageUnit = GraphicsUnit.Pixel;
                //...and then calculate how many we can display
                stringSize = g.MeasureString(_xTick.ToString("0.0"), _axisFont);
                // Counts how many labels as wide as the formatted tick fit across the plot. When
                // none fit, the grid and all series are skipped.
                int numberXLabels = (int)((ptBottRight.X - ptTopLeft.X) / stringSize.Width);
                if (numberXLabels > 0)
                {

                    //Draw the x grid lines
                    PointF p1 = new PointF();
                    PointF p2 = new PointF();

                    // Whole Y steps in the window, truncated; the loop runs up to it inclusive, so
                    // 0 to 100 with a tick of 10 gives 11 lines at 0, 10 and so on up to 100.
                    int yTicks = (int)((_yZoomMax - _yZoomMin) / _yTick);// Not +=1

                    for (int i = 0; i <= yTicks; i++)
                    {
                        p1.X = _xZoomMin;
                        p1.Y = _yZoomMin + i * _yTick;
                        p2.X = _xZoomMax;
                        p2.Y = _yZoomMin + i * _yTick;
                        DrawGridLine(g, p1, p2);
                        DrawGridYLabel(g, (_yZoomMin + i * _yTick).ToString(_yTickFormat), p1);
                        //Draw ticks
                        for (int j = 0; j < 5; j++)
                        {
                            // Five minor ticks per step, a fifth of a tick apart; the one on the
                            // grid line, j = 0, is drawn 3 pixels wide and the rest 1.
                            p1.X = _xZoomMin;
                            p1.Y = _yZoomMin + i * _yTick + j * _yTick / 5;
                            DrawGridYTickLine(g, p1, j == 0);
                        }

                    }
                    int xTicks = (int)((_xZoomMax - _xZoomMin) / _xTick);// Not +=1
                    int xTicksSkip = 1;
                    // With more ticks than labels that fit, the label step prefers a divisor of
                    // the tick count so the last tick is labelled. Example: 20 ticks and room for
                    // 6 give diff1 = floor(3.33) + 1 = 4 and diff2 = 5; 20 % 4 == 0, so ticks 0,
                    // 4, 8, 12, 16 and 20 are labelled. If none of the four candidates divides,
                    // the larger of diff1 and diff2 is used.
                    if (numberXLabels < xTicks && numberXLabels > 0)
                    {
                        int diff1 = (int)Math.Floor((float)xTicks / (float)numberXLabels) + 1;
                        int diff2 = (int)Math.Ceiling((float)xTicks / (float)numberXLabels) + 1;
                        if ((xTicks % diff1) == 0)
                            xTicksSkip = diff1;
                        else if ((xTicks % diff2) == 0)
                            xTicksSkip = diff2;
                        else if ((xTicks % (diff1 + 1)) == 0)
                            xTicksSkip = diff1 + 1;
                        else if ((xTicks % (diff2 + 1)) == 0)
                            xTicksSkip = diff2 + 1;
                        else
                            xTicksSkip = Math.Max(diff1, diff2);

                    }

                    for (int i = 0; i <= xTicks; i++)
                    {
                        // Only every xTicksSkip-th tick gets a grid line and a label; every tick
                        // still gets a mark, thick where it is labelled.
                        if ((i % xTicksSkip) == 0)
                        {
                            p1.X = _xZoomMin + i * _xTick;
                            p1.Y = _yZoomMin;
                            p2.X = _xZoomMin + i * _xTick;
                            p2.Y = _yZoomMax;
                            DrawGridLine(g, p1, p2);
                            DrawGridXLabel(g, (_xZoomMin + i * _xTick).ToString(_xTickFormat), p1);
                        }
                        p1.X = _xZoomMin + i * _xTick;
                        p1.Y = _yZoomMin;
                        DrawGridXTickLine(g, p1, ((i % xTicksSkip) == 0) ? true : false);
                    }

                    if (_data != null)
                    {
                        //Draw the data
                        for (int j = 0; j < _data.Count; j++)
                        {
                            ChartInfo dataSet = _data[j];

                            Pen chartLinePen = new Pen(dataSet.Color, _chartLineWidth);

                            for (int i = 0; i < dataSet.Count - 1; i++)
                            {
                                var pt1 = dataSet[i].XY;
                                var pt2 = dataSet[i + 1].XY;

                                chartLinePen.StartCap = dataSet[i].StartCap;
                                chartLinePen.EndCap = dataSet[i + 1].EndCap;

                                // A segment that touches a point with a NaN coordinate is left
                                // out, so NaN values break the series line into separate pieces.
                                if (!(float.IsNaN(pt1.X) || float.IsNaN(pt1.Y) || float.IsNaN(pt2.X) || float.IsNaN(pt2.Y)))
                                {
                                    DrawChartLine(g, pt1, pt2, chartLinePen);
                                }
                            }
                            chartLinePen.Dispose();
                        }
                    }

                }

                // The cursor lines use _cursorPosition, which OnMouseMove keeps in data
                // coordinates.
                if (_drawCursorLines == true)
                {
                    DrawCursorXLine(g);
                    DrawCursorYLine(g);
                }

                // The zoom marker is appended while any of the four zoom limits differs from the
                // full range.
                if ((_xZoomMin != _xMin) || (_xZoomMax != _xMax) || (_yZoomMin != _yMin) || (_yZoomMax != _yMax))
                {
                    _valueAtLocation = _valueAtLocation + " (zoom)";
                }

                //Write mouse move message
                if (_drawCursorLines == true)
                {
                    stringSize = g.MeasureString(_valueAtLocation, _captionFont);
                    //Write it across the top.
                    g.DrawString(_valueAtLocation, _captionFont, Brushes.Yellow, new Point(_chartPlotArea.Width / 2 - _chartPlotArea.Width / 2, 20));
                }

                // The press point and the current cursor are both in data coordinates and are
                // mapped back to pixels; taking the min corner and absolute sizes gives the same
                // box for any drag direction.
                if (_drawZoomBox == true)
                {
                    PointF p1 = Point2D(_mouseDownPosition);
                    PointF p2 = Point2D(_cursorPosition);
                    Rectangle zoomRect = new Rectangle((int)Math.Min(p1.X, p2.X),
                                                       (int)Math.Min(p1.Y, p2.Y),
                                                       (int)Math.Abs(p1.X - p2.X),
                                                       (int)Math.Abs(p1.Y - p2.Y));

                    SolidBrush element_fill_brush;
                    element_fill_brush = new SolidBrush(_zoomBoxFillColor);
                    g.FillRectangle(element_fill_brush, zoomRect);
                    element_fill_brush.Dispose();
                }
            }
        }
        #endregion CartesianDraw

        #region RNorm
        /// <summary>
        /// Maps a value to a radius in pixels: _yMin goes to 0 and _yMax to half the shorter plot
        /// side. Example: a range of 0 to 100 on a 320 by 240 plot maps 50 to 60 pixels. It reads
        /// _chartPlotArea, so it follows the last layout.
        /// </summary>
        float RNorm(float r)
        {
            return (r - _yMin) * Math.Min(_chartPlotArea.Width, _chartPlotArea.Height) / 2 / (_yMax - _yMin);
        }
        #endregion RNorm

        #region DrawChartPolarLine
        /// <summary>
        /// Converts both points from angle (X, degrees) and radius (Y) to client pixels around the
        /// center, with the same zero-at-top rotation as the spokes; p1 and p2 are PointF copies,
        /// so overwriting them leaves the series untouched.
        /// </summary>
        void DrawChartPolarLine(Graphics g, PointF p1, PointF p2, Pen chartLinePen)
        {
            float r = p1.Y;
            float angle = p1.X;

            float x1 = RNorm(r) * (float)Math.Cos(angle * Math.PI / 180 - NinetyDegrees) + _xc;
            float y1 = RNorm(r) * (float)Math.Sin(angle * Math.PI / 180 - NinetyDegrees) + _yc;

            p1.X = x1;
            p1.Y = y1;

            r = p2.Y;
            angle = p2.X;

            float x2 = RNorm(r) * (float)Math.Cos(angle * Math.PI / 180 - NinetyDegrees) + _xc;
            float y2 = RNorm(r) * (float)Math.Sin(angle * Math.PI / 180 - NinetyDegrees) + _yc;

            p2.X = x2;
            p2.Y = y2;

            g.DrawLine(chartLinePen, p1, p2);
        }
        #endregion DrawChartPolarLine

        #region DrawCircles
        /// <summary>
        /// Dotted rings at one to four times _dr; the outermost matches the edge of the filled
        /// disk.
        /// </summary>
        void DrawCircles(Graphics g)
        {
            Pen tickPen = new Pen(_chartLineColor, 0.1f) { DashStyle = DashStyle.Dot };
            for (int i = 0; i < _rTicks; i++)
            {
                RectangleF rr = new RectangleF(
                    _xc - (i + 1) * _dr,
                    _yc - (i + 1) * _dr,
                    2 * (i + 1) * _dr,
                    2 * (i + 1) * _dr);

                g.DrawEllipse(tickPen, rr);
            }
            tickPen.Dispose();
        }
        #endregion DrawCircles

        #region Point2D

        #region 2Points version
        /// <summary>
        /// Clips a data-space segment to the zoom window and converts it to pixels in place. When
        /// both points lie beyond the same border, both become NaN and the result is false.
        /// Otherwise, when two border crossings are found, an endpoint out of range is replaced by
        /// a crossing, ordered by X. A point still more than 0.01 outside afterwards is set to NaN
        /// instead of converted, and the result is true.
        /// </summary>
        bool Point2D(ref PointF ptF1, ref PointF ptF2)
        {
            //Determine if the coordinates are within the plot range and return if not
            if((ptF1.X < _xZoomMin) && (ptF2.X < _xZoomMin) || (ptF1.X > _xZoomMax) && (ptF2.X > _xZoomMax) || 
               (ptF1.Y < _yZoomMin) && (ptF2.Y < _yZoomMin) || (ptF1.Y > _yZoomMax) && (ptF2.Y > _yZoomMax))        
            {
				ptF1.X = float.NaN;
				ptF1.Y = float.NaN;
				ptF2.X = float.NaN;
				ptF2.Y = float.NaN;
				return false;
			}
			else if ( ( ptF1.X < _xZoomMin ) || ( ptF1.Y > _yZoomMax ) || ( ptF1.Y < _yZoomMin ) || ( ptF1.Y > _yZoomMax )
				   || ( ptF2.X < _xZoomMin ) || ( ptF2.X > _xZoomMax ) || ( ptF2.Y < _yZoomMin ) || ( ptF2.Y > _yZoomMax ) ) {
				//Find all of the intersection points between the line formed with the supplied
				//points and all of the full view lines.
				PointF tempPoint = new PointF();
				// The segment's own line; each border test below keeps a crossing only when it
				// falls inside the window's range on the other axis.
				LineEquation thisLine = new LineEquation( ptF1, ptF2 );

				//1. Are both points out of range on the same side?
				if( ( ptF1.X < _xZoomMin ) && ( ptF2.X < _xZoomMin ) || ( ptF1.X > _xZoomMax ) && ( ptF2.X > _xZoomMax ) ||
					( ptF1.Y < _yZoomMin ) && ( ptF2.Y < _yZoomMin ) || ( ptF1.Y > _yZoomMax ) && ( ptF2.Y > _yZoomMax ) ) {
				} else {
					//An intersection needs to happen
					PointF? intersectA = null;
					PointF? intersectB = null;

					//Potence intersect with xMin
					if( thisLine.GetIntersectionWithLine( thisLine, _xMinline, ref tempPoint ) == true ) {
						//Ok so there is an intersection, now test to see if the Y value is in range
						if( ( tempPoint.Y >= _yZoomMin ) && ( tempPoint.Y <= _yZoomMax ) ) {
							intersectA = new PointF() {
								X = tempPoint.X,
								Y = tempPoint.Y
							};
						}
					}
					//Potence intersect with xMax
					if( thisLine.GetIntersectionWithLine( thisLine, _xMaxline, ref tempPoint ) == true ) {
						//Ok so there is an intersection, now test to see if the Y value is in range
						if( ( tempPoint.Y >= _yZoomMin ) && ( tempPoint.Y <= _yZoomMax ) ) {
							//If the interect slot is open then fill it up, else fill up the other
							if( intersectA == null ) {
								intersectA = new PointF() {
									X = tempPoint.X,
									Y = tempPoint.Y
								};
							} else {
								intersectB = new PointF() {
									X = tempPoint.X,
									Y = tempPoint.Y
								};
							}
						}
					}
					//Potence intersect with yMin
					if( thisLine.GetIntersectionWithLine( thisLine, _yMinline, ref tempPoint ) == true ) {
						//Ok so there is an intersection, now test to see if the X value is in range
						if( ( tempPoint.X >= _xZoomMin ) && ( tempPoint.X <= _xZoomMax ) ) {
							//If the interect slot is open then fill it up, else fill up the other
							if( intersectA == null ) {
								intersectB = new PointF() {
									X = tempPoint.X,
									Y = tempPoint.Y
								};
							} else {
								intersectB = new PointF() {
									X = tempPoint.X,
									Y = tempPoint.Y
								};
							}
						}
					}
					//Potence intersect with yMax
					if( thisLine.GetIntersectionWithLine( thisLine, _yMaxline, ref tempPoint ) == true ) {
						//Ok so there is an intersection, now test to see if the X value is in range
						if( ( tempPoint.X >= _xZoomMin ) && ( tempPoint.X <= _xZoomMax ) ) {
							//If the interect slot is open then fill it up, else fill up the other
							if( intersectA == null ) {
								intersectA = new PointF() {
									X = tempPoint.X,
									Y = tempPoint.Y
								};
							} else {
								intersectB = new PointF() {
									X = tempPoint.X,
									Y = tempPoint.Y
								};
							}
						}
					}

					//Now to reorder the two points if we have found the correct number of intersections
					if( ( intersectA != null ) && ( intersectB != null ) ) {
						// Sorting by X pairs the left crossing with ptF1 and the right one with
						// ptF2.
						if( ( intersectB?.X ) < ( intersectA?.X ) ) {
							var temp = intersectB;
							intersectB = intersectA;
							intersectA = temp;
						}

						//Finally to replace the inbround points with the intersected ones
						if( ( ptF1.X < _xZoomMin ) || ( ptF1.X > _xZoomMax ) || ( ptF1.Y < _yZoomMin ) || ( ptF1.Y > _yZoomMax ) ) {
							ptF1 = ( PointF )intersectA;
						}
						if( ( ptF2.X < _xZoomMin ) || ( ptF2.X > _xZoomMax ) || ( ptF2.Y < _yZoomMin ) || ( ptF2.Y > _yZoomMax ) ) {
							ptF2 = ( PointF )intersectB;
						}
					}
				}
			}

            //Reset the points
            if ((ptF1.X < _xZoomMin - 0.01f) | (ptF1.X > _xZoomMax + 0.01f) || (ptF1.Y < _yZoomMin - 0.01f) || (ptF1.Y > _yZoomMax + 0.01f))
            {
                ptF1.X = float.NaN;
                ptF1.Y = float.NaN;
            }
            else if ((ptF2.X < _xZoomMin - 0.01f) | (ptF2.X > _xZoomMax + 0.01f) || (ptF2.Y < _yZoomMin - 0.01f) || (ptF2.Y > _yZoomMax + 0.01f))
            {
                ptF2.X = float.NaN;
                ptF2.Y = float.NaN;
            }
            else
            {

                // Linear map from the zoom window to the plot rectangle, with Y flipped because
                // pixel Y grows downward. Example: plot at x 40, width 320, bottom 300, height 240
                // and a window of 0 to 100 on both axes map (25, 50) to (120, 180). A zero-width
                // window divides by 1 instead of 0.
                ptF1.X = _chartPlotArea.X + (ptF1.X - _xZoomMin) * _chartPlotArea.Width / ((_xZoomMax == _xZoomMin) ? 1 : (_xZoomMax - _xZoomMin));
                ptF1.Y = _chartPlotArea.Bottom - (ptF1.Y - _yZoomMin) * _chartPlotArea.Height / ((_yZoomMax == _yZoomMin) ? 1 : (_yZoomMax - _yZoomMin));
                ptF2.X = _chartPlotArea.X + (ptF2.X - _xZoomMin) * _chartPlotArea.Width / ((_xZoomMax == _xZoomMin) ? 1 : (_xZoomMax - _xZoomMin));
                ptF2.Y = _chartPlotArea.Bottom - (ptF2.Y - _yZoomMin) * _chartPlotArea.Height / ((_yZoomMax == _yZoomMin) ? 1 : (_yZoomMax - _yZoomMin));
            }
            return true;
        }
        #endregion 2Points version

        #region 1Point version
        /// <summary>
        /// Same mapping for one point but without clipping: a point outside the window becomes NaN
        /// first, and NaN then carries through to both pixel coordinates.
        /// </summary>
        PointF Point2D(PointF ptF1)
        {
            PointF p1 = new PointF();
            //Determine if the coordinates is within the plot range and return if not
            if ((ptF1.X < _xZoomMin) | (ptF1.X > _xZoomMax) || (ptF1.Y < _yZoomMin) || (ptF1.Y > _yZoomMax))
            {
                ptF1.X = float.NaN;
                ptF1.Y = float.NaN;
            }

            p1.X = _chartPlotArea.X + (ptF1.X - _xZoomMin) * _chartPlotArea.Width / ((_xZoomMax == _xZoomMin) ? 1 : (_xZoomMax - _xZoomMin));
            p1.Y = _chartPlotArea.Bottom - (ptF1.Y - _yZoomMin) * _chartPlotArea.Height / ((_yZoomMax == _yZoomMin) ? 1 : (_yZoomMax - _yZoomMin));

            return p1;
        }
        #endregion 1Point version
        #endregion Point2D

        #region PointToView
        /// <summary>
        /// Inverse of Point2D: turns a client pixel into data coordinates in the zoom window, or
        /// into NaN with a false result when the pixel lies outside the plot rectangle. Example
        /// with the layout above, top 60 and bottom 300: pixel Y 180 gives 0 - (180 - 300) * 100 /
        /// 240 = 50.
        /// </summary>
        bool PointToView(ref PointF ptF)
        {
            if ((ptF.X < _chartPlotArea.Left) | (ptF.X > _chartPlotArea.Right) || (ptF.Y < _chartPlotArea.Top) || (ptF.Y > _chartPlotArea.Bottom))
            {
                ptF.X = float.NaN;
                ptF.Y = float.NaN;
            }
            else
            {
                ptF.X = _xZoomMin + (ptF.X - _chartPlotArea.Left) * (_xZoomMax - _xZoomMin) / (_chartPlotArea.Right - _chartPlotArea.Left);
                ptF.Y = _yZoomMin - (ptF.Y - _chartPlotArea.Bottom) * (_yZoomMax - _yZoomMin) / (_chartPlotArea.Bottom - _chartPlotArea.Top);
            }
            if (float.IsNaN(ptF.X) || float.IsNaN(ptF.Y))
            {
                return false;
            }
            return true;

        }
        #endregion PointToView

        #region DrawGridLine
        /// <summary>
        /// Maps both ends with the one-point Point2D and draws a dotted 0.1-wide line in the chart
        /// line colour.
        /// </summary>
        void DrawGridLine(Graphics g, PointF p1, PointF p2)
        {
            PointF pp1 = Point2D(p1);
            PointF pp2 = Point2D(p2);
            Pen gridPen = new Pen(_chartLineColor, 0.1f) { DashStyle = DashStyle.Dot };
            g.DrawLine(gridPen, pp1, pp2);
            gridPen.Dispose();
        }
        #endregion DrawGridLine

        #region DrawChartLine

        #region DrawChartLine2 (used)version
        /// <summary>
        /// Series segments go through the clipping Point2D, and a segment lying wholly beyond one
        /// border is not drawn.
        /// </summary>
        void DrawChartLine(Graphics g, PointF p1, PointF p2, Pen chartLinePen)
        {
            if (Point2D(ref p1, ref p2) == true)
                g.DrawLine(chartLinePen, p1, p2);
        }
        #endregion DrawChartLine2 (used)version
        #endregion DrawChartLine

        #region DrawGridXLabel
        /// <summary>
        /// Places the label under its axis point, a third of its height down and centered on the
        /// tick.
        /// </summary>
        void DrawGridXLabel(Graphics g, string label, PointF p)
        {
            PointF pp = Point2D(p);
            pp.Y += g.MeasureString(label, _axisFont).Height / 3;
            pp.X -= g.MeasureString(label, _axisFont).Width / 2;
            g.DrawString(label.ToString(), _axisFont, Brushes.Yellow, pp);
        }
        #endregion DrawGridXLabel

        #region DrawGridYLabel
        /// <summary>
        /// Centered vertically on the grid line and shifted left by 1.2 label widths, leaving a gap
        /// of a fifth of the label's width before the axis.
        /// </summary>
        void DrawGridYLabel(Graphics g, string label, PointF p)
        {
            PointF pp = Point2D(p);
            pp.Y -= g.MeasureString(label, _axisFont).Height / 2;
            pp.X -= g.MeasureString(label, _axisFont).Width * 1.2f;
            g.DrawString(label.ToString(), _axisFont, Brushes.Yellow, pp);

        }
        #endregion DrawGridYLabel

        #region DrawGridTickLine
        /// <summary>
        /// Major ticks are 3 pixels wide and minor ones 1.
        /// </summary>
        void DrawGridTickLine(Graphics g, PointF fromPoint, PointF toPoint, bool tick)
        {
            Pen pen = new Pen(_chartLineColor, tick ? 3 : 1);
            g.DrawLine(pen, fromPoint, toPoint);
            pen.Dispose();
        }
        #endregion DrawGridTickLine

        #region DrawGridXTickLine
        /// <summary>
        /// A vertical mark of _tickMarkSize pixels, half above and half below the axis point; 10 /
        /// 2 is the integer 5.
        /// </summary>
        void DrawGridXTickLine(Graphics g, PointF p, bool tick)
        {
            PointF fromPoint = Point2D(p);
            PointF toPoint = fromPoint;
            fromPoint.Y -= _tickMarkSize / 2;
            toPoint.Y += _tickMarkSize / 2;

            DrawGridTickLine(g, fromPoint, toPoint, tick);
        }
        #endregion DrawGridXTickLine

        #region DrawGridYTickLine
        /// <summary>
        /// The Y-axis counterpart: a horizontal mark centered on the plot's left border.
        /// </summary>
        void DrawGridYTickLine(Graphics g, PointF p, bool tick)
        {
            PointF fromPoint = Point2D(p);
            PointF toPoint = fromPoint;
            fromPoint.X -= _tickMarkSize / 2;
            toPoint.X += _tickMarkSize / 2;

            DrawGridTickLine(g, fromPoint, toPoint, tick);
        }
        #endregion DrawGridYTickLine

        #region DrawCursorLine
        void DrawCursorLine(Graphics g, PointF fromPoint, PointF toPoint)
        {
            if ((_setscaleMaxY == true) || (_setscaleMinY == true))
            {
                _chartCursorColor = Color.White;
                _chartCursorWidth = 1;
            }
            else
            {
                _chartCursorColor = Color.YellowGreen;
                _chartCursorWidth = 0.1f;
            }
            Pen pen;
            pen = new Pen(_chartCursorColor, _chartCursorWidth);
            g.DrawLine(pen, fromPoint, toPoint);

            pen.Dispose();
        }
        #endregion DrawCursorLine

        #region DrawCursorXLine
        /// <summary>
        /// The vertical line is hidden in edge-drag mode, leaving only the horizontal line on the Y
        /// limit being moved.
        /// </summary>
        void DrawCursorXLine(Graphics g)
        {

            if ((_setscaleMaxY == false) && (_setscaleMinY == false))
            {
                PointF fromPoint = Point2D(new PointF(_cursorPosition.X, _yZoomMin));
                PointF toPoint = Point2D(new PointF(_cursorPosition.X, _yZoomMax));
                DrawCursorLine(g, fromPoint, toPoint);
            }
        }
        #endregion DrawCursorXLine

        #region DrawCursorYLine
        /// <summary>
        /// Spans the whole zoom width at the cursor's Y value.
        /// </summary>
        void DrawCursorYLine(Graphics g)
        {
            PointF fromPoint = Point2D(new PointF(_xZoomMin, _cursorPosition.Y));
            PointF toPoint = Point2D(new PointF(_xZoomMax, _cursorPosition.Y));
            DrawCursorLine(g, fromPoint, toPoint);
        }
        #endregion DrawCursorYLine
        #endregion private functions

        #region menu functions
        #region UpdateContextMenuStrip
        /// <summary>
        /// Rebuilds the menu from the current state. Copy Image is inserted first and the others
        /// just before the last entry, so Copy Image stays last. Example: a zoomed PolarCartesian
        /// chart opening for the first time goes from Copy to Switch and Copy, then to Switch,
        /// Reset Zoom and Copy.
        /// </summary>
        void UpdateContextMenuStrip()
        {
            //Always allow copying the image
            if (!_chartPopupMenu.Items.Contains(_copyImage_toolStripMenuItem))
                _chartPopupMenu.Items.Insert(0, _copyImage_toolStripMenuItem);

            //Show Switch to Polor or Cartesian View only if it is available
            if ((_chartViewType == ChartViewType.PolarCartesianCartesian) || (_chartViewType == ChartViewType.PolarCartesianPolar))
            {
                if (!_chartPopupMenu.Items.Contains(_switchPolorCartesian_toolStripMenuItem))
                    _chartPopupMenu.Items.Insert(_chartPopupMenu.Items.Count - 1, _switchPolorCartesian_toolStripMenuItem);
            }
            else
                if (_chartPopupMenu.Items.Contains(_switchPolorCartesian_toolStripMenuItem))
                _chartPopupMenu.Items.Remove(_switchPolorCartesian_toolStripMenuItem);

            //Show Reset zoom only if zoomed
            if ((_xZoomMin != _xMin) || (_xZoomMax != _xMax) || (_yZoomMin != _yMin) || (_yZoomMax != _yMax))
            {
                if (!_chartPopupMenu.Items.Contains(_resetZoom_toolStripMenuItem))
                    _chartPopupMenu.Items.Insert(_chartPopupMenu.Items.Count - 1, _resetZoom_toolStripMenuItem);
            }
            else
                if (_chartPopupMenu.Items.Contains(_resetZoom_toolStripMenuItem))
                _chartPopupMenu.Items.Remove(_resetZoom_toolStripMenuItem);


            if (_chartPopupMenu.Items.Contains(_properties_toolStripMenuItem))
                _chartPopupMenu.Items.Remove(_properties_toolStripMenuItem);

        }
        #endregion UpdateContextMenuStrip
        #endregion menu functions

        #region control events
        #region OnPaint
        /// <summary>
        /// Draws with the Graphics of the paint event; everything else it needs comes from the
        /// control's fields.
        /// </summary>
        void OnPaint(object sender, PaintEventArgs e)
        {
            Draw(e.Graphics);
        }
        #endregion OnPaint

        #region OnPaint
        /// <summary>
        /// Recomputes the plot placement from the margins and client size and repaints; a control
        /// with zero width or height is skipped, so that size is never stored.
        /// </summary>
        void OnRersize(object sender, EventArgs e)
        {

            if ((Height > 0) && (Width > 0))
            {
                _top = _topOffset;
                _bottom = ClientRectangle.Height - (_topOffset + _bottomOffset);
                _left = _leftOffset;
                _right = ClientRectangle.Width - (_leftOffset + _rightOffset);

                Invalidate();
            }
        }
        #endregion OnPaint

        #region OnMouseMove
        /// <summary>
        /// Tracks the pointer in data coordinates. Inside the plot it turns on the cursor lines,
        /// rebuilds the readout (five spaces, then for example 50.00 V / 25.0 s) and refreshes the
        /// edge flags; outside it hides the cursor. Either way the control repaints.
        /// </summary>
        void OnMouseMove(object sender, MouseEventArgs e)
        {

            _cursorPosition = new PointF(e.Location.X, e.Location.Y);
            if (PointToView(ref _cursorPosition) == true)
            {
                _drawCursorLines = true;
                _valueAtLocation = "     " + _cursorPosition.Y.ToString("0.00") + " " + _yLabelUnits + " / " + _cursorPosition.X.ToString("0.0") + " " + _xLabelUnits;

                //See if cursor is at edge of chart to show mouse down zoom cursor
                if (_mouseDown == false)
                {
                    // The edge flags are frozen while the button is down, so the mode chosen at
                    // press time lasts the whole drag.
                    if (_cursorPosition.Y == _yZoomMax)
                        _setscaleMaxY = true;
                    else
                        _setscaleMaxY = false;
                    if (_cursorPosition.Y == _yZoomMin)
                        _setscaleMinY = true;
                    else
                        _setscaleMinY = false;
                }

                Invalidate();
            }
            else
            {
                _drawCursorLines = false;
                Invalidate();
            }

        }
        #endregion OnMouseMove

        #region OnMouseDown
        /// <summary>
        /// Only the left button starts a zoom or edge drag; the press point is stored in data
        /// coordinates, or NaN when it falls outside the plot.
        /// </summary>
        void OnMouseDown(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                _mouseDown = true;
                _mouseDownPosition = new PointF(e.Location.X, e.Location.Y);

                PointToView(ref _mouseDownPosition);
                if ((_setscaleMaxY == false) && (_setscaleMinY == false))
                    _drawZoomBox = true;
                else
                    _drawZoomBox = false;
            }
        }
        #endregion OnMouseDown

        #region OnMouseUp
        /// <summary>
        /// Applies the drag when the left button is released. A release outside the plot resets the
        /// zoom to the full range; a release inside applies the edge drag or the zoom box, then
        /// rebuilds the border lines and scales the ticks. The drag flags and the zoom box are
        /// cleared in both cases.
        /// </summary>
        void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _mouseDown = false;
                _mouseUpPosition = new PointF(e.Location.X, e.Location.Y);
                if (PointToView(ref _mouseUpPosition) == true)
                {
                    // When the cursor stood on the top or bottom edge at press time, the drag
                    // moves only that Y limit. Otherwise the press and release points, when both
                    // lie in the plot and differ, span a new zoom box.
                    if (_setscaleMaxY == true)
                        _yZoomMax = _mouseUpPosition.Y;
                    else if (_setscaleMinY == true)
                        _yZoomMin = _mouseUpPosition.Y;
                    else if (!float.IsNaN(_mouseDownPosition.X) && (_mouseDownPosition.X != _mouseUpPosition.X) && (_mouseDownPosition.Y != _mouseUpPosition.Y))
                    {
                        _xZoomMin = Math.Min(_mouseDownPosition.X, _mouseUpPosition.X);
                        _xZoomMax = Math.Max(_mouseDownPosition.X, _mouseUpPosition.X);
                        _yZoomMin = Math.Min(_mouseDownPosition.Y, _mouseUpPosition.Y);
                        _yZoomMax = Math.Max(_mouseDownPosition.Y, _mouseUpPosition.Y);
                    }

                    _yMaxline = new LineEquation(new PointF(_xZoomMin, _yZoomMax), new PointF(_xZoomMax, _yZoomMax));
                    _xMinline = new LineEquation(new PointF(_xZoomMin, _yZoomMin), new PointF(_xZoomMin, _yZoomMax));
                    _xMaxline = new LineEquation(new PointF(_xZoomMax, _yZoomMin), new PointF(_xZoomMax, _yZoomMax));
                    _yMinline = new LineEquation(new PointF(_xZoomMin, _yZoomMin), new PointF(_xZoomMax, _yZoomMin));

                    // Ticks scale with the window so the grid keeps the same number of steps.
                    // Example: a full X range of 0 to 100 with tick 10, zoomed to 20 to 45, gives
                    // 10 * 25 / 100 = 2.5.
                    _xTick = _xNoZoomTick * ((_xZoomMax - _xZoomMin) / (_xMax - _xMin));
                    _yTick = _yNoZoomTick * ((_yZoomMax - _yZoomMin) / (_yMax - _yMin));
                }
                else
                {
                    _mouseDownPosition = _mouseUpPosition;

                    _xZoomMin = _xMin;
                    _xZoomMax = _xMax;
                    _yZoomMin = _yMin;
                    _yZoomMax = _yMax;
                    _xTick = _xNoZoomTick;
                    _yTick = _yNoZoomTick;
                }
                _drawZoomBox = false;
                _setscaleMaxY = false;
                _setscaleMinY = false;
                Invalidate();
            }
        }
        #endregion OnMouseUp

        #region ResetZoomMenuItemClick
        /// <summary>
        /// Restores the zoom window and ticks to the full range and repaints;
        /// UpdateContextMenuStrip offers this item only while zoomed.
        /// </summary>
        void ResetZoomMenuItemClick(object sender, EventArgs e)
        {
            _xZoomMin = _xMin;
            _xZoomMax = _xMax;
            _yZoomMin = _yMin;
            _yZoomMax = _yMax;
            _xTick = _xNoZoomTick;
            _yTick = _yNoZoomTick;

            Invalidate();
        }
        #endregion ResetZoomMenuItemClick

        #region SwitchPolorCartesianViewMenuItemClick
        /// <summary>
        /// Toggles only between the two PolarCartesian modes; any other view type stays as it is
        /// and the control just repaints.
        /// </summary>
        void SwitchPolorCartesianViewMenuItemClick(object sender, EventArgs e)
        {
            if (_chartViewType == ChartViewType.PolarCartesianCartesian)
                _chartViewType = ChartViewType.PolarCartesianPolar;
            else if (_chartViewType == ChartViewType.PolarCartesianPolar)
                _chartViewType = ChartViewType.PolarCartesianCartesian;
            Invalidate();
        }
        #endregion SwitchPolorCartesianViewMenuItemClick

        #region CopyImagewMenuItemClick
        void CopyImagewMenuItemClick(object sender, EventArgs e)
        {
            // Passes the control itself to the shared clipboard helper.
            Shared.Utils.Utils.CopyImageToClipboard(this);
        }
        #endregion CopyImagewMenuItemClick

        #region ExportToExcelMenuItemClick
        void ExportToExcelMenuItemClick(object sender, EventArgs e)
        {
        }
        #endregion ExportToExcelMenuItemClick

        #region PropertiesMenuItemClick
        void PropertiesMenuItemClick(object sender, EventArgs e)
        {
            // Shows a new properties form as a modal dialog; nothing from this chart is handed to
            // it.
            Forms.ChartViewPropertiesForm form = new Forms.ChartViewPropertiesForm();
            form.ShowDialog();
        }
        #endregion PropertiesMenuItemClick
        #endregion control events

        #region Dispose
        /// <summary>
        /// The font and component cleanup runs only during an explicit dispose when a components
        /// container exists; the base class dispose always runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                ChartViewDispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Component Designer generated code

        private IContainer components = null;

        /// <summary>
        /// Designer setup: font-based autoscaling and a cross-hair cursor over the control.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // ChartView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Cursor = Cursors.Cross;
            Name = "ChartView";
            ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }

}

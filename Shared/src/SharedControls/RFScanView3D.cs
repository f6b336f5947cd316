/*
 * Shows a measured scan as a 3D surface in an OpenTK GLControl placed over a GDI+ backdrop. Init
 * creates the GL child control. Its Load handler builds the text renderer. After that, each paint,
 * mouse or wheel event calls GLRender, which draws either a flat grid of raised cells (Cartesian)
 * or a spherical pattern built from cut and angle arrays (Polar). SetMinMax chooses one value
 * scale that everything shares: Colorindex and Normalized turn values into palette colours and
 * heights, and the five legend levels come from the same bounds. OnRersize lays out a square GL
 * area and reallocates the GDI buffer, Draw paints the title and legend into it, and OnPaint
 * copies that buffer before rendering the GL frame.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;
using Shared;
using Shared.Utils;

namespace SharedControls
{
    /// <summary>
    /// 天线方向图
    /// </summary>
    public partial class RFScanView3D : UserControl
    {
        #region Construction
        /// <summary>
        /// 初始化RFScanView3D类的新实例
        /// </summary>
        public RFScanView3D()
        {
            InitializeComponent();
            // The panel colour set here is also the GL clear colour and the fill that Draw paints,
            // so the GDI and GL layers blend into one background.
            BackColor = RFColors.ScanResultPanel;

            _rFScanViewType = RFScanViewType.Cartesian;

            // The default grid of 24 rows by 16 columns matches the 384-cell array that
            // _dataCellInfo starts with.
            _rows = 24;
            _columns = 16;
            _labelsSpread = 3;

            _lineWidth = 0.2f;
            _zValue = -0.5f;

            _top = 15;
            _left = 15;

            _width = 100;
            _height = 100;
            // _oneRectangle is the pixel size of one grid step and sizes the label and legend
            // fonts; 100 / 24 gives 4 here, until the first OnRersize recomputes it from the real
            // client area.
            _oneRectangle = _height / _rows;

            _glControl = null;

            // The handlers are attached now, but the GL control only exists after Init, so until
            // then OnPaint only copies the GDI buffer.
            Paint += OnPaint;
            Resize += OnRersize;
            MouseDown += OnMouseDown;

            // The GDI back buffer covers the whole control and is reallocated on every resize; a
            // MaximumBuffer one pixel larger than the control lets requests of that size reuse the
            // context's own buffer.
            _context = BufferedGraphicsManager.Current;
            _context.MaximumBuffer = new Size(Width + 1, Height + 1);
            _gridBufferedGraphics = _context.Allocate(CreateGraphics(), new Rectangle(0, 0, Width, Height));
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~RFScanView3D()
        {
            // Errors thrown while disposing the GL control are swallowed so that the GDI buffer
            // and the text renderer below are still released.
            if (_glControl != null && !_glControl.IsDisposed)
            {
                try
                {
                    _glControl.Dispose();
                }
                catch
                {
                }
                _glControl = null;
            }

            _gridBufferedGraphics.Dispose();
            _textRenderer?.Dispose();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// 调用来初始化RFScanView3D类
        /// </summary>
        public void Init()
        {
            // Calling Init again removes and disposes the previous GL control before building a
            // new one, so its handlers and context go with it.
            if (_glControl != null && !_glControl.IsDisposed)
            {
                Controls.Remove(_glControl);
                _glControl.Dispose();
                _glControl = null;
            }

            // The new control's handlers do the work only after its Load event has created
            // _textRenderer, which GLRender uses on every frame; Load must therefore run before
            // the first render.
            _glControl = new GLControl();

            SuspendLayout();

            _glControl.Name = "ScanView3d";
            // The full control size is only a starting value; the next OnRersize moves the control
            // to the centred square at (_left, _top).
            _glControl.Size = new Size(Width, Height);
            _glControl.Location = new Point(0, 0);
            _glControl.SendToBack();

            // Load prepares GL state, Resize sets the viewport and projection, and the mouse
            // handlers rotate and zoom the camera and re-render straight away.
            _glControl.Load += GlControlOnLoad;
            _glControl.Resize += GlControlOnResize;
            _glControl.MouseDown += GlControlOnMouseDown;
            _glControl.MouseMove += GlControlOnMouseMove;
            _glControl.MouseUp += GlControlOnMouseUp;
            _glControl.MouseWheel += GlControlOnMouseWheel;

            Controls.Add(_glControl);

            ResumeLayout(false);
        }

        /// <summary>
        /// 获取数据视图图像
        /// </summary>
        /// <returns>位图</returns>
        public Bitmap CopyImage()
        {
            // The picture is built in two layers: the control's GDI content drawn into a bitmap,
            // then the GL frame read from the framebuffer and drawn on top of it.
            Bitmap image = new Bitmap(Width, Height);
            DrawToBitmap(image, new Rectangle(0, 0, image.Width, image.Height));

            // Only the square GL area of _width by _height pixels is read back, starting at the
            // framebuffer origin.
            Bitmap d3d = new Bitmap(_width, _height);

            Rectangle r = new Rectangle(0, 0, _width, _height);

            // Bgr byte order into a 24bpp bitmap matches the blue-green-red order GDI+ keeps in
            // memory. GDI+ pads rows to four bytes, which equals OpenGL's default pack alignment,
            // so the rows line up.
            BitmapData bitmapData = d3d.LockBits(r, ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            // GL.Finish blocks until all queued drawing is done, so ReadPixels sees a finished
            // frame; like every GL call it acts on the context that is current at the time.
            GL.Finish();

            GL.ReadPixels(0, 0, r.Width, r.Height, PixelFormat.Bgr, PixelType.UnsignedByte, bitmapData.Scan0);
            d3d.UnlockBits(bitmapData);

            // OpenGL returns rows bottom-up; rotating 180 degrees and then flipping X amounts to a
            // vertical flip, which puts the first row back at the top.
            d3d.RotateFlip(RotateFlipType.Rotate180FlipX);

            Bitmap result = new Bitmap(Width, Height);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.DrawImage(image, 0, 0);
                // The GL picture is centred just as OnRersize centres the GL control: for a 600 by
                // 400 control with a 372-pixel square it lands at (114, 14).
                graphics.DrawImage(d3d, Width / 2 - _width / 2, Height / 2 - _height / 2);
            }

            return result;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// 数据单元
        /// </summary>
        private class DataCellInfo
        {
            /// <summary>
            /// Row and Column are the loop indices that produced the cell; in polar mode they are
            /// the cut index and the angle index.
            /// </summary>
            public int Row;
            public int Column;

            /// <summary>
            /// Center is the vertex that smooth rendering uses. A to D are the corners of a square
            /// tile around it (A top-left, B top-right, C bottom-right, D bottom-left), used by
            /// tile rendering and raised to the same Z as the centre.
            /// </summary>
            public Vector3 Center;

            public Vector3 A;
            public Vector3 B;
            public Vector3 C;
            public Vector3 D;

            /// <summary>
            /// ColorIndex indexes RFColors.ColorPalette. Value holds the data value in Cartesian
            /// mode but the computed Z offset in polar mode, and Cartesian rendering compares it
            /// with ScanValues.NO_VALUE.
            /// </summary>
            public int ColorIndex;
            public double Value;
        }

        /// <summary>
        /// 鼠标移动轴
        /// </summary>
        private enum MouseMoveXYZ
        {
            /// <summary>
            /// Chooses the axis a horizontal drag turns: xZy turns about Y and xYz turns about Z. A
            /// vertical drag always turns about X.
            /// </summary>
            xZy,
            xYz
        }

        //data
        private DataCellInfo[] _dataCellInfo = new DataCellInfo[384];

        private RFScanViewType _rFScanViewType;

        /// <summary>
        /// The extremes found by scanning Data1 and Data2. They set the scale in XyAuto mode, and
        /// in Auto mode when the view is polar.
        /// </summary>
        private double _dataMax;
        private double _dataMin;

        private GLControl _glControl;

        //Opengl
        private Vector2 _currentMousePos;
        /// <summary>
        /// The last two pointer positions during a left-button drag; their difference drives the
        /// rotation.
        /// </summary>
        private Vector2 _previousMousePos;
        private MouseMoveXYZ _mouseMoveXYZ;

        /// <summary>
        /// _zoom moves the camera along Z and is kept between -10 and -1 by the wheel handler;
        /// _gridLabelZoom scales the Cartesian labels and is kept between 0.8 and 1.5.
        /// </summary>
        private float _zoom = -3.0f;
        private float _gridLabelZoom = 1.0f;

        /// <summary>
        /// Rotation angles in degrees, applied about X, then Y, then Z after the zoom translation;
        /// ScanViewType and ResetPosition restore them to defaults.
        /// </summary>
        private double _rotateX = -60;
        private double _rotateZ = 70;

        /// <summary>
        /// _zValue is the Z of the base plane, and data heights are added to it, so Cartesian cells
        /// end up between -0.5 and 0.5.
        /// </summary>
        private readonly float _zValue;
        private readonly float _lineWidth;

        /// <summary>
        /// True only while the left button is held down on the GL control; mouse moves rotate the
        /// view only in that state.
        /// </summary>
        private bool _rotating;

        private double _rotateY;

        //Gdi
        private readonly BufferedGraphicsContext _context;
        /// <summary>
        /// Holds the background, the title and the legend drawn by Draw; OnPaint copies it to the
        /// screen on every paint.
        /// </summary>
        private BufferedGraphics _gridBufferedGraphics;

        //display
        private DisplayUnits.Units _legendUnits;

        /// <summary>
        /// Legend levels from the top (the scale maximum) down to the bottom (the scale minimum),
        /// all set in SetMinMax.
        /// </summary>
        private double _legendLevel1;

        private double _legendLevel2;

        private double _legendLevel3;

        private double _legendLevel4;

        private double _legendLevel5;

        private int _rows;

        private int _columns;

        private int _labelsSpread;

        /// <summary>
        /// The square GL area in pixels and its offset inside the control, computed in OnRersize
        /// and also used by CopyImage and the legend layout.
        /// </summary>
        private int _left;
        private int _top;
        private int _width;
        private int _height;

        /// <summary>
        /// One grid step in pixels: it sets the size of the label and legend fonts and the spacing
        /// of the legend.
        /// </summary>
        private int _oneRectangle;

        /// <summary>
        /// Cut indices whose outline start is tinted black (first) and white (second) in polar
        /// smooth rendering.
        /// </summary>
        private int _firstCutAngleIndex;
        private int _secondCutAngleIndex;

        private string _scanDataName = "Hx Amplitude";

        /// <summary>
        /// Each data array goes with the cut and angle arrays of its polarization; polar rendering
        /// reads the value for cut i and angle j at index i + j * cut count.
        /// </summary>
        private ValuesArray _data1;
        private ValuesArray _cuts1;
        private ValuesArray _angles1;

        private ValuesArray _data2;
        private ValuesArray _cuts2;
        private ValuesArray _angles2;

        /// <summary>
        /// The active scale bounds, written by SetMinMax and read by Colorindex, Normalized and the
        /// legend.
        /// </summary>
        private double _maxDataValue;
        private double _minDataValue;

        /// <summary>
        /// Manual and XyManual take their bounds from the ManualScal properties; Auto takes them
        /// from MinDataValue and MaxDataValue, or from the scanned extremes in polar view.
        /// </summary>
        private ViewScaleMode _viewScaleMode;
        private double _autoMaxDataValue;
        private double _autoMinDataValue;
        private double _manualMaxDataValue;
        private double _manualMinDataValue;

        //RenderStyle
        private readonly RenderStyle _renderStyle = RenderStyle.SmoothTiles;

        private TextRenderer _textRenderer;

        private Color _backgroundFromColor = RFColors.ScanResultGridLine;
        private Color _backgroundToColor = RFColors.ScanResultPanel;

        /// <summary>
        /// 数据视图类型
        /// </summary>
        public enum RFScanViewType
        {
            /// <summary>
            /// 极坐标
            /// </summary>
            Polar,
            /// <summary>
            /// 直角坐标
            /// </summary>
            Cartesian,
            /// <summary>
            /// These aliases share the values of Polar and Cartesian, so GLRender and the scale
            /// logic treat them exactly like those two.
            /// </summary>
            LinearRealEvenXEvenY = Polar,
            NearField = Cartesian,
            RF3D = Cartesian
        }

        /// <summary>
        /// 渲染样式
        /// </summary>
        private enum RenderStyle
        {
            Tiles,
            SmoothTiles
        }

        /// <summary>
        /// 视图比例模式
        /// </summary>
        public enum ViewScaleMode
        {
            Auto,
            Manual,
            XyAuto,
            XyManual
        }

        /// <summary>
        /// 背景颜色起始颜色
        /// </summary>
        public Color BackgroundFromColor
        {
            get => _backgroundFromColor;
            set => _backgroundFromColor = value;
        }

        /// <summary>
        /// 背景颜色终止颜色
        /// </summary>
        public Color BackgroundToColor
        {
            get => _backgroundToColor;
            set => _backgroundToColor = value;
        }

        /// <summary>
        /// 行
        /// </summary>
        public int Rows
        {
            get => _rows;
            set
            {
                // Setting a grid dimension re-runs the layout at once, so the fonts, the legend
                // spacing and the GL area follow the new cell count.
                _rows = value;
                OnRersize(this, new EventArgs());
            }
        }

        /// <summary>
        /// 列
        /// </summary>
        public int Columns
        {
            get => _columns;
            set
            {
                _columns = value;
                OnRersize(this, new EventArgs());
            }
        }

        /// <summary>
        /// 标签间距
        /// </summary>
        public int LabelsSpread
        {
            get => _labelsSpread;
            set
            {
                // A label appears on every LabelsSpread-th column and row; the layout and legend
                // are refreshed at once.
                _labelsSpread = value;
                OnRersize(this, new EventArgs());
            }
        }

        /// <summary>
        /// 数据视图类型
        /// </summary>
        public RFScanViewType ScanViewType
        {
            get => _rFScanViewType;
            set
            {
                _rFScanViewType = value;
                // Switching the view resets the camera to that type's default, where polar turns Z
                // to -50 instead of 70. Nothing is rendered here, so the change appears on the
                // next paint or mouse event.
                if (_rFScanViewType == RFScanViewType.Cartesian)
                {
                    _rotateX = -60;
                    _rotateY = 0;
                    _rotateZ = 70;
                }
                else
                {
                    _rotateX = -60;
                    _rotateY = 0;
                    _rotateZ = -50;
                }
            }
        }

        /// <summary>
        /// 图例单位
        /// </summary>
        public DisplayUnits.Units LegendUnits
        {
            get => _legendUnits;
            set
            {
                _legendUnits = value;
                // Draw repaints the legend into the GDI buffer, where the units decide between two
                // and four decimals.
                Draw();
                Invalidate();
            }
        }

        /// <summary>
        /// 数据名称
        /// </summary>
        public string ScanDataName
        {
            get => _scanDataName;
            set
            {
                // The name is drawn as the yellow title at the top left of the GDI layer.
                _scanDataName = value;
                Draw();
                Invalidate();
            }
        }

        /// <summary>
        /// 重置位置
        /// </summary>
        public void ResetPosition()
        {
            // Restores the Cartesian default camera whatever the view type is; nothing is rendered
            // until the next paint or mouse event.
            _zoom = -3;
            _gridLabelZoom = 1.0f;

            _rotateX = -60;
            _rotateY = 0;
            _rotateZ = 70;
        }

        /// <summary>
        /// 设置最小最大值
        /// </summary>
        private void SetMinMax()
        {
            // Manual and XyManual read the manual bounds, and XyAuto reads the extremes scanned
            // from the data. Auto, the default branch, also uses the scanned extremes in polar
            // view, but the MinDataValue and MaxDataValue pair otherwise.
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
                default:
                    if (_rFScanViewType == RFScanViewType.Polar)
                    {
                        _minDataValue = _dataMin;
                        _maxDataValue = _dataMax;
                    }
                    else
                    {
                        _minDataValue = _autoMinDataValue;
                        _maxDataValue = _autoMaxDataValue;
                    }
                    break;
            }

            // The five legend levels split the range into quarters: with max 0 and min -40 they
            // are 0, -10, -20, -30 and -40. Draw is not called here, so the legend text changes at
            // the next Draw.
            _legendLevel1 = _maxDataValue;
            _legendLevel5 = _minDataValue;
            _legendLevel3 = _legendLevel5 + (_legendLevel1 - _legendLevel5) / 2;
            _legendLevel2 = _legendLevel3 + (_legendLevel1 - _legendLevel3) / 2;
            _legendLevel4 = _legendLevel5 + (_legendLevel3 - _legendLevel5) / 2;
        }

        /// <summary>
        /// 视图比例模式
        /// </summary>
        public ViewScaleMode TheViewScaleMode
        {
            get => _viewScaleMode;
            set
            {
                // Changing the mode recomputes the bounds at once from values already stored, and
                // no data needs to be set again.
                _viewScaleMode = value;
                SetMinMax();
            }
        }

        /// <summary>
        /// 最小获取值
        /// </summary>
        public double MinDataValue
        {
            get => _autoMinDataValue;
            set
            {
                // Setting either auto bound also forces Auto mode, which overrides any manual or
                // Xy mode chosen earlier.
                _autoMinDataValue = value;
                _viewScaleMode = ViewScaleMode.Auto;
                SetMinMax();
            }
        }

        /// <summary>
        /// 最大获取值
        /// </summary>
        public double MaxDataValue
        {
            get => _autoMaxDataValue;
            set
            {
                _autoMaxDataValue = value;
                _viewScaleMode = ViewScaleMode.Auto;
                SetMinMax();
            }
        }

        /// <summary>
        /// 手动渲染最小值
        /// </summary>
        public double ManualScalMinValue
        {
            get => _manualMinDataValue;
            set
            {
                // The manual bound is stored in every mode, but it only takes effect while the
                // mode is Manual or XyManual.
                _manualMinDataValue = value;
                SetMinMax();
            }
        }

        /// <summary>
        /// 手动渲染最大值
        /// </summary>
        public double ManualScalMaxValue
        {
            get => _manualMaxDataValue;
            set
            {
                _manualMaxDataValue = value;
                SetMinMax();
            }
        }

        /// <summary>
        /// 第一主极化数据
        /// </summary>
        public ValuesArray Data1
        {
            get => _data1;
            set
            {
                _data1 = value;
                // A null array is stored without touching the scale, so the previous bounds stay
                // in force.
                if (_data1 != null)
                {
                    _minDataValue = _data1.MinValue;
                    _maxDataValue = _data1.MaxValue;

                    // The scan starts from -10000 and 10000, so an empty array leaves _dataMax at
                    // -10000 and _dataMin at 10000; NaN values compare false and change neither.
                    _dataMax = -10000;
                    _dataMin = 10000;
                    foreach (double theValue in _data1.Values)
                    {
                        if (theValue > _dataMax)
                        {
                            _dataMax = theValue;
                        }
                        if (theValue < _dataMin)
                        {
                            _dataMin = theValue;
                        }
                    }

                    // SetMinMax then decides the final scale bounds from the current mode.
                    SetMinMax();
                }
            }
        }

        /// <summary>
        /// 第一极化切
        /// </summary>
        public ValuesArray Cuts1
        {
            get => _cuts1;
            set => _cuts1 = value;
        }

        /// <summary>
        /// 第一极化角度
        /// </summary>
        public ValuesArray Angles1
        {
            get => _angles1;
            set => _angles1 = value;
        }

        /// <summary>
        /// 第一切面
        /// </summary>
        public int FirstCutAngleIndex
        {
            // Compared with the cut loop index inside RenderRectangle; setting it does not trigger
            // a render.
            get => _firstCutAngleIndex;
            set => _firstCutAngleIndex = value;
        }

        /// <summary>
        /// 第二切面
        /// </summary>
        public int SecondCutAngleIndex
        {
            get => _secondCutAngleIndex;
            set => _secondCutAngleIndex = value;
        }

        /// <summary>
        /// 第二主极化数据
        /// </summary>
        public ValuesArray Data2
        {
            get => _data2;
            set
            {
                _data2 = value;
                if (_data2 != null)
                {
                    // The scan restarts only when Data1 is absent. Otherwise it widens the
                    // extremes already found in Data1, so both polarizations share one scale;
                    // setting Data1 afterwards restarts the scan from Data1 alone.
                    if (_data1 == null)
                    {
                        _minDataValue = _data2.MinValue;
                        _maxDataValue = _data2.MaxValue;

                        _dataMax = -10000;
                        _dataMin = 10000;
                    }

                    foreach (double theValue in _data2.Values)
                    {
                        if (theValue > _dataMax)
                        {
                            _dataMax = theValue;
                        }
                        if (theValue < _dataMin)
                        {
                            _dataMin = theValue;
                        }
                    }

                    SetMinMax();
                }
            }
        }

        /// <summary>
        /// 第二主极化切
        /// </summary>
        public ValuesArray Cuts2
        {
            get => _cuts2;
            set => _cuts2 = value;
        }

        /// <summary>
        /// 第二主极化角度
        /// </summary>
        public ValuesArray Angles2
        {
            get => _angles2;
            set => _angles2 = value;
        }

        /// <summary>
        /// 颜色索引
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>颜色索引</returns>
        private int Colorindex(double value)
        {
            // Values outside the scale map to index 0, the first palette colour, and when max
            // equals min every value that lies in range gives 0 as well.
            double colorIndex = 0;

            if (value <= _maxDataValue && value >= _minDataValue)
            {
                // The palette length is spread over the scale: with min -40, max 0 and a palette
                // of N colours, a value of -10 gives 30 * N / 40 = 0.75N.
                double ratio = _maxDataValue == _minDataValue ? 1 : RFColors.ColorPalette.Length / (_maxDataValue - _minDataValue);
                colorIndex = (value - _minDataValue) * ratio;
            }

            // Only the maximum itself reaches N, and it is clamped to the last colour.
            if (colorIndex >= RFColors.ColorPalette.Length)
            {
                colorIndex = RFColors.ColorPalette.Length - 1;
            }

            // The cast truncates toward zero, so 0.75N rounds down to a whole index.
            return (int)colorIndex;
        }

        private void MakeCurrent(object sender)
        {
            // Every handler binds this control's GL context to the thread before making GL calls,
            // because GL commands go to the context that is current; VSync is also turned on each
            // time.
            GLControl control = (GLControl)sender;

            control.MakeCurrent();
            control.VSync = true;
        }

        private void GlControlOnLoad(object sender, EventArgs e)
        {
            MakeCurrent(sender);

            // The text renderer is created when the GL control loads and is sized to the whole
            // control; GLRender uses it on every frame for the axis and grid labels.
            _textRenderer = new TextRenderer(Width, Height);

            // Depth testing lets nearer surface quads hide farther ones at any rotation.
            GL.Enable(EnableCap.DepthTest);
            GL.ClearColor(RFColors.ScanResultPanel);
        }

        private void GlControlOnResize(object sender, EventArgs e)
        {
            // Returns early until OnRersize has computed a positive square size.
            if (_width <= 0 || _height <= 0)
            {
                return;
            }

            MakeCurrent(sender);

            // The viewport uses the computed square size rather than the client size of the GL
            // control.
            GL.Viewport(0, 0, _width, _height);

            GL.MatrixMode(MatrixMode.Projection);

            // A 45 degree vertical field of view with near plane 1 and far plane 64; the aspect
            // ratio comes from the GL control, which OnRersize keeps square.
            float aspectRatio = _glControl.ClientSize.Width / (float)_glControl.ClientSize.Height;
            Matrix4 perspective = Matrix4.CreatePerspectiveFieldOfView((float)Math.PI / 4, aspectRatio, 1, 64);
            GL.LoadMatrix(ref perspective);
        }

        private void SetMouseMoveXYZ()
        {
            // The tilt is folded into 0 to 179 degrees. Between 60 and 130, both excluded,
            // horizontal drags turn about Z, otherwise about Y. For example, the default -60 gives
            // 60, which is not above 60, so xZy; -90 gives 90, so xYz.
            double angle = Math.Abs(_rotateX) % 180;
            if (Math.Abs(angle) > 60 && Math.Abs(angle) < 130)
            {
                _mouseMoveXYZ = MouseMoveXYZ.xYz;
            }
            else
            {
                _mouseMoveXYZ = MouseMoveXYZ.xZy;
            }
        }

        private void GlControlOnMouseDown(object sender, MouseEventArgs e)
        {
            MakeCurrent(sender);

            // The axis mapping is chosen once per drag, from the tilt at the moment of the press,
            // and stays fixed until the button is released.
            if (e.Button == MouseButtons.Left)
            {
                _rotating = true;
                _currentMousePos = new Vector2(e.X, e.Y);

                SetMouseMoveXYZ();
            }

            if (e.Button == MouseButtons.Right)
            {
                // The view is stored in the context menu's Tag so that code handling the menu can
                // reach the view it was opened on.
                if (ContextMenuStrip != null)
                {
                    ContextMenuStrip.Tag = this;
                }
            }

            GLRender();
        }

        private void GlControlOnMouseUp(object sender, MouseEventArgs e)
        {
            MakeCurrent(sender);

            if (e.Button == MouseButtons.Left)
            {
                _rotating = false;
                // The previous position is cleared; the next press reseeds _currentMousePos, so a
                // new drag starts from where it is pressed.
                _previousMousePos = Vector2.Zero;
            }
            GLRender();
        }

        private void GlControlOnMouseMove(object sender, MouseEventArgs e)
        {
            MakeCurrent(sender);

            if (_rotating)
            {
                // Half a degree per pixel: a 10-pixel drag to the right adds 5 degrees to Y in xZy
                // mode or to Z in xYz mode, and a vertical drag changes X by the same rule.
                float sensitivity = 0.5f;
                _previousMousePos = _currentMousePos;
                _currentMousePos = new Vector2(e.X, e.Y);
                Vector2 delta = _currentMousePos - _previousMousePos;
                delta.X *= sensitivity;
                delta.Y *= sensitivity;

                float yaw = delta.X;
                float pitch = delta.Y;

                switch (_mouseMoveXYZ)
                {
                    case MouseMoveXYZ.xZy:
                        _rotateX += pitch;
                        _rotateZ += 0;
                        _rotateY += yaw;
                        break;
                    case MouseMoveXYZ.xYz:
                        _rotateX += pitch;
                        _rotateY += 0;
                        _rotateZ += yaw;
                        break;
                }

                // The C# remainder keeps the sign, so each angle stays strictly between -360 and
                // 360; for example -370 becomes -10.
                _rotateX %= 360;
                _rotateY %= 360;
                _rotateZ %= 360;

                GLRender();
            }
        }

        private void GlControlOnMouseWheel(object sender, MouseEventArgs e)
        {
            MakeCurrent(sender);

            // A forward notch moves the camera 0.1 closer and shrinks the labels by 0.01, and a
            // backward notch does the opposite. Only the sign of Delta counts, so each event is
            // one step whatever its size.
            if (e.Delta > 0)
            {
                _zoom += 0.1f;
                _gridLabelZoom -= 0.01f;
            }
            else if (e.Delta < 0)
            {
                _zoom -= 0.1f;
                _gridLabelZoom += 0.01f;
            }

            // Zoom is clamped to -1 through -10 and the label scale to 0.8 through 1.5; each clamp
            // only bounds its own value.
            if (_zoom > -1.0f)
            {
                _zoom = -1.0f;
            }
            else if (_zoom < -10f)
            {
                _zoom = -10f;
            }

            if (_gridLabelZoom > 1.5f)
            {
                _gridLabelZoom = 1.5f;
            }
            else if (_gridLabelZoom < 0.8f)
            {
                _gridLabelZoom = 0.8f;
            }

            GLRender();
        }

        /// <summary>
        /// The value's place between the minimum (0) and the maximum (1) of the scale; 0 when the
        /// two are equal.
        /// </summary>
        private float Normalized(double value)
        {
            // Example: with min -40 and max 0 a value of -10 gives 0.75. Values outside the scale
            // give results below 0 or above 1, so they are drawn below or above the scale's height
            // range.
            return _maxDataValue == _minDataValue ? 0f : (float)((value - _minDataValue) / (_maxDataValue - _minDataValue));
        }

        private void RenderRectangle(Color lineColor,
                              Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, int currentCutindex = -1)
        {
            // LineLoop closes the outline from v4 back to v1, so four vertices give four edges.
            GL.Begin(PrimitiveType.LineLoop);
            // Only the first two vertices take the cut highlight colour. The colour is reset
            // before the third vertex, so the highlight fades along the outline.
            if (currentCutindex == _firstCutAngleIndex)
            {
                // The first cut index is checked first, so it wins when both indices are equal.
                GL.Color4(Color.Black);
            }
            else if (currentCutindex == _secondCutAngleIndex)
            {
                GL.Color4(Color.White);
            }
            else
            {
                GL.Color4(lineColor);
            }
            GL.Vertex3(v1);
            GL.Vertex3(v2);
            GL.Color4(lineColor);
            GL.Vertex3(v3);
            GL.Vertex3(v4);
            GL.End();
        }

        private void RenderFilledRectangle(Color polygonColor,
                                           Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4)
        {
            // All four corners take the same colour, so the tile is filled flat.
            GL.Begin(PrimitiveType.Quads);
            GL.Color4(polygonColor);
            GL.Vertex3(v1);
            GL.Vertex3(v2);
            GL.Vertex3(v3);
            GL.Vertex3(v4);
            GL.End();
        }

        private void RenderFilledRectangle(Color v1Color, Vector3 v1,
                                           Color v2Color, Vector3 v2,
                                           Color v3Color, Vector3 v3,
                                           Color v4Color, Vector3 v4)
        {
            // Per-vertex colours are blended across the quad under OpenGL's default smooth
            // shading, which gives SmoothTiles its gradient look.
            GL.Begin(PrimitiveType.Quads);
            GL.Color4(v1Color);
            GL.Vertex3(v1);
            GL.Color4(v2Color);
            GL.Vertex3(v2);
            GL.Color4(v3Color);
            GL.Vertex3(v3);
            GL.Color4(v4Color);
            GL.Vertex3(v4);
            GL.End();
        }

        private void GLRender()
        {
            // Dispatches on the view type. Each renderer clears the buffers, draws and swaps on
            // its own, and needs _glControl and _textRenderer to exist.
            if (_rFScanViewType == RFScanViewType.Cartesian)
            {
                RenderCartesian();
            }
            else if (_rFScanViewType == RFScanViewType.Polar)
            {
                RenderPolar();
            }
        }

        private void RenderPolar()
        {
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            // One grid step in model units: with 24 rows it is 0.075, and polar tiles are squares
            // of this side.
            float axisLength = 1.8f / Math.Max(_rows, _columns);

            //坐标转换
            GL.Translate(0, 0, _zoom);
            // Translating first and then rotating about X, Y and Z spins the model about its own
            // origin and then pushes it _zoom units along Z.
            GL.Rotate(_rotateX, 1, 0, 0);
            GL.Rotate(_rotateY, 0, 1, 0);
            GL.Rotate(_rotateZ, 0, 0, 1);

            //坐标字体
            int jump = 15;
            Font fontLabel = new Font(Font.FontFamily, 20);
            // A label every 15 degrees gives 24 labels on a circle of radius 0.9; at 0 and 90
            // degrees the angle is replaced by the red X and green Y axis names.
            for (int i = 0; i < 360 / jump; i++)
            {
                float x = (float)Math.Cos(((i * jump) * Math.PI) / 180) * 0.9f;
                float y = (float)Math.Sin(((i * jump) * Math.PI) / 180) * 0.9f;
                int index = i * jump;
                if (index == 0)
                {
                    _textRenderer.Render(x, y, _zValue, 0.2f, "X", fontLabel, Color.Red);
                }
                else if (index == 90)
                {
                    _textRenderer.Render(x, y, _zValue, 0.2f, "Y", fontLabel, Color.Green);
                }
                else
                {
                    _textRenderer.Render(x, y, _zValue, 0.1f, index.ToString(), fontLabel, Color.White);
                }
            }
            fontLabel.Dispose();

            // The matrix is reset and rebuilt with the same transform before the spokes are drawn.
            GL.LoadIdentity();

            //坐标转换
            GL.Translate(0, 0, _zoom);
            GL.Rotate(_rotateX, 1, 0, 0);
            GL.Rotate(_rotateY, 0, 1, 0);
            GL.Rotate(_rotateZ, 0, 0, 1);

            GL.Enable(EnableCap.LineSmooth);
            GL.LineWidth(_lineWidth);
            GL.Begin(PrimitiveType.Lines);
            // Spokes of radius 0.8 every 15 degrees. The X and Y spokes are extended by 0.1 and
            // end in a two-stroke arrowhead.
            for (int i = 0; i < 360 / jump; i++)
            {
                float x = (float)Math.Cos(((i * jump) * Math.PI) / 180) * 0.8f;
                float y = (float)Math.Sin(((i * jump) * Math.PI) / 180) * 0.8f;

                if (i * jump == 0)
                {
                    // The arrowhead strokes run 0.1 back along the axis and 0.02 to each side of
                    // the tip.
                    x += 0.1f;

                    GL.Color3(Color.Red);
                    GL.Vertex3(0, 0, _zValue);
                    GL.Vertex3(x, y, _zValue);
                    GL.Vertex3(x - 0.1, 0.02, _zValue);
                    GL.Vertex3(x, y, _zValue);
                    GL.Vertex3(x - 0.1, -0.02, _zValue);
                    GL.Vertex3(x, y, _zValue);

                }
                else if (i * jump == 90)
                {
                    y += 0.1f;

                    GL.Color3(Color.Green);
                    GL.Vertex3(0, 0, _zValue);
                    GL.Vertex3(x, y, _zValue);
                    GL.Vertex3(0.02, y - 0.1, _zValue);
                    GL.Vertex3(x, y, _zValue);
                    GL.Vertex3(-0.02, y - 0.1, _zValue);
                    GL.Vertex3(x, y, _zValue);
                }
                else
                {
                    GL.Color3(Color.White);
                    GL.Vertex3(0, 0, _zValue);
                    GL.Vertex3(x, y, _zValue);
                }
            }

            GL.End();
            GL.Disable(EnableCap.LineSmooth);

            //values and 3d data render
            if (_data1 != null && _cuts1 != null && _angles1 != null)
            {
                // Cells are rebuilt on every frame. The array holds cuts times angles entries, and
                // index i + j * cuts makes the cut index vary fastest within each angle.
                _dataCellInfo = new DataCellInfo[_cuts1.Values.Length * _angles1.Values.Length];
                for (int i = 0; i < _cuts1.Values.Length; i++)
                {
                    for (int j = 0; j < _angles1.Values.Length; j++)
                    {
                        double theta, phi;
                        // theta comes from the angle array and phi from the cut array; the point
                        // is the spherical position at radius length, measured from the +Z axis by
                        // theta and around it by phi.
                        theta = _angles1.Values[j];
                        int dataIndex = i + j * _cuts1.Values.Length;
                        phi = _cuts1.Values[i];

                        int colorIndex = Colorindex(_data1.Values[dataIndex]);
                        // The radius is the scale position times 0.8. For theta 90, phi 0 and the
                        // scale maximum the point is (0.8, 0, 0), the same length as the spokes.
                        double length = Normalized(_data1.Values[dataIndex]) * 0.8f;

                        float x, y, z;
                        x = (float)(length * Math.Sin((theta * Math.PI) / 180) * Math.Cos((phi * Math.PI) / 180));
                        y = (float)(length * Math.Sin((theta * Math.PI) / 180) * Math.Sin((phi * Math.PI) / 180));
                        z = (float)(length * Math.Cos((theta * Math.PI) / 180));

                        _dataCellInfo[dataIndex] = new DataCellInfo();

                        // Corners A to D make a flat square of side axisLength around the point,
                        // for tile rendering.
                        float ax = axisLength / 2;
                        _dataCellInfo[dataIndex].Row = i;
                        _dataCellInfo[dataIndex].Column = j;
                        _dataCellInfo[dataIndex].Center = new Vector3(x, y, _zValue);
                        _dataCellInfo[dataIndex].A = new Vector3(x - ax, y + axisLength / 2, _zValue);
                        _dataCellInfo[dataIndex].B = new Vector3(x + ax, y + axisLength / 2, _zValue);
                        _dataCellInfo[dataIndex].C = new Vector3(x + ax, y - axisLength / 2, _zValue);
                        _dataCellInfo[dataIndex].D = new Vector3(x - ax, y - axisLength / 2, _zValue);

                        if ((_data1 != null) && (_data1.Values.Length > dataIndex))
                        {
                            // The centre and all corners are lifted by the computed Z on top of
                            // _zValue, and Value keeps that Z offset instead of the data value.
                            _dataCellInfo[dataIndex].ColorIndex = colorIndex;
                            _dataCellInfo[dataIndex].Value = z;
                            _dataCellInfo[dataIndex].Center.Z = (float)z + _zValue;
                            _dataCellInfo[dataIndex].A.Z = _dataCellInfo[dataIndex].Center.Z;
                            _dataCellInfo[dataIndex].B.Z = _dataCellInfo[dataIndex].Center.Z;
                            _dataCellInfo[dataIndex].C.Z = _dataCellInfo[dataIndex].Center.Z;
                            _dataCellInfo[dataIndex].D.Z = _dataCellInfo[dataIndex].Center.Z;
                        }
                        else
                        {
                            _dataCellInfo[dataIndex].ColorIndex = 0;
                            _dataCellInfo[dataIndex].Value = 0;
                        }
                    }
                }

                // Tile mode draws each cell as a flat square at its own height with a blue outline
                // and a single palette colour.
                if (_renderStyle == RenderStyle.Tiles)
                {
                    for (int i = 0; i < _cuts1.Values.Length; i++)
                    {
                        for (int j = 0; j < _angles1.Values.Length; j++)
                        {
                            int cellIndex = i * _angles1.Values.Length + j;
                            GL.Enable(EnableCap.LineSmooth);
                            if (cellIndex < _dataCellInfo.Length)
                            {
                                RenderRectangle(Color.Blue,
                                                _dataCellInfo[cellIndex].A,
                                                _dataCellInfo[cellIndex].B,
                                                _dataCellInfo[cellIndex].C,
                                                _dataCellInfo[cellIndex].D);

                                RenderFilledRectangle(RFColors.ColorPalette[_dataCellInfo[cellIndex].ColorIndex],
                                                      _dataCellInfo[cellIndex].A,
                                                      _dataCellInfo[cellIndex].B,
                                                      _dataCellInfo[cellIndex].C,
                                                      _dataCellInfo[cellIndex].D);
                            }
                            GL.Disable(EnableCap.LineSmooth);
                        }
                    }
                }
                else    // _renderStyle == RenderStyle.SmoothTiles
                {
                    // Smooth mode joins the centres of four neighbouring points, two cuts at two
                    // adjacent angles, into one colour-blended quad.
                    for (int j = 0; j < _angles1.Values.Length; j++)
                    {
                        for (int i = 0; i < _cuts1.Values.Length - 1; i++)
                        {
                            int firstCellIndex = j * _cuts1.Values.Length + i;
                            int secondCellIndex = j * _cuts1.Values.Length + i + 1;
                            int thirdCellIndex = (j + 1) * _cuts1.Values.Length + i;
                            int fourthCellIndex = (j + 1) * _cuts1.Values.Length + i + 1;
                            GL.Enable(EnableCap.LineSmooth);

                            // The last angle has no next row. With 4 cuts and 3 angles the array
                            // holds 12 cells; for j = 2 and i = 0 the fourth index is 13, so that
                            // quad is skipped.
                            if (fourthCellIndex < _dataCellInfo.Length)
                            {
                                // The outline colour is the palette entry 20 steps below the
                                // average of the four corner indices, clamped at 0. Corners at 50,
                                // 60, 70 and 80 average 65, so the line uses entry 45.
                                int val = (_dataCellInfo[firstCellIndex].ColorIndex +
                                           _dataCellInfo[secondCellIndex].ColorIndex +
                                           _dataCellInfo[thirdCellIndex].ColorIndex +
                                           _dataCellInfo[fourthCellIndex].ColorIndex) / 4;
                                val = Math.Min(Math.Max(0, val), RFColors.ColorPalette.Length - 1);
                                Color lineColor = RFColors.ColorPalette[Math.Max(0, val - 20)];

                                // The vertices go first, second, fourth, third, so the loop walks
                                // round the block instead of crossing it; passing the cut index i
                                // lets RenderRectangle tint the chosen cuts.
                                RenderRectangle(lineColor,
                                                _dataCellInfo[firstCellIndex].Center,
                                                _dataCellInfo[secondCellIndex].Center,
                                                _dataCellInfo[fourthCellIndex].Center,
                                                _dataCellInfo[thirdCellIndex].Center, i);
                                RenderFilledRectangle(RFColors.ColorPalette[_dataCellInfo[firstCellIndex].ColorIndex],
                                                    _dataCellInfo[firstCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[secondCellIndex].ColorIndex],
                                                    _dataCellInfo[secondCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[fourthCellIndex].ColorIndex],
                                                    _dataCellInfo[fourthCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[thirdCellIndex].ColorIndex],
                                                    _dataCellInfo[thirdCellIndex].Center);
                            }

                            GL.Disable(EnableCap.LineSmooth);
                        }
                    }
                }
            }

            if (_data2 != null && _cuts2 != null && _angles2 != null)
            {
                // The second polarization rebuilds the shared cell array, so after a frame that
                // draws both sets _dataCellInfo holds the Data2 cells.
                _dataCellInfo = new DataCellInfo[_cuts2.Values.Length * _angles2.Values.Length];
                for (int j = 0; j < _angles2.Values.Length; j++)
                {
                    double theta;
                    theta = _angles2.Values[j];
                    for (int i = 0; i < _cuts2.Values.Length; i++)
                    {
                        int dataIndex = i + j * _cuts2.Values.Length;
                        double phi;
                        phi = _cuts2.Values[i];
                        int colorIndex = Colorindex(_data2.Values[dataIndex]);
                        double length = Normalized(_data2.Values[dataIndex]) * 0.8f;

                        float x, y, z;
                        x = (float)(length * Math.Sin((theta * Math.PI) / 180) * Math.Cos((phi * Math.PI) / 180));
                        y = (float)(length * Math.Sin((theta * Math.PI) / 180) * Math.Sin((phi * Math.PI) / 180));
                        z = (float)(length * Math.Cos((theta * Math.PI) / 180));
                        // Z is negated, which mirrors the second pattern along Z relative to the
                        // first.
                        z *= -1;

                        _dataCellInfo[dataIndex] = new DataCellInfo();

                        float ax = axisLength / 2;
                        _dataCellInfo[dataIndex].Row = i;
                        _dataCellInfo[dataIndex].Column = j;
                        _dataCellInfo[dataIndex].Center = new Vector3(x, y, _zValue);
                        _dataCellInfo[dataIndex].A = new Vector3(x - ax, y + axisLength / 2, _zValue);
                        _dataCellInfo[dataIndex].B = new Vector3(x + ax, y + axisLength / 2, _zValue);
                        _dataCellInfo[dataIndex].C = new Vector3(x + ax, y - axisLength / 2, _zValue);
                        _dataCellInfo[dataIndex].D = new Vector3(x - ax, y - axisLength / 2, _zValue);

                        if ((_data2 != null) && (_data2.Values.Length > dataIndex))
                        {
                            _dataCellInfo[dataIndex].ColorIndex = colorIndex;

                            _dataCellInfo[dataIndex].Value = z;
                            _dataCellInfo[dataIndex].Center.Z = (float)z + _zValue;
                            _dataCellInfo[dataIndex].A.Z = _dataCellInfo[dataIndex].Center.Z;
                            _dataCellInfo[dataIndex].B.Z = _dataCellInfo[dataIndex].Center.Z;
                            _dataCellInfo[dataIndex].C.Z = _dataCellInfo[dataIndex].Center.Z;
                            _dataCellInfo[dataIndex].D.Z = _dataCellInfo[dataIndex].Center.Z;
                        }
                        else
                        {
                            _dataCellInfo[dataIndex].ColorIndex = 0;
                            _dataCellInfo[dataIndex].Value = 0;
                        }
                    }
                }

                if (_renderStyle == RenderStyle.Tiles)
                {
                    for (int i = 0; i < _cuts2.Values.Length; i++)
                    {
                        for (int j = 0; j < _angles2.Values.Length; j++)
                        {
                            int cellIndex = i * _angles2.Values.Length + j;
                            GL.Enable(EnableCap.LineSmooth);
                            if (cellIndex < _dataCellInfo.Length)
                            {
                                RenderRectangle(Color.Blue,
                                                _dataCellInfo[cellIndex].A,
                                                _dataCellInfo[cellIndex].B,
                                                _dataCellInfo[cellIndex].C,
                                                _dataCellInfo[cellIndex].D);

                                RenderFilledRectangle(RFColors.ColorPalette[_dataCellInfo[cellIndex].ColorIndex],
                                                      _dataCellInfo[cellIndex].A,
                                                      _dataCellInfo[cellIndex].B,
                                                      _dataCellInfo[cellIndex].C,
                                                      _dataCellInfo[cellIndex].D);
                            }
                            GL.Disable(EnableCap.LineSmooth);
                        }
                    }
                }
                else    // _renderStyle == RenderStyle.SmoothTiles
                {
                    for (int j = 0; j < _angles2.Values.Length; j++)
                    {
                        for (int i = 0; i < _cuts2.Values.Length - 1; i++)
                        {
                            int firstCellIndex = j * _cuts2.Values.Length + i;
                            int secondCellIndex = j * _cuts2.Values.Length + i + 1;
                            int thirdCellIndex = (j + 1) * _cuts2.Values.Length + i;
                            int fourthCellIndex = (j + 1) * _cuts2.Values.Length + i + 1;
                            GL.Enable(EnableCap.LineSmooth);

                            if (fourthCellIndex < _dataCellInfo.Length)
                            {
                                int val = (_dataCellInfo[firstCellIndex].ColorIndex +
                                           _dataCellInfo[secondCellIndex].ColorIndex +
                                           _dataCellInfo[thirdCellIndex].ColorIndex +
                                           _dataCellInfo[fourthCellIndex].ColorIndex) / 4;
                                val = Math.Min(Math.Max(0, val), RFColors.ColorPalette.Length - 1);
                                Color lineColor = RFColors.ColorPalette[Math.Max(0, val - 20)];

                                // No cut index is passed, so the default -1 applies and these
                                // outlines are tinted only when a cut index property is set to -1.
                                RenderRectangle(lineColor,
                                                _dataCellInfo[firstCellIndex].Center,
                                                _dataCellInfo[secondCellIndex].Center,
                                                _dataCellInfo[fourthCellIndex].Center,
                                                _dataCellInfo[thirdCellIndex].Center);
                                RenderFilledRectangle(RFColors.ColorPalette[_dataCellInfo[firstCellIndex].ColorIndex],
                                                    _dataCellInfo[firstCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[secondCellIndex].ColorIndex],
                                                    _dataCellInfo[secondCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[fourthCellIndex].ColorIndex],
                                                    _dataCellInfo[fourthCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[thirdCellIndex].ColorIndex],
                                                    _dataCellInfo[thirdCellIndex].Center);
                            }

                            GL.Disable(EnableCap.LineSmooth);
                        }
                    }
                }
            }
            // One swap presents the axes, the labels and both polarizations together.
            _glControl.SwapBuffers();
        }

        private void RenderCartesian()
        {
            float axisRadius = 0.1f;
            // The cell side is 1.8 divided by the larger grid dimension, so the grid fits within a
            // 1.8-unit square; 24 by 16 gives 0.075.
            float axisLength = 1.8f / Math.Max(_rows, _columns);
            float scaleLength = axisRadius;

            // Integer halving centres even counts exactly: 16 columns and 24 rows give left -0.6,
            // top 0.9, right 0.6 and bottom -0.9. An odd count shifts the grid by half a cell.
            float left = -(_columns / 2) * axisLength;   // x轴的左侧
            float top = (_rows / 2) * axisLength;    // y轴的顶部

            float right = left + _columns * axisLength;  // x轴的右侧
            float bottom = top - _rows * axisLength; // y轴的底部

            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            //坐标转换并渲染坐标轴字体
            GL.Translate(0, 0, _zoom);
            GL.Rotate(_rotateX, 1, 0, 0);
            GL.Rotate(_rotateY, 0, 1, 0);
            GL.Rotate(_rotateZ, 0, 0, 1);

            // Label glyphs are built at size _oneRectangle (at least 1) in the control font's
            // unit; their size on screen comes from zoom, the cell side times the label scale.
            Font fontLabel = new Font(Font.Name, (float)Math.Max(1, _oneRectangle), Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
            float zoom = axisLength * _gridLabelZoom;
            // Column labels go on the first column and on every LabelsSpread-th column after it:
            // with spread 3 and 16 columns that is columns 0, 2, 5, 8, 11 and 14.
            for (int i = 0; i < _columns; i++)
            {
                if (i == 0 || (i + 1) % _labelsSpread == 0)
                {
                    _textRenderer.Render(left - 0 + axisLength * i,
                                         top - 0,
                                         _zValue, zoom,
                                         DisplayUnits.ColumnLabel(i),
                                         fontLabel,
                                         Color.SkyBlue);
                }
            }
            // Row labels are 1-based and go on rows 0, 3, 6 and so on, plus always the last row.
            // Two-digit numbers sit 1.5 cells to the left instead of 1 to leave room.
            for (int i = 0; i < _rows; i++)
            {
                if (i == _rows - 1 || i % _labelsSpread == 0)
                {
                    _textRenderer.Render(left - ((i + 1) < 10 ? 1.0f : 1.5f) * axisLength,
                                        top - 0 - axisLength - axisLength * i,
                                        _zValue, zoom, (i + 1).ToString(),
                                        fontLabel,
                                        Color.SkyBlue);
                }
            }
            // X is placed past the right edge at height 0, and Y two cells below the bottom edge,
            // roughly centred on the Y axis.
            _textRenderer.Render(left + _columns * axisLength + 0.1f, 0, _zValue, zoom, "X", fontLabel, Color.Red);
            _textRenderer.Render(0 - zoom / 2, top - 0 - _rows * axisLength - 2 * axisLength, _zValue, zoom, "Y", fontLabel, Color.Yellow);
            fontLabel.Dispose();

            GL.LoadIdentity();

            //坐标转换
            GL.Translate(0, 0, _zoom);
            GL.Rotate(_rotateX, 1, 0, 0);
            GL.Rotate(_rotateY, 0, 1, 0);
            GL.Rotate(_rotateZ, 0, 0, 1);

            //坐标轴：x & y & 网格线
            GL.Enable(EnableCap.LineSmooth);
            GL.LineWidth(_lineWidth);
            GL.Begin(PrimitiveType.Lines);
            GL.Color3(Color.Red);
            // The red X axis runs along y = 0, reaching scaleLength beyond the grid with an
            // arrowhead on the right; the yellow Y axis points down, with its arrowhead at the
            // bottom.
            GL.Vertex3(left - scaleLength, 0, _zValue);
            GL.Vertex3(right + scaleLength, 0, _zValue);
            GL.Vertex3(right + scaleLength, 0, _zValue);
            GL.Vertex3(right + scaleLength - 0.05, 0.02, _zValue);
            GL.Vertex3(right + scaleLength, 0, _zValue);
            GL.Vertex3(right + scaleLength - 0.05, -0.02, _zValue);

            GL.Color3(Color.Yellow);
            GL.Vertex3(0, top + scaleLength, _zValue);
            GL.Vertex3(0, bottom - scaleLength, _zValue);
            GL.Vertex3(0, bottom - scaleLength, _zValue);
            GL.Vertex3(0.02, bottom - scaleLength + 0.05, _zValue);
            GL.Vertex3(0, bottom - scaleLength, _zValue);
            GL.Vertex3(-0.02, bottom - scaleLength + 0.05, _zValue);

            GL.Color3(RFColors.ScanResultSpaceLine);
            // Drawing rows + 1 horizontal and columns + 1 vertical lines closes the grid on every
            // side.
            for (int i = 0; i <= _rows; i++)
            {
                GL.Vertex3(left, top - i * axisLength, _zValue);
                GL.Vertex3(left + _columns * axisLength, top - i * axisLength, _zValue);
            }
            for (int i = 0; i <= _columns; i++)
            {
                GL.Vertex3(left + i * axisLength, top, _zValue);
                GL.Vertex3(left + i * axisLength, top - _rows * axisLength, _zValue);
            }

            GL.End();
            GL.Disable(EnableCap.LineSmooth);

            //渲染数据
            _dataCellInfo = new DataCellInfo[_rows * _columns];
            // Cells are rebuilt on every frame in row-major order with index row * columns +
            // column, which is also the index read from Data1.
            for (int row = 0; row < _rows; row++)
            {
                for (int column = 0; column < _columns; column++)
                {
                    int cellIndex = row * _columns + column;
                    _dataCellInfo[cellIndex] = new DataCellInfo
                    {
                        Row = row,
                        Column = column,
                        Center = new Vector3(left + column * axisLength + axisLength / 2, top - row * axisLength - axisLength / 2, _zValue),
                        A = new Vector3(left + column * axisLength, top - row * axisLength, _zValue),
                        B = new Vector3(left + column * axisLength + axisLength, top - row * axisLength, _zValue),
                        C = new Vector3(left + column * axisLength + axisLength, top - row * axisLength - axisLength, _zValue),
                        D = new Vector3(left + column * axisLength, top - row * axisLength - axisLength, _zValue),
                    };

                    // Cells with no matching data value stay flat at _zValue, with value 0 and the
                    // first palette colour.
                    if (_data1 != null && _data1.Values.Length > cellIndex)
                    {
                        double dataValue = _data1.Values[cellIndex];

                        if (double.IsNaN(dataValue)) // NaN is shown as zero
                        {
                            dataValue = 0;
                        }

                        _dataCellInfo[cellIndex].ColorIndex = Colorindex(dataValue);
                        _dataCellInfo[cellIndex].Value = dataValue;
                        // The height is the scale position added to the plane: with min -40 and
                        // max 0, a value of -10 sits at 0.75 - 0.5 = 0.25.
                        _dataCellInfo[cellIndex].Center.Z = Normalized(_dataCellInfo[cellIndex].Value) + _zValue;

                        _dataCellInfo[cellIndex].A.Z = _dataCellInfo[cellIndex].Center.Z;
                        _dataCellInfo[cellIndex].B.Z = _dataCellInfo[cellIndex].Center.Z;
                        _dataCellInfo[cellIndex].C.Z = _dataCellInfo[cellIndex].Center.Z;
                        _dataCellInfo[cellIndex].D.Z = _dataCellInfo[cellIndex].Center.Z;
                    }
                    else
                    {
                        _dataCellInfo[cellIndex].ColorIndex = 0;
                        _dataCellInfo[cellIndex].Value = 0;
                    }
                }
            }

            if (_renderStyle == RenderStyle.Tiles)
            {
                for (int row = 0; row < _rows; row++)
                {
                    for (int column = 0; column < _columns; column++)
                    {
                        int cellIndex = row * _columns + column;

                        // Cells that hold ScanValues.NO_VALUE are left out of tile rendering.
                        if (_dataCellInfo[cellIndex].Value != ScanValues.NO_VALUE)
                        {
                            GL.Enable(EnableCap.LineSmooth);
                            if (cellIndex < _dataCellInfo.Length)
                            {
                                RenderRectangle(Color.Blue,
                                                _dataCellInfo[cellIndex].A,
                                                _dataCellInfo[cellIndex].B,
                                                _dataCellInfo[cellIndex].C,
                                                _dataCellInfo[cellIndex].D);

                                RenderFilledRectangle(RFColors.ColorPalette[_dataCellInfo[cellIndex].ColorIndex],
                                                      _dataCellInfo[cellIndex].A,
                                                      _dataCellInfo[cellIndex].B,
                                                      _dataCellInfo[cellIndex].C,
                                                      _dataCellInfo[cellIndex].D);
                            }
                            GL.Disable(EnableCap.LineSmooth);
                        }
                    }
                }
            }
            else    // _renderStyle == RenderStyle.SmoothTiles
            {
                // Each quad spans two rows and two columns, so the loops stop one short of the
                // last row and column; 24 by 16 cells give 23 by 15 quads.
                for (int row = 0; row < _rows - 1; row++)
                {
                    for (int column = 0; column < _columns - 1; column++)
                    {
                        int firstCellIndex = row * _columns + column;
                        int secondCellIndex = row * _columns + column + 1;
                        int thirdCellIndex = (row + 1) * _columns + column;
                        int fourthCellIndex = (row + 1) * _columns + column + 1;

                        // A quad is drawn only when all four neighbouring cells have a value, so
                        // one missing cell removes up to four quads around it.
                        if (_dataCellInfo[firstCellIndex].Value != ScanValues.NO_VALUE &&
                            _dataCellInfo[secondCellIndex].Value != ScanValues.NO_VALUE &&
                            _dataCellInfo[thirdCellIndex].Value != ScanValues.NO_VALUE &&
                            _dataCellInfo[fourthCellIndex].Value != ScanValues.NO_VALUE)
                        {
                            GL.Enable(EnableCap.LineSmooth);

                            if (fourthCellIndex < _dataCellInfo.Length)
                            {
                                // The edge line colour is a slightly darker shade than the fill
                                // to give a better gradient display.
                                int val = (_dataCellInfo[firstCellIndex].ColorIndex +
                                           _dataCellInfo[secondCellIndex].ColorIndex +
                                           _dataCellInfo[thirdCellIndex].ColorIndex +
                                           _dataCellInfo[fourthCellIndex].ColorIndex) / 4;
                                val = Math.Min(Math.Max(0,val), RFColors.ColorPalette.Length - 1);
                                Color lineColor = RFColors.ColorPalette[Math.Max(0,val - 20)];

                                // The corner order first, second, fourth, third walks round the 2
                                // by 2 block, so neither the outline nor the filled quad crosses
                                // itself.
                                RenderRectangle(lineColor,
                                                _dataCellInfo[firstCellIndex].Center,
                                                _dataCellInfo[secondCellIndex].Center,
                                                _dataCellInfo[fourthCellIndex].Center,
                                                _dataCellInfo[thirdCellIndex].Center);
                                RenderFilledRectangle(RFColors.ColorPalette[_dataCellInfo[firstCellIndex].ColorIndex],
                                                    _dataCellInfo[firstCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[secondCellIndex].ColorIndex],
                                                    _dataCellInfo[secondCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[fourthCellIndex].ColorIndex],
                                                    _dataCellInfo[fourthCellIndex].Center,
                                                RFColors.ColorPalette[_dataCellInfo[thirdCellIndex].ColorIndex],
                                                    _dataCellInfo[thirdCellIndex].Center);
                            }
                            GL.Disable(EnableCap.LineSmooth);
                        }
                    }
                }
            }

            _glControl.SwapBuffers();
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            // The GDI layer with background, title and legend is copied first; GLRender then
            // redraws the GL frame, so every paint of this control also refreshes the 3D view.
            Graphics graphics = e.Graphics;

            //drawn by Gdi
            _gridBufferedGraphics.Render(graphics);

            if (_glControl != null)
            {
                MakeCurrent(_glControl);

                GLRender();
            }
        }

        private void OnRersize(object sender, EventArgs e)
        {
            // Runs only once the constructor has created the buffer context and while the control
            // has a positive size.
            if (_context != null && Width > 0 && Height > 0)
            {
                // Worked layout for 24 by 16 cells in a 600 by 400 client area: the diagonal step
                // count is sqrt(832) = 28, the margins are ceil(400 / 30) = 14 and ceil(600 / 30)
                // = 20, and the width and height become 560 and 372.
                int recentTo45 = (int)(Math.Sqrt(_rows * _rows + _columns * _columns));

                int lr = (int)Math.Ceiling(ClientRectangle.Height * 1.0 / (recentTo45 + 2));
                int tb = (int)Math.Ceiling(ClientRectangle.Width * 1.0 / (recentTo45 + 2));

                _width = ClientRectangle.Width - 2 * tb;
                _height = ClientRectangle.Height - 2 * lr;

                // The GL area is forced square at the smaller of the two sizes, 372 in the
                // example, and centred at (114, 14).
                _width = _height = Math.Min(_width, _height);

                _left = (ClientRectangle.Width - _width) / 2;
                _top = (ClientRectangle.Height - _height) / 2;

                // One step in pixels is 372 / 28 = 13 in the example; it drives the font sizes and
                // the legend spacing.
                _oneRectangle = _width / recentTo45;

                _context.MaximumBuffer = new Size(Width + 1, Height + 1);

                // The old buffer is released before a new one sized to the current control is
                // allocated, and Draw then repaints the title and legend into it.
                if (_gridBufferedGraphics != null)
                {
                    _gridBufferedGraphics.Dispose();
                    _gridBufferedGraphics = null;
                }

                using (var targetGraphics = CreateGraphics())
                    _gridBufferedGraphics = _context.Allocate(targetGraphics, new Rectangle(0, 0, Width, Height));
                Draw();

                if (_glControl != null)
                {
                    // Moving and resizing the GL control raises its Resize handler when the size
                    // changes, and that handler updates the viewport and projection.
                    _glControl.Location = new Point(_left, _top);
                    _glControl.Size = new Size(_height, _width);
                }

                Invalidate();
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Right clicks on the GDI area tag the context menu with this view, as the GL
            // control's own handler does.
            if (e.Button == MouseButtons.Right)
            {
                if (ContextMenuStrip != null)
                {
                    ContextMenuStrip.Tag = this;
                }
            }
        }

        private void Draw()
        {
            BackColor = RFColors.ScanResultPanel;

            //gdi render
            if (_gridBufferedGraphics != null)
            {
                Graphics graphics = _gridBufferedGraphics.Graphics;
                if (graphics != null)
                {
                    // The whole buffer is cleared to the panel colour before any text, so no
                    // earlier legend values remain.
                    SolidBrush brush = new SolidBrush(RFColors.ScanResultPanel);
                    graphics.FillRectangle(brush, 0, 0, Width, Height);
                    brush.Dispose();

                    // Title and legend text is 80% of one grid step: a step of 13 gives 13 - 2 =
                    // 11, and the size never drops below 1.
                    Font font = new Font(Font.Name,
                                        (float)Math.Max(1, _oneRectangle - (int)(_oneRectangle * 0.2)),
                                        Font.Style,
                                        Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);

                    graphics.DrawString(_scanDataName, font, Brushes.Yellow, new Point(10, 10));

                    //ColorBar
                    Rectangle spectrumBarRectangle = new Rectangle(_left, _top, _width, _height);
                    // The legend spacing is 1.3 steps, so a step of 13 gives 16 pixels. The bar
                    // starts 3 spacings to the right of the GL square and is 5 spacings tall, and
                    // its labels sit one spacing further right.
                    int legendRectWidth = (int)(_oneRectangle * 1.3);
                    System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend
                    {
                        Positions = RFColors.ColourPalettePositions,
                        //显色区间颜色，倒过来，蓝  ---> 红  
                        Colors = RFColors.ColorPaletteReverse
                    };

                    // InterpolationColors replaces the two Black end colours. The gradient runs
                    // downward over 5 spacings plus 50 pixels, and the bar shows the part of it
                    // that falls within its own height.
                    System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush =
                        new System.Drawing.Drawing2D.LinearGradientBrush(
                            new PointF(spectrumBarRectangle.Right + legendRectWidth * 4, spectrumBarRectangle.Y),
                            new PointF(spectrumBarRectangle.Right + legendRectWidth * 4, spectrumBarRectangle.Y + legendRectWidth * 5 + 50),
                            Color.Black,
                            Color.Black)
                        {
                            InterpolationColors = colorBlend
                        };

                    graphics.FillRectangle(linearGradientBrush,
                                           spectrumBarRectangle.Right + legendRectWidth * 3,
                                           spectrumBarRectangle.Y,
                                           legendRectWidth * 0.8f,
                                           legendRectWidth * 5);

                    linearGradientBrush.Dispose();

                    // Degrees are shown with two decimals and all other units with four.
                    string format = _legendUnits == DisplayUnits.Units.Degrees ? "0.00" : "0.0000";
                    // Five values are placed one spacing apart from the bar top, from the maximum
                    // down to the minimum, with the unit name in the sixth slot below them.
                    graphics.DrawString(_legendLevel1.ToString(format), font, Brushes.Yellow, new Point(spectrumBarRectangle.Right + legendRectWidth * 4, spectrumBarRectangle.Y));

                    graphics.DrawString(_legendLevel2.ToString(format), font, Brushes.Yellow, new Point(spectrumBarRectangle.Right + legendRectWidth * 4, spectrumBarRectangle.Y + legendRectWidth * 1));
                    graphics.DrawString(_legendLevel3.ToString(format), font, Brushes.Yellow, new Point(spectrumBarRectangle.Right + legendRectWidth * 4, spectrumBarRectangle.Y + legendRectWidth * 2));
                    graphics.DrawString(_legendLevel4.ToString(format), font, Brushes.Yellow, new Point(spectrumBarRectangle.Right + legendRectWidth * 4, spectrumBarRectangle.Y + legendRectWidth * 3));
                    graphics.DrawString(_legendLevel5.ToString(format), font, Brushes.Yellow, new Point(spectrumBarRectangle.Right + legendRectWidth * 4, spectrumBarRectangle.Y + legendRectWidth * 4));
                    graphics.DrawString(DisplayUnits.UnitString(_legendUnits), font, Brushes.Yellow, new Point(spectrumBarRectangle.Right + legendRectWidth * 4, spectrumBarRectangle.Y + legendRectWidth * 5));

                    font.Dispose();
                }

                // Invalidate schedules OnPaint, which copies the refreshed buffer and then
                // re-renders the GL view.
                Invalidate();
            }
        }
        #endregion
    }
}

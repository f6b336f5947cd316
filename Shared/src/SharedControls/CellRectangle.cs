/*
 * Holds a cell's position and size in pixels, plus a fill brush, stroke, opacity and an opaque
 * tag. Each geometry setter calls Resize, which rebuilds the derived shapes from the four stored
 * values, so callers change one property at a time and the shapes stay in step. Draw paints only
 * the fill into the outer rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SharedControls
{
    public class CellRectangle
    {
        private readonly Point[] _points;
        private Rectangle _rect1;
        /// <summary>
        /// The rectangle Draw fills, stored as X = left and Y = top.
        /// </summary>
        private Rectangle _rect;
        private int   _top;
        private int   _left;
        private int   _width;
        private int   _height;      
        private Brush _fillBrush;
        private Brush _stroke;
        private double _opacity;
        private object _tag;

        /// <summary>
        /// Recomputes every derived shape from _top, _left, _width and _height. Each setter calls
        /// it, so a Top change alone updates X/Y without touching size.
        /// </summary>
        private void Resize()
        {
            _points[0].X = _top;
            _points[0].Y = _left;

            _points[1].X = _top;
            _points[1].Y = _top + _height;

            _points[2].X = _left + _width;
            _points[2].Y = _top + _height;

            _points[3].X = _left + _width;
            _points[3].Y = _top;

            _rect.X = _left;
            _rect.Y = _top;
            _rect.Width = _width;
            _rect.Height = _height;

            // Inset by one pixel. Left 20, Top 10, Width 30, Height 40 gives (21, 11, 29, 39),
            // while _rect is (20, 10, 30, 40).
            _rect1.X = _left + 1;
            _rect1.Y = _top + 1;
            _rect1.Width = _width - 1;
            _rect1.Height = _height - 1;
        }

        /// <summary>
        /// Parameters come top first. Rectangle expects x first, so _rect is built with left before
        /// top.
        /// </summary>
        public CellRectangle(int top, int left, int width, int height)
        {
            _rect = new Rectangle(left, top, width, height);
            _rect1 = new Rectangle(top, left, width, height); ;
            _top    = top;
            _left   = left;
            _width  = width;
            _height = height;

            _points = new Point[4];
            _points[0] = new Point(_top, _left);
            _points[1] = new Point(_top, _top - _height);
            _points[2] = new Point(_left + _width, _top - _height);
            _points[3] = new Point(_left + _width, _top);
        }
        #region properties
        public Brush Fill
        {
            set => _fillBrush = value;
            get => _fillBrush;
        }

        public Brush Stroke
        {
            set => _stroke = value;
            get =>_stroke; 
        }

        public double Opacity
        {
            set =>_opacity = value;
            get => _opacity;
        }

        public int Top
        {
            set
            {
                _top = value;
                Resize();
            }

            get => _top;
        }

        public int Left
        {
            set
            {
                _left = value;
                Resize();
            }
            get => _left;
        }
        public int Width
        {
            set
            {
                _width = value;
                Resize();
            }
            get => _width;
        }

        public int Height
        {
            set
            {
                _height = value;
                Resize();
            }
            get => _height;
        }

        public object Tag
        {
            set => _tag = value;
            get => _tag;
        }
        #endregion //properties

        /// <summary>
        /// Does nothing when Fill is null. Stroke, Opacity and the point array are not used by this
        /// method.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            if (_fillBrush != null)
            {
                graphics.FillRectangle(_fillBrush, _rect);
            }
        }
    }
}

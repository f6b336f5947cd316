/*
 * Draws the first probe's sample series of a ScanResults as a line plot on an off-screen
 * BufferedGraphics surface that Paint copies to the screen. Setting Data, resizing or changing the
 * background calls Draw, which lays out a white view rectangle with a 15-pixel margin, insets a
 * plot area by _offset, fits the axis ranges to the samples and maps each point through Point2D.
 * Resize and background-colour changes first reallocate the buffer at the control's new size, then
 * redraw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Shared;

namespace SharedControls
{
	public class SpectralView : UserControl
	{
        private ScanResults _data;
        /// <summary>
        /// The x and y ranges mapped onto _plotArea; Draw recomputes them from the samples, so the
        /// 4000 starting values matter only before data arrives.
        /// </summary>
        private float _xMax = 4000f;
        private float _yMax = 4000f;
        private float _xMin;
        private float _yMin;
        /// <summary>
        /// Pixels by which the plot area is inset from the white view rectangle on every side.
        /// </summary>
        private readonly int _offset = 30;

        /// <summary>
        /// _right and _bottom are used as the width and height of the view rectangle: at 400 pixels
        /// wide _right is 370 and the rectangle spans x 15 to 385, leaving 15 pixels on each side.
        /// </summary>
        private int _left;
        private int _top;
        private int _right;
        private int _bottom;
        private Rectangle _plotArea;

        /// <summary>
        /// _context is the application's shared buffered-graphics manager; _gridBufferedGraphics is
        /// the off-screen surface Draw paints into and OnPaint copies out.
        /// </summary>
        private readonly BufferedGraphicsContext _context;
        private BufferedGraphics _gridBufferedGraphics;

        /// <summary>
        /// Maps a data point to pixels, x growing right from _plotArea.X and y growing upward from
        /// _plotArea.Bottom. With _xMin 0, _xMax 100 and a plot area at x 45, 310 wide, x 50 maps
        /// to 45 + 50*310/100 = 200. A point outside the current range becomes NaN and yields a NaN
        /// pixel point.
        /// </summary>
        private PointF Point2D(PointF ptF)
	    {
	        var result = new PointF();

            if ((ptF.X < _xMin) | (ptF.X > _xMax) || (ptF.Y < _yMin) || (ptF.Y > _yMax))
            {
                ptF.X = Single.NaN;
                ptF.Y = Single.NaN;
            }
            result.X = _plotArea.X + (ptF.X - _xMin) * _plotArea.Width / (_xMax - _xMin);
            result.Y = _plotArea.Bottom - (ptF.Y - _yMin) * _plotArea.Height / (_yMax - _yMin);

            return result;
	    }

        private bool PointToView(ref PointF ptF)
        {
            if ((ptF.X < _plotArea.Left) | (ptF.X > _plotArea.Right) || (ptF.Y < _plotArea.Top) || (ptF.Y > _plotArea.Bottom))
            {
                ptF.X = Single.NaN;
                ptF.Y = Single.NaN;
            }
            ptF.X = _xMin + (ptF.X - _plotArea.Left) * 4000 / (_plotArea.Right - _plotArea.Left);
            ptF.Y = _yMin - (ptF.Y - _plotArea.Bottom) * 4000 / (_plotArea.Bottom - _plotArea.Top);

            return !(Single.IsNaN(ptF.X) || Single.IsNaN(ptF.Y));
        }

        /// <summary>
        /// Only copies the prepared buffer; all drawing happens in Draw.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            _gridBufferedGraphics.Render(e.Graphics);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
            }
        }

        /// <summary>
        /// Recomputes the margins, replaces the off-screen buffer with one sized to the control,
        /// redraws and requests a repaint; it does nothing until the constructor has stored
        /// _context.
        /// </summary>
        private void OnRersize(object sender, EventArgs e)
        {
            if (_context != null)
            {
                _top = 15;
                _bottom = ClientRectangle.Height - 30;
                _left = 15;
                _right = ClientRectangle.Width - 30;

                // Keeps the requested Width x Height buffer within the context's maximum size.
                _context.MaximumBuffer = new Size(Width + 1, Height + 1);
                if (_gridBufferedGraphics != null)
                {
                    // The old buffer is disposed before the new one is allocated.
                    _gridBufferedGraphics.Dispose();
                    _gridBufferedGraphics = null;
                }

                using (var targetGraphics = CreateGraphics())
                    _gridBufferedGraphics = _context.Allocate(targetGraphics,
                        new Rectangle(0, 0, Width, Height));

                Draw();

                Invalidate();
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Rebuilds the buffer so the area outside the view rectangle is cleared with the new
            // colour.
            OnRersize(this, e);
        }

        private void DrawGridLine(Graphics g, PointF p1, PointF p2)
        {
            var pt1 = Point2D(p1);
            var pt2 = Point2D(p2);

            g.DrawLine(Pens.MediumBlue, pt1, pt2);
        }

        private void DrawGridLabel(Graphics g, string label, PointF p)
        {
            var pt = Point2D(p);
            pt.Y -= 10;
            if ((label[0] > '0') && (label[0] < 'A'))
            {
                if (label.Length > 1)
                    pt.X -= 12;
                else
                    pt.X -= 6;
            }

            g.DrawString(label, Font, Brushes.Black, pt);
        }

        /// <summary>
        /// Repaints the whole buffer: clears to BackColor, fills the white view rectangle with a
        /// coral border, insets _plotArea and, when data is set, plots it; it ends with Invalidate
        /// so OnPaint shows the result.
        /// </summary>
        private void Draw()
        {
            if (_gridBufferedGraphics != null)
            {
                var g = _gridBufferedGraphics.Graphics;
                if (g != null)
                {
                    _gridBufferedGraphics.Graphics.Clear(BackColor);

                    var viewRectangle = new Rectangle(_left, _top, _right, _bottom);
                    _plotArea = new Rectangle(viewRectangle.Location, viewRectangle.Size);

                    g.FillRectangle(Brushes.White, viewRectangle);
                    g.DrawRectangle(Pens.LightCoral, viewRectangle);

                    _plotArea = new Rectangle(viewRectangle.Location, viewRectangle.Size);
                    _plotArea.Inflate(-_offset, -_offset);

                    if (_data != null)
                    {
                        Text = _data.Description;

                        g.DrawRectangle(Pens.Black, _plotArea);

                        _xMin = 0f;
                        // X runs from 0 to the sample count, so sample i sits at x = i and the
                        // last sample lands one step short of the right edge.
                        _xMax = (_data[0] as SingleProbeValues).Results.Data.Length;
                        // The y limits start inverted (min 4000, max -4000) so the samples replace
                        // them; the loop then widens them to cover every shifted sample.
                        _yMin = 4000f;
                        _yMax = -4000f;

                        var points = new PointF[(_data[0] as SingleProbeValues).Results.Data.Length];
                        var count = (_data[0] as SingleProbeValues).Results.Data.Length;
                        for (var i = 0; i < count; i++)
                        {
                            var y = (_data[0] as SingleProbeValues).Results.Data[i] + 107;

                            if (_yMax < y)
                                _yMax = (float) y;

                            if (_yMin > y)
                                _yMin = (float) y;

                            points[i] = new PointF(i, (float) y);
                        }

                        // Pads the y range by 10 on each side so the curve stays off the frame:
                        // samples 0, 5, 10 become y 107, 112, 117, giving a y range of 97 to 127
                        // and an x range of 0 to 3.
                        _yMax += 10f;
                        _yMin -= 10f;

                        // Joins consecutive samples with straight segments; with fewer than two
                        // samples nothing is drawn.
                        for (var i = 1; i < (_data[0] as SingleProbeValues).Results.Data.Length; i++)
                        {

                            g.DrawLine(Pens.Blue, Point2D(points[i - 1]), Point2D(points[i]));
                        }
                    }
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Sets the margins from the initial client size, attaches handlers and allocates a first
        /// buffer at the current size, so Draw and OnPaint have a surface before any resize.
        /// </summary>
        public SpectralView()
		{
			InitializeComponent();

            _top = 15;
            _bottom = ClientRectangle.Height - 30;
            _left = 15;
            _right = ClientRectangle.Width - 30;

            Paint += OnPaint;
            MouseMove += OnMouseMove;
            MouseDown += OnMouseDown;
            MouseUp += OnMouseUp;
            Resize += OnRersize;

            _context = BufferedGraphicsManager.Current;
            _context.MaximumBuffer = new Size(Width + 1, Height + 1);

            _gridBufferedGraphics = _context.Allocate(CreateGraphics(),
                new Rectangle(0, 0, Width, Height));
        }

        ~SpectralView()
        {
            _gridBufferedGraphics.Dispose();
        }

        /// <summary>
        /// Write-only; assigning stores the scan and redraws at once, and null leaves just the
        /// empty white frame.
        /// </summary>
        public ScanResults Data
        {
            set
            {
                _data = value;
                Draw();
            }
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            components = new System.ComponentModel.Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

		#endregion


    }
}
